/*
 * Drives the transmittal and transmittal-document API end to end through a ProgramHost. A shared
 * setup creates a client, a subcontractor and a project through the API, then writes WBS,
 * document, task and approval rows straight into SQL. One test walks a transmittal from creation
 * through update, lookups, approved-document queries and deletion. The other adds percentage rules
 * and checks the progress tree computed from those same seeded rows.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class TransmittalTests
    {
        /// <summary>
        /// Passed as the customerType id of the two setup customers; the lookup checks below expect
        /// transmittal type 1 to list only the first and type 3 only the second.
        /// </summary>
        private const string ClientType = "6a0e2f57-2c5e-4b8e-9d43-1c1a7d0f0001";
        private const string SubcontractorType = "6a0e2f57-2c5e-4b8e-9d43-1c1a7d0f0002";

        /// <summary>
        /// A project (P6 id 55) with a client and a subcontractor, its WBS (REF with A and B) and two
        /// planned tasks for the documents DOC-1 (under B) and DOC-2 (under A).
        /// </summary>
        private static (string project, string client, string subcontractor) Setup(ProgramHost host)
        {
            // Signing in comes first so every Post and Get runs as a signed-in user; the Anonymous
            // calls later expect Unauthorized without it.
            host.SignIn();
            // Post answers with an integer key, but projects link customers by the string
            // customerId, so each new customer is read back through GetSingle to get that value.
            Func<string, string, string> customer = (name, type) =>
                (string)host.GetOk("api/Customer/GetSingle/" + (int)host.PostOk("api/Customer/Post", new { customerName = name, customerType = new { id = type } }))["model"]["customerId"];
            var client = customer("Acme", ClientType);
            var subcontractor = customer("Sub", SubcontractorType);
            // The projectP3 id 55 matches the proj_id and ProjectID 55 values in the seeded rows
            // below.
            var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true, projectP3 = new { id = 55 },
                projectCustomers = new[] { new { customerId = client }, new { customerId = subcontractor } } });
            // The string projectId, not the integer key, is what the seeded rows and most later
            // routes use.
            var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
            // WBS 100 (REF) is the parent of 101 (A) and 102 (B), and TASKDOC puts DOC-1 under B
            // and DOC-2 under A. The weights 1 and 3 give the 15% in DocumentProgress. The classes
            // and categories are what the PCT conditions test. Only task 1 gets approval rows, and
            // its last is 'final'.
            host.Sql($@"
INSERT INTO VWBSProject (ProjectID, proj_id, wbs_short_name, parent_wbs_id, wbs_id, wbs_name) VALUES
 ('{project}', 55, 'REF', NULL, 100, 'Refinery'), ('{project}', 55, 'A', 100, 101, 'Area A'), ('{project}', 55, 'B', 100, 102, 'Area B');
INSERT INTO TPrimaveraDocument (ProjectID, DocumentNo, DocumentName, Weight, Class, CreationDate) VALUES
 (55, 'DOC-1', 'Plot plan', 1, 'A', '2024-01-01'), (55, 'DOC-2', 'P&ID', 3, 'B', '2024-01-01');
INSERT INTO TASKDOC (ProjectID, proj_id, doc_id, doc_short_name, doc_catg_name, wbs_id, task_id, dueDate) VALUES
 ('{project}', 55, 1, 'DOC-1', 'Drawing', 102, 1, '2024-02-01'), ('{project}', 55, 2, 'DOC-2', 'Diagram', 101, 2, '2024-02-01');
INSERT INTO TTask (ID, TaskType, Subject, DocumentTitle, TaskStatus, ProgressPercent, ProjectID, DisciplineID, CreationUserID, CreationDate) VALUES
 (1, 2, 'DOC-1', 'Plot plan', 12, 0, '{project}', 2, 1, '2024-01-01'), (2, 2, 'DOC-2', 'P&ID', 12, 0, '{project}', 2, 1, '2024-01-01');
INSERT INTO TTaskApproval (TaskID, FlowState, FileDirection, CreationUserID, CreationDate) VALUES (1, 2, 'first', 1, '2024-01-01'), (1, 12, 'final', 1, '2024-01-02');");
            return (project, client, subcontractor);
        }

        /// <summary>
        /// With no files passed, params gives an empty array, so the document is posted with no
        /// attachments; purposeOfIssue id 1 is read back later as IFA.
        /// </summary>
        private static object Document(int transmittalId, int taskId, string documentNo, string project, params object[] files) =>
            new { transmittal = new { id = transmittalId }, taskId, documentNo, documentTitle = documentNo + " title", projectId = project, disciplineId = 2,
                  disciplineName = "Mechanical", revision = "0", purposeOfIssue = new { id = 1 }, fileAttachs = files };

        // J76-J89
        [Fact]
        public void Transmittals()
        {
            // Each test builds and disposes its own host, so the seeded rows are not shared
            // between tests.
            using (var host = new ProgramHost())
            {
                var (project, client, subcontractor) = Setup(host);
                Assert.Equal(client, (string)Assert.Single(host.GetOk($"api/transmittal/GetLookups/{project}/1")["customers"])["id"]);
                Assert.Equal(subcontractor, (string)Assert.Single(host.GetOk($"api/transmittal/GetLookups/{project}/3")["customers"])["id"]);
                // The order of the titles is asserted, not just the set.
                Assert.Equal(new[] { "IFA", "IFI", "IFC", "AFC" }, host.GetOk("api/transmittalDocument/GetLookups/1")["purposeOfIssues"].Select(p => (string)p["title"]));

                // Kept in a variable so the update below can resend the same fields with only the
                // number changed.
                var transmittal = new { customer = new { id = client }, projectId = project, transmittalNo = "TR-1", transmittalType = 1, transmittalDate = new DateTime(2024, 3, 1) };
                var id = (int)host.PostOk("api/Transmittal/Post", transmittal);
                // Only DOC-1 gets a file, and its new id is kept to read the attachment back.
                var first = (int)host.PostOk("api/TransmittalDocument/Post", Document(id, 1, "DOC-1", project, new { fileName = "plot.pdf", path = "api/files/get/1/x/1/1/1/plot/pdf", fileSize = 10 }));
                host.PostOk("api/TransmittalDocument/Post", Document(id, 2, "DOC-2", project));

                var document = host.GetOk("api/TransmittalDocument/GetSingle/" + first)["model"];
                Assert.Equal("plot.pdf", (string)Assert.Single(document["fileAttachs"])["fileName"]);
                Assert.Equal("IFA", (string)document["purposeOfIssue"]["title"]);
                Assert.Equal("TR-1", (string)document["transmittal"]["transmittalNo"]);
                var stored = host.GetOk("api/Transmittal/GetSingle/" + id)["model"];
                Assert.Equal("Acme", (string)stored["customer"]["title"]);
                // Both posted documents hang off the one transmittal.
                Assert.Equal(2, stored["transmittalDocuments"].Count());

                // Posting with an existing id updates that transmittal instead of adding one, so a
                // single TR-1A is listed next.
                host.PostOk("api/Transmittal/Post", new { id, transmittal.customer, transmittal.projectId, transmittalNo = "TR-1A", transmittal.transmittalType, transmittal.transmittalDate });
                Assert.Equal("TR-1A", (string)Assert.Single(host.GetOk("api/Transmittal/AllTransmittal/" + project)["data"])["transmittalNo"]);
                Assert.Equal(2, host.GetOk("api/TransmittalDocument/AllTransmittalDocuments/" + project)["data"].Count());
                // Both documents count as issued, with or without a file.
                Assert.Equal(2, host.GetOk("api/TransmittalDocument/IssuedTransmittalDocuments/" + project)["data"].Count());
                // Tasks whose documents went to the client, by WBS short name: DOC-2 (A) before DOC-1 (B).
                Assert.Equal(new[] { "DOC-2", "DOC-1" }, host.GetOk($"api/transmittalDocument/AllApprovedDocuments/{project}/{client}")["data"].Select(d => (string)d["documentNo"]));
                // The client's transmittal does not count for the subcontractor, so its list is
                // empty.
                Assert.Empty(host.GetOk($"api/transmittalDocument/AllApprovedDocuments/{project}/{subcontractor}")["data"]);
                // Task 1 has two approval rows, and the 'final' one is returned. Task 2 has none,
                // so its model is null.
                Assert.Equal("final", (string)host.GetOk("api/TransmittalDocument/ApprovedDocumentFile/1")["model"]["fileDirection"]);
                Assert.Equal(JTokenType.Null, host.GetOk("api/TransmittalDocument/ApprovedDocumentFile/2")["model"].Type);

                // The engineering-manager lookup below is expected to return the combined name
                // shown once this position is posted for user 1.
                host.PostOk("api/OrganizationPosition/Post", new { user = new { id = 1 }, position = new { id = 36 }, discipline = new { id = 2 } });
                Assert.Equal("System Administrator - Engineering Manager", (string)host.GetOk("api/transmittal/OrganizationEngineeringManager")["model"]["name"]);

                // With the client taken off the project, its transmittal shows no customer name.
                host.PostOk("api/Project/Post", new { id = (int)host.GetOk("api/Project/SingleProject/" + project)["model"]["id"], projectName = "Refinery", projectId = project, isActive = true, projectP3 = new { id = 55 }, projectCustomers = new[] { new { customerId = subcontractor } } });
                Assert.Equal(JTokenType.Null, Assert.Single(host.GetOk("api/Transmittal/AllTransmittal/" + project)["data"])["customer"]["title"].Type);
                Assert.Equal(JTokenType.Null, host.GetOk("api/Transmittal/GetSingle/" + id)["model"]["customer"]["title"].Type);

                // A transmittal that still has documents cannot be deleted.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/Transmittal/Delete", new { id }).StatusCode);
                // An anonymous delete is rejected before any document is removed, so index 0 still
                // exists for the loop below.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/TransmittalDocument/Delete", new { id = (int)host.GetOk("api/TransmittalDocument/AllTransmittalDocuments/" + project)["data"][0]["id"] }));
                // The list is fetched once and each document is deleted in turn, which clears the
                // way for the transmittal delete.
                foreach (var d in host.GetOk("api/TransmittalDocument/AllTransmittalDocuments/" + project)["data"])
                    host.PostOk("api/TransmittalDocument/Delete", new { id = (int)d["id"] });
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Transmittal/Delete", new { id }));
                // A successful delete answers with the deleted transmittal's id.
                Assert.Equal(id, (int)host.PostOk("api/Transmittal/Delete", new { id }));
                Assert.Empty(host.GetOk("api/Transmittal/AllTransmittal/" + project)["data"]);
            }
        }

        // J90
        [Fact]
        public void DocumentProgress()
        {
            using (var host = new ProgramHost())
            {
                // The subcontractor is not needed, since progress is computed only for the client.
                var (project, client, _) = Setup(host);
                var id = (int)host.PostOk("api/Transmittal/Post", new { customer = new { id = client }, projectId = project, transmittalNo = "TR-1", transmittalType = 1, transmittalDate = new DateTime(2024, 3, 1) });
                host.PostOk("api/TransmittalDocument/Post", Document(id, 1, "DOC-1", project));
                host.PostOk("api/TransmittalDocument/Post", Document(id, 2, "DOC-2", project));
                // At issue for approval, class A reaches 60% when the category is not a Datasheet, class B 50% when it is not a Diagram.
                host.PostOk("api/PCT/Post", new { customer = new { id = client }, project = new { id = project }, purposeOfIssue = new { id = 1 }, documentClass = "A", pct = 60.0,
                    conditions = new[] { new { id = 0, feild = 3, conditionOprand = 2, value = "Datasheet" } } });
                host.PostOk("api/PCT/Post", new { customer = new { id = client }, project = new { id = project }, purposeOfIssue = new { id = 1 }, documentClass = "B", pct = 50.0,
                    conditions = new[] { new { id = 0, feild = 3, conditionOprand = 2, value = "Diagram" } } });

                // The result is a flat list holding both document nodes and WBS nodes.
                var tree = host.PostOk("api/Transmittal/CalculatePCTDocuments", new { projectId = project, customerId = client, planDate = new DateTime(2024, 6, 1) })["data"];
                // Document nodes match on docNo. WBS nodes have a null docNo and match on their
                // short name. Single fails the test if a key matches zero nodes or more than one.
                Func<string, JToken> node = key => tree.Single(n => (string)n["docNo"] == key || (n["docNo"].Type == JTokenType.Null && (string)n["wbsShortName"] == key));
                // DOC-1 is class A with category Drawing, which is not Datasheet, so the 60% rule
                // applies.
                Assert.Equal(60, (double)node("DOC-1")["pct"]);
                Assert.Equal("TR-1", (string)node("DOC-1")["lastTransmittal"]["transmittalNo"]);
                // DOC-2 is class B with category Diagram, so the "not Diagram" condition fails and
                // it stays at 0.
                Assert.Equal(0, (double)node("DOC-2")["pct"]);
                // B holds only DOC-1, so it takes DOC-1's 60.
                Assert.Equal(60, (double)node("B")["pct"]);
                // The code joins the parent short name and the node's own short name with a dot.
                Assert.Equal("REF.B", (string)node("B")["wbsCode"]);
                // The project's progress is weighted by the documents' weights: 60 x 1 / (1 + 3).
                Assert.Equal(15, (double)node("REF")["pct"]);
                // The root's weight is the sum of its documents' weights: 1 + 3 = 4.
                Assert.Equal(4, (double)node("REF")["weight"]);
            }
        }
    }
}
