/*
 * Entity Framework row for one correspondence item of an MRP vendor, with letter details,
 * deadline, status and state values. Rows relate to rows of the same type: TMRPVendorFlow1 holds a
 * single related flow and TMRPVendorFlows1 holds a set, which the constructor seeds empty.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;
    
    using Cyrovio.Common.DataAccessLayer;

    public class TMRPVendorFlow : IEntity
    {
        public TMRPVendorFlow()
        {
            this.TMRPVendorFlows1 = new HashSet<TMRPVendorFlow>();
        }
    
        public int ID { get; set; }
        /// <summary>
        /// This is nullable, so a flow row need not have a parent.
        /// </summary>
        public Nullable<int> ParentID { get; set; }
        public int MRPVendorID { get; set; }
        public int CorrespondenceType { get; set; }
        /// <summary>
        /// Direction is a plain bool here but a bool? in MRPVendorBidding, so copying from there to
        /// here needs a choice for null.
        /// </summary>
        public bool Direction { get; set; }
        public Nullable<int> VendorFlowStatus { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public string LetterNo { get; set; }
        public Nullable<System.DateTime> LetterDate { get; set; }
        public Nullable<System.DateTime> DeadLine { get; set; }
        public string FileDirection { get; set; }
        public Nullable<int> CurrentState { get; set; }
        public Nullable<int> EventID { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual ICollection<TMRPVendorFlow> TMRPVendorFlows1 { get; set; }
        public virtual TMRPVendorFlow TMRPVendorFlow1 { get; set; }
        public virtual TMRPVendor TMRPVendor { get; set; }
    }

}
