/*
 * Holds one user account: login fields, plain and Persian name fields, contact details, a stored
 * picture and account flags. It also links to the timesheets and timesheet states tied to the
 * user. The constructor starts all three collections empty.
 */
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class t100SecurityUsers
    {
        public t100SecurityUsers()
        {
            this.TTimeSheets = new HashSet<TTimeSheet>();
            this.TTimeSheets1 = new HashSet<TTimeSheet>();
            this.TTimeSheetStates = new HashSet<TTimeSheetState>();
        }
    
        /// <summary>
        /// UserID takes the place of an ID property, and this class does not implement IEntity.
        /// </summary>
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PersonelCode { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PersianLastName { get; set; }
        public string PersianFirstName { get; set; }
        public Nullable<bool> IsMan { get; set; }
        public Nullable<int> SexID { get; set; }
        public string Phone { get; set; }
        public string CellPhone { get; set; }
        public string ExtensionNo { get; set; }
        public Nullable<System.DateTime> StartJob { get; set; }
        public string CompanyEmail { get; set; }
        public string PersonalEmail { get; set; }
        public string Address { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Pic holds the raw image bytes. PicSize is a separate column and is not derived from
        /// Pic.Length.
        /// </summary>
        public byte[] Pic { get; set; }
        public string PicName { get; set; }
        public Nullable<int> PicSize { get; set; }
        public string PicContentType { get; set; }
        public bool Enable { get; set; }
        public string HisUserName { get; set; }
        public string HisPassword { get; set; }
        public Nullable<bool> IsChangedUserPassword { get; set; }
        public bool NoMandateTimesheet { get; set; }
    
        /// <summary>
        /// There are two timesheet collections here, and TTimeSheet likewise holds two references
        /// to this class.
        /// </summary>
        public virtual ICollection<TTimeSheet> TTimeSheets { get; set; }
        public virtual ICollection<TTimeSheet> TTimeSheets1 { get; set; }
        public virtual ICollection<TTimeSheetState> TTimeSheetStates { get; set; }
    }
}
