// Stand-in for the repository server: the audit log ("/+LF/auditlog"). Each request that changes
// the store, and each log-in, is written to the current log (one XML "event" line: time, user,
// verb, path, status). GET "current" or an archived log's name returns it (optionally from "start"
// to "end"), GET without a name lists the archived logs, POST "?op=rollover" archives the current
// log, DELETE removes an archived one; POST "?op=event" adds an event a client reports (type,
// entry, reason, comment).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static class AuditLog
    {
        private static readonly object Sync = new object();
        private static readonly string[] ReadOnlyVerbs = { "GET", "PROPFIND", "XREPORT", "SEARCH", "XCALCACCESS", "OPTIONS", "HEAD" };

        private static string Directory
        {
            get { return System.IO.Directory.CreateDirectory(Path.Combine(Program.Store.DirectoryPath, "audit")).FullName; }
        }

        private static string Current
        {
            get { return Path.Combine(Directory, "current.log"); }
        }

        /// <summary>Writes a handled request to the current log when it changed something or logged in.</summary>
        public static void Record(Context c, int status)
        {
            bool logIn = c.Method == "POST" && c.RawPath.EndsWith("/+LF/sess", StringComparison.Ordinal);
            if ((ReadOnlyVerbs.Contains(c.Method) && !logIn) || c.RawPath.Contains("/+LF/auditlog"))
                return;
            XElement line = new XElement("event", new XAttribute("time", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("user", c.Session != null ? c.Session.Account.Name : ""), new XAttribute("verb", c.Method),
                new XAttribute("path", Uri.UnescapeDataString(c.RawPath)), new XAttribute("status", status));
            lock (Sync)
                File.AppendAllText(Current, line.ToString(SaveOptions.DisableFormatting) + "\n", Encoding.UTF8);
        }

        public static void Handle(Context c, List<string> rest)
        {
            // An event a client reports (an export with its reason): any session may add one.
            if (c.Method == "POST" && c.Query["op"] == "event")
            {
                XElement reported = new XElement("event", new XAttribute("time", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)),
                    new XAttribute("user", c.Session.Account.Name), new XAttribute("verb", "EVENT"),
                    new XAttribute("type", c.Query["type"] ?? ""), new XAttribute("entry", c.Query["entry"] ?? ""),
                    new XAttribute("reason", c.Query["reason"] ?? ""), new XAttribute("comment", c.Query["comment"] ?? ""));
                lock (Sync)
                    File.AppendAllText(Current, reported.ToString(SaveOptions.DisableFormatting) + "\n", Encoding.UTF8);
                c.Send(200);
                return;
            }
            if (!string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase))
                throw new ServerError(403, ServerError.AccessDenied, "Only the administrator reads the audit log.");
            string name = rest.Count > 1 ? rest[1] : null;
            if (name != null && (name.Contains("/") || name.Contains("\\") || name.Contains("..")))
                throw new ServerError(400, ServerError.InvalidArgument, "Bad log name.");
            string file = name == null ? null : name == "current" ? Current : Path.Combine(Directory, name + ".log");
            switch (c.Method)
            {
                case "GET":
                    if (file == null)
                    {
                        c.SendXml(200, new XElement(Ns.Cr + "auditlogs", Ns.Declarations(), System.IO.Directory.GetFiles(Directory, "*.log")
                            .Where(f => f != Current).Select(f => new XElement(Ns.Cr + "auditlog", new XAttribute("name", Path.GetFileNameWithoutExtension(f))))));
                        return;
                    }
                    if (!File.Exists(file) && name != "current")
                        throw new ServerError(404, ServerError.NotFound, "No such audit log.");
                    DateTime start, end;
                    bool from = DateTime.TryParse(c.Query["start"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out start);
                    bool to = DateTime.TryParse(c.Query["end"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out end);
                    IEnumerable<string> lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
                    lines = lines.Where(l =>
                    {
                        DateTime time = DateTime.Parse((string)XElement.Parse(l).Attribute("time"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                        return (!from || time >= start) && (!to || time <= end);
                    });
                    c.Send(200, Encoding.UTF8.GetBytes(string.Concat(lines.Select(l => l + "\n"))), "text/plain; charset=utf-8");
                    return;
                case "POST":
                    if (c.Query["op"] != "rollover")
                        break;
                    if (File.Exists(Current))
                        File.Move(Current, Path.Combine(Directory, "audit-" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + ".log"));
                    c.Send(200);
                    return;
                case "DELETE":
                    if (file == null || name == "current" || !File.Exists(file))
                        throw new ServerError(404, ServerError.NotFound, "No such archived audit log.");
                    File.Delete(file);
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }
    }
}
