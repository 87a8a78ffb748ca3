/*
 * Signs in as the seeded administrator and reads back the user, the user's project roles and the
 * user's organisation roles. Before signing in it checks a wrong password and an unauthenticated
 * request, and at the end it corrupts the bearer token.
 */
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class LoginTests
    {
        // J1-J5: sign in as the seeded administrator, read back the signed-in user, the user's
        // projects with roles and the user's organisation roles and positions.
        [Fact]
        public void LoginAndCurrentUser()
        {
            using (var host = new ProgramHost())
            {
                // A wrong password yields a JSON null body, not an error status.
                Assert.Equal(JTokenType.Null, ProgramHost.Json(host.Post("api/token/post", new { username = "admin", password = "wrong" })).Type);
                // Before sign-in, reading the logged user answers 404 rather than 401.
                Assert.Equal(HttpStatusCode.NotFound, host.Get("api/token/GetLoggedUser").StatusCode);

                host.SignIn();
                var user = host.GetOk("api/token/GetLoggedUser");
                Assert.Equal(1, (int)user["id"]);
                Assert.Equal("System Administrator", (string)user["fullname"]);
                Assert.Equal("1000", (string)user["code"]);

                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true });
                var projectGuid = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                // Gives the administrator position 4 in discipline 2 on the project, which
                // GetAllProjects reports as the project's only role, named Mechanical.
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = projectGuid }, user = new { id = 1 }, position = new { id = 4 }, discipline = new { id = 2 } });
                // Organisation position 25 in discipline 3 shows up as the single organisation
                // role, Electrical.
                host.PostOk("api/OrganizationPosition/Post", new { user = new { id = 1 }, position = new { id = 25 }, discipline = new { id = 3 } });

                var project = Assert.Single(host.GetOk("api/Common/GetAllProjects")["data"]);
                Assert.Equal(projectGuid, (string)project["id"]);
                var role = Assert.Single(project["roles"]);
                Assert.Equal(4, (int)role["positionId"]);
                Assert.Equal("Mechanical", (string)role["disciplineName"]);
                Assert.Equal("Electrical", (string)Assert.Single(host.GetOk("api/Common/UserOrganizationRole")["data"])["title"]);
                Assert.Equal(25, (int)Assert.Single(host.GetOk("api/Common/UserOrganizationRolePositions")["data"])["id"]);

                // Prefixing the token with one character keeps the header present but makes the
                // token invalid, so the request is rejected.
                host.Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "x" + host.Client.DefaultRequestHeaders.Authorization.Parameter);
                Assert.Equal(HttpStatusCode.Unauthorized, host.Get("api/token/GetLoggedUser").StatusCode);
            }
        }
    }
}
