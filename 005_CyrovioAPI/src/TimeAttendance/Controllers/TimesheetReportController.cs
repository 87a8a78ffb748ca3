/*
 * Turns request filters and the current JWT-authenticated user into report lists, each wrapped in
 * a ListResultModel and returned with status 200. The timesheet actions convert filter dates to
 * local time, call a TimesheetReportManager query and map each row into a TimesheetReportModel.
 * The lookup actions build project and user lists from CommonManager and SecurityManager.
 * UserAttendance merges attendance records with overtime and hourly-leave events to fill a whole
 * Persian calendar month, then adds a totals row. PersonnelOnOff joins live attendance with the
 * active users so that every active user appears. Each action creates its own managers, and the
 * controller holds no fields, so requests share no state.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.TimeAttendance.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.TimeAttendance.BusinessLayer;

namespace Cyrovio.Api.TimeAttendance.Controllers
{
    /// <summary>
    /// The prefix combines with the Route attribute on UserAttendance to give
    /// api/TimesheetReport/UserAttendance/.... JwtAuthentication and Authorize apply to every
    /// action, so unauthenticated requests are refused before any action runs.
    /// </summary>
    [RoutePrefix("api/TimesheetReport")]
    [JwtAuthentication]
    [Authorize]
    public class TimesheetReportController : ApiController
    {
        [HttpPost]
        public ResponseMessageResult TimeSheetReport([FromBody] TimeSheetFilter filter)
        {
            var manager = new TimesheetReportManager();
            var timeSheet = new List<TimesheetReportModel>();

            // Unlike the other three timesheet reports, this one also narrows by project and user.
            // ToLocalTime converts UTC or unspecified values to server local time, so a date sent
            // as UTC midnight can shift by the server's offset.
            timeSheet = manager.TimeSheetReport(filter.eventTypes, filter.projectId, filter.userId, filter.startDate.ToLocalTime(), filter.endDate.ToLocalTime()).Select(e => new TimesheetReportModel(e)).ToList();

            var model = new ListResultModel<TimesheetReportModel>();
            model.data = timeSheet;
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }

        [HttpPost]
        public ResponseMessageResult TimeSheetProjectReport([FromBody] TimeSheetFilter filter)
        {
            var manager = new TimesheetReportManager();
            var timeSheet = new List<TimesheetReportModel>();

            // Filters only by event types and date range, with no project or user narrowing.
            timeSheet = manager.ProjectTimeSheetReport(filter.eventTypes, filter.startDate.ToLocalTime(), filter.endDate.ToLocalTime()).Select(e => new TimesheetReportModel(e)).ToList();

            var model = new ListResultModel<TimesheetReportModel>();
            model.data = timeSheet;
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }

        [HttpPost]
        public ResponseMessageResult TimeSheetAllReport([FromBody] TimeSheetFilter filter)
        {
            var manager = new TimesheetReportManager();
            var timeSheet = new List<TimesheetReportModel>();

            // Uses the same inputs as the project report but calls the manager's all-timesheet
            // query.
            timeSheet = manager.AllTimeSheetReport(filter.eventTypes, filter.startDate.ToLocalTime(), filter.endDate.ToLocalTime()).Select(e => new TimesheetReportModel(e)).ToList();

            var model = new ListResultModel<TimesheetReportModel>();
            model.data = timeSheet;
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }

        [HttpPost]
        public ResponseMessageResult TimeSheetChartReport([FromBody] TimeSheetFilter filter)
        {
            var manager = new TimesheetReportManager();
            var timeSheet = new List<TimesheetReportModel>();

            // Only this report forwards the isProjectActivities flag to the manager.
            timeSheet = manager.GeneralTimeSheetReport(filter.eventTypes, filter.startDate.ToLocalTime(), filter.endDate.ToLocalTime(), filter.isProjectActivities).Select(e => new TimesheetReportModel(e)).ToList();

            var model = new ListResultModel<TimesheetReportModel>();
            model.data = timeSheet;
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }
        [HttpGet]
        [JwtAuthentication]
        public ResponseMessageResult UserProjects()
        {
            var result = new ListResultModel<ProjectModel>();

            var user = UserManager.GetCurrentUser();

            // When no current user resolves, the response is still 200, with data left unset.
            if (user != null)
            {
                var manager = new CommonManager();

                // Each project's roles are copied as discipline and position pairs, the same shape
                // that ProjectPositionUsers accepts in its body.
                var projects = manager.GetAllProjects(user.ID).Select(e => new ProjectModel()
                {
                    id = e.ProjectID,
                    title = e.Title,
                    pmProjectId = e.ID,
                    roles = e.Roles.Select(x => new RoleModel()
                    {
                        disciplineId = x.DisciplineID,
                        positionId = x.PositionID
                    }).ToList()
                }).ToList();

                result.data = projects;
            }
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, result));
        }

        [HttpGet]
        [JwtAuthentication]
        public ResponseMessageResult UserActiveProjects()
        {
            var result = new ListResultModel<ProjectModel>();

            var manager = new CommonManager();
            var user = UserManager.GetCurrentUser();

            var projects = new List<ProjectModel>();

            var securitymanager = new Cyrovio.Common.BusinessLayer.SecurityManagement.SecurityManager();
            // Users who hold any organization position with PositionID 2 get every active project,
            // with roles set to null. Everyone else gets only the projects tied to their own ID,
            // with their roles filled in.
            var ispmu = securitymanager.GetUserOrganizationPositions(user.ID).Any(x => x.PositionID == 2);
            if (ispmu)
            {
                projects = manager.GetAllActiveProjects().Select(e => new ProjectModel()
                {
                    id = e.ProjectID,
                    title = e.Title,
                    pmProjectId = e.ID,
                    roles = null
                }).ToList();

            }
            else
            {
                projects = manager.GetAllProjects(user.ID).Select(e => new ProjectModel()
                {
                    id = e.ProjectID,
                    title = e.Title,
                    pmProjectId = e.ID,
                    roles = e.Roles.Select(x => new RoleModel()
                    {
                        disciplineId = x.DisciplineID,
                        positionId = x.PositionID
                    }).ToList()
                }).ToList();
            }

            result.data = projects;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, result));
        }

        [HttpGet]
        [JwtAuthentication]
        public ResponseMessageResult OrganizationUsers()
        {
            var result = new ListResultModel<LookupValue>();

            var manager = new CommonManager();
            var user = UserManager.GetCurrentUser();

            // Grouping by ID collapses repeated rows for one user into a single lookup entry. Max
            // picks one personnel code and one full name per group, using the default string
            // comparer.
            var users = manager.GetOrganizationUsers(user.ID).GroupBy(x => x.ID).Select(e => new LookupValue()
            {
                id = e.Key,
                name = e.Max(x => x.PersonelCode),
                title = e.Max(x => x.FullName)
            }).ToList();

            result.data = users;
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult ProjectPositionUsers([FromBody] ProjectModel project)
        {
            var result = new ListResultModel<LookupValue>();

            var manager = new CommonManager();
            var user = UserManager.GetCurrentUser();

            // Converts the body's role pairs back into Role entities for the manager query.
            var roles = project.roles.Select(x => new Role()
            {
                DisciplineID = x.disciplineId,
                PositionID = x.positionId
            }).ToList();

            // Users are looked up by project, roles and the caller's ID, then deduplicated by ID
            // as in OrganizationUsers.
            var users = manager.GetPositionUsers(project.id, roles, user.ID).GroupBy(x => x.ID).Select(e => new LookupValue()
            {
                id = e.Key,
                name = e.Max(x => x.PersonelCode),
                title = e.Max(x => x.FullName)
            }).ToList();

            result.data = users;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, result));
        }
        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult CurrentUserInOuts([FromBody] TimeSheetFilter filter)
        {
            var aManager = new AttendanceManager();

            // Only the date part is kept. The ToLocalTime conversion used by the report actions is
            // not applied here, so whole days are taken as sent.
            DateTime startDate = filter.startDate.Date;
            DateTime endDate = filter.endDate.Date;
            var user = UserManager.GetCurrentUser();
            // Attendance is queried by a numeric personnel code, so the stored code text is
            // parsed. double.Parse throws a FormatException if that text is not numeric.
            double personnelCode = double.Parse(user.PersonelCode);

            var res = aManager.GetUserInOut(personnelCode, startDate, endDate).Select(g => new PersonnelInOutModel(g)).ToList();
            var model = new ListResultModel<PersonnelInOutModel>();
            model.data = res;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }
        /// <summary>
        /// Year and month are Persian-calendar values, for example GET
        /// api/TimesheetReport/UserAttendance/1234/1402/7.
        /// </summary>
        [HttpGet]
        [Route("UserAttendance/{personnelCode}/{year}/{month}")]
        public ResponseMessageResult UserAttendance(string personnelCode, int year, int month)
        {
            var aManager = new AttendanceManager();
            var manager = new TimesheetReportManager();

            PersianCalendar pc = new PersianCalendar();
            // Months 1 to 6 have 31 days, months 7 to 11 have 30, and month 12 has 29 or 30. Month
            // 7 therefore gives a startDate on day 1 and an endDate on day 30, both as Gregorian
            // DateTime values at midnight.
            var days = pc.GetDaysInMonth(year, month);
            DateTime startDate = pc.ToDateTime(year, month, 1, 0, 0, 0, 0);
            DateTime endDate = pc.ToDateTime(year, month, days, 0, 0, 0, 0);
            var lst = new List<DateTime>();


            // lst holds every day of the month at midnight, which is 30 entries for month 7.
            for (var day = startDate; day <= endDate; day = day.AddDays(1))
                lst.Add(day);
            var securitymanager = new Cyrovio.Common.BusinessLayer.SecurityManagement.SecurityManager();
            var user = securitymanager.GetUserByPersonnelCode(personnelCode);
            List<Byte> eventTypes = new List<byte>();
            eventTypes.Add((Byte)EventTypes.HourlyRecruitment);
            eventTypes.Add((Byte)EventTypes.Overtime);
            // Only hourly-leave and overtime events are fetched, for this user across all
            // projects. The end bound is the day after the last day's midnight, so the range
            // reaches past that midnight.
            var leaves = manager.TimeSheetReport(eventTypes, null, user.ID, startDate, endDate.AddDays(1));
            double personnelCodedb = double.Parse(personnelCode);
            var res = aManager.GetUserInOut(personnelCodedb, startDate, endDate).Select(g => new PersonnelInOutDTO(g)).ToList();
            // A calendar day is dropped when some attendance row's userDate equals it exactly.
            // This leaves only the days that have no in/out record.
            lst = lst.Where(t => !res.Select(x => x.userDate).Contains(t)).ToList();
            // New rows get ids above every existing id. For example, existing ids 5 and 9 give 10
            // to the first filler row, and an empty result starts at 1.
            var lastId = res.Count > 0 ? res.Max(x => x.id) + 1 : 1;

            foreach (var item in res)
            {
                // Durations are summed as ticks for the row's day, matching each event by the date
                // part of its StartDate. A zero sum leaves the text empty instead of showing a
                // formatted zero.
                item.overtimeSum = leaves.Where(x => x.EventType == (Byte)EventTypes.Overtime && x.StartDate.Date == item.userDate).Sum(x => x.DurationTimespan);
                item.overtime = item.overtimeSum > 0 ? item.TimespanFormat(TimeSpan.FromTicks(item.overtimeSum)) : "";

                item.hourlyVacationSum = leaves.Where(x => x.EventType == (Byte)EventTypes.HourlyRecruitment && x.StartDate.Date == item.userDate).Sum(x => x.DurationTimespan);
                item.hourlyVacation = item.hourlyVacationSum > 0 ? item.TimespanFormat(TimeSpan.FromTicks(item.hourlyVacationSum)) : "";

            }
            foreach (var item in lst)
            {
                // Filler rows for days without attendance still carry that day's overtime and
                // hourly leave, so events on those days still count in the month.
                var obj = new PersonnelInOutDTO();
                obj.id = lastId;
                lastId++;
                obj.dayDate = item.ToPersianDate();
                obj.dayOfWeek = item.GetPersianDay();
                obj.userDate = item;
                obj.overtimeSum = leaves.Where(x => x.EventType == (Byte)EventTypes.Overtime && x.StartDate.Date == item).Sum(x => x.DurationTimespan);
                obj.overtime = obj.overtimeSum > 0 ? obj.TimespanFormat(TimeSpan.FromTicks(obj.overtimeSum)) : "";

                obj.hourlyVacationSum = leaves.Where(x => x.EventType == (Byte)EventTypes.HourlyRecruitment && x.StartDate.Date == item).Sum(x => x.DurationTimespan);
                obj.hourlyVacation = obj.hourlyVacationSum > 0 ? obj.TimespanFormat(TimeSpan.FromTicks(obj.hourlyVacationSum)) : "";
                res.Add(obj);
            }
            // The summary row is dated the day after the month, so ordering by userDate puts it
            // last. Its dayOfWeek holds a fixed label. It sums overtime, hourly leave and totalSum
            // across all rows, including filler rows, which never set totalSum.
            var ob = new PersonnelInOutDTO();
            ob.id = lastId;
            ob.userDate = endDate.AddDays(1);
            ob.dayOfWeek = "جمع کل";
            ob.overtime = ob.TimespanFormat(TimeSpan.FromTicks(res.Sum(x => x.overtimeSum)));
            ob.hourlyVacation = ob.TimespanFormat(TimeSpan.FromTicks(res.Sum(x => x.hourlyVacationSum)));
            ob.total = ob.TimespanFormat(TimeSpan.FromTicks(res.Sum(x => x.totalSum)));

            res.Add(ob);
            var model = new ListResultModel<PersonnelInOutDTO>();
            // Filler rows were appended after the attendance rows, so this ordering restores
            // calendar order.
            model.data = res.OrderBy(x => x.userDate).ToList();

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }
        [HttpPost]
        public ResponseMessageResult DisiplinePlanReport([FromBody] TimeSheetFilter filter)
        {
            var manager = new TimesheetReportManager();
            // The manager's plans are returned as they are, with no mapping to a view model.
            var plans = manager.DisiplinePlanReport(filter.startDate.ToLocalTime(), filter.endDate.ToLocalTime());
            var model = new ListResultModel<DisiplinePlan>();
            model.data = plans;
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }
        [HttpGet]
        public ResponseMessageResult DisiplinePlanResourcesReport()
        {
            var manager = new TimesheetReportManager();
            var plans = manager.DisiplinePlanResourcesReport();
            var model = new ListResultModel<DisiplinePlan>();
            model.data = plans;
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }
        [HttpGet]
        public ResponseMessageResult PersonnelOnOff()
        {
            var aManager = new AttendanceManager();
            var manager = new Cyrovio.Common.BusinessLayer.SecurityManagement.SecurityManager();
            var model = new ListResultModel<PersonnelOnOffModel>();
            // plst starts with only the personnel who have attendance data.
            var plst = aManager.GetPersonnelAttendance().Select(e => new PersonnelOnOffModel(e)).ToList();
            var users = manager.GetActiveUsers();

            for (int i = 0; i < users.Count; i++)
            {
                // A user is matched by comparing the double's string form with the stored code
                // text, so 1234 matches "1234". Active users with no match get a row with lastTime
                // 0 and inOut false, so they still appear.
                if (plst.FirstOrDefault(x => x.personnelCode.ToString() == users[i].PersonelCode) == null)
                {
                    var obj = new PersonnelOnOffModel();
                    obj.fullName = users[i].PersianLastName + " " + users[i].PersianFirstName;
                    obj.personnelCode = double.Parse(users[i].PersonelCode);
                    obj.lastTime = 0;
                    obj.inOut = false;
                    plst.Add(obj);
                }
            }
            // Sorting is by fullName. Added rows build that name as last name, then first name.
            model.data = plst.OrderBy(x => x.fullName).ToList();
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));
        }
    }
}
