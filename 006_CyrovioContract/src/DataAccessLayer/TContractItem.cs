/*
 * Holds one priced line of a contract as an Entity Framework entity. It links back to its contract
 * through ContractID and the TContract navigation, and it owns the guaranties recorded for that
 * line.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// One line of a contract: an MRP item (MRPItemID, a procurement TMRPItem row) with its price.
    /// </summary>
    public class TContractItem : IEntity
    {
        /// <summary>
        /// Starts the guaranty collection empty, so guaranties can be attached before the item is
        /// saved.
        /// </summary>
        public TContractItem()
        {
            this.TContractItemGuaranties = new HashSet<TContractItemGuaranty>();
        }

        public int ID { get; set; }
        public int ContractID { get; set; }
        public int MRPItemID { get; set; }
        public string TagNo { get; set; }
        /// <summary>
        /// Quantity is required, while prices, rate and currency are optional, so an item can be
        /// stored before it is priced.
        /// </summary>
        public decimal Quantity { get; set; }
        public Nullable<decimal> BasePrice { get; set; }
        public Nullable<decimal> CurrencyPrice { get; set; }
        public Nullable<decimal> ExchangeRate { get; set; }
        public Nullable<int> CurrencyUnitID { get; set; }
        public Nullable<DateTime> InstallationDate { get; set; }
        public string TermOfDelivery { get; set; }
        public string Description { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual TContract TContract { get; set; }
        public virtual t000Units t000Units { get; set; }
        public virtual ICollection<TContractItemGuaranty> TContractItemGuaranties { get; set; }
    }
}
