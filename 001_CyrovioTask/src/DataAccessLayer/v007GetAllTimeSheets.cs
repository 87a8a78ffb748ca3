/*
 * Maps one row of the time sheet view and satisfies IEntity by aliasing CreationDate to DateIn and
 * ID to TimeSheetID, so each pair always holds the same value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;
using Cyrovio.Common.DataAccessLayer;

namespace Cyrovio.Task.DataAccessLayer
{
public class v007GetAllTimeSheets: IEntity
{
    public DateTime CreationDate { get { return DateIn; } set { DateIn = value; } }
    /// <summary>
    /// Reading narrows the long key to int: with unchecked arithmetic an ID above int.MaxValue
    /// wraps, while a checked build throws; writing widens without loss.
    /// </summary>
    public int ID { get { return (int)TimeSheetID; } set { TimeSheetID = value; } }

    public long TimeSheetID { get; set; }

    /// <summary>
    /// The report filter needs StartTask and EndTask both inside the requested window, and
    /// TimeSheet.Duration subtracts them.
    /// </summary>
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

    /// <summary>
    /// DateIn orders report results newest first.
    /// </summary>
    public System.DateTime DateIn { get; set; }

    public int UserID { get; set; }

    public System.DateTime DateUpDate { get; set; }

    /// <summary>
    /// Rows with a null ProjectID appear only in reports run without a project filter, since
    /// comparison with a given ID does not match null.
    /// </summary>
    public Nullable<System.Guid> ProjectID { get; set; }

    public string Project { get; set; }

    public string Department { get; set; }

    public Nullable<int> DepartmentID { get; set; }

    public Nullable<int> SectionID { get; set; }

    public string Section { get; set; }

    public string Description { get; set; }

    public int LocationID { get; set; }
        
    public string Location { get; set; }
        
    public string FirstName { get; set; }
        
    public string LastName { get; set; }
        
    public string UserDisplayName { get; set; }
        
    public string Status { get; set; }

    public Nullable<int> StatusID { get; set; }

    public Nullable<int> EstimationTypeID { get; set; }

    public string EstimationType { get; set; }

    public Nullable<bool> IsTender { get; set; }

        public Nullable<bool> IsFeasibility { get; set; }

        public Nullable<int> CompanyID { get; set; }

        public string Company { get; set; }

        public string PersonelCode { get; set; }
    }
}
