using System.Web.Http;
using Microsoft.Owin;
using Owin;

[assembly: OwinStartup(typeof(Cyrovio.API.Startup))]

namespace Cyrovio.API
{
    /// <summary>
    /// OWIN entry point registered by the assembly-level OwinStartup attribute; no middleware is
    /// added here.
    /// </summary>
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
        }
    }
}
