// Stand-in for the repository server: log in ("POST /lf/+LF/sess" with a "login" element), the
// session's state ("GET /lf/+LF/sess/current"), its locale ("/lf/+LF/sess/locale"), password
// change ("POST /lf/+LF/sess/password") and log out ("DELETE /lf/+LF/sess"). Accounts are the
// store's; a password is checked against its hash. A login ticket logs in as the account that
// its SAML assertion names (NameID), trusted as the directory sign-in stand-in issued it: the
// assertion carries no signature to check. Integrated log-in is not available.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static class SessionService
    {
        public const string ServerVersion = "11.0.0.0";
        public const int ServerVersionNumber = 1100;

        /// <summary>
        /// Features the client asks about before it uses them: sorting a listing by several
        /// columns. Listings are not kept between requests, so "x-rownum" (row lookup in a kept
        /// listing) is not offered and the client searches the rows itself.
        /// </summary>
        private static readonly string[] Features = { "multi-column-sort" };

        public static void LogIn(Context c)
        {
            XDocument body = c.Xml();
            if (body == null)
                throw new ServerError(400, ServerError.InvalidArgument);
            Func<string, string> value = name => body.Root.Elements().Where(e => e.Name.LocalName == name).Select(e => e.Value).FirstOrDefault();
            string repository = value("repository");
            if (!string.IsNullOrEmpty(repository) && !string.Equals(repository, Program.RepositoryName, StringComparison.OrdinalIgnoreCase))
                throw new ServerError(404, ServerError.NotFound, "No such repository: " + repository);
            string user = value("username");
            string ticket = value("ticket");
            Account account;
            if (string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(ticket))
            {
                account = Program.Store.FindAccount(TicketUserName(ticket));
                if (account == null)
                    throw new ServerError(401, ServerError.AccessDenied, "The ticket names no account of this repository.");
            }
            else
            {
                if (string.IsNullOrEmpty(user))
                    throw new ServerError(401, ServerError.AccessDenied, "Integrated log-in is not available; give a user name and password, or a ticket.");
                account = Program.Store.FindAccount(user);
                if (account == null || account.PasswordHash != Store.Hash(value("password")))
                    throw new ServerError(401, ServerError.AccessDenied, "Bad user name or password.");
            }

            Session session = Program.NewSession(account);
            session.UserAgent = value("useragent") ?? "";
            session.ApplicationId = value("appid") ?? "";
            session.OSUserName = value("osusername") ?? "";
            session.ReadOnly = Values.ParseBool(value("readonly"));
            session.Shared = Values.ParseBool(value("shared"));
            session.HostName = "127.0.0.1";
            XElement answer = SessionXml(session, account.LastLogOnUtc, account.LastLogOffUtc);
            account.LastLogOnUtc = session.LogInUtc;
            Program.Store.Save();
            c.ResponseHeaders["X-LF-Session"] = session.Token;
            c.SendXml(201, answer);
        }

        public static void Handle(Context c, List<string> rest)
        {
            Session session = c.Session;
            string sub = rest.Count > 1 ? rest[1] : "";
            if (sub == "" && c.Method == "DELETE")
            {
                session.Account.LastLogOffUtc = DateTime.UtcNow;
                Program.EndSession(session);
                Program.Store.Save();
                c.Send(204);
                return;
            }
            if (sub == "" && c.Method == "GET")
            {
                // The repository's sessions, each as SessionInfo reads it.
                c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(),
                    Program.Sessions.Values.OrderBy(x => x.Id).Select(x => SessXml(x, x.Account.LastLogOnUtc, x.Account.LastLogOffUtc))));
                return;
            }
            if (sub == "current" && c.Method == "GET")
            {
                c.SendXml(200, SessionXml(session, session.Account.LastLogOnUtc, session.Account.LastLogOffUtc));
                return;
            }
            if (sub == "locale")
            {
                if (c.Method == "PUT")
                {
                    XDocument body = c.Xml();
                    XElement locale = body == null ? null : body.Descendants().FirstOrDefault(e => e.Name.LocalName == "locale");
                    if (locale != null && locale.Value.Length > 0)
                        session.Locale = CultureInfo.GetCultureInfo(locale.Value).Name;
                    c.Send(200);
                    return;
                }
                CultureInfo culture = CultureInfo.GetCultureInfo(session.Locale);
                DateTimeFormatInfo format = culture.DateTimeFormat;
                c.SendXml(200, new XElement(Ns.Cr + "sesslocale", Ns.Declarations(),
                    new XElement(Ns.Cr + "locale", culture.Name),
                    new XElement(Ns.Cr + "timezone", TimeZoneInfo.Utc.Id),
                    new XElement(Ns.Cr + "shortdate", format.ShortDatePattern),
                    new XElement(Ns.Cr + "longdate", format.LongDatePattern),
                    new XElement(Ns.Cr + "shorttime", format.ShortTimePattern),
                    new XElement(Ns.Cr + "longtime", format.LongTimePattern),
                    new XElement(Ns.Cr + "shortdatetime", format.ShortDatePattern + " " + format.ShortTimePattern),
                    new XElement(Ns.Cr + "longdatetime", format.LongDatePattern + " " + format.LongTimePattern),
                    new XElement(Ns.Cr + "useroverride", "F")));
                return;
            }
            if (sub == "password" && c.Method == "POST")
            {
                if (session.Account.PasswordHash != Store.Hash(c.Header("X-LF-Password") ?? ""))
                    throw new ServerError(403, ServerError.AccessDenied, "The old password is wrong.");
                session.Account.PasswordHash = Store.Hash(Encoding.UTF8.GetString(c.Body));
                Program.Store.Save();
                c.Send(204);
                return;
            }
            throw new ServerError(404, ServerError.NotFound);
        }

        /// <summary>
        /// The account name in a login ticket as Obnevio.RepositoryAccess sends it ("SAML2.0 " and the SAML assertion,
        /// gzipped, Base64): the assertion's NameID; null for any other ticket.
        /// </summary>
        private static string TicketUserName(string ticket)
        {
            const string prefix = "SAML2.0 ";
            try
            {
                using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(ticket)), CompressionMode.Decompress))
                using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
                {
                    string text = reader.ReadToEnd();
                    if (!text.StartsWith(prefix, StringComparison.Ordinal))
                        return null;
                    return XElement.Parse(text.Substring(prefix.Length)).Descendants().Where(e => e.Name.LocalName == "NameID").Select(e => e.Value.Trim()).FirstOrDefault();
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidDataException || e is XmlException)
            {
                return null;
            }
        }

        /// <summary>The "login" element: the session as SessionInfo reads it, and the server's state.</summary>
        private static XElement SessionXml(Session session, DateTime lastLogOn, DateTime lastLogOff)
        {
            return new XElement(Ns.Cr + "login", Ns.Declarations(),
                SessXml(session, lastLogOn, lastLogOff),
                new XElement(Ns.Cr + "guid", Program.Store.Data.RepositoryGuid.ToString("D")),
                // Every account of this stand-in may do everything.
                new XElement(Ns.Cr + "privileges", uint.MaxValue.ToString(CultureInfo.InvariantCulture)),
                new XElement(Ns.Cr + "featurerights", uint.MaxValue.ToString(CultureInfo.InvariantCulture)),
                new XElement(Ns.Cr + "successaudit", "0"),
                new XElement(Ns.Cr + "failureaudit", "0"),
                new XElement(Ns.Cr + "serverversion", ServerVersion),
                new XElement(Ns.Cr + "serverversionnumber", ServerVersionNumber),
                new XElement(Ns.Cr + "locale", session.Locale),
                Features.Select(f => new XElement(Ns.Cr + "feature", f)));
        }

        /// <summary>The "sess" element of a session.</summary>
        private static XElement SessXml(Session session, DateTime lastLogOn, DateTime lastLogOff)
        {
            Func<string, DateTime, XElement> date = (name, d) => d == DateTime.MinValue ? null : new XElement(Ns.Cr + name, Values.Rfc1123(d));
            return new XElement(Ns.Cr + "sess",
                new XElement(Ns.Cr + "sessid", session.Id),
                new XElement(Ns.Cr + "username", session.Account.Name),
                new XElement(Ns.Cr + "repositoryname", Program.RepositoryName),
                new XElement(Ns.Cr + "useragent", session.UserAgent),
                new XElement(Ns.Cr + "osusername", session.OSUserName),
                new XElement(Ns.Cr + "hostname", session.HostName),
                new XElement(Ns.Cr + "rawhostname", session.HostName),
                new XElement(Ns.Cr + "secure", "F"),
                new XElement(Ns.Cr + "readonly", Values.Bool(session.ReadOnly)),
                new XElement(Ns.Cr + "shared", Values.Bool(session.Shared)),
                new XElement(Ns.Cr + "sid", session.Account.Sid),
                date("logintime", session.LogInUtc),
                date("lastact", session.LastActivityUtc),
                date("lastlogon", lastLogOn),
                date("lastlogout", lastLogOff),
                new XElement(Ns.Cr + "passwdexp", "F"));
        }
    }
}
