namespace Cyrovio.Common.BusinessLayer
{
    /// <summary>
    /// Where a domain entity stands against its stored row. Added and Delete are other names the
    /// code gives to New and Deleted.
    /// </summary>
    public enum States
    {
        New,
        Unchanged,
        Modified,
        Deleted,
        Added = New,
        Delete = Deleted,
        Draft
    }

    /// <summary>
    /// Timesheet event kinds as the reports group them; each value equals the same-named
    /// Enums.EventType member, and the work entries are the values up to Task.
    /// </summary>
    public enum EventTypes
    {
        Activity = 1,
        Task = 2,
        HourlyRecruitment = 4,
        Overtime = 5
    }

    /// <summary>
    /// Stages of a vendor flow's approval; the same numbers as Enums.VendorFlowState(s).
    /// </summary>
    public enum ApprovalState
    {
        ANQInquery = 20,
        TeamLeader = 21,
        ANQAssessement = 22,
        ANQAssessement2 = 23,
        PMOApproval = 24,
        PMOApproval2 = 25,
        PMDApproval3 = 26,
        ANQPreview = 27,
        PMOFinalApproval = 28
    }

    /// <summary>
    /// Project positions that act on a vendor flow.
    /// </summary>
    public enum ActionRoles
    {
        PROJ_ProcurementManager = 44,
        PROJ_PMODirector = 45,
        PROJ_ProjectManager = 46,
        PROJ_ProjectDirector = 47
    }
}
