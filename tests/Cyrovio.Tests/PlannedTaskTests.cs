/*
 * Exercises the planned-task API end to end in one xUnit test against an in-process ProgramHost.
 * P6 view rows are seeded with raw SQL, and results are checked through the JSON the endpoints
 * return. Each step relies on what the step before left behind: the task created from the proposed
 * document is edited, moved through ChangeState, listed in role inboxes, reviewed by IDC, booked
 * on by a timesheet row and finally deleted. Mail is checked by reading .eml files from the host's
 * mail folder, and a HashSet makes each check see only the messages written since the previous
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    /// <summary>
    /// Holds no fields; all state lives in the ProgramHost created inside the test.
    /// </summary>
    public class PlannedTaskTests
    {
        // J61-J75: a task proposed from the schedule is created with a file, assigned to an expert,
        // rejected and taken back, reviewed by IDC and booked on, then deleted with its file and IDC.
        [Fact]
        public void PlannedTasks()
        {
            // Every call below goes to this one host, so rows, files and mails from earlier steps
            // stay visible to later assertions until the using block disposes it.
            using (var host = new ProgramHost())
            {
                // Signing in with no arguments sets the default user for the calls that follow;
                // the expert sign-in further down is undone by calling this again.
                host.SignIn();
                // Seeds P6 project 55. The project posted next points to it through projectP3.id,
                // and the task-document rows and the TaskDocuments request use the same 55.
                host.Sql("INSERT INTO VPrimaveraProject (ID, Title) VALUES (55, 'REF-P6');");
                // Post returns the new numeric row id; revisionPrefix "R" matches the "R0"
                // revision expected on the proposed task.
                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true, projectP3 = new { id = 55 }, revisionPrefix = "R" });
                // Most endpoints take this string key read back from the stored model, not the
                // numeric id returned by Post.
                var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                // Maps each user name to the id returned at creation, so later steps can pick the
                // expert by name.
                var users = new Dictionary<string, int>();
                // Creates two users, each holding one position (4 and 7) in discipline 2 of the
                // project. The one named bank later receives task-bank mail and sees the task in
                // the position-7 inbox.
                foreach (var (name, position) in new[] { ("expert", 4), ("bank", 7) })
                {
                    users[name] = (int)host.PostOk("api/SecurityUser/Post", new { username = name, password = "secret", firstName = "Mech", lastName = name, gender = 3, isActive = true, personelCode = name, companyEmail = name + "@example.com" });
                    host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = users[name] }, position = new { id = position }, discipline = new { id = 2 } });
                }
                // DOC-1 runs 2024-05-01 to 2024-06-01 and DOC-2 runs 2024-07-01 to 2024-09-01, so
                // against the due date 2024-06-30 only DOC-1 is expected to be proposed.
                host.Sql($@"INSERT INTO VTaskDocument (Id, ProjId, ProjectID, DocShortName, DocTitle, DisciplineName, DisciplineId, wbs_id, Start, Finish, task_id, PlanManHour) VALUES
                           (1, 55, '{project}', 'DOC-1', 'Plot plan', 'Mechanical', 2, 1, '2024-05-01', '2024-06-01', 1, 12.5),
                           (2, 55, '{project}', 'DOC-2', 'P&ID', 'Mechanical', 2, 1, '2024-07-01', '2024-09-01', 2, 30);");
                // Holds the mail files already reported; HashSet.Add returns false for a path seen
                // before, which is how mailed drops old messages.
                var seen = new HashSet<string>();
                // Each call returns one "recipient subject" string per .eml file not returned by
                // an earlier call, taken from the first To: and Subject: matches.
                // Directory.GetFiles gives no set order, so callers sort or use Single.
                Func<string[]> mailed = () => Directory.GetFiles(Path.Combine(host.AppData, "mail"), "*.eml").Where(seen.Add).Select(File.ReadAllText)
                    .Select(m => Regex.Match(m, @"To: (\S+)").Groups[1].Value + " " + Regex.Match(m, @"Subject: (.*)").Groups[1].Value.Trim()).ToArray();

                // The single proposal, for DOC-1, comes back as a JSON object that is reused below
                // as the body of the create request.
                var proposed = Assert.Single(host.PostOk("api/PlannedTask/TaskDocuments", new { projectId = 55, projId = project, dueDate = new DateTime(2024, 6, 30) })["data"]);
                // The fields are joined so one assertion checks document number, title, discipline
                // 2, revision R0 and the 12.5 man-hours taken from PlanManHour.
                Assert.Equal("DOC-1 Plot plan 2 R0 12.5", $"{proposed["documentNo"]} {proposed["documentTitle"]} {proposed["disciplineId"]} {proposed["revision"]} {proposed["estimateManHour"]}");
                // The file is uploaded first; the href returned is stored as the attachment path
                // and compared after the task is read back.
                var href = (string)host.PostOk("api/files/upload/3/Tasks/1/1", null, ("plot plan.pdf", Encoding.UTF8.GetBytes("plot plan")))["href"];
                // Id 0 makes the proposal post as a new task; Post then returns the id the task
                // was stored under.
                proposed["id"] = 0;
                // fileSize 9 is the UTF-8 byte count of "plot plan".
                proposed["fileAttachs"] = new JArray(new JObject { ["fileName"] = "plot plan.pdf", ["path"] = href, ["fileSize"] = 9 });
                var id = (int)host.PostOk("api/PlannedTask/Post", proposed);
                // Creation produces exactly one mail, addressed to the bank user.
                var created = Assert.Single(mailed());
                Assert.StartsWith("bank@example.com Task Created - Not Assigned - Due Date ", created);
                // The subject ends with project name, document number and title, the same tail
                // seen in the later state-change mails.
                Assert.EndsWith("  Refinery - DOC-1 - Plot plan", created);

                var task = host.GetOk("api/PlannedTask/GetSingle/" + id)["model"];
                // A new task reads back with state 0, revision R0 and task type 2.
                Assert.Equal("DOC-1 0 R0 2", $"{task["documentNo"]} {task["currentState"]} {task["revision"]} {task["taskType"]}");
                Assert.Equal(href, (string)Assert.Single(task["fileAttachs"])["path"]);
                // CreatedTasks for the same project and due date lists the new task.
                Assert.Equal(id, (int)Assert.Single(host.PostOk("api/PlannedTask/CreatedTasks", new { projId = project, dueDate = new DateTime(2024, 6, 30) })["data"])["id"]);

                task["documentTitle"] = "Plot plan rev A";
                // EditTask receives the whole model as read, with only the title changed.
                host.PostOk("api/PlannedTask/EditTask", task);
                // Reloads the task on each call, so assertions see what is stored rather than the
                // local copy.
                Func<JToken> stored = () => host.GetOk("api/PlannedTask/GetSingle/" + id)["model"];
                Assert.Equal("Plot plan rev A", (string)stored()["documentTitle"]);

                // Assigned (mail to the task bank), then to the expert (mail to the expert) with a new revision.
                host.PostOk("api/PlannedTask/ChangeState", new { entityId = id, flowState = 1, comment = "Assign" });
                // Passing expertUserId and rev on this step assigns the expert and moves the
                // revision from R0 to R1.
                host.PostOk("api/PlannedTask/ChangeState", new { entityId = id, flowState = 2, comment = "Please draw", expertUserId = users["expert"], rev = "R1" });
                // Both subjects carry the edited title, so subjects are built from the current
                // task. Sorting keeps the check independent of file order.
                Assert.Equal(new[] { "bank@example.com Refinery - DOC-1 - Plot plan rev A", "expert@example.com Refinery - DOC-1 - Plot plan rev A" }, mailed().OrderBy(m => m));
                task = stored();
                Assert.Equal("2 R1", $"{task["currentState"]} {task["revision"]}");
                // Each approval step records state, comment and expert full name. The first step
                // names no expert, hence the trailing space in "1 Assign ".
                Assert.Equal(new[] { "1 Assign ", "2 Please draw Mech expert" }, task["approvalStates"].Select(a => $"{a["flowState"]} {a["comment"]} {a["expertUser"]}"));

                // Queries the project inbox for one role of the given position and discipline,
                // where the discipline may be null, and returns the data array.
                Func<int, int?, JToken> inbox = (position, discipline) => host.PostOk("api/PlannedTask/PlannedTaskCartable", new { id = project, roles = new[] { new { positionId = position, disciplineId = discipline } } })["data"];
                // The bank position in discipline 2 still sees the task after it went to the
                // expert.
                Assert.Equal(id, (int)Assert.Single(inbox(7, 2))["id"]);
                // Position 13 with no discipline sees nothing.
                Assert.Empty(inbox(13, null));
                // The expert's own inbox is read while signed in as the expert.
                host.SignIn("expert", "secret");
                Assert.Equal(id, (int)Assert.Single(inbox(4, 2))["id"]);
                host.SignIn();

                // Rejected back to the expert, then the rejection is taken back.
                host.PostOk("api/PlannedTask/ChangeState", new { entityId = id, flowState = 3, comment = "Missing nozzle table" });
                // The rejection mails only the expert, with a "Rejected By PSL" prefix on the
                // subject.
                Assert.Equal("expert@example.com Rejected By PSL - Refinery - DOC-1 - Plot plan rev A", Assert.Single(mailed()));
                // One row is listed per rejection, carrying the task id and the rejection comment.
                var rejected = Assert.Single(host.PostOk("api/PlannedTask/RejectedPlannedTasks", new { id = project })["data"]);
                Assert.Equal($"{id} DOC-1 Missing nozzle table", $"{rejected["taskId"]} {rejected["documentNo"]} {rejected["comment"]}");
                // BacktoPreState receives the full current model.
                host.PostOk("api/PlannedTask/BacktoPreState", stored());
                task = stored();
                Assert.Equal(2, (int)task["currentState"]);
                // The rejection step is gone, leaving the two steps from assignment.
                Assert.Equal(2, task["approvalStates"].Count());
                Assert.Empty(host.PostOk("api/PlannedTask/RejectedPlannedTasks", new { id = project })["data"]);
                // Taking the rejection back sends no mail.
                Assert.Empty(mailed());

                // PlannedTasks filters by document number within the project.
                Assert.Equal(id, (int)Assert.Single(host.PostOk("api/PlannedTask/PlannedTasks", new { projId = project, documentNo = "DOC-1" })["data"])["id"]);
                Assert.Empty(host.PostOk("api/PlannedTask/PlannedTasks", new { projId = project, documentNo = "DOC-2" })["data"]);
                Assert.Equal("Plot plan rev A", (string)Assert.Single(host.PostOk("api/PlannedTask/ProjectPlannedTasks", new { id = project })["data"])["documentTitle"]);
                // Only the expert is listed for discipline 2 on this project, shown as first and
                // last name.
                Assert.Equal("Mech expert", (string)Assert.Single(host.GetOk($"api/common/UserExpertDiscipline/{project}/2")["data"])["name"]);

                // Electrical reviews the task by IDC; 1 h 45 min are booked on it.
                host.PostOk("api/Idc/Post", new { entityId = id, entityType = 4, projectId = project, desciplineId = 2, distributions = new[] { new { discipline = new { id = 3 } } } });
                // Books 08:00 to 09:45, that is 1.75 hours, by the expert on this task.
                host.Sql($@"INSERT INTO TTimeSheet (StartDate, EndDate, EventType, TaskID, CurrentStatus, ProjectID, OrganizationRoleID, CreationUserID, CreationDate, FiscalYearID)
                           VALUES ('2024-05-05 08:00:00', '2024-05-05 09:45:00', 2, {id}, 1, '{project}', 2, {users["expert"]}, '2024-05-05', 1403);");
                // Lists, for a position-4 role in the given discipline, the tasks it can book on
                // as "id taskType hours" joined by commas, or an empty string when there are none.
                Func<int, string> bookable = discipline => string.Join(", ", host.PostOk("api/PlannedTask/ProjectPerRoleIdcAndTasks", new { id = project, pmProjectId = projectId, roles = new[] { new { positionId = 4, disciplineId = discipline } } })["data"]
                    .Select(t => $"{t["id"]} {t["taskType"]} {t["timesheetHaur"]}"));
                // The owning discipline 2 sees the task as type 2, and the 1.75 hours show as 1.8,
                // one decimal place.
                Assert.Equal($"{id} 2 1.8", bookable(2));
                // Discipline 3, named in the IDC distribution, sees the same task as type 3.
                Assert.Equal($"{id} 3 1.8", bookable(3));
                // A discipline that neither owns nor reviews the task gets nothing.
                Assert.Equal("", bookable(4));
                // The same 1.8 hours comes back as actualTaskTime.
                Assert.Equal(1.8m, (decimal)host.PostOk("api/PlannedTask/GetDocumentPlanTimesheetTime", new { taskId = id })["actualTaskTime"]);

                // A task without a document number is refused.
                var refused = host.Post("api/PlannedTask/Post", new { documentTitle = "No number", projectId = project, disciplineId = 2, priority = new { id = 2 } });
                // Validation failures return status 500 with a JSON array of messages, here
                // exactly one.
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Equal("DocumentNo is required", (string)Assert.Single(ProgramHost.Json(refused)));

                // Anonymous returns just the status code; the task is still there for the
                // signed-in delete that follows.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/PlannedTask/Delete", new { id }));
                // Delete returns the id it removed.
                Assert.Equal(id, (int)host.PostOk("api/PlannedTask/Delete", new { id }));
                // GetSingle on a deleted id returns a null model rather than an error status.
                Assert.Equal(JTokenType.Null, host.GetOk("api/PlannedTask/GetSingle/" + id)["model"].Type);
                // The IDC posted for this task under entity type 4 is gone as well.
                Assert.Equal(JTokenType.Null, host.GetOk($"api/idc/EntityIdc/{id}/4")["model"].Type);
                Assert.Empty(host.PostOk("api/PlannedTask/ProjectPlannedTasks", new { id = project })["data"]);
                // The next task takes the freed id and none of the deleted one's files.
                Assert.Equal(id, (int)host.PostOk("api/PlannedTask/Post", new { documentNo = "DOC-1", projectId = project, disciplineId = 2, priority = new { id = 2 }, currentState = 1 }));
                // stored() now reads the new task under the reused id, and its attachment list is
                // empty.
                Assert.Empty(stored()["fileAttachs"]);
                // A task of a discipline without task-bank users is submitted with a comment.
                var electrical = (int)host.PostOk("api/PlannedTask/Post", new { documentNo = "DOC-3", projectId = project, disciplineId = 3, priority = new { id = 2 }, currentState = 1 });
                // This step and the next only need a success status; no state or mail is checked
                // after them.
                host.PostOk("api/PlannedTask/ChangeState", new { entityId = electrical, flowState = 10, comment = "No remarks" });
                host.PostOk("api/PlannedTask/ChangeState", new { entityId = electrical, flowState = 12 });
            }
        }
    }
}
