/*
 * Sends notification emails for a planned task according to its workflow state. SendEmail(int)
 * loads the task and its approval history, and orders that history by ID so that first and last
 * mean oldest and newest. It then picks recipients by project role or from users found in the
 * history, puts a state label in front of a "project - number - title" subject, and passes the
 * list to one of the private senders. Each sender builds one HTML message per recipient and sends
 * all of them through a single SmtpMessageDelivery. SendEmailToManager is a separate entry point
 * that tells a project's unit leaders about a new task.
 */
namespace Cyrovio.Api.Task.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;

    using Cyrovio.Api.Common.Models;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.Utils;
    using Cyrovio.Contract.BusinessLayer;
    using Cyrovio.Procurement.BusinessLayer;
    using Cyrovio.Task.BusinessLayer;
    using Cyrovio.Task.DataAccessLayer;
    using Cyrovio.Common.DataAccessLayer;

    public class PlannedTaskEmail
    {
        #region Methods

        /// <summary>
        /// Loads the task by ID and switches on CurrentState. When the state is null, or has no
        /// case below, nothing is sent. The task must have a ProjectID, because ProjectID.Value is
        /// read before the switch without a check.
        /// </summary>
        public static void SendEmail(int taskId)
        {
            var commonManager = new CommonManager();
            var manager = new TaskManager();
            var myTask = manager.MakePlannedTaskInstance();
            myTask.ID = taskId;
            // Fills the instance from the data layer using the ID set just above. The boolean
            // result is not checked here, unlike the model classes.
            myTask.FillFromContext();

            var userEmailList = new List<User>();
            // Approval states in ascending ID order, which every FirstOrDefault/LastOrDefault
            // below relies on: the first is the oldest entry and the last is the newest. The query
            // is deferred, so each of those calls enumerates ApprovalStates again.
            var myState = myTask.ApprovalStates.OrderBy(x => x.ID);
            var myLastState = myState.LastOrDefault();

            // Base subject, e.g. "ProjectName - DocumentNo - DocumentTitle". Most cases put a
            // status label in front of it.
            var message = commonManager.GetProjectById(myTask.ProjectID.Value).ProjectName + " - " + myTask.DocumentNo + " - " + myTask.DocumentTitle;

            var userManager = new UserManager();
            // A single user instance shared by the cases that notify one person from the history.
            // Its ID is set first, then FillFromContext loads the rest.
            var user = userManager.MakeUserInstance();

            if (myTask.CurrentState != null)
            {
                switch (myTask.CurrentState)
                {
                    case PlannedTaskStatus.Created:
                        // Task bank users of the task's own discipline. The subject gets the due
                        // date, which is left empty when DueDate is null.
                        userEmailList = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.TaskBank, myTask.DisciplineID);
                        message = "Task Created - Not Assigned - Due Date " + myTask.DueDate?.ToShortDateString() + "  " + message;
                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.Assigned:
                        userEmailList = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.TaskBank, myTask.DisciplineID);
                        // Mail goes out only when the task's creator is not among the discipline's
                        // task bank users. Otherwise this case ends with nothing sent. No status
                        // label is added to the subject.
                        if (!userEmailList.Select(u => u.ID).Contains(myTask.CreationUserID))
                        {
                            // A child task (ParentID set) with no approval history yet also
                            // notifies the project's unit leaders. They are appended to the list
                            // without removing duplicates, so a user in both roles gets two mails.
                            if (myTask.ParentID != null && (myState.Count() == 0))
                            {
                                userEmailList.AddRange(commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.UnitLeader));
                            }

                            SendEmail(userEmailList, myTask, message);
                        }
                        break;
                    case PlannedTaskStatus.AssignedToExpert:
                        // Only the newest approval state is checked. Its expert is notified, and
                        // nothing is sent when that entry names no expert.
                        if (myLastState.ExpertUserID != null)
                        {
                            user.ID = myLastState.ExpertUserID.Value;
                            user.FillFromContext();
                            userEmailList.Add(user);
                            SendEmail(userEmailList, myTask, message);
                        }
                        break;
                    case PlannedTaskStatus.AssignedToHeadQA:
                        userEmailList = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.HQA);
                        message = "Wait On QA - " + message;
                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.AssignedToPM:
                        message = "Wait On AM Approve - " + message;
                        // Project-wide unit leaders, not filtered by discipline.
                        userEmailList = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.UnitLeader);
                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.AssignedToEM:
                        userEmailList = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.Comment_EMApproval);
                        message = "Wait On EM Approve - " + message;
                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.AssignedToComment:
                        userEmailList = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.Comment);
                        message = "Wait On DCC - " + message;
                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.Rejected_HeadQA:
                        // Notifies the creator of the oldest approval state first, then every unit
                        // leader of the project, under the "Rejected By EM" label.
                        var headQAList = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.UnitLeader);
                        user.ID = myState.FirstOrDefault().CreationUserID;
                        user.FillFromContext();
                        userEmailList.Add(user);
                        userEmailList.AddRange(headQAList);
                        message = "Rejected By EM - " + message;
                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.Rejected_PSL:
                        // If the current user created the oldest approval state, the most recent
                        // expert named in the history is notified. Otherwise that original creator
                        // is notified.
                        if (UserManager.GetCurrentUser().ID == myState.FirstOrDefault().CreationUserID)
                        {
                            user.ID = myState.LastOrDefault(x => x.ExpertUserID != null).ExpertUserID.Value;
                            user.FillFromContext();
                            userEmailList.Add(user);
                        }
                        else
                        {
                            user.ID = myState.FirstOrDefault().CreationUserID;
                            user.FillFromContext();
                            userEmailList.Add(user);
                        }
                        message = "Rejected By PSL - " + message;
                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.Rejected_HQA:
                    case PlannedTaskStatus.Rejected_PM:
                    case PlannedTaskStatus.Rejected_EM:
                        // Finds the newest state that names an expert and notifies whoever created
                        // the next state after it. Example: states 3 (expert set), 4 (created by
                        // user 7), 5 → user 7 is mailed. When no state names an expert, the
                        // creator of the oldest state is notified instead.
                        var toexpert = myState.LastOrDefault(x => x.ExpertUserID != null);
                        if (toexpert != null)
                            user.ID = myState.FirstOrDefault(x => x.ID > toexpert.ID).CreationUserID;
                        else
                            user.ID = myState.FirstOrDefault().CreationUserID;

                        user.FillFromContext();
                        userEmailList.Add(user);

                        // Rejected_HQA gives "Rejected By QA - ", Rejected_PM gives "Rejected By
                        // AM - ", and Rejected_EM falls through to "Rejected By DCC - ".
                        message = ((myTask.CurrentState == PlannedTaskStatus.Rejected_HQA) ? "Rejected By QA - " : (myTask.CurrentState == PlannedTaskStatus.Rejected_PM) ? "Rejected By AM - " : "Rejected By DCC - ") + message;

                        SendEmail(userEmailList, myTask, message);
                        break;
                    case PlannedTaskStatus.Submitted:
                        // Newest state with a non-empty comment at the AssignedToComment step, and
                        // newest such state at the AssignedToEM step. FlowState is an int, so it
                        // is compared with the enum cast to int.
                        var firstState = myState.LastOrDefault(x => (x.Comment != null && x.Comment != string.Empty) && x.FlowState == ((int)PlannedTaskStatus.AssignedToComment));
                        var replyState = myState.LastOrDefault(x => (x.Comment != null && x.Comment != string.Empty) && x.FlowState == ((int)PlannedTaskStatus.AssignedToEM));

                        // Mail is sent only if at least one of the two comments exists. Otherwise
                        // a Submitted task produces no email.
                        if (firstState != null || replyState != null)
                        {
                            // Takes only the first task-bank user; if the list is empty nobody is
                            // added.
                            var engineerSubmitter = commonManager.GetUsersByRoles(myTask.ProjectID.Value, (int)DefaultWorkFlowUserRole.TaskBank, myTask.DisciplineID).FirstOrDefault();
                            if (engineerSubmitter != null)
                                userEmailList.Add(engineerSubmitter);

                            // Same rule as in the rejection cases: the user who created the first
                            // state after the newest expert assignment.
                            var expertState = myState.LastOrDefault(x => x.ExpertUserID != null);
                            if (expertState != null)
                            {
                                user.ID = myState.FirstOrDefault(x => x.ID > expertState.ID).CreationUserID;
                                user.FillFromContext();
                                userEmailList.Add(user);
                            }

                            // No dash separator here, so the subject reads "Approve Comments
                            // ProjectName - DocumentNo - DocumentTitle".
                            message = "Approve Comments " + message;

                            // firstState fills the emComment parameter, shown under the
                            // Engineering Manager heading. replyState fills pmComment, shown under
                            // the Area Manager heading.
                            SendApproveCommentEmail(userEmailList, myTask, message, firstState, replyState);

                        }
                        break;
                }
            }
        }

        #region Helpers

        /// <summary>
        /// Sends one message per user, in list order, with the same subject and a body built for
        /// each recipient. An empty list sends nothing, and a user listed twice is mailed twice.
        /// </summary>
        private static void SendEmail(List<User> users, PlannedTask task, string subject)
        {
            var delivery = new SmtpMessageDelivery(true);

            foreach (var recipient in users)
            {
                var m = new Message();

                m.Subject = subject;
                m.Body = MakeMessageBody(recipient, task);
                m.To = recipient.EMail;

                delivery.Send(m);
            }
        }

        /// <summary>
        /// The HTML body holds a greeting with the HTML-encoded last name, then a link to the
        /// task's approval page with task.ID in both the href and the link text, then a fixed
        /// signature.
        /// </summary>
        private static string MakeMessageBody(User user, PlannedTask task)
        {
            StringBuilder msg = new StringBuilder();
            // A female SexID selects "Ms.", and every other value gets "Mr.".
            string title = ((user.SexID == (int)Sex.Female) ? "Ms. " : "Mr. ");
            msg.Append("Dear " + title + WebUtility.HtmlEncode(user.LastName));
            msg.Append("<br/>");
            msg.Append("<br/>");
            msg.Append("Please check following link:");
            msg.Append("<br/>");
            msg.Append(string.Format(" <a href='http://tasks.example:4444/home/task/plannedTaskApproval/{0}/'>http://tasks.example:4444/home/task/plannedTaskApproval/{0}/ </a>", task.ID));
            msg.Append("<br/>");
            msg.Append("<br/>");
            msg.Append("Best Regards,");
            msg.Append("<br/>");
            msg.Append("System Admin");
            msg.Append("<br/>");
            msg.Append("Task Management System");
            return msg.ToString();
        }

        /// <summary>
        /// Notifies every unit leader of the task's project. The subject carries the project name,
        /// and the body links to the general assignment page rather than to this task.
        /// </summary>
        public static void SendEmailToManager(PlannedTaskModel task)
        {
            var commonManager = new CommonManager();

            var userSend = new List<User>();
            userSend = commonManager.GetUsersByRoles(task.projectId, (int)DefaultWorkFlowUserRole.UnitLeader);

            var message = "New Task Created in Project - " + commonManager.GetProjectById(task.projectId).ProjectName;

            var delivery = new SmtpMessageDelivery(true);

            foreach (var recipient in userSend)
            {
                var m = new Message();

                m.Subject = message;
                m.Body = MakeMessageBodyForManager(recipient, task);
                m.To = recipient.EMail;

                delivery.Send(m);
            }
        }
        private static string MakeMessageBodyForManager(User user, PlannedTaskModel task)
        {
            StringBuilder msg = new StringBuilder();
            string title = ((user.SexID == (int)Sex.Female) ? "Ms. " : "Mr. ");
            msg.Append("Dear " + title + WebUtility.HtmlEncode(user.LastName));
            msg.Append("<br/>");
            msg.Append("<br/>");
            msg.Append("Please check following link:");
            msg.Append("<br/>");
            // The format string has no placeholder, so every recipient gets the same link whatever
            // the task.
            msg.Append(string.Format(" <a href='http://tasks.example:4444/home/task/assignPlannedTask/'>http://tasks.example:4444/home/task/assignPlannedTask/ </a>"));
            msg.Append("<br/>");
            msg.Append("<br/>");
            msg.Append("Best Regards,");
            msg.Append("<br/>");
            msg.Append("System Admin");
            msg.Append("<br/>");
            msg.Append("Task Management System");
            return msg.ToString();
        }

        /// <summary>
        /// Works like SendEmail, but the body also quotes the two approval comments, HTML-encoded.
        /// "No Comment!" stands in for either approval passed as null.
        /// </summary>
        private static void SendApproveCommentEmail(List<User> users, PlannedTask task, string subject, TaskApproval emComment, TaskApproval pmComment)
        {
            var delivery = new SmtpMessageDelivery(true);

            foreach (var recipient in users)
            {
                var m = new Message();

                m.Subject = subject;
                StringBuilder msg = new StringBuilder();
                string title = ((recipient.SexID == (int)Sex.Female) ? "Ms. " : "Mr. ");
                msg.Append("Dear " + title + WebUtility.HtmlEncode(recipient.LastName));
                msg.Append("<br/>");
                msg.Append("<br/>");
                msg.Append("Engineering Manager Approved and Commented:");
                msg.Append("<br/>");
                msg.Append("   " + (emComment != null ? WebUtility.HtmlEncode(emComment.Comment) : "No Comment!"));
                msg.Append("<br/>");
                msg.Append("<br/>");
                msg.Append("Area Manager Approved and Commented:");
                msg.Append("<br/>");
                msg.Append("   " + (pmComment != null ? WebUtility.HtmlEncode(pmComment.Comment) : "No Comment!"));
                msg.Append("<br/>");
                msg.Append("<br/>");
                msg.Append("For More Detail, Please check following link:");
                msg.Append("<br/>");
                msg.Append(string.Format(" <a href='http://tasks.example:4444/home/task/plannedTaskApproval/{0}/'>http://tasks.example:4444/home/task/plannedTaskApproval/{0}/ </a>", task.ID));
                msg.Append("<br/>");
                msg.Append("<br/>");
                msg.Append("Best Regards,");
                msg.Append("<br/>");
                msg.Append("System Admin");
                msg.Append("<br/>");
                msg.Append("Task Management System");
                m.Body = msg.ToString();
                m.To = recipient.EMail;

                delivery.Send(m);
            }
        }

        #endregion

        #endregion
    }
}
