/*
 * Wraps a TOrganizationPosition row that links a user, a position and an organisation role, and
 * reads the names behind those three ids from the same context. Each derived property runs its own
 * Find when read. A list that shows several of them therefore makes one lookup per property per
 * row, except for rows the context already tracks.
 */
namespace Cyrovio.Common.BusinessLayer.SecurityManagement
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A user holding a position in an organisation role (TOrganizationPosition).
    /// </summary>
    public class OrganizationPosition : DomainEntity<ROSEDBCommonEntities, TOrganizationPosition>
    {
        public OrganizationPosition(ROSEDBCommonEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TOrganizationPosition(), entityPropName) { }

        internal static OrganizationPosition Make(ROSEDBCommonEntities context)
        {
            return new OrganizationPosition(context, null);
        }

        /// <summary>
        /// Null in gives null out, as it also does when the base constructor leaves Entity unset.
        /// </summary>
        internal static OrganizationPosition Make(ROSEDBCommonEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            OrganizationPosition item = new OrganizationPosition(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public int UserID { get { return Entity.UserID; } set { Entity.UserID = value; } }

        public string UserFullName
        {
            get { return User.User.FullNameOf(Context.t100SecurityUsers.Find(Entity.UserID)); }
        }

        /// <summary>
        /// The holder's name with the position held.
        /// </summary>
        public string UserFullNameLabel
        {
            // A missing position gives a null title, which concatenates as empty: a holder named
            // "A" with no position row reads "A - ".
            get { return UserFullName + " - " + PositionTitle; }
        }

        public int PositionID { get { return Entity.PositionID; } set { Entity.PositionID = value; } }

        public string PositionTitle
        {
            get
            {
                var position = Context.TPositions.Find(Entity.PositionID);
                return position == null ? null : position.Position;
            }
        }

        public int OrganizationRoleID { get { return Entity.OrganizationRoleID; } set { Entity.OrganizationRoleID = value; } }

        public string OrganizationRole
        {
            get
            {
                // Organisation roles are rows of t100SecutityUserType looked up by
                // OrganizationRoleID; an unknown id gives null.
                var role = Context.t100SecutityUserType.Find(Entity.OrganizationRoleID);
                return role == null ? null : role.UserTypeName;
            }
        }

        /// <summary>
        /// The organisation role one level up from this one.
        /// </summary>
        public int? ParentOrganizationRoleID
        {
            get
            {
                // Null both when the role row is missing and when the role is top-level with no
                // Parent.
                var role = Context.t100SecutityUserType.Find(Entity.OrganizationRoleID);
                return role == null ? null : role.Parent;
            }
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            // Only an unset creation date is stamped, so later saves keep the original one.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
        }
    }
}
