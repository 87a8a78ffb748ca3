/*
 * Covers create, read, update and delete for users, customers, projects, organisation positions
 * and project positions through their controllers, with each test on its own host signed in as the
 * default user. Each test posts without an id to create a record and get its integer id, then
 * posts again with that id to update it and reads the result back. Each test also checks that an
 * anonymous delete gets 401 and that a signed-in delete returns the id. Several tests show that a
 * reference to a missing row is refused by the database and the request fails with 500.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class MasterDataTests
    {
        /// <summary>
        /// The customer type that the tests read back titled Client.
        /// </summary>
        private const string ClientType = "6a0e2f57-2c5e-4b8e-9d43-1c1a7d0f0001";

        // J6-J9
        [Fact]
        public void Users()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Creating without an id returns the new user's integer id, which the reads,
                // update and delete below use.
                var id = (int)host.PostOk("api/SecurityUser/Post", new { username = "jdoe", password = "secret", firstName = "John", lastName = "Doe", gender = 3, isActive = true, personelCode = "2000" });
                var user = host.GetOk("api/SecurityUser/GetSingle/" + id)["model"];
                Assert.Equal("jdoe", (string)user["username"]);
                Assert.Equal(3, (int)user["gender"]);

                // An empty password keeps the stored one.
                host.PostOk("api/SecurityUser/Post", new { id, username = "jdoe", password = "", firstName = "Jon", lastName = "Doe", gender = 3, isActive = true, personelCode = "2000" });
                Assert.Contains("Jon Doe", host.GetOk("api/SecurityUser/AllUsers")["data"].Select(u => (string)u["firstName"] + " " + (string)u["lastName"]));
                // Signing in with the first password proves that the empty password on update kept
                // it, and signing in again restores the default user for the rest of the test.
                host.SignIn("jdoe", "secret");
                Assert.Equal("Jon Doe", (string)host.GetOk("api/token/GetLoggedUser")["fullname"]);
                host.SignIn();

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/SecurityUser/Delete", new { id }));
                // Delete answers with the id it removed.
                Assert.Equal(id, (int)host.PostOk("api/SecurityUser/Delete", new { id }));
                // Reading a deleted user gives a JSON null model rather than an error.
                Assert.Equal(JTokenType.Null, host.GetOk("api/SecurityUser/GetSingle/" + id)["model"].Type);
                // Deleting the same user again is a server error, not a 404 or a false result.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/SecurityUser/Delete", new { id }).StatusCode);
            }
        }

        // J17-J21
        [Fact]
        public void Customers()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var types = host.GetOk("api/Customer/CustomerTypes")["data"];
                // Exactly these two types are listed, in this order.
                Assert.Equal(new[] { "Client", "Subcontractor" }, types.Select(t => (string)t["title"]));

                var id = (int)host.PostOk("api/Customer/Post", new { customerName = "Acme", contactName = "Ann", customerType = new { id = ClientType } });
                var customer = host.GetOk("api/Customer/GetSingle/" + id)["model"];
                // The type is read back as a nested object carrying its title.
                Assert.Equal("Client", (string)customer["customerType"]["title"]);
                Assert.NotEqual("00000000-0000-0000-0000-000000000000", (string)customer["customerId"]);

                // The update carries both the integer id and the customer GUID read back, and the
                // single listed customer shows that the update replaced the row.
                host.PostOk("api/Customer/Post", new { id, customerName = "Acme Ltd", customerId = (string)customer["customerId"], customerType = new { id = ClientType } });
                Assert.Equal("Acme Ltd", (string)Assert.Single(host.GetOk("api/Customer/AllCustomers")["data"])["customerName"]);

                // A customer type that does not exist is refused by the database.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/Customer/Post", new { customerName = "Bad", customerType = new { id = "6a0e2f57-0000-0000-0000-000000000000" } }).StatusCode);

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Customer/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/Customer/Delete", new { id }));
                // Deleting the only customer leaves the list empty.
                Assert.Empty(host.GetOk("api/Customer/AllCustomers")["data"]);
            }
        }

        // J10-J16
        [Fact]
        public void Projects()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Seeds the Primavera project view with id 55 so the project can link to it.
                host.Sql("INSERT INTO VPrimaveraProject (ID, Title) VALUES (55, 'REF-P6');");
                var customerId = (int)host.PostOk("api/Customer/Post", new { customerName = "Acme", customerType = new { id = ClientType } });
                var customerGuid = (string)host.GetOk("api/Customer/GetSingle/" + customerId)["model"]["customerId"];

                // The project links to the customer by its GUID, not by its integer id.
                var id = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true, projectP3 = new { id = 55 }, dataCenterPath = "/archive/Engineering", projectCustomers = new[] { new { customerId = customerGuid } } });
                var project = host.GetOk("api/Project/GetSingle/" + id)["model"];
                // The customer name comes back joined onto the project's customer link.
                Assert.Equal("Acme", (string)Assert.Single(project["projectCustomers"])["customerName"]);
                // SingleProject looks a project up by its GUID and returns the same integer id as
                // GetSingle.
                Assert.Equal(id, (int)host.GetOk("api/Project/SingleProject/" + (string)project["projectId"])["model"]["id"]);
                Assert.Equal(55, (int)Assert.Single(host.GetOk("api/Project/AllProjects")["data"])["projectP3"]["id"]);
                Assert.Equal("Refinery", (string)Assert.Single(host.GetOk("api/Project/ActiveProjects")["data"])["title"]);
                Assert.Equal("REF-P6", (string)Assert.Single(host.GetOk("api/Project/PrimaveraProjects")["data"])["title"]);
                Assert.Equal(55, (int)Assert.Single(host.GetOk("api/Project/AllPrimaveraProjectIds")["data"])["id"]);

                // Reposting the same customer keeps one link rather than adding a second, and
                // isActive false drops the project from ActiveProjects.
                host.PostOk("api/Project/Post", new { id, projectName = "Refinery", projectId = (string)project["projectId"], isActive = false, projectP3 = new { id = 55 }, projectCustomers = new[] { new { customerId = customerGuid } } });
                Assert.Single(host.GetOk("api/Project/GetSingle/" + id)["model"]["projectCustomers"]);
                Assert.Empty(host.GetOk("api/Project/ActiveProjects")["data"]);

                // A project that still has customers is deleted with them.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Project/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/Project/Delete", new { id }));
                Assert.Equal(JTokenType.Null, host.GetOk("api/Project/GetSingle/" + id)["model"].Type);

                // A project without a Primavera id is listed without one.
                host.PostOk("api/Project/Post", new { projectName = "Pipeline", isActive = true });
                // ProjectP3 comes back as JSON null.
                Assert.Equal(JTokenType.Null, Assert.Single(host.GetOk("api/Project/AllProjects")["data"])["projectP3"].Type);
                // The list is empty although view row 55 is still there, so it holds only ids that
                // projects link to.
                Assert.Empty(host.GetOk("api/Project/AllPrimaveraProjectIds")["data"]);
            }
        }

        // J22-J28
        [Fact]
        public void OrganisationPositions()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var lookups = host.GetOk("api/OrganizationPosition/Lookups");
                // Lookups returns positions and users together, and position 25, used below, is
                // titled Discipline Head.
                Assert.Contains("Discipline Head", lookups["positions"].Select(p => (string)p["title"]));
                Assert.Contains("System Administrator", lookups["users"].Select(u => (string)u["title"]));

                // User 1 is the signed-in administrator.
                var id = (int)host.PostOk("api/OrganizationPosition/Post", new { user = new { id = 1 }, position = new { id = 25 }, discipline = new { id = 2 } });
                var position = host.GetOk("api/OrganizationPosition/GetSingle/" + id)["model"];
                Assert.Equal("Mechanical", (string)position["discipline"]["title"]);
                Assert.Equal("Discipline Head", (string)position["position"]["title"]);

                // The update moves the position from discipline 2 to discipline 3.
                host.PostOk("api/OrganizationPosition/Post", new { id, user = new { id = 1 }, position = new { id = 25 }, discipline = new { id = 3 } });
                // The list is filtered by position id: 25 finds the one holder and 31 finds none.
                Assert.Equal("Electrical", (string)Assert.Single(host.GetOk("api/OrganizationPosition/OrganizationPositionUsers/25")["data"])["discipline"]["title"]);
                Assert.Empty(host.GetOk("api/OrganizationPosition/OrganizationPositionUsers/31")["data"]);
                // All holders across all positions come to one, since the update replaced the row.
                Assert.Single(host.GetOk("api/OrganizationPosition/AllOrganizationPositionUsers")["data"]);
                // Mechanical is still in the chart even though the only position now sits in
                // Electrical.
                Assert.Contains("Mechanical", host.GetOk("api/OrganizationPosition/OrganizationChart")["data"].Select(n => (string)n["title"]));

                // No user given: stored as user 0, which the database refuses.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/OrganizationPosition/Post", new { position = new { id = 25 }, discipline = new { id = 2 } }).StatusCode);

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/OrganizationPosition/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/OrganizationPosition/Delete", new { id }));
                // The delete removes the only organisation position.
                Assert.Empty(host.GetOk("api/OrganizationPosition/AllOrganizationPositionUsers")["data"]);
            }
        }

        // J29-J35
        [Fact]
        public void ProjectPositions()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Project positions key on the project's GUID, which is read back after creating
                // the project.
                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true });
                var projectGuid = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                var lookups = host.GetOk("api/ProjectPosition/Lookups");
                Assert.Contains("Mechanical", lookups["disciplines"].Select(d => (string)d["title"]));
                Assert.Contains(1, lookups["users"].Select(u => (int)u["id"]));
                // Position 4, used below, is projectized, while position 2 is not.
                var projectized = host.GetOk("api/ProjectPosition/ProjectizedPositions")["data"].Select(p => (int)p["id"]).ToList();
                Assert.Contains(4, projectized);
                Assert.DoesNotContain(2, projectized);

                var id = (int)host.PostOk("api/ProjectPosition/Post", new { project = new { id = projectGuid }, user = new { id = 1 }, position = new { id = 4 }, discipline = new { id = 2 } });
                var position = host.GetOk("api/ProjectPosition/GetSingle/" + id)["model"];
                // The read nests the project and the discipline with their titles.
                Assert.Equal("Refinery", (string)position["project"]["title"]);
                Assert.Equal("Mechanical", (string)position["discipline"]["title"]);

                // With the discipline left out, it is read back with id 0.
                host.PostOk("api/ProjectPosition/Post", new { id, project = new { id = projectGuid }, user = new { id = 1 }, position = new { id = 4 } });
                // The route takes the project GUID and then the position id.
                var holder = Assert.Single(host.GetOk("api/ProjectPosition/ProjectPositionUsers/" + projectGuid + "/4")["data"]);
                Assert.Equal(0, (int)holder["discipline"]["id"]);
                // Posted back as it was read, the position stays without a discipline.
                host.PostOk("api/ProjectPosition/Post", new { id, project = new { id = projectGuid }, user = new { id = 1 }, position = new { id = 4 }, discipline = holder["discipline"] });
                // There is still one holder after the repost, so the update did not add a row.
                Assert.Single(host.GetOk("api/ProjectPosition/AllProjectPositionUsers")["data"]);

                // A position that does not exist is refused by the database.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/ProjectPosition/Post", new { project = new { id = projectGuid }, user = new { id = 1 }, position = new { id = 999 } }).StatusCode);

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/ProjectPosition/Delete", new { id }));
                Assert.Equal(id, (int)host.PostOk("api/ProjectPosition/Delete", new { id }));
                // The list is empty after the delete.
                Assert.Empty(host.GetOk("api/ProjectPosition/AllProjectPositionUsers")["data"]);
            }
        }
    }
}
