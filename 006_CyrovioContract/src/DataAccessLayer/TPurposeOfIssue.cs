/*
 * Maps the shared purpose-of-issue and document-status list, told apart by Type. It also reaches
 * the transmittal documents that cite a row.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System.Collections.Generic;

    /// <summary>
    /// Purpose of issue (Type 1) or document status (Type 2).
    /// </summary>
    public class TPurposeOfIssue
    {
        /// <summary>
        /// The document collection starts empty rather than null.
        /// </summary>
        public TPurposeOfIssue()
        {
            this.TVendorTransmittalDocuments = new HashSet<TVendorTransmittalDocument>();
        }

        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public byte Type { get; set; }

        public virtual ICollection<TVendorTransmittalDocument> TVendorTransmittalDocuments { get; set; }
    }
}
