using System.Net;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class LoginTests
    {
        // J1-J2: sign in as the seeded administrator and read back the signed-in user.
        [Fact]
        public void LoginAndCurrentUser()
        {
            using (var host = new ProgramHost())
            {
                Assert.Equal(JTokenType.Null, ProgramHost.Json(host.Post("api/token/post", new { username = "admin", password = "wrong" })).Type);
                Assert.Equal(HttpStatusCode.NotFound, host.Get("api/token/GetLoggedUser").StatusCode);

                var token = (string)ProgramHost.Json(host.Post("api/token/post", new { username = "admin", password = "admin" }));
                host.Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var user = ProgramHost.Json(host.Get("api/token/GetLoggedUser"));
                Assert.Equal(1, (int)user["id"]);
                Assert.Equal("System Administrator", (string)user["fullname"]);
                Assert.Equal("1000", (string)user["code"]);

                host.Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token + "x");
                Assert.Equal(HttpStatusCode.Unauthorized, host.Get("api/token/GetLoggedUser").StatusCode);
            }
        }
    }
}
