/*
 * Entity Framework context for the contract module. It opens the database through the connection
 * string named ROSEDBContractEntities and exposes one set per table or view. Since model building
 * from code throws, the sets only work against the existing mapping.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class ROSEDBContractEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named ROSEDBContractEntities from the application config file.
        /// </summary>
        public ROSEDBContractEntities()
            : base("name=ROSEDBContractEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The model comes from an existing database mapping, so building it from code is
            // refused here.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<TContract> TContracts { get; set; }
        public virtual DbSet<TContractItem> TContractItems { get; set; }
        public virtual DbSet<TContractItemGuaranty> TContractItemGuaranties { get; set; }
        public virtual DbSet<TContractTermOfPayment> TContractTermOfPayments { get; set; }
        public virtual DbSet<TVPIS> TVPISs { get; set; }
        public virtual DbSet<TVendorTransmittal> TVendorTransmittals { get; set; }
        public virtual DbSet<TVendorTransmittalDocument> TVendorTransmittalDocuments { get; set; }
        /// <summary>
        /// Approval rows point at their record only through EntityID plus EntityType, so a query
        /// must filter on both or it mixes steps of different records.
        /// </summary>
        public virtual DbSet<TApprovalFlow> TApprovalFlows { get; set; }
        public virtual DbSet<TPurposeOfIssue> TPurposeOfIssues { get; set; }
        public virtual DbSet<t000Units> t000Units { get; set; }
        /// <summary>
        /// VMRPVendors and VMRPItems are views over the procurement tables.
        /// </summary>
        public virtual DbSet<VMRPVendor> VMRPVendors { get; set; }
        public virtual DbSet<VMRPItem> VMRPItems { get; set; }
    }
}
