/*
 * Wraps a TTask data entity as a business object: each property reads or writes one entity column,
 * converting enum values to and from their stored numeric types, while a few read-only members
 * look up related data. Instances come from the Make factories or the constructor, which supplies
 * a fresh TTask when none is given. Approval rows are wrapped into TaskApproval objects on first
 * read and cached, and the WBS short name is resolved once through the project views. On commit,
 * after the base commit, it stamps creation and modification audit fields with the current user,
 * then passes the cached approval wrappers with the entity's approval collection to
 * DeleteFromEntityCollection.
 */
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Task.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyrovio.Task.BusinessLayer
{
    public class PlannedTask : Common.BusinessLayer.DomainEntity<DataAccessLayer.ROSEDBTaskEntities, TTask>
    {
        /// <summary>
        /// Cache filled by ApprovalStates; null until that property is first read.
        /// </summary>
        private List<TaskApproval> approvalStates = null;
        /// <summary>
        /// Created on the first read of wbsShortName, so its two view queries run at most once per
        /// instance.
        /// </summary>
        private Lazy<string> wbsShortNameOfDocument;
        /// <summary>
        /// A null entity is replaced with a new TTask, so the wrapper always has an entity to write
        /// into; entityPropName is passed to the base unchanged.
        /// </summary>
        public PlannedTask(DataAccessLayer.ROSEDBTaskEntities context, Common.DataAccessLayer.IEntity entity, string entityPropName = null) :
            base(context, entity ?? new TTask(), entityPropName)
        { }

        internal static PlannedTask Make(DataAccessLayer.ROSEDBTaskEntities context)
        {
            // Gives a wrapper around a brand-new TTask, because the constructor substitutes one
            // for the null entity.
            return new PlannedTask(context, null);
        }

        internal static PlannedTask Make(DataAccessLayer.ROSEDBTaskEntities context, Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            // Unlike the one-argument overload, a null entity gives null rather than a new task; a
            // wrapper whose base constructor left Entity null is also discarded as null.
            if (entity == null)
                return null;
            PlannedTask plannedTask = new PlannedTask(context, entity, entityProp);
            return plannedTask.Entity == null ? null : plannedTask;
        }

        [Common.BusinessLayer.Description(Name = "DocumentNo")]
        [RequieredField]
        public string DocumentNo
        {
            get
            {
                // The document number is stored in the entity's Subject column, which wbsShortName
                // also matches against doc_short_name.
                return Entity.Subject;
            }
            set
            {
                Entity.Subject = value;
            }
        }

        public TaskType TaskType
        {
            get
            {
                // TaskType is stored as a byte, and the cast maps it to the enum member with the
                // same numeric value.
                return (TaskType)Entity.TaskType;
            }
            set
            {
                Entity.TaskType = (byte)value;
            }
        }

        public int? ParentID
        {
            get
            {
                return Entity.ParentID;
            }
            set
            {
                Entity.ParentID = value;
            }
        }

        public string DocumentTitle
        {
            get
            {
                return Entity.DocumentTitle;
            }
            set
            {
                Entity.DocumentTitle = value;
            }
        }

        public string Description
        {
            get
            {
                return Entity.Description;
            }
            set
            {
                Entity.Description = value;
            }
        }

        public DateTime? StartDate
        {
            get
            {
                return Entity.StartDate;
            }
            set
            {
                Entity.StartDate = value;
            }
        }

        public DateTime? DueDate
        {
            get
            {
                return Entity.DueDate;
            }
            set
            {
                Entity.DueDate = value;
            }
        }

        public Guid? ProjectID
        {
            get
            {
                return Entity.ProjectID;
            }
            set
            {
                Entity.ProjectID = value;
            }
        }

        public Priority Priority
        {
            get
            {
                // Reads Priority.Value, so a task with no stored priority throws
                // InvalidOperationException here instead of returning a default.
                return (Priority)Entity.Priority.Value;
            }
            set
            {
                Entity.Priority = (int)value;
            }
        }

        public DateTime? ActualStart
        {
            get
            {
                return Entity.ActualStart;
            }
            set
            {
                Entity.ActualStart = value;
            }
        }

        public DateTime? ActualFinish
        {
            get
            {
                return Entity.ActualFinish;
            }
            set
            {
                Entity.ActualFinish = value;
            }
        }

        /// <summary>
        /// Null when no status is stored; assigning null clears it.
        /// </summary>
        public PlannedTaskStatus? CurrentState
        {
            get
            {
                return (PlannedTaskStatus?)Entity.TaskStatus;
            }
            set
            {
                Entity.TaskStatus = (byte?)value;
            }
        }

        public int ProgressPercent
        {
            get
            {
                return Entity.ProgressPercent;
            }
            set
            {
                Entity.ProgressPercent = value;
            }
        }

        public int? DisciplineID
        {
            get
            {
                return Entity.DisciplineID;
            }
            set
            {
                Entity.DisciplineID = value;
            }
        }

        public string DisciplineName
        {
            get
            {
                return Entity.DisciplineName;
            }
            set
            {
                Entity.DisciplineName = value;
            }
        }

        public string Revision
        {
            get
            {
                return Entity.Revision;
            }
            set
            {
                Entity.Revision = value;
            }
        }

        /// <summary>
        /// Document file attachment In/Out direction for transmittals like 'In', 'Out' in text format.
        /// </summary>
        public string FileDirection
        {
            get
            {
                return Entity.FileDirection;
            }
            set
            {
                Entity.FileDirection = value;
            }
        }

        public int CreationUserID
        {
            get
            {
                return Entity.CreationUserID;
            }
            set
            {
                Entity.CreationUserID = value;
            }
        }

        public decimal? EstimateManHour
        {
            get
            {
                return Entity.EstimateManHour;
            }
            set
            {
                Entity.EstimateManHour = value;
            }
        }

        public string CreationUser
        {
            get
            {
                // Gives an empty string, not null, when the t100SecurityUsers navigation is null.
                return Entity.t100SecurityUsers != null ?
                    Entity.t100SecurityUsers.LastName : "";
            }
        }

        public string LastModifiedUser
        {
            get
            {
                // Same pattern as CreationUser, but through the second user navigation,
                // t100SecurityUsers1.
                return Entity.t100SecurityUsers1 != null ?
                    Entity.t100SecurityUsers1.LastName : "";
            }
        }

        public DateTime? LastModifiedDate
        {
            get
            {
                return Entity.LastModifiedDate;
            }
            set
            {
                Entity.LastModifiedDate = value;
            }
        }

        /// <summary>
        /// Approval states of the task.
        /// </summary>
        public List<TaskApproval> ApprovalStates
        {
            get
            {
                // The list is rebuilt when it is empty as well as when it is null, so a task with
                // no approvals re-reads Entity.TTaskApprovals on every access. Once the list holds
                // an item, approvals added to the entity later are not picked up.
                if (approvalStates == null || approvalStates.Count == 0)
                {
                    approvalStates = new List<TaskApproval>();
                    foreach (TTaskApproval item in Entity.TTaskApprovals)
                        approvalStates.Add(TaskApproval.Make(Context, item));
                }
                return approvalStates;
            }
        }

        /// <summary>
        /// WBS short name of the task's document, found through the Primavera views by document
        /// number; null when the document or its WBS node is missing. Read once per instance.
        /// </summary>
        public string wbsShortName
        {
            get
            {
                if (wbsShortNameOfDocument == null)
                    wbsShortNameOfDocument = new Lazy<string>(() =>
                    {
                        // Project and document number are read when Value is first evaluated,
                        // which happens immediately below, so later edits to ProjectID or
                        // DocumentNo do not change the cached result.
                        Guid? projectId = Entity.ProjectID;
                        string documentNo = Entity.Subject;
                        // Two-step lookup: the document row is found by project and document
                        // number, then the WBS row in the same project with that document's
                        // wbs_id. For example, a document in WBS node 42 yields the wbs_short_name
                        // of the project row whose wbs_id is 42.
                        var document = Context.VWbsDocuments.FirstOrDefault(d => d.ProjectID == projectId && d.doc_short_name == documentNo);
                        if (document == null)
                            return null;
                        return Context.VWBSProjects.Where(w => w.ProjectID == projectId && w.wbs_id == document.wbs_id)
                            .Select(w => w.wbs_short_name).FirstOrDefault();
                    });
                return wbsShortNameOfDocument.Value;
            }
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            // The base commit runs first, and the audit fields are set afterwards.
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            // DateTime.MinValue is the default of an unset DateTime, so only a task without a
            // creation date gets one and existing dates are kept; the stamp is local time.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            // A creator ID of 0 is treated as unset; any other value keeps the original creator.
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            // The modification user and time are overwritten on every commit.
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
            // Reading ApprovalStates here builds the wrapper list if it is not yet cached. The
            // wrappers are cast to their DomainEntity base type and passed, with the entity's
            // approval collection and the shared errors list, to DeleteFromEntityCollection.
            DeleteFromEntityCollection(Entity.TTaskApprovals, ApprovalStates.Cast<Common.BusinessLayer.DomainEntity<DataAccessLayer.ROSEDBTaskEntities, TTaskApproval>>().ToList(), ref errors);
        }
    }
}
