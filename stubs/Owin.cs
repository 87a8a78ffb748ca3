// Stand-in for the packages Owin (IAppBuilder) and Microsoft.Owin (OwinStartupAttribute, AppBuilder),
// which the package registry does not serve. Only the members this program calls are here: the
// startup attribute names the startup class, and the builder carries the properties that
// middleware registrations (MapSignalR) leave for the host.
using System;
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }
}

namespace Microsoft.Owin
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType)
        {
            StartupType = startupType;
        }

        public Type StartupType { get; private set; }
    }
}

namespace Microsoft.Owin.Builder
{
    public class AppBuilder : global::Owin.IAppBuilder
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }
}
