/*
 * Wraps a TTBERanking row, one MRP vendor's ranking and qualification within a TBE, as a domain
 * object whose properties pass straight through to the Entity. Two lazily built RelationHandler
 * properties link it to the vendor, through the row's TMRPVendor, and to its TBE; each handler is
 * cached in a field after it is first built. The Make factories attach a given TTBE row to the
 * ranking and return null when the TBE or the entity is missing. Commit runs the base commit, then
 * fills any creation stamps that are still unset.
 */
namespace Cyrovio.Procurement.BusinessLayer
{
    using System;
    using System.Collections.Generic;

    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.DataAccessLayer;
    
    using T100BusinessEntitesTab = Cyrovio.Common.DataAccessLayer.ROSEDBCommonEntities;
    using T100User = Cyrovio.Common.DataAccessLayer.t100SecurityUsers;
    using T100ProjectsWBSManagement = Cyrovio.Common.DataAccessLayer.t400ProjectsWBSManagement;

    using ProcurementItemTab = Cyrovio.Procurement.DataAccessLayer.TProcurementItem;
    using ProcMRPTab = Cyrovio.Procurement.DataAccessLayer.TMRP;
    using ProcMRPVendorTab = Cyrovio.Procurement.DataAccessLayer.TMRPVendor;
    using ProcMRPVendorFlowTab = Cyrovio.Procurement.DataAccessLayer.TMRPVendorFlow;
    using ProcTBETab = Cyrovio.Procurement.DataAccessLayer.TTBE;
    using ProcTBERankingTab = Cyrovio.Procurement.DataAccessLayer.TTBERanking;
    using ProcVendorTab = Cyrovio.Procurement.DataAccessLayer.TVendor;
    using ProcTabContext = Cyrovio.Procurement.DataAccessLayer.ROSEDBProcurementEntities;

    public class TBERanking : DomainEntity<ProcTabContext, ProcTBERankingTab>
    {
        /// <summary>
        /// Cached handler for VendorInfo; it stays null until a read finds the TMRPVendor
        /// navigation present.
        /// </summary>
        private RelationHandler<Vendor> vendorInfo;
        [RequieredField(0)]
        [Description(Name = "MRPVendor")]
        public Int32 MRPVendorID {
            get { return Entity.MRPVendorID; }
            set { Entity.MRPVendorID = value; }
        }

        public RelationHandler<Vendor> VendorInfo {
            get {
                // The handler is built only once TMRPVendor is loaded, then reused. Its Ref reads
                // and writes VendorID on that linked TMRPVendor row, not on a column of the
                // ranking. The Ref's setter unwraps the value, so it needs a non-null one.
                if (vendorInfo == null && Entity.TMRPVendor != null) {
                    Ref<Int32?> refVendorID = new Ref<Int32?>(
                        () => Entity.TMRPVendor.VendorID,
                        (Int32? value) => Entity.TMRPVendor.VendorID = value.Value);

                    vendorInfo = new RelationHandler<Vendor>(refVendorID, Vendor.Make(Context, Entity.TMRPVendor.TVendor));
                }
                return vendorInfo;
            }
        }

        public String Ranking {
            get { return Entity.Ranking; }
            set { Entity.Ranking = value; }
        }

        public String Description {
            get { return Entity.Description; }
            set { Entity.Description = value; }
        }

        public Boolean? IsQualified {
            get { return Entity.IsQualified; }
            set { Entity.IsQualified = value; }
        }

        public Int32 TBEID { 
            get { return Entity.TBEID; }
            set { Entity.TBEID = value; }
        }
        /// <summary>
        /// Cached handler for TBEInfo, created on the first read.
        /// </summary>
        private RelationHandler<TBE> tbeInfo;

        public RelationHandler<TBE> TBEInfo { 
            get {
                // Unlike VendorInfo, this handler is built even when TTBE is not loaded, and
                // whatever TTBE holds is passed to TBE.Make; the Ref binds to this row's own
                // TBEID.
                if (tbeInfo == null) {
                    Ref<Int32?> refTBEID = new Ref<Int32?>(
                        () => Entity.TBEID,
                        (Int32? value) => Entity.TBEID = value.Value);

                    tbeInfo = new RelationHandler<TBE>(refTBEID, TBE.Make(Context, Entity.TTBE));
                }
                return tbeInfo;
            }
        }


        public TBERanking(ProcTabContext context, IEntity entity, String entityPropName = null)
            : base(context, entity ?? new ProcTBERankingTab(), entityPropName)
        {
        }


        /// <summary>
        /// Returns null when tbe is null; otherwise the new ranking's TTBE navigation is set to
        /// tbe, so the row refers to that TBE.
        /// </summary>
        internal static TBERanking Make(ProcTabContext context, ProcTBETab tbe)
        {
            TBERanking obj = new TBERanking(context, null);
            if (tbe == null)
                return null;
            
            obj.Entity.TTBE = tbe;

            return obj;
        }

        /// <summary>
        /// Returns null if entity, the resulting Entity or tbe is missing; otherwise TTBE is
        /// overwritten with tbe, replacing any TBE the given row already referenced.
        /// </summary>
        internal static TBERanking Make(ProcTabContext context, ProcTBETab tbe, IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;

            TBERanking obj = new TBERanking(context, entity, entityProp);
            if (obj.Entity == null)
                return null;

            if (tbe == null)
                return null;

            obj.Entity.TTBE = tbe;
            return obj;
        }


        /// <summary>
        /// A creation date of DateTime.MinValue or a creation user of 0 marks an unstamped row,
        /// which gets the current time and the current user; stamped rows are left as they are.
        /// </summary>
        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);

            Int32 userID = UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;

            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = userID;

        }



    }
}
