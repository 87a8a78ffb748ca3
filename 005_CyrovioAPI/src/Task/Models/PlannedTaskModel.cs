/*
 * Maps planned tasks between the API shape and the PlannedTask domain entity. Reading copies the
 * entity's fields, its attachments and its approval history into the model. Writing loads the
 * stored entity by id, overwrites it with the model's values and returns it for the caller to
 * save. saveAttachFiles brings a task's stored attachments in line with fileAttachs: new ones are
 * saved, and stored ones absent from the list are removed.
 */
using Cyrovio.API.Common.Models;
using Cyrovio.Api.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Task.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Api.Task.Models
{
    /// <summary>
    /// وظیفه برنامه ریزی شده
    /// </summary>
    public class PlannedTaskModel : BaseModel<PlannedTask>
    {
        #region ctor
        /// <summary>
        /// The lists start empty rather than null, because saveAttachFiles iterates fileAttachs and
        /// treats every stored file missing from it as one to remove.
        /// </summary>
        public PlannedTaskModel()
        {
            fileAttachs = new List<AttachedFileModel>();
            approvalStates = new List<TaskApprovalModel>();
        }


        /// <summary>
        /// آماده سازی یک برنامه
        /// </summary>
        /// <param name="d"></param>
        public PlannedTaskModel(PlannedTask d)
        {
            // Both lists are set by FillFromDomainEntity(entity) instead of the empty
            // initialisation in the other constructor.
            FillFromDomainEntity(d);
        }
        #endregion

        #region properties
        /// <summary>
        /// شماره مدرک
        /// </summary>
        public string documentNo { get; set; }

        /// <summary>
        /// عنوان مدرک
        /// </summary>
        public string documentTitle { get; set; }

        /// <summary>
        /// توضیحات
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// نوع برنامه
        /// </summary>
        public int taskType { get; set; }

        /// <summary>
        /// تاریخ آغاز برنامه
        /// </summary>
        public DateTime? startDate { get; set; }

        /// <summary>
        /// تاریخ پایان برنامه
        /// </summary>
        public DateTime? dueDate { get; set; }

        /// <summary>
        /// کد پروژه
        /// </summary>
        public Guid projectId { get; set; }

        /// <summary>
        /// درجه اهمیت
        /// </summary>
        public LookupValue priority { get; set; }

        /// <summary>
        /// کد سرگروه
        /// </summary>
        public int? parentId { get; set; }

        /// <summary>
        /// تاریخ آغاز واقعی
        /// </summary>
        public DateTime? actualStart { get; set; }

        /// <summary>
        /// تاریخ پایان واقعی
        /// </summary>
        public DateTime? actualFinish { get; set; }

        /// <summary>
        /// وضعیت برنامه - فعلی
        /// </summary>
        public int currentState { get; set; }

        /// <summary>
        /// کد انتساب
        /// </summary>
        public int disciplineId { get; set; }

        /// <summary>
        /// انتساب
        /// </summary>
        public string disciplineName { get; set; }

        /// <summary>
        /// ویرایش مورد بازنگری
        /// </summary>
        public string revision { get; set; }

        public string fileDirection { get; set; }

        /// <summary>
        /// درصد پیشرفت
        /// </summary>
        public int progressPercent { get; set; }

        /// <summary>
        /// شماره صفحه
        /// </summary>
        public int? sheetNo { get; set; }

        /// <summary>
        /// مدت زمان منافع
        /// </summary>
        public decimal? estimateManHour { get; set; }

        /// <summary>
        /// هدف
        /// </summary>
        public LookupValue purposeOfIssue { get; set; }

        public int transmittalId { get; set; }

        public List<AttachedFileModel> fileAttachs { get; set; }

        public List<TaskApprovalModel> approvalStates { get; set; }

        #endregion

        #region operations
        /// <summary>
        /// فیلددومین خودش
        /// </summary>
        public override void FillFromDomainEntity()
        {
            TaskManager hm = new TaskManager();
            PlannedTask d = hm.MakePlannedTaskInstance();
            d.ID = this.id;

            // When no stored task has this id, FillFromContext returns false and the model keeps
            // its current values.
            if (d.FillFromContext())
                FillFromDomainEntity(d);
        }

        /// <summary>
        /// فیل شدن از دومین
        /// </summary>
        public override void FillFromDomainEntity(PlannedTask entity)
        {
            // The base class fills the shared fields first; the assignments below add the
            // planned-task ones.
            base.FillFromDomainEntity(entity);
            actualFinish = entity.ActualFinish;
            actualStart = entity.ActualStart;
            // DisciplineID, ProjectID and CurrentState are read with .Value, so an entity with any
            // of them null throws InvalidOperationException here.
            disciplineId = entity.DisciplineID.Value;
            disciplineName = entity.DisciplineName;
            dueDate = entity.DueDate;
            // Only the numeric priority is carried; title and name are left blank.
            priority = new LookupValue() { id = (int)entity.Priority, title = "", name = "" };
            projectId = entity.ProjectID.Value; ;
            revision = entity.Revision;
            startDate = entity.StartDate;
            currentState = (int)entity.CurrentState.Value;
            taskType = (int)entity.TaskType;
            parentId = entity.ParentID;
            documentTitle = entity.DocumentTitle;
            documentNo = entity.DocumentNo;
            description = entity.Description;
            fileDirection = entity.FileDirection;
            progressPercent = entity.ProgressPercent;
            estimateManHour = entity.EstimateManHour;

            var fm = new AttachFileManager();
            // Attachments are looked up by the task id with EntityType.Task, the same key
            // saveAttachFiles uses.
            fileAttachs = fm.GetAttachedFiles(entity.ID, Cyrovio.Common.BusinessLayer.Enums.EntityType.Task)
            .Select(a => new AttachedFileModel(a)).ToList();
            // Approval entries are sorted by ascending ID before mapping.
            approvalStates = entity.ApprovalStates.OrderBy(x => x.ID).Select(a => new TaskApprovalModel(a)).ToList();
        }

        /// <summary>
        /// ساخت یک مدرک برای ویرایش
        /// </summary>
        /// <returns></returns>
        public PlannedTask MakeFilledDomainEntity()
        {
            TaskManager hm = new TaskManager();

            //حالت ذخیره
            PlannedTask plannedTask = hm.MakePlannedTaskInstance();
            plannedTask.ID = this.id;
            // The result of FillFromContext is ignored: with no stored row, the instance keeps the
            // given ID and receives only the values set below.
            plannedTask.FillFromContext();

            // DateTime.ToLocalTime treats values of Utc or Unspecified kind as UTC. For example,
            // 20:30 UTC on a server at +03:30 becomes 00:00 the next day, while values already of
            // Local kind stay as they are.
            plannedTask.ActualFinish = this.actualFinish?.ToLocalTime();
            plannedTask.ActualStart = this.actualStart?.ToLocalTime();
            plannedTask.Description = this.description;
            plannedTask.DisciplineID = this.disciplineId;
            plannedTask.DisciplineName = this.disciplineName;
            plannedTask.DueDate = this.dueDate?.ToLocalTime();
            // priority must not be null. The byte cast truncates in an unchecked context, so an id
            // of 257 becomes 1.
            plannedTask.Priority = (Cyrovio.Common.BusinessLayer.Enums.Priority)(byte)this.priority.id;
            plannedTask.ProjectID = this.projectId;
            plannedTask.Revision = this.revision;
            // A missing start date defaults to today's date at local midnight.
            plannedTask.StartDate = this.startDate != null ? this.startDate : DateTime.Now.Date;
            plannedTask.DocumentNo = this.documentNo;
            plannedTask.DocumentTitle = this.documentTitle;
            plannedTask.CurrentState = (Cyrovio.Common.BusinessLayer.Enums.PlannedTaskStatus)(byte)this.currentState;
            // The task type is always PlannedTask; the model's taskType value is not read.
            plannedTask.TaskType = Cyrovio.Common.BusinessLayer.Enums.TaskType.PlannedTask;
            plannedTask.ParentID = this.parentId;
            plannedTask.FileDirection = this.fileDirection;
            plannedTask.ProgressPercent = this.progressPercent;
            plannedTask.EstimateManHour = this.estimateManHour;
            return plannedTask;
        }

        public PlannedTask MakeFillDelete()
        {
            TaskManager hm = new TaskManager();

            //حالت ذخیره
            PlannedTask plannedTask = hm.MakePlannedTaskInstance();
            plannedTask.ID = this.id;
            plannedTask.FillFromContext();
            // Only the stored entity loaded by id is returned; no model field is copied onto it.
            return plannedTask;
        }

        public bool saveAttachFiles(ref List<ServerError> error, int taskId)
        {
            var fm = new AttachFileManager();
            // The stored list is fetched before the loop, so files saved in the loop are not part
            // of the removal check further down.
            var attachedFiles = fm.GetAttachedFiles(taskId, Cyrovio.Common.BusinessLayer.Enums.EntityType.Task).ToList();
            foreach (var attachMod in fileAttachs)
            {
                var f = fm.MakeAttachedFileInstance();
                f.ID = attachMod.id;
                // A file whose id already loads from storage is left untouched, so edits to
                // existing attachments in the model are not saved; only unknown ids are built from
                // the model and stored against this task.
                if (!f.FillFromContext())
                {
                    f = attachMod.MakeFilledDomainEntity();
                    f.EntityID = taskId;
                    f.EntityType = Cyrovio.Common.BusinessLayer.Enums.EntityType.Task;
                    var r = f.Save(ref error);
                    // On the first failed save the method returns false. New files saved earlier
                    // stay saved, and the removals below never run.
                    if (!r)
                        return r;
                }
            }
            // Example: stored ids 1, 2, 3 and model ids 2, 3 leave file 1 to be removed.
            var deleteFiles = attachedFiles.Where(p => !fileAttachs.Select(v => v.id).Contains(p.ID)).ToList();
            deleteFiles.ForEach(p =>
            {
                p.State = Cyrovio.Common.BusinessLayer.States.Deleted;
                // Each file is marked Deleted before Remove is called; Remove's outcome is not
                // checked, and the method still returns true.
                p.Remove();
            });
            return true;
        }
        #endregion
    }
}
