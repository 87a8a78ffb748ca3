/*
 * Flat row that joins document, discipline, category and WBS data with task_id, planned dates and
 * PlanManHour. It carries both a Guid ProjectID and a nullable int ProjId, so a project filter
 * must use the kind that matches its value.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    
    public class VTaskDocument
    {
        public int Id { get; set; }
        public Nullable<int> ProjId { get; set; }
        public System.Guid ProjectID { get; set; }
        public string DocShortName { get; set; }
        public string DocTitle { get; set; }
        public string DisciplineType { get; set; }
        public string DisciplineShort { get; set; }
        public string DisciplineName { get; set; }
        public int DisciplineId { get; set; }
        public Nullable<int> doc_catg_id { get; set; }
        public string doc_catg_name { get; set; }
        public int wbs_id { get; set; }
        public Nullable<System.DateTime> Start { get; set; }
        public Nullable<System.DateTime> Finish { get; set; }
        public int task_id { get; set; }
        public Nullable<decimal> PlanManHour { get; set; }
    }
}
