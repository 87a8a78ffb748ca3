/*
 * Wraps one guaranty row of a contract item, so each property reads and writes straight through to
 * the underlying entity, and adds a lazily built link to the owning item. Instances come from the
 * Make factories that the contract manager calls. Commit fills the audit columns from the current
 * user each time it runs.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// A bank guaranty of a contract item: advance-payment (APG) and/or performance (PG).
    /// </summary>
    [Description(Name = "Contract Guaranty")]
    public class ContractItemGuaranty : DomainEntity<ROSEDBContractEntities, TContractItemGuaranty>
    {
        private RelationHandler<ContractItem> contractItemInfo;

        /// <summary>
        /// Passing a null entity starts the wrapper from a fresh, unsaved row.
        /// </summary>
        public ContractItemGuaranty(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TContractItemGuaranty(), entityPropName) { }

        internal static ContractItemGuaranty Make(ROSEDBContractEntities context)
        {
            return new ContractItemGuaranty(context, null);
        }

        /// <summary>
        /// Returns null instead of a wrapper when no row is given or the base leaves Entity unset,
        /// so callers need only a null check.
        /// </summary>
        internal static ContractItemGuaranty Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            ContractItemGuaranty item = new ContractItemGuaranty(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        [RequieredField(0)]
        [Description(Name = "Contract Item")]
        public int ContractItemID { get { return Entity.ContractItemID; } set { Entity.ContractItemID = value; } }

        public RelationHandler<ContractItem> ContractItemInfo
        {
            get
            {
                // Built once and then cached, so ContractItem.Make runs only on this first read.
                // The handler keeps the item as loaded at that moment, or null when the navigation
                // is not loaded. Writes through the Ref go to ContractItemID and read a.Value, so
                // they need a non-null id.
                if (contractItemInfo == null)
                    contractItemInfo = new RelationHandler<ContractItem>(new Ref<int?>(() => Entity.ContractItemID, a => Entity.ContractItemID = a.Value),
                        ContractItem.Make(Context, Entity.TContractItem));
                return contractItemInfo;
            }
        }

        public string Description { get { return Entity.Description; } set { Entity.Description = value; } }

        public DateTime? StartDate { get { return Entity.StartDate; } set { Entity.StartDate = value; } }

        public DateTime? EndDate { get { return Entity.EndDate; } set { Entity.EndDate = value; } }

        public string GuarantyType { get { return Entity.GuarantyType; } set { Entity.GuarantyType = value; } }

        public bool IsAPG { get { return Entity.IsAPG; } set { Entity.IsAPG = value; } }

        public bool IsPG { get { return Entity.IsPG; } set { Entity.IsPG = value; } }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            // MinValue and 0 are the defaults of unset columns. The creation fields are therefore
            // filled on the first commit and kept on later ones, while the last-modified pair is
            // overwritten each time.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
