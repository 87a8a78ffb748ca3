/*
 * One document line in a transmittal, tied to its TTransmittal and a TPurposeOfIssue, and
 * optionally to a TTask and a parent document. TransmittalID and PurposeOfIssueID are required
 * ints. ParentID, TaskID, SheetNo and PageType may be null.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;
    
    public class TTransmittalDocument: IEntity
    {
        public TTransmittalDocument()
        {
            // The child set starts empty so sub-documents can be attached before saving.
            this.TTransmittalDocuments1 = new HashSet<TTransmittalDocument>();
        }
    
        public int ID { get; set; }
        public int TransmittalID { get; set; }
        public string DocumnetNo { get; set; }
        public string DocumentTitle { get; set; }
        public string Revision { get; set; }
        public System.Guid ProjectID { get; set; }
        public int DisciplineID { get; set; }
        public string DisciplineName { get; set; }
        public int PurposeOfIssueID { get; set; }
        /// <summary>
        /// ParentID with TTransmittalDocument1 and TTransmittalDocuments1 lets documents nest under
        /// other documents in the same table.
        /// </summary>
        public Nullable<int> ParentID { get; set; }
        /// <summary>
        /// TaskID is the link behind TTask.TTransmittalDocuments, and null leaves the document
        /// without a task.
        /// </summary>
        public Nullable<int> TaskID { get; set; }
        public Nullable<int> SheetNo { get; set; }
        public Nullable<byte> PageType { get; set; }
        public string Description { get; set; }
        public string FileDirection { get; set; }
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual TPurposeOfIssue TPurposeOfIssue { get; set; }
        public virtual ICollection<TTransmittalDocument> TTransmittalDocuments1 { get; set; }
        public virtual TTransmittalDocument TTransmittalDocument1 { get; set; }
        public virtual TTransmittal TTransmittal { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers1 { get; set; }
        public virtual TTask TTask { get; set; }
    }
}
