/*
 * Handles HTTP requests for timesheet events: creating or updating them, removing them, changing
 * their approval status, and listing events, monthly requests, the approval cartable, the user's
 * roles and fiscal years. Write actions build a domain entity from the posted model, call Save or
 * Remove, and turn failures into a 500 response through ErrorParser. Read actions query a
 * TimesheetManager and wrap mapped models in ListResultModel or SingleResultModel with a 200
 * response. Post and ChangeState send event emails only after a successful save. Monthly queries
 * turn Persian calendar year and month into Gregorian start and end DateTimes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.API.TimeSheet.Models;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.TimeAttendance.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.Utils;
using Cyrovio.TimeAttendance.BusinessLayer;
using Cyrovio.Api.Baseinfo.Models;

namespace Cyrovio.API.TimeAttendance.Controllers
{
    using TimeSheet = Cyrovio.TimeAttendance.BusinessLayer.TimeSheet;

    [RoutePrefix("api/Timesheet")]
    public class TimesheetController : BaseController<TimesheetModel>
    {
        public TimesheetController() {}

        [System.Web.Http.HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            TimesheetManager dbm = new TimesheetManager();
            TimeSheet temp = dbm.MakeTimeSheetInstance();

            SingleResultModel<EventModel> result = new SingleResultModel<EventModel>();
            if (fillFromContext(temp, id))
                result.model = new EventModel(temp);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([System.Web.Http.FromBody] TimesheetModel time)
        {
            List<ServerError> errors = new List<ServerError>();

            TimeSheet temp = time.MakeFilledDomainEntity();

            // Only new entries (ID 0) go through the forced-timesheet check; edits to an existing
            // entry skip it.
            if (temp.ID == 0)
            {
                // Depends on the numeric order of EventType: every value above Task is checked
                // except Overtime.
                if (time.eventType > (int)EventType.Task && time.eventType != (int)EventType.Overtime)
                {
                    var forceTimesheetlist = time.checkForcedTimesheet();
                    // Any returned date blocks the save, and the user is told which days must be
                    // completed first.
                    if (forceTimesheetlist.Count > 0)
                    {
                        var errinfForstimesheeet = new List<string>();
                        StringBuilder strBuilder = new StringBuilder();
                        strBuilder.Append("بدلیل عدم ثبت گزارش کار تایم شیت ، ناقص بودن یا ریجکت شدن در تاریخ های ذیل: ");
                        strBuilder.Append("\n");
                        foreach (var item in forceTimesheetlist)
                        {
                            strBuilder.Append("\n");
                            // Each blocking date goes on its own line, showing the Persian
                            // weekday, the Persian date and the Gregorian short date.
                            strBuilder.Append(
                                DateUtil.GetPersianDay(item.UserDate) + "  " +
                                DateUtil.ToPersianDate(item.UserDate) + "   تاریخ میلادی:  " +
                                item.UserDate.ToShortDateString());
                        }
                        strBuilder.Append("\n");
                        strBuilder.Append("\n");
                        strBuilder.Append("امکان ثبت مرخصی ، ماموریت و اضافه کاری برای شما وجود ندارد. لطفا ابتدا گزارش تایم شیت را در این تاریخ ها کامل کنید.");
                        errinfForstimesheeet.Add(strBuilder.ToString());
                        // Returns 500 with a one-element string list instead of ErrorParser
                        // output, and nothing has been saved at this point.
                        return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errinfForstimesheeet));
                    }
                }
            }

            // On failure Save adds entries to errors, which are parsed for the 500 response below.
            if (temp.Save(ref errors))
            {
                if (time.eventType > (int)EventType.Task &&
                        temp.CurrentStatus == TimesheetStatus.Unconfirmed &&
                        temp.State != States.Deleted)//نباید برای مرخصی یا ماموریت ایمیل ارسال شود و برای روز تعطیل کاربر هم درخواست خودکار تعطیل حذف شود. 08/10
                    EventEmail.SendEmail(temp.ID);
                // After a successful save the entity can be in the Deleted state. It is reloaded
                // by ID so its existing state history can be inspected.
                if (temp.State == States.Deleted)
                {
                    TimesheetManager dbm = new TimesheetManager();
                    TimeSheet model = dbm.MakeTimeSheetInstance();
                    fillFromContext(model, temp.ID);
                    EventModel itemModel = new EventModel(model);
                    //در صورت ریجکت شدن تیم ایمیل پیگیری لغو شود.08/10
                    if (itemModel.eventStates.Count > 0)
                    {
                        // ID 0 makes this a new state row. It is tied to the saved timesheet and
                        // records OwnerDetectCCOReject, and it is added only when the reloaded
                        // event already has states.
                        TimeSheetState lastRejectedTeamState = dbm.MakeTimeSheetStateInstance();
                        lastRejectedTeamState.ID = 0;
                        lastRejectedTeamState.FillFromContext();
                        lastRejectedTeamState.TimeSheetID = temp.ID;
                        lastRejectedTeamState.Status = TimesheetStatus.OwnerDetectCCOReject;
                        lastRejectedTeamState.Save(ref errors);
                    }
                }

                // The body is the saved entry's ID, which is newly assigned for a new entry.
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, temp.ID));
            }
            else
            {
                // برای ارائه پیغام ارور به کاربر در اینجا پیغام ارور ایجاد می شود
                ErrorParser errorParser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(errors)));
            }
        }

        [System.Web.Http.HttpPost]
        [JwtAuthentication]
        [System.Web.Http.Authorize]
        public ResponseMessageResult Delete([System.Web.Http.FromBody] TimesheetModel time)
        {
            List<ServerError> errors = new List<ServerError>();

            TimeSheet temp = time.MakeFillDelete();
            if (temp.Remove())
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, temp.ID));
            else
            {
                ErrorParser errorParser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(errors)));
            }
        }

        [System.Web.Http.HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult GetUserTimesheet(TimeSheetFilter filter)
        {
            TimesheetManager dbm = new TimesheetManager();
            User user = UserManager.GetCurrentUser();
            var model = dbm.GetUserAllTimesheet(user.ID, filter.startDate.ToLocalTime(), filter.endDate.AddDays(1).ToLocalTime()).Select(e => new TimesheetModel(e)).ToList();
            ListResultModel<TimesheetModel> teamResult = new ListResultModel<TimesheetModel>();
            teamResult.data = model;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, teamResult));
        }

        [System.Web.Http.HttpPost]
        public ResponseMessageResult GetUserRequests([System.Web.Http.FromBody] TimeSheetFilter filter)
        {
            TimesheetManager dbm = new TimesheetManager();
            PersianCalendar persianCalendar = new PersianCalendar();
            // Month length comes from the Persian calendar. Months 1–6 have 31 days, 7–11 have 30,
            // and 12 has 29 or 30. Year or month values outside the calendar's range make these
            // calls throw.
            var DaysInMonth = persianCalendar.GetDaysInMonth(filter.year, filter.month);
            var fromDate = persianCalendar.ToDateTime(filter.year, filter.month, 1, 0, 0, 0, 0);
            // The upper bound is 23:59:59 on the last day of the month. For filter month 1 the
            // range runs from day 1 00:00:00 to day 31 23:59:59, converted to Gregorian DateTimes.
            var toDate = persianCalendar.ToDateTime(filter.year, filter.month, DaysInMonth, 23, 59, 59, 0);
            var model = dbm.GetUserRequests(filter.userId, fromDate, toDate, filter.projectId).Select(e => new TimesheetReportModel(e)).ToList();
            ListResultModel<TimesheetReportModel> teamResult = new ListResultModel<TimesheetReportModel>();
            teamResult.data = model;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, teamResult));
        }


        [System.Web.Http.HttpPost]
        public ResponseMessageResult GetAllRequests([System.Web.Http.FromBody] TimeSheetFilter filter)
        {
            TimesheetManager dbm = new TimesheetManager();
            PersianCalendar persianCalendar = new PersianCalendar();
            var DaysInMonth = persianCalendar.GetDaysInMonth(filter.year, filter.month);
            var fromDate = persianCalendar.ToDateTime(filter.year, filter.month, 1, 0, 0, 0, 0);
            var toDate = persianCalendar.ToDateTime(filter.year, filter.month, DaysInMonth, 23, 59, 59, 0);
            // Same monthly range as GetUserRequests, but for every user's requests. The allUser
            // flag is passed straight to the manager.
            var model = dbm.GetAllRequests(fromDate, toDate, filter.allUser).Select(e => new TimesheetReportModel(e)).ToList();
            ListResultModel<TimesheetReportModel> teamResult = new ListResultModel<TimesheetReportModel>();
            teamResult.data = model;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, teamResult));
        }


        [HttpGet]
        [JwtAuthentication]
        public ResponseMessageResult EventConfirmCartable()
        {
            TimesheetManager dbm = new TimesheetManager();
            User user = UserManager.GetCurrentUser();
            // Lists the events that wait for the current user's decision.
            var model = dbm.GetEventConfirmCartable(user.ID).Select(e => new TimesheetReportModel(e)).ToList();
            ListResultModel<TimesheetReportModel> teamResult = new ListResultModel<TimesheetReportModel>();
            teamResult.data = model;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, teamResult));
        }

        [HttpPost]
        public ResponseMessageResult GetDateDuration(TimeSheetFilter filter)
        {
            string date = "";
            var heightSpan = filter.endDate.ToLocalTime() - filter.startDate.ToLocalTime();

            if (filter.isAllDay)
            {
                date = DayCountDates(filter.startDate.ToLocalTime(), filter.endDate.ToLocalTime()) + "  days";
            }
            else
            {
                // TotalHours is truncated, not capped at 24. A span of 26h 30m gives "26", and
                // with the minutes below the result is "26:30".
                var hour = ((int)heightSpan.TotalHours).ToString();
                var min = heightSpan.Minutes.ToString();

                // Minutes is only the 0–59 component. A single digit is zero-padded, so 1h 5m
                // becomes "01:05".
                if (heightSpan.Minutes.ToString().Length == 1)
                {
                    min = "0" + heightSpan.Minutes.ToString();
                }

                if (hour.Length == 1)
                {
                    hour = "0" + hour;
                }

                date = hour + ":" + min;
            }

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, date));

        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult ChangeState([System.Web.Http.FromBody] EventApprovalModel model)
        {
            List<ServerError> errors = new List<ServerError>();

            var temp = model.MakeFilledDomainEntity();

            if (temp.Save(ref errors))
            {
                TimesheetManager tbm = new TimesheetManager();
                TimeSheet timeSheet = tbm.MakeTimeSheetInstance();
                // The ID is set before FillFromContext so the existing timesheet is loaded.
                // Without it, the status would be written onto an empty entity.
                timeSheet.ID = model.timeSheetId;
                timeSheet.FillFromContext();
                timeSheet.CurrentStatus = (TimesheetStatus)model.status;
                if (!timeSheet.Save(ref errors))
                    return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, new ErrorParser().MakeErrorMessages(errors)));
                // Statuses other than Confirmed and Closed, such as pending or rejected states,
                // notify by email. Final approvals send nothing.
                if (timeSheet.CurrentStatus != TimesheetStatus.Confirmed &&
                    timeSheet.CurrentStatus != TimesheetStatus.Closed)
                {
                    EventEmail.SendEmail(timeSheet.ID);
                }

                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, timeSheet.ID));
            }
            else
            {
                // برای ارائه پیغام ارور به کاربر در اینجا پیغام ارور ایجاد می شود
                ErrorParser errorParser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        [JwtAuthentication]
        public ResponseMessageResult CurrentUserOrgRoles()
        {
            ListResultModel<OrganizationPositionModel> result = new ListResultModel<OrganizationPositionModel>();
            User user = UserManager.GetCurrentUser();
            // With no current user, result.data keeps its default value and the response is still
            // 200.
            if (user != null)
            {
                SecurityManager sm = new SecurityManager();
                var data = sm.GetUserOrganizationPositions(user.ID).Select(e => new OrganizationPositionModel(e)).ToList();
                result.data = data;
            }

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        [JwtAuthentication]
        public ResponseMessageResult CurrentUserProjectRoles()
        {
            ListResultModel<ProjectPositionModel> result = new ListResultModel<ProjectPositionModel>();
            User user = UserManager.GetCurrentUser();
            if (user != null)
            {
                SecurityManager sm = new SecurityManager();
                // Same pattern as CurrentUserOrgRoles, but returns the user's roles per project.
                var data = sm.GetUserProjectRoles(user.ID).Select(e => new ProjectPositionModel(e)).ToList();
                result.data = data;
            }

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public ResponseMessageResult Fiscallyears()
        {
            var dbm = new TimesheetManager();

            // Each fiscal year's ID is used both as the lookup id and, as text, as its title.
            var data = dbm.GetFiscallyears().Select(e => new LookupValue()
            {
                id = e.ID,
                title = e.ID.ToString()
            }).ToList();

            ListResultModel<LookupValue> telmResult = new ListResultModel<LookupValue>();
            telmResult.data = data;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, telmResult));
        }

        /// <summary>
        /// Walks day by day from start toward end and counts every day that is not a Thursday or
        /// Friday. For example, Saturday through the following Friday covers 7 days and returns 5.
        /// Each step adds 24 hours to start's time of day, so a last day whose end time is earlier
        /// than start's time is not counted. A start later than end returns 0.
        /// </summary>
        private int DayCountDates(DateTime start, DateTime end)
        {
            var daiyCount = 0;
            for (DateTime date = start; date <= end; date = date.AddDays(1))
            {
                if (date.DayOfWeek != System.DayOfWeek.Thursday && date.DayOfWeek != System.DayOfWeek.Friday)
                {
                    daiyCount++;
                    continue;
                }
            }

            return daiyCount;
        }
    }
}
