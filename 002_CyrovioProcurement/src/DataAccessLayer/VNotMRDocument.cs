/*
 * Row shape for the context's VNotMRDocuments set, keyed by Guid and not an IEntity.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;
    
    public class VNotMRDocument
    {
        public Guid ID { get; set; }
        public Guid ProjectID { get; set; }
        public string DocShortName { get; set; }
        public string DocTitle { get; set; }
        public string Desipline { get; set; }
    }
}
