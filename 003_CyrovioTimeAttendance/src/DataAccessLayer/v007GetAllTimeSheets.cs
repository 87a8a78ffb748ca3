/*
 * Carries one flattened timesheet row: task times, activity, detail and task text, department,
 * section, location, status, estimation type, company and user names. Its IDs are long, unlike the
 * int IDs on TTimeSheet and TActivity, so assigning them to those properties needs an explicit
 * cast.
 */
using System;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class v007GetAllTimeSheets
    {
        public long TimeSheetID { get; set; }
        public System.DateTime StartTask { get; set; }
        public System.DateTime EndTask { get; set; }
        public long ActivityID { get; set; }
        public string Activity { get; set; }
        public string ActivityCode { get; set; }
        public string Detail { get; set; }
        public Nullable<long> DetailID { get; set; }
        public string DocNo { get; set; }
        public string TaskSubject { get; set; }
        public Nullable<long> TaskID { get; set; }
        public string Type { get; set; }
        public int TypeID { get; set; }
        public System.DateTime DateIn { get; set; }
        public int UserID { get; set; }
        /// <summary>
        /// DateUpDate is non-nullable here, while the same-named property on t100SecutityUserType
        /// is nullable.
        /// </summary>
        public System.DateTime DateUpDate { get; set; }
        public Nullable<System.Guid> ProjectID { get; set; }
        public string Project { get; set; }
        public string Department { get; set; }
        public Nullable<int> DepartmentID { get; set; }
        public Nullable<int> SectionID { get; set; }
        public string Section { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// LocationID is a required int here but nullable on TTimeSheet.
        /// </summary>
        public int LocationID { get; set; }
        public string Location { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserDisplayName { get; set; }
        public string Status { get; set; }
        public Nullable<int> StatusID { get; set; }
        public Nullable<int> EstimationTypeID { get; set; }
        public string EstimationType { get; set; }
        /// <summary>
        /// IsTender and IsFeasibility are nullable, unlike the non-nullable IsForTender and
        /// IsForFeasibility flags on TActivity.
        /// </summary>
        public Nullable<bool> IsTender { get; set; }
        public Nullable<bool> IsFeasibility { get; set; }
        public Nullable<int> CompanyID { get; set; }
        public string Company { get; set; }
        public string PersonelCode { get; set; }
    }
}
