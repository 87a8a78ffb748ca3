/*
 * Maps a PlannedTask onto a timesheet-facing model with project, discipline, state, type and
 * estimate fields. Building from an entity copies it immediately. The parameterless
 * FillFromDomainEntity loads the planned task by the model's id and copies it only when loading
 * succeeds.
 */
namespace Cyrovio.Api.Task.Models
{
    #region Usings
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    using Cyrovio.Api.Common.Models;
    using Cyrovio.Contract.BusinessLayer;
    using Cyrovio.Task.BusinessLayer;
    using Cyrovio.TimeAttendance.BusinessLayer;

    using Cyrovio.Common.BusinessLayer;
    #endregion

    public class TimesheetTaskModel : BaseModel<PlannedTask>
    {
        #region Ctor

        public TimesheetTaskModel()
        {
        }

        public TimesheetTaskModel(PlannedTask d)
        {
            this.FillFromDomainEntity(d);
        }

        #endregion
        private TimesheetManager timesheetManager;
        #region Properties

        private List<TimeSheet> TimesheetList { get; set; }
        public string documentNo { get; set; }

        public int taskType { get; set; }

        public Guid projectId { get; set; }

        public LookupValue priority { get; set; }

        public int? parentId { get; set; }

        /// <summary>
        /// Holds the task's PlannedTaskStatus as an int.
        /// </summary>
        public int currentState { get; set; }

        public int disciplineId { get; set; }

        public string disciplineName { get; set; }

        public string revision { get; set; }

        public decimal? estimateManHour { get; set; }
        public decimal? timesheetHaur { get; set; }
        #endregion

        #region Overrides

        /// <summary>
        /// id must be set first. A failed load leaves the model unchanged.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var manager = new TaskManager();
            var dom = manager.MakePlannedTaskInstance();
            dom.ID = this.id;
            if (dom.FillFromContext())
                this.FillFromDomainEntity(dom);
        }

        /// <summary>
        /// DisciplineID, ProjectID and CurrentState are read with .Value, so a task missing any of
        /// them throws InvalidOperationException here. ParentID and EstimateManHour are copied as
        /// nullable values. The document title is stored in description.
        /// </summary>
        public override void FillFromDomainEntity(PlannedTask entity)
        {
            base.FillFromDomainEntity(entity);
            this.disciplineId = entity.DisciplineID.Value;
            this.disciplineName = entity.DisciplineName;
            this.projectId = entity.ProjectID.Value;
            this.revision = entity.Revision;
            this.currentState = (int)entity.CurrentState.Value;
            this.taskType = (int)entity.TaskType;
            this.parentId = entity.ParentID;
            this.documentNo = entity.DocumentNo;
            this.estimateManHour = entity.EstimateManHour;
            this.description = entity.DocumentTitle;
        }

        #endregion

    }
}
