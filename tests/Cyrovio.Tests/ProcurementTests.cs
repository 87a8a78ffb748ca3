/*
 * Exercises the procurement API: items, vendors, requisitions (MRP) with their item lines,
 * documents and invited vendors, vendor correspondence, and the technical and commercial bid
 * evaluations. Each [Fact] starts its own ProgramHost, signs in and builds the rows it needs
 * through the same Post endpoints it tests, so the tests share only the Project key constant.
 * Reads go through GetSingle, list and lookup endpoints and are often flattened into one string
 * per assertion. Refusals are checked as status 500 with a message array, and deletes as 401 when
 * anonymous and as the returned id when signed in.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class ProcurementTests
    {
        /// <summary>
        /// Project key sent as projectId; the requisition tests post under it without creating a
        /// project row.
        /// </summary>
        private const string Project = "11111111-0000-0000-0000-000000000001";

        // J93-J98
        [Fact]
        public void Items()
        {
            // A fresh host per test means Single and Empty below see only rows this test made.
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // All lookups for the item form come from one call, keyed by list name.
                var lookups = host.GetOk("api/Item/GetLookups");
                Assert.Contains("Mechanical", lookups["categories"].Select(c => (string)c["title"]));
                // This order is not id order: unit id 1 reads back as Each and id 3 as Metre
                // below.
                Assert.Equal(new[] { "Metre", "Kilogram", "Each" }, lookups["unitOfMeasures"].Select(u => (string)u["title"]));

                // Kept as an object so the update and duplicate posts can reuse its description,
                // code and decipline.
                var item = new { title = "Gate valve", description = "Gate valve 6in 150#", code = "GV-6", unitOfMeasure = new { id = 1 }, decipline = new { id = 2, title = "Mechanical" } };
                var id = (int)host.PostOk("api/Item/Post", item);
                var stored = host.GetOk("api/Item/GetSingle/" + id)["model"];
                // Post sends unit id 1 and discipline id 2; the read resolves them to "Each" and
                // "Mechanical".
                Assert.Equal("GV-6 Each Mechanical", $"{stored["code"]} {stored["unitOfMeasure"]["title"]} {stored["decipline"]["title"]}");

                // Posting with the existing id updates the item: GetAll still holds one row, now
                // with unit 3, Metre.
                host.PostOk("api/Item/Post", new { id, title = "Gate valve 6in", item.description, item.code, unitOfMeasure = new { id = 3 }, item.decipline });
                Assert.Equal("Metre", (string)Assert.Single(host.GetOk("api/Item/GetAll")["data"])["unitOfMeasure"]["title"]);
                // GetItemsLookup shows the updated title.
                Assert.Equal("Gate valve 6in", (string)Assert.Single(host.GetOk("api/Item/GetItemsLookup")["data"])["title"]);

                // A new item with a description already in use is refused.
                var duplicate = host.Post("api/Item/Post", new { title = "Valve", item.description, item.decipline });
                Assert.Equal(HttpStatusCode.InternalServerError, duplicate.StatusCode);
                // The check only needs this message among those returned.
                Assert.Contains("Item Description is Duplicated!", ProgramHost.Json(duplicate).Select(m => (string)m));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Item/Delete", new { id }));
                // Delete returns the removed id, and GetAll is empty afterwards.
                Assert.Equal(id, (int)host.PostOk("api/Item/Delete", new { id }));
                Assert.Empty(host.GetOk("api/Item/GetAll")["data"]);
            }
        }

        // J99-J104
        [Fact]
        public void Vendors()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Creates an item of discipline 2 whose description equals its title and returns
                // its id.
                Func<string, int> item = title => (int)host.PostOk("api/Item/Post", new { title, description = title, decipline = new { id = 2 } });
                var valve = item("Gate valve");
                var pump = item("Pump");

                // Items are linked by id only; the vendor read back resolves them to titles.
                var id = (int)host.PostOk("api/Vendor/Post", new { name = "Acme Valves", shortName = "ACME", email = "sales@acme.example", contactName = "Ann", vendorItems = new[] { new { id = valve } } });
                var vendor = host.GetOk("api/Vendor/GetSingle/" + id)["model"];
                Assert.Equal("ACME sales@acme.example Ann", $"{vendor["shortName"]} {vendor["email"]} {vendor["contactName"]}");
                Assert.Equal("Gate valve", (string)Assert.Single(vendor["vendorItems"])["title"]);
                // The filter text "valve" finds the vendor through its item "Gate valve".
                Assert.Equal("Acme Valves", (string)Assert.Single(host.GetOk("api/vendor/VendorItemFilter/valve")["data"])["name"]);

                // Posting the vendor with the pump in place of the valve swaps its items.
                host.PostOk("api/Vendor/Post", new { id, name = "Acme Pumps", shortName = "ACME", vendorItems = new[] { new { id = pump } } });
                // The vendor ends up with the pump alone, so the posted list replaces the stored
                // one rather than adding to it.
                Assert.Equal("Pump", (string)Assert.Single(Assert.Single(host.GetOk("api/Vendor/GetAll")["data"])["vendorItems"])["title"]);
                // Once the valve is unlinked, the filter no longer finds the vendor.
                Assert.Empty(host.GetOk("api/vendor/VendorItemFilter/valve")["data"]);
                // The lookup title is the vendor's updated name.
                Assert.Equal("Acme Pumps", (string)Assert.Single(host.GetOk("api/Vendor/GetVendorsLookup")["data"])["title"]);

                // A vendor without a name is refused.
                var refused = host.Post("api/Vendor/Post", new { shortName = "NONAME" });
                // Same 500-with-messages form as the other refusals.
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Contains("Name is required", ProgramHost.Json(refused).Select(m => (string)m));

                // A vendor that still supplies items is deleted with them.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Vendor/Delete", new { id }));
                // Delete succeeds although the vendor still lists the pump.
                Assert.Equal(id, (int)host.PostOk("api/Vendor/Delete", new { id }));
                Assert.Empty(host.GetOk("api/Vendor/GetAll")["data"]);
            }
        }

        // J105-J111
        [Fact]
        public void Requisitions()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Seeds requisition document 501, MR-ME-001, for P6 project 55 in discipline 2.
                host.Sql("INSERT INTO VMRDocument (Id, MrProjId, MrShortName, MrTitle, DisciplineName, DisciplineId, StartDate, EndDate) VALUES (501, 55, 'MR-ME-001', 'Pumps requisition', 'Mechanical', 2, '2024-03-01', '2024-06-30');");
                // Documents are fetched by the P6 project id, the MrProjId of the seeded row.
                var document = Assert.Single(host.GetOk("api/MRP/GetMRDocuments/55")["data"]);
                Assert.Equal("MR-ME-001 Mechanical", $"{document["mrShortName"]} {document["disciplineName"]}");

                var itemId = (int)host.PostOk("api/Item/Post", new { title = "Pump", description = "Centrifugal pump", decipline = new { id = 2 } });
                // Acme supplies the pump; Bolt, posted next, supplies nothing.
                var vendorId = (int)host.PostOk("api/Vendor/Post", new { name = "Acme Pumps", vendorItems = new[] { new { id = itemId } } });
                host.PostOk("api/Vendor/Post", new { name = "Bolt Industries" });
                // VendorsLookup returns the vendors of the given item, so Bolt is left out.
                Assert.Equal("Acme Pumps", (string)Assert.Single(host.PostOk("api/MRP/VendorsLookup", new { ids = new[] { itemId } })["data"])["title"]);

                // Document id and number are taken from the fetched document, giving mrDocumentId
                // 501 and mrpNo MR-ME-001.
                var mrp = new { projectId = Project, disciplineId = 2, disciplineTitle = "Mechanical", mrDocumentId = (int)document["id"], mrpNo = (string)document["mrShortName"], title = "Pumps", planInquiryStart = new DateTime(2024, 3, 1) };
                var id = (int)host.PostOk("api/MRP/Post", mrp);
                // Item lines and vendor invitations are separate posts keyed by mrpId; GetSingle
                // returns them nested under items and vendors.
                host.PostOk("api/MRPItem/Post", new { mrpId = id, item = new { id = itemId }, quantity = 2 });
                host.PostOk("api/MRPVendor/Post", new { mrpId = id, vendor = new { id = vendorId } });
                var stored = host.GetOk("api/MRP/GetSingle/" + id)["model"];
                // The plan inquiry date reads back as the same DateTime.
                Assert.Equal(new DateTime(2024, 3, 1), (DateTime)stored["planInquiryStart"]);
                Assert.Equal("Pump", (string)Assert.Single(stored["items"])["title"]);
                Assert.Equal("Acme Pumps", (string)Assert.Single(stored["vendors"])["vendor"]["title"]);

                // The update resends every field along with the id; statusType 2 reads back
                // unchanged.
                host.PostOk("api/MRP/Post", new { id, mrp.projectId, mrp.disciplineId, mrp.disciplineTitle, mrp.mrDocumentId, mrp.mrpNo, title = "Pumps and drivers", mrp.planInquiryStart, statusType = 2 });
                Assert.Equal(2, (int)host.GetOk("api/MRP/GetSingle/" + id)["model"]["statusType"]);
                // A vendor invited to a requisition cannot be deleted.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/Vendor/Delete", new { id = vendorId }).StatusCode);
                // The summary shows the number taken from the document beside the updated title.
                var summary = host.GetOk("api/MRP/GetSummary/" + id)["model"];
                Assert.Equal("MR-ME-001 Pumps and drivers", $"{summary["mrpNo"]} {summary["title"]}");

                // A second requisition of another discipline; a role without a discipline sees both.
                var other = (int)host.PostOk("api/MRP/Post", new { projectId = Project, disciplineId = 3, disciplineTitle = "Electrical", mrDocumentId = 502, mrpNo = "MR-EL-001", title = "Cables" });
                // Lists the requisitions of Project visible to a position-7 role in the given
                // discipline, where null means no discipline.
                Func<int?, JToken> ofRole = discipline => host.PostOk("api/MRP/GetAll", new { id = Project, roles = new[] { new { positionId = 7, disciplineId = discipline } } })["data"];
                // The discipline-2 role sees only the mechanical requisition.
                Assert.Equal("Pumps and drivers", (string)Assert.Single(ofRole(2))["title"]);
                // Without a discipline, both come back with the electrical one first, although it
                // was created second.
                Assert.Equal(new[] { "MR-EL-001", "MR-ME-001" }, ofRole(null).Select(m => (string)m["mrpNo"]));
                // This path form takes project and discipline directly and returns only the
                // discipline-3 requisition.
                Assert.Equal("Cables", (string)Assert.Single(host.GetOk("api/mrp/GetAll/" + Project + "/3")["data"])["title"]);

                // A requisition without a number is refused.
                var refused = host.Post("api/MRP/Post", new { mrp.projectId, mrp.disciplineId, mrp.mrDocumentId, title = "No number" });
                // A missing mrpNo yields "MRPNo is required".
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Contains("MRPNo is required", ProgramHost.Json(refused).Select(m => (string)m));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/MRP/Delete", new { id = other }));
                // Deletes the electrical requisition; the mechanical one is not touched.
                Assert.Equal(other, (int)host.PostOk("api/MRP/Delete", new { id = other }));
                Assert.Empty(host.GetOk("api/mrp/GetAll/" + Project + "/3")["data"]);
            }
        }

        // J112-J116
        [Fact]
        public void RequisitionItems()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Creates an item in the given discipline and returns its id; the cable is used
                // only to show the lookup filter.
                Func<string, int, int> item = (title, discipline) => (int)host.PostOk("api/Item/Post", new { title, description = title, decipline = new { id = discipline } });
                var pump = item("Pump", 2);
                item("Cable", 3);
                // Discipline 2, pointing at document 501 without seeding a document row.
                var mrpId = (int)host.PostOk("api/MRP/Post", new { projectId = Project, disciplineId = 2, mrDocumentId = 501, mrpNo = "MR-ME-001", title = "Pumps" });
                // Lookups are fetched per requisition.
                var lookups = host.GetOk("api/MRPItem/GetLookups/" + mrpId);
                Assert.Equal(new[] { "US Dollar", "Euro", "Rial" }, lookups["currencyUnits"].Select(c => (string)c["title"]));
                // Only the pump is offered, because the cable's discipline 3 differs from the
                // requisition's 2.
                Assert.Equal("Pump", (string)Assert.Single(lookups["items"])["title"]);

                // Decimal literals keep quantity and prices exact in the comparison string.
                var line = new { mrpId, item = new { id = pump }, tagNo = "P-101", quantity = 2m, estUnitPrice = 15000m, estCurrency = new { id = 2 }, estWeight = 850.5, contigency = 10m };
                var id = (int)host.PostOk("api/MRPItem/Post", line);
                var stored = host.GetOk("api/MRPItem/GetSingle/" + id)["model"];
                // Currency id 2 reads back as US Dollar, first in the lookup, so lookup order
                // differs from id order.
                Assert.Equal("Pump P-101 2 15000 US Dollar 850.5", $"{stored["item"]["title"]} {stored["tagNo"]} {stored["quantity"]} {stored["estUnitPrice"]} {stored["estCurrency"]["title"]} {stored["estWeight"]}");

                // No currency given: the line is kept without one.
                host.PostOk("api/MRPItem/Post", new { id, line.mrpId, line.item, line.tagNo, quantity = 3m, line.estUnitPrice, estCurrency = new { id = 0 } });
                // There is still one line: the post with the id updated it, and the quantity went
                // from 2 to 3.
                var listed = Assert.Single(host.GetOk("api/MRPItem/GetMRTItems/" + mrpId)["data"]);
                Assert.Equal(3m, (decimal)listed["quantity"]);
                // Currency id 0 is stored as sent rather than refused.
                Assert.Equal(0, (int)listed["estCurrency"]["id"]);

                // A line without an item is refused.
                var refused = host.Post("api/MRPItem/Post", new { mrpId, tagNo = "P-102" });
                // A line naming no item yields "Item is required".
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Contains("Item is required", ProgramHost.Json(refused).Select(m => (string)m));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/MRPItem/Delete", new { id }));
                // Delete returns the line id, and the requisition then lists no lines.
                Assert.Equal(id, (int)host.PostOk("api/MRPItem/Delete", new { id }));
                Assert.Empty(host.GetOk("api/MRPItem/GetMRTItems/" + mrpId)["data"]);
            }
        }

        // J117-J121
        [Fact]
        public void RequisitionDocuments()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Two documents under different project keys; only the first belongs to Project.
                host.Sql(@"INSERT INTO VNotMRDocument (ID, ProjectID, DocShortName, DocTitle, Desipline) VALUES
                           ('33333333-0000-0000-0000-000000000001', '" + Project + @"', 'ME-DS-001', 'Pump data sheet', 'Mechanical'),
                           ('33333333-0000-0000-0000-000000000002', '11111111-0000-0000-0000-000000000002', 'EL-DS-001', 'Cable data sheet', 'Electrical');");
                // The list is filtered by project key, so only the pump data sheet returns.
                var free = Assert.Single(host.GetOk("api/MRPDocument/GetNotMRDocuments/" + Project)["data"]);
                // title carries DocShortName and name carries DocTitle.
                Assert.Equal("ME-DS-001 Pump data sheet", $"{free["title"]} {free["name"]}");

                var mrpId = (int)host.PostOk("api/MRP/Post", new { projectId = Project, disciplineId = 2, mrDocumentId = 501, mrpNo = "MR-ME-001", title = "Pumps" });
                var content = Encoding.UTF8.GetBytes("pump data sheet");
                // The upload returns an href that later serves the same bytes back.
                var href = (string)host.PostOk("api/files/upload/3/MRP/1/" + mrpId, null, ("data sheet.pdf", content))["href"];
                // The requisition document refers to the project document by its string id.
                var document = new { id = (string)free["id"], title = (string)free["title"] };
                // fileSize is 15, the UTF-8 length of "pump data sheet".
                var id = (int)host.PostOk("api/MRPDocument/Post", new { mrpId, document, documentAttachs = new[] { new { fileName = "data sheet.pdf", path = href, fileSize = content.Length } } });
                var stored = host.GetOk("api/MRPDocument/GetSingle/" + id)["model"];
                // The stored document's title is the short name ME-DS-001.
                Assert.Equal("ME-DS-001", (string)stored["document"]["title"]);
                var file = Assert.Single(stored["documentAttachs"]);
                Assert.Equal("data sheet.pdf", (string)file["fileName"]);
                // Fetching the stored path returns exactly the uploaded bytes.
                Assert.Equal(content, host.Get((string)file["path"]).Content.ReadAsByteArrayAsync().Result);
                Assert.Equal(id, (int)Assert.Single(host.GetOk("api/MRPDocument/GetMRTDocuments/" + mrpId)["data"])["id"]);
                // The document as read posts back unchanged.
                Assert.Equal(mrpId, (int)stored["mrpId"]);
                // Posting the unchanged read model returns the row's existing id.
                Assert.Equal(id, (int)host.PostOk("api/MRPDocument/Post", stored));

                // A document that names no project document is refused.
                var refused = host.Post("api/MRPDocument/Post", new { mrpId, document = new { title = "ME-DS-002" } });
                // A document with a title but no id counts as missing.
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Contains("Document is required", ProgramHost.Json(refused).Select(m => (string)m));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/MRPDocument/Delete", new { id }));
                // Delete returns the id, and the requisition lists no documents afterwards.
                Assert.Equal(id, (int)host.PostOk("api/MRPDocument/Delete", new { id }));
                Assert.Empty(host.GetOk("api/MRPDocument/GetMRTDocuments/" + mrpId)["data"]);
                // Attached again, the document takes the freed id (the highest row id is reused) and
                // shows no files: its old files went with it.
                Assert.Equal(id, (int)host.PostOk("api/MRPDocument/Post", new { mrpId, document }));
                // The document under the reused id shows no attachments.
                Assert.Empty(host.GetOk("api/MRPDocument/GetSingle/" + id)["model"]["documentAttachs"]);
            }
        }

        // J122-J128
        [Fact]
        public void InvitedVendors()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var mrpId = (int)host.PostOk("api/MRP/Post", new { projectId = Project, disciplineId = 2, mrDocumentId = 501, mrpNo = "MR-ME-001", title = "Pumps" });
                // Creates a vendor with only a name and returns its id.
                Func<string, int> vendor = name => (int)host.PostOk("api/Vendor/Post", new { name });
                var acme = vendor("Acme Pumps");
                var bolt = vendor("Bolt Industries");
                var crane = vendor("Crane Works");
                // Vendors are listed in reverse order of creation.
                Assert.Equal(new[] { "Crane Works", "Bolt Industries", "Acme Pumps" }, host.GetOk("api/MRPVendor/GetLookups")["vendors"].Select(v => (string)v["title"]));

                // Each invitation returns its own id, separate from the vendor id; the later steps
                // work with these.
                var id = (int)host.PostOk("api/MRPVendor/Post", new { mrpId, vendor = new { id = acme }, mrpVersion = "Rev 0", description = "Invited by e-mail" });
                var boltId = (int)host.PostOk("api/MRPVendor/Post", new { mrpId, vendor = new { id = bolt }, mrpVersion = "Rev 0" });
                var craneId = (int)host.PostOk("api/MRPVendor/Post", new { mrpId, vendor = new { id = crane }, mrpVersion = "Rev 0" });
                // GetSingle takes the invitation id.
                var invited = host.GetOk("api/MRPVendor/GetSingle/" + id)["model"];
                Assert.Equal("Acme Pumps Invited by e-mail", $"{invited["vendor"]["title"]} {invited["description"]}");

                // Reposting with the invitation id changes its version to Rev 1.
                host.PostOk("api/MRPVendor/Post", new { id, mrpId, vendor = new { id = acme }, mrpVersion = "Rev 1" });
                // The list keeps reverse invitation order after Acme's update.
                Assert.Equal(new[] { "Crane Works Rev 0", "Bolt Industries Rev 0", "Acme Pumps Rev 1" },
                    host.GetOk("api/MRPVendor/GetMRPVendors/" + mrpId)["data"].Select(v => $"{v["vendor"]["title"]} {v["mrpVersion"]}"));

                // The model as GetSingle returns it removes the invitation.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/MRPVendor/Delete", host.GetOk("api/MRPVendor/GetSingle/" + craneId)["model"]));
                // Delete accepts the whole read model and returns its id; the anonymous attempt
                // just before left the invitation in place.
                Assert.Equal(craneId, (int)host.PostOk("api/MRPVendor/Delete", host.GetOk("api/MRPVendor/GetSingle/" + craneId)["model"]));
                // The remaining invitation ids, Bolt's (the later one) first.
                Assert.Equal(new[] { boltId, id }, host.GetOk("api/MRPVendor/GetMRPVendorsLookup/" + mrpId)["data"].Select(v => (int)v["id"]));
                // The TBE vendor list shows the same two invitations by vendor name.
                Assert.Equal(new[] { "Bolt Industries", "Acme Pumps" }, host.GetOk("api/TBE/GetMRPVendors/" + mrpId)["data"].Select(v => (string)v["title"]));

                // Only the vendor the technical evaluation qualifies is offered for the commercial one.
                host.PostOk("api/TBE/Post", new { mrpId, tbeNo = "TBE-1", tbeDate = new DateTime(2024, 5, 1), tbeRankings = new[] { new { mrpVendorId = id, ranking = "1", isQualified = true }, new { mrpVendorId = boltId, ranking = "2", isQualified = false } } });
                // Bolt is ranked but not qualified, so only Acme is offered.
                Assert.Equal("Acme Pumps", (string)Assert.Single(host.GetOk("api/MRPVendor/GetQualifiedMRPVendors/" + mrpId)["data"])["title"]);
                // The CBE list identifies the qualified vendor by invitation id.
                Assert.Equal(id, (int)Assert.Single(host.GetOk("api/CBE/GetQualifiedMRPVendors/" + mrpId)["data"])["id"]);

                // An invitation without a vendor is refused.
                var refused = host.Post("api/MRPVendor/Post", new { mrpId, vendor = new { id = 0 } });
                // Vendor id 0 counts as no vendor.
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Contains("Vendor is required", ProgramHost.Json(refused).Select(m => (string)m));
            }
        }

        // J129-J137: an offer comes in, is reviewed through ChangeState (the inboxes of the expert and
        // the admin, the procurement manager's mail), is answered, and shows in the vendor delay report.
        [Fact]
        public void VendorCorrespondence()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // P6 project 55 backs the project posted next.
                host.Sql("INSERT INTO VPrimaveraProject (ID, Title) VALUES (55, 'REF-P6');");
                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true, projectP3 = new { id = 55 } });
                // String key of the project, used by the position, MRP and inbox requests.
                var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                // The admin is the procurement manager (44) of the mechanical discipline.
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = 1 }, position = new { id = 44 }, discipline = new { id = 2 } });
                // The one project visible to the signed-in user; its JSON is posted as-is to
                // VendorOffers and VendorDelay.
                var mine = Assert.Single(host.GetOk("api/Common/GetAllProjects")["data"]);
                var mrpId = (int)host.PostOk("api/MRP/Post", new { projectId = project, disciplineId = 2, disciplineTitle = "Mechanical", mrDocumentId = 501, mrpNo = "MR-ME-001", title = "Pumps" });
                // The inner Post creates the vendor and the outer one invites it; letters name the
                // invitation id as their vendor.
                var mrpVendor = (int)host.PostOk("api/MRPVendor/Post", new { mrpId, vendor = new { id = (int)host.PostOk("api/Vendor/Post", new { name = "Acme Pumps" }) } });

                // Kept as a JObject so that id, comment and attachments can be added before saving
                // again.
                var offer = JObject.FromObject(new { vendor = new { id = mrpVendor }, letterNo = "AC-001", letterDate = new DateTime(2024, 4, 1), subject = "Offer for pumps", direction = true, correspondenceType = 1, vendorFlowStatus = 1, fileDirection = "Incoming/AC-001" });
                var id = (int)host.PostOk("api/MRPVendorFlow/Post", offer);
                // A new incoming offer starts in state 9.
                Assert.Equal(9, (int)host.GetOk("api/MRPVendorFlow/GetSingle/" + id)["model"]["currentState"]); // Offer

                // Saved again with a comment and the offer file: a review step holding the file.
                var content = Encoding.UTF8.GetBytes("offer");
                // Upload first; the letter stores the returned href.
                var href = (string)host.PostOk("api/files/upload/3/Offers/1/" + id, null, ("offer.pdf", content))["href"];
                // With its id set, the second post saves over this letter.
                offer["id"] = id;
                offer["comment"] = "Offer received";
                offer["vendorAttachs"] = JArray.FromObject(new[] { new { fileName = "offer.pdf", path = href, fileSize = content.Length } });
                // After this save exactly one flow step exists, holding the comment.
                host.PostOk("api/MRPVendorFlow/Post", offer);
                var letter = host.GetOk("api/MRPVendorFlow/GetSingle/" + id)["model"];
                // Number and discipline come from the requisition, and the vendor name comes
                // through the invitation.
                Assert.Equal("MR-ME-001 Mechanical Acme Pumps", $"{letter["mrpNo"]} {letter["discipline"]} {letter["vendor"]["title"]}");
                var step = Assert.Single(letter["vendorFlowStates"]);
                // The step records the comment and the signed-in user's name.
                Assert.Equal("Offer received System Administrator", $"{step["comment"]} {step["creationUser"]}");
                Assert.Equal(href, (string)Assert.Single(letter["vendorAttachs"])["path"]);

                // The offer goes to the admin as expert, then to the admin position (8) once approved.
                Func<int, JToken> inbox = position => host.PostOk("api/MRPVendorFlow/MRPVendorFlowCartable", new { id = project, roles = new[] { new { positionId = position, disciplineId = 2 } } })["data"];
                // User 1 is named as expert; the letter then shows in the position-4 inbox only.
                host.PostOk("api/MRPVendorFlow/ChangeState", new { entityId = id, flowState = 1, expertUserId = 1, comment = "Please review" }); // NeedExportExpertReview
                Assert.Equal("AC-001", (string)Assert.Single(inbox(4))["letterNo"]);
                Assert.Empty(inbox(8));
                // After this step the letter leaves position 4's inbox and shows in position 8's.
                host.PostOk("api/MRPVendorFlow/ChangeState", new { entityId = id, flowState = 6, comment = "Technically fine" }); // ExpertApproved
                Assert.Empty(inbox(4));
                Assert.Equal("MR-ME-001", (string)Assert.Single(inbox(8))["mrpNo"]);
                // Mail is checked straight from the files the host writes.
                var mailFolder = Path.Combine(host.AppData, "mail");
                // No mail so far: the folder is either absent or empty.
                Assert.False(Directory.Exists(mailFolder) && Directory.GetFiles(mailFolder).Any());

                // The inquiry stage mails the procurement manager of the discipline.
                host.PostOk("api/MRPVendorFlow/ChangeState", new { entityId = id, flowState = 20, comment = "Inquire" }); // ANQInquery
                // Exactly one message after the inquiry step.
                var mail = File.ReadAllText(Assert.Single(Directory.GetFiles(mailFolder, "*.eml")));
                Assert.Contains("Subject: Refinery - MR-ME-001 - Pumps", mail);
                // User 1 holds position 44 for discipline 2, so the mail goes to that user's
                // address.
                Assert.Contains("To: admin@localhost", mail);
                // The history holds the offer step from the commented save, followed by the three
                // ChangeState steps in order.
                Assert.Equal(new[] { 9, 1, 6, 20 }, host.GetOk("api/MRPVendorFlow/GetSingle/" + id)["model"]["vendorFlowStates"].Select(s => (int)s["flowState"]));

                // The company answers the offer: the answer shows the offer's file.
                var answer = (int)host.PostOk("api/MRPVendorFlow/Post", new { vendor = new { id = mrpVendor }, parentId = id, letterNo = "OUT-001", subject = "Clarification", direction = false, correspondenceType = 2, vendorFlowStatus = 1 });
                // parentId ties the answer to the offer.
                var reply = host.GetOk("api/MRPVendorFlow/GetSingle/" + answer)["model"];
                // An outgoing answer starts in state 10.
                Assert.Equal(10, (int)reply["currentState"]); // AdminOffer
                Assert.Equal("Incoming/AC-001", (string)reply["vendorOffer"]["fileDirection"]);
                // The answer exposes the offer's attachments through vendorOffer.
                Assert.Equal(href, (string)Assert.Single(reply["vendorOffer"]["vendorAttachs"])["path"]);

                // Letters of the invitation, the later answer listed first.
                Assert.Equal(new[] { "OUT-001 MR-ME-001", "AC-001 MR-ME-001" }, host.GetOk("api/MRPVendorFlow/GetMRTVendorFlow/" + mrpVendor)["data"].Select(f => $"{f["letterNo"]} {f["mrpNo"]}"));
                // One row per invited vendor, showing the latest letter; its keys are capitalised,
                // unlike the other responses.
                var bidding = Assert.Single(host.GetOk("api/MRPVendorFlow/GetMRPVendors/" + mrpId)["data"]);
                // Direction False marks the outgoing answer.
                Assert.Equal("Acme Pumps OUT-001 False False", $"{bidding["Vendor"]} {bidding["LetterNo"]} {bidding["Direction"]} {bidding["IsDecline"]}");
                // The check only needs the answer among the letters returned.
                Assert.Contains("OUT-001", host.PostOk("api/MRPVendorFlow/VendorOffers", mine)["data"].Select(f => (string)f["letterNo"]));

                // Planned dates from P6 beside the actual offer and clarification dates.
                host.Sql(@"INSERT INTO VProcumentPlan (ProjectID, PlanProjId, WbsId, PlanDueDate, TaskId, TaskName, DocNo, RfqDate, DocProjId) VALUES
                           ('" + project + @"', 55, 1, '2024-04-15', 1, 'Offer', 'MR-ME-001', '2024-03-01', 55),
                           ('" + project + @"', 55, 1, '2024-05-01', 2, 'TC 1', 'MR-ME-001', '2024-03-01', 55),
                           ('" + project + @"', 55, 1, '2024-05-15', 3, 'TC 2', 'MR-ME-001', '2024-03-01', 55),
                           ('" + project + @"', 55, 1, '2024-06-01', 4, 'TBE', 'MR-ME-001', '2024-03-01', 55);");
                // One delay row for the vendor and requisition.
                var delay = Assert.Single(host.PostOk("api/MRPVendorFlow/VendorDelay", mine)["data"]);
                Assert.Equal("Acme Pumps MR-ME-001", $"{delay["vendor"]} {delay["docNo"]}");
                // rfq is the RfqDate of the seeded plan rows.
                Assert.Equal(new DateTime(2024, 3, 1), (DateTime)delay["rfq"]);
                // The four plan dates follow the rows with TaskId 1 to 4, in that order.
                Assert.Equal(new[] { new DateTime(2024, 4, 15), new DateTime(2024, 5, 1), new DateTime(2024, 5, 15), new DateTime(2024, 6, 1) },
                    new[] { delay["planTc0"], delay["planTc1"], delay["planTc2"], delay["planTBE"] }.Select(d => (DateTime)d));
                // Only the order of the two actual dates is checked, not their values.
                Assert.True((DateTime)delay["actOffer0"] <= (DateTime)delay["actTc0"]);
                // There is no second offer, so actOffer1 is null.
                Assert.Equal(JTokenType.Null, delay["actOffer1"].Type);

                // A letter without a subject is refused.
                var refused = host.Post("api/MRPVendorFlow/Post", new { vendor = new { id = mrpVendor }, letterNo = "AC-002", direction = true, correspondenceType = 1 });
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                // A missing subject yields "Subject is required".
                Assert.Contains("Subject is required", ProgramHost.Json(refused).Select(m => (string)m));

                // The answer names no expert: its second assessment mails nobody.
                host.PostOk("api/MRPVendorFlow/ChangeState", new { entityId = answer, flowState = 23, comment = "Assessed" }); // ANQAssessement2
                // Still one mail file, so the assessment step sent nothing new.
                Assert.Single(Directory.GetFiles(mailFolder, "*.eml"));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/MRPVendorFlow/Delete", new { id = answer }));
                // Deleting the answer leaves the offer as the only letter.
                Assert.Equal(answer, (int)host.PostOk("api/MRPVendorFlow/Delete", new { id = answer }));
                Assert.Equal("AC-001", (string)Assert.Single(host.GetOk("api/MRPVendorFlow/GetMRTVendorFlow/" + mrpVendor)["data"])["letterNo"]);
            }
        }

        // J138-J142
        [Fact]
        public void BidEvaluations()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var mrpId = (int)host.PostOk("api/MRP/Post", new { projectId = Project, disciplineId = 2, mrDocumentId = 501, mrpNo = "MR-ME-001", title = "Pumps" });
                // Creates a vendor by name and invites it, returning the invitation id that
                // rankings and pricings refer to.
                Func<string, int> invite = name => (int)host.PostOk("api/MRPVendor/Post", new { mrpId, vendor = new { id = (int)host.PostOk("api/Vendor/Post", new { name }) } });
                var acme = invite("Acme Pumps");
                var bolt = invite("Bolt Industries");
                // Before any evaluation exists, GetSingle by requisition id returns a null model.
                Assert.Equal(JTokenType.Null, host.GetOk("api/TBE/GetSingle/" + mrpId)["model"].Type);

                var tbeDate = new DateTime(2024, 5, 1);
                // The bool? casts give both rankings one anonymous type, so Bolt's can be null.
                var tbeId = (int)host.PostOk("api/TBE/Post", new { mrpId, tbeNo = "TBE-1", tbeDate, fileName = "tbe.pdf", tbeRankings = new[] { new { mrpVendorId = acme, ranking = "1", isQualified = (bool?)true }, new { mrpVendorId = bolt, ranking = "2", isQualified = (bool?)null } } });
                // The evaluation is read by requisition id, not by its own id.
                var tbe = host.GetOk("api/TBE/GetSingle/" + mrpId)["model"];
                Assert.Equal("TBE-1 tbe.pdf", $"{tbe["tbeNo"]} {tbe["fileName"]}");
                // The null qualification prints as an empty string, hence the trailing space in
                // "Bolt Industries 2 ".
                Assert.Equal(new[] { "Acme Pumps 1 True", "Bolt Industries 2 " }, tbe["tbeRankings"].OrderBy(r => (string)r["ranking"]).Select(r => $"{r["vendorName"]} {r["ranking"]} {r["isQualified"]}"));

                // Bolt qualifies on a second look; the ranking left out of the post stays.
                var boltRanking = (int)tbe["tbeRankings"].Single(r => (int)r["mrpVendorId"] == bolt)["id"];
                // Only Bolt's ranking is sent, with its row id, and the post returns the same TBE
                // id.
                Assert.Equal(tbeId, (int)host.PostOk("api/TBE/Post", new { id = tbeId, mrpId, tbeNo = "TBE-1", tbeDate, tbeRankings = new[] { new { id = boltRanking, mrpVendorId = bolt, ranking = "2", isQualified = true } } }));
                // Both rankings now read as qualified.
                Assert.Equal(new[] { true, true }, host.GetOk("api/TBE/GetSingle/" + mrpId)["model"]["tbeRankings"].Select(r => (bool)r["isQualified"]));

                // The CBE currency lookup lists the same three units as the requisition-item
                // lookup.
                var currencies = host.GetOk("api/CBE/GetLookups")["currencyUnits"];
                Assert.Equal(new[] { "US Dollar", "Euro", "Rial" }, currencies.Select(c => (string)c["title"]));
                // No commercial evaluation exists yet.
                Assert.Equal(JTokenType.Null, host.GetOk("api/CBE/GetSingle/" + mrpId)["model"].Type);
                var cbeDate = new DateTime(2024, 6, 1);
                // Currency ids 2 and 3 come back as US Dollar and Euro in the read below.
                var cbeId = (int)host.PostOk("api/CBE/Post", new
                {
                    mrpId, cbeNo = "CBE-1", cbeDate,
                    cbePricings = new[] { new { mrpVendorId = acme, basePrice = 1000m, currencyPrice = 50m, currencyUnit = new { id = 2 } }, new { mrpVendorId = bolt, basePrice = 900m, currencyPrice = 60m, currencyUnit = new { id = 3 } } }
                });
                var cbe = host.GetOk("api/CBE/GetSingle/" + mrpId)["model"];
                // GetSingle by requisition id returns the evaluation just posted.
                Assert.Equal(cbeId, (int)cbe["id"]);
                // Sorted by vendor name, because the pricing order is not fixed.
                Assert.Equal(new[] { "Acme Pumps 1000 50 US Dollar", "Bolt Industries 900 60 Euro" }, cbe["cbePricings"].OrderBy(p => (string)p["vendorName"]).Select(p => $"{p["vendorName"]} {p["basePrice"]} {p["currencyPrice"]} {p["currencyUnit"]["title"]}"));

                // The pricing row id lets the update target Acme's row.
                var acmePricing = (int)cbe["cbePricings"].Single(p => (int)p["mrpVendorId"] == acme)["id"];
                // Sends only Acme's pricing, with its base price lowered to 950.
                host.PostOk("api/CBE/Post", new { id = cbeId, mrpId, cbeNo = "CBE-1", cbeDate, cbePricings = new[] { new { id = acmePricing, mrpVendorId = acme, basePrice = 950m, currencyPrice = 50m, currencyUnit = new { id = 2 } } } });
                // Bolt's 900 is untouched and Acme's is now 950; sorting removes any dependence on
                // row order.
                Assert.Equal(new[] { 900m, 950m }, host.GetOk("api/CBE/GetSingle/" + mrpId)["model"]["cbePricings"].Select(p => (decimal)p["basePrice"]).OrderBy(p => p));

                // An evaluation without a number is refused.
                var refused = host.Post("api/CBE/Post", new { mrpId, cbeDate });
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                // A missing number yields "CBENO is required".
                Assert.Contains("CBENO is required", ProgramHost.Json(refused).Select(m => (string)m));
            }
        }
    }
}
