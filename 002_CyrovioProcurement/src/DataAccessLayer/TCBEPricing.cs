/*
 * Entity Framework row holding one vendor's price within a CBE: it points to the CBE through CBEID
 * and to the MRP vendor through MRPVendorID. Prices are nullable decimals, so an unpriced entry
 * holds null rather than zero.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;
    
    using Cyrovio.Common.DataAccessLayer;

    public class TCBEPricing : IEntity
    {
        public int ID { get; set; }
        public int CBEID { get; set; }
        public int MRPVendorID { get; set; }
        public Nullable<decimal> BasePrice { get; set; }
        public Nullable<decimal> CurrencyPrice { get; set; }
        public Nullable<int> CurrencyUnitID { get; set; }
        public string Description { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
  
        public virtual t000Units t000Units { get; set; }
        public virtual TCBE TCBE { get; set; }
        public virtual TMRPVendor TMRPVendor { get; set; }

    }

}
