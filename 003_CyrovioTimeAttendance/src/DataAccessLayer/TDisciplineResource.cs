/*
 * Holds one discipline resource row: the discipline ID, an optional date range and amount, and a
 * reference to a t100SecutityUserType.
 */
using System;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class TDisciplineResource : Cyrovio.Common.DataAccessLayer.IEntity
    {

        /// <summary>
        /// Reads return the current time, and writes are ignored.
        /// </summary>
        public System.DateTime CreationDate
        {
            get { return System.DateTime.Now; }
            set { }
        }
        public int ID { get; set; }
        public int DisciplineID { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public Nullable<decimal> AvailableResources { get; set; }
    
        public virtual t100SecutityUserType t100SecutityUserType { get; set; }
    }
}
