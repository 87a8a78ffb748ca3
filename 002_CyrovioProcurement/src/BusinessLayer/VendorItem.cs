/*
 * Wraps a TVendorItem row that links a vendor to a procurement item. Both Make overloads need a
 * TVendor and attach it to the row's TVendor navigation, returning null without one. ItemInfo and
 * VendorInfo lazily pair the ItemId and VendorID columns with wrappers of the related entities.
 * Commit runs the base commit and then sets only the creation date and creation user; no
 * last-modified fields are written here.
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
    public class VendorItem : DomainEntity<ROSEDBProcurementEntities, TVendorItem> {
        public VendorItem(ROSEDBProcurementEntities context, IEntity entity, String entityPropName = null) : base(context, entity ?? new TVendorItem(), entityPropName) {
        }
        /// <summary>
        /// The wrapper over a new row is built before vendor is checked, and null is returned if
        /// vendor is null. Otherwise vendor is attached to the row's TVendor navigation, so a later
        /// first read of VendorInfo wraps that vendor.
        /// </summary>
        internal static VendorItem Make(ROSEDBProcurementEntities context, TVendor vendor) {
            var ret = new VendorItem(context, null);
            if(vendor == null) { return null; }
            ret.Entity.TVendor = vendor;
            return ret;
        }
        /// <summary>
        /// Returns null when entity is null, when the base leaves Entity null, or when vendor is
        /// null. Otherwise it replaces the existing row's TVendor with the vendor passed in.
        /// </summary>
        internal static VendorItem Make(ROSEDBProcurementEntities context, TVendor vendor, IEntity entity, string entityProp = null) {
            if(entity == null) { return null; }

            var ret = new VendorItem(context, entity, entityProp);
            if(ret.Entity == null) { return null; }
            if(vendor == null) { return null; }
            ret.Entity.TVendor = vendor;

            return ret;
        }


        #region Properties

        [RequieredField(0)]
        [Description(Name = "ProcurementItem")]
        public Int32 ProcurementItemId {
            get {
                return this.Entity.ItemId;
            }
            set {
                this.Entity.ItemId = value;
            }
        }

        private RelationHandler<ProcurementItem> itemInfo;

        public RelationHandler<ProcurementItem> ItemInfo {
            get {
                if(itemInfo == null) {
                    Ref<int?> refer = new Ref<int?>(() => this.Entity.ItemId, a => this.Entity.ItemId = a.Value);
                    itemInfo = new RelationHandler<ProcurementItem>(refer, ProcurementItem.Make(Context, this.Entity.TProcurementItem));
                }
                return itemInfo;
            }
        }

        [Description(Name = "Vendor")]
        public Int32 VendorID {
            get {
                return this.Entity.VendorID;
            }
            set {
                this.Entity.VendorID = value;
            }
        }

        private RelationHandler<Vendor> vendorInfo;

        public RelationHandler<Vendor> VendorInfo {
            get {
                if(vendorInfo == null) {
                    Ref<int?> refer = new Ref<int?>(() => this.Entity.VendorID, a => this.Entity.VendorID = a.Value);
                    // The handler wraps Entity.TVendor as it is at first access and is cached in
                    // vendorInfo. After either Make overload, that is the vendor attached there.
                    vendorInfo = new RelationHandler<Vendor>(refer, Vendor.Make(Context, this.Entity.TVendor));
                }
                return vendorInfo;
            }
        }

        #endregion

        #region Overriden methods

        protected override void Commit(ref List<ServerError> errors) {
            base.Commit(ref errors);

            // Only creation fields are stamped: the date while it is still DateTime.MinValue, and
            // the user while it is still 0. The current user is looked up only in that second
            // case.
            if(this.Entity.CreationDate == DateTime.MinValue) {
                this.Entity.CreationDate = DateTime.Now;
            }
            if(this.Entity.CreationUserID == 0) {
                this.Entity.CreationUserID = UserManager.GetCurrentUser().ID;
            }
        }

        #endregion
    }
}
