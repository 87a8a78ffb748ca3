/*
 * Holds one timesheet entry: its time span, type and status bytes, and optional activity, task,
 * project, location and company links. It also records who created and last changed the entry. The
 * constructor starts TTimeSheetStates empty, so states can be added to a new entry at once.
 */
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class TTimeSheet : Cyrovio.Common.DataAccessLayer.IEntity
    {
        public TTimeSheet()
        {
            this.TTimeSheetStates = new HashSet<TTimeSheetState>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.DateTime EndDate { get; set; }
        public byte EventType { get; set; }
        public Nullable<int> ActivityID { get; set; }
        public Nullable<int> TaskID { get; set; }
        public byte CurrentStatus { get; set; }
        public Nullable<System.Guid> ProjectID { get; set; }
        public int OrganizationRoleID { get; set; }
        public Nullable<bool> IsAllDay { get; set; }
        public string Description { get; set; }
        public Nullable<byte> DailyVacationType { get; set; }
        public Nullable<byte> TransportType { get; set; }
        public Nullable<int> LocationID { get; set; }
        public Nullable<int> CompanyID { get; set; }
        public int CreationUserID { get; set; }
        /// <summary>
        /// Unlike TActivity, this CreationDate is a stored property, so an assigned value is kept.
        /// </summary>
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
        public int FiscalYearID { get; set; }

        public virtual TActivity TActivity { get; set; }
        public virtual ICollection<TTimeSheetState> TTimeSheetStates { get; set; }
        public virtual TFiscalYear TFiscalYear { get; set; }
        /// <summary>
        /// There are two separate references to t100SecurityUsers, and t100SecurityUsers in turn
        /// keeps two timesheet collections, TTimeSheets and TTimeSheets1.
        /// </summary>
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers1 { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType { get; set; }
    }
}
