/*
 * Wraps a TMRPVendor row, which links an MRP to a vendor and carries an MRP version string and a
 * description. The Make overloads wrap a new or an existing row. MRPInfo and VendorInfo each
 * lazily pair a foreign-key column with a wrapper of the related entity, built from the row's
 * navigation property. Commit runs the base commit and then stamps the creation fields once and
 * the last-modified fields each time.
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
    [Description(Name = "MRPVendor")]
    public class MRPVendor : DomainEntity<ROSEDBProcurementEntities, TMRPVendor> {
        /// <summary>
        /// A null entity is swapped for a new TMRPVendor, which is how Make(context) creates a
        /// fresh record.
        /// </summary>
        public MRPVendor(ROSEDBProcurementEntities context, IEntity entity, String entityPropName = null) : base(context, entity ?? new TMRPVendor(), entityPropName) {
        }
        internal static MRPVendor Make(ROSEDBProcurementEntities context) {
            return new MRPVendor(context, null);
        }

        /// <summary>
        /// Yields null for a null entity or when the base leaves Entity null, so callers test the
        /// result for null before use.
        /// </summary>
        internal static MRPVendor Make(ROSEDBProcurementEntities context, IEntity entity, string entityProp = null) {
            if(entity == null) { return null; }
            var ret = new MRPVendor(context, entity, entityProp);
            if(ret.Entity == null) { return null; }
            return ret;
        }

        #region Properties

        [Description(Name = "MRPVersion")]
        public String MRPVersion {
            get {
                return Entity.MRPVersion;
            }
            set {
                Entity.MRPVersion = value;
            }
        }

        public String Description {
            get {
                return Entity.Description;
            }
            set {
                Entity.Description = value;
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

        private RelationHandler<MRP> mrpInfo;

        public RelationHandler<MRP> MRPInfo {
            get {
                if(mrpInfo == null) {
                    // The getter reads Entity.MRPID and the setter stores a.Value into it. The
                    // handler is created from Entity.TMRP on first access and is not rebuilt
                    // afterwards.
                    Ref<int?> refer = new Ref<int?>(() => Entity.MRPID, a => Entity.MRPID = a.Value);
                    mrpInfo = new RelationHandler<MRP>(refer, MRP.Make(Context, Entity.TMRP));
                }
                return mrpInfo;
            }
        }

        [RequieredField(0)]
        [Description(Name = "Vendor")]
        public Int32 VendorID {
            get {
                return Entity.VendorID;
            }
            set {
                Entity.VendorID = value;
            }
        }

        private RelationHandler<Vendor> vendorInfo;

        public RelationHandler<Vendor> VendorInfo {
            get {
                if(vendorInfo == null) {
                    // Built the same way as MRPInfo, but over the VendorID column and the TVendor
                    // navigation, and cached in vendorInfo.
                    Ref<int?> refer = new Ref<int?>(() => Entity.VendorID, a => Entity.VendorID = a.Value);
                    vendorInfo = new RelationHandler<Vendor>(refer, Vendor.Make(Context, Entity.TVendor));
                }
                return vendorInfo;
            }
        }

        #endregion

        #region Overriden methods

        protected override void Commit(ref List<ServerError> errors) {
            base.Commit(ref errors);
            // Creation date and user are written only while they still hold DateTime.MinValue and
            // 0, so the first commit of a new row sets them and later commits keep them. The
            // last-modified user and date are overwritten each time with the same user ID fetched
            // here.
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
