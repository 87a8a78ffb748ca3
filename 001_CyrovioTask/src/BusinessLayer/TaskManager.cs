using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Task.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyrovio.Task.BusinessLayer
{
  public class TaskManager : Cyrovio.Common.BusinessLayer.BaseManager<ROSEDBTaskEntities>
  {
    private ROSEDBTaskEntities ctx = new ROSEDBTaskEntities();

    public TaskManager() : base(new ROSEDBTaskEntities()) { }
    public PlannedTask MakePlannedTaskInstance()
    {
    return PlannedTask.Make(Context);
  }

  public Cyrovio.Task.BusinessLayer.TaskApproval MakeApprovalInstance()
    {
    return TaskApproval.Make(Context);
  }
  public List<Cyrovio.Task.BusinessLayer.TaskApproval> GetApprovalFlows(int taskId)
    {
    return Context.TTaskApprovals.Where(m => m.TaskID == taskId)
       .OrderByDescending(p => p.ID).ToList()
       .Select(a => TaskApproval.Make(Context, a)).ToList();
  }
    public List<PlannedTask> GetPlannedTasks(Guid projectId, List<int?> disciplineIds)
    {
    // An empty disciplineIds list means no discipline filter. Compare GetDisciplinesPlannedTasks,
    // where an empty list returns nothing.
    return Context.TTasks.Where(x => x.TaskType == (int)TaskType.PlannedTask && x.ProjectID == projectId && (disciplineIds.Count == 0 || disciplineIds.Contains(x.DisciplineID))).ToList()
      .Select(a => PlannedTask.Make(Context, a)).ToList();
  }
    public List<PlannedTask> GetDisciplinesPlannedTasks(Guid projectId, List<int?> disciplineIds)
    {
    return Context.TTasks.Where(x => x.TaskType == (int)TaskType.PlannedTask && x.ProjectID == projectId && disciplineIds.Contains(x.DisciplineID)).ToList()
      .Select(a => PlannedTask.Make(Context, a)).ToList();
  }
    public List<PlannedTask> GetPlannedTasksByIds(Guid projectId,List<int> ids)
    {
    // The id filter runs in memory, after every planned task of the project has been loaded.
    return Context.TTasks.Where(x => x.TaskType == (int)TaskType.PlannedTask && x.ProjectID == projectId).ToList().Where(x=>ids.Contains(x.ID)).ToList()
      .Select(a => PlannedTask.Make(Context, a)).ToList();
  }
   public List<PlannedTask> GetCreatedPlannedTasks(Guid projectId, DateTime? date)
    {
    // A null date means no due-date limit.
    return Context.TTasks.Where(x => x.TaskType == (int)TaskType.PlannedTask && x.TaskStatus == (int)PlannedTaskStatus.Created && x.ProjectID == projectId && (!date.HasValue || x.DueDate <= date)).ToList()
      .Select(a => PlannedTask.Make(Context, a)).ToList();
    }


    public string GetDocumentType(string documentNo)
    {
      // The document number is trimmed before matching; a null documentNo throws here.
      var doc = Context.VWbsDocuments.FirstOrDefault(d => d.doc_short_name == documentNo.Trim());
      return doc != null && doc.doc_catg_name != null ? doc.doc_catg_name : "No Document Type";
    }

    public List<PlannedTask> GetPlannedTasks(Guid projectId, string documentNo)
    {
      // A null or empty documentNo returns every planned task of the project. Otherwise Subject
      // must equal it exactly.
      return Context.TTasks.Where(x => x.TaskType == (int)TaskType.PlannedTask && x.ProjectID == projectId && (documentNo == null || documentNo == string.Empty || x.Subject == documentNo)).ToList()
        .Select(a => PlannedTask.Make(Context, a)).ToList();
    }


    public List<Cyrovio.Task.BusinessLayer.TaskDocument> GetTaskDocuments(int projId, DateTime? duedate, DateTime? startdate)
    {
      // Null bounds are open: with both null, every task document of the project is returned,
      // ordered by Finish.
      return Context.VTaskDocuments.Where(d => d.ProjId == projId && ((!duedate.HasValue || d.Finish <= duedate) && (!startdate.HasValue || d.Start >= startdate))).OrderBy(t => t.Finish).ToList()
        .Select(a => new Cyrovio.Task.BusinessLayer.TaskDocument (){Id = a.Id, ProjId = a.ProjId.Value, ProjectId = a.ProjectID, DocShortName = a.DocShortName, DocTitle = a.DocTitle,DisciplineId= a.DisciplineId,DisciplineName= a.DisciplineName,Start=a.Start,Due=a.Finish, PlanManHour=a.PlanManHour }).ToList();
    }


    public List<Cyrovio.Task.BusinessLayer.PlannedTask> GetPlannedTaskCartable(Guid projectId
		, List<Cyrovio.Common.BusinessLayer.Role> roles)
		{
		// Base query for the inbox. Only planned tasks of this project whose status is not Report
		// are shown. It stays an IQueryable, so each role case below adds its own filter
		// and runs its own database query.
		var result = Context.TTasks.Where(x => x.ProjectID == projectId && x.TaskType == (int)TaskType.PlannedTask && x.TaskStatus != (int)PlannedTaskStatus.Report);
		var finalResult = new List<PlannedTask>();
		// Results are concatenated per role; a task that an earlier role already matched is not
		// added again.
		foreach (var role in roles)
			{
			var temp = new List<PlannedTask>();
			switch (role.PositionID)
				{
				case (int)Position.Expert:
					var user = UserManager.GetCurrentUser();
					// Tasks in the role's discipline are shown if either condition holds. The user
					// created the task, or is the expert on the newest approval that has an
					// expert, while the task is with the expert or rejected. Or the task has
					// approvals, is with the expert or rejected by the PSL, and that newest expert
					// is the user.
					temp = result
					.Where(x => x.DisciplineID == role.DisciplineID &&
								(((x.CreationUserID == user.ID || x.TTaskApprovals
								.Where(s => s.ExpertUserID.HasValue)
								.OrderByDescending(p => p.ID).FirstOrDefault()
								.ExpertUserID == user.ID)
								&& (x.TaskStatus == (int)PlannedTaskStatus.AssignedToExpert || x.TaskStatus == (int)PlannedTaskStatus.Rejected_EM || x.TaskStatus == (int)PlannedTaskStatus.Rejected_PSL || x.TaskStatus == (int)PlannedTaskStatus.Rejected_PM || x.TaskStatus == (int)PlannedTaskStatus.Rejected_HeadQA || x.TaskStatus == (int)PlannedTaskStatus.Rejected_HQA))
								|| (x.TTaskApprovals.Count > 0
								&& (x.TaskStatus == (int)PlannedTaskStatus.AssignedToExpert || x.TaskStatus == (int)PlannedTaskStatus.Rejected_PSL)
								&& x.TTaskApprovals
								.Where(s => s.ExpertUserID.HasValue)
								.OrderByDescending(p => p.ID).FirstOrDefault().ExpertUserID == user.ID))
					)
					.OrderBy(x => x.DueDate).ToList()
					.Select(a => PlannedTask.Make(Context, a)).ToList();
					break;

				case (int)DefaultWorkFlowUserRole.TaskBank:
					var us = UserManager.GetCurrentUser();
					// Tasks in the role's discipline are shown if either condition holds. The task
					// is assigned or with the expert, regardless of user. Or a reviewer other than
					// the PSL rejected it and the user created the oldest approval of the task.
					temp = result
						.Where(x => x.DisciplineID == role.DisciplineID &&
									((x.TaskStatus == (int)PlannedTaskStatus.Assigned || x.TaskStatus == (int)PlannedTaskStatus.AssignedToExpert)
									|| (x.TTaskApprovals.Count > 0
									&& x.TTaskApprovals.OrderBy(p => p.ID).FirstOrDefault().CreationUserID == us.ID
									&& (x.TaskStatus == (int)PlannedTaskStatus.Rejected_EM || x.TaskStatus == (int)PlannedTaskStatus.Rejected_PM || x.TaskStatus == (int)PlannedTaskStatus.Rejected_HeadQA || x.TaskStatus == (int)PlannedTaskStatus.Rejected_HQA)))
						)
						.OrderBy(x => x.DueDate).ToList()
						.Select(a => PlannedTask.Make(Context, a)).ToList();
					break;

				case (int)DefaultWorkFlowUserRole.UnitLeader:
					temp = result
						.Where(x => x.TaskStatus == (int)PlannedTaskStatus.AssignedToPM)
						.OrderBy(x => x.DueDate).ToList()
						.Select(a => PlannedTask.Make(Context, a)).ToList();
					break;

				case (int)DefaultWorkFlowUserRole.Comment_EMApproval:
					temp = result
						.Where(x => x.TaskStatus == (int)PlannedTaskStatus.AssignedToEM)
						.OrderBy(x => x.DueDate).ToList()
						.Select(a => PlannedTask.Make(Context, a)).ToList();
					break;

				case (int)DefaultWorkFlowUserRole.HQA:
					temp = result
						.Where(x => x.TaskStatus == (int)PlannedTaskStatus.AssignedToHeadQA)
						.OrderBy(x => x.DueDate).ToList()
						.Select(a => PlannedTask.Make(Context, a)).ToList();
					break;

				case (int)DefaultWorkFlowUserRole.Comment:
					temp = result
						.Where(x => x.TaskStatus == (int)PlannedTaskStatus.AssignedToComment)
						.OrderBy(x => x.DueDate).ToList()
						.Select(a => PlannedTask.Make(Context, a)).ToList();
					break;

				// Position 5 adds nothing. Any position not listed also adds nothing.
				case 5:
					break;
				}
			finalResult.AddRange(temp.Where(t => !finalResult.Any(f => f.ID == t.ID)));
			}

		return finalResult;
		}


    public List<TaskApproval> GetRejectedTasks(System.Guid projectId)
		{
			// Approvals of the project whose FlowState is one of the rejected statuses, the ones
			// the inbox treats as returned for rework.
			return Context.TTaskApprovals.Where(x => x.TTask.ProjectID == projectId 
				&& (x.FlowState == (int)PlannedTaskStatus.Rejected_HQA || x.FlowState == (int)PlannedTaskStatus.Rejected_EM || x.FlowState == (int)PlannedTaskStatus.Rejected_PM || x.FlowState == (int)PlannedTaskStatus.Rejected_HeadQA || x.FlowState == (int)PlannedTaskStatus.Rejected_PSL))
				.ToList().Select(a => TaskApproval.Make(Context, a)).ToList();
    }
  }
}
