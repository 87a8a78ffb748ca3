/*
 * Drives the file endpoints through a running host. A file is uploaded with and without a token,
 * then downloaded by the link it returns, and finally archived under the project's data-center
 * path. Archiving needs the seeded document rows and a project whose path is set, so the project
 * is saved twice, first without the path and then with it. The archive folder is a fresh temp
 * directory that is deleted at the end.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Xunit;

namespace Cyrovio.Tests
{
    public class FileTests
    {
        // J44-J48: upload a file, download it, archive it into the project's data center and
        // archive a transmittal file.
        [Fact]
        public void Files()
        {
            // A GUID in "N" form keeps each run's archive folder apart from the others.
            var archive = Path.Combine(Path.GetTempPath(), "cyrovio-archive-" + Guid.NewGuid().ToString("N"));
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // The seeded task document gives DOC-1 the category Drawing, which turns up as a
                // folder in the archived path below.
                host.Sql("INSERT INTO TPrimaveraDocument (ProjectID, DocumentNo, CreationDate) VALUES (55, 'DOC-1', '2024-01-01');" +
                         "INSERT INTO TASKDOC (ProjectID, proj_id, doc_id, doc_short_name, doc_catg_name, wbs_id, task_id, dueDate) VALUES ('11111111-0000-0000-0000-000000000001', 55, 1, 'DOC-1', 'Drawing', 1, 1, '2024-06-01');");
                var content = Encoding.UTF8.GetBytes("plot plan");
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/files/upload/3/Drawings/7/42", new MultipartFormDataContent { { new ByteArrayContent(content), "file", "plot plan.pdf" } }));
                var href = (string)host.PostOk("api/files/upload/3/Drawings/7/42", null, ("plot plan.pdf", content))["href"];
                Assert.StartsWith("api/files/get/3/Drawings/7/42/", href);
                // The link ends with the name and the extension as separate segments, so "plot
                // plan.pdf" becomes .../plot plan/pdf.
                Assert.EndsWith("/plot plan/pdf", href);
                var download = host.Get(href);
                Assert.Equal(content, download.Content.ReadAsByteArrayAsync().Result);
                Assert.Equal("attachment", download.Content.Headers.ContentDisposition.DispositionType);
                // Swapping the name segment for one that was never uploaded answers 404.
                Assert.Equal(HttpStatusCode.NotFound, host.Get(href.Replace("plot plan", "missing")).StatusCode);

                // No archive path in the project: both archive jobs answer with the message.
                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true });
                var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                var model = new { sourceUrl = href, projectId = project, discipline = "Civil", docNo = "DOC-1", rev = "0", type = "IFA", client = "Acme", transmittalNo = "TR-1" };
                Assert.Contains("default archive path", host.Post("api/files/SaveFileInDataCenter", model).Content.ReadAsStringAsync().Result);

                // Posting the same id and projectId updates the project instead of adding a second
                // one.
                host.PostOk("api/Project/Post", new { id = projectId, projectId = project, projectName = "Refinery", isActive = true, dataCenterPath = Path.Combine(archive, "Engineering") });
                host.PostOk("api/files/SaveFileInDataCenter", model);
                // The path segments follow the model: data-center path, discipline, document
                // category, document number, revision, type, client and transmittal number, then
                // the file name.
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(archive, "Engineering/Civil/Drawing/DOC-1/0/IFA/Acme/TR-1/plot plan.pdf")));
                host.PostOk("api/files/SaveTransmittalFileInDataCenter/Acme/TR-1/" + project, null, ("cover.pdf", content));
                // Transmittal files go beside the Engineering folder, under the parent of the
                // data-center path rather than inside it.
                Assert.True(File.Exists(Path.Combine(archive, "Transmittal/Transmital/Acme/TR-1/cover.pdf")));

                Assert.Equal(HttpStatusCode.OK, host.Get("api/common/SortFille").StatusCode);
            }
            Directory.Delete(archive, true);
        }
    }
}
