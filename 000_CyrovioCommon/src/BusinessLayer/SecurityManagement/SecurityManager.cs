/*
 * Reads and builds the security administration data over one ROSEDBCommonEntities context that it
 * owns. Every domain entity it returns or makes is bound to that context and read through its
 * change tracker. Queries are filtered and ordered in SQL and materialised with ToList; only then
 * are they wrapped by the entity Make factories, which cannot run inside a database query.
 * Lookups, chart nodes and position items come back as plain objects holding no context.
 */
namespace Cyrovio.Common.BusinessLayer.SecurityManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// Users, projects, customers and who holds which position.
    /// </summary>
    public class SecurityManager : BaseManager<ROSEDBCommonEntities>
    {
        /// <summary>
        /// Each manager creates its own context, so entities from two managers are tracked by
        /// different contexts.
        /// </summary>
        public SecurityManager()
            : base(new ROSEDBCommonEntities())
        { }

        public Customer MakeCustomerInstance()
        {
            return Customer.Make(Context);
        }

        public Customer GetCustomerById(int id)
        {
            // Find uses the int key; Make turns a missing row into null rather than throwing.
            return Customer.Make(Context, Context.TCustomers.Find(id));
        }

        public List<Customer> GetCustomers()
        {
            return Context.TCustomers.OrderBy(c => c.Name).ToList().Select(c => Customer.Make(Context, c)).ToList();
        }

        public List<LookupEntity> GetCustomerTypes()
        {
            // The list is sorted by the Type column, but each item carries only the Guid key and
            // Title; ID stays 0.
            return Context.TCustomerTypes.OrderBy(t => t.Type).ToList()
                .Select(t => new LookupEntity { GUID = t.ID, Title = t.Title }).ToList();
        }

        public Project MakeProjectInstance()
        {
            return Project.Make(Context);
        }

        public Project GetProjectById(int id)
        {
            return Project.Make(Context, Context.t400ProjectsWBSManagement.Find(id));
        }

        public Project GetProjectById(Guid projectId)
        {
            // Matches on the project Guid; FirstOrDefault yields a match or null, and Make passes
            // null through.
            return Project.Make(Context, Context.t400ProjectsWBSManagement.FirstOrDefault(p => p.ProjectID == projectId));
        }

        public List<Project> GetProjects()
        {
            // There is no ordering, so rows come in whatever order the database returns.
            return Context.t400ProjectsWBSManagement.ToList().Select(p => Project.Make(Context, p)).ToList();
        }

        public List<Project> GetActiveProjects()
        {
            return Context.t400ProjectsWBSManagement.Where(p => p.IsActive).ToList().Select(p => Project.Make(Context, p)).ToList();
        }

        public List<LookupEntity> GetPrimaveraProjects()
        {
            // Primavera projects come from the VPrimaveraProjects view with an int ID; GUID is
            // left unset.
            return Context.VPrimaveraProjects.ToList().Select(p => new LookupEntity { ID = p.ID, Title = p.Title }).ToList();
        }

        public OrganizationPosition MakeOrganizationPositionInstance()
        {
            return OrganizationPosition.Make(Context);
        }

        public List<OrganizationPosition> GetOrganizationPositions(int positionId)
        {
            return OrganizationPositions(Context.TOrganizationPositions.Where(p => p.PositionID == positionId));
        }

        public List<OrganizationPosition> GetAllOrganizationPositions()
        {
            return OrganizationPositions(Context.TOrganizationPositions);
        }

        public List<OrganizationPosition> GetActiveOrganizationPositions()
        {
            // Filters on the holder's Enable flag through the navigation, so positions held by
            // disabled users are left out.
            return OrganizationPositions(Context.TOrganizationPositions.Where(p => p.t100SecurityUsers.Enable));
        }

        public List<OrganizationPosition> GetUserOrganizationPositions(int userId)
        {
            return OrganizationPositions(Context.TOrganizationPositions.Where(p => p.UserID == userId));
        }

        public List<OrganizationChartNode> GetOrganizationChart()
        {
            // Disabled roles are dropped, but HasChild tests every child in t100SecutityUserType1,
            // disabled ones included. A node can therefore report children while none of them
            // appear in the list. The anonymous projection lets that test run inside the SQL.
            return Context.t100SecutityUserType.Where(r => !r.Disable)
                .Select(r => new { r.UserTypeID, r.UserTypeName, r.Parent, HasChild = r.t100SecutityUserType1.Any() })
                .ToList()
                .Select(r => new OrganizationChartNode { ID = r.UserTypeID, Title = r.UserTypeName, ParentID = r.Parent, HasChild = r.HasChild })
                .ToList();
        }

        public LookupEntity GetOrganizationRoleById(int organizationRoleId)
        {
            var role = Context.t100SecutityUserType.Find(organizationRoleId);
            // Not filtered by Disable, so a disabled role still resolves here.
            return role == null ? null : new LookupEntity { ID = role.UserTypeID, Title = role.UserTypeName };
        }

        public List<PositionItem> GetAllPositons()
        {
            // HasChild is a correlated Any over the same table, evaluated in the SQL for each
            // position; the list has no fixed order.
            return Context.TPositions
                .Select(p => new PositionItem
                {
                    ID = p.ID,
                    Position = p.Position,
                    IsProjectized = p.IsProjectized,
                    ParentID = p.ParentID,
                    HasChild = Context.TPositions.Any(c => c.ParentID == p.ID)
                })
                .ToList();
        }

        public ProjectPosition MakeProjectPositionInstance()
        {
            return ProjectPosition.Make(Context);
        }

        public List<ProjectPosition> GetProjectPositions(Guid projectId)
        {
            return ProjectPositions(Context.TProjectPositions.Where(p => p.ProjectID == projectId));
        }

        public List<ProjectPosition> GetProjectPositions(Guid projectId, int positionId)
        {
            return ProjectPositions(Context.TProjectPositions.Where(p => p.ProjectID == projectId && p.PositionID == positionId));
        }

        public List<ProjectPosition> GetAllProjectPositions()
        {
            return ProjectPositions(Context.TProjectPositions);
        }

        public List<ProjectPosition> GetUserProjectRoles(int userId)
        {
            return ProjectPositions(Context.TProjectPositions.Where(p => p.UserID == userId));
        }

        public SecurityUser MakeUserInstance()
        {
            return SecurityUser.Make(Context);
        }

        public List<SecurityUser> GetUsers()
        {
            return SecurityUsers(Context.t100SecurityUsers);
        }

        public List<SecurityUser> GetActiveUsers()
        {
            return SecurityUsers(Context.t100SecurityUsers.Where(u => u.Enable));
        }

        public SecurityUser GetUserByPersonnelCode(string code)
        {
            // When several users share a code, the first row the database returns is used; when
            // none matches, the result is null.
            return SecurityUser.Make(Context, Context.t100SecurityUsers.FirstOrDefault(u => u.PersonelCode == code));
        }

        public List<SecurityUser> GetNoTimesheetUsers()
        {
            return SecurityUsers(Context.t100SecurityUsers.Where(u => u.NoMandateTimesheet));
        }

        /// <summary>
        /// Users holding an organisation position in the role one level above the user's roles.
        /// </summary>
        public List<User.User> GetParentOrganizationUser(int userId)
        {
            // This is not executed here: parents stays a query and becomes a subquery of the next
            // statement, so one SQL call results. Example: a user in roles 7 and 9, where 7's
            // parent is 3 and 9 has none, yields the holders of positions in role 3. The query
            // gives one user per such position row, including the user if they hold one there.
            var parents = Context.TOrganizationPositions.Where(p => p.UserID == userId && p.t100SecutityUserType.Parent != null)
                .Select(p => p.t100SecutityUserType.Parent.Value);
            return User.User.MakeList(Context, Context.TOrganizationPositions.Where(p => parents.Contains(p.OrganizationRoleID)).Select(p => p.t100SecurityUsers));
        }

        /// <summary>
        /// The discipline head(s) of an organisation role.
        /// </summary>
        public List<User.User> GetDisciplineHeadUser(int organizationRoleId)
        {
            // The enum is cast to int so the comparison is made against the stored PositionID.
            return User.User.MakeList(Context, Context.TOrganizationPositions
                .Where(p => p.OrganizationRoleID == organizationRoleId && p.PositionID == (int)Position.DisciplineHead)
                .Select(p => p.t100SecurityUsers));
        }

        private List<OrganizationPosition> OrganizationPositions(IQueryable<TOrganizationPosition> query)
        {
            // Ordering by ID gives the same order on every call; the two helpers below follow the
            // same filter-in-SQL, wrap-in-memory pattern.
            return query.OrderBy(p => p.ID).ToList().Select(p => OrganizationPosition.Make(Context, p)).ToList();
        }

        private List<ProjectPosition> ProjectPositions(IQueryable<TProjectPosition> query)
        {
            return query.OrderBy(p => p.ID).ToList().Select(p => ProjectPosition.Make(Context, p)).ToList();
        }

        private List<SecurityUser> SecurityUsers(IQueryable<t100SecurityUsers> query)
        {
            // Users sort by first name, then by last name.
            return query.OrderBy(u => u.FirstName).ThenBy(u => u.LastName).ToList().Select(u => SecurityUser.Make(Context, u)).ToList();
        }
    }
}
