/*
 * Wraps one TCBEPricing row, a price line of a TCBE, and exposes its price, currency and vendor
 * columns as properties. Both factories attach the row to its parent through Entity.TCBE, and both
 * return null when no parent is given. The vendor and parent-CBE relations are RelationHandler
 * objects that are built lazily and then cached. Their Ref accessors read and write the underlying
 * key columns.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class CBEPricing : DomainEntity<ROSEDBProcurementEntities, TCBEPricing>
    {
        #region ctor

        public CBEPricing(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
                : base(context, (TCBEPricing)(entity ?? new TCBEPricing()), entityPropName)
        {
        }

        #endregion ctor

        #region Public static methods

        /// <summary>
        /// Used by CBE.MakeCBEPricingInstance to start a new pricing. Returns null if cbe is null;
        /// otherwise returns a blank row already linked to that parent.
        /// </summary>
        internal static CBEPricing Make(ROSEDBProcurementEntities context, TCBE cbe)
        {
            CBEPricing instance = new CBEPricing(context, null);
            if (cbe == null)
                return null;
            instance.Entity.TCBE = cbe;
            return instance;
        }

        /// <summary>
        /// Used by CBE.CBEPricings to wrap each existing child. Returns null when the row, the
        /// wrapped Entity or the parent is missing.
        /// </summary>
        internal static CBEPricing Make(ROSEDBProcurementEntities context, TCBE cbe, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            CBEPricing instance = new CBEPricing(context, entity, entityProp);
            if (instance.Entity == null)
                return null;
            if (cbe == null)
                return null;
            instance.Entity.TCBE = cbe;
            return instance;
        }

        #endregion Public static methods

        #region Properties


        [RequieredField(0)]
        [Description(Name = "MRPVendor")]
        public int MRPVendorID
        {
            get { return Entity.MRPVendorID; }
            set { Entity.MRPVendorID = value; }
        }

        private RelationHandler<Vendor> vendorInfo;
        public RelationHandler<Vendor> VendorInfo
        {
            get
            {
                // The handler stays null, and this check is retried on each read, while the
                // pricing has no TMRPVendor. The Ref reads and writes VendorID on that linked
                // TMRPVendor row, not on this pricing. Its setter unwraps a.Value, so it needs a
                // non-null id.
                if (vendorInfo == null && Entity.TMRPVendor != null)
                {
                    Ref<int?> vendorRef = new Ref<int?>(() => Entity.TMRPVendor.VendorID, (a) => Entity.TMRPVendor.VendorID = a.Value);
                    vendorInfo = new RelationHandler<Vendor>(vendorRef, Vendor.Make(this.Context, Entity.TMRPVendor.TVendor));
                }
                return vendorInfo;
            }
        }
        public string Description
        {
            get { return Entity.Description; }
            set { Entity.Description = value; }
        }


        public decimal? BasePrice
        {
            get { return Entity.BasePrice; }
            set { Entity.BasePrice = value; }
        }

        public decimal? CurrencyPrice
        {
            get { return Entity.CurrencyPrice; }
            set { Entity.CurrencyPrice = value; }
        }

        public string CurrencyTitle
        {
            get
            {
                // Returns the Unit text of the related t000Units row, or an empty string when no
                // unit is linked.
                if (Entity.t000Units != null)
                    return Entity.t000Units.Unit;
                return "";
            }
        }

        public int? CurrencyUnitID
        {
            get { return Entity.CurrencyUnitID; }
            set { Entity.CurrencyUnitID = value; }
        }


        public int CBEID
        {
            get { return Entity.CBEID; }
            set { Entity.CBEID = value; }
        }

        private RelationHandler<CBE> cbeInfo;
        public RelationHandler<CBE> CBEInfo
        {
            get
            {
                // The handler is built once even when Entity.TCBE is null; CBE.Make then yields
                // null and the handler wraps null. Its Ref targets this row's own CBEID column.
                if (cbeInfo == null)
                {
                    Ref<int?> cbeRef = new Ref<int?>(() => Entity.CBEID, (a) => Entity.CBEID = a.Value);
                    cbeInfo = new RelationHandler<CBE>(cbeRef, CBE.Make(this.Context, Entity.TCBE));
                }
                return cbeInfo;
            }
        }

        #endregion Properties

        protected override void Commit(ref List<Cyrovio.Common.BusinessLayer.Exceptions.ServerError> errors)
        {
            // Only the creation fields are stamped, and they are kept once set. Unlike CBE, this
            // does not write last-modified fields.
            base.Commit(ref errors);
            int uid = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
        }
    }
}
