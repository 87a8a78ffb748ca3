/*
 * Builds time-sheet reports from the VTimesheets and VActualPlannedTimeReports views. The list
 * reports filter VTimesheets rows by event type, date range and project, sort the results in
 * memory and wrap each row with TimesheetReport.Make. DisiplinePlanReport merges actual hours,
 * grouped by project and role, with planned man-hours grouped by project and discipline.
 * DisiplinePlanResourcesReport spreads each discipline's planned man-hours over a twelve-month
 * window by day count, using GetMonthDate for the window's months and getDateMonthDays for each
 * plan's days in each month.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.TimeAttendance.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class TimesheetReportManager : BaseManager<ROSEDBTimeSheetEntities>
    {
        ROSEDBTimeSheetEntities ctx = new ROSEDBTimeSheetEntities();

        public TimesheetReportManager() : base(new ROSEDBTimeSheetEntities()) { }

        /// <summary>
        /// An empty eventTypes list means every event type. Rows must belong to userId and overlap
        /// the range. A row qualifies if it lies wholly inside the range, or if start or end falls
        /// strictly inside it. For a range from 10:00 to 12:00, a row from 9:00 to 11:00 is kept,
        /// but a row from 8:00 to 10:00 only touches start and is dropped.
        /// </summary>
        public List<TimesheetReport> TimeSheetReport(List<Byte> eventTypes, Guid? projectId, int userId, DateTime start, DateTime end)
        {
            // An empty Guid is treated as no project.
            var prjId = projectId == Guid.Empty ? null : projectId;
            // The filter runs before ToList and the newest-first sort by StartDate runs after it,
            // on the loaded rows.
            return (from a in Context.VTimesheets.Where(x => (eventTypes.Count == 0 || eventTypes.Contains(x.EventType))
                                                                 && (!prjId.HasValue || x.ProjectID == prjId)
                                                                 && x.CreationUserID == userId
                                                                 && ((x.StartDate >= start && x.EndDate <= end) || (start > x.StartDate && start < x.EndDate) || (end > x.StartDate && end < x.EndDate))).ToList().OrderByDescending(x => x.StartDate)
                    select TimesheetReport.Make(Context, a)).ToList();
        }

        /// <summary>
        /// Only rows that have a project and lie wholly inside the range are returned, newest
        /// CreationDate first.
        /// </summary>
        public List<TimesheetReport> ProjectTimeSheetReport(List<Byte> eventTypes, DateTime start, DateTime end)
        {
            return (from a in Context.VTimesheets.Where(x => (eventTypes.Count == 0 || eventTypes.Contains(x.EventType))
                                                                 && (x.StartDate >= start && x.EndDate <= end)
                                                                 && x.ProjectID.HasValue).ToList().OrderByDescending(x => x.CreationDate)
                    select TimesheetReport.Make(Context, a)).ToList();
        }

        /// <summary>
        /// This is the same filter as ProjectTimeSheetReport without the project condition, so rows
        /// without a project are also returned.
        /// </summary>
        public List<TimesheetReport> AllTimeSheetReport(List<Byte> eventTypes, DateTime start, DateTime end)
        {
            return (from a in Context.VTimesheets.Where(x => (eventTypes.Count == 0 || eventTypes.Contains(x.EventType))
                                                                  && (x.StartDate >= start && x.EndDate <= end)).ToList().OrderByDescending(x => x.CreationDate)
                    select TimesheetReport.Make(Context, a)).ToList();
        }

        /// <summary>
        /// With isProjectActivities false, this returns the same rows as AllTimeSheetReport; with
        /// it true, it returns the same rows as ProjectTimeSheetReport.
        /// </summary>
        public List<TimesheetReport> GeneralTimeSheetReport(List<Byte> eventTypes, DateTime start, DateTime end, bool isProjectActivities)
        {
            return (from a in Context.VTimesheets.Where(x => (eventTypes.Count == 0 || eventTypes.Contains(x.EventType))
                                                                 && (x.StartDate >= start && x.EndDate <= end)
                                                                 && (isProjectActivities == false || x.ProjectID.HasValue)).ToList().OrderByDescending(x => x.CreationDate)
                    select TimesheetReport.Make(Context, a)).ToList();
        }

        /// <summary>
        /// The result holds one entry per project and discipline pair from the plan, with actual
        /// hours attached, plus one entry for each pair that has actual hours but no plan. For
        /// example, a plan for P1/Piping of 100 hours, with actual task hours of 40 for P1/Piping
        /// and 10 for P2/Civil, gives two entries: P1/Piping with 100 planned and 40 actual, and
        /// P2/Civil with only its 10 actual hours.
        /// </summary>
        public List<DisiplinePlan> DisiplinePlanReport(DateTime start, DateTime end)
        {
            // Rows are compared with the day after end, so rows starting at any time on end's date
            // are included, whatever time end carries.
            DateTime dayAfterEnd = end.Date.AddDays(1);
            var actual = (from after in
                              (from before in Context.VTimesheets.Where(x => (x.EventType <= (byte)EventTypes.Task
                                                                              || x.EventType == (byte)EventTypes.Overtime)
                                                                             && x.StartDate >= start.Date
                                                                             && x.StartDate < dayAfterEnd
                                                                             && x.ProjectID != null).ToList()
                               select TimesheetReport.Make(Context, before))
                          group after by new { after.ProjectName, after.OrganizationRole } into g
                          select new DisiplinePlan()
                          {
                              // Each EventType bucket sums DurationNumber, and a null duration
                              // counts as zero.
                              project = g.Key.ProjectName,
                              discipline = g.Key.OrganizationRole,
                              actualTaskTime = g.Where(a => a.EventType == (byte)EventTypes.Task).Sum(p => p.DurationNumber ?? 0),
                              actualActivityTime = g.Where(a => a.EventType == (byte)EventTypes.Activity).Sum(p => p.DurationNumber ?? 0),
                              overTime = g.Where(a => a.EventType == (byte)EventTypes.Overtime).Sum(p => p.DurationNumber ?? 0),
                          }).ToList();

            // Here EndDate is compared with end.Date itself, so a plan ending after midnight on
            // end's day falls outside the range.
            var planned = (from before in Context.VActualPlannedTimeReports
                           where before.EndDate >= start.Date
                                 && before.EndDate <= end.Date
                           select new
                           {
                               ProjectName = before.ProjectName,
                               Discipline = before.Discipline,
                               PlanManHour = before.PlanManHour,
                           }).ToList();

            var plannedList = (from before in planned
                               group before by new { before.ProjectName, before.Discipline } into grp
                               select new DisiplinePlan()
                               {
                                   // PlanManHour.Value assumes every planned row in the range has
                                   // a man-hour value.
                                   project = grp.Key.ProjectName,
                                   discipline = grp.Key.Discipline,
                                   planManHaur = grp.Sum(p => p.PlanManHour.Value),
                               }).ToList();

            // Each planned pair takes its actual totals from the matching pair in actual, or zeros
            // if none exists. Matching requires both the project and the discipline strings to be
            // equal.
            foreach (var item in plannedList)
            {
                var actual_ = actual.FirstOrDefault(x => x.project == item.project && x.discipline == item.discipline);
                item.actualTaskTime = (actual_ != null ? actual_.actualTaskTime : 0);
                item.actualActivityTime = (actual_ != null ? actual_.actualActivityTime : 0);
                item.overTime = (actual_ != null ? actual_.overTime : 0);
            }


            // The planned entries come first. Actual groups with no planned counterpart are
            // appended after them and keep their default planManHaur.
            var result = new List<DisiplinePlan>();
            result.AddRange(plannedList);
            foreach (var item in actual)
            {
                if (plannedList.FirstOrDefault(t => t.discipline == item.discipline && t.project == item.project) == null)
                {
                    var data = actual.FirstOrDefault(x => x.project == item.project && x.discipline == item.discipline);
                    item.actualTaskTime = (data != null ? data.actualTaskTime : 0);
                    item.actualActivityTime = (data != null ? data.actualActivityTime : 0);
                    item.overTime = (data != null ? data.overTime : 0);
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// The window runs from the first day of the current month to the last day of the month
        /// eleven months later, twelve months in all. If today is in March of year Y, the window
        /// runs from 1 March Y to the end of February of Y+1.
        /// </summary>
        public List<DisiplinePlan> DisiplinePlanResourcesReport()
        {
            DateTime start = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 01);
            DateTime end = new DateTime(DateTime.Now.Date.AddMonths(11).Year, DateTime.Now.Date.AddMonths(11).Month, DateTime.DaysInMonth(DateTime.Now.Date.AddMonths(11).Year, DateTime.Now.Date.AddMonths(11).Month));

            // A plan is picked if its start or its end falls within the window, or if it spans
            // the whole window.
            List<VActualPlannedTimeReport> planned = (from before in Context.VActualPlannedTimeReports
                                                      where (before.EndDate >= start.Date
                                                            && before.EndDate <= end.Date)
                                                            || (before.StartDate >= start.Date
                                                            && before.StartDate <= end.Date)
                                                            || (before.StartDate < start.Date
                                                            && before.EndDate > end.Date)
                                                      select before).ToList();

            // Each returned month carries its year, so the window can cross a year end.
            List<DateMonthDay> monthList = GetMonthDate(start, end);

            // Plans are grouped by discipline only, so hours from different projects merge. Each
            // group keeps the highest ID and one TimeDuration per plan row, and every row must
            // have StartDate, EndDate and PlanManHour set.
            var plannedList = (from row in planned
                               group row by new { row.Discipline } into grp
                               select new PlannedTimeReport()
                               {
                                   ID = grp.Max(t => t.ID),
                                   Discipline = grp.Key.Discipline,
                                   TimeDuration = (from grpItem in grp
                                                   select new TimeDuration()
                                                   {
                                                       StartDate = grpItem.StartDate.Value.Date,
                                                       EndDate = grpItem.EndDate.Value.Date,
                                                       PlanManHour = grpItem.PlanManHour.Value,
                                                   }).ToList()
                               }
                               ).ToList();

            // This second pass adds the per-month day counts and the daily rate. Both counts
            // include both end days. For example, a plan from 1 Jan to 10 Feb with 82 hours lasts
            // 41 days, so it gets 2 hours per day, 31 days in January and 10 in February.
            plannedList = (from raw in plannedList
                           select new PlannedTimeReport()
                           {
                               ID = raw.ID,
                               Discipline = raw.Discipline,
                               TimeDuration = (from period in raw.TimeDuration
                                               select new TimeDuration()
                                               {
                                                   StartDate = period.StartDate.Date,
                                                   EndDate = period.EndDate.Date,
                                                   PlanManHour = period.PlanManHour,
                                                   DaysInMonth = getDateMonthDays(period.StartDate.Date, period.EndDate.Date),
                                                   DurationDays = (period.EndDate - period.StartDate).TotalDays + 1,
                                                   PlanManHourDay = period.PlanManHour / (decimal)((period.EndDate - period.StartDate).TotalDays + 1),
                                               }).ToList()
                           }
                           ).ToList();

            var result = new List<DisiplinePlan>();
            decimal result_;
            // The output has one DisiplinePlan per discipline for every window month, with project
            // left unset.
            foreach (var item in plannedList)
            {
                for (int i = 0; i < monthList.Count; i++)
                {
                    var plan = new DisiplinePlan();
                    plan.discipline = item.Discipline;
                    plan.month = monthList[i].Month;
                    // For each period, the days it has in this month and year are multiplied by
                    // its daily rate and then summed. In the example above, January gives 31 × 2 =
                    // 62 and February gives 10 × 2 = 20.
                    result_ = item.TimeDuration.Sum(s => s.DaysInMonth.Where(x => x.Month == plan.month && x.year== monthList[i].year).Sum(x => x.MonthDay * s.PlanManHourDay));
                    // Math.Round on a decimal rounds midpoints to even by default, so 2.5 becomes
                    // 2.
                    plan.planManHaur = Math.Round(result_);
                    result.Add(plan);
                }
            }

            return result;
        }

        /// <summary>
        /// This lists one DateMonthDay per calendar month from start's month to end's month. Each
        /// entry runs from the first of the month to 23:59:59 on its last day. When start.Month is
        /// not greater than end.Month, every month is given start.Year, so start and end must share
        /// a year in that case.
        /// </summary>
        private List<DateMonthDay> GetMonthDate(DateTime start, DateTime end)
        {
            List<DateMonthDay> result = new List<DateMonthDay>();
            var firstEndMonth = DateTime.MinValue;
            var secoundLastMonth = DateTime.MinValue;

            // When the window crosses a year end, the first loop is capped at December of start's
            // year. The second loop then runs from January of the following year up to end's
            // original month. For March Y to February Y+1, this gives ten months in Y and two in
            // Y+1.
            if (start.Month > end.Month)
            {
                secoundLastMonth = end;
                end = new DateTime(start.Year, 12, DateTime.DaysInMonth(start.Year, 12));
                // Only this date's month and year are read later, and its month is always January.
                firstEndMonth = new DateTime(start.AddMonths(11).Year, 1, DateTime.DaysInMonth(start.Year, 1));
            }
            for (int i = start.Month; i <= end.Month; i++)
            {
                var dm = new DateMonthDay();
                dm.Month = i;
                dm.year = start.Year;
                dm.MonthDay = DateTime.DaysInMonth(start.Year, i);
                dm.StartDate = new DateTime(start.Year, i, 1);
                dm.EndDate = new DateTime(start.Year, i, dm.MonthDay,23,59,59);
                result.Add(dm);
            }

            if (firstEndMonth != DateTime.MinValue)
            {
                for (int i = firstEndMonth.Month; i <= secoundLastMonth.Month; i++)
                {
                    var dm = new DateMonthDay();
                    dm.Month = i;
                    dm.year = firstEndMonth.Year;
                    dm.MonthDay = DateTime.DaysInMonth(firstEndMonth.Year, i);
                    dm.StartDate = new DateTime(firstEndMonth.Year, i, 1);
                    dm.EndDate = new DateTime(firstEndMonth.Year, i, dm.MonthDay, 23, 59, 59);
                    result.Add(dm);
                }
            }

            return result;
        }

        /// <summary>
        /// For each month the range touches, this counts the range's days inside that month, both
        /// ends included. For 20 Jan to 5 Mar, January gets 12 days, February gets all of its days
        /// and March gets 5.
        /// </summary>
        private List<DateMonthDay> getDateMonthDays(DateTime start, DateTime end)
        {
            List<DateMonthDay> result = new List<DateMonthDay>();
            // Walks the months from start's to end's one at a time, each with its own year.
            for (DateTime month = new DateTime(start.Year, start.Month, 1); month <= end; month = month.AddMonths(1))
            {
                var monthDay = new DateMonthDay();
                monthDay.Month = month.Month;
                monthDay.year = month.Year;
                // The range is clipped to the month: the later of the month's first day and start,
                // up to the earlier of the month's last day and end.
                DateTime first = month < start ? start : month;
                DateTime last = month.AddMonths(1).AddDays(-1) > end ? end : month.AddMonths(1).AddDays(-1);
                monthDay.MonthDay = (int)(last - first).TotalDays + 1;
                result.Add(monthDay);
            }
            return result;
        }

    }
}
