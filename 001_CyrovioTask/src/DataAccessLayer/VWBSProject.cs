/*
 * Flat WBS row for a project. parent_wbs_id names another row's wbs_id, so rows can be rebuilt
 * into a tree, and a null parent_wbs_id means the row has no parent.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    
    public class VWBSProject
    {
        public System.Guid ProjectID { get; set; }
        public int proj_id { get; set; }
        public string wbs_short_name { get; set; }
        public Nullable<int> parent_wbs_id { get; set; }
        public int wbs_id { get; set; }
        public string wbs_name { get; set; }
        public Nullable<int> delete_session_id { get; set; }
    }
}
