using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.TimeAttendance.BusinessLayer;
using Cyrovio.TimeAttendance.DataAccessLayer;

namespace Cyrovio.API.TimeSheet.Models
{
    /// <summary>
    /// Maps a stored timesheet entry to and from the shape the client sends and receives, and
    /// checks the current month for days whose attendance exceeds the logged timesheet hours.
    /// </summary>
    public class TimesheetModel : BaseModel<Cyrovio.TimeAttendance.BusinessLayer.TimeSheet>
    {
        public TimesheetModel()
        {
        }

        /// <summary>
        /// constructor get entity and fill model
        /// </summary>
        /// <param name="t"></param>
        public TimesheetModel(Cyrovio.TimeAttendance.BusinessLayer.TimeSheet t)
        {
            // The default constructor leaves every field unset; only this one copies values from
            // an existing entry.
            FillFromDomainEntity(t);
        }

        /// <summary>
        /// فعالیت - به جای کلمه کار قبلی مرسوم شد
        /// </summary>
        public int? activityId { get; set; }
        /// <summary>
        /// فعالیت 
        /// </summary>
        public int? taskId { get; set; }

        /// <summary>
        /// ممکن است دیگران به نیابت از یک کاربر فعالیتی را ثبت نمایند
        /// </summary>
        public int ownerId { get; set; }

        /// <summary>
        /// ابتدای فعالیت
        /// </summary>
        public DateTime start { get; set; }
        /// <summary>
        /// پایان فعالیت
        /// </summary>
        public DateTime end { get; set; }

        /// <summary>
        /// وضعیت کاربر در فعالیت
        /// </summary>
        public byte currentStatus { get; set; }

        /// <summary>
        /// نوع فعالیت کاربر
        /// </summary>
        public byte eventType { get; set; }

        /// <summary>
        /// در صورت مربوطه بودن فعالیت به پروژه ای خاص
        /// </summary>
        public Guid? projectId { get; set; }

        /// <summary>
        /// نقش سازمانی کاربری که در این فعالیت سهیم مودره است
        /// </summary>
        public int organizationRoleId { get; set; }

        /// <summary>
        /// فعالیت روزانه - از ابتدای روز تا پایان روز یک روز تمام
        /// </summary>
        public bool? isAllDay { get; set; }

        /// <summary>
        /// نوع مرخصی روزانه
        /// </summary>
        public byte? dailyVacationType { get; set; }

        /// <summary>
        /// نوع ترابر فعالیت روزانه
        /// </summary>
        public byte? transportType { get; set; }

        public int fiscalYear { get; set; }

        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity()
        {
            // Loads the entry by this model's id and copies it into the model only when the load
            // reports a match, so an unknown id leaves the model as it was.
            TimesheetManager m = new TimesheetManager();
            Cyrovio.TimeAttendance.BusinessLayer.TimeSheet us = m.MakeTimeSheetInstance();
            us.ID = this.id;
            // آیا شماره ای که به مدل مپ شده فعالیت است؟
            if (us.FillFromContext())
                FillFromDomainEntity(us);

        }


        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity(Cyrovio.TimeAttendance.BusinessLayer.TimeSheet entity)
        {

            // The base call runs first so that the fields shared by every model are set before the
            // timesheet-specific ones below.
            base.FillFromDomainEntity(entity);
            this.title = entity.Title;
            this.activityId = entity.ActivityID;
            this.taskId = entity.TaskID;
            this.start = entity.StartDate;
            this.end = entity.EndDate;
            this.organizationRoleId = entity.OrganizationRoleID;
            // Enum values are narrowed to byte for the client; MakeFilledDomainEntity casts them
            // back, so each enum must stay within 0 to 255.
            this.currentStatus = (byte)entity.CurrentStatus;
            this.projectId = entity.ProjectID;
            this.description = entity.Description;
            this.isAllDay = entity.IsAllDay;
            this.eventType = (byte)entity.EventType;
            this.dailyVacationType = (byte?)entity.DailyVacationType;
            this.transportType = (byte?)entity.TransportType;

        }

        /// <summary>
        /// make and return entity from this model
        /// </summary>
        /// <returns></returns>
        public Cyrovio.TimeAttendance.BusinessLayer.TimeSheet MakeFilledDomainEntity()
        {
            TimesheetManager m = new TimesheetManager();
            Cyrovio.TimeAttendance.BusinessLayer.TimeSheet us = m.MakeTimeSheetInstance();
            us.ID = this.id;
            // The stored entry is loaded first so that fields this model does not carry, such as
            // FiscalYear, keep their saved values when it is written back.
            us.FillFromContext();

            us.Title = this.title;
            us.ActivityID = this.activityId;
            us.TaskID = this.taskId;
            us.OrganizationRoleID = this.organizationRoleId;
            us.CurrentStatus = (TimesheetStatus)this.currentStatus;
            us.ProjectID = this.projectId;
            us.Description = this.description;

            // check library timepicker on client
            us.StartDate = start.ToLocalTime().Hour == 0 && start.ToLocalTime().Minute == 0 ?
                new DateTime(start.ToLocalTime().Year,
                start.ToLocalTime().Month,
                start.ToLocalTime().Day,
                DateTime.Now.Hour,
                DateTime.Now.Minute, 0)
                : start.ToLocalTime();
            // An end time of exactly 00:00 local is taken to mean no time was picked, and the
            // current hour and minute are used instead. For example, a date sent for midnight and
            // saved at 14:37 becomes 14:37 on that day. A real midnight end therefore cannot be
            // stored, and the end can come out earlier than the start on the same day.
            us.EndDate = end.ToLocalTime().Hour == 0 && end.ToLocalTime().Minute == 0 ?
                new DateTime(end.ToLocalTime().Year,
                end.ToLocalTime().Month,
                end.ToLocalTime().Day,
                DateTime.Now.Hour,
                DateTime.Now.Minute, 0)
                : end.ToLocalTime();

            us.IsAllDay = this.isAllDay;
            us.EventType = (EventType)this.eventType;
            us.DailyVacationType = (DailyVacationType?)this.dailyVacationType;
            us.TransportType = (TransportType?)this.transportType;

            // Only a new entry with no fiscal year gets one here. Existing entries keep theirs
            // even if the start date moves into another year.
            if (us.ID == 0 && us.FiscalYear == 0)
            {
                PersianCalendar calendar = new PersianCalendar();
                // The fiscal year is the Persian calendar year of the start date, so a start on 21
                // March 2017 gives 1396.
                us.FiscalYear = calendar.GetYear(us.StartDate);
            }


            return us;
        }

        /// <summary>
        /// Loads the stored entry by id only, without applying client values, for a delete.
        /// </summary>
        public Cyrovio.TimeAttendance.BusinessLayer.TimeSheet MakeFillDelete()
        {
            TimesheetManager m = new TimesheetManager();
            Cyrovio.TimeAttendance.BusinessLayer.TimeSheet us = m.MakeTimeSheetInstance();
            us.ID = this.id;
            us.FillFromContext();
            return us;
        }


        /// <summary>
        /// بررسی ثبت تایم شیت های ناقص یک ماهه جاری
        /// </summary>
        /// <returns></returns>
        public List<PersonnelInOut> checkForcedTimesheet()
        {
            // Returns an empty list when there is no current user, when the user is on the
            // no-timesheet list, or on the first day of the Persian month, because no earlier day
            // of the month has passed yet.
            User currentUser = UserManager.GetCurrentUser();
            List<PersonnelInOut> ds = new List<PersonnelInOut>();

            // if user is null return empty list
            if (currentUser != null)
            {
                Cyrovio.Common.BusinessLayer.SecurityManagement.SecurityManager sm = new Cyrovio.Common.BusinessLayer.SecurityManagement.SecurityManager();

                // if current user is in no timesheet list return doesnt need error
                if (!sm.GetNoTimesheetUsers().Any(x => x.ID == currentUser.ID))
                {
                    TimesheetManager _sm = new TimesheetManager();

                    AttendanceManager mng = new AttendanceManager();
                    PersianCalendar p = new PersianCalendar();
                    // اگر روز اول هستیم بررسی نشود
                    if (p.GetDayOfMonth(System.DateTime.Now) > 1)
                    {
                        // تاریخ ابتدای ماه جاری
                        DateTime startDate = p.ToDateTime(p.GetYear(System.DateTime.Now),
                            p.GetMonth(System.DateTime.Now), 1, 0, 0, 0, 0);
                        // تاریخ انتهای روز قبل
                        DateTime endDate = p.ToDateTime(p.GetYear(System.DateTime.Now),
                            p.GetMonth(System.DateTime.Now), p.GetDayOfMonth(System.DateTime.Now) - 1, 23, 59, 59, 0);

                        // user timesheets (date, sumWork)
                        var sheetDates = _sm.GetUserTaskTimesheet(currentUser.ID, startDate, endDate).Select(x => new { Date = x.StartDate.Date, x.Duration }).GroupBy(g => g.Date).Select(g => new { Date = g.Key, Duration = g.Sum(x => x.Duration.Ticks) }).ToList();

                        // PersonelCode must parse as a number; double.Parse throws when it is
                        // empty or not numeric.
                        List<PersonnelInOut> userTimes = mng.GetUserInOut(double.Parse(currentUser.PersonelCode), startDate, endDate);

                        foreach (var t in userTimes)
                        {
                            // Punches are taken in pairs in the order given, with even indexes as
                            // entries and odd ones as exits. An odd final punch is ignored. Each
                            // value is HHMM, so 1730 becomes 17:30.
                            for (int i = 0; i < t.UserTimes.Count; i++)
                            {
                                if (i % 2 == 1)
                                {
                                    DateTime out1 = new DateTime(t.UserDate.Year, t.UserDate.Month, t.UserDate.Day,
                                        t.UserTimes[i] / 100, t.UserTimes[i] % 100, 0);
                                    DateTime in1 = new DateTime(t.UserDate.Year, t.UserDate.Month, t.UserDate.Day,
                                        t.UserTimes[i - 1] / 100, t.UserTimes[i - 1] % 100, 0);
                                    // This assumes each exit is later than its matching entry; a
                                    // reversed pair subtracts time from the day.
                                    long diff = (out1 - in1).Ticks;
                                    t.Duration += diff;
                                }
                            }
                            // substract from working hours (2 h)
                            t.Duration -= 72000000000;
                        }

                        // userTimes where userTimes.day not in sheetDates with none zero duration or userTimes.day and duration greater than sheetDates.day.
                        ds = userTimes.Where(x => x.Duration > 0 && (!sheetDates.Select(t => t.Date).Contains(x.UserDate) || sheetDates.FirstOrDefault(t => t.Date == x.UserDate).Duration < x.Duration)).ToList();
                    }
                }
            }
            // get difference withing month
            return ds;
        }
    }
}
