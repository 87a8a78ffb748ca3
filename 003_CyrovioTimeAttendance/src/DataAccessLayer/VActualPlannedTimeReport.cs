/*
 * Carries one report row with the project name and ID, optional planned man-hours, dates and
 * duration, a discipline name and a document number. Unlike most row classes here, it does not
 * implement IEntity.
 */
using System;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class VActualPlannedTimeReport
    {
        public string ProjectName { get; set; }
        public System.Guid ProjectID { get; set; }
        public Nullable<int> ProjectP3ID { get; set; }
        public Nullable<decimal> PlanManHour { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<decimal> Duration { get; set; }
        public string Discipline { get; set; }
        public int ID { get; set; }
        public string DocNo { get; set; }
    }
}
