/*
 * Row shape for the context's VProcumentPlans set, pairing a project task and its planned due date
 * with a document number and an RFQ date.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;
    
    
    public class VProcumentPlan
    {
        public System.Guid ProjectID { get; set; }
        public int PlanProjId { get; set; }
        public int WbsId { get; set; }
        public Nullable<System.DateTime> PlanDueDate { get; set; }
        public int TaskId { get; set; }
        public string TaskName { get; set; }
        public string DocNo { get; set; }
        public Nullable<System.DateTime> RfqDate { get; set; }
        public int DocProjId { get; set; }
    }
}
