namespace Cyrovio.Common.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer.SecurityManagement;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A project as one of the user's projects, with the user's positions in it.
    /// </summary>
    public class UserProject
    {
        public int ID { get; set; }
        public Guid ProjectID { get; set; }
        public string Title { get; set; }
        public bool IsTender { get; set; }
        public bool IsFeasibility { get; set; }
        public List<Role> Roles { get; set; }
    }

    /// <summary>
    /// Look-ups that every module uses: users by project position, the user's projects and
    /// organisation roles, disciplines.
    /// </summary>
    public class CommonManager : BaseManager<ROSEDBCommonEntities>
    {
        public CommonManager()
            : base(new ROSEDBCommonEntities())
        { }

        /// <summary>
        /// The users holding a project position on the project, in the discipline when one is given.
        /// </summary>
        public List<User.User> GetUsersByRoles(Guid projectId, int positionId, int? disciplineId = null)
        {
            var positions = Context.TProjectPositions.Where(p => p.ProjectID == projectId && p.PositionID == positionId);
            if (disciplineId.HasValue)
                positions = positions.Where(p => p.DisciplineID == disciplineId);
            return User.User.MakeList(Context, positions.Select(p => p.t100SecurityUsers));
        }

        public Project GetProjectById(Guid projectId)
        {
            return Project.Make(Context, Context.t400ProjectsWBSManagement.FirstOrDefault(p => p.ProjectID == projectId));
        }

        /// <summary>
        /// Projects have no parent, so this is the project itself.
        /// </summary>
        public Project GetProjectByParentId(Guid projectId)
        {
            return GetProjectById(projectId);
        }

        /// <summary>
        /// The active projects in which the user holds a project position, with those positions.
        /// </summary>
        public List<UserProject> GetProjects(int userId)
        {
            return UserProjects(userId, Context.t400ProjectsWBSManagement.Where(p => p.IsActive));
        }

        /// <summary>
        /// Every project, active or not, in which the user holds a project position.
        /// </summary>
        public List<UserProject> GetAllProjects(int userId)
        {
            return UserProjects(userId, Context.t400ProjectsWBSManagement);
        }

        public List<UserProject> GetAllActiveProjects()
        {
            return Context.t400ProjectsWBSManagement.Where(p => p.IsActive).ToList()
                .Select(p => MakeUserProject(p, new List<Role>())).ToList();
        }

        public List<LookupEntity> GetUserOrganizationRoles(int userId)
        {
            return Context.TOrganizationPositions.Where(p => p.UserID == userId)
                .Select(p => new { p.OrganizationRoleID, p.t100SecutityUserType.UserTypeName }).Distinct().ToList()
                .Select(r => new LookupEntity { ID = r.OrganizationRoleID, Title = r.UserTypeName }).ToList();
        }

        public List<LookupEntity> GetUserOrganizationRolePositions(int userId)
        {
            return Context.TOrganizationPositions.Where(p => p.UserID == userId)
                .Select(p => new { p.PositionID, p.TPosition.Position }).Distinct().ToList()
                .Select(r => new LookupEntity { ID = r.PositionID, Title = r.Position }).ToList();
        }

        public List<LookupEntity> GetDeciplines()
        {
            return Context.t100SecutityUserType.Where(d => !d.Disable).OrderBy(d => d.UserTypeName).ToList()
                .Select(d => new LookupEntity { ID = d.UserTypeID, Title = d.UserTypeName }).ToList();
        }

        public List<LookupEntity> GetProjectDeciplines(Guid projectId)
        {
            return Context.TProjectPositions.Where(p => p.ProjectID == projectId && p.DisciplineID != null)
                .Select(p => p.t100SecutityUserType).Distinct().ToList()
                .Select(d => new LookupEntity { ID = d.UserTypeID, Title = d.UserTypeName }).ToList();
        }

        /// <summary>
        /// Users holding an organisation position in any organisation role of the user.
        /// </summary>
        public List<User.User> GetOrganizationUsers(int userId)
        {
            var roles = Context.TOrganizationPositions.Where(p => p.UserID == userId).Select(p => p.OrganizationRoleID);
            return User.User.MakeList(Context, Context.TOrganizationPositions.Where(p => roles.Contains(p.OrganizationRoleID)).Select(p => p.t100SecurityUsers));
        }

        /// <summary>
        /// Users holding on the project a position that matches one of the roles (and its
        /// discipline when the role has one).
        /// </summary>
        public List<User.User> GetPositionUsers(Guid projectId, List<Role> roles, int userId)
        {
            var positions = Context.TProjectPositions.Where(p => p.ProjectID == projectId).ToList();
            var userIds = positions.Where(p => roles.Any(r => r.PositionID == p.PositionID && (!r.DisciplineID.HasValue || r.DisciplineID == p.DisciplineID)))
                .Select(p => p.UserID).ToList();
            return User.User.MakeList(Context, Context.t100SecurityUsers.Where(u => userIds.Contains(u.UserID)));
        }

        private List<UserProject> UserProjects(int userId, IQueryable<t400ProjectsWBSManagement> projects)
        {
            var positions = Context.TProjectPositions.Where(p => p.UserID == userId).ToList();
            var projectIds = positions.Select(p => p.ProjectID).Distinct().ToList();
            return projects.Where(p => projectIds.Contains(p.ProjectID)).ToList()
                .Select(p => MakeUserProject(p, positions.Where(r => r.ProjectID == p.ProjectID)
                    .Select(r => new Role
                    {
                        PositionID = r.PositionID,
                        DisciplineID = r.DisciplineID,
                        DisciplineName = r.t100SecutityUserType == null ? null : r.t100SecutityUserType.UserTypeName
                    }).ToList()))
                .ToList();
        }

        private static UserProject MakeUserProject(t400ProjectsWBSManagement project, List<Role> roles)
        {
            return new UserProject
            {
                ID = project.ID,
                ProjectID = project.ProjectID,
                Title = project.ProjectName,
                IsTender = project.IsTender,
                IsFeasibility = project.IsFeasibility,
                Roles = roles
            };
        }
    }
}
