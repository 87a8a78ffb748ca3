/*
 * Exposes the task database to Entity Framework 6 as a DbContext with one DbSet per class in this
 * namespace. The connection and model come from the config entry named ROSEDBTaskEntities. Queries
 * and changes on every set go through one context instance, which tracks the entities it loads.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class ROSEDBTaskEntities : DbContext
    {
        /// <summary>
        /// The name= form makes EF read the connection string from the application config and fail
        /// when that entry is absent, rather than treating the text as a database name.
        /// </summary>
        public ROSEDBTaskEntities()
            : base("name=ROSEDBTaskEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // EF calls this only when it would build the model from these classes by convention.
            // Throwing here makes a connection string without model metadata fail at first use
            // instead of mapping tables by guesswork.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<TTask> TTasks { get; set; }
        public virtual DbSet<TTaskApproval> TTaskApprovals { get; set; }
        public virtual DbSet<TPurposeOfIssue> TPurposeOfIssues { get; set; }
        public virtual DbSet<TPCTCondition> TPCTConditions { get; set; }
        public virtual DbSet<TPCTLevel> TPCTLevels { get; set; }
        public virtual DbSet<TTransmittalDocument> TTransmittalDocuments { get; set; }
        public virtual DbSet<VWBSProject> VWBSProjects { get; set; }
        public virtual DbSet<VPCTTransmitalDocument> VPCTTransmitalDocuments { get; set; }
        public virtual DbSet<VProjectCustomer> VProjectCustomers { get; set; }
        public virtual DbSet<VWbsDocument> VWbsDocuments { get; set; }
        public virtual DbSet<TTransmittal> TTransmittals { get; set; }
        public virtual DbSet<t100SecurityUsers> t100SecurityUsers { get; set; }
        public virtual DbSet<VTaskDocument> VTaskDocuments { get; set; }
    }
}
