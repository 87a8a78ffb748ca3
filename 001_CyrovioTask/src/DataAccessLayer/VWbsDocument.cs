/*
 * Flat row that ties a document (doc_id) to a WBS node (wbs_id) and to task_id, with Class,
 * category and due date. Weight and SubcontractorWeight are nullable, so a missing weight arrives
 * as null rather than zero.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    
    public class VWbsDocument
    {
        public System.Guid ProjectID { get; set; }
        public int proj_id { get; set; }
        public string doc_name { get; set; }
        public string doc_short_name { get; set; }
        public Nullable<double> Weight { get; set; }
        public int doc_id { get; set; }
        public int wbs_id { get; set; }
        public string Class { get; set; }
        public string doc_catg_name { get; set; }
        public Nullable<System.DateTime> dueDate { get; set; }
        public int task_id { get; set; }
        public string actv_code_name { get; set; }
        public Nullable<double> SubcontractorWeight { get; set; }
    }
}
