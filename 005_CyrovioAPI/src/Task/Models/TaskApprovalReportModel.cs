/*
 * Flattens one TaskApproval into a report row that combines the approval step's own fields with
 * details of the task it belongs to. An entity can be passed to the constructor, or the
 * parameterless FillFromDomainEntity can load the approval by the model's id through TaskManager.
 * In that second path, fields are copied only when loading succeeds.
 */
namespace Cyrovio.Api.Task.Models
{
    #region Usings

    using System.ComponentModel.DataAnnotations;

    using Cyrovio.Api.Common.Models;
    using Cyrovio.AttachFile.BusinessLayer;
    using Cyrovio.Contract.BusinessLayer;
    using Cyrovio.Task.BusinessLayer;

    using Cyrovio.Common.BusinessLayer;

    #endregion

    public class TaskApprovalReportModel : BaseModel<TaskApproval>
    {
        #region Ctor

        public TaskApprovalReportModel()
        {
        }

        public TaskApprovalReportModel(TaskApproval d)
        {
            this.FillFromDomainEntity(d);
        }

        #endregion

        #region Properties

        public int entityId { get; set; }
        /// <summary>
        /// Raw integer workflow state. These are the same values that PlannedTaskEmail compares
        /// against PlannedTaskStatus cast to int.
        /// </summary>
        public int flowState { get; set; }
        public string comment { get; set; }
        public string creationUser { get; set; }
        public int creationUserId { get; set; }
        public string expertUser { get; set; }
        public int? expertUserId { get; set; }
        public string documentNo { get; set; }
        public string disciplineName { get; set; }
        public string documentTitle { get; set; }
        public string revision { get; set; }
        public int taskId { get; set; }
        #endregion

        #region Overrides

        public override void FillFromDomainEntity()
        {
            var manager = new TaskManager();
            var dom = manager.MakeApprovalInstance();
            dom.ID = id;
            if (dom.FillFromContext())
                FillFromDomainEntity(dom);
        }

        /// <summary>
        /// Task details are read through TaskInfo.DomainEntity, so the approval's TaskInfo must be
        /// populated before this is called. taskId is the task's ID, distinct from the approval's
        /// own id set by the base copy. creationDate is taken from the approval, not from the task.
        /// </summary>
        public override void FillFromDomainEntity(TaskApproval entity)
        {
            var attachFileManager = new AttachFileManager();

            base.FillFromDomainEntity(entity);
            this.comment = entity.Comment;
            this.flowState = entity.FlowState;
            this.creationUser = entity.CreationUser;
            this.expertUser = entity.ExpertUser;
            this.expertUserId = entity.ExpertUserID;
            this.creationUserId = entity.CreationUserID;
            this.creationDate = entity.CreationDate;
            this.documentNo = entity.TaskInfo.DomainEntity.DocumentNo;
            this.documentTitle = entity.TaskInfo.DomainEntity.DocumentTitle;
            this.revision = entity.TaskInfo.DomainEntity.Revision;
            this.disciplineName = entity.TaskInfo.DomainEntity.DisciplineName;
            this.taskId = entity.TaskInfo.DomainEntity.ID;
        }

        #endregion

    }
}
