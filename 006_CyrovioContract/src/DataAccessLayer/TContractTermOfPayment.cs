/*
 * Holds one payment term of a contract, joined through ContractID and the TContract navigation.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A payment term of a contract; PaymentType holds an Enums.PaymentType value.
    /// </summary>
    public class TContractTermOfPayment : IEntity
    {
        public int ID { get; set; }
        public int ContractID { get; set; }
        public int PaymentType { get; set; }
        /// <summary>
        /// Percent is optional and unchecked here. Nothing in this class limits it to a range or
        /// makes a contract's terms add up to any total.
        /// </summary>
        public Nullable<decimal> Percent { get; set; }
        public string Description { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual TContract TContract { get; set; }
    }
}
