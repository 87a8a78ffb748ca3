/*
 * Entity Framework 6 context for the check tables and the user and role tables they reference;
 * IdcManager reads checks and distributions through the sets below.
 */
namespace Cyrovio.Idc.DataAccessLayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class ROSEDBIdcEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named ROSEDBIdcEntities from the application config file.
        /// </summary>
        public ROSEDBIdcEntities()
            : base("name=ROSEDBIdcEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing stops EF from building the model by code-first convention, so the mapping
            // must come from the model named in the connection string.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<TIDC> TIDCs { get; set; }
        public virtual DbSet<TIDCDistribution> TIDCDistributions { get; set; }
        public virtual DbSet<t100SecurityUsers> t100SecurityUsers { get; set; }
        public virtual DbSet<t100SecutityUserType> t100SecutityUserType { get; set; }
    }
}
