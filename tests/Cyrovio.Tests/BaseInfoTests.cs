/*
 * Tests the percent-complete level endpoints and the document weight upload end to end through a
 * ProgramHost, which signs in, seeds rows with raw SQL and calls the API. PctLevels creates a
 * customer and a project through the API, because the level lookups and the level itself refer to
 * them by the string ids read back from GetSingle. It then creates, edits, rejects and deletes one
 * level. PrimaveraWeights seeds a project and two documents, uploads workbooks built by Sheet in
 * both xlsx and xls form, and checks the stored weights, the report for a non-numeric weight and
 * the refusal of a file type that is not supported.
 */
using System.IO;
using System.Linq;
using System.Net;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Cyrovio.Tests
{
    public class BaseInfoTests
    {
        // J36-J43
        [Fact]
        public void PctLevels()
        {
            // The host lives only inside this using block, so everything the test creates is set
            // up and torn down with it.
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Seeds the only document category row, which the DocumentStatuse lookup later
                // returns as its single documentType entry.
                host.Sql(@"INSERT INTO VTaskDocument (Id, ProjId, ProjectID, DisciplineId, doc_catg_id, doc_catg_name, wbs_id, task_id)
                           VALUES (1, 55, '11111111-0000-0000-0000-000000000001', 2, 9, 'Drawing', 1, 1);");
                // Post returns the integer key, but the other payloads and routes need the
                // customerId string, so each record is read back through GetSingle.
                var customerId = (int)host.PostOk("api/Customer/Post", new { customerName = "Acme", customerType = new { id = "6a0e2f57-2c5e-4b8e-9d43-1c1a7d0f0001" } });
                var customer = (string)host.GetOk("api/Customer/GetSingle/" + customerId)["model"]["customerId"];
                // Linking the customer in projectCustomers is what makes ProjectCustomers return
                // exactly that customer for this project.
                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true, projectCustomers = new[] { new { customerId = customer } } });
                var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];

                Assert.Equal("Acme", (string)Assert.Single(host.GetOk("api/pct/ProjectCustomers/" + project)["data"])["title"]);
                Assert.Contains("IFA", host.GetOk("api/PCT/PurposeOfIssues")["data"].Select(p => (string)p["title"]));
                Assert.Equal("Refinery", (string)Assert.Single(host.GetOk("api/PCT/AllProjects")["data"])["title"]);
                // One call returns both the documentStatus list and the documentType list.
                var statuses = host.GetOk("api/PCT/DocumentStatuse");
                Assert.Contains("A", statuses["documentStatus"].Select(p => (string)p["title"]));
                Assert.Equal("Drawing", (string)Assert.Single(statuses["documentType"])["title"]);

                // The conditions go in with id 0, and their stored ids are read back below for the
                // edit.
                var level = new
                {
                    customer = new { id = customer }, project = new { id = project }, purposeOfIssue = new { id = 1 }, documentClass = "A", pct = 40.0,
                    conditions = new[] { new { id = 0, feild = 1, conditionOprand = 1, value = "A" }, new { id = 0, feild = 2, conditionOprand = 1, value = "0" } }
                };
                var id = (int)host.PostOk("api/PCT/Post", level);
                var stored = host.GetOk("api/PCT/GetSingle/" + id)["model"];
                // The conditions come back in the order they were posted, each with its value.
                Assert.Equal(new[] { "A", "0" }, stored["conditions"].Select(c => (string)c["value"]));
                Assert.Equal("Acme", (string)stored["customer"]["title"]);
                Assert.Equal("Refinery", (string)stored["project"]["title"]);
                Assert.Equal("IFA", (string)stored["purposeOfIssue"]["title"]);

                // Posting the level without its second condition removes that condition; the first takes its new value.
                var kept = (int)stored["conditions"][0]["id"];
                // Posting again with the level's id edits it in place, and the customer, project,
                // purpose and class are reused from the first payload.
                host.PostOk("api/PCT/Post", new { id, level.customer, level.project, level.purposeOfIssue, level.documentClass, pct = 45.0, conditions = new[] { new { id = kept, feild = 1, conditionOprand = 1, value = "A-changed" } } });
                // Assert.Single on AllPCTs shows the edit replaced the level rather than adding a
                // second one.
                var edited = Assert.Single(host.GetOk("api/PCT/AllPCTs")["data"]);
                Assert.Equal(45.0, (double)edited["pct"]);
                // Joining the id and the value proves that the one remaining condition kept its id
                // and took the new value.
                Assert.Equal(kept + " A-changed", $"{Assert.Single(edited["conditions"])["id"]} {edited["conditions"][0]["value"]}");

                // A purpose of issue that does not exist is refused by the database.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/PCT/Post", new { level.customer, level.project, purposeOfIssue = new { id = 999 }, level.documentClass, level.pct }).StatusCode);

                // Anonymous sends the delete without a signed-in session, and it must be refused
                // before the signed-in delete below.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/PCT/Delete", new { id }));
                // A successful delete returns the deleted id.
                Assert.Equal(id, (int)host.PostOk("api/PCT/Delete", new { id }));
                Assert.Empty(host.GetOk("api/PCT/AllPCTs")["data"]);
            }
        }

        // J91-J92
        [Fact]
        public void PrimaveraWeights()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Project 55 and its two documents are what the upload route's trailing 55 and the
                // sheets' document numbers refer to.
                host.Sql(@"INSERT INTO VPrimaveraProject (ID, Title) VALUES (55, 'REF-P6');
                           INSERT INTO TPrimaveraDocument (ProjectID, DocumentNo, DocumentName, CreationDate)
                           VALUES (55, 'DOC-1', 'Plot plan', '2024-01-01'), (55, 'DOC-2', 'P&ID', '2024-01-01');");

                // Each upload sets one known document's row, while the extra DOC-9 row that Sheet
                // adds matches no seeded document and the upload still returns OK.
                Assert.Equal(HttpStatusCode.OK, host.Upload("api/PMDocument/UpdateDocumentWeight/55", ("weights.xlsx", Sheet(new XSSFWorkbook(), "DOC-1", 2.5, 3, "A"))).StatusCode);
                // The same content as an xls workbook checks the older binary format as well as
                // xlsx.
                Assert.Equal(HttpStatusCode.OK, host.Upload("api/PMDocument/UpdateDocumentWeight/55", ("weights.xls", Sheet(new HSSFWorkbook(), "DOC-2", 4, 1.5, "B"))).StatusCode);

                var documents = host.GetOk("api/PMDocument/AllDocuments/55")["data"];
                // Each line reads number, weight, sub weight, class and project title, so both
                // uploads are checked together.
                Assert.Equal(new[] { "DOC-1 2.5 3 A REF-P6", "DOC-2 4 1.5 B REF-P6" },
                    documents.Select(d => $"{d["documentNo"]} {d["weight"]} {d["subWeight"]} {d["classDoc"]} {d["project"]}"));

                // An empty subcontractor weight is stored as none; a weight that is not a number is reported and its row kept.
                Assert.Equal(HttpStatusCode.OK, host.Upload("api/PMDocument/UpdateDocumentWeight/55", ("weights.xlsx", Sheet(new XSSFWorkbook(), "DOC-2", 5, null, "B"))).StatusCode);
                // This upload changes nothing for DOC-1: its values after the report are still
                // 2.5, 3 and A.
                Assert.Contains("DOC-1: the weight 'n/a' is not a number", ProgramHost.Json(host.Upload("api/PMDocument/UpdateDocumentWeight/55", ("weights.xlsx", Sheet(new XSSFWorkbook(), "DOC-1", 2, "n/a", "C")))).ToString());
                // "DOC-2 5  B" has two spaces because the empty sub weight cell was stored as no
                // value.
                Assert.Equal(new[] { "DOC-1 2.5 3 A", "DOC-2 5  B" }, host.GetOk("api/PMDocument/AllDocuments/55")["data"].Select(d => $"{d["documentNo"]} {d["weight"]} {d["subWeight"]} {d["classDoc"]}"));

                // A .csv name with a one-byte body is refused as BadRequest whatever its content.
                var refused = host.Upload("api/PMDocument/UpdateDocumentWeight/55", ("weights.csv", new byte[] { 1 }));
                Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
                Assert.Contains("not supported", ProgramHost.Json(refused).ToString());
            }
        }

        /// <summary>
        /// A workbook of a header row and one document's weights, class and an unknown document; a
        /// text subcontractor weight is written as text, a null one leaves its cell empty.
        /// </summary>
        private static byte[] Sheet(IWorkbook workbook, string documentNo, double weight, object subcontractorWeight, string documentClass)
        {
            // Row 0 has only the first header cell, row 1 holds the document under test, and row 2
            // holds the unknown DOC-9.
            var sheet = workbook.CreateSheet("Weights");
            var header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("Document");
            var row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue(documentNo);
            row.CreateCell(1).SetCellValue(weight);
            if (subcontractorWeight is string) row.CreateCell(2).SetCellValue((string)subcontractorWeight);
            else if (subcontractorWeight != null) row.CreateCell(2).SetCellValue(System.Convert.ToDouble(subcontractorWeight));
            row.CreateCell(3).SetCellValue(documentClass);
            var unknown = sheet.CreateRow(2);
            unknown.CreateCell(0).SetCellValue("DOC-9");
            unknown.CreateCell(1).SetCellValue(1);
            unknown.CreateCell(2).SetCellValue(1);
            unknown.CreateCell(3).SetCellValue("C");
            // The bytes follow the workbook type passed in: XSSFWorkbook gives xlsx and
            // HSSFWorkbook gives xls.
            using (var stream = new MemoryStream())
            {
                workbook.Write(stream);
                return stream.ToArray();
            }
        }
    }
}
