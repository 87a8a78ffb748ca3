/*
 * Checks two host-level behaviours: the JSON 404 that Web API returns for a route no controller
 * serves, and the real-time clock broadcast of the notification hub example.
 */
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Cyrovio.Tests
{
    public class HostTests
    {
        [Fact]
        public void RouteThatNoControllerServesGetsWebApiJson404()
        {
            using (var host = new ProgramHost())
            {
                var response = host.Get("api/NoSuchThing/Get/1");
                Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
                // MessageDetail in the Web API error body names the controller that was not found.
                Assert.Contains("NoSuchThing", (string)ProgramHost.Json(response)["MessageDetail"]);
            }
        }

        // J216: NotificationHub.GetRealTime broadcasts the server time to every connection.
        [Fact]
        public void RealTimeClockReachesEveryConnection()
        {
            var connections = NotificationHubExample.Program.Run();

            Assert.Equal(2, connections.Count);
            foreach (var message in connections.Select(c => Assert.Single(c.Received)))
            {
                Assert.Equal("setRealTime", message.Method);
                // The pattern is anchored only at the start, so a one- or two-digit hour matches
                // and anything after the seconds is allowed.
                Assert.Matches(new Regex(@"^\d{1,2}:\d{2}:\d{2}"), (string)Assert.Single(message.Arguments));
            }
        }
    }
}
