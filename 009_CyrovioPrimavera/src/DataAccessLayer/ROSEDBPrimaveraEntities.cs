/*
 * EF6 context over the Primavera document table and the project view; PrimaveraManager and
 * PrimaveraDocument query it.
 */
namespace Cyrovio.Primavera.DataAccessLayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class ROSEDBPrimaveraEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named ROSEDBPrimaveraEntities from the application config file.
        /// </summary>
        public ROSEDBPrimaveraEntities()
            : base("name=ROSEDBPrimaveraEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Blocks code-first model building, so the mapping has to come from the model named in
            // the connection string.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<TPrimaveraDocument> TPrimaveraDocuments { get; set; }
        public virtual DbSet<VPrimaveraProject> VPrimaveraProjects { get; set; }
    }
}
