// Stand-in for the repository server: entry security. Each entry keeps its access control list
// (allow and deny entries for account SIDs, with inheritance flags) and whether it inherits from its
// folder; the root folder with no list of its own gives everyone every right to everything below it.
// The rights of a session are worked out from these lists (deny wins) and decide what it may see and
// do: PROPFIND of "acl"/"current-user-privilege-set"/"owner", the ACL verb and XCALCACCESS answer
// and change them, and each entry request is refused with 403 when its right is missing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    /// <summary>One access control entry of an entry's list.</summary>
    public class Ace
    {
        public string Sid;
        public bool Deny;
        public List<string> Rights = new List<string>();
        public bool ObjectInherit;
        public bool ContainerInherit;
        public bool InheritOnly;
    }

    public partial class Entry
    {
        public List<Ace> Acl = new List<Ace>();
        public bool AclProtected;
    }

    public static class Security
    {
        public const string Everyone = "S-1-1-0";
        public const string Browse = "browse-access", Read = "read", WriteContent = "write-content", WriteProperties = "write-properties",
            Delete = "delete", ReadAcl = "read-acl", WriteAcl = "write-acl", Annotate = "annotate", SeeAnnotations = "see-annotations",
            SeeThroughRedactions = "see-through-redactions";

        /// <summary>The entry rights of the protocol, in DAV: or the repository's namespace.</summary>
        public static readonly string[] DavRights = { "read", "write-content", "write-properties", "read-acl", "write-acl" };
        public static readonly string[] AllRights =
        {
            "browse-access", "read", "write-content", "add-page", "rename", "remove-page", "freeze-entry", "annotate", "see-through-redactions",
            "see-annotations", "set-review-date", "write-properties", "create-folder", "create-document", "set-event-date", "close-folder",
            "delete", "read-acl", "write-acl", "write-owner",
        };

        private static Store Store
        {
            get { return Program.Store; }
        }

        /// <summary>The list in force on an entry: its own, then what its folders hand down while it inherits.</summary>
        private static IEnumerable<Ace> Effective(Entry entry)
        {
            foreach (Ace ace in entry.Acl.Where(a => !a.InheritOnly))
                yield return ace;
            bool container = entry.Type == 1;
            Entry current = entry;
            while (!current.AclProtected && current.Id != 1)
            {
                current = Store.Get(current.ParentId);
                if (current == null)
                    yield break;
                IEnumerable<Ace> handed = current.Id == 1 && current.Acl.Count == 0
                    ? new[] { new Ace { Sid = Everyone, Rights = AllRights.ToList(), ObjectInherit = true, ContainerInherit = true } }
                    : current.Acl;
                foreach (Ace ace in handed.Where(a => container ? a.ContainerInherit : a.ObjectInherit))
                    yield return ace;
            }
            if (entry.Id == 1 && entry.Acl.Count == 0)
                yield return new Ace { Sid = Everyone, Rights = AllRights.ToList() };
        }

        /// <summary>The rights an account has on an entry: what is allowed and not denied to it or to everyone.</summary>
        public static HashSet<string> RightsOf(string sid, Entry entry)
        {
            List<Ace> aces = Effective(entry).Where(a => a.Sid == sid || a.Sid == Everyone).ToList();
            HashSet<string> rights = new HashSet<string>(aces.Where(a => !a.Deny).SelectMany(a => a.Rights));
            rights.ExceptWith(aces.Where(a => a.Deny).SelectMany(a => a.Rights));
            return rights;
        }

        public static bool Allows(Session session, Entry entry, string right)
        {
            return RightsOf(session.Account.Sid, entry).Contains(right);
        }

        public static void Demand(Session session, Entry entry, string right)
        {
            if (!Allows(session, entry, right))
                throw new ServerError(403, ServerError.AccessDenied, "Access denied: " + right + " on entry " + entry.Id + ".");
        }

        /// <summary>Answers the security requests on an entry and checks the right of the others; true when answered.</summary>
        public static bool Handle(Context c, Entry entry)
        {
            switch (c.Method)
            {
                case "ACL":
                    Demand(c.Session, entry, WriteAcl);
                    SetAcl(entry, c.Xml().Root);
                    Store.Save();
                    c.Send(200);
                    return true;
                case "XCALCACCESS":
                    string trustee = c.Header("X-LF-Trustee") ?? "";
                    Account account = Store.FindAccount(trustee) ?? Store.FindAccountBySid(trustee);
                    string sid = account != null ? account.Sid : trustee;
                    c.SendXml(207, new XElement(Ns.Dav + "multistatus", Ns.Declarations(), new XElement(Ns.Dav + "response",
                        new XElement(Ns.Dav + "propstat", new XElement(Ns.Dav + "prop", Privileges("user-privilege-set", RightsOf(sid, entry))),
                            new XElement(Ns.Dav + "status", "HTTP/1.1 200 OK")))));
                    return true;
                case "PROPFIND":
                    XDocument body = c.Xml();
                    XElement prop = body == null ? null : body.Descendants(Ns.Dav + "prop").FirstOrDefault();
                    if (prop == null || !prop.Elements().Any(x => x.Name == Ns.Dav + "acl" || x.Name == Ns.Dav + "current-user-privilege-set" || x.Name == Ns.Dav + "owner"))
                    {
                        Demand(c.Session, entry, Browse);
                        return false;
                    }
                    AnswerSecurity(c, entry, prop);
                    return true;
                case "GET":
                    Demand(c.Session, entry, Read);
                    return false;
                case "DELETE":
                    Demand(c.Session, entry, Delete);
                    return false;
                case "PUT":
                    Demand(c.Session, entry, WriteContent);
                    return false;
                case "PROPPATCH":
                    Demand(c.Session, entry, WriteProperties);
                    return false;
                default:
                    Demand(c.Session, entry, Browse);
                    return false;
            }
        }

        private static XElement Privileges(string name, IEnumerable<string> rights)
        {
            return new XElement(Ns.Dav + name, rights.Select(r => new XElement(Ns.Dav + "privilege", new XElement((DavRights.Contains(r) ? Ns.Dav : Ns.Cr) + r))));
        }

        private static void AnswerSecurity(Context c, Entry entry, XElement asked)
        {
            XElement prop = new XElement(Ns.Dav + "prop");
            XElement status = new XElement(Ns.Dav + "status", "HTTP/1.1 200 OK");
            if (asked.Element(Ns.Dav + "acl") != null)
            {
                if (!Allows(c.Session, entry, ReadAcl))
                {
                    status.Value = "HTTP/1.1 403 Forbidden";
                    prop.Add(new XElement(Ns.Dav + "acl"));
                }
                else
                    prop.Add(new XElement(Ns.Dav + "acl", entry.Acl.Select(AceXml),
                        new XElement(Ns.Cr + "inherits-rights", entry.AclProtected ? "0" : "1")));
            }
            if (asked.Element(Ns.Dav + "current-user-privilege-set") != null)
                prop.Add(Privileges("current-user-privilege-set", RightsOf(c.Session.Account.Sid, entry)));
            if (asked.Element(Ns.Dav + "owner") != null)
                prop.Add(new XElement(Ns.Dav + "owner", new XElement(Ns.Dav + "href", "/sid/" + (entry.OwnerSid ?? ""))));
            c.SendXml(207, new XElement(Ns.Dav + "multistatus", Ns.Declarations(),
                new XElement(Ns.Dav + "response", new XElement(Ns.Dav + "propstat", prop, status))));
        }

        private static XElement AceXml(Ace ace)
        {
            XElement flags = new XElement(Ns.Cr + "ace-flags");
            if (ace.ObjectInherit)
                flags.Add(new XElement(Ns.Cr + "object-inherit"));
            if (ace.ContainerInherit)
                flags.Add(new XElement(Ns.Cr + "container-inherit"));
            if (ace.InheritOnly)
                flags.Add(new XElement(Ns.Cr + "inherit-only"));
            return new XElement(Ns.Dav + "ace",
                new XElement(Ns.Dav + "principal", new XElement(Ns.Dav + "href", "/sid/" + ace.Sid)),
                Privileges(ace.Deny ? "deny" : "grant", ace.Rights),
                flags);
        }

        /// <summary>An ACL body: "ace" elements (principal href ".../sid/{sid}", grant or deny with privileges, ace-flags) and inherits-rights.</summary>
        private static void SetAcl(Entry entry, XElement acl)
        {
            entry.Acl = acl.Elements(Ns.Dav + "ace").Select(a =>
            {
                string href = a.Descendants(Ns.Dav + "href").Select(h => h.Value).FirstOrDefault() ?? "";
                int at = href.LastIndexOf("/sid/", StringComparison.Ordinal);
                XElement grant = a.Element(Ns.Dav + "grant") ?? a.Element(Ns.Dav + "deny");
                XElement flags = a.Element(Ns.Cr + "ace-flags");
                return new Ace
                {
                    Sid = at >= 0 ? href.Substring(at + 5) : href,
                    Deny = grant != null && grant.Name.LocalName == "deny",
                    Rights = grant == null ? new List<string>() : grant.Descendants(Ns.Dav + "privilege").SelectMany(p => p.Elements()).Select(r => r.Name.LocalName).ToList(),
                    ObjectInherit = flags != null && flags.Element(Ns.Cr + "object-inherit") != null,
                    ContainerInherit = flags != null && flags.Element(Ns.Cr + "container-inherit") != null,
                    InheritOnly = flags != null && flags.Element(Ns.Cr + "inherit-only") != null,
                };
            }).ToList();
            XElement inherits = acl.Element(Ns.Cr + "inherits-rights");
            entry.AclProtected = inherits != null && inherits.Value == "0";
        }
    }
}
