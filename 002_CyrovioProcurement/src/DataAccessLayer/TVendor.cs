/*
 * Entity Framework row for a vendor with contact details, scopes and an optional country. It links
 * to MRPs through TMRPVendors and to procurement items through TVendorItems. The constructor seeds
 * both collections with empty HashSets, so a new vendor can take links before it is saved.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;
    
    using Cyrovio.Common.DataAccessLayer;


    public class TVendor : IEntity
    {
        public TVendor()
        {
            this.TMRPVendors = new HashSet<TMRPVendor>();
            this.TVendorItems = new HashSet<TVendorItem>();
        }
    
        public int ID { get; set; }
        public string Name { get; set; }
        public string VendorManager { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string ShortName { get; set; }
        public string ContactName { get; set; }
        public string WebSite { get; set; }
        public string Scopes { get; set; }
        /// <summary>
        /// CountryID is a nullable Guid, so a vendor may have no country.
        /// </summary>
        public System.Nullable<System.Guid> CountryID { get; set; }
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual ICollection<TMRPVendor> TMRPVendors { get; set; }
        public virtual ICollection<TVendorItem> TVendorItems { get; set; }
    

    }
}
