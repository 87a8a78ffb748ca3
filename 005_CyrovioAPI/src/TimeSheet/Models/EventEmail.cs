/*
 * Works out who must be told about a timesheet event and sends them HTML e-mails, based on the
 * event's current status. The public SendEmail loads the timesheet by id and chooses recipients.
 * It records the position they approve as on the loaded timesheet's ApprovePosition, then passes
 * the list to one of two private senders. Those senders build a body for each recipient and send
 * one SMTP message each. Sent and NotConfirmed route by the submitter's project role or
 * organisation position, Document, Approved and Editing notify only for event types above Task,
 * and Rejected mails the submitter a link to the event.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.Utils;
using Cyrovio.TimeAttendance.BusinessLayer;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyrovio.API.TimeSheet.Models
{
    public class EventEmail
    {
        /// <summary>
        /// Loads the event with this id and mails whoever its status calls for. A status with no
        /// case in the switch sends nothing, and an empty recipient list also sends nothing.
        /// </summary>
        public static void SendEmail(int eventId)
        {
            var commonMger = new CommonManager();

            var tsm = new TimesheetManager();

            Cyrovio.TimeAttendance.BusinessLayer.TimeSheet timesheet = tsm.MakeTimeSheetInstance();

            timesheet.ID = eventId;
            // Title, creator, status, project, organisation role and EventStates used below all
            // come from this load.
            timesheet.FillFromContext();

            var users = new List<User>();
            // The state with the highest ID counts as the newest. Editing uses its creator to find
            // the parent unit, and Rejected names that creator as the rejecter.
            var state = timesheet.EventStates.OrderBy(x => x.ID).LastOrDefault();

            string subject = timesheet.Title + " - Requested By " + timesheet.CreationUserName;
            SecurityManager secMgr = new SecurityManager();

            // The submitter's position within the timesheet's organisation role, or null if they
            // hold none there. The no-project branch reads it to tell Experts from everyone else.
            OrganizationPosition postion = secMgr.GetUserOrganizationPositions(timesheet.CreationUserID)
                .FirstOrDefault(u => u.OrganizationRoleID == timesheet.OrganizationRoleID);

            switch (timesheet.CurrentStatus)
            {
                // Sent has no body of its own and falls through, so Sent and NotConfirmed share
                // the routing below.
                case TimesheetStatus.Sent:

                case TimesheetStatus.NotConfirmed:

                    // A daily vacation that is still at Sent sends nothing and is mailed only once
                    // it reaches NotConfirmed. Every other event type is mailed at both statuses.
                    if (timesheet.EventType == EventType.DailyVacation
                        && timesheet.CurrentStatus == TimesheetStatus.Sent)
                        break;

                    if (timesheet.ProjectID != null)
                    {
                        // When the submitter holds several roles in the project, the highest
                        // PositionID wins. If the submitter has no role in it, role is null and
                        // the switch below takes its default branch.
                        var role = secMgr
                            .GetUserProjectRoles(timesheet.CreationUserID)
                            .Where(p => p.ProjectID == timesheet.ProjectID.Value)
                            .OrderByDescending(x => x.PositionID)
                            .FirstOrDefault();

                        switch (role?.PositionID)
                        {
                            // Routing climbs one level. An Expert's timesheet goes to the
                            // project's Coordinators in the same organisation role, and a
                            // Coordinator's goes to the project's Project Managers regardless of
                            // role.
                            case (int)Position.Expert:
                                users = commonMger.GetUsersByRoles(timesheet.ProjectID.Value
                                    , (int)Position.Coordinator, timesheet.OrganizationRoleID);
                                timesheet.ApprovePosition = Position.Coordinator;
                                break;

                            case (int)Position.Coordinator:
                                users = commonMger.GetUsersByRoles(timesheet.ProjectID.Value
                                    , (int)Position.ProjectManager, null);
                                timesheet.ApprovePosition = Position.ProjectManager;
                                break;

                            case (int)Position.ProjectManager:
                            case (int)Position.DeputyProjectManager:
                                var pm = commonMger.GetUsersByRoles(timesheet.ProjectID.Value, (int)Position.SectionHead, null);
                                // A lone section head is taken as is. With several, only those who
                                // also hold a DisciplineHead organisation position are kept, so
                                // the list can end up empty.
                                if (pm.Count == 1) users.Add(pm[0]);
                                else
                                {
                                    foreach (var item in pm)
                                    {
                                        var positions = secMgr.GetUserOrganizationPositions(item.ID);
                                        if (positions.Any(x => x.PositionID == (int)Position.DisciplineHead))
                                            users.Add(item);
                                    }
                                }
                                timesheet.ApprovePosition = Position.DisciplineHead;
                                break;

                            default:
                                // Any other project position, or none, goes up the organisation
                                // tree to the parent unit's users.
                                users = secMgr.GetParentOrganizationUser(timesheet.CreationUserID);
                                timesheet.ApprovePosition = Position.DisciplineHead;
                                break;
                        }

                    }
                    else
                    {
                        // With no project, an Expert goes to the discipline head of the
                        // timesheet's organisation role and anyone else, including a submitter
                        // without a position in that role, to the parent unit.
                        if (postion?.PositionID == (int)Position.Expert)
                        {
                            users = secMgr.GetDisciplineHeadUser(timesheet.OrganizationRoleID);
                            timesheet.ApprovePosition = Position.RoleHead;
                        }
                        else
                        {
                            users = secMgr.GetParentOrganizationUser(timesheet.CreationUserID);
                            timesheet.ApprovePosition = Position.DisciplineHead;
                        }
                    }

                    // Sends to the list the routing built, replacing the empty list created at the
                    // start. ApprovePosition has been set on every path that reaches here.
                    SendEmail(users, timesheet, subject);

                    break;

                case TimesheetStatus.Document:
                    // The cast compares the numeric value of the event type. Only types above Task
                    // get Document, Approved and Editing notices, and these branches assume
                    // ProjectID is set.
                    if ((int)timesheet.EventType > (int)EventType.Task)
                    {
                        // Document notices go to the project's Project Managers regardless of
                        // organisation role.
                        users = commonMger.GetUsersByRoles(timesheet.ProjectID.Value, (int)Position.ProjectManager, null);
                        timesheet.ApprovePosition = Position.ProjectManager;
                        SendEmail(users, timesheet, subject);
                    }
                    break;

                case TimesheetStatus.Approved:
                    if ((int)timesheet.EventType > (int)EventType.Task)
                    {
                        // Chooses the same section head as the manager routing under Sent,
                        // appending to the still-empty users list.
                        var pm = commonMger.GetUsersByRoles(timesheet.ProjectID.Value, (int)Position.SectionHead, null);
                        if (pm.Count == 1) users.Add(pm[0]);
                        else
                        {
                            foreach (var item in pm)
                            {
                                var positions = secMgr.GetUserOrganizationPositions(item.ID);
                                if (positions.Any(x => x.PositionID == (int)Position.DisciplineHead))
                                    users.Add(item);
                            }
                        }

                        timesheet.ApprovePosition = Position.DisciplineHead;
                        SendEmail(users, timesheet, subject);
                    }
                    break;

                case TimesheetStatus.Editing:
                    if ((int)timesheet.EventType > (int)EventType.Task)
                    {
                        // Editing notifies the parent unit of whoever made the newest state, not
                        // of the submitter.
                        users = secMgr.GetParentOrganizationUser(state.CreationUserID);
                        timesheet.ApprovePosition = Position.DisciplineHead;
                        SendEmail(users, timesheet, subject);
                    }
                    break;

                case TimesheetStatus.Rejected:

                    // The rejection goes back to the submitter alone. They are loaded as a User so
                    // the mail has their address, sex and last name.
                    var userMger = new UserManager();
                    var user = userMger.MakeUserInstance();
                    user.ID = timesheet.CreationUserID;
                    user.FillFromContext();
                    users.Add(user);

                    // Only event types up to Task get the "Timesheet Activity - " prefix. The
                    // rejecter's name comes from the newest state.
                    subject = ((int)timesheet.EventType <= (int)EventType.Task ? "Timesheet Activity - " : "")
                        + timesheet.Title + " - at Date:  "
                        + timesheet.StartDate.ToLongDateString()
                        + " - Rejected By " + state.CreationUser;
                    // With ApprovePosition null, the reject link carries the literal text null in
                    // its position segment.
                    timesheet.ApprovePosition = null;
                    SendRejectEmail(users, timesheet, subject);
                    break;
            }
        }

        /// <summary>
        /// Sends one message per recipient through a single SmtpMessageDelivery. The body is
        /// rebuilt each time because the greeting depends on the recipient.
        /// </summary>
        static void SendEmail(List<User> users, Cyrovio.TimeAttendance.BusinessLayer.TimeSheet time, string subject)
        {
            var deliver = new SmtpMessageDelivery(true, 5000);
            foreach (var user in users)
            {
                var mail = new Message();
                mail.Subject = subject;
                mail.Body = MakeMessageBody(user, time);

                mail.To = user.EMail;
                deliver.Send(mail, null);
            }
        }

        /// <summary>
        /// Same loop as SendEmail, but each body comes from MakeRejectMessageBody.
        /// </summary>
        static void SendRejectEmail(List<User> users, Cyrovio.TimeAttendance.BusinessLayer.TimeSheet time, string subject)
        {
            var deliver = new SmtpMessageDelivery(true, 5000);
            foreach (var user in users)
            {
                var mail = new Message();
                mail.Subject = subject;
                mail.Body = MakeRejectMessageBody(user, time);

                mail.To = user.EMail;
                deliver.Send(mail, null);
            }
        }

        /// <summary>
        /// Builds the HTML body from a greeting with the recipient's title and last name, a link to
        /// the confirmation list and a fixed signature, joined with br tags. Every SexID other than
        /// Female gets Mr.
        /// </summary>
        private static string MakeMessageBody(User user, Cyrovio.TimeAttendance.BusinessLayer.TimeSheet time)
        {
            StringBuilder body = new StringBuilder();
            string position = time.ApprovePosition != null ? ((byte)time.ApprovePosition).ToString() : "null";
            string sex = (user.SexID == (int)Sex.Female) ? "Ms. " : "Mr. ";
            body.Append("Dear " + sex + user.LastName);
            body.Append("<br/>");
            body.Append("<br/>");
            body.Append("Please check following link:");
            body.Append("<br/>");
            body.Append(string.Format(" <a href='http://timesheet.example:4444/home/timesheet/confirmEvents'>برای دیدن لیست تأیید درخواست ها اینجا کلیک نمایید</a>",body));
            body.Append("<br/>");
            body.Append("<br/>");
            body.Append("Best Regards,");
            body.Append("<br/>");
            body.Append("System Admin");
            body.Append("<br/>");
            body.Append("Timesheet Management System");

            return body.ToString();
        }

        /// <summary>
        /// Like MakeMessageBody, but the link opens this one event. Its path carries the numeric
        /// event type, the approve position as a number or the text null, and the timesheet id. For
        /// example, event type 3 with no position and id 42 gives 3/null/42.
        /// </summary>
        private static string MakeRejectMessageBody(User user, Cyrovio.TimeAttendance.BusinessLayer.TimeSheet time)
        {
            StringBuilder body = new StringBuilder();
            string position = time.ApprovePosition != null ? ((byte)time.ApprovePosition).ToString() : "null";
            string sex = (user.SexID == (int)Sex.Female) ? "Ms. " : "Mr. ";
            body.Append("Dear " + sex + user.LastName);
            body.Append("<br/>");
            body.Append("<br/>");
            body.Append("Please check following link:");
            body.Append("<br/>");
            body.Append(string.Format(" <a href='http://timesheet.example:4444/home/timesheet/eventView/{0}/{1}/{2}/'>برای دیدن لیست تأیید درخواست روی اینجا کلیک نمایید</a>", (byte)time.EventType, position, time.ID));
            body.Append("<br/>");
            body.Append("<br/>");
            body.Append("Best Regards,");
            body.Append("<br/>");
            body.Append("System Admin");
            body.Append("<br/>");
            body.Append("Timesheet Management System");

            return body.ToString();
        }
    }
}
