/*
 * Turns one person's attendance record for a day into the display strings of a timesheet row: the
 * Persian date and weekday, up to four enter/leave pairs as HH:mm, and a worked-time total. Punch
 * times arrive in UserTimes as HHMM integers, so 1745 splits into hour 17 and minute 45.
 * FillFromDomainEntity does all the work, using DateTimeFormat for clock times and TimespanFormat
 * for the total. The entity constructor just calls it, while the parameterless one leaves every
 * field at its default.
 */
using Cyrovio.Common.Utils;
using Cyrovio.TimeAttendance.BusinessLayer;
using System;
using System.Web;

namespace Cyrovio.Api.TimeAttendance.Models
{
    public class PersonnelInOutDTO
    {
        #region constructor
        public PersonnelInOutDTO() { }

        public PersonnelInOutDTO(PersonnelInOut d)
        {
            FillFromDomainEntity(d);
        }
        #endregion

        #region property

        public long id { get; set; }

        public double personnelCode { get; set; }

        public string dayDate { get; set; }

        public DateTime userDate { get; set; }

        public string dayOfWeek { get; set; }

        public string fullName { get; set; }

        public string enter1 { get; set; }

        public string leave1 { get; set; }

        public string enter2 { get; set; }

        public string leave2 { get; set; }

        public string enter3 { get; set; }

        public string leave3 { get; set; }

        public string enter4 { get; set; }

        public string leave4 { get; set; }

        public string delay { get; set; }

        public string overtime { get; set; }

        public string hourlyVacation { get; set; }

        public string total { get; set; }

        public long delaySum { get; set; }

        public long overtimeSum { get; set; }

        public long hourlyVacationSum { get; set; }

        public long totalSum { get; set; }

        public void FillFromDomainEntity(PersonnelInOut entity)
        {
            this.id = entity.ID;
            this.personnelCode = entity.PersonnelCode;			
            this.dayDate = DateUtil.ToPersianDate(entity.UserDate);
            this.dayOfWeek = DateUtil.GetPersianDay(entity.UserDate);
            this.userDate = entity.UserDate;
            this.fullName = entity.FullName;
            // UserTimes holds punches in order, alternating entry and leave: index 2k is enter k+1
            // and index 2k+1 is leave k+1. Punches past the eighth are not displayed but still
            // count toward the total.
            this.enter1 = entity.UserTimes.Count > 0 ? DateTimeFormat(entity.UserTimes[0] / 100, entity.UserTimes[0] % 100) : "";
            // An odd count means the last entry has no matching leave, so that leave shows a
            // placeholder mark instead of staying blank. For example, three punches fill enter1,
            // leave1 and enter2, and leave2 gets the mark.
            this.leave1 = entity.UserTimes.Count > 1 ? DateTimeFormat(entity.UserTimes[1] / 100, entity.UserTimes[1] % 100) : entity.UserTimes.Count == 1 ? "  ؟" : "";
            this.enter2 = entity.UserTimes.Count > 2 ? DateTimeFormat(entity.UserTimes[2] / 100, entity.UserTimes[2] % 100) : "";
            this.leave2 = entity.UserTimes.Count > 3 ? DateTimeFormat(entity.UserTimes[3] / 100, entity.UserTimes[3] % 100) : entity.UserTimes.Count == 3 ? "  ؟" : "";
            this.enter3 = entity.UserTimes.Count > 4 ? DateTimeFormat(entity.UserTimes[4] / 100, entity.UserTimes[4] % 100) : "";
            this.leave3 = entity.UserTimes.Count > 5 ? DateTimeFormat(entity.UserTimes[5] / 100, entity.UserTimes[5] % 100) : entity.UserTimes.Count == 5 ? "  ؟" : "";
            this.enter4 = entity.UserTimes.Count > 6 ? DateTimeFormat(entity.UserTimes[6] / 100, entity.UserTimes[6] % 100) : "";
            this.leave4 = entity.UserTimes.Count > 7 ? DateTimeFormat(entity.UserTimes[7] / 100, entity.UserTimes[7] % 100) : entity.UserTimes.Count == 7 ? "  ؟" : "";
            

            // The total is summed in ticks over the pairs (0,1), (2,3) and so on. An unpaired
            // final entry adds nothing.
            long elapsed = 0;
            for (int i = 1; i < entity.UserTimes.Count; i++)
            {
                if (i % 2 == 1)
                {
                    DateTime firthDate;
                    // Only the day's first entry is clamped: if it is earlier than 07:30 and the
                    // Persian weekday number is below 6, counting starts at 07:30. For example,
                    // 0700 to 1600 counts as 8:30 instead of 9:00.
                    if (i == 1 && entity.UserTimes[i - 1] < 730 && DateUtil.GetPersianDayOfWeek(entity.UserDate) < 6)
                        firthDate = new DateTime(entity.UserDate.Year, entity.UserDate.Month
                            , entity.UserDate.Day, 7, 30, 0);
                    else
                        firthDate = new DateTime(entity.UserDate.Year, entity.UserDate.Month
                           , entity.UserDate.Day, entity.UserTimes[i - 1] / 100, entity.UserTimes[i - 1] % 100, 0);


                    // Both ends of a pair are built on the record's own calendar date.
                    DateTime secondDate = new DateTime(entity.UserDate.Year, entity.UserDate.Month
                        , entity.UserDate.Day, entity.UserTimes[i] / 100, entity.UserTimes[i] % 100, 0);


                    var elapsedDate = secondDate - firthDate;

                    elapsed += elapsedDate.Ticks;
                }
            }
            // If nothing positive accumulates, total stays null, while totalSum still keeps the
            // raw tick value.
            if (elapsed > 0)
                this.total = TimespanFormat(TimeSpan.FromTicks(elapsed));
            this.totalSum = elapsed;
        }

        /// <summary>
        /// Pads both parts to two digits, so (9, 5) becomes 09:05.
        /// </summary>
        private string DateTimeFormat(int hr, int minute)
        {
            string hour = hr.ToString();
            string min = minute.ToString();
            if (minute.ToString().Length == 1)
                min = "0" + minute.ToString();
            if (hr.ToString().Length == 1)
                hour = "0" + hr.ToString();

            return hour + ":" + min;
        }


        /// <summary>
        /// Folds whole days into the hour count so long durations keep counting, so 1 day 2 h 5 min
        /// becomes 26:05. Seconds are dropped.
        /// </summary>
        public string TimespanFormat(TimeSpan time)
        {
            int hour = time.Days > 0 ? time.Days * 24 + time.Hours : time.Hours;
            string hr = hour.ToString();
            string min = time.Minutes.ToString();
            if (time.Minutes.ToString().Length == 1)
                min = "0" + time.Minutes.ToString();
            if (hour.ToString().Length == 1)
                hr = "0" + hour.ToString();

            return hr + ":" + min;
        }   
        #endregion

    }
}
