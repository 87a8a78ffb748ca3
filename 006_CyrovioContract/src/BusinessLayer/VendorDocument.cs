namespace Cyrovio.Contract.BusinessLayer
{
    using System;

    /// <summary>
    /// Row of the VPIS report: a VPIS line with its latest transmitted document.
    /// </summary>
    public class VendorDocument
    {
        public int vpisId { get; set; }
        public int contractId { get; set; }
        public string poNo { get; set; }
        public string vendor { get; set; }
        public string documentNo { get; set; }
        public string description { get; set; }
        public string classification { get; set; }
        public int desciplineId { get; set; }
        public string discipline { get; set; }
        public DateTime? planDate { get; set; }
        public int? lastDocumentId { get; set; }
        public string lastTransmittalNo { get; set; }
        public DateTime? lastTransmittalDate { get; set; }
        public string lastRevision { get; set; }
        public string lastPurposeOfIssue { get; set; }
        public int? currentState { get; set; }
        public DateTime? deadline { get; set; }
        /// <summary>
        /// Past the plan date with nothing transmitted, or first transmitted after it.
        /// </summary>
        public bool isDelayed { get; set; }
    }
}
