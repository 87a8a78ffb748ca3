/*
 * Entity Framework row for a procurement item that MRP items and vendor items refer to, with code,
 * title, discipline and an optional unit of measure. The constructor seeds TMRPItems and
 * TVendorItems empty, so links can be added to a new item.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;

    using Cyrovio.Common.DataAccessLayer;
    
    public class TProcurementItem : IEntity
    {
        public TProcurementItem()
        {
            this.TMRPItems = new HashSet<TMRPItem>();
            this.TVendorItems = new HashSet<TVendorItem>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        public int DeciplineID { get; set; }
        public string Code { get; set; }
        public string DesciplineName { get; set; }
        /// <summary>
        /// This is nullable, so an item may have no TUnitOfMeasure at all.
        /// </summary>
        public Nullable<int> UnitOfMeasureID { get; set; }
        public string Description { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual ICollection<TMRPItem> TMRPItems { get; set; }
        public virtual TUnitOfMeasure TUnitOfMeasure { get; set; }
        public virtual ICollection<TVendorItem> TVendorItems { get; set; }
    }



}
