/*
 * Customer category keyed by a Guid, with the customers of that category as a navigation
 * collection.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System;
    using System.Collections.Generic;

    public class TCustomerType
    {
        public TCustomerType()
        {
            // The collection starts empty, so a new type can take customers before it is saved.
            this.TCustomers = new HashSet<TCustomer>();
        }

        public Guid ID { get; set; }
        public string Title { get; set; }
        public byte Type { get; set; }

        public virtual ICollection<TCustomer> TCustomers { get; set; }
    }
}
