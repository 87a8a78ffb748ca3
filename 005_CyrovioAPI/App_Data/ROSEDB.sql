-- The program's database (ROSEDB.db): its tables, views and the rows it needs before anyone signs in.
-- start.sh makes App_Data/ROSEDB.db from this script when the file is missing.

-- Guid links (ProjectID, CustomerID) are no associations of the EF model, so EF does not order
-- their inserts: those foreign keys are checked when the transaction commits.
-- Common (000): users, organisation roles, projects, customers, positions
CREATE TABLE t100SecurityUsers (
  UserID INTEGER PRIMARY KEY,
  UserName nvarchar,
  Password nvarchar,
  PersonelCode nvarchar,
  LastName nvarchar,
  FirstName nvarchar,
  PersianLastName nvarchar,
  PersianFirstName nvarchar,
  IsMan bit,
  SexID int,
  Phone nvarchar,
  CellPhone nvarchar,
  ExtensionNo nvarchar,
  StartJob datetime,
  CompanyEmail nvarchar,
  PersonalEmail nvarchar,
  Address nvarchar,
  Image nvarchar,
  Pic blob,
  PicName nvarchar,
  PicSize int,
  PicContentType nvarchar,
  Enable bit NOT NULL,
  HisUserName nvarchar,
  HisPassword nvarchar,
  IsChangedUserPassword bit,
  NoMandateTimesheet bit NOT NULL
);
CREATE TABLE t100SecutityUserType (
  UserTypeID INTEGER PRIMARY KEY,
  Parent int,
  UserTypeName nvarchar,
  TypeID int NOT NULL,
  DateIn datetime NOT NULL,
  DateUpDate datetime,
  Disable bit NOT NULL,
  ProjectID uniqueidentifier,
  Code nvarchar,
  FOREIGN KEY (Parent) REFERENCES t100SecutityUserType (UserTypeID)
);
CREATE TABLE t400ProjectsWBSManagement (
  ID INTEGER PRIMARY KEY,
  ProjectID uniqueidentifier NOT NULL,
  ProjectName nvarchar,
  IsActive bit NOT NULL,
  IsTender bit NOT NULL,
  IsFeasibility bit NOT NULL,
  InPMISSystem bit NOT NULL,
  TransmittalName nvarchar,
  RevisionPrefix nvarchar,
  DataCenterPath nvarchar,
  SenederLogo nvarchar,
  RecieverLogo nvarchar,
  ReportProjectTitle nvarchar,
  ReportContractNo nvarchar,
  ProjectP3ID int,
  CreationDate datetime NOT NULL,
  UNIQUE (ProjectID)
);
CREATE TABLE TProjectCustomer (
  ID INTEGER PRIMARY KEY,
  ProjectID uniqueidentifier NOT NULL,
  CustomerID uniqueidentifier NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (ProjectID) REFERENCES t400ProjectsWBSManagement (ProjectID) ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED,
  FOREIGN KEY (CustomerID) REFERENCES TCustomer (CustomerID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE TCustomer (
  ID INTEGER PRIMARY KEY,
  CustomerID uniqueidentifier NOT NULL,
  Name nvarchar,
  ContactName nvarchar,
  Address nvarchar,
  Tel nvarchar,
  Fax nvarchar,
  CustomerTypeID uniqueidentifier NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (CustomerTypeID) REFERENCES TCustomerType (ID),
  UNIQUE (CustomerID)
);
CREATE TABLE TCustomerType (
  ID uniqueidentifier NOT NULL,
  Title nvarchar,
  Type tinyint NOT NULL,
  PRIMARY KEY (ID)
);
CREATE TABLE TPosition (
  ID int NOT NULL,
  Position nvarchar,
  ParentID int,
  IsProjectized bit NOT NULL,
  PRIMARY KEY (ID)
);
CREATE TABLE TOrganizationPosition (
  ID INTEGER PRIMARY KEY,
  UserID int NOT NULL,
  PositionID int NOT NULL,
  OrganizationRoleID int NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (UserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (PositionID) REFERENCES TPosition (ID),
  FOREIGN KEY (OrganizationRoleID) REFERENCES t100SecutityUserType (UserTypeID)
);
CREATE TABLE TProjectPosition (
  ID INTEGER PRIMARY KEY,
  ProjectID uniqueidentifier NOT NULL,
  UserID int NOT NULL,
  PositionID int NOT NULL,
  DisciplineID int,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (UserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (PositionID) REFERENCES TPosition (ID),
  FOREIGN KEY (DisciplineID) REFERENCES t100SecutityUserType (UserTypeID),
  FOREIGN KEY (ProjectID) REFERENCES t400ProjectsWBSManagement (ProjectID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE VPrimaveraProject (
  ID int NOT NULL,
  Title nvarchar,
  PRIMARY KEY (ID)
);
CREATE VIEW VProjectCustomer AS
SELECT c.CustomerID, c.Name, pc.ProjectID, ct.Type AS CustomerType, c.ContactName
FROM TProjectCustomer pc
JOIN TCustomer c      ON c.CustomerID = pc.CustomerID
JOIN TCustomerType ct ON ct.ID = c.CustomerTypeID;

-- PCT levels (007): completion percentages by purpose of issue, with their conditions
CREATE TABLE TPCTLevel (
  ID INTEGER PRIMARY KEY,
  ProjectID uniqueidentifier NOT NULL,
  CustomerID uniqueidentifier NOT NULL,
  Class nvarchar,
  PurposeOfIssueID int NOT NULL,
  PCT float NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (PurposeOfIssueID) REFERENCES TPurposeOfIssue (ID)
);
CREATE TABLE TPCTCondition (
  ID INTEGER PRIMARY KEY,
  Feild tinyint NOT NULL,
  Value nvarchar,
  PCTLevelID int NOT NULL,
  ConditionOprand tinyint NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (PCTLevelID) REFERENCES TPCTLevel (ID) ON DELETE CASCADE
);
CREATE TABLE TPurposeOfIssue (
  ID INTEGER PRIMARY KEY,
  Title nvarchar,
  Description nvarchar,
  Type tinyint NOT NULL
);

-- Primavera (P6) rows, from outside this program: the documents of each P6 project with their
-- schedule activities (VTaskDocument), and the document-activity links (TASKDOC).
CREATE TABLE VTaskDocument (
  Id int NOT NULL,
  ProjId int,
  ProjectID uniqueidentifier NOT NULL,
  DocShortName nvarchar,
  DocTitle nvarchar,
  DisciplineType nvarchar,
  DisciplineShort nvarchar,
  DisciplineName nvarchar,
  DisciplineId int NOT NULL,
  doc_catg_id int,
  doc_catg_name nvarchar,
  wbs_id int NOT NULL,
  Start datetime,
  Finish datetime,
  task_id int NOT NULL,
  PlanManHour decimal,
  PRIMARY KEY (Id, task_id)
);
CREATE TABLE TASKDOC (
  ProjectID uniqueidentifier NOT NULL,
  proj_id int NOT NULL,
  doc_id int NOT NULL,
  doc_short_name nvarchar NOT NULL,
  doc_catg_name nvarchar,
  wbs_id int NOT NULL,
  task_id int NOT NULL,
  dueDate datetime NOT NULL,
  actv_code_name nvarchar,
  PRIMARY KEY (ProjectID, doc_id, task_id)
);
CREATE VIEW VDocumentCategory AS
SELECT DISTINCT doc_catg_id AS ID, doc_catg_name AS Title FROM VTaskDocument WHERE doc_catg_id IS NOT NULL;

-- Primavera document weights (009): one row per P6 document (its number and name come with the
-- row from P6); Weight, SubcontractorWeight and Class are kept by this program.
CREATE TABLE TPrimaveraDocument (
  ID INTEGER PRIMARY KEY,
  ProjectID int,
  DocumentNo nvarchar,
  DocumentName nvarchar,
  Weight float,
  SubcontractorWeight float,
  Class nvarchar,
  CreationDate datetime NOT NULL,
  UNIQUE (ProjectID, DocumentNo)
);
CREATE VIEW VWbsDocument AS
SELECT a.ProjectID, a.proj_id, d.DocumentNo AS doc_short_name, d.DocumentName AS doc_name, a.doc_id, a.wbs_id,
       a.doc_catg_name, a.dueDate, a.task_id, a.actv_code_name, d.Weight, d.SubcontractorWeight, d.Class
FROM TASKDOC a
JOIN TPrimaveraDocument d ON d.ProjectID = a.proj_id AND d.DocumentNo = a.doc_short_name;

-- Tasks and transmittals (001)
CREATE TABLE TTask (
  ID INTEGER PRIMARY KEY,
  TaskType tinyint NOT NULL,
  Subject nvarchar,
  Revision nvarchar,
  Description nvarchar,
  DocumentTitle nvarchar,
  TaskStatus tinyint,
  ParentID int,
  StartDate datetime,
  DueDate datetime,
  Priority int,
  ActualStart datetime,
  ActualFinish datetime,
  ProgressPercent int NOT NULL,
  ProjectID uniqueidentifier,
  DisciplineID int,
  DisciplineName nvarchar,
  EstimateManHour decimal,
  FileDirection nvarchar,
  UserAssignedID int,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (UserAssignedID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (ParentID) REFERENCES TTask (ID)
);
CREATE TABLE TTaskApproval (
  ID INTEGER PRIMARY KEY,
  TaskID int NOT NULL,
  FlowState tinyint NOT NULL,
  FileDirection nvarchar,
  Comment nvarchar,
  ExpertUserID int,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (TaskID) REFERENCES TTask (ID) ON DELETE CASCADE,
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (ExpertUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TTransmittalDocument (
  ID INTEGER PRIMARY KEY,
  TransmittalID int NOT NULL,
  DocumnetNo nvarchar,
  DocumentTitle nvarchar,
  Revision nvarchar,
  ProjectID uniqueidentifier NOT NULL,
  DisciplineID int NOT NULL,
  DisciplineName nvarchar,
  PurposeOfIssueID int NOT NULL,
  ParentID int,
  TaskID int,
  SheetNo int,
  PageType tinyint,
  Description nvarchar,
  FileDirection nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (PurposeOfIssueID) REFERENCES TPurposeOfIssue (ID),
  FOREIGN KEY (TransmittalID) REFERENCES TTransmittal (ID),
  FOREIGN KEY (ParentID) REFERENCES TTransmittalDocument (ID),
  FOREIGN KEY (TaskID) REFERENCES TTask (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
-- The WBS nodes of each P6 project (P6 PROJWBS), from outside this program.
CREATE TABLE VWBSProject (
  ProjectID uniqueidentifier NOT NULL,
  proj_id int NOT NULL,
  wbs_short_name nvarchar,
  parent_wbs_id int,
  wbs_id int NOT NULL,
  wbs_name nvarchar,
  delete_session_id int,
  PRIMARY KEY (ProjectID, wbs_id)
);
CREATE TABLE TTransmittal (
  ID INTEGER PRIMARY KEY,
  TransmittalNo nvarchar,
  TransmittalDate datetime NOT NULL,
  ProjectID uniqueidentifier NOT NULL,
  CustomerID uniqueidentifier NOT NULL,
  Description nvarchar,
  TransmittalType tinyint NOT NULL,
  CopiedTransmittalID int,
  IsArchived bit,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE VIEW VPCTTransmitalDocument AS
SELECT d.ID, d.TransmittalID, d.DocumnetNo, d.DocumentTitle, d.Revision, d.ProjectID, d.DisciplineID, d.DisciplineName,
       d.PurposeOfIssueID, t.TransmittalNo, t.TransmittalDate, t.TransmittalType, d.CreationDate,
       p.Title AS PurposeOfIssueTitle, t.CustomerID, w.Class, w.doc_catg_name
FROM TTransmittalDocument d
JOIN TTransmittal t    ON t.ID = d.TransmittalID
JOIN TPurposeOfIssue p ON p.ID = d.PurposeOfIssueID
LEFT JOIN (SELECT ProjectID, doc_short_name, MAX(Class) AS Class, MAX(doc_catg_name) AS doc_catg_name
           FROM VWbsDocument GROUP BY ProjectID, doc_short_name) w
       ON w.ProjectID = d.ProjectID AND w.doc_short_name = d.DocumnetNo;

-- Time attendance (003): activities, timesheets and their states, fiscal years, discipline resources
-- (t100SecurityUsers, t100SecutityUserType, t400ProjectsWBSManagement and TTask are created above).
CREATE TABLE TFiscalYear (
  ID int NOT NULL,
  PRIMARY KEY (ID)
);
CREATE TABLE TActivity (
  ID INTEGER PRIMARY KEY,
  Title nvarchar,
  Code nvarchar,
  ParentID int,
  ActivityType tinyint NOT NULL,
  IsMain bit NOT NULL,
  IsProjectize bit NOT NULL,
  NoneProjectize bit NOT NULL,
  IsForFeasibility bit NOT NULL,
  IsForTender bit NOT NULL,
  IsForProcurement bit NOT NULL,
  IsForCunstruction bit NOT NULL,
  Description nvarchar,
  FOREIGN KEY (ParentID) REFERENCES TActivity (ID)
);
CREATE TABLE TSectionActivity (
  ID INTEGER PRIMARY KEY,
  ActivityID int NOT NULL,
  OrganisationRoleID int NOT NULL,
  FOREIGN KEY (ActivityID) REFERENCES TActivity (ID) ON DELETE CASCADE,
  FOREIGN KEY (OrganisationRoleID) REFERENCES t100SecutityUserType (UserTypeID)
);
CREATE TABLE TTimeSheet (
  ID INTEGER PRIMARY KEY,
  Title nvarchar,
  StartDate datetime NOT NULL,
  EndDate datetime NOT NULL,
  EventType tinyint NOT NULL,
  ActivityID int,
  TaskID int,
  CurrentStatus tinyint NOT NULL,
  ProjectID uniqueidentifier,
  OrganizationRoleID int NOT NULL,
  IsAllDay bit,
  Description nvarchar,
  DailyVacationType tinyint,
  TransportType tinyint,
  LocationID int,
  CompanyID int,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FiscalYearID int NOT NULL,
  FOREIGN KEY (ActivityID) REFERENCES TActivity (ID),
  FOREIGN KEY (FiscalYearID) REFERENCES TFiscalYear (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (OrganizationRoleID) REFERENCES t100SecutityUserType (UserTypeID)
);
CREATE TABLE TTimeSheetState (
  ID INTEGER PRIMARY KEY,
  TimeSheetID int NOT NULL,
  Status tinyint NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  Description nvarchar,
  FOREIGN KEY (TimeSheetID) REFERENCES TTimeSheet (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TDisciplineResource (
  ID INTEGER PRIMARY KEY,
  DisciplineID int NOT NULL,
  StartDate datetime,
  EndDate datetime,
  AvailableResources decimal,
  FOREIGN KEY (DisciplineID) REFERENCES t100SecutityUserType (UserTypeID)
);
-- One row per timesheet entry, with the names the lists and reports show; entries without a project stay.
CREATE VIEW VTimesheet AS
SELECT t.ID, t.Title, t.StartDate, t.EndDate, t.EventType, t.ActivityID, t.TaskID, t.CurrentStatus, t.ProjectID,
       t.OrganizationRoleID, t.IsAllDay, t.Description, t.CreationUserID, t.CreationDate, t.LastModifiedDate,
       t.LastModifiedUserID, t.DailyVacationType, t.TransportType,
       pr.ProjectName,
       k.Subject, k.Revision,
       a.Title AS DetailActivity,
       COALESCE(pa.Title, a.Title) AS Activity,
       ut.UserTypeName,
       dep.UserTypeName AS Department,
       o.PersonelCode, o.LastName AS OwnerLastName, o.FirstName AS OwnerFirstName,
       o.PersianLastName AS OwnerPersianLastName, o.PersianFirstName AS OwnerPersianFirstName,
       m.LastName AS ModifiedLastName, m.FirstName AS ModifiedFirstName,
       m.PersianLastName AS ModifiedPersianLastName, m.PersianFirstName AS ModifiedPersianFirstName
FROM TTimeSheet t
LEFT JOIN t400ProjectsWBSManagement pr ON pr.ProjectID = t.ProjectID
LEFT JOIN TTask k                  ON k.ID = t.TaskID
LEFT JOIN TActivity a              ON a.ID = t.ActivityID
LEFT JOIN TActivity pa             ON pa.ID = a.ParentID
LEFT JOIN t100SecutityUserType ut  ON ut.UserTypeID = t.OrganizationRoleID
LEFT JOIN t100SecutityUserType dep ON dep.UserTypeID = ut.Parent
LEFT JOIN t100SecurityUsers o      ON o.UserID = t.CreationUserID
LEFT JOIN t100SecurityUsers m      ON m.UserID = t.LastModifiedUserID;
-- Planned man-hours per planned task (TaskType 2) with its dates and discipline.
CREATE VIEW VActualPlannedTimeReport AS
SELECT k.ID, k.Subject AS DocNo, pr.ProjectName, k.ProjectID, pr.ProjectP3ID, k.EstimateManHour AS PlanManHour,
       k.StartDate, k.DueDate AS EndDate, julianday(k.DueDate) - julianday(k.StartDate) AS Duration, k.DisciplineName AS Discipline
FROM TTask k JOIN t400ProjectsWBSManagement pr ON pr.ProjectID = k.ProjectID
WHERE k.TaskType = 2 AND k.StartDate IS NOT NULL AND k.DueDate IS NOT NULL AND k.EstimateManHour IS NOT NULL;
-- One row per timesheet entry: the main activity (the parent, or the entry's own when it has none) and the detail,
-- the task, the event type and status by name (Enums.EventType, Enums.TimesheetStatus), owner, project and section.
CREATE VIEW v007GetAllTimeSheets AS
SELECT t.ID AS TimeSheetID, t.StartDate AS StartTask, t.EndDate AS EndTask,
       COALESCE(pa.ID, a.ID, 0) AS ActivityID, COALESCE(pa.Title, a.Title) AS Activity, COALESCE(pa.Code, a.Code) AS ActivityCode,
       CASE WHEN pa.ID IS NOT NULL THEN a.Title END AS Detail, CASE WHEN pa.ID IS NOT NULL THEN a.ID END AS DetailID,
       k.Subject AS DocNo, k.DocumentTitle AS TaskSubject, t.TaskID,
       CASE t.EventType WHEN 1 THEN 'Activity' WHEN 2 THEN 'Task' WHEN 3 THEN 'DailyVacation' WHEN 4 THEN 'HourlyRecruitment'
            WHEN 5 THEN 'Overtime' WHEN 6 THEN 'Mission' WHEN 7 THEN 'Ez_mission' WHEN 8 THEN 'Session_Exeption' END AS Type,
       t.EventType AS TypeID,
       t.CreationDate AS DateIn, t.CreationUserID AS UserID, COALESCE(t.LastModifiedDate, t.CreationDate) AS DateUpDate,
       t.ProjectID, pr.ProjectName AS Project,
       dep.UserTypeName AS Department, ut.Parent AS DepartmentID, t.OrganizationRoleID AS SectionID, ut.UserTypeName AS Section,
       t.Description, COALESCE(t.LocationID, 0) AS LocationID, NULL AS Location,
       o.FirstName, o.LastName, o.FirstName || ' ' || o.LastName AS UserDisplayName,
       CASE t.CurrentStatus WHEN 1 THEN 'Sent' WHEN 2 THEN 'NotConfirmed' WHEN 3 THEN 'Document' WHEN 4 THEN 'Approved'
            WHEN 5 THEN 'Editing' WHEN 6 THEN 'Rejected' WHEN 7 THEN 'OwnerDetectCCOReject' WHEN 8 THEN 'Confirmed'
            WHEN 9 THEN 'Closed' WHEN 10 THEN 'PRJ_Reject' WHEN 11 THEN 'PRJ_PsSubmit' WHEN 12 THEN 'ACS_Submit'
            WHEN 13 THEN 'DEP_Submit' WHEN 14 THEN 'DieCreated' END AS Status,
       t.CurrentStatus AS StatusID,
       NULL AS EstimationTypeID, NULL AS EstimationType,
       pr.IsTender, pr.IsFeasibility,
       t.CompanyID, NULL AS Company,
       o.PersonelCode
FROM TTimeSheet t
LEFT JOIN t400ProjectsWBSManagement pr ON pr.ProjectID = t.ProjectID
LEFT JOIN TTask k                  ON k.ID = t.TaskID
LEFT JOIN TActivity a              ON a.ID = t.ActivityID
LEFT JOIN TActivity pa             ON pa.ID = a.ParentID
LEFT JOIN t100SecutityUserType ut  ON ut.UserTypeID = t.OrganizationRoleID
LEFT JOIN t100SecutityUserType dep ON dep.UserTypeID = ut.Parent
LEFT JOIN t100SecurityUsers o      ON o.UserID = t.CreationUserID;

-- Fiscal years: Persian calendar years (TTimeSheet.FiscalYearID = PersianCalendar.GetYear(StartDate)).
INSERT INTO TFiscalYear (ID) VALUES
 (1395), (1396), (1397), (1398), (1399), (1400), (1401), (1402),
 (1403), (1404), (1405), (1406), (1407), (1408), (1409), (1410);

-- Procurement (002): items, vendors, requisitions (MRP), offers, bid evaluations, approval steps
CREATE TABLE t000Units (
  UnitID INTEGER PRIMARY KEY,
  Unit nvarchar,
  Abriviation nvarchar,
  sort int
);
CREATE TABLE TApprovalFlow (
  ID INTEGER PRIMARY KEY,
  EntityID int NOT NULL,
  EntityType tinyint NOT NULL,
  FlowState int NOT NULL,
  FileDirection nvarchar,
  Comment nvarchar,
  ExpertUserID int,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL
);
CREATE TABLE TCBE (
  ID INTEGER PRIMARY KEY,
  CBENO nvarchar,
  CBEDate datetime NOT NULL,
  MRPID int NOT NULL,
  CBEVersion nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FileName nvarchar,
  FilePath nvarchar,
  FileSize int,
  FOREIGN KEY (MRPID) REFERENCES TMRP (ID)
);
CREATE TABLE TCBEPricing (
  ID INTEGER PRIMARY KEY,
  CBEID int NOT NULL,
  MRPVendorID int NOT NULL,
  BasePrice decimal,
  CurrencyPrice decimal,
  CurrencyUnitID int,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (CurrencyUnitID) REFERENCES t000Units (UnitID),
  FOREIGN KEY (CBEID) REFERENCES TCBE (ID),
  FOREIGN KEY (MRPVendorID) REFERENCES TMRPVendor (ID)
);
CREATE TABLE TMRP (
  ID INTEGER PRIMARY KEY,
  ProjectID uniqueidentifier NOT NULL,
  DeciplineID int NOT NULL,
  DesciplineName nvarchar,
  MRDocumentID int NOT NULL,
  MRPNo nvarchar,
  Title nvarchar,
  Description nvarchar,
  WBSMRNo nvarchar,
  PlanInquiryStart datetime,
  PlanInquiryEnd datetime,
  PlanTBEDate datetime,
  PlanCBEDate datetime,
  StatusType int NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int
);
CREATE TABLE TMRPDocument (
  ID INTEGER PRIMARY KEY,
  DocumentID uniqueidentifier NOT NULL,
  DocumentTitle nvarchar,
  MRPID int NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (MRPID) REFERENCES TMRP (ID)
);
CREATE TABLE TMRPItem (
  ID INTEGER PRIMARY KEY,
  ItemID int NOT NULL,
  MRPID int NOT NULL,
  TagNo nvarchar,
  Quantity decimal,
  ESTUnitPrice decimal,
  ESTCurrencyID int,
  ESTWeight float,
  NeedCertificate bit NOT NULL,
  Contigency decimal,
  Description nvarchar,
  LastAttachID int,
  LastAttachedURL nvarchar,
  Path nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (MRPID) REFERENCES TMRP (ID),
  FOREIGN KEY (ItemID) REFERENCES TProcurementItem (ID),
  FOREIGN KEY (ESTCurrencyID) REFERENCES t000Units (UnitID)
);
CREATE TABLE TMRPVendor (
  ID INTEGER PRIMARY KEY,
  VendorID int NOT NULL,
  MRPID int NOT NULL,
  MRPVersion nvarchar,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (MRPID) REFERENCES TMRP (ID),
  FOREIGN KEY (VendorID) REFERENCES TVendor (ID)
);
CREATE TABLE TMRPVendorFlow (
  ID INTEGER PRIMARY KEY,
  ParentID int,
  MRPVendorID int NOT NULL,
  CorrespondenceType int NOT NULL,
  Direction bit NOT NULL,
  VendorFlowStatus int,
  Subject nvarchar,
  Description nvarchar,
  LetterNo nvarchar,
  LetterDate datetime,
  DeadLine datetime,
  FileDirection nvarchar,
  CurrentState int,
  EventID int,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (ParentID) REFERENCES TMRPVendorFlow (ID),
  FOREIGN KEY (MRPVendorID) REFERENCES TMRPVendor (ID)
);
CREATE TABLE TProcurementItem (
  ID INTEGER PRIMARY KEY,
  Title nvarchar,
  DeciplineID int NOT NULL,
  Code nvarchar,
  DesciplineName nvarchar,
  UnitOfMeasureID int,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (UnitOfMeasureID) REFERENCES TUnitOfMeasure (ID)
);
CREATE TABLE TTBE (
  ID INTEGER PRIMARY KEY,
  TBENo nvarchar,
  TBEDate datetime NOT NULL,
  MRPID int NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FileName nvarchar,
  FilePath nvarchar,
  TBEVersion nvarchar,
  FileSize int,
  FOREIGN KEY (MRPID) REFERENCES TMRP (ID)
);
CREATE TABLE TTBERanking (
  ID INTEGER PRIMARY KEY,
  Ranking nvarchar,
  TBEID int NOT NULL,
  IsQualified bit,
  MRPVendorID int NOT NULL,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (MRPVendorID) REFERENCES TMRPVendor (ID),
  FOREIGN KEY (TBEID) REFERENCES TTBE (ID)
);
CREATE TABLE TUnitOfMeasure (
  ID INTEGER PRIMARY KEY,
  Title nvarchar,
  MeasureType int
);
CREATE TABLE TVendor (
  ID INTEGER PRIMARY KEY,
  Name nvarchar,
  VendorManager nvarchar,
  Address nvarchar,
  Tel nvarchar,
  Fax nvarchar,
  Email nvarchar,
  ShortName nvarchar,
  ContactName nvarchar,
  WebSite nvarchar,
  Scopes nvarchar,
  CountryID uniqueidentifier,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int
);
CREATE TABLE TVendorItem (
  ID INTEGER PRIMARY KEY,
  ItemId int NOT NULL,
  VendorID int NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  FOREIGN KEY (VendorID) REFERENCES TVendor (ID) ON DELETE CASCADE,
  FOREIGN KEY (ItemId) REFERENCES TProcurementItem (ID)
);
-- Plain tables whose rows come from outside this program: the document register (documents that
-- are no requisitions), P6 requisition documents and P6 procurement plan milestones.
CREATE TABLE VNotMRDocument (
  ID uniqueidentifier NOT NULL,
  ProjectID uniqueidentifier NOT NULL,
  DocShortName nvarchar,
  DocTitle nvarchar,
  Desipline nvarchar,
  PRIMARY KEY (ID)
);
CREATE TABLE VProcumentPlan (
  ProjectID uniqueidentifier NOT NULL,
  PlanProjId int NOT NULL,
  WbsId int NOT NULL,
  PlanDueDate datetime,
  TaskId int NOT NULL,
  TaskName nvarchar,
  DocNo nvarchar,
  RfqDate datetime,
  DocProjId int NOT NULL,
  PRIMARY KEY (TaskId, DocNo)
);
CREATE TABLE VMRDocument (
  Id int NOT NULL,
  MrProjId int,
  MrShortName nvarchar,
  MrTitle nvarchar,
  DisciplineType nvarchar,
  DisciplineShort nvarchar,
  DisciplineName nvarchar,
  DisciplineId int NOT NULL,
  doc_catg_id int,
  StartDate datetime,
  EndDate datetime,
  PRIMARY KEY (Id)
);

-- Contracts (006): contracts of invited vendors, their items, guaranties, payment terms, VPIS and
-- vendor transmittals with their documents
-- Contract (006): contracts, items, guaranties, payment terms, VPIS, vendor transmittals and their documents.
-- Goes after the procurement tables (TMRP, TMRPVendor, TMRPItem, TVendor, TProcurementItem, t000Units, TApprovalFlow).
CREATE TABLE TContract (
  ID INTEGER PRIMARY KEY,
  MRPVendorID int NOT NULL,
  ProjectID uniqueidentifier,
  PONo nvarchar,
  PODate datetime NOT NULL,
  Subject nvarchar,
  EffectivenessDate datetime,
  CancelationDate datetime,
  InstallationDate datetime,
  KOMDate datetime,
  DeliveryDate datetime,
  Duration float,
  DurationUnit int,
  TermsOfEffectivness int,
  BasePrice decimal,
  CurrencyPrice decimal,
  ExchangeRate decimal,
  ItemsBasePrice decimal,
  ItemCurrencyPrice decimal,
  CurrencyUnitID int,
  TermsOfDelivery nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (CurrencyUnitID) REFERENCES t000Units (UnitID),
  FOREIGN KEY (MRPVendorID) REFERENCES TMRPVendor (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TContractItem (
  ID INTEGER PRIMARY KEY,
  ContractID int NOT NULL,
  MRPItemID int NOT NULL,
  TagNo nvarchar,
  Quantity decimal NOT NULL,
  BasePrice decimal,
  CurrencyPrice decimal,
  ExchangeRate decimal,
  CurrencyUnitID int,
  InstallationDate datetime,
  TermOfDelivery nvarchar,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (ContractID) REFERENCES TContract (ID),
  FOREIGN KEY (CurrencyUnitID) REFERENCES t000Units (UnitID),
  FOREIGN KEY (MRPItemID) REFERENCES TMRPItem (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TContractItemGuaranty (
  ID INTEGER PRIMARY KEY,
  ContractItemID int NOT NULL,
  GuarantyType nvarchar,
  StartDate datetime,
  EndDate datetime,
  IsAPG bit NOT NULL,
  IsPG bit NOT NULL,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (ContractItemID) REFERENCES TContractItem (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TContractTermOfPayment (
  ID INTEGER PRIMARY KEY,
  ContractID int NOT NULL,
  PaymentType int NOT NULL,
  Percent decimal,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (ContractID) REFERENCES TContract (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TVPIS (
  ID INTEGER PRIMARY KEY,
  ContractID int NOT NULL,
  DocumentNo nvarchar,
  Description nvarchar,
  Classification nvarchar,
  PlanDate datetime,
  DesciplineID int NOT NULL,
  DesciplineName nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (ContractID) REFERENCES TContract (ID),
  FOREIGN KEY (DesciplineID) REFERENCES t100SecutityUserType (UserTypeID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TVendorTransmittal (
  ID INTEGER PRIMARY KEY,
  ContractID int NOT NULL,
  ProjectID uniqueidentifier NOT NULL,
  TransmittalNo nvarchar,
  TransmittalDate datetime NOT NULL,
  TransmittalType tinyint NOT NULL,
  Description nvarchar,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (ContractID) REFERENCES TContract (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE TABLE TVendorTransmittalDocument (
  ID INTEGER PRIMARY KEY,
  VendorTransmittalID int NOT NULL,
  VPISID int NOT NULL,
  PurposeOfIssueID int NOT NULL,
  Revision nvarchar,
  SheetNo int,
  Description nvarchar,
  Deadline datetime,
  FileDirection nvarchar,
  CurrentState int,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (VendorTransmittalID) REFERENCES TVendorTransmittal (ID),
  FOREIGN KEY (VPISID) REFERENCES TVPIS (ID),
  FOREIGN KEY (PurposeOfIssueID) REFERENCES TPurposeOfIssue (ID),
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID)
);
CREATE VIEW VMRPVendor AS
SELECT mv.ID, mv.MRPID, m.MRPNo, m.ProjectID, m.DeciplineID, m.DesciplineName, mv.VendorID, v.Name AS VendorName
FROM TMRPVendor mv JOIN TMRP m ON m.ID = mv.MRPID JOIN TVendor v ON v.ID = mv.VendorID;
CREATE VIEW VMRPItem AS
SELECT mi.ID, mi.MRPID, mi.ItemID, p.Title AS ItemTitle, mi.TagNo
FROM TMRPItem mi JOIN TProcurementItem p ON p.ID = mi.ItemID;

-- Inter-discipline checks (008): an IDC and its distributions to disciplines
CREATE TABLE TIDC (
  ID INTEGER PRIMARY KEY,
  EntityID int NOT NULL,
  EntityType tinyint NOT NULL,
  ProjectID uniqueidentifier NOT NULL,
  DesciplineID int NOT NULL,
  Description nvarchar,
  FileDirection nvarchar,
  Status tinyint NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (DesciplineID) REFERENCES t100SecutityUserType (UserTypeID)
);
CREATE TABLE TIDCDistribution (
  ID INTEGER PRIMARY KEY,
  IDCID int NOT NULL,
  DesciplineID int NOT NULL,
  ResponseStatus tinyint NOT NULL,
  DueDate datetime,
  Comment nvarchar,
  ReplyComment nvarchar,
  FileName nvarchar,
  FilePath nvarchar,
  IsCompleted bit NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL,
  LastModifiedDate datetime,
  LastModifiedUserID int,
  FOREIGN KEY (IDCID) REFERENCES TIDC (ID) ON DELETE CASCADE,
  FOREIGN KEY (CreationUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (LastModifiedUserID) REFERENCES t100SecurityUsers (UserID),
  FOREIGN KEY (DesciplineID) REFERENCES t100SecutityUserType (UserTypeID)
);
CREATE INDEX IX_TIDC_EntityType_EntityID ON TIDC (EntityType, EntityID);
CREATE INDEX IX_TIDC_ProjectID ON TIDC (ProjectID);

-- Attached files (004)
CREATE TABLE TAttachedFile (
  ID INTEGER PRIMARY KEY,
  EntityID int NOT NULL,
  EntityType tinyint NOT NULL,
  Path nvarchar,
  FileName nvarchar,
  FileSize int NOT NULL,
  CreationUserID int NOT NULL,
  CreationDate datetime NOT NULL
);

-- Seed rows
-- The first administrator: user name admin, password admin (stored as User.Login checks it: hex SHA-256).
INSERT INTO t100SecurityUsers (UserID, UserName, Password, PersonelCode, FirstName, LastName, SexID, CompanyEmail, Enable, NoMandateTimesheet)
VALUES (1, 'CORP-DOMAIN\admin', '8c6976e5b5410415bde908bd4dee15dfb167a9c873fc4bb8a81f6f2ab448a918', '1000', 'System', 'Administrator', 3, 'admin@localhost', 1, 1);

-- Organisation roles: the disciplines, and the organisations the code names (Enums.Organization).
INSERT INTO t100SecutityUserType (UserTypeID, Parent, UserTypeName, TypeID, DateIn, Disable, Code) VALUES
 (1, NULL, 'Civil', 1, '2020-01-01 00:00:00', 0, 'CV'),
 (2, NULL, 'Mechanical', 1, '2020-01-01 00:00:00', 0, 'ME'),
 (3, NULL, 'Electrical', 1, '2020-01-01 00:00:00', 0, 'EL'),
 (4, NULL, 'Piping', 1, '2020-01-01 00:00:00', 0, 'PI'),
 (5, NULL, 'Instrument', 1, '2020-01-01 00:00:00', 0, 'IN'),
 (101, NULL, 'Achievement Support', 2, '2020-01-01 00:00:00', 0, 'AS'),
 (102, NULL, 'FMO', 2, '2020-01-01 00:00:00', 0, 'FMO'),
 (103, NULL, 'Research and Development', 2, '2020-01-01 00:00:00', 0, 'RD');

-- Positions: the ids the code uses (Roles, Enums.Position, DefaultWorkFlowUserRole, EUserRole, ActionRoles).
INSERT INTO TPosition (ID, Position, ParentID, IsProjectized) VALUES
 (2, 'PMU Member', NULL, 0),
 (4, 'Expert', NULL, 1),
 (5, 'Observer', NULL, 1),
 (6, 'Commenter', NULL, 1),
 (7, 'Task Bank', NULL, 1),
 (8, 'Unit Leader', NULL, 1),
 (13, 'Head QA', NULL, 1),
 (18, 'Admin Support', NULL, 1),
 (20, 'EM Approval', NULL, 1),
 (21, 'Coordinator', NULL, 1),
 (22, 'Project Manager', NULL, 1),
 (23, 'Deputy Project Manager', NULL, 1),
 (24, 'Section Head', NULL, 1),
 (25, 'Discipline Head', NULL, 0),
 (26, 'Role Head', NULL, 0),
 (27, 'PSL', NULL, 1),
 (28, 'Organisation Support', NULL, 1),
 (29, 'Unit Leader Manager', NULL, 0),
 (30, 'Secretary', NULL, 0),
 (31, 'Middle Manager', NULL, 0),
 (32, 'Operation Manager', NULL, 0),
 (33, 'Boss', NULL, 0),
 (36, 'Engineering Manager', NULL, 0),
 (40, 'DMM', NULL, 1),
 (41, 'QC', NULL, 1),
 (42, 'Clerk', NULL, 1),
 (43, 'PM', NULL, 1),
 (44, 'Procurement Manager', NULL, 1),
 (45, 'PMO Director', NULL, 1),
 (46, 'Project Manager (procurement)', NULL, 1),
 (47, 'Project Director', NULL, 1);

-- Purposes of issue (Type 1) and document statuses, the comment codes of a review (Type 2).
INSERT INTO TPurposeOfIssue (ID, Title, Description, Type) VALUES
 (1, 'IFA', 'Issued for approval', 1),
 (2, 'IFI', 'Issued for information', 1),
 (3, 'IFC', 'Issued for construction', 1),
 (4, 'AFC', 'Approved for construction', 1),
 (11, 'A', 'Approved', 2),
 (12, 'B', 'Approved with comments', 2),
 (13, 'C', 'Revise and resubmit', 2),
 (14, 'D', 'Rejected', 2);

-- Currencies and units of measure: no endpoint creates them. Unit 1 stands for none and is left out
-- of the currency lists (ProcurementManager.GetCurrencyUnits).
INSERT INTO t000Units (UnitID, Unit, Abriviation, sort) VALUES (1, 'None', '-', 0), (2, 'US Dollar', 'USD', 1), (3, 'Euro', 'EUR', 2), (4, 'Rial', 'IRR', 3);
INSERT INTO TUnitOfMeasure (ID, Title, MeasureType) VALUES (1, 'Each', 1), (2, 'Kilogram', 2), (3, 'Metre', 3);

-- Customer types (Enums.CustomerType).
INSERT INTO TCustomerType (ID, Title, Type) VALUES
 ('6a0e2f57-2c5e-4b8e-9d43-1c1a7d0f0001', 'Client', 1),
 ('6a0e2f57-2c5e-4b8e-9d43-1c1a7d0f0002', 'Subcontractor', 2);
