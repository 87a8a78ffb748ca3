/*
 * Wraps a TMRPItem row, an item line of an MRP, as a domain entity. Its quantity, estimated price,
 * weight, currency, tag number, contingency and description are properties that read and write the
 * row as they are. The Make overloads wrap a new or an existing row, and ItemInfo lazily links the
 * ItemID column to a wrapper of the related ProcurementItem. CurrencyTitle reads through the
 * t000Units navigation. Commit runs the base commit, sets the creation fields once and refreshes
 * the last-modified fields every time.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Transactions;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.BusinessLayer.User;

namespace Cyrovio.Procurement.BusinessLayer {
    [Description(Name = "MRPItem")]
    public class MRPItem : DomainEntity<ROSEDBProcurementEntities, TMRPItem> {
        /// <summary>
        /// When entity is null, a new TMRPItem is supplied, so Make(context) yields a wrapper over
        /// an unsaved row.
        /// </summary>
        public MRPItem(ROSEDBProcurementEntities context, IEntity entity, String entityPropName = null) : base(context, entity ?? new TMRPItem(), entityPropName) {
        }
        internal static MRPItem Make(ROSEDBProcurementEntities context) {
            return new MRPItem(context, null);
        }

        /// <summary>
        /// Returns null when entity is null or when the base leaves Entity null; otherwise returns
        /// the wrapped row.
        /// </summary>
        internal static MRPItem Make(ROSEDBProcurementEntities context, IEntity entity, string entityProp = null) {
            if(entity == null) { return null; }
            var ret = new MRPItem(context, entity, entityProp);
            if(ret.Entity == null) { return null; }
            return ret;
        }

        #region Properties

        /// <summary>
        /// The nullable estimate, weight, quantity and contingency properties pass null through
        /// unchanged, so an unset value stays null rather than reading as zero.
        /// </summary>
        [Description(Name = "Contigency")]
        public Decimal? Contigency {
            get {
                return Entity.Contigency;
            }
            set {
                Entity.Contigency = value;
            }
        }

        [Description(Name = "Description")]
        public String Description {
            get {
                return Entity.Description;
            }
            set {
                Entity.Description = value;
            }
        }

        [Description(Name = "TagNo")]
        public String TagNo {
            get {
                return Entity.TagNo;
            }
            set {
                Entity.TagNo = value;
            }
        }

        [Description(Name = "ESTCurrencyID")]
        public int? ESTCurrencyID {
            get {
                return Entity.ESTCurrencyID;
            }
            set {
                Entity.ESTCurrencyID = value;
            }
        }
        /// <summary>
        /// Read-only. It returns the Unit of the t000Units navigation, or an empty string when that
        /// navigation is null, so reading it on an item without a loaded unit does not throw.
        /// </summary>
        public String CurrencyTitle {
            get {
                if(Entity.t000Units != null) {
                    return Entity.t000Units.Unit;
                } else return "";
            }
        }


        [Description(Name = "ESTUnitPrice")]
        public Decimal? ESTUnitPrice {
            get {
                return Entity.ESTUnitPrice;
            }
            set {
                Entity.ESTUnitPrice = value;
            }
        }

        [Description(Name = "ESTWeight")]
        public Double? ESTWeight {
            get {
                return Entity.ESTWeight;
            }
            set {
                Entity.ESTWeight = value;
            }
        }

        public int MRPID {
            get {
                return Entity.MRPID;
            }
            set {
                Entity.MRPID = value;
            }
        }

        [RequieredField(0)]
        [Description(Name = "Item")]
        public Int32 ItemID {
            get {
                return Entity.ItemID;
            }
            set {
                Entity.ItemID = value;
            }
        }

        [Description(Name = "Quantity")]
        public Decimal? Quantity {
            get {
                return Entity.Quantity;
            }
            set {
                Entity.Quantity = value;
            }
        }

        private RelationHandler<ProcurementItem> itemInfo;

        public RelationHandler<ProcurementItem> ItemInfo {
            get {
                if(itemInfo == null) {
                    // The reference maps to Entity.ItemID and writes a.Value into the int column.
                    // The handler wraps Entity.TProcurementItem as it is at first access and is
                    // cached in itemInfo after that.
                    Ref<int?> refer = new Ref<int?>(() => Entity.ItemID, a => Entity.ItemID = a.Value);
                    itemInfo = new RelationHandler<ProcurementItem>(refer, ProcurementItem.Make(Context, Entity.TProcurementItem));
                }
                return itemInfo;
            }
        }

        #endregion

        #region Overriden methods

        protected override void Commit(ref List<ServerError> errors) {
            base.Commit(ref errors);
            // The current user's ID is read once. It goes into CreationUserID only while that
            // field is still 0, and into LastModifiedUserID on every commit. For example, a second
            // commit by another user changes only the last-modified pair.
            int userID = UserManager.GetCurrentUser().ID;
            if(this.Entity.CreationDate == DateTime.MinValue) {
                this.Entity.CreationDate = DateTime.Now;
            }
            if(this.Entity.CreationUserID == 0) {
                this.Entity.CreationUserID = userID;
            }
            this.Entity.LastModifiedUserID = userID;
            this.Entity.LastModifiedDate = DateTime.Now;
        }

        #endregion
    }
}
