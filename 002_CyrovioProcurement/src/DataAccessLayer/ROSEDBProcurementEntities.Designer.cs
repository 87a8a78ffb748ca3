namespace Cyrovio.Procurement.DataAccessLayer {
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    using Cyrovio.Common.BusinessLayer;

    public class ROSEDBProcurementEntities : DbContext
    {
        public ROSEDBProcurementEntities()
            : base("name=ROSEDBProcurementEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<t000Units> t000Units { get; set; }
        public virtual DbSet<TCBEPricing> TCBEPricings { get; set; }
        public virtual DbSet<TCBE> TCBEs { get; set; }
        public virtual DbSet<TMRP> TMRPs { get; set; }
        public virtual DbSet<TMRPVendor> TMRPVendors { get; set; }
        public virtual DbSet<TTBERanking> TTBERankings { get; set; }
        public virtual DbSet<TTBE> TTBEs { get; set; }
        public virtual DbSet<TUnitOfMeasure> TUnitOfMeasures { get; set; }
        public virtual DbSet<TVendorItem> TVendorItems { get; set; }
        public virtual DbSet<TVendor> TVendors { get; set; }
        public virtual DbSet<VNotMRDocument> VNotMRDocuments { get; set; }
        public virtual DbSet<TMRPDocument> TMRPDocuments { get; set; }
        public virtual DbSet<TMRPItem> TMRPItems { get; set; }
        public virtual DbSet<TMRPVendorFlow> TMRPVendorFlows { get; set; }
        public virtual DbSet<TProcurementItem> TProcurementItems { get; set; }
        public virtual DbSet<TApprovalFlow> TApprovalFlows { get; set; }
        public virtual DbSet<VProcumentPlan> VProcumentPlans { get; set; }
        public virtual DbSet<VMRDocument> VMRDocuments { get; set; }
    }
}
