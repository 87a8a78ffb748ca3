/*
 * Row shape read through the context's VMRDocuments set, describing an MR document with its
 * discipline and optional start and end dates; unlike the T classes, it does not implement
 * IEntity.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;
    
    public class VMRDocument
    {
        public int Id { get; set; }
        public Nullable<int> MrProjId { get; set; }
        public string MrShortName { get; set; }
        public string MrTitle { get; set; }
        public string DisciplineType { get; set; }
        public string DisciplineShort { get; set; }
        public string DisciplineName { get; set; }
        public int DisciplineId { get; set; }
        public Nullable<int> doc_catg_id { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
    }

}
