/*
 * Entity Framework row for an MRP within a project. CBEs, MRP vendors, TBEs, documents and items
 * each point to it by MRPID. The constructor seeds all five child collections with empty HashSets,
 * so a new object can take children before it is saved or loaded.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;
    
    using Cyrovio.Common.DataAccessLayer;

    public class TMRP : IEntity
    {
        public TMRP()
        {
            this.TCBEs = new HashSet<TCBE>();
            this.TMRPVendors = new HashSet<TMRPVendor>();
            this.TTBEs = new HashSet<TTBE>();
            this.TMRPDocuments = new HashSet<TMRPDocument>();
            this.TMRPItems = new HashSet<TMRPItem>();
        }
    
        public int ID { get; set; }
        /// <summary>
        /// ProjectID is a Guid, unlike the integer keys used for this row and its children.
        /// </summary>
        public System.Guid ProjectID { get; set; }
        public int DeciplineID { get; set; }
        public string DesciplineName { get; set; }

        public int MRDocumentID { get; set; }
    
        public string MRPNo { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    
        public string WBSMRNo { get; set; }

        /// <summary>
        /// The planned dates are nullable, so an MRP can exist before its inquiry window and its
        /// TBE and CBE dates are set.
        /// </summary>
        public Nullable<DateTime> PlanInquiryStart { get; set; }
        public Nullable<DateTime> PlanInquiryEnd { get; set; }

        public Nullable<DateTime> PlanTBEDate { get; set; }
        public Nullable<DateTime> PlanCBEDate { get; set; }

        public int StatusType { get; set; }
    
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual ICollection<TCBE> TCBEs { get; set; }
        public virtual ICollection<TMRPVendor> TMRPVendors { get; set; }
        public virtual ICollection<TTBE> TTBEs { get; set; }
        public virtual ICollection<TMRPDocument> TMRPDocuments { get; set; }
        public virtual ICollection<TMRPItem> TMRPItems { get; set; }
    }
}
