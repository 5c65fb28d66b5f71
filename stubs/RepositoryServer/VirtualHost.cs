// Part of the repository server stand-in: lets the listener on 127.0.0.1 take any Host header, such as
// the repository name that the client sends as the virtual host (Repository refresh, briefcase export).
// Mono's HttpListener matches the Host header against its prefixes and answers 400 to other names; a
// "*" prefix would listen on every address. So a "*" prefix is added to the loopback endpoint alone.
using System;
using System.Collections;
using System.Net;
using System.Reflection;

namespace RepositoryServer
{
    public static class VirtualHost
    {
        /// <summary>Makes the started listener's endpoint 127.0.0.1:port take requests for any host name.</summary>
        public static void AcceptAnyHost(HttpListener listener, int port)
        {
            Assembly system = typeof(HttpListener).Assembly;
            Type manager = system.GetType("System.Net.EndPointManager");
            Type prefixType = system.GetType("System.Net.ListenerPrefix");
            if (manager == null || prefixType == null)
                return;
            Hashtable endpoints = (Hashtable)manager.GetField("ip_to_endpoints", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Hashtable ports = (Hashtable)endpoints[IPAddress.Loopback];
            object endpoint = ports == null ? null : ports[port];
            if (endpoint == null)
                return;
            object prefix = Activator.CreateInstance(prefixType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { "http://*:" + port + "/" }, null);
            endpoint.GetType().GetMethod("AddPrefix", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(endpoint, new[] { prefix, listener });
        }
    }
}
