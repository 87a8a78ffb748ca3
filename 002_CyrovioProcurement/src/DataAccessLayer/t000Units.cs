/*
 * Entity Framework row for a unit referenced by CBE pricings and MRP items. It is keyed by UnitID
 * rather than ID and does not implement IEntity. The constructor seeds both collections empty.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;
    
    public class t000Units
    {
        public t000Units()
        {
            this.TCBEPricings = new HashSet<TCBEPricing>();
            this.TMRPItems = new HashSet<TMRPItem>();
        }

        public int UnitID { get; set; }
        public string Unit { get; set; }
        public string Abriviation { get; set; }
        public Nullable<int> sort { get; set; }
    
        public virtual ICollection<TCBEPricing> TCBEPricings { get; set; }
        public virtual ICollection<TMRPItem> TMRPItems { get; set; }
    }
}
