/*
 * A customer row with contact details, tied to its category through CustomerTypeID, the Guid key
 * of TCustomerType.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System;

    public class TCustomer : IEntity
    {
        public int ID { get; set; }
        /// <summary>
        /// CustomerID is the Guid that TProjectCustomer refers to; ID is the integer key IEntity
        /// exposes.
        /// </summary>
        public Guid CustomerID { get; set; }
        public string Name { get; set; }
        public string ContactName { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        public Guid CustomerTypeID { get; set; }
        public DateTime CreationDate { get; set; }

        public virtual TCustomerType TCustomerType { get; set; }
    }
}
