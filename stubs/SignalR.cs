// Stand-in for Microsoft.AspNet.SignalR (Hub, Clients.All, MapSignalR), which the package registry
// does not serve. It is no network server: MapSignalR finds the program's hubs and leaves a HubHost
// in the builder's properties; the host makes connections on it and invokes hub methods for them,
// and each dynamic call on Clients.All (method name and arguments) is delivered to every connection.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNet.SignalR;

namespace Microsoft.AspNet.SignalR
{
    public abstract class Hub
    {
        public HubClients Clients { get; internal set; }
    }

    public class HubClients
    {
        internal HubClients(HubHost host)
        {
            All = new Broadcast(host);
        }

        public dynamic All { get; private set; }

        private class Broadcast : DynamicObject
        {
            private readonly HubHost host;

            public Broadcast(HubHost host)
            {
                this.host = host;
            }

            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                foreach (var connection in host.Connections)
                    connection.Received.Add(new HubMessage(binder.Name, args));
                result = null;
                return true;
            }
        }
    }

    public class HubMessage
    {
        public HubMessage(string method, object[] arguments)
        {
            Method = method;
            Arguments = arguments;
        }

        public string Method { get; private set; }

        public object[] Arguments { get; private set; }
    }

    public class HubConnection
    {
        public List<HubMessage> Received { get; } = new List<HubMessage>();
    }

    public class HubHost
    {
        public const string PropertyKey = "signalr.HubHost";

        private readonly Dictionary<string, Type> hubs;

        public HubHost(IEnumerable<Type> hubTypes)
        {
            hubs = hubTypes.ToDictionary(t => t.Name, StringComparer.OrdinalIgnoreCase);
        }

        public List<HubConnection> Connections { get; } = new List<HubConnection>();

        public HubConnection Connect()
        {
            var connection = new HubConnection();
            Connections.Add(connection);
            return connection;
        }

        /// <summary>Runs a hub method for a connection, as a client's call would.</summary>
        public object Invoke(HubConnection caller, string hubName, string method, params object[] args)
        {
            if (!Connections.Contains(caller))
                throw new InvalidOperationException("The connection is not open on this host.");
            Type hubType;
            if (!hubs.TryGetValue(hubName, out hubType))
                throw new ArgumentException("No hub named " + hubName + ".", nameof(hubName));
            var hub = (Hub)Activator.CreateInstance(hubType);
            hub.Clients = new HubClients(this);
            var target = hubType.GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (target == null)
                throw new ArgumentException("Hub " + hubName + " has no method " + method + ".", nameof(method));
            return target.Invoke(hub, args);
        }
    }
}

namespace Owin
{
    public static class OwinExtensions
    {
        /// <summary>Maps every hub class of the loaded assemblies.</summary>
        public static IAppBuilder MapSignalR(this IAppBuilder builder)
        {
            var hubTypes = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(LoadableTypes)
                .Where(t => typeof(Hub).IsAssignableFrom(t) && !t.IsAbstract);
            builder.Properties[HubHost.PropertyKey] = new HubHost(hubTypes);
            return builder;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
