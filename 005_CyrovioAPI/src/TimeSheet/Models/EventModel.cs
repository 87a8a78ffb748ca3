/*
 * Maps timesheet and timesheet-state domain entities to flat models with lower-case property
 * names, and maps a state model back to an entity. Each model can be filled from an entity it is
 * given, or from its id, in which case it loads the entity first and fills only if that load
 * succeeds. EventModel looks up role and project titles through SecurityManager, converts dates to
 * Persian form and builds a display duration. It lists states in ascending ID order, the same
 * order EventEmail uses to find the newest.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Common.Utils;
using Cyrovio.TimeAttendance.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.API.TimeSheet.Models
{
    public class EventModel : BaseModel<Cyrovio.TimeAttendance.BusinessLayer.TimeSheet>
    {
        public EventModel()
        {
            // Starts the state list empty so that a model built without an entity never exposes a
            // null list.
            eventStates = new List<EventApprovalModel>();
        }

        public EventModel(Cyrovio.TimeAttendance.BusinessLayer.TimeSheet t)
        {
            eventStates = new List<EventApprovalModel>();
            FillFromDomainEntity(t);
        }
        public int? activityId { get; set; }

        public int? taskId { get; set; }

        public DateTime start { get; set; }

        public DateTime end { get; set; }

        public byte currentStatus { get; set; }

        public byte eventType { get; set; }

        public LookupGuidValue project { get; set; }

        public LookupValue organizationRole { get; set; }

        public bool? isAllDay { get; set; }

        public byte? dailyVacationType { get; set; }

        public byte? transportType { get; set; }

        public string ownerName { get; set; }

        public int ownerId { get; set; }

        public string creationJalaliDate { get; set; }

        public string duration { get; set; }

        public int fiscalYear { get; set; }

        public List<EventApprovalModel> eventStates { get; set; }

        #region methods

        /// <summary>
        /// Loads the timesheet for the id already on the model. If the load fails, the model keeps
        /// its current values.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var mger = new Cyrovio.TimeAttendance.BusinessLayer.TimesheetManager();

            Cyrovio.TimeAttendance.BusinessLayer.TimeSheet entity = mger.MakeTimeSheetInstance();

            entity.ID = id;
            if (entity.FillFromContext())
                FillFromDomainEntity(entity);
        }

        public override void FillFromDomainEntity(Cyrovio.TimeAttendance.BusinessLayer.TimeSheet entity)
        {
            base.FillFromDomainEntity(entity);

            var secMgr = new SecurityManager();

            title = entity.Title;

            activityId = entity.ActivityID;
            taskId = entity.TaskID;
            start = entity.StartDate;
            end = entity.EndDate;

            // Each fill makes one lookup for the role title, plus one for the project name when
            // there is a project.
            organizationRole = new LookupValue
            {
                id = entity.OrganizationRoleID,
                title = secMgr.GetOrganizationRoleById(entity.OrganizationRoleID).Title
            };

            currentStatus = (byte)entity.CurrentStatus;

            // A timesheet with no project gets an empty Guid and the title General.
            project = new LookupGuidValue
            {
                id = entity.ProjectID ?? Guid.Empty,
                title = entity.ProjectID == null
                    ? "General" : secMgr.GetProjectById(entity.ProjectID.Value).ProjectName
            };
            description = entity.Description;

            isAllDay = entity.IsAllDay;
            eventType = (byte)entity.EventType;

            // Nullable enums become nullable bytes, so a missing value stays null instead of
            // becoming 0.
            dailyVacationType = entity.DailyVacationType != null
                ? (byte)entity.DailyVacationType.GetValueOrDefault() : (byte?)null;

            transportType = entity.TransportType != null
                ? (byte)entity.TransportType.GetValueOrDefault() : (byte?)null;

            ownerName = entity.CreationUserName + " - " + entity.PersonnelCode;

            creationJalaliDate = DateUtil.ToPersianDate(entity.CreationDate);
            ownerId = entity.CreationUserID;
            // getDuration reads start, end and isAllDay, so it must run after those are set above.
            duration = getDuration();
            fiscalYear = entity.FiscalYear;

            eventStates = entity.EventStates.OrderBy(x => x.ID).Select(a => new EventApprovalModel(a)).ToList();
        }

        /// <summary>
        /// All-day events show as a day count that includes both ends. Other events show as hours
        /// and minutes, each padded to two digits. For example, an all-day event from the 1st to
        /// the 3rd spans 2 days and shows "3  days", while a span of 1 hour 5 minutes shows
        /// "01:05".
        /// </summary>
        private string getDuration()
        {
            var span = end - start;

            if (isAllDay == true)
                return (span.Days + 1).ToString() + "  days";

            string sH = span.Hours.ToString();
            string sM = span.Minutes.ToString();
            if (span.Minutes.ToString().Length == 1)
                sM = "0" + span.Minutes.ToString();
            if (span.Hours.ToString().Length == 1)
                sH = "0" + span.Hours.ToString();

            return sH + ":" + sM;
        }

        #endregion
    }

    public class EventApprovalModel : BaseModel<TimeSheetState>
    {
        public EventApprovalModel()
        { }

        public EventApprovalModel(TimeSheetState d)
        {
            FillFromDomainEntity(d);
        }

        public int timeSheetId { get; set; }
        public byte status { get; set; }
        public string comment { get; set; }
        public string creationUser { get; set; }
        public int creationUserId { get; set; }
        public string creationDateJalali { get; set; }

        #region methods

        public override void FillFromDomainEntity()
        {
            var mger = new Cyrovio.TimeAttendance.BusinessLayer.TimesheetManager();

            TimeSheetState entity = mger.MakeTimeSheetStateInstance();

            entity.ID = id;
            // Fills only when the load succeeds, so an unknown id leaves the model as it was.
            if (entity.FillFromContext())
                FillFromDomainEntity(entity);
        }

        public override void FillFromDomainEntity(TimeSheetState entity)
        {
            base.FillFromDomainEntity(entity);
            comment = entity.Description;
            status = (byte)entity.Status;
            creationUser = entity.CreationUser;
            creationUserId = entity.CreationUserID;

            creationDate = entity.CreationDate;
            // Keeps the raw creation date and adds a Persian date-time string for display.
            creationDateJalali = DateUtil.ToPersianDateTime(entity.CreationDate);
        }

        /// <summary>
        /// fill a TimeSheetState entity from current model 
        /// </summary>
        public TimeSheetState MakeFilledDomainEntity()
        {
            var mger = new Cyrovio.TimeAttendance.BusinessLayer.TimesheetManager();

            TimeSheetState entity = mger.MakeTimeSheetStateInstance();

            entity.ID = id;
            // Loads the stored state first, so any fields the model does not set keep their saved
            // values. The comment, timesheet id and status from the model then overwrite the
            // loaded ones.
            entity.FillFromContext();
            entity.Description = comment;
            entity.TimeSheetID = timeSheetId;
            entity.Status = (TimesheetStatus)status;

            return entity;
        }
        #endregion
    }
}
