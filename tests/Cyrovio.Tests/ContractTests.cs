/*
 * Tests the procurement contract endpoints through ProgramHost: contracts, their items,
 * guaranties, payment terms, VPIS lines, vendor transmittals and the VDR review flow. Each test
 * signs in and calls Procurement, which creates a project through the API and seeds MRP, item and
 * vendor rows by SQL with fixed ids that the payloads use. Every test except Contracts then makes
 * a contract with NewContract and works on records under it. Most follow one pattern: create, read
 * back, edit by posting again with the id, check a required-field refusal, check that an anonymous
 * delete is unauthorized, then delete. Mail is checked by reading .eml files from the host's
 * App_Data mail folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class ContractTests
    {
        // J179-J183
        [Fact]
        public void Contracts()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // The returned project Guid string is what the contract list route is keyed by.
                var project = Procurement(host);
                Assert.Contains("US Dollar", host.GetOk("api/Contract/GetLookups")["currencyUnits"].Select(u => (string)u["title"]));

                // MRP vendor 5 is the seeded invited vendor, and everything checked next is
                // resolved from it.
                var id = (int)host.PostOk("api/Contract/Post", new { mrpVendor = new { id = 5 }, poNo = "PO-1", poDate = "2024-03-01", subject = "Pumps", currencyUnit = new { id = 2 }, basePrice = 1000m, duration = 6.0, durationUnit = 3, termsOfEffectivness = 1, termsOfDelivery = "FOB" });
                var contract = host.GetOk("api/Contract/GetSingle/" + id)["model"];
                // Resolution chain: MRP vendor 5 leads to vendor 3's name and to MRP 7, whose
                // number, id and discipline 2 (Mechanical) the contract reports.
                Assert.Equal("Acme Pumps MRP-7 7 Mechanical 2", $"{contract["mrpVendorTitle"]} {contract["mrpNo"]} {contract["mrpId"]} {contract["discipline"]} {contract["disciplineId"]}");
                // The project is not in the request, so it comes through MRP 7's ProjectID.
                Assert.Equal(project, (string)contract["projectId"]);
                Assert.Equal("US Dollar", (string)contract["currencyUnit"]["title"]);
                Assert.Equal(1000m, (decimal)contract["basePrice"]);
                Assert.Equal(3, (int)contract["durationUnit"]);

                // The MRP vendor is set only on creation; an edit without a currency clears it.
                host.PostOk("api/Contract/Post", new { id, poNo = "PO-1A", poDate = "2024-03-01", subject = "Pumps and motors", basePrice = 1200m });
                var listed = Assert.Single(host.GetOk("api/contract/GetAll/" + project)["data"]);
                // After the edit the vendor title is still there while the currency id has dropped
                // to 0.
                Assert.Equal("PO-1A Acme Pumps 0", $"{listed["poNo"]} {listed["mrpVendorTitle"]} {listed["currencyUnit"]["id"]}");

                // An MRP vendor id of 0 is refused, and the response body is a JSON array holding
                // the one validation message.
                var refused = host.Post("api/Contract/Post", new { mrpVendor = new { id = 0 }, poNo = "PO-2", poDate = "2024-03-01", subject = "None" });
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Equal("MRP Vendor is required", (string)Assert.Single(ProgramHost.Json(refused)));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Contract/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/Contract/Delete", new { id }));
                // Reading a deleted contract gives a null model, not an error status.
                Assert.Equal(JTokenType.Null, host.GetOk("api/Contract/GetSingle/" + id)["model"].Type);
                Assert.Empty(host.GetOk("api/contract/GetAll/" + project)["data"]);
            }
        }

        // J184-J189
        [Fact]
        public void ContractItems()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                Procurement(host);
                // NewContract creates a contract on MRP vendor 5 with no currency and returns its
                // id.
                var contract = NewContract(host);
                // The item lookups are keyed by contract, and mrpItems lists the titles of MRP 7's
                // items, sorted here because their order is not checked.
                var lookups = host.GetOk("api/ContractItem/GetLookups/" + contract);
                Assert.Contains("Euro", lookups["currencyUnits"].Select(u => (string)u["title"]));
                Assert.Equal(new[] { "Motor", "Pump" }, lookups["mrpItems"].Select(i => (string)i["title"]).OrderBy(t => t));

                // MRP item 11 is the Pump line.
                var id = (int)host.PostOk("api/ContractItem/Post", new { contractId = contract, mrpItem = new { id = 11 }, quantity = 2m, tagNo = "P-101", basePrice = 500m, currencyUnit = new { id = 2 }, termsOfDelivery = "CIF", description = "Feed pump" });
                var item = host.GetOk("api/ContractItem/GetSingle/" + id)["model"];
                Assert.Equal("Pump US Dollar 2 CIF Feed pump", $"{item["mrpItem"]["title"]} {item["currencyUnit"]["title"]} {(decimal)item["quantity"]} {item["termsOfDelivery"]} {item["description"]}");

                // As with contracts, an edit that omits the currency leaves its id at 0, as the
                // listing shows.
                host.PostOk("api/ContractItem/Post", new { id, contractId = contract, mrpItem = new { id = 11 }, quantity = 3m, tagNo = "P-101A", description = "Feed pumps" });
                var listed = Assert.Single(host.GetOk("api/ContractItem/GetAll/" + contract)["data"]);
                Assert.Equal("3 P-101A 0", $"{(decimal)listed["quantity"]} {listed["tagNo"]} {listed["currencyUnit"]["id"]}");
                // AllForLookup lists only items on this contract, so only Pump appears although
                // MRP 7 also has Motor.
                Assert.Equal("Pump", (string)Assert.Single(host.GetOk("api/ContractItem/AllForLookup/" + contract)["data"])["title"]);

                var refused = host.Post("api/ContractItem/Post", new { contractId = contract, mrpItem = new { id = 0 }, quantity = 1m });
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Equal("Item is required", (string)Assert.Single(ProgramHost.Json(refused)));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/ContractItem/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/ContractItem/Delete", new { id }));
                Assert.Empty(host.GetOk("api/ContractItem/GetAll/" + contract)["data"]);
            }
        }

        // J190-J193
        [Fact]
        public void Guaranties()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                Procurement(host);
                var contract = NewContract(host);
                // Motor is added first and Pump second, so the guaranty's Pump title shows it
                // resolved the item it was given.
                host.PostOk("api/ContractItem/Post", new { contractId = contract, mrpItem = new { id = 12 }, quantity = 1m });
                var pump = (int)host.PostOk("api/ContractItem/Post", new { contractId = contract, mrpItem = new { id = 11 }, quantity = 2m });

                // isPG is left out and reads back False.
                var id = (int)host.PostOk("api/ContractGuaranty/Post", new { contractItem = new { id = pump }, guarantyType = "Bank", startDate = "2024-03-01", endDate = "2025-03-01", isAPG = true, description = "Advance payment" });
                var guaranty = host.GetOk("api/ContractGuaranty/GetSingle/" + id)["model"];
                Assert.Equal("Pump Bank True False", $"{guaranty["contractItem"]["title"]} {guaranty["guarantyType"]} {guaranty["isAPG"]} {guaranty["isPG"]}");
                Assert.Equal(new DateTime(2025, 3, 1), (DateTime)guaranty["endDate"]);

                // The edit sets isPG and omits isAPG, and the listing shows APG turned False: the
                // posted flags replace the stored ones.
                host.PostOk("api/ContractGuaranty/Post", new { id, contractItem = new { id = pump }, guarantyType = "Bank", startDate = "2024-03-01", endDate = "2026-03-01", isPG = true, description = "Performance" });
                // Guaranties are listed by contract although each one is attached to a contract
                // item.
                var listed = Assert.Single(host.GetOk("api/ContractGuaranty/GetAll/" + contract)["data"]);
                Assert.Equal("Pump False True Performance", $"{listed["contractItem"]["title"]} {listed["isAPG"]} {listed["isPG"]} {listed["description"]}");

                var refused = host.Post("api/ContractGuaranty/Post", new { contractItem = new { id = 0 }, guarantyType = "Bank" });
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Equal("Contract Item is required", (string)Assert.Single(ProgramHost.Json(refused)));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/ContractGuaranty/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/ContractGuaranty/Delete", new { id }));
                Assert.Empty(host.GetOk("api/ContractGuaranty/GetAll/" + contract)["data"]);
            }
        }

        // J194-J197
        [Fact]
        public void PaymentTerms()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                Procurement(host);
                var contract = NewContract(host);

                // Percent and payment type are read back unchanged; percent is cast to decimal so
                // it prints as 30.
                var id = (int)host.PostOk("api/ContractTermPayment/Post", new { contractId = contract, percent = 30m, paymentType = 1, description = "Advance" });
                var term = host.GetOk("api/ContractTermPayment/GetSingle/" + id)["model"];
                Assert.Equal("30 1 Advance", $"{(decimal)term["percent"]} {term["paymentType"]} {term["description"]}");

                host.PostOk("api/ContractTermPayment/Post", new { id, contractId = contract, percent = 25m, paymentType = 2, description = "Progress" });
                var listed = Assert.Single(host.GetOk("api/ContractTermPayment/GetAll/" + contract)["data"]);
                Assert.Equal("25 2 Progress", $"{(decimal)listed["percent"]} {listed["paymentType"]} {listed["description"]}");

                // A contract that does not exist is refused by the database.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/ContractTermPayment/Post", new { contractId = 99, percent = 10m, paymentType = 1 }).StatusCode);

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/ContractTermPayment/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/ContractTermPayment/Delete", new { id }));
                Assert.Empty(host.GetOk("api/ContractTermPayment/GetAll/" + contract)["data"]);
            }
        }

        // J198-J203
        [Fact]
        public void Vpis()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var project = Procurement(host);
                var contract = NewContract(host);
                Assert.Contains("Mechanical", host.GetOk("api/VPIS/GetLookups")["desciplines"].Select(d => (string)d["title"]));

                // The first line's plan date is already past and the second's is far in the
                // future, which decides isDelayed in the report.
                var late = (int)host.PostOk("api/VPIS/Post", new { contractId = contract, documentNo = "VD-001", description = "GA drawing", classification = "A", planDate = "2024-01-10", descipline = new { id = 2, title = "Mechanical" } });
                var sent = (int)host.PostOk("api/VPIS/Post", new { contractId = contract, documentNo = "VD-002", description = "Data sheet", classification = "B", planDate = "2099-01-10", descipline = new { id = 2, title = "Mechanical" } });
                var line = host.GetOk("api/VPIS/GetSingle/" + late)["model"];
                Assert.Equal("VD-001 GA drawing A 2 Mechanical", $"{line["documentNo"]} {line["description"]} {line["classification"]} {line["descipline"]["id"]} {line["descipline"]["title"]}");
                Assert.Equal(new DateTime(2024, 1, 10), (DateTime)line["planDate"]);

                host.PostOk("api/VPIS/Post", new { id = sent, contractId = contract, documentNo = "VD-002", description = "Pump data sheet", classification = "A", planDate = "2099-01-10", descipline = new { id = 2, title = "Mechanical" } });
                // The line created second is listed first.
                Assert.Equal(new[] { "VD-002 Pump data sheet", "VD-001 GA drawing" }, host.GetOk("api/VPIS/GetAll/" + contract)["data"].Select(v => $"{v["documentNo"]} {v["description"]}"));

                // The report: VD-002 went out on VT-1; VD-001 is past its plan date and not sent.
                var transmittal = (int)host.PostOk("api/VendorTransmittal/Post", new { contractId = contract, transmittalNo = "VT-1", transmittalType = 1, transmittalDate = "2024-04-01" });
                var document = (int)host.PostOk("api/VendorTransmittalDoc/Post", new { vendorTransmittalId = transmittal, vpis = new { id = sent }, revision = "0", purposeOfIssue = new { id = 1 } });
                var report = host.GetOk("api/vpis/VPISReport/" + project)["data"];
                // VD-001 is delayed because it is past its plan date with no document, and VD-002
                // is not because its plan date is ahead and it has been sent.
                Assert.Equal(new[] { "VD-001 PO-1 Acme Pumps True", "VD-002 PO-1 Acme Pumps False" }, report.Select(r => $"{r["documentNo"]} {r["poNo"]} {r["vendor"]} {r["isDelayed"]}"));
                Assert.Equal(JTokenType.Null, report[0]["lastDocumentId"].Type);
                // The last-document fields come from the transmittal document: its id, the
                // transmittal number, revision 0 and purpose id 1 shown as IFA.
                Assert.Equal($"{document} VT-1 0 IFA", $"{report[1]["lastDocumentId"]} {report[1]["lastTransmittalNo"]} {report[1]["lastRevision"]} {report[1]["lastPurposeOfIssue"]}");

                // An empty document number is refused with a single message.
                var refused = host.Post("api/VPIS/Post", new { contractId = contract, documentNo = "", descipline = new { id = 2, title = "Mechanical" } });
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Equal("Document No is required", (string)Assert.Single(ProgramHost.Json(refused)));

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/VPIS/Delete", new { id = late }));
                Assert.Equal(late, (int)host.PostOk("api/VPIS/Delete", new { id = late }));
                Assert.Equal("VD-002", (string)Assert.Single(host.GetOk("api/VPIS/GetAll/" + contract)["data"])["documentNo"]);
            }
        }

        // J204-J211
        [Fact]
        public void VendorTransmittals()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var project = Procurement(host);
                // User 1 gets position 40 in discipline 2, and that user is whom the submission
                // mail below reaches.
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = 1 }, position = new { id = 40 }, discipline = new { id = 2 } });
                var contract = NewContract(host);
                var vpis = (int)host.PostOk("api/VPIS/Post", new { contractId = contract, documentNo = "VD-001", description = "GA drawing", descipline = new { id = 2, title = "Mechanical" } });
                var mail = Path.Combine(host.AppData, "mail");
                // It returns an empty array until the first mail creates the folder.
                Func<string[]> mails = () => Directory.Exists(mail) ? Directory.GetFiles(mail, "*.eml").Select(File.ReadAllText).ToArray() : new string[0];

                // No project given: the transmittal takes the contract's.
                var id = (int)host.PostOk("api/VendorTransmittal/Post", new { contractId = contract, transmittalNo = "VT-1", transmittalType = 1, transmittalDate = "2024-04-01", description = "First issue" });
                var transmittal = host.GetOk("api/VendorTransmittal/GetSingle/" + id)["model"];
                // The project comes from the contract, and hasDocument is False while the
                // transmittal has no documents.
                Assert.Equal($"VT-1 1 Acme Pumps {project} False", $"{transmittal["transmittalNo"]} {transmittal["transmittalType"]} {transmittal["vendor"]} {transmittal["projectId"]} {transmittal["hasDocument"]}");

                // The reply to the vendor offers the contract's VPIS lines and the document statuses.
                var reply = (int)host.PostOk("api/VendorTransmittal/Post", new { contractId = contract, transmittalNo = "VT-2", transmittalType = 2, transmittalDate = "2024-04-20" });
                // Posting again with the reply's id changes its number and date.
                host.PostOk("api/VendorTransmittal/Post", new { id = reply, contractId = contract, projectId = project, transmittalNo = "VT-2A", transmittalType = 2, transmittalDate = "2024-04-21" });
                // The transmittal edited later, VT-2A, is listed before VT-1.
                Assert.Equal(new[] { "VT-2A", "VT-1" }, host.GetOk("api/VendorTransmittal/GetAll/" + contract)["data"].Select(t => (string)t["transmittalNo"]));
                // The route takes the transmittal id and its type: type 2 offers A to D and type 1
                // offers IFA, IFI, IFC and AFC.
                var lookups = host.GetOk("api/vendorTransmittalDoc/GetLookups/" + reply + "/2");
                Assert.Equal(new[] { "VD-001" }, lookups["vpiss"].Select(v => (string)v["title"]));
                Assert.Equal(new[] { "A", "B", "C", "D" }, lookups["purposeOfIssues"].Select(p => (string)p["title"]));
                Assert.Equal(new[] { "IFA", "IFI", "IFC", "AFC" }, host.GetOk("api/vendorTransmittalDoc/GetLookups/" + id + "/1")["purposeOfIssues"].Select(p => (string)p["title"]));
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/VendorTransmittal/Delete", new { id = reply }));
                // The reply can be deleted because nothing was registered under it.
                Assert.Equal(reply, (int)host.PostOk("api/VendorTransmittal/Delete", new { id = reply }));

                // A draft (no state) is registered without mail.
                var documentId = (int)host.PostOk("api/VendorTransmittalDoc/Post", new { vendorTransmittalId = id, vpis = new { id = vpis }, sheetNo = 1, revision = "0", fileDirection = "/vdr/VD-001", purposeOfIssue = new { id = 1 }, description = "GA", fileAttachs = new[] { new { fileName = "ga.pdf", path = "api/files/get/ga", fileSize = 10 } } });
                var document = host.GetOk("api/VendorTransmittalDoc/GetSingle/" + documentId)["model"];
                // Discipline, vendor and project all come through the VPIS line and its contract.
                Assert.Equal($"VD-001 Mechanical Acme Pumps {project} IFA  ga.pdf", $"{document["vpis"]["title"]} {document["discipline"]} {document["vendor"]} {document["projectId"]} {document["purposeOfIssue"]["title"]} {document["currentState"]} {string.Join(",", document["fileAttachs"].Select(f => (string)f["fileName"]))}");
                Assert.Empty(mails());

                // Submitted (state 0) with its file replaced: the discipline's DMM is mailed.
                host.PostOk("api/VendorTransmittalDoc/Post", new { id = documentId, vendorTransmittalId = id, vpis = new { id = vpis }, sheetNo = 1, revision = "1", currentState = 0, purposeOfIssue = new { id = 1 }, fileAttachs = new[] { new { fileName = "ga-1.pdf", path = "api/files/get/ga-1", fileSize = 12 } } });
                var listed = Assert.Single(host.GetOk("api/VendorTransmittalDoc/GetAll/" + id)["data"]);
                Assert.Equal("1 0 ga-1.pdf", $"{listed["revision"]} {listed["currentState"]} {string.Join(",", listed["fileAttachs"].Select(f => (string)f["fileName"]))}");
                // Exactly one mail exists now, so the draft save sent none and this submission
                // sent one.
                var sent = Assert.Single(mails());
                Assert.Contains("To: admin@localhost", sent);
                Assert.Contains("Subject: Refinery - VD-001 - GA drawing", sent);
                // Registering a document flips the transmittal's hasDocument to True.
                Assert.True((bool)host.GetOk("api/VendorTransmittal/GetSingle/" + id)["model"]["hasDocument"]);
                // Put at another state before any review step: saved, and nobody is mailed.
                host.PostOk("api/VendorTransmittalDoc/Post", new { id = documentId, vendorTransmittalId = id, vpis = new { id = vpis }, sheetNo = 1, revision = "1", currentState = 2, purposeOfIssue = new { id = 1 }, fileAttachs = new[] { new { fileName = "ga-1.pdf", path = "api/files/get/ga-1", fileSize = 12 } } });
                Assert.Single(mails());

                // A transmittal that still has documents cannot be deleted.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/VendorTransmittal/Delete", new { id }).StatusCode);
                // The failed delete left the transmittal in place.
                Assert.Single(host.GetOk("api/VendorTransmittal/GetAll/" + contract)["data"]);
            }
        }

        // J212-J215
        [Fact]
        public void VdrReview()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var project = Procurement(host);
                // The reviewer's company email is where the expert and QC steps are mailed.
                var reviewer = (int)host.PostOk("api/SecurityUser/Post", new { username = "reviewer", password = "secret", firstName = "Rita", lastName = "Reviewer", gender = 4, isActive = true, personelCode = "2000", companyEmail = "reviewer@example.com" });
                // User 1 holds position 40 in discipline 2, and the reviewer holds position 4 in
                // discipline 2 and position 41 with no discipline; these pairs are the roles the
                // inbox queries use.
                foreach (var (user, position, discipline) in new[] { (1, 40, (int?)2), (reviewer, 4, 2), (reviewer, 41, null) })
                    host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = user }, position = new { id = position }, discipline = discipline == null ? null : new { id = discipline.Value } });
                var contract = NewContract(host);
                var vpis = (int)host.PostOk("api/VPIS/Post", new { contractId = contract, documentNo = "VD-001", description = "GA drawing", descipline = new { id = 2, title = "Mechanical" } });
                var transmittal = (int)host.PostOk("api/VendorTransmittal/Post", new { contractId = contract, transmittalNo = "VT-1", transmittalType = 1, transmittalDate = "2024-04-01" });
                // Posting straight into state 0 submits the document, and that sends the first
                // mail checked below.
                var id = (int)host.PostOk("api/VendorTransmittalDoc/Post", new { vendorTransmittalId = transmittal, vpis = new { id = vpis }, revision = "0", currentState = 0, purposeOfIssue = new { id = 1 }, fileAttachs = new[] { new { fileName = "ga.pdf", path = "api/files/get/ga", fileSize = 10 } } });

                var mail = Path.Combine(host.AppData, "mail");
                // HashSet.Add is true only the first time a path is seen, so newMailTo joins the
                // To addresses of new files only and gives an empty string when nothing new was
                // written.
                var seen = new HashSet<string>();
                Func<string> newMailTo = () => string.Join(",", Directory.GetFiles(mail, "*.eml").Where(seen.Add)
                    .Select(f => File.ReadAllLines(f).First(l => l.StartsWith("To: ")).Substring(4)));
                // It asks the cartable with a single position and discipline pair and lists each
                // entry as title@state.
                Func<int, int?, string> inbox = (position, discipline) => string.Join(",", host.PostOk("api/VDR/VdrCartable", new { id = project, roles = new[] { new { positionId = position, disciplineId = discipline } } })["data"]
                    .Select(d => $"{d["vpis"]["title"]}@{d["currentState"]}"));
                // Each step posts a state change with an optional expert, a comment, and an
                // attachment named after the state, which the history check below relies on.
                Func<int, int?, string, object> step = (state, expert, comment) =>
                    host.PostOk("api/VDR/ChangeState", new { entityId = id, flowState = state, expertUserId = expert, comment, flowAttachs = new[] { new { fileName = "step" + state + ".pdf", path = "api/files/get/step" + state, fileSize = 3 } } });
                Assert.Equal("admin@localhost", newMailTo());
                // The submitted document is waiting in the discipline 2 inbox of position 40 only,
                // not in discipline 3.
                Assert.Equal("VD-001@0", inbox(40, 2));
                Assert.Equal("", inbox(40, 3));

                // DMM → expert → DMM → QC → closed; each step mails the next actor, closing mails nobody.
                step(1, reviewer, "Please review");
                Assert.Equal("reviewer@example.com", newMailTo());
                Assert.Equal("", inbox(40, 2));
                // Step 2 must be taken as the reviewer, which is why its history line names the
                // reviewer as creator; the next SignIn switches back to the admin.
                host.SignIn("reviewer", "secret");
                Assert.Equal("VD-001@1", inbox(4, 2));
                step(2, null, "Reviewed");
                Assert.Equal("admin@localhost", newMailTo());
                host.SignIn();
                Assert.Equal("", inbox(4, 2));
                Assert.Equal("VD-001@2", inbox(40, 2));
                step(3, null, "To QC");
                Assert.Equal("reviewer@example.com", newMailTo());
                // The QC inbox is position 41 with no discipline, matching the reviewer's
                // discipline-less role.
                Assert.Equal("VD-001@3", inbox(41, null));
                step(8, null, "Closed");
                Assert.Equal("", newMailTo());
                Assert.Equal("", inbox(41, null));

                var sheet = host.GetOk("api/VDR/GetSingle/" + id)["model"];
                // After closing, the state reads 8 and the vendor's original file is still
                // attached to the offer.
                Assert.Equal("VD-001 Mechanical Acme Pumps IFA 8 ga.pdf", $"{sheet["vpis"]["title"]} {sheet["discipline"]} {sheet["vendor"]} {sheet["purposeOfIssue"]} {sheet["currentState"]} {string.Join(",", sheet["vendorOffer"]["vendorAttachs"].Select(f => (string)f["fileName"]))}");
                // Each history line is state, comment, acting user, expert and files; only step 1
                // named an expert, hence the double spaces.
                Assert.Equal(new[]
                {
                    "1 Please review System Administrator Rita Reviewer step1.pdf",
                    "2 Reviewed Rita Reviewer  step2.pdf",
                    "3 To QC System Administrator  step3.pdf",
                    "8 Closed System Administrator  step8.pdf",
                }, sheet["vendorFlowStates"].Select(s => $"{s["flowState"]} {s["comment"]} {s["creationUser"]} {s["expertUser"]} {string.Join(",", s["flowAttachs"].Select(f => (string)f["fileName"]))}"));

                // The register: by the user's disciplines.
                Func<int?, string> register = discipline => string.Join(",", host.PostOk("api/VDR/VDRList", new { id = project, roles = new[] { new { positionId = 40, disciplineId = discipline } } })["data"]
                    .Select(d => $"{d["vpis"]["title"]} {d["vendor"]} {d["revision"]} {d["currentState"]}"));
                // The register lists the document under discipline 2 with its revision 0 and
                // closed state 8, and nothing under discipline 3.
                Assert.Equal("VD-001 Acme Pumps 0 8", register(2));
                Assert.Equal("", register(3));

                // A document that does not exist has no review sheet.
                Assert.Equal(JTokenType.Null, host.GetOk("api/VDR/GetSingle/999")["model"].Type);
            }
        }

        /// <summary>
        /// A project "Refinery" with the rows its procurement jobs make: MRP 7 (Mechanical) with the
        /// items Pump (MRP item 11) and Motor (12), and its invited vendor Acme Pumps (MRP vendor 5).
        /// Returns the project's Guid.
        /// </summary>
        private static string Procurement(ProgramHost host)
        {
            // The project is made through the API so that it has a real Guid, which the MRP row
            // below is bound to.
            var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true });
            var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
            // MRP 7 takes the project's Guid, so contracts made on MRP vendor 5 belong to this
            // project; the fixed ids 11, 12 and 5 are the ones the tests post.
            host.Sql(@"
INSERT INTO TProcurementItem (ID, Title, DeciplineID, DesciplineName, CreationUserID, CreationDate) VALUES
 (21, 'Pump', 2, 'Mechanical', 1, '2024-01-01'), (22, 'Motor', 3, 'Electrical', 1, '2024-01-01');
INSERT INTO TVendor (ID, Name, CreationUserID, CreationDate) VALUES (3, 'Acme Pumps', 1, '2024-01-01');
INSERT INTO TMRP (ID, ProjectID, DeciplineID, DesciplineName, MRDocumentID, MRPNo, Title, StatusType, CreationUserID, CreationDate)
 VALUES (7, '" + project + @"', 2, 'Mechanical', 1, 'MRP-7', 'Pumps', 1, 1, '2024-01-01');
INSERT INTO TMRPItem (ID, ItemID, MRPID, TagNo, NeedCertificate, CreationUserID, CreationDate) VALUES
 (11, 21, 7, 'P-101', 0, 1, '2024-01-01'), (12, 22, 7, 'M-101', 0, 1, '2024-01-01');
INSERT INTO TMRPVendor (ID, VendorID, MRPID, CreationUserID, CreationDate) VALUES (5, 3, 7, 1, '2024-01-01');");
            return project;
        }

        /// <summary>
        /// Only the MRP vendor and the required fields are sent, leaving the currency unset.
        /// </summary>
        private static int NewContract(ProgramHost host) =>
            (int)host.PostOk("api/Contract/Post", new { mrpVendor = new { id = 5 }, poNo = "PO-1", poDate = "2024-03-01", subject = "Pumps" });
    }
}
