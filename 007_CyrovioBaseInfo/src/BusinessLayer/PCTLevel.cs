/*
 * Wraps one completion-percentage level row: a project, customer, purpose of issue, class and
 * percentage, plus a list of conditions. The title properties look up the customer name, project
 * name and purpose title again on each read. Conditions load lazily into a cached list. Callers
 * add new conditions made by MakeConditionInstance, and Commit then syncs that list into the row's
 * condition collection.
 */
namespace Cyrovio.BaseInfo.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.BaseInfo.DataAccessLayer;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A completion-percentage level with its conditions.
    /// </summary>
    public class PCTLevel : DomainEntity<ROSEDBBaseInfoEntities, TPCTLevel>
    {
        /// <summary>
        /// Cache for Conditions. It stays null until the first read and is then reused for the life
        /// of this object, so rows added to the entity collection afterwards are not seen.
        /// </summary>
        private List<PCTCondition> conditions;

        public PCTLevel(ROSEDBBaseInfoEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TPCTLevel(), entityPropName) { }

        internal static PCTLevel Make(ROSEDBBaseInfoEntities context)
        {
            return new PCTLevel(context, null);
        }

        internal static PCTLevel Make(ROSEDBBaseInfoEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            PCTLevel item = new PCTLevel(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public Guid CustomerID { get { return Entity.CustomerID; } set { Entity.CustomerID = value; } }

        public string CustomerTitle
        {
            get
            {
                // The ID is copied into a local so the query compares against a plain value. A
                // customer linked to several projects has several view rows; FirstOrDefault takes
                // one name, or null when none match.
                Guid customerId = Entity.CustomerID;
                return Context.VProjectCustomers.Where(c => c.CustomerID == customerId).Select(c => c.Name).FirstOrDefault();
            }
        }

        public Guid ProjectID { get { return Entity.ProjectID; } set { Entity.ProjectID = value; } }

        public string ProjectName
        {
            get
            {
                // Creates a new CommonManager on every read to fetch the project, and returns null
                // when no project matches.
                var project = new CommonManager().GetProjectById(Entity.ProjectID);
                return project == null ? null : project.ProjectName;
            }
        }

        public int PurposeOfIssueID { get { return Entity.PurposeOfIssueID; } set { Entity.PurposeOfIssueID = value; } }

        public string PurposeOfIssue
        {
            get
            {
                // Find looks the purpose up by key; an ID with no matching row yields null.
                var purpose = Context.TPurposeOfIssues.Find(Entity.PurposeOfIssueID);
                return purpose == null ? null : purpose.Title;
            }
        }

        public string Class { get { return Entity.Class; } set { Entity.Class = value; } }

        public double PCT { get { return Entity.PCT; } set { Entity.PCT = value; } }

        /// <summary>
        /// Built once from the stored conditions; New ones are added and Deleted ones removed on save.
        /// </summary>
        public List<PCTCondition> Conditions
        {
            get
            {
                // Each stored row is mapped through PCTCondition.Make, which returns null for a
                // null row.
                if (conditions == null)
                    conditions = Entity.TPCTConditions.Select(c => PCTCondition.Make(Context, c)).ToList();
                return conditions;
            }
        }

        public PCTCondition MakeConditionInstance()
        {
            return PCTCondition.Make(Context);
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            // The order matters. The base commit runs first, then the creation date is stamped
            // once, then the condition list is synced: new conditions are added to TPCTConditions
            // before deleted ones are taken out. Both sync calls read Conditions, so a level whose
            // conditions were never read loads them at this point.
            base.Commit(ref errors);
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            AddToEntityCollection(Entity.TPCTConditions, Conditions, ref errors);
            DeleteFromEntityCollection(Entity.TPCTConditions, Conditions, ref errors);
        }
    }
}
