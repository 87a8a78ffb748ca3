/*
 * Entity Framework row linking an MRP, through MRPID and TMRP, to a document identified by a Guid
 * DocumentID and its title; TMRP.TMRPDocuments holds the reverse side.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;
    
    using Cyrovio.Common.DataAccessLayer;

    public class TMRPDocument : IEntity
    {
        public int ID { get; set; }
        public System.Guid DocumentID { get; set; }
        public string DocumentTitle { get; set; }
        public int MRPID { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual TMRP TMRP { get; set; }

    }
}
