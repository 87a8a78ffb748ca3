/*
 * Represents a task with planned and actual dates, progress, project and discipline data, and
 * links to users, approvals, transmittal documents and other tasks. It implements IEntity, as
 * TTaskApproval, TTransmittal and TTransmittalDocument do, while the lookup and V-prefixed classes
 * here do not. Navigations are virtual so EF can load them lazily.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;
    
    public class TTask: IEntity
    {
        public TTask()
        {
            // All three collections start empty, so a new task can collect approvals, subtasks and
            // documents before it is saved.
            this.TTaskApprovals = new HashSet<TTaskApproval>();
            this.TTasks1 = new HashSet<TTask>();
            this.TTransmittalDocuments = new HashSet<TTransmittalDocument>();
        }
    
        public int ID { get; set; }
        public byte TaskType { get; set; }
        public string Subject { get; set; }
        public string Revision { get; set; }
        public string Description { get; set; }
        public string DocumentTitle { get; set; }
        /// <summary>
        /// A null TaskStatus, Priority or date means no value was set. ProgressPercent and
        /// CreationUserID are non-nullable and always hold a number.
        /// </summary>
        public Nullable<byte> TaskStatus { get; set; }
        /// <summary>
        /// ParentID, TTask1 and TTasks1 form a self-reference that lets tasks nest, and a null
        /// ParentID leaves a task without a parent.
        /// </summary>
        public Nullable<int> ParentID { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> DueDate { get; set; }
        public Nullable<int> Priority { get; set; }
        public Nullable<System.DateTime> ActualStart { get; set; }
        public Nullable<System.DateTime> ActualFinish { get; set; }
        public int ProgressPercent { get; set; }
        public Nullable<System.Guid> ProjectID { get; set; }
        public Nullable<int> DisciplineID { get; set; }
        public string DisciplineName { get; set; }
        public Nullable<decimal> EstimateManHour { get; set; }
        public string FileDirection { get; set; }
        public Nullable<int> UserAssignedID { get; set; }
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        /// <summary>
        /// The three user links sit beside three user ids: UserAssignedID, CreationUserID and
        /// LastModifiedUserID. The numeric suffixes alone do not say which link goes with which id.
        /// </summary>
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers1 { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers2 { get; set; }
        public virtual ICollection<TTaskApproval> TTaskApprovals { get; set; }
        public virtual ICollection<TTask> TTasks1 { get; set; }
        public virtual TTask TTask1 { get; set; }
        public virtual ICollection<TTransmittalDocument> TTransmittalDocuments { get; set; }
    }
}
