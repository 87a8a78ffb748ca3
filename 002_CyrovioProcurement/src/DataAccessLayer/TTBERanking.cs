/*
 * Entity Framework row ranking one MRP vendor within one TBE. TBERanking wraps it, and that
 * wrapper's Commit fills its creation stamps when they are unset.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;
    
    using Cyrovio.Common.DataAccessLayer;

    public class TTBERanking : IEntity
    {
        public int ID { get; set; }
        public string Ranking { get; set; }
        public int TBEID { get; set; }
        /// <summary>
        /// This is nullable, so qualification can be left undecided.
        /// </summary>
        public Nullable<bool> IsQualified { get; set; }
        public int MRPVendorID { get; set; }

        public string Description { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
    
        public virtual TMRPVendor TMRPVendor { get; set; }
        public virtual TTBE TTBE { get; set; }
    }

}
