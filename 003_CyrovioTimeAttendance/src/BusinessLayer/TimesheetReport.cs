/*
 * Wraps one timesheet view row as a read-only report item, passing its fields through and deriving
 * display values: joined owner and modifier names, Jalali date strings and three forms of
 * duration. All durations come from EndDate minus StartDate; all-day entries are counted in days
 * that skip Thursdays and Fridays, while the others are counted in hours and minutes.
 * ApprovePosition is the only value not read from the row and stays unset until a caller assigns
 * it.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Common.Utils;
using Cyrovio.TimeAttendance.DataAccessLayer;
using System;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class TimesheetReport : DomainEntity<ROSEDBTimeSheetEntities, VTimesheet>
    {
        private Cyrovio.Common.BusinessLayer.Enums.Position approvePosition;

        /// <summary>
        /// A null entity is replaced by a new empty VTimesheet before reaching the base, so this
        /// constructor never passes null down.
        /// </summary>
        public TimesheetReport(ROSEDBTimeSheetEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new VTimesheet(), entityPropName)
        {
        }

        /// <summary>
        /// Unlike the other overload, this never returns null: the report is backed by an empty
        /// VTimesheet.
        /// </summary>
        internal static TimesheetReport Make(ROSEDBTimeSheetEntities context)
        {
            return new TimesheetReport(context, null);
        }
        internal static TimesheetReport Make(ROSEDBTimeSheetEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            TimesheetReport report = new TimesheetReport(context, entity, entityProp);
            // A report whose Entity still comes back null is discarded as well, so callers get
            // either null or a report with a row behind it.
            if (report.Entity == null) return null;
            return report;
        }
        public string Title { get { return Entity.Title; } }
        /// <summary>
        /// Rows with no ProjectID report "General" instead of whatever ProjectName holds.
        /// </summary>
        public string ProjectName { get { if (Entity.ProjectID != null) return Entity.ProjectName; else return "General"; } }
        public Guid? ProjectID { get { return Entity.ProjectID; } }
        public string ActivityTitle { get { return Entity.Activity; } }
        public string DetailActivity { get { return Entity.DetailActivity; } }
        public int? ActivityID { get { return Entity.ActivityID; } }
        public int? TaskID { get { return Entity.TaskID; } }


        public int OrganizationRoleID { get { return Entity.OrganizationRoleID; } }
        public string OrganizationRole { get { return Entity.UserTypeName; } }
        public string Subject { get { return Entity.Subject; } }
        public DateTime StartDate { get { return Entity.StartDate; } }
        public DateTime EndDate { get { return Entity.EndDate; } }
        /// <summary>
        /// Only an IsAllDay of exactly true gives a date-only string; false and null both include
        /// the time.
        /// </summary>
        public string StartDateJalali { get { if (Entity.IsAllDay == true) return DateUtil.ToPersianDate(Entity.StartDate); else return DateUtil.ToPersianDateTime(Entity.StartDate); } }
        public string EndDateJalali { get { if (Entity.IsAllDay == true) return DateUtil.ToPersianDate(Entity.EndDate); else return DateUtil.ToPersianDateTime(Entity.EndDate); } }

        public byte CurrentStatus { get { return Entity.CurrentStatus; } }
        public byte? DailyVacationType { get { return Entity.DailyVacationType; } }
        public byte EventType { get { return Entity.EventType; } }
        public string PersonelCode { get { return Entity.PersonelCode; } }
        public string Description { get { return Entity.Description; } }
        public int OwnerID { get { return Entity.CreationUserID; } }
        public string Owner { get { return Entity.OwnerFirstName + " " + Entity.OwnerLastName; } }
        public string PersionOwner { get { return Entity.OwnerPersianFirstName + " " + Entity.OwnerPersianLastName; } }
        public string LastModifiedUser { get { return Entity.ModifiedFirstName + " " + Entity.ModifiedLastName; } }
        public string PersionLastModifiedUser { get { return Entity.ModifiedPersianFirstName + " " + Entity.ModifiedPersianLastName; } }
        public Position ApprovePosition { get { return approvePosition; } set { approvePosition = value; } }
        public bool? IsAllDay { get { return Entity.IsAllDay; } }
        public string Department { get { return Entity.Department; } }
        public string Duration
        {
            get
            {
                TimeSpan ts = Entity.EndDate - Entity.StartDate;
                // IsAllDay true gives a day count with two spaces before "days", for example a
                // Wednesday to Saturday range gives "2  days".
                if (Entity.IsAllDay == true) return DayCountDates(Entity.StartDate, Entity.EndDate).ToString() + "  days";
                else
                {
                    // Hours and Minutes are components of the span, so whole days are dropped:
                    // 26h30m shows "02:30". Single digits are zero-padded, so 5h7m shows "05:07".
                    string hours = ts.Hours.ToString();
                    string minutes = ts.Minutes.ToString();
                    if (ts.Minutes.ToString().Length == 1)
                        minutes = "0" + ts.Minutes.ToString();
                    if (ts.Hours.ToString().Length == 1)
                        hours = "0" + ts.Hours.ToString();

                    return hours + ":" + minutes;
                }
            }
        }
        public decimal? DurationNumber
        {
            get
            {
                TimeSpan ts = Entity.EndDate - Entity.StartDate;
                // Only an explicit false yields a number; null and true give null. Days are
                // ignored here too, and minutes are rounded to one decimal: 1h45m gives 1 + 0.8 =
                // 1.8.
                if (Entity.IsAllDay == false) return ts.Hours + Math.Round((decimal)ts.Minutes / 60, 1);
                else return null;
            }
        }
        public long DurationTimespan
        {
            get
            {
                TimeSpan ts = Entity.EndDate - Entity.StartDate;
                // Unlike the other two, this keeps the whole span including days; all-day and null
                // IsAllDay give 0.
                if (Entity.IsAllDay == false) return ts.Ticks;
                else return 0;
            }
        }
        private int DayCountDates(DateTime start, DateTime end)
        {
            int days = 0;
            // Both ends are inclusive, but the start's time of day carries through the loop:
            // Saturday 10:00 to Monday 09:00 counts only Saturday and Sunday. An end before the
            // start gives 0.
            for (DateTime date = start; date <= end; date = date.AddDays(1))
            {
                if (date.DayOfWeek != DayOfWeek.Thursday && date.DayOfWeek != DayOfWeek.Friday)
                    days++;
            }
            return days;
        }
    }
}
