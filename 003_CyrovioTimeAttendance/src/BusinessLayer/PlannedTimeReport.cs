/*
 * Three internal data classes with no logic. A PlannedTimeReport holds a discipline and its list
 * of TimeDuration spans. Each span has start and end dates, planned man-hours, a per-day planned
 * figure and a list of DateMonthDay entries that split the span by month and year.
 */
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    class PlannedTimeReport
    {
        public int ID { get; set; }
      public string Discipline { get; set; }
        public List<TimeDuration> TimeDuration { get; set; }
    }
    class TimeDuration
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Month { get; set; }
        public decimal PlanManHour { get; set; }
        public double DurationDays { get; set; }
        public decimal PlanManHourDay { get; set; }
        public List<DateMonthDay> DaysInMonth { get; set; }
    }
    class DateMonthDay
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Month { get; set; }
        public int year { get; set; }
        public int MonthDay { get; set; }
    }
}
