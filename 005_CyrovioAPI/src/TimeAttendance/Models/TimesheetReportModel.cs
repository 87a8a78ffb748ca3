/*
 * Maps a timesheet report entity onto an API model. It copies the entity's fields and resolves
 * display titles for event type, status and daily vacation type from TimesheetManager's key/value
 * lists. The base class's FillFromDomainEntity runs first. This override then sets its own fields
 * plus title and description, which are inherited members. The entity constructor runs this
 * mapping, while the parameterless one leaves every field at its default.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.TimeAttendance.BusinessLayer;
using System;
using System.Web;

namespace Cyrovio.Api.TimeAttendance.Models
{
    public class TimesheetReportModel : BaseModel<TimesheetReport>
    {
        #region constructor
        public TimesheetReportModel() { }

        public TimesheetReportModel(TimesheetReport d)
        {
            FillFromDomainEntity(d);
        }
        #endregion

        #region property
        public string project { get; set; }

        public Guid? projectId { get; set; }

        public string activity { get; set; }

        public string activityDetail { get; set; }

        public int? activityId { get; set; }

        public int organizationRoleId { get; set; }

        public string organizationRole { get; set; }

        public int? taskId { get; set; }

        public string subject { get; set; }

        public DateTime startDate { get; set; }

        public DateTime endDate { get; set; }

        public string startDateJalali { get; set; }
        
        public string endDateJalali { get; set; }

        public byte currentStatus { get; set; }

        public string statusTitle { get; set; }

        public byte eventType { get; set; }

        public string eventTypeTitle { get; set; }

        public string owner { get; set; }

        public int ownerId { get; set; }

        public string lastModifiedUser { get; set; }

        public string personelCode { get; set; }

        public byte? dailyVacationType { get; set; }

        public string dailyVacationTypeTitle { get; set; }

        public string duration { get; set; }

        public decimal? durationNumber { get; set; }

        public byte approvePosition { get; set; }

        public bool? isAllDay { get; set; }

        public string department { get; set; }

        #endregion

        #region Implement BaseModel interface

        /// <summary>
        /// This parameterless overload does nothing here; only the entity overload populates the
        /// model.
        /// </summary>
        public override void FillFromDomainEntity()
        {

        }

        public override void FillFromDomainEntity(TimesheetReport entity)
        {
            // The base mapping runs first, so the assignments below decide the final values of any
            // members both set.
            base.FillFromDomainEntity(entity);
            title = entity.Title;
            activity = entity.ActivityTitle;
            activityDetail = entity.DetailActivity;
            activityId = entity.ActivityID;
            taskId = entity.TaskID;
            organizationRoleId = entity.OrganizationRoleID;
            organizationRole = entity.OrganizationRole;
            duration = entity.Duration;
            subject = entity.Subject;
            endDate = entity.EndDate;
            project = entity.ProjectName;
            projectId = entity.ProjectID;
            startDate = entity.StartDate;
            currentStatus = entity.CurrentStatus;
            eventType = entity.EventType;
            personelCode = entity.PersonelCode;
            ownerId = entity.OwnerID;
            owner = entity.Owner;
            startDateJalali = entity.StartDateJalali;
            endDateJalali = entity.EndDateJalali;
            // ApprovePosition is narrowed to byte by an explicit cast. In an unchecked context,
            // values above 255 keep only their low eight bits.
            approvePosition = (byte)entity.ApprovePosition;
            isAllDay = entity.IsAllDay;
            department = entity.Department;
            durationNumber = entity.DurationNumber;
            description = entity.Description;
            lastModifiedUser = entity.LastModifiedUser;

            // A new manager is created on every mapping. Each of its three lists is searched for
            // the entry whose Key equals the entity's code.
            TimesheetManager manager = new TimesheetManager();
            eventTypeTitle = manager.GetEventTypes().Find(x => x.Key == entity.EventType).Value;
            statusTitle = manager.GetTimesheetStatus().Find(x => x.Key == entity.CurrentStatus).Value;
            dailyVacationType = entity.DailyVacationType;
            // Without a daily vacation type, the title is an empty string and no lookup is made.
            dailyVacationTypeTitle = entity.DailyVacationType.HasValue ? manager.GetDailyVacationTypes().Find(x => x.Key == entity.DailyVacationType).Value : "";
        }

        #endregion

    }
}
