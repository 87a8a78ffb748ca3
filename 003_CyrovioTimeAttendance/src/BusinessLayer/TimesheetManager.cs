/*
 * Serves the time-attendance screens: lookup lists of enum values and fiscal years, activity and
 * timesheet queries, a per-user approval inbox, and hour totals per task. Each method queries the
 * entity context inherited from BaseManager and wraps each row in a business object through a
 * static Make call that receives that same context. Queries call ToList before Make, so filtering
 * and ordering run in the database and the wrapping runs in memory. GetEventConfirmCartable takes
 * role data from SecurityManager, picks the creators and statuses each role may approve, and tags
 * each row with the approving position.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Coding;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class TimesheetManager : BaseManager<DataAccessLayer.ROSEDBTimeSheetEntities>
    {
        DataAccessLayer.ROSEDBTimeSheetEntities ctx = new DataAccessLayer.ROSEDBTimeSheetEntities();
        /// <summary>
        /// The entities instance handed to the base constructor becomes the Context that every
        /// query and factory method in this class uses.
        /// </summary>
        public TimesheetManager()
            : base(new DataAccessLayer.ROSEDBTimeSheetEntities())
        { }

        /// <summary>
        /// These three lookups each turn an enum type into id and name pairs through the shared
        /// StaticEnumFactory, so dropdowns follow the enum definitions.
        /// </summary>
        public List<KeyValuePair<int, string>> GetEventTypes()
        {
            return StaticEnumFactory.GetInstance().GetList(typeof(EventType));
        }

        public List<KeyValuePair<int, string>> GetTimesheetStatus()
        {
            return StaticEnumFactory.GetInstance().GetList(typeof(TimesheetStatus));
        }

        public List<KeyValuePair<int, string>> GetDailyVacationTypes()
        {
            return StaticEnumFactory.GetInstance().GetList(typeof(DailyVacationType));
        }

        #region Factory Methods

        /// <summary>
        /// Each factory method builds a new business object bound to the manager's Context, so
        /// objects made here share one context with the objects the queries return.
        /// </summary>
        public Activity MakeActivityInstance()
        {
            return Activity.Make(Context);
        }

        public DisciplineResource MakeDisciplineResourceInstance()
        {
            return DisciplineResource.Make(Context);
        }

        public TimeSheet MakeTimeSheetInstance()
        {
            return TimeSheet.Make(Context);
        }

        public TimeSheetState MakeTimeSheetStateInstance()
        {
            return TimeSheetState.Make(Context);
        }

        #endregion

        #region Acitivity
        public List<Activity> GetActivities()
        {
            // The inner query loads rows newest ID first; the outer select keeps that order while
            // wrapping each row.
            return (from a in (from p in Context.TActivities
                               orderby p.ID descending
                               select p).ToList()
                    select Activity.Make(Context, a)).ToList();
        }

        public Activity GetActivityByType(byte type)
        {
            // All rows of the type are loaded, and the first wrapped one is returned; the result
            // is null when no activity has that type.
            return (from a in Context.TActivities.Where(a => a.ActivityType == type).ToList() select Activity.Make(Context, a)).FirstOrDefault();
        }

        public List<Activity> GetRootActivities()
        {
            // A null ParentID marks a top-level activity.
            return (from a in (from p in Context.TActivities.Where(a => a.ParentID == null)
                               orderby p.ID descending
                               select p).ToList()
                    select Activity.Make(Context, a)).ToList();
        }

        public List<Activity> GetSectionActivities(int sectionId)
        {
            // The rows are section-to-activity links filtered by OrganisationRoleID, so the order
            // follows the link IDs, and the activity comes from each link's TActivity navigation
            // property.
            return (from a in (from p in Context.TSectionActivities.Where(a => a.OrganisationRoleID == sectionId)
                               orderby p.ID descending
                               select p).ToList()
                    select Activity.Make(Context, a.TActivity))
            .ToList();
        }
        #endregion

        #region Timesheet
        public List<TimeSheet> GetUserAllTimesheet(int userId, DateTime start, DateTime end)
        {
            DateTime s = start.ToLocalTime().Date;
            DateTime e = end.ToLocalTime().Date;
            // A row matches if it lies wholly inside the range, or if the range's start or end
            // falls strictly inside it. For a range from 10:00 to 12:00, an entry from 09:00 to
            // 11:00 matches through the end test.
            return (from a in (from p in Context.TTimeSheets.Where(a => a.CreationUserID == userId && ((a.StartDate >= start && a.EndDate <= end)
                                                                                                           || (start > a.StartDate && start < a.EndDate)
                                                                                                           || (end > a.StartDate && end < a.EndDate)
                                                                                                       )
                    )
                    orderby p.ID descending
                    select p).ToList()
                    select TimeSheet.Make(Context, a)).ToList();
        }

        public List<TimeSheet> GetUserTaskTimesheet(int userId, DateTime start, DateTime end)
        {
            DateTime s = start.ToLocalTime().Date;
            DateTime e = end.ToLocalTime().Date;
            // Only these event types count as task entries, and rejected ones are left out. The
            // end bound is exclusive.
            return (from a in (from p in Context.TTimeSheets.Where(a => a.CreationUserID == userId && (a.EventType <= (int)EventType.Task || a.EventType == (int)EventType.Overtime) && a.CurrentStatus != (int)TimesheetStatus.Rejected &&
                                                                        ((((a.StartDate >= start) && (a.EndDate < end)))//end condition added for exclusive nature of end date
                                                                   ))
                    orderby p.ID descending
                    select p).ToList()
                    select TimeSheet.Make(Context, a)).ToList();
        }

        public List<TimesheetReport> GetUserRequests(int userId, DateTime start, DateTime end, Guid? projectId)
        {
            // An empty Guid is treated like null, so either one means no project filter; any other
            // value restricts rows to that ProjectID.
            Guid? prjId = projectId == null || (projectId != null && projectId.Value == Guid.Empty) ? null : projectId;
            // Rows come from the VTimesheets view, with start inclusive and end exclusive.
            return (from a in (from p in Context.VTimesheets.Where(a => a.CreationUserID == userId && a.StartDate >= start && a.EndDate < end && (!prjId.HasValue || a.ProjectID == prjId)) orderby p.ID descending select p).ToList()
                    select TimesheetReport.Make(Context, a)).ToList();
        }

        public List<TimesheetReport> GetAllRequests(DateTime start, DateTime end, bool allUser)
        {
            // Only event types above Task, which are the requests rather than task entries, are
            // listed. Rows in Editing are included only when allUser is true.
            return (from a in (from p in Context.VTimesheets.Where(a => a.StartDate >= start && a.EndDate < end && a.EventType > (int)EventType.Task && (allUser || a.CurrentStatus != (int)TimesheetStatus.Editing))
                               orderby p.ID descending
                               select p).ToList()
                    select TimesheetReport.Make(Context, a)).ToList();
        }

        public List<TimesheetReport> GetEventConfirmCartable(int userId)
        {
            // Role data comes from SecurityManager: the user's organization positions, every
            // active organization position, and the user's project roles. Only project roles of
            // Expert, PSL or OrgSupport feed the first loop.
            SecurityManager sc = new SecurityManager();
            var userRoles = sc.GetUserOrganizationPositions(userId);
            var activeRoles = sc.GetActiveOrganizationPositions();
            var userPrjRoles = sc.GetUserProjectRoles(userId);
            var prjRoles = userPrjRoles.Where(p => p.PositionID == (int)Position.Expert || (p.PositionID == (int)Position.PSL || p.PositionID == (int)Position.OrgSupport)).ToList();

            // Each role adds its rows to res with no de-duplication, so a row reachable through
            // two roles appears twice, once per ApprovePosition.
            List<TimesheetReport> res = new List<TimesheetReport>();
            foreach (var role in prjRoles)
            {
                var report = new List<TimesheetReport>();
                var projRoles = sc.GetProjectPositions(role.ProjectID);

                switch ((Position)role.PositionID)
                {
                    case Position.Expert:
                        // For an Expert role, the creators are the project's ProjectManager
                        // holders in the same discipline, minus the user. Their rows qualify when
                        // submitted with EXR_SUBMIT, other than Session_Exeption, or when in
                        // PRJ_Reject.
                        var experts = projRoles.Where(x => x.PositionID == (int)Position.ProjectManager && x.DisciplineID == role.DisciplineID && x.UserID != userId).Select(x => x.UserID).ToList();
                        report = (from a in Context.VTimesheets.Where(x => x.ProjectID == role.ProjectID && ((x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType != (int)EventType.Session_Exeption) ||
                              (x.CurrentStatus == (int)TimesheetStatus.PRJ_Reject)) && experts.Contains(x.CreationUserID)).ToList()
                                  select TimesheetReport.Make(Context, a)).ToList();
                        // ApprovePosition records which role the row is offered under.
                        report.ForEach(x => x.ApprovePosition = Position.Expert);
                        break;
                    case Position.PSL:
                        // For a PSL role, the creators are the project's Expert holders other than
                        // the user.
                        var psls = projRoles.Where(x => x.PositionID == (int)Position.Expert && x.UserID != userId).Select(x => x.UserID).ToList();
                        // Because && binds tighter than ||, any PRJ_PsSubmit row of the project
                        // qualifies whoever created it. EXR_SUBMIT and PRJ_Reject rows qualify
                        // only when created by the listed experts.
                        report = (from a in Context.VTimesheets.Where(x => x.ProjectID == role.ProjectID && x.CurrentStatus == (int)TimesheetStatus.PRJ_PsSubmit ||
                                                                          x.ProjectID == role.ProjectID && ((x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType != (int)EventType.Session_Exeption)
                                                                                                   || (x.CurrentStatus == (int)TimesheetStatus.PRJ_Reject)) && psls.Contains(x.CreationUserID)).ToList()
                                  select TimesheetReport.Make(Context, a)).ToList();
                        report.ForEach(x => x.ApprovePosition = Position.PSL);
                        break;
                    case Position.OrgSupport:
                        var orgSupCount = projRoles.Count(p => p.PositionID == (int)Position.OrgSupport);
                        // The OrgSupport inbox is filled only when the project has exactly one
                        // OrgSupport holder or the user also holds ULManager in the organization;
                        // otherwise it adds nothing.
                        if (orgSupCount == 1 || userRoles.Any(x => x.PositionID == (int)Position.ULManager))
                        {
                            // Precedence makes this PSL holders other than the user, plus every
                            // Secretary holder on the project, the user included.
                            var userList = projRoles.Where(x => x.PositionID == (int)Position.PSL && x.UserID != userId || x.PositionID == (int)Position.Secretary).Select(x => x.UserID).ToList();
                            // Users holding positions under the AchievementSupport organization
                            // role are added to the creators whose EXR_SUBMIT and PRJ_Reject rows
                            // qualify.
                            var mngRoles = activeRoles.Where(x => x.ParentOrganizationRoleID == (int)Organization.AchievementSupport &&
                                (x.PositionID == (int)Position.MiddleManager || x.PositionID != (int)Position.ProjectManager))
                                .Select(x => x.UserID).ToList();
                            userList.AddRange(mngRoles);
                            // As in the PSL case, any ACS_Submit row of the project qualifies
                            // regardless of creator.
                            report = (from a in Context.VTimesheets.Where(x => x.ProjectID == role.ProjectID && x.CurrentStatus == (int)TimesheetStatus.ACS_Submit ||
                                                                     x.ProjectID == role.ProjectID && ((x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType != (int)EventType.Session_Exeption)
                                                                 || (x.CurrentStatus == (int)TimesheetStatus.PRJ_Reject)) && userList.Contains(x.CreationUserID)).ToList()
                                      select TimesheetReport.Make(Context, a)).ToList();
                            report.ForEach(x => x.ApprovePosition = Position.ULManager);
                        }
                        break;
                }
                res.AddRange(report);
            }

            // The second loop uses organization positions, mainly for rows with no project.
            foreach (var role in userRoles)
            {
                var report = new List<TimesheetReport>();
                switch ((Position)role.PositionID)
                {
                    case Position.MiddleManager:
                        // A MiddleManager sees non-project rows of the ProjectManager holders in
                        // the same organization role.
                        var experts = activeRoles.Where(x => x.PositionID == (int)Position.ProjectManager && x.OrganizationRoleID == role.OrganizationRoleID).Select(x => x.UserID).ToList();
                        report = (from a in Context.VTimesheets.Where(x => x.ProjectID == null && ((x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType != (int)EventType.Session_Exeption)
                                                                      || (x.CurrentStatus == (int)TimesheetStatus.PRJ_Reject)) && experts.Contains(x.CreationUserID)).ToList()
                                  select TimesheetReport.Make(Context, a)).ToList();
                        report.ForEach(x => x.ApprovePosition = Position.MiddleManager);
                        break;
                    case Position.ULManager:
                        // expertdeps holds users in organization roles whose parent is this role;
                        // expertss holds the ProjectManager holders among them.
                        var expertdeps = activeRoles.Where(x => x.ParentOrganizationRoleID == role.OrganizationRoleID && (x.PositionID == (int)Position.MiddleManager ||
                                                                                                           x.PositionID != (int)Position.ProjectManager)).Select(x => x.UserID).ToList();
                        var expertss = activeRoles.Where(x => x.PositionID == (int)Position.ProjectManager && x.ParentOrganizationRoleID == role.OrganizationRoleID).Select(x => x.UserID).ToList();
                        // Three alternatives are ORed: non-project EXR_SUBMIT or PRJ_Reject rows
                        // from expertdeps; non-project DEP_Submit rows from expertss; and, unless
                        // the role is AchievementSupport, FMO or FIGHTResearchDevelopment, project
                        // rows in those same first statuses from expertdeps.
                        report = (from a in Context.VTimesheets.Where(x => x.ProjectID == null && ((x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType != (int)EventType.Session_Exeption)
                                                                      || (x.CurrentStatus == (int)TimesheetStatus.PRJ_Reject)) && expertdeps.Contains(x.CreationUserID)
                                                                      || (x.ProjectID == null && x.CurrentStatus == (int)TimesheetStatus.DEP_Submit) && expertss.Contains(x.CreationUserID)
                                                                      || (role.OrganizationRoleID != (int)Organization.AchievementSupport && role.OrganizationRoleID != (int)Organization.FMO && role.OrganizationRoleID != (int)Organization.FIGHTResearchDevelopment
                                                                         && x.ProjectID != null && expertdeps.Contains(x.CreationUserID) && (x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType != (int)EventType.Session_Exeption || x.CurrentStatus == (int)TimesheetStatus.PRJ_Reject))).ToList()
                                  select TimesheetReport.Make(Context, a)).ToList();
                        report.ForEach(x => x.ApprovePosition = Position.ULManager);
                        break;
                    case Position.OperationManager:
                        // An OperationManager takes every active user whose parent organization
                        // role is this role, and their rows qualify with or without a project.
                        var mngExperts = activeRoles.Where(x => x.ParentOrganizationRoleID == role.OrganizationRoleID).Select(x => x.UserID).ToList();
                        report = (from a in Context.VTimesheets.Where(x => ((x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType != (int)EventType.Session_Exeption) || (x.CurrentStatus == (int)TimesheetStatus.PRJ_Reject)) && mngExperts.Contains(x.CreationUserID)).ToList()
                                  select TimesheetReport.Make(Context, a)).ToList();
                        // These rows carry ULManager as their approving position.
                        report.ForEach(x => x.ApprovePosition = Position.ULManager);
                        break;
                    case Position.Boss:
                        // A Boss sees, across all users and projects, DieCreated rows other than
                        // Mission and Ez_mission, plus EXR_SUBMIT rows of type Session_Exeption.
                        report = (from a in Context.VTimesheets.Where(x => x.CurrentStatus == (int)TimesheetStatus.DieCreated && (x.EventType != (int)EventType.Mission && x.EventType != (int)EventType.Ez_mission) ||
                                                                      x.CurrentStatus == (int)TimesheetStatus.EXR_SUBMIT && x.EventType == (int)EventType.Session_Exeption).ToList()
                                  select TimesheetReport.Make(Context, a)).ToList();
                        report.ForEach(x => x.ApprovePosition = Position.Boss);
                        break;
                }
                res.AddRange(report);
            }
            return res;
        }
        #endregion

        #region Common
        public List<Cyrovio.Common.BusinessLayer.LookupEntity> GetFiscallyears()
        {
            PersianCalendar pc = new PersianCalendar();
            // The current year comes from the Persian calendar, and fiscal year IDs are compared
            // against it, so years after the current Persian year are left out.
            int nowYear = pc.GetYear(DateTime.Now);
            // Only ID is filled in each lookup, newest year first.
            return (from a in (from p in Context.TFiscalYears.Where(a => a.ID <= nowYear) orderby p.ID descending select p).ToList()
                    select new Cyrovio.Common.BusinessLayer.LookupEntity { ID = a.ID }).ToList();
        }

        public List<DisciplineResource> GetDisciplineResource()
        {
            return (from a in Context.TDisciplineResources.ToList()
                    select DisciplineResource.Make(Context, a)).ToList();
        }
        #endregion

        #region Tasks
        public DisiplinePlan TaskTimesheets(int taskId)
        {
            DisiplinePlan plan = new DisiplinePlan();
            // Each entry adds its Hours component plus its minutes as a fraction rounded to one
            // decimal. For example, 2h20m gives 2 + round(0.333, 1) = 2.3. TimeSpan.Hours leaves
            // out whole days, so a span of 1 day 3 hours adds 3. An unknown task gives 0.
            plan.actualTaskTime = (from p in Context.TTimeSheets.Where(x => x.TaskID == taskId).ToList()
                                   select (p.EndDate - p.StartDate).Hours + Math.Round((decimal)(p.EndDate - p.StartDate).Minutes / 60, 1)).Sum();
            return plan;
        }

        public List<TimeSheet> GetProjectTaskTimesheets(Guid projectId)
        {
            // Only timesheets linked to some task are returned for the project.
            return (from a in Context.TTimeSheets.Where(x => x.ProjectID == projectId && x.TaskID != null).ToList()
                    select TimeSheet.Make(Context, a)).ToList();
        }
        #endregion
    }
}
