/*
 * Entity Framework context for the timesheet database. The connection string is looked up under
 * the name ROSEDBTimeSheetEntities in the application configuration, and each DbSet exposes one
 * table or view. OnModelCreating throws UnintentionalCodeFirstException, so the model must come
 * from mapping metadata rather than code-first conventions, and any new entity class needs a
 * matching entry there.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class ROSEDBTimeSheetEntities : DbContext
    {
        public ROSEDBTimeSheetEntities()
            : base("name=ROSEDBTimeSheetEntities")
        {

        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<TSectionActivity> TSectionActivities { get; set; }
        public virtual DbSet<TActivity> TActivities { get; set; }
        public virtual DbSet<TTimeSheet> TTimeSheets { get; set; }
        public virtual DbSet<TTimeSheetState> TTimeSheetStates { get; set; }
        public virtual DbSet<TFiscalYear> TFiscalYears { get; set; }
        public virtual DbSet<t100SecurityUsers> t100SecurityUsers { get; set; }
        public virtual DbSet<VTimesheet> VTimesheets { get; set; }
        public virtual DbSet<t100SecutityUserType> t100SecutityUserType { get; set; }
        public virtual DbSet<VActualPlannedTimeReport> VActualPlannedTimeReports { get; set; }
        public virtual DbSet<v007GetAllTimeSheets> v007GetAllTimeSheets { get; set; }
        public virtual DbSet<TDisciplineResource> TDisciplineResources { get; set; }
    }
}
