/*
 * Wraps a contract row for the business layer. Most properties pass straight through to TContract
 * columns. Vendor, MRP, project and discipline data come from the VMRPVendor view row chosen by
 * MRPVendorID, fetched lazily and cached in mrpVendor until that ID changes. The enum properties
 * map nullable int columns, and a null column reads as value 0. On commit, after the base step,
 * the row gets its creation and modification stamps, and its ProjectID is filled from the view
 * when still empty.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// A purchase order placed with one vendor of an MRP; the MRP, project, discipline and vendor
    /// are read through the VMRPVendor view.
    /// </summary>
    [Description(Name = "Contract")]
    public class Contract : DomainEntity<ROSEDBContractEntities, TContract>
    {
        /// <summary>
        /// Cache for MRPVendor. It is assigned only in that getter and checked against
        /// Entity.MRPVendorID on each read.
        /// </summary>
        private VMRPVendor mrpVendor;

        public Contract(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TContract(), entityPropName) { }

        internal static Contract Make(ROSEDBContractEntities context)
        {
            return new Contract(context, null);
        }

        internal static Contract Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            // Callers get either a Contract with a row or null, never a wrapper without a row.
            if (entity == null) return null;
            Contract item = new Contract(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        /// <summary>
        /// The MRP vendor row, looked up once per MRPVendorID.
        /// </summary>
        private VMRPVendor MRPVendor
        {
            get
            {
                // Copied to a local, so the query's lambda captures a plain int value.
                int mrpVendorId = Entity.MRPVendorID;
                // Queries again when nothing is cached or the ID changed, e.g. cached 5 and
                // MRPVendorID now 7. A missing row leaves mrpVendor null, so the next read queries
                // again.
                if (mrpVendor == null || mrpVendor.ID != mrpVendorId)
                    mrpVendor = Context.VMRPVendors.FirstOrDefault(v => v.ID == mrpVendorId);
                return mrpVendor;
            }
        }

        /// <summary>
        /// RequieredField(0) treats 0, the default of an unset int, as empty, so a contract must
        /// name an MRP vendor.
        /// </summary>
        [RequieredField(0)]
        [Description(Name = "MRP Vendor")]
        public int MRPVendorID { get { return Entity.MRPVendorID; } set { Entity.MRPVendorID = value; } }

        public string PONo { get { return Entity.PONo; } set { Entity.PONo = value; } }

        public DateTime PODate { get { return Entity.PODate; } set { Entity.PODate = value; } }

        public string Subject { get { return Entity.Subject; } set { Entity.Subject = value; } }

        public DateTime? EffectivenessDate { get { return Entity.EffectivenessDate; } set { Entity.EffectivenessDate = value; } }

        public DateTime? CancelationDate { get { return Entity.CancelationDate; } set { Entity.CancelationDate = value; } }

        public DateTime? InstallationDate { get { return Entity.InstallationDate; } set { Entity.InstallationDate = value; } }

        public DateTime? KOMDate { get { return Entity.KOMDate; } set { Entity.KOMDate = value; } }

        public DateTime? DeliveryDate { get { return Entity.DeliveryDate; } set { Entity.DeliveryDate = value; } }

        public double? Duration { get { return Entity.Duration; } set { Entity.Duration = value; } }

        /// <summary>
        /// A null column reads as enum value 0. The setter always stores an int, so after a set the
        /// column is no longer null.
        /// </summary>
        public DurationUnit DurationUnit { get { return (DurationUnit)(Entity.DurationUnit ?? 0); } set { Entity.DurationUnit = (int)value; } }

        public TermsOfEffectivness TermsOfEffectivness { get { return (TermsOfEffectivness)(Entity.TermsOfEffectivness ?? 0); } set { Entity.TermsOfEffectivness = (int)value; } }

        public decimal? BasePrice { get { return Entity.BasePrice; } set { Entity.BasePrice = value; } }

        public decimal? CurrencyPrice { get { return Entity.CurrencyPrice; } set { Entity.CurrencyPrice = value; } }

        public decimal? ExchangeRate { get { return Entity.ExchangeRate; } set { Entity.ExchangeRate = value; } }

        public decimal? ItemsBasePrice { get { return Entity.ItemsBasePrice; } set { Entity.ItemsBasePrice = value; } }

        public decimal? ItemCurrencyPrice { get { return Entity.ItemCurrencyPrice; } set { Entity.ItemCurrencyPrice = value; } }

        public int? CurrencyUnitID { get { return Entity.CurrencyUnitID; } set { Entity.CurrencyUnitID = value; } }

        /// <summary>
        /// The currency's name, or an empty string when none is set.
        /// </summary>
        public string CurrencyTitle
        {
            get { return Entity.t000Units != null ? Entity.t000Units.Unit : ""; }
        }

        public string TermsOfDelivery { get { return Entity.TermsOfDelivery; } set { Entity.TermsOfDelivery = value; } }

        public string VendorTitle
        {
            // Like MRPNo, MRPID, DesciplineName and DeciplineID, this goes through MRPVendor and
            // falls back to null, or 0 for MRPID, when no view row matches.
            get { return MRPVendor == null ? null : MRPVendor.VendorName; }
        }

        public string MRPNo
        {
            get { return MRPVendor == null ? null : MRPVendor.MRPNo; }
        }

        public int MRPID
        {
            get { return MRPVendor == null ? 0 : MRPVendor.MRPID; }
        }

        /// <summary>
        /// The MRP's project, stamped on save.
        /// </summary>
        public Guid? ProjectID
        {
            // Read-only here. Commit fills it from the view, so on a new contract it stays null
            // until the first save.
            get { return Entity.ProjectID; }
        }

        public string DesciplineName
        {
            get { return MRPVendor == null ? null : MRPVendor.DesciplineName; }
        }

        public int? DeciplineID
        {
            // The cast gives the conditional a nullable type, so that null and the view's ID can
            // be its two results.
            get { return MRPVendor == null ? (int?)null : MRPVendor.DeciplineID; }
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            // A new row has CreationDate at DateTime.MinValue and CreationUserID 0. These are set
            // only once, while the LastModified pair is overwritten on every commit.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
            // Set only while still null and only when a view row exists. Pointing the contract at
            // another MRP vendor later leaves the stored ProjectID as it was.
            if (Entity.ProjectID == null && MRPVendor != null)
                Entity.ProjectID = MRPVendor.ProjectID;
        }
    }
}
