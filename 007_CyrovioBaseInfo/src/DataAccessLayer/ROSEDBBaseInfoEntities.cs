/*
 * Entity Framework context for the base-information database. It provides sets for PCT levels,
 * their conditions, purposes of issue, and the customer and document-category views.
 */
namespace Cyrovio.BaseInfo.DataAccessLayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class ROSEDBBaseInfoEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named ROSEDBBaseInfoEntities from the application config file.
        /// </summary>
        public ROSEDBBaseInfoEntities()
            : base("name=ROSEDBBaseInfoEntities")
        {
        }

        /// <summary>
        /// Throwing here stops Entity Framework from building the model from these classes by
        /// convention, so the model must come from the mapping named in the connection string.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<TPCTLevel> TPCTLevels { get; set; }
        public virtual DbSet<TPCTCondition> TPCTConditions { get; set; }
        public virtual DbSet<TPurposeOfIssue> TPurposeOfIssues { get; set; }
        public virtual DbSet<VProjectCustomer> VProjectCustomers { get; set; }
        public virtual DbSet<VDocumentCategory> VDocumentCategories { get; set; }
    }
}
