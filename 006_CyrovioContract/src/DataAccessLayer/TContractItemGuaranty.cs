/*
 * Holds one guaranty row tied to a contract item by ContractItemID, with an optional validity
 * window and two kind flags.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A bank guaranty of a contract item (advance-payment or performance flags).
    /// </summary>
    public class TContractItemGuaranty : IEntity
    {
        public int ID { get; set; }
        public int ContractItemID { get; set; }
        public string GuarantyType { get; set; }
        /// <summary>
        /// StartDate and EndDate are both optional and are not checked against each other here.
        /// </summary>
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        /// <summary>
        /// IsAPG and IsPG are independent flags; nothing here stops both, or neither, from being
        /// set.
        /// </summary>
        public bool IsAPG { get; set; }
        public bool IsPG { get; set; }
        public string Description { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual TContractItem TContractItem { get; set; }
    }
}
