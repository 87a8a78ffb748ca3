/*
 * SignalR hub: any client's GetRealTime call pushes the server's local time to every client.
 */
using Microsoft.AspNet.SignalR;
using System;

namespace Cyrovio.API.Hubs
{
    public class NotificationHub : Hub
    {
        public void GetRealTime()
        {
            // Gives 12-hour local time, e.g. "3:07:09 PM".
            string realTime = DateTime.Now.ToString("h:mm:ss tt");
            Clients.All.setRealTime(realTime);
        }
    }
}
