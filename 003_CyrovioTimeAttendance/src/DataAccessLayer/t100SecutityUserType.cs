/*
 * Holds one user type: its name, code, optional project, dates and Disable flag. It also holds the
 * section activities, timesheets and discipline resources that refer to it.
 */
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class t100SecutityUserType
    {
        /// <summary>
        /// Every collection starts empty, including the self-referencing t100SecutityUserType1.
        /// </summary>
        public t100SecutityUserType()
        {
            this.t100SecutityUserType1 = new HashSet<t100SecutityUserType>();
            this.TSectionActivities = new HashSet<TSectionActivity>();
            this.TTimeSheets = new HashSet<TTimeSheet>();
            this.TDisciplineResources = new HashSet<TDisciplineResource>();
        }
    
        public int UserTypeID { get; set; }
        public Nullable<int> Parent { get; set; }
        public string UserTypeName { get; set; }
        public int TypeID { get; set; }
        public System.DateTime DateIn { get; set; }
        public Nullable<System.DateTime> DateUpDate { get; set; }
        public bool Disable { get; set; }
        public Nullable<System.Guid> ProjectID { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// t100SecutityUserType1 and t100SecutityUserType2 both refer back to this same class,
        /// alongside the nullable Parent column.
        /// </summary>
        public virtual ICollection<t100SecutityUserType> t100SecutityUserType1 { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType2 { get; set; }
        public virtual ICollection<TSectionActivity> TSectionActivities { get; set; }
        public virtual ICollection<TTimeSheet> TTimeSheets { get; set; }
        public virtual ICollection<TDisciplineResource> TDisciplineResources { get; set; }
    }
}
