/*
 * Wraps one payment-term row of a contract and maps each property straight onto the entity. The
 * stored payment type is converted between its integer column and the enum. Make builds new or
 * existing wrappers for the contract manager, and Commit stamps the creation and modification
 * audit fields from the current user.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// A payment term of a contract: its type and share of the price.
    /// </summary>
    [Description(Name = "Term Of Payment")]
    public class ContractTermOfPayment : DomainEntity<ROSEDBContractEntities, TContractTermOfPayment>
    {
        public ContractTermOfPayment(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TContractTermOfPayment(), entityPropName) { }

        internal static ContractTermOfPayment Make(ROSEDBContractEntities context)
        {
            return new ContractTermOfPayment(context, null);
        }

        /// <summary>
        /// Returns null when no row is given or the base leaves Entity unset.
        /// </summary>
        internal static ContractTermOfPayment Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            ContractTermOfPayment item = new ContractTermOfPayment(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public int ContractID { get { return Entity.ContractID; } set { Entity.ContractID = value; } }

        public decimal? Percent { get { return Entity.Percent; } set { Entity.Percent = value; } }

        /// <summary>
        /// The cast does not check the stored integer, so a value with no enum member comes back as
        /// an unnamed PaymentType.
        /// </summary>
        public PaymentType PaymentType { get { return (PaymentType)Entity.PaymentType; } set { Entity.PaymentType = (int)value; } }

        public string Description { get { return Entity.Description; } set { Entity.Description = value; } }

        protected override void Commit(ref List<ServerError> errors)
        {
            // Creation fields are filled only while still at their defaults, so a re-commit keeps
            // the original creator; the last-modified pair is updated on every commit.
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
