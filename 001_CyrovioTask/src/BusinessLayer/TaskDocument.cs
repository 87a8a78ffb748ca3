/*
 * Plain data holder for one task document row: it names the project by both an int ProjId and a
 * Guid ProjectId, and has optional start and due dates and optional planned man-hours.
 */
using System;

namespace Cyrovio.Task.BusinessLayer
{
    public class TaskDocument
    {
        public int Id { get; set; }
        public int ProjId { get; set; }
        public Guid ProjectId { get; set; }
        public string DocShortName { get; set; }
        public string DocTitle { get; set; }
        public string DisciplineName { get; set; }
        public int DisciplineId { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? Due { get; set; }
        public decimal? PlanManHour { get; set; }
    }
}
