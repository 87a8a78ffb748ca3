/*
 * Wraps a TProjectPosition row that places a user in a position on a project, optionally for one
 * discipline, and resolves the project, user, position and discipline names each time they are
 * read. SecurityManager builds these objects through Make. Saving goes through the base Commit,
 * which this class extends only by stamping the creation date.
 */
namespace Cyrovio.Common.BusinessLayer.SecurityManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A user holding a position on a project, for one discipline or for all (TProjectPosition).
    /// </summary>
    public class ProjectPosition : DomainEntity<ROSEDBCommonEntities, TProjectPosition>
    {
        public ProjectPosition(ROSEDBCommonEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TProjectPosition(), entityPropName) { }

        internal static ProjectPosition Make(ROSEDBCommonEntities context)
        {
            return new ProjectPosition(context, null);
        }

        /// <summary>
        /// Null in gives null out, as also when the base constructor leaves Entity unset.
        /// </summary>
        internal static ProjectPosition Make(ROSEDBCommonEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            ProjectPosition item = new ProjectPosition(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public Guid ProjectID { get { return Entity.ProjectID; } set { Entity.ProjectID = value; } }

        public string ProjectName
        {
            get
            {
                Guid projectId = Entity.ProjectID;
                // Projects are matched by Guid and only the name column is fetched; a Guid with no
                // project gives null.
                return Context.t400ProjectsWBSManagement.Where(p => p.ProjectID == projectId).Select(p => p.ProjectName).FirstOrDefault();
            }
        }

        public int UserID { get { return Entity.UserID; } set { Entity.UserID = value; } }

        public string UserFullName
        {
            get { return User.User.FullNameOf(Context.t100SecurityUsers.Find(Entity.UserID)); }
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

        public int? DisciplineID { get { return Entity.DisciplineID; } set { Entity.DisciplineID = value; } }

        public string DisciplineTitle
        {
            get
            {
                // Disciplines are looked up among the organisation roles in t100SecutityUserType;
                // a null DisciplineID, or an id with no row, gives a null title.
                var discipline = Entity.DisciplineID.HasValue ? Context.t100SecutityUserType.Find(Entity.DisciplineID.Value) : null;
                return discipline == null ? null : discipline.UserTypeName;
            }
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            // Only an unset creation date is filled, so re-saving keeps the first one.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
        }
    }
}
