/*
 * Wraps a project row and the customers linked to it. ProjectCustomers loads the project's
 * TProjectCustomer rows by its Guid once and keeps them in a private list. Callers add items made
 * by MakeProjectCustomerInstance to that list or mark items Deleted. On save, Project.Commit gives
 * the project a Guid if it has none, copies that Guid onto the new customer rows and hands the
 * list to the base helpers that add and remove rows in the context. ProjectCustomer reads the
 * customer's name by its Guid.
 */
namespace Cyrovio.Common.BusinessLayer.SecurityManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A project (t400ProjectsWBSManagement) with its customers.
    /// </summary>
    public class Project : DomainEntity<ROSEDBCommonEntities, t400ProjectsWBSManagement>
    {
        /// <summary>
        /// Null until ProjectCustomers is first read; after that it is not reloaded, so rows added
        /// elsewhere later are not seen through this instance.
        /// </summary>
        private List<ProjectCustomer> projectCustomers;

        public Project(ROSEDBCommonEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new t400ProjectsWBSManagement(), entityPropName) { }

        internal static Project Make(ROSEDBCommonEntities context)
        {
            return new Project(context, null);
        }

        /// <summary>
        /// Null in gives null out, as also when the base constructor leaves Entity unset.
        /// </summary>
        internal static Project Make(ROSEDBCommonEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            Project item = new Project(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public Guid ProjectID { get { return Entity.ProjectID; } set { Entity.ProjectID = value; } }
        public string ProjectName { get { return Entity.ProjectName; } set { Entity.ProjectName = value; } }
        public bool IsActive { get { return Entity.IsActive; } set { Entity.IsActive = value; } }
        public bool IsTender { get { return Entity.IsTender; } set { Entity.IsTender = value; } }
        public bool IsFeasibility { get { return Entity.IsFeasibility; } set { Entity.IsFeasibility = value; } }
        public bool InPMISSystem { get { return Entity.InPMISSystem; } set { Entity.InPMISSystem = value; } }
        public string TransmittalName { get { return Entity.TransmittalName; } set { Entity.TransmittalName = value; } }
        public string RevisionPrefix { get { return Entity.RevisionPrefix; } set { Entity.RevisionPrefix = value; } }
        public string DataCenterPath { get { return Entity.DataCenterPath; } set { Entity.DataCenterPath = value; } }
        public string SenederLogo { get { return Entity.SenederLogo; } set { Entity.SenederLogo = value; } }
        public string RecieverLogo { get { return Entity.RecieverLogo; } set { Entity.RecieverLogo = value; } }
        public string ReportProjectTitle { get { return Entity.ReportProjectTitle; } set { Entity.ReportProjectTitle = value; } }
        public string ReportContractNo { get { return Entity.ReportContractNo; } set { Entity.ReportContractNo = value; } }

        /// <summary>
        /// The Primavera P6 project (proj_id) this project is planned in.
        /// </summary>
        public int? ProjectP3ID { get { return Entity.ProjectP3ID; } set { Entity.ProjectP3ID = value; } }

        /// <summary>
        /// Loaded once by the project's Guid; New entries are inserted and Deleted ones removed on save.
        /// </summary>
        public List<ProjectCustomer> ProjectCustomers
        {
            get
            {
                if (projectCustomers == null)
                {
                    Guid projectId = Entity.ProjectID;
                    // The first ToList runs the database query; only then does
                    // ProjectCustomer.Make, which cannot be translated to SQL, wrap each loaded
                    // row in memory.
                    projectCustomers = Context.TProjectCustomers.Where(c => c.ProjectID == projectId).ToList()
                        .Select(c => ProjectCustomer.Make(Context, c)).ToList();
                }
                return projectCustomers;
            }
        }

        /// <summary>
        /// The item is not added to ProjectCustomers; Commit saves only the items the caller has
        /// put into that list.
        /// </summary>
        public ProjectCustomer MakeProjectCustomerInstance()
        {
            return ProjectCustomer.Make(Context);
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            // A new project is posted with the empty Guid and gets its own here.
            if (Entity.ProjectID == Guid.Empty)
                Entity.ProjectID = Guid.NewGuid();
            // The Guid is assigned above, before this loop, so each New customer row receives the
            // project's final Guid. If the list was never read, reading it here loads it by that
            // Guid.
            foreach (var customer in ProjectCustomers.Where(c => c.State == States.New))
                customer.Entity.ProjectID = Entity.ProjectID;
            // Additions are applied before deletions, both against the Local view of
            // TProjectCustomers, the in-memory set the context tracks.
            AddToEntityCollection(Context.TProjectCustomers.Local, ProjectCustomers, ref errors);
            DeleteFromEntityCollection(Context.TProjectCustomers.Local, ProjectCustomers, ref errors);
        }
    }

    /// <summary>
    /// A customer of a project (TProjectCustomer).
    /// </summary>
    public class ProjectCustomer : DomainEntity<ROSEDBCommonEntities, TProjectCustomer>
    {
        public ProjectCustomer(ROSEDBCommonEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TProjectCustomer(), entityPropName) { }

        internal static ProjectCustomer Make(ROSEDBCommonEntities context)
        {
            return new ProjectCustomer(context, null);
        }

        /// <summary>
        /// Null in gives null out, as also when the base constructor leaves Entity unset.
        /// </summary>
        internal static ProjectCustomer Make(ROSEDBCommonEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            ProjectCustomer item = new ProjectCustomer(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public Guid CustomerID { get { return Entity.CustomerID; } set { Entity.CustomerID = value; } }

        public string CustomerName
        {
            get
            {
                Guid customerId = Entity.CustomerID;
                // Customers are matched by their CustomerID Guid rather than their int key; with
                // no match, FirstOrDefault gives null.
                return Context.TCustomers.Where(c => c.CustomerID == customerId).Select(c => c.Name).FirstOrDefault();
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
