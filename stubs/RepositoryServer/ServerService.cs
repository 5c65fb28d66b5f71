// Part of the repository server stand-in: the server's own session and properties, as Obnevio.RepositoryAccess' Server
// asks for them before it registers a repository (Server.Refresh). A server session ("POST
// /lf/+LF/sess" with a "login" element holding "server-session" T) that gives neither user name nor
// ticket is logged in without an account: it may read "GET /lf/+LF/server" and log out, nothing else.
// A server session with credentials is an account's session as any other (SessionService).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static class ServerService
    {
        private static readonly HashSet<string> AnonymousSessions = new HashSet<string>();

        /// <summary>Answers the server-session requests of this file; false for any other request.</summary>
        public static bool Handle(Context c, string service, List<string> rest)
        {
            string token = c.Header("X-LF-Session");
            if (service == "sess" && rest.Count == 1 && c.Method == "POST")
            {
                XDocument body = c.Xml();
                Func<string, string> value = name => body == null ? null : body.Root.Elements().Where(e => e.Name.LocalName == name).Select(e => e.Value).FirstOrDefault();
                if (value("server-session") != "T" || !string.IsNullOrEmpty(value("username")) || !string.IsNullOrEmpty(value("ticket")))
                    return false;
                token = Guid.NewGuid().ToString("N");
                AnonymousSessions.Add(token);
                c.ResponseHeaders["X-LF-Session"] = token;
                c.Send(201);
                return true;
            }
            if (service == "sess" && rest.Count == 1 && c.Method == "DELETE" && token != null && AnonymousSessions.Remove(token))
            {
                c.Send(204);
                return true;
            }
            if (service == "server" && rest.Count == 1 && c.Method == "GET")
            {
                if (token == null || !(AnonymousSessions.Contains(token) || Program.Sessions.ContainsKey(token)))
                    throw new ServerError(401, ServerError.NotLoggedIn, "Not logged in.");
                // The port the client reached; this stand-in has no secure port.
                int port = new Uri("http://" + c.Header("Host")).Port;
                c.SendXml(200, new XElement(Ns.Cr + "server", Ns.Declarations(),
                    new XElement(Ns.Cr + "name", Environment.MachineName),
                    new XElement(Ns.Cr + "version", SessionService.ServerVersion),
                    new XElement(Ns.Cr + "versionnumber", SessionService.ServerVersionNumber),
                    new XElement(Ns.Cr + "port", port),
                    new XElement(Ns.Cr + "defaultrepository", Program.RepositoryName)));
                return true;
            }
            return false;
        }
    }
}
