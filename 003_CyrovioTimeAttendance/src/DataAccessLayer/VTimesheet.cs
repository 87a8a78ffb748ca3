/*
 * Flattens a timesheet into one row. It carries the TTimeSheet columns except LocationID,
 * CompanyID and FiscalYearID. It adds text columns for project, subject, revision, detail
 * activity, activity, department and user type name, plus the names of the owning and modifying
 * users. Unlike TActivity, it keeps a stored CreationDate.
 */
using System;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class VTimesheet : Cyrovio.Common.DataAccessLayer.IEntity
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.DateTime EndDate { get; set; }
        /// <summary>
        /// EventType and CurrentStatus stay raw bytes here; no enum cast is applied, unlike
        /// Activity.ActivityType.
        /// </summary>
        public byte EventType { get; set; }
        public Nullable<int> ActivityID { get; set; }
        public Nullable<int> TaskID { get; set; }
        public byte CurrentStatus { get; set; }
        /// <summary>
        /// ProjectID is a nullable Guid, while the other link columns are ints.
        /// </summary>
        public Nullable<System.Guid> ProjectID { get; set; }
        public int OrganizationRoleID { get; set; }
        public Nullable<bool> IsAllDay { get; set; }
        public string Description { get; set; }
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
        public Nullable<byte> DailyVacationType { get; set; }
        public Nullable<byte> TransportType { get; set; }
        public string ProjectName { get; set; }
        public string Subject { get; set; }
        public string Revision { get; set; }
        public string DetailActivity { get; set; }
        public string UserTypeName { get; set; }
        public string PersonelCode { get; set; }
        public string OwnerLastName { get; set; }
        public string OwnerFirstName { get; set; }
        public string OwnerPersianLastName { get; set; }
        public string OwnerPersianFirstName { get; set; }
        public string ModifiedLastName { get; set; }
        public string ModifiedFirstName { get; set; }
        public string ModifiedPersianLastName { get; set; }
        public string ModifiedPersianFirstName { get; set; }
        public string Department { get; set; }
        public string Activity { get; set; }
    }
}
