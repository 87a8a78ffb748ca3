namespace Cyrovio.Common.BusinessLayer.Enums
{
    // Every value is stored or sent as a byte somewhere, so all stay within 0 to 255.

    /// <summary>
    /// The kind of record an approval step or an attached file belongs to; several names stand
    /// for one value where the code names one kind several ways.
    /// </summary>
    public enum EntityType
    {
        MRP = 1,
        MRPDocument = 2,
        MRPVendorFlow = 3,
        MRPVendorflow = MRPVendorFlow,
        TMRPVendorFlow = MRPVendorFlow,
        PROCURMRPVendorFlow = MRPVendorFlow,
        Task = 4,
        PlannedTask = Task,
        TaskApproval = 5,
        Document = 6,
        Contract = 7,
        VDR = 8,
        Vendor_Transmittal_Document = VDR,
        VendorTransmittalDoc = 9,
        IDC = 10,
        VendorAndOutsiderReply = IDC,
        OutsiderCorrespondence = 11
    }

    public enum TaskType
    {
        Document = 1,
        PlannedTask = 2,
        RoleTask = 3,
        GenericTask = 4
    }

    /// <summary>
    /// Task types of tasks that carry documents: those are saved as planned tasks.
    /// </summary>
    public enum TaskTypes
    {
        Document = 2
    }

    public enum TaskState
    {
        Deleted = 255
    }

    public enum PlannedTaskStatus
    {
        Created = 0,
        Assigned = 1,
        AssignedToExpert = 2,
        Rejected_PSL = 3,
        AssignedToHeadQA = 4,
        Rejected_HeadQA = 5,
        AssignedToPM = 6,
        Rejected_PM = 7,
        AssignedToEM = 8,
        Rejected_EM = 9,
        AssignedToComment = 10,
        Rejected_HQA = 11,
        Submitted = 12,
        Report = 13
    }

    public enum Priority
    {
        Low = 1,
        Mediume = 2,
        High = 3
    }

    /// <summary>
    /// A new request is sent unconfirmed, and that is what the approver's inbox lists.
    /// </summary>
    public enum TimesheetStatus
    {
        Sent = 1,
        Unconfirmed = Sent,
        EXR_SUBMIT = Sent,
        NotConfirmed = 2,
        Document = 3,
        Approved = 4,
        Editing = 5,
        Rejected = 6,
        OwnerDetectCCOReject = 7,
        Confirmed = 8,
        Closed = 9,
        PRJ_Reject = 10,
        PRJ_PsSubmit = 11,
        ACS_Submit = 12,
        DEP_Submit = 13,
        DieCreated = 14
    }

    /// <summary>
    /// Up to Task the entries are timesheet work; above it they are requests.
    /// </summary>
    public enum EventType
    {
        Activity = 1,
        Task = 2,
        DailyVacation = 3,
        HourlyRecruitment = 4,
        Overtime = 5,
        Mission = 6,
        Ez_mission = 7,
        Session_Exeption = 8
    }

    public enum DailyVacationType
    {
        Entitled = 1,
        Sick = 2,
        Unpaid = 3
    }

    public enum TransportType
    {
        Personal = 1,
        Company = 2,
        Public = 3
    }

    public enum VendorFlowStatus
    {
        Accepted = 1,
        Declined = 2
    }

    /// <summary>
    /// Stage of a vendor flow (TMRPVendorFlow.CurrentState); one number space with
    /// VendorFlowStates and ApprovalState.
    /// </summary>
    public enum VendorFlowState
    {
        Offer = 9,
        AdminOffer = 10,
        Expert = 11,
        VendorsOffersQualified = 12
    }

    public enum VendorFlowStates
    {
        None = 0,
        NeedExportExpertReview = 1,
        NeedImportExpertReview = 2,
        CheckedAdminExportDocument = 3,
        ExpertReject = 4,
        RejectOrAcceptByCompetitor = 5,
        ExpertApproved = 6,
        UserReject = 7,
        UserApproved = 8
    }

    public enum CorrespondenceType
    {
        Letter = 1,
        Email = 2,
        Fax = 3
    }

    public enum StatusType
    {
        Open = 1,
        Closed = 2
    }

    public enum MeasureType
    {
        Count = 1,
        Weight = 2,
        Length = 3,
        Volume = 4
    }

    public enum PageType
    {
        A0 = 0,
        A1 = 1,
        A2 = 2,
        A3 = 3,
        A4 = 4
    }

    public enum TransmittalType
    {
        Issue = 1,
        Approval = 2,
        SupplierIssue = 3,
        SupplierApproval = 4
    }

    public enum VendorTransmittalType
    {
        Issue = 1,
        Approval = 2
    }

    public enum CustomerType
    {
        Client = 1,
        Subcontractor = 2
    }

    public enum PurposeOfIssueType
    {
        Issue = 1,
        Approval = 2
    }

    public enum ConditionFeild
    {
        Comment = 1,
        Revision = 2,
        DocType = 3
    }

    public enum ConditionOprand
    {
        Equal = 1,
        NotEqual = 2
    }

    public enum IDCStatus
    {
        Initiated = 1,
        Finshed = 2,
        ReplyCompleted = 3
    }

    /// <summary>
    /// Zero means no response was given; 2 is the default.
    /// </summary>
    public enum IDCResponseStatus
    {
        Approved = 1,
        NoComment = 2,
        Commented = 3
    }

    /// <summary>
    /// Position ids (TPosition) of the organisation and of projects.
    /// </summary>
    public enum Position
    {
        Expert = 4,
        Coordinator = 21,
        ProjectManager = 22,
        DeputyProjectManager = 23,
        SectionHead = 24,
        DisciplineHead = 25,
        RoleHead = 26,
        PSL = 27,
        OrgSupport = 28,
        ULManager = 29,
        Secretary = 30,
        MiddleManager = 31,
        OperationManager = 32,
        Boss = 33
    }

    /// <summary>
    /// Organisation roles (t100SecutityUserType ids).
    /// </summary>
    public enum Organization
    {
        AchievementSupport = 101,
        FMO = 102,
        FIGHTResearchDevelopment = 103
    }

    /// <summary>
    /// Project positions that receive a planned task at each step.
    /// </summary>
    public enum DefaultWorkFlowUserRole
    {
        Comment = 6,
        TaskBank = 7,
        UnitLeader = 8,
        HQA = 13,
        Comment_EMApproval = 20
    }

    /// <summary>
    /// Project positions in the review of vendor documents.
    /// </summary>
    public enum EUserRole
    {
        DMM = 40,
        QC = 41,
        Clerk = 42,
        PM = 43
    }

    /// <summary>
    /// The user's SexID, so the numbers are those of User.Sex.
    /// </summary>
    public enum Gender
    {
        Male = 3,
        Female = 4
    }

    public enum PaymentType
    {
        Advance = 1,
        Progress = 2,
        Delivery = 3,
        Retention = 4
    }

    public enum DurationUnit
    {
        None = 0,
        Day = 1,
        Week = 2,
        Month = 3,
        Year = 4
    }

    public enum TermsOfEffectivness
    {
        None = 0,
        Signing = 1,
        AdvancePayment = 2,
        LCOpening = 3
    }
}
