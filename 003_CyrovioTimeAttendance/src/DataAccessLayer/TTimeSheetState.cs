/*
 * Records one status entry for a timesheet: the status byte, the creating user and time, and an
 * optional description, linked back through TimeSheetID.
 */
using System;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class TTimeSheetState : Cyrovio.Common.DataAccessLayer.IEntity
    {
        public int ID { get; set; }
        public int TimeSheetID { get; set; }
        public byte Status { get; set; }
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public string Description { get; set; }

        public virtual TTimeSheet TTimeSheet { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
    }
}
