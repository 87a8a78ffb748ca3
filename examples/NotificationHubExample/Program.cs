using System;
using System.Collections.Generic;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Builder;

namespace NotificationHubExample
{
    /// <summary>
    /// Runs Startup.Configuration as the host would, connects two clients, has the first call
    /// NotificationHub.GetRealTime, and prints what every connection received.
    /// </summary>
    public static class Program
    {
        public static List<HubConnection> Run()
        {
            var app = new AppBuilder();
            new Cyrovio.API.Startup().Configuration(app);
            var host = (HubHost)app.Properties[HubHost.PropertyKey];
            var first = host.Connect();
            host.Connect();
            host.Invoke(first, "NotificationHub", "GetRealTime");
            return host.Connections;
        }

        public static void Main()
        {
            var connections = Run();
            for (int i = 0; i < connections.Count; i++)
                foreach (var message in connections[i].Received)
                    Console.WriteLine("connection {0}: {1}({2})", i + 1, message.Method, string.Join(", ", message.Arguments));
        }
    }
}
