/*
 * Wraps one contract line. Its columns pass straight through. The item title is read from the
 * VMRPItems view by MRPItemID. Commit stamps creation and modification data the same way Contract
 * does, but has no project step.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// One line of a contract: an MRP item with its price and delivery terms.
    /// </summary>
    [Description(Name = "Contract Item")]
    public class ContractItem : DomainEntity<ROSEDBContractEntities, TContractItem>
    {
        public ContractItem(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TContractItem(), entityPropName) { }

        internal static ContractItem Make(ROSEDBContractEntities context)
        {
            return new ContractItem(context, null);
        }

        internal static ContractItem Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            // A null row, or a wrapper whose Entity ends up null, gives null instead of an empty
            // ContractItem.
            if (entity == null) return null;
            ContractItem item = new ContractItem(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        /// <summary>
        /// RequieredField(0) makes 0, the unset default, count as missing, so a line needs both a
        /// contract and an MRP item.
        /// </summary>
        [RequieredField(0)]
        [Description(Name = "Contract")]
        public int ContractID { get { return Entity.ContractID; } set { Entity.ContractID = value; } }

        [RequieredField(0)]
        [Description(Name = "Item")]
        public int MRPItemID { get { return Entity.MRPItemID; } set { Entity.MRPItemID = value; } }

        /// <summary>
        /// The catalogue title of the MRP item.
        /// </summary>
        public string ItemTitle
        {
            get
            {
                // Queried on every read, with no cache, unlike Contract's vendor row. Only the
                // title column is selected, and when no item matches the result is null.
                int mrpItemId = Entity.MRPItemID;
                return Context.VMRPItems.Where(i => i.ID == mrpItemId).Select(i => i.ItemTitle).FirstOrDefault();
            }
        }

        public string TagNo { get { return Entity.TagNo; } set { Entity.TagNo = value; } }

        /// <summary>
        /// Not nullable, so a new line holds 0 until set.
        /// </summary>
        public decimal Quantity { get { return Entity.Quantity; } set { Entity.Quantity = value; } }

        public decimal? BasePrice { get { return Entity.BasePrice; } set { Entity.BasePrice = value; } }

        public decimal? CurrencyPrice { get { return Entity.CurrencyPrice; } set { Entity.CurrencyPrice = value; } }

        public decimal? ExchangeRate { get { return Entity.ExchangeRate; } set { Entity.ExchangeRate = value; } }

        public int? CurrencyUnitID { get { return Entity.CurrencyUnitID; } set { Entity.CurrencyUnitID = value; } }

        /// <summary>
        /// The currency's name, or an empty string when none is set.
        /// </summary>
        public string CurrencyTitle
        {
            get { return Entity.t000Units != null ? Entity.t000Units.Unit : ""; }
        }

        public DateTime? InstallationDate { get { return Entity.InstallationDate; } set { Entity.InstallationDate = value; } }

        /// <summary>
        /// Named TermOfDelivery here but TermsOfDelivery on Contract; each maps to its own table's
        /// column.
        /// </summary>
        public string TermOfDelivery { get { return Entity.TermOfDelivery; } set { Entity.TermOfDelivery = value; } }

        public string Description { get { return Entity.Description; } set { Entity.Description = value; } }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            // Creation fields are set only while unset (CreationDate MinValue, CreationUserID 0).
            // The last-modified pair is refreshed each time. A line created by user 12 and edited
            // by user 30 keeps CreationUserID 12 and gets LastModifiedUserID 30.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
