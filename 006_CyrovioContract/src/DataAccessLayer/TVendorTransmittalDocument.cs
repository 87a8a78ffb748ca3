/*
 * Joins a transmittal, a VPIS line and a purpose of issue into one issued revision of a document,
 * carrying its file path and review state.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// One issue of a VPIS document on a vendor transmittal; CurrentState is its review state
    /// (null while a draft).
    /// </summary>
    public class TVendorTransmittalDocument : IEntity
    {
        public int ID { get; set; }
        public int VendorTransmittalID { get; set; }
        /// <summary>
        /// All three keys are non-nullable ints, so an unset key reads 0 rather than null.
        /// </summary>
        public int VPISID { get; set; }
        public int PurposeOfIssueID { get; set; }
        public string Revision { get; set; }
        /// <summary>
        /// Revision is text and SheetNo is optional, so a document without sheets leaves SheetNo
        /// null.
        /// </summary>
        public Nullable<int> SheetNo { get; set; }
        public string Description { get; set; }
        public Nullable<DateTime> Deadline { get; set; }
        public string FileDirection { get; set; }
        public Nullable<int> CurrentState { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual TVendorTransmittal TVendorTransmittal { get; set; }
        public virtual TVPIS TVPIS { get; set; }
        public virtual TPurposeOfIssue TPurposeOfIssue { get; set; }
    }
}
