/*
 * Entity Framework join row linking a vendor to a procurement item through VendorID and ItemId,
 * with a navigation property to each.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;

    using Cyrovio.Common.DataAccessLayer;

    public class TVendorItem : IEntity
    {
        public int ID { get; set; }
        public int ItemId { get; set; }
        public int VendorID { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
    
        public virtual TVendor TVendor { get; set; }
        public virtual TProcurementItem TProcurementItem { get; set; }
    }
}
