/*
 * Entity Framework row assigning a vendor to an MRP through VendorID and MRPID. CBE pricings, TBE
 * rankings and vendor correspondence flows all hang from it. The constructor seeds those three
 * collections with empty HashSets.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;

    using Cyrovio.Common.DataAccessLayer;

    public class TMRPVendor : IEntity
    {
        public TMRPVendor()
        {
            this.TCBEPricings = new HashSet<TCBEPricing>();
            this.TTBERankings = new HashSet<TTBERanking>();
            this.TMRPVendorFlows = new HashSet<TMRPVendorFlow>();
        }
    
        public int ID { get; set; }
        /// <summary>
        /// TBERanking.VendorInfo writes this column through its Ref, so changing one ranking's
        /// vendor changes it here for every ranking and pricing tied to this row.
        /// </summary>
        public int VendorID { get; set; }
        public int MRPID { get; set; }

        public string MRPVersion { get; set; }

        public string Description { get; set; }

        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual ICollection<TCBEPricing> TCBEPricings { get; set; }
        public virtual TMRP TMRP { get; set; }
        public virtual TVendor TVendor { get; set; }
        public virtual ICollection<TTBERanking> TTBERankings { get; set; }
        public virtual ICollection<TMRPVendorFlow> TMRPVendorFlows { get; set; }
    }
}
