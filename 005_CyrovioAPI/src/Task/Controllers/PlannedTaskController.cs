/*
 * Serves the planned-task endpoints under api/PlannedTask: reading one task, creating, editing and
 * deleting tasks, moving them between workflow states, and several project-scoped lists. Write
 * actions turn the posted PlannedTaskModel into a domain entity, save it while collecting
 * ServerError entries in a shared list, and on failure return 500 with messages built by
 * ErrorParser. Creation and most state changes also call PlannedTaskEmail with the saved task ID.
 * List actions query TaskManager, and in one case TimesheetManager and IdcManager as well, then
 * wrap the mapped models in ListResultModel with a 200 status.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Task.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Contract.BusinessLayer;
using Cyrovio.Idc.BusinessLayer;
using Cyrovio.Procurement.BusinessLayer;
using Cyrovio.Task.BusinessLayer;
using Cyrovio.Task.DataAccessLayer;
using Cyrovio.TimeAttendance.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;


namespace Cyrovio.Api.Task.Controllers
{
 [RoutePrefix("api/PlannedTask")]
 public class PlannedTaskController : BaseController<PlannedTaskModel>
 {
  /// <summary>
  /// دریافت موجودیت بر اساس شماره 
  /// </summary>
  /// <param name="id">شماره موجودیت</param>
  /// <returns>موجودیت</returns>
  [HttpGet]
  protected override ResponseMessageResult makeGetSingleResponse(int id)
  {
   // Loads an empty planned task through the base class's fillFromContext; when that returns false
   // the model is left unset, but the response is still 200 with an empty SingleResultModel.
   var taskManager = new TaskManager();
   var task = taskManager.MakePlannedTaskInstance();
   var result = new SingleResultModel<PlannedTaskModel>();
   if (fillFromContext(task, id))
    result.model = new PlannedTaskModel(task);

   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
  }
  [HttpPost]
  [JwtAuthentication]
  public ResponseMessageResult Post([FromBody]PlannedTaskModel task)
  {
   var serverErrors = new List<ServerError>();


   var taskEntity = task.MakeFilledDomainEntity();


   // The email goes out only after a successful save, and only for tasks still in the Created
   // state, so saving in any other state sends nothing.
   if (taskEntity.Save(ref serverErrors))
   {
    //send Email
    if (taskEntity.CurrentState == PlannedTaskStatus.Created)
     PlannedTaskEmail.SendEmail(taskEntity.ID);


    // Attachments are saved only after the entity has an ID, because they are keyed by
    // taskEntity.ID. If this step fails, the response is 500 even though the task save has already
    // succeeded.
    if (task.saveAttachFiles(ref serverErrors, taskEntity.ID)  )
     return ResponseMessage(Request.CreateResponse(taskEntity.ID));


   }

   var errorParser = new ErrorParser();
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(serverErrors)));
  }

  [HttpPost]
  [JwtAuthentication]
  public ResponseMessageResult EditTask([FromBody]PlannedTaskModel task)
  {
   var serverErrors = new List<ServerError>();


   var taskEntity = task.MakeFilledDomainEntity();


   // Follows the same save path as Post but sends no email and does not touch attachments.
   if (taskEntity.Save(ref serverErrors))
   {
    return ResponseMessage(Request.CreateResponse(taskEntity.ID));

   }

   var errorParser = new ErrorParser();
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(serverErrors)));
  }



  [HttpPost]
  [JwtAuthentication]
  [Authorize]
  public ResponseMessageResult Delete([FromBody]PlannedTaskModel task)
  {
   var serverErrors = new List<ServerError>();


   // Remove takes no error list, so if it fails, serverErrors is still empty when the 500 response
   // is built.
   var taskEntity = task.MakeFillDelete(); 

   if (taskEntity.Remove())
   {
    var attach = new AttachFileManager();
    // Files are looked up by the removed task's ID and the PlannedTask entity type, and each one
    // is marked Deleted before its own Remove call.
    var files = attach.GetAttachedFiles(taskEntity.ID, EntityType.PlannedTask).ToList();
    files.ForEach(p => { p.State = States.Deleted; p.Remove(); });
         
    var iDCManager = new IdcManager();
    // The entity type is cast to byte for the IDC lookup; at most one IDC record is removed, and a
    // task without one is skipped.
    var iDC = iDCManager.GetEntityIdc(taskEntity.ID, (byte)EntityType.PlannedTask);
    if(iDC != null)
    {
     iDC.State = States.Deleted;
     iDC.Remove();
    }
    return ResponseMessage(Request.CreateResponse(taskEntity.ID));

   }

   var errorParser = new ErrorParser();
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(serverErrors)));
  }

  [HttpPost]
  public ResponseMessageResult ChangeState([FromBody]TaskApprovalModel approval)
  {
   var serverErrors = new List<ServerError>();
   // The approval record is saved first; the task itself is touched only if that succeeds.
   if (approval.Save(ref serverErrors))
   {
    var taskManager = new TaskManager();

    var plannedTask = taskManager.MakePlannedTaskInstance();
    plannedTask.ID = approval.entityId;
    // Reloads the stored task by ID so that only the revision and state below change. The revision
    // is overwritten only when rev is neither null nor empty.
    plannedTask.FillFromContext();
    if (approval.rev != null && approval.rev != string.Empty)
     plannedTask.Revision = approval.rev;

    plannedTask.CurrentState = (PlannedTaskStatus)approval.flowState;

    if (!plannedTask.Save(ref serverErrors))
     return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, new ErrorParser().MakeErrorMessages(serverErrors)));


    // Every new state except Report triggers the notification email.
    if (approval.flowState != (byte)PlannedTaskStatus.Report )
    {
     //send Email
     PlannedTaskEmail.SendEmail(plannedTask.ID);
    }


    return ResponseMessage(Request.CreateResponse(plannedTask.ID));

   }

   var errorParser = new ErrorParser();
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(serverErrors)));


  }

  [HttpPost]
  public ResponseMessageResult BacktoPreState([FromBody]PlannedTaskModel task)
  {
   var serverErrors = new List<ServerError>();
   var taskManager = new TaskManager();


   var taskEntity = task.MakeFilledDomainEntity();

   // Ordering by descending ID puts the newest approval first; Skip(1) picks the one before it.
   // For approvals with IDs 5, 7 and 9, oldApproval is 9 and the task returns to approval 7's
   // FlowState; with a single approval, the state falls back to Created.
   var oldApproval = taskEntity.ApprovalStates.OrderByDescending(x => x.ID).FirstOrDefault();

   var lastApproval = taskEntity.ApprovalStates.OrderByDescending(x => x.ID).Skip(1).FirstOrDefault();
   if (lastApproval != null)
    taskEntity.CurrentState = (PlannedTaskStatus)lastApproval.FlowState;
   else
    taskEntity.CurrentState = PlannedTaskStatus.Created;
   // The newest approval is only marked Deleted here and is persisted together with the entity by
   // the Save below.
   oldApproval.State = States.Deleted;

   if (taskEntity.Save(ref serverErrors))
   {
    return ResponseMessage(Request.CreateResponse(taskEntity.ID));

   }

   var errorParser = new ErrorParser();
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(serverErrors)));



  }

  [HttpPost]
  public ResponseMessageResult TaskDocuments([FromBody]TaskFilter filter)
  {
   var taskManager = new TaskManager();
   var commonMgr = new CommonManager();
   // The revision prefix is read from filter.projId, while the documents below are queried by
   // filter.projectId.
   var rev = commonMgr.GetProjectById(filter.projId).RevisionPrefix;
   // The due date is converted to local time and moved forward one day, so a due date at midnight
   // becomes midnight of the following day before it is passed to the query.
   DateTime? filterDueDate = filter.dueDate != null ? ((DateTime)filter.dueDate).ToLocalTime().AddDays(1) : (DateTime?)null;
   DateTime? filterStartDate = filter.startDate != null ? ((DateTime)filter.startDate).ToLocalTime() : (DateTime?)null;

   // Each document becomes a Document-type task with medium priority. Its revision is the trimmed
   // prefix plus "0", so a prefix of " R " gives "R0", and a null or blank prefix gives an empty
   // revision.
   var documents = taskManager.GetTaskDocuments(filter.projectId, filterDueDate, filterStartDate).Select(e => new PlannedTaskModel
   {
    id = e.Id,
    documentNo = e.DocShortName,
    documentTitle = e.DocTitle,
    disciplineId = e.DisciplineId,
    disciplineName = e.DisciplineName,
    projectId = e.ProjectId,
    priority = new LookupValue { id = (byte)Priority.Mediume, title = "", name = "" },
    startDate = e.Start,
    dueDate = e.Due,
    estimateManHour = e.PlanManHour,
    taskType = (byte)TaskType.Document,
    revision = rev != null && rev.Trim() != string.Empty ? rev.Trim() + "0" : "",

   }).ToList();
   var result = new ListResultModel<PlannedTaskModel>();
   result.data = documents;
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));


  }

  [HttpPost]
  public ResponseMessageResult CreatedTasks([FromBody]TaskFilter filter)
  {
   var taskManager = new TaskManager();

   // Applies the same one-day shift to the due date as TaskDocuments.
   DateTime? filterDueDate = filter.dueDate != null ? ((DateTime)filter.dueDate).ToLocalTime().AddDays(1) : (DateTime?)null;
   var tasks = taskManager.GetCreatedPlannedTasks(filter.projId , filterDueDate).Select(e => new SummaryPlannedTaskModel(e)).ToList();
   var result = new ListResultModel<SummaryPlannedTaskModel>();
   result.data = tasks;
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
  }
  [HttpPost]
  public ResponseMessageResult PlannedTaskCartable([FromBody]ProjectModel project)
  {
   var taskManager = new TaskManager();
   // Each posted role becomes a Role built from its discipline and position pair, and the list of
   // these filters the cartable.
   var roles = project.roles.Select(p => new Role() { DisciplineID = p.disciplineId, PositionID = p.positionId }).ToList();
   var tasks = taskManager.GetPlannedTaskCartable(project.id, roles).Select(e => new SummaryPlannedTaskModel(e)).ToList();
   var result = new ListResultModel<SummaryPlannedTaskModel>();
   result.data = tasks;
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));

  }
  [HttpPost]
  public ResponseMessageResult PlannedTasks([FromBody]TaskFilter filter)
  {
   var taskManager = new TaskManager();

   var tasks = taskManager.GetPlannedTasks(filter.projId, filter.documentNo).Select(e => new SummaryPlannedTaskModel(e)).ToList();
   var result = new ListResultModel<SummaryPlannedTaskModel>();
   result.data = tasks;
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));

  }

  [HttpPost]
  public ResponseMessageResult ProjectPlannedTasks([FromBody]ProjectModel project)
  {
   var taskManager = new TaskManager();
   List<int?> rolesIs = new List<int?>();
   // Passes an empty role list to GetPlannedTasks.
   var tasks = taskManager.GetPlannedTasks(project.id, rolesIs).Select(e => new SummaryPlannedTaskModel(e)).ToList();
   var result = new ListResultModel<SummaryPlannedTaskModel>();
   result.data = tasks;
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));

  }
  public ResponseMessageResult ProjectPerRoleIdcAndTasks([FromBody]ProjectModel project)
  {
   var taskManager = new TaskManager();
   List<int?> rolesIs = new List<int?>();
   List<TimesheetTaskModel> tasks = new List<TimesheetTaskModel>();
   List<int> projectIdcList = new List<int>();
   var timesheets = new List<Cyrovio.TimeAttendance.BusinessLayer.TimeSheet>();

   // When pmProjectId is 0, none of the loading below runs and the response is an empty list.
   if (project.pmProjectId != 0)
   {
    rolesIs = project.roles.Where(p => p.disciplineId != null).Select(e => e.disciplineId).ToList();
    var idmManager = new IdcManager();
    // Timesheets and IDC-linked task IDs are loaded only when at least one role carries a
    // discipline; otherwise projectIdcList stays empty.
    if (rolesIs.Count>0)
    {
      var timesheetMngr = new TimesheetManager();

      timesheets = timesheetMngr.GetProjectTaskTimesheets(project.id);
     projectIdcList = idmManager.GetIDCByType(project.id, rolesIs.Where(x => x.HasValue).Select(x => x.Value).ToList(), EntityType.PlannedTask).Select(x => x.EntityID).ToList();
    }
    // Tasks reached through IDC records are tagged RoleTask.
    var projectTask = taskManager.GetPlannedTasksByIds(project.id , projectIdcList).Select(e => new TimesheetTaskModel(e)).ToList();
     projectTask.ForEach(x => x.taskType = (byte)TaskType.RoleTask);

    tasks = taskManager.GetDisciplinesPlannedTasks(project.id, rolesIs).Select(e => new TimesheetTaskModel(e)).ToList();
    // Discipline tasks that have a parent are tagged GenericTask.
    tasks.ToList().ForEach(x => { if (x.parentId != null) x.taskType = (byte)TaskType.GenericTask; });

    // Appends only the IDC tasks whose id is not already present, so a task found both ways keeps
    // its discipline-task entry and tag.
    tasks.AddRange(projectTask.Where(p => !tasks.Any(t => t.id == p.id)));
    // Only the Hours and Minutes parts of each timesheet span are used, with the minutes turned
    // into a fraction rounded to one decimal. For example, 2 h 45 min gives 2 + 0.8 = 2.8.
    tasks.ForEach(x => x.timesheetHaur = timesheets.Where(t => t.TaskID == x.id).Sum(p => (p.EndDate - p.StartDate).Hours + Math.Round((decimal)(p.EndDate - p.StartDate).Minutes / 60, 1)));
   }
   var result = new ListResultModel<TimesheetTaskModel>();
   // Newest tasks by creation date come first.
   result.data = tasks.OrderByDescending(x => x.creationDate).ToList();
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
  }

  [HttpPost]
  public ResponseMessageResult RejectedPlannedTasks([FromBody]ProjectModel project)
  {
   var taskManager = new TaskManager();

   // Each rejected task is mapped to an approval report model for the project.
   var tasks = taskManager.GetRejectedTasks(project.id).Select(e => new TaskApprovalReportModel(e)).ToList();
   var result = new ListResultModel<TaskApprovalReportModel>();
   result.data = tasks;
   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));

  }

  [HttpPost]
  public ResponseMessageResult GetDocumentPlanTimesheetTime([FromBody]TaskFilter filter)
  {
   var timesheetMngr = new TimesheetManager();
   // Whatever TaskTimesheets returns for the task ID is sent back unchanged, cast to object.
   var task = timesheetMngr.TaskTimesheets(filter.taskId);

   return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, (object)task));


  }
 }
}
