/*
 * Entity Framework row for a unit of measure that procurement items may reference.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;
    
    using Cyrovio.Common.DataAccessLayer;
    public class TUnitOfMeasure : IEntity
    {
        public TUnitOfMeasure()
        {
            this.TProcurementItems = new HashSet<TProcurementItem>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        public Nullable<int> MeasureType { get; set; }

        /// <summary>
        /// This is not stored state: every read returns the current time, and any assigned value is
        /// discarded.
        /// </summary>
        public DateTime CreationDate {
            get { return DateTime.Now; }
            set { }
        }
        public virtual ICollection<TProcurementItem> TProcurementItems { get; set; }
    }
}
