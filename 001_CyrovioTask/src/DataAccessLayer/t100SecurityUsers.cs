/*
 * User account row referenced from tasks, approvals, transmittals and transmittal documents. Each
 * of those classes holds more than one user link. This class therefore keeps one collection per
 * link: two each for approvals, documents and transmittals, and three for tasks. Each collection
 * is the reverse side of one link.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    
    public class t100SecurityUsers
    {
        public t100SecurityUsers()
        {
            // All nine collections start empty, so a new user can be saved or linked to new rows
            // without null checks.
            this.TTaskApprovals = new HashSet<TTaskApproval>();
            this.TTaskApprovals1 = new HashSet<TTaskApproval>();
            this.TTransmittalDocuments = new HashSet<TTransmittalDocument>();
            this.TTransmittalDocuments1 = new HashSet<TTransmittalDocument>();
            this.TTransmittals = new HashSet<TTransmittal>();
            this.TTransmittals1 = new HashSet<TTransmittal>();
            this.TTasks = new HashSet<TTask>();
            this.TTasks1 = new HashSet<TTask>();
            this.TTasks2 = new HashSet<TTask>();
        }
    
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PersonelCode { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PersianLastName { get; set; }
        public string PersianFirstName { get; set; }
        public Nullable<bool> IsMan { get; set; }
        public Nullable<int> SexID { get; set; }
        public string Phone { get; set; }
        public string CellPhone { get; set; }
        public string ExtensionNo { get; set; }
        public Nullable<System.DateTime> StartJob { get; set; }
        public string CompanyEmail { get; set; }
        public string PersonalEmail { get; set; }
        public string Address { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Pic keeps image bytes next to PicName, PicSize and PicContentType. Loading a whole user
        /// loads this array too, so queries that need only names can project it away.
        /// </summary>
        public byte[] Pic { get; set; }
        public string PicName { get; set; }
        public Nullable<int> PicSize { get; set; }
        public string PicContentType { get; set; }
        /// <summary>
        /// Enable and NoMandateTimesheet are non-nullable bools. IsMan and IsChangedUserPassword
        /// are nullable and can read as null.
        /// </summary>
        public bool Enable { get; set; }
        public string HisUserName { get; set; }
        public string HisPassword { get; set; }
        public Nullable<bool> IsChangedUserPassword { get; set; }
        public bool NoMandateTimesheet { get; set; }
    
        /// <summary>
        /// The numeric suffix fixes which link each collection mirrors, for example TTasks, TTasks1
        /// and TTasks2 against the three user navigations on TTask. Adding a row to a different set
        /// ties it through a different user link when saved.
        /// </summary>
        public virtual ICollection<TTaskApproval> TTaskApprovals { get; set; }
        public virtual ICollection<TTaskApproval> TTaskApprovals1 { get; set; }
        public virtual ICollection<TTransmittalDocument> TTransmittalDocuments { get; set; }
        public virtual ICollection<TTransmittalDocument> TTransmittalDocuments1 { get; set; }
        public virtual ICollection<TTransmittal> TTransmittals { get; set; }
        public virtual ICollection<TTransmittal> TTransmittals1 { get; set; }
        public virtual ICollection<TTask> TTasks { get; set; }
        public virtual ICollection<TTask> TTasks1 { get; set; }
        public virtual ICollection<TTask> TTasks2 { get; set; }
    }
}
