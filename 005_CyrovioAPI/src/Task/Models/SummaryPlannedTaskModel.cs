/*
 * Flattens a business-layer planned task into a summary API model. The constructor that takes a
 * task copies its fields at once. The parameterless FillFromDomainEntity instead creates an empty
 * task through TaskManager, gives it this model's id, and copies only when FillFromContext reports
 * success. Every date except lastModifiedDate is cut to its date part, and enum values are exposed
 * as integers.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Task.BusinessLayer;
using BL = Cyrovio.Task.BusinessLayer;


namespace Cyrovio.Api.Task.Models
{
    public class SummaryPlannedTaskModel : BaseModel<PlannedTask>
    {

        public SummaryPlannedTaskModel()
        {

        }

        public SummaryPlannedTaskModel(PlannedTask d)
        {
            FillFromDomainEntity(d);
        }



        public string documentNo { get; set; }

        public string documentTitle { get; set; }

        public string remark { get; set; }

        public int taskType { get; set; }

        public System.DateTime? startDate { get; set; }

        public System.DateTime? dueDate { get; set; }

        public System.Guid projectId { get; set; }

        public LookupValue priority { get; set; }

        public int? parentId { get; set; }


        public System.DateTime? actualStart { get; set; }

        public System.DateTime? actualFinish { get; set; }

        public int currentState { get; set; }

        public int disciplineId { get; set; }

        public string disciplineName { get; set; }


        public string creationUser { get; set; }
        public string lastModifiedUser { get; set; }
        public System.DateTime? lastModifiedDate { get; set; }

        public string revision { get; set; }

        public int progressPercent { get; set; }

        public decimal? estimateManHour { get; set; }

        /// <summary>
        /// Precondition: id must already be set, because it is the only input used to load the
        /// task. When loading fails, the model keeps its current values.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            BL.TaskManager mgr = new BL.TaskManager();

            BL.PlannedTask d = mgr.MakePlannedTaskInstance();

            d.ID = this.id;

            if (d.FillFromContext())
                FillFromDomainEntity(d);
        }

        public override void FillFromDomainEntity(PlannedTask entity)
        {
            base.FillFromDomainEntity(entity);

            // ?.Date drops the time of day, so an actual finish at 14:30 becomes midnight of the
            // same day, and a null stays null.
            actualFinish = entity.ActualFinish?.Date;
            actualStart = entity.ActualStart?.Date;
            // DisciplineID and ProjectID must have values here, because .Value on an empty
            // nullable throws InvalidOperationException.
            disciplineId = entity.DisciplineID.Value;
            disciplineName = entity.DisciplineName;
            dueDate = entity.DueDate?.Date;
            // Only the numeric priority is carried; title and name are left as empty strings.
            priority = new LookupValue() { id = (int) entity.Priority, title = "", name = "" };
            projectId = entity.ProjectID.Value;
            revision = entity.Revision;
            startDate = entity.StartDate?.Date;
            currentState = (int)entity.CurrentState.Value;
            taskType = (int) entity.TaskType;
            parentId = entity.ParentID;
            documentTitle = entity.DocumentTitle;
            documentNo = entity.DocumentNo;
            creationUser = entity.CreationUser;
            // Unlike the other dates, this one keeps its time of day.
            lastModifiedDate = entity.LastModifiedDate;
            lastModifiedUser = entity.LastModifiedUser;
            progressPercent = entity.ProgressPercent;
            estimateManHour = entity.EstimateManHour;

        }

    }
}
