/*
 * Serves two reports from database views: one user's time sheet rows wrapped as TimeSheet objects,
 * and planned man-hours grouped by discipline and project, both read through the base class
 * Context.
 */
using Cyrovio.Global;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Task.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Task.BusinessLayer
{
    public class TimeReportManager : BaseManager<ROSEDBTaskEntities>
    {
        private ROSEDBTaskEntities ctx = new ROSEDBTaskEntities();

        public TimeReportManager():base(new ROSEDBTaskEntities())
        {

        }

        #region Time
        /// <summary>
        /// Keeps entries whose whole task span lies inside start..end, so a 09:00–18:00 task is
        /// dropped when end is 17:00; a null projId skips the project filter, and sorting and
        /// wrapping run in memory.
        /// </summary>
        public List<TimeSheet> TimeSheetReport(Guid? projId, int userId, DateTime start, DateTime end)
        {
            return Context.v007GetAllTimeSheets.Where(x => (!projId.HasValue || x.ProjectID == projId) && x.UserID == userId && (x.StartTask >= start && x.EndTask <= end)).ToList()
                .OrderByDescending(x => x.DateIn)
                .Select(a => TimeSheet.Make(Context, a)).ToList();
        }
        #region PlannedTimeReport
        /// <summary>
        /// An empty ProjectIds list matches no rows and yields an empty list.
        /// </summary>
        public object PlannedTimeReport(List<int> ProjectIds)
        {
            var query = Context.VPlannedTimeReports.Where(x => ProjectIds.Contains((int)x.ProjectP3ID));

            return query.GroupBy(x => new { x.Discipline, x.ProjectName }).Select(grp => new { Discipline = grp.Key.Discipline, Project = grp.Key.ProjectName, TimeList = grp.Select(t => new { t.StartDate, t.EndDate, t.PlanManHour }) }).ToList();
        }
        #endregion
        #endregion
    }
}
