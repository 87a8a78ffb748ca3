/*
 * Entity Framework context for the attached-file table. It opens the connection string named
 * ROSEDBFileEntities and exposes the rows as one DbSet.
 */
namespace Cyrovio.AttachFile.DataAccessLayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class ROSEDBFileEntities : DbContext
    {
        public ROSEDBFileEntities()
            : base("name=ROSEDBFileEntities")
        {
        }
    
        /// <summary>
        /// Throwing here stops Entity Framework from building the model from the classes by
        /// convention. The mapping must come from the named connection's model instead.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<TAttachedFile> TAttachedFiles { get; set; }
    }
}
