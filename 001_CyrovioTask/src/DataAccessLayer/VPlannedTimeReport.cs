/*
 * Holds one row of the planned time report view, read by TimeReportManager.PlannedTimeReport.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;

namespace Cyrovio.Task.DataAccessLayer
{
    public class VPlannedTimeReport
    {
        public string ProjectName { get; set; }
        public Guid ProjectID { get; set; }
        /// <summary>
        /// PlannedTimeReport selects rows by this ID, and ProjectName with Discipline forms its
        /// group key.
        /// </summary>
        public Nullable<int> ProjectP3ID { get; set; }
        public Nullable<decimal> PlanManHour { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<decimal> Duration { get; set; }
        public string Discipline { get; set; }
    }
}
