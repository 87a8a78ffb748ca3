using System.Web.Http;
using Microsoft.Owin;
using Owin;

[assembly: OwinStartup(typeof(Cyrovio.API.Startup))]

namespace Cyrovio.API
{
    /// <summary>
    /// OWIN entry point registered by the assembly-level OwinStartup attribute; maps the SignalR
    /// hubs (NotificationHub).
    /// </summary>
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            app.MapSignalR();
        }
    }
}
