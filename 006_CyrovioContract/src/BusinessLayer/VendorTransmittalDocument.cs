/*
 * Wraps one document line of a vendor transmittal, linking a VPIS index line to a transmittal with
 * its purpose of issue, revision, deadline and review state. Cached relation handlers expose the
 * transmittal and the VPIS line as wrappers, and Commit stamps the audit columns. The vendor
 * document manager reads CurrentState and Deadline to route and order the review inbox. The VPIS
 * report treats the highest ID per VPIS line as that line's latest issue.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// One issue of a VPIS document on a vendor transmittal (a VDR item); CurrentState is its
    /// review state, null while it is a draft.
    /// </summary>
    [Description(Name = "Vendor Transmittal Document")]
    public class VendorTransmittalDocument : DomainEntity<ROSEDBContractEntities, TVendorTransmittalDocument>
    {
        private RelationHandler<VendorTransmittal> vendorTransmittalInfo;
        private RelationHandler<VPIS> vpisInfo;

        public VendorTransmittalDocument(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TVendorTransmittalDocument(), entityPropName) { }

        internal static VendorTransmittalDocument Make(ROSEDBContractEntities context)
        {
            return new VendorTransmittalDocument(context, null);
        }

        /// <summary>
        /// Returns null when there is no row, so callers get either a usable wrapper or null.
        /// </summary>
        internal static VendorTransmittalDocument Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            VendorTransmittalDocument item = new VendorTransmittalDocument(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public int VendorTransmittalID { get { return Entity.VendorTransmittalID; } set { Entity.VendorTransmittalID = value; } }

        public RelationHandler<VendorTransmittal> VendorTransmittalInfo
        {
            get
            {
                // Each handler is created on first read and then reused, so it holds the wrapper
                // as loaded at that moment, or null when the navigation is not loaded. Writes
                // through the Ref read a.Value and need a non-null id.
                if (vendorTransmittalInfo == null)
                    vendorTransmittalInfo = new RelationHandler<VendorTransmittal>(new Ref<int?>(() => Entity.VendorTransmittalID, a => Entity.VendorTransmittalID = a.Value),
                        VendorTransmittal.Make(Context, Entity.TVendorTransmittal));
                return vendorTransmittalInfo;
            }
        }

        public int VPISID { get { return Entity.VPISID; } set { Entity.VPISID = value; } }

        public RelationHandler<VPIS> VPISInfo
        {
            get
            {
                if (vpisInfo == null)
                    vpisInfo = new RelationHandler<VPIS>(new Ref<int?>(() => Entity.VPISID, a => Entity.VPISID = a.Value),
                        VPIS.Make(Context, Entity.TVPIS));
                return vpisInfo;
            }
        }

        public int PurposeOfIssueID { get { return Entity.PurposeOfIssueID; } set { Entity.PurposeOfIssueID = value; } }

        /// <summary>
        /// The purpose's title, or an empty string when it is not loaded.
        /// </summary>
        public string PurposeOfIssue
        {
            get { return Entity.TPurposeOfIssue != null ? Entity.TPurposeOfIssue.Title : ""; }
        }

        public string Revision { get { return Entity.Revision; } set { Entity.Revision = value; } }

        public int? SheetNo { get { return Entity.SheetNo; } set { Entity.SheetNo = value; } }

        public string Description { get { return Entity.Description; } set { Entity.Description = value; } }

        /// <summary>
        /// Deadline orders each role's slice of the inbox and is shown as the line's deadline in
        /// the VPIS report.
        /// </summary>
        public DateTime? Deadline { get { return Entity.Deadline; } set { Entity.Deadline = value; } }

        public string FileDirection { get { return Entity.FileDirection; } set { Entity.FileDirection = value; } }

        /// <summary>
        /// The inbox maps state numbers to roles, so a state value that no role lists shows up in
        /// no one's inbox.
        /// </summary>
        public int? CurrentState { get { return Entity.CurrentState; } set { Entity.CurrentState = value; } }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            // Creation fields are filled only while still at their defaults, and the last-modified
            // pair is set on every commit.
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
