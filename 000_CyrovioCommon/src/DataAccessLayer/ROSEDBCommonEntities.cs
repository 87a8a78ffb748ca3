/*
 * Entity Framework context over the common database: users, organisation roles and positions,
 * projects, customers and a read-only project list. Its model comes from the mapping metadata
 * named in the connection string, not from these classes.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class ROSEDBCommonEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named ROSEDBCommonEntities from the application config file.
        /// </summary>
        public ROSEDBCommonEntities()
            : base("name=ROSEDBCommonEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entity Framework calls this only when it builds a code-first model. Throwing stops
            // the context from running on a model inferred from the classes instead of the mapped
            // one.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<t100SecurityUsers> t100SecurityUsers { get; set; }
        public virtual DbSet<t100SecutityUserType> t100SecutityUserType { get; set; }
        public virtual DbSet<t400ProjectsWBSManagement> t400ProjectsWBSManagement { get; set; }
        public virtual DbSet<TProjectCustomer> TProjectCustomers { get; set; }
        public virtual DbSet<TCustomer> TCustomers { get; set; }
        public virtual DbSet<TCustomerType> TCustomerTypes { get; set; }
        public virtual DbSet<TPosition> TPositions { get; set; }
        public virtual DbSet<TOrganizationPosition> TOrganizationPositions { get; set; }
        public virtual DbSet<TProjectPosition> TProjectPositions { get; set; }
        public virtual DbSet<VPrimaveraProject> VPrimaveraProjects { get; set; }
    }
}
