/*
 * Wraps a TApprovalFlow row as a domain object whose properties read and write straight through to
 * the underlying Entity. The Make factories build a wrapper around either a new row or an existing
 * one, and return null rather than a wrapper without a row. CreationUser and ExpertUser turn
 * stored user IDs into full names through UserManager on every read. Commit runs the base commit,
 * then stamps the creation date and user only where they are still unset.
 */
namespace Cyrovio.Procurement.BusinessLayer
{
    using System;
    using System.Collections.Generic;

    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.DataAccessLayer;
    using T100BusinessEntitesTab = Cyrovio.Common.DataAccessLayer.ROSEDBCommonEntities;
    using T100User = Cyrovio.Common.DataAccessLayer.t100SecurityUsers;
    using T100ProjectsWBSManagement = Cyrovio.Common.DataAccessLayer.t400ProjectsWBSManagement;
    
    using ProcFlowTab = Cyrovio.Procurement.DataAccessLayer.TApprovalFlow;
    using ProcTabContext = Cyrovio.Procurement.DataAccessLayer.ROSEDBProcurementEntities;
    

    public class OfferApprovalFlow : DomainEntity<ProcTabContext, ProcFlowTab>
    {
        /// <summary>
        /// A null entity is replaced with a new TApprovalFlow, so the base receives a fresh row
        /// instead of null.
        /// </summary>
        public OfferApprovalFlow(ProcTabContext context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new ProcFlowTab(), entityPropName)
        {
        }

        internal static OfferApprovalFlow Make(ProcTabContext context)
        {
            return new OfferApprovalFlow(context, null);
        }

        /// <summary>
        /// Returns null for a null entity, and also when the base constructor leaves Entity null,
        /// so callers get either a usable wrapper or null.
        /// </summary>
        internal static OfferApprovalFlow Make(ProcTabContext context, IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;

            OfferApprovalFlow obj = new OfferApprovalFlow(context, entity, entityProp);
            if (obj.Entity == null)
                return null;
            return obj;
        }

        public Int32 EntityID {
            get { return Entity.EntityID; }
            set { Entity.EntityID = value; }
        }

        /// <summary>
        /// The column is a byte, so enum values are narrowed on write and must lie within 0–255 to
        /// read back unchanged.
        /// </summary>
        public EntityType EntityType {
            get { return (EntityType)Entity.EntityType; }
            set { Entity.EntityType = (byte)value; }
        }

        public Int32 FlowState {
            get { return Entity.FlowState; }
            set { Entity.FlowState = value; }
        }

        public String Comment {
            get { return Entity.Comment; }
            set { Entity.Comment = value; }
        }

        public String FileDirection {
            get { return Entity.FileDirection; }
            set { Entity.FileDirection = value; }
        }


        public Int32 CreationUserID { 
            get { return Entity.CreationUserID; }
        }


        public String CreationUser {
            get {
                // Each read creates a UserManager and looks the user up again; null means
                // FillFromContext found no user for CreationUserID.
                var userManager = new UserManager();
                var user = userManager.MakeUserInstance();
                user.ID = Entity.CreationUserID;
                if (!user.FillFromContext())
                    return null;

                return user.FullName;
            }
        }


        public Int32? ExpertUserID { 
            get { return Entity.ExpertUserID; }
            set { Entity.ExpertUserID = value; }
        }


        public String ExpertUser
        {
            get {

                // Without an expert ID there is nothing to look up, so null is returned before any
                // UserManager work.
                if (!Entity.ExpertUserID.HasValue)
                    return null;

                var userManager = new UserManager();
                var user = userManager.MakeUserInstance();
                user.ID = Entity.ExpertUserID.Value;
                if (!user.FillFromContext())
                    return null;

                return user.FullName;
            }
        }


        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);

            // The current user is fetched before the checks. A row whose CreationDate is still
            // DateTime.MinValue gets the current time, and a CreationUserID of 0 gets that user;
            // rows already stamped keep their values.
            Int32 userID = UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;

            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = userID;

        }

    }
}
