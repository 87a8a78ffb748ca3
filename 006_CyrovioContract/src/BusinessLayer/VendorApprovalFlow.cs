/*
 * Wraps one review-step row that belongs to an entity identified by EntityID plus an EntityType
 * byte. The row holds the step's state, comment, file reference and optional assigned expert.
 * ExpertUser and CreationUser turn ids into names through the user module on each read, and Commit
 * stamps the creator on first save. The VDR cartable reads the expert of a document's newest step
 * to decide which expert sees it.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// One review step of a vendor document (a TApprovalFlow row).
    /// </summary>
    public class VendorApprovalFlow : DomainEntity<ROSEDBContractEntities, TApprovalFlow>
    {
        public VendorApprovalFlow(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TApprovalFlow(), entityPropName) { }

        internal static VendorApprovalFlow Make(ROSEDBContractEntities context)
        {
            return new VendorApprovalFlow(context, null);
        }

        internal static VendorApprovalFlow Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            VendorApprovalFlow item = new VendorApprovalFlow(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public int EntityID { get { return Entity.EntityID; } set { Entity.EntityID = value; } }

        /// <summary>
        /// Stored as a byte; the getter casts without checking that the byte names an enum member.
        /// </summary>
        public EntityType EntityType { get { return (EntityType)Entity.EntityType; } set { Entity.EntityType = (byte)value; } }

        public int FlowState { get { return Entity.FlowState; } set { Entity.FlowState = value; } }

        public string Comment { get { return Entity.Comment; } set { Entity.Comment = value; } }

        public string FileDirection { get { return Entity.FileDirection; } set { Entity.FileDirection = value; } }

        public int? ExpertUserID { get { return Entity.ExpertUserID; } set { Entity.ExpertUserID = value; } }

        /// <summary>
        /// The expert's full name; null when none is assigned or the user is not found.
        /// </summary>
        public string ExpertUser
        {
            get
            {
                if (!Entity.ExpertUserID.HasValue)
                    return null;
                // A new UserManager and user are made on every read, so nothing is cached between
                // reads or between steps.
                var user = new UserManager().MakeUserInstance();
                user.ID = Entity.ExpertUserID.Value;
                return user.FillFromContext() ? user.FullName : null;
            }
        }

        /// <summary>
        /// Read-only here; Commit sets the value while it is still 0.
        /// </summary>
        public int CreationUserID
        {
            get { return Entity.CreationUserID; }
        }

        /// <summary>
        /// The creator's full name; null when the user is not found.
        /// </summary>
        public string CreationUser
        {
            get
            {
                // Like ExpertUser, this builds a fresh user on each read and returns the name only
                // when FillFromContext reports the user was found.
                var user = new UserManager().MakeUserInstance();
                user.ID = Entity.CreationUserID;
                return user.FillFromContext() ? user.FullName : null;
            }
        }

        /// <summary>
        /// Stamps the creation fields only; the table has no last-modified columns.
        /// </summary>
        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            // MinValue and 0 are the defaults of unset columns, so a step keeps its first creation
            // date and creator across later commits.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
        }
    }
}
