/*
 * Runs the IDC workflow end to end through the HTTP API. Two users hold position 7 in Mechanical
 * and Electrical on a new project, and a planned task is created with an uploaded file. A letter
 * IDC on another entity is posted first so that the inbox lists have something to tell apart. The
 * task's IDC is then read back and checked against the mail folder and the inbox and lookup
 * endpoints. After that it is completed, a post with a bad discipline is refused, and the IDC is
 * deleted and posted again.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class IdcTests
    {
        // J49-J60: Civil sends a planned task's document with a file to Mechanical and Electrical;
        // each is mailed (position 7) and has it in its inbox until the IDC is completed, then
        // the IDC is found by its task, proposed again for the document and deleted with its file.
        [Fact]
        public void Idc()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true });
                var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                // Disciplines 2 and 3 are the ones read back below as Mechanical and Electrical.
                foreach (var (name, discipline) in new[] { ("mech", 2), ("elec", 3) })
                {
                    var user = (int)host.PostOk("api/SecurityUser/Post", new { username = name, password = "secret", firstName = name, lastName = name.ToUpper(), gender = 3, isActive = true, personelCode = name, companyEmail = name + "@example.com" });
                    host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = user }, position = new { id = 7 }, discipline = new { id = discipline } });
                }
                var taskId = (int)host.PostOk("api/PlannedTask/Post", new { documentNo = "DOC-1", documentTitle = "Plot plan", projectId = project, disciplineId = 1, priority = new { id = 2 }, currentState = 1 });
                var href = (string)host.PostOk("api/files/upload/3/Idc/1/" + taskId, null, ("loads.pdf", Encoding.UTF8.GetBytes("nozzle loads")))["href"];

                // Builds one distribution row from a discipline, a response status and a due day.
                Func<int, int, int, object> distribution = (discipline, status, day) => new { discipline = new { id = discipline }, responseStatus = status, dueDate = new DateTime(2024, 7, day), comment = "Check" };
                // The letter is distributed to Mechanical only, so it shows up in discipline 2's
                // lists and not in discipline 3's.
                var letter = (int)host.PostOk("api/Idc/Post", new { entityId = 77, entityType = 11, projectId = project, desciplineId = 1, description = "Letter", distributions = new[] { distribution(2, 1, 1) } });
                var idc = new { entityId = taskId, entityType = 4, projectId = project, desciplineId = 1, description = "Nozzle loads", fileDirection = "Out",
                    distributions = new[] { distribution(2, 0, 5), distribution(3, 3, 9) }, fileAttachs = new[] { new { fileName = "loads.pdf", path = href, fileSize = 12 } } };
                var id = (int)host.PostOk("api/Idc/Post", idc);

                var stored = host.GetOk("api/Idc/GetSingle/" + id)["model"];
                Assert.Equal("Civil 1 System Administrator Nozzle loads", $"{stored["desciplineName"]} {stored["status"]} {stored["creationUser"]} {stored["description"]}");
                // The response statuses posted as 0 and 3 come back as 2 and 3, so the zero status
                // posted for Mechanical is stored as 2.
                Assert.Equal(new[] { "Mechanical 2", "Electrical 3" }, stored["distributions"].Select(d => $"{d["discipline"]["title"]} {d["responseStatus"]}"));
                Assert.Equal(href, (string)Assert.Single(stored["fileAttachs"])["path"]);
                Assert.Equal(new[] { 2, 3 }, host.GetOk("api/Idc/IdcDistributions/" + id)["data"].Select(d => (int)d["discipline"]["id"]));
                // The titles are sorted so the check does not depend on the order the endpoint
                // returns.
                Assert.Equal(new[] { "Electrical", "Mechanical" }, host.GetOk("api/Idc/IdcDisciplines/" + project)["data"].Select(d => (string)d["title"]).OrderBy(t => t));

                // One mail per distributed discipline, to its position-7 holder; the letter sends none.
                var mails = Directory.GetFiles(Path.Combine(host.AppData, "mail"), "*.eml").Select(File.ReadAllText).ToList();
                // Directory.GetFiles gives no guaranteed order, so the To addresses are sorted
                // before comparing.
                Assert.Equal(new[] { "elec@example.com", "mech@example.com" }, mails.Select(m => Regex.Match(m, @"To: (\S+)").Groups[1].Value).OrderBy(m => m));
                Assert.All(mails, m => Assert.Contains("Subject: Refinery - DOC-1 - Plot plan", m));
                Assert.All(mails, m => Assert.Contains($"/home/procurement/idc/{id}/{taskId}/4", m));

                // Inboxes: the receivers owe replies, the originator owes nothing yet.
                Func<string, int, JToken> list = (action, discipline) => host.PostOk("api/Idc/" + action, new { id = project, roles = new[] { new { positionId = 7, disciplineId = (int?)discipline } } })["data"];
                // The later IDC is listed before the earlier letter.
                Assert.Equal(new[] { id, letter }, list("IdcCartable", 2).Select(i => (int)i["id"]));
                Assert.Equal("DOC-1", (string)list("IdcCartable", 3).Single()["documentNo"]);
                Assert.Empty(list("IdcCartable", 1));
                // The task inbox for Mechanical holds the letter but not the IDC posted against
                // the planned task.
                Assert.Equal(letter, (int)list("TaskIdcCartable", 2).Single()["id"]);
                Assert.Equal(letter, (int)list("TaskIdcs", 1).Single()["id"]);
                Assert.Empty(list("VendorIdcs", 2));

                // The lookup keys on entity id and type together, since the same task id with type
                // 1 finds nothing.
                Assert.Equal(id, (int)host.GetOk($"api/idc/EntityIdc/{taskId}/4")["model"]["id"]);
                Assert.Equal(JTokenType.Null, host.GetOk($"api/idc/EntityIdc/{taskId}/1")["model"].Type);
                // AutoIdc proposes distributions from the stored IDC of a document number:
                // discipline and response-status pairs for DOC-1, and nothing for an unknown
                // number.
                Assert.Equal(new[] { "2:2", "3:3" }, host.GetOk("api/idc/AutoIdc/DOC-1")["data"].Select(d => $"{d["discipline"]["id"]}:{d["responseStatus"]}"));
                Assert.Empty(host.GetOk("api/idc/AutoIdc/DOC-9")["data"]);

                host.PostOk("api/Idc/CompleteIdc", new { id });
                // Completing the IDC moves its status from 1 to 3 and empties Electrical's inbox.
                Assert.Equal(3, (int)host.GetOk("api/Idc/GetSingle/" + id)["model"]["status"]);
                Assert.Empty(list("IdcCartable", 3));

                // An originating discipline that does not exist is refused by the database.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/Idc/Post", new { entityId = taskId, entityType = 4, projectId = project, desciplineId = 999 }).StatusCode);

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Idc/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/Idc/Delete", new { id }));
                Assert.Equal(JTokenType.Null, host.GetOk("api/Idc/GetSingle/" + id)["model"].Type);
                Assert.Equal(JTokenType.Null, host.GetOk($"api/idc/EntityIdc/{taskId}/4")["model"].Type);
                // The next IDC takes the freed id and none of the deleted one's files.
                Assert.Equal(id, (int)host.PostOk("api/Idc/Post", new { idc.entityId, idc.entityType, idc.projectId, idc.desciplineId, idc.distributions }));
                Assert.Empty(host.GetOk("api/Idc/GetSingle/" + id)["model"]["fileAttachs"]);
            }
        }
    }
}
