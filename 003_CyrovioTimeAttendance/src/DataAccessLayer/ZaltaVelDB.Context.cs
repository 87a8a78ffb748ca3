/*
 * Separate Entity Framework context, configured by the ZaltaVelEntities connection string, that
 * exposes only VPersonnelInOut rows. Like the timesheet context, it refuses code-first model
 * building.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class ZaltaVelEntities : DbContext
    {
        public ZaltaVelEntities()
            : base("name=ZaltaVelEntities")
        {

        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<VPersonnelInOut> VPersonnelInOuts { get; set; }
    }
}
