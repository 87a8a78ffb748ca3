/*
 * Holds one required vendor document of a contract, keyed to the contract by ContractID. It
 * reaches every transmittal document that issues it, so one VPIS line can appear on many
 * transmittals, once per issue.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// One line of a contract's vendor print index: a document the vendor must deliver.
    /// </summary>
    public class TVPIS : IEntity
    {
        public TVPIS()
        {
            this.TVendorTransmittalDocuments = new HashSet<TVendorTransmittalDocument>();
        }

        public int ID { get; set; }
        public int ContractID { get; set; }
        public string DocumentNo { get; set; }
        public string Description { get; set; }
        public string Classification { get; set; }
        /// <summary>
        /// PlanDate is optional. DesciplineName is a stored column next to DesciplineID and is not
        /// looked up from it here, so the two can drift apart if only one is changed.
        /// </summary>
        public Nullable<DateTime> PlanDate { get; set; }
        public int DesciplineID { get; set; }
        public string DesciplineName { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual TContract TContract { get; set; }
        public virtual ICollection<TVendorTransmittalDocument> TVendorTransmittalDocuments { get; set; }
    }
}
