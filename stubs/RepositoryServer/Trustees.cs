// Stand-in for the repository server: repository accounts and groups ("/+LF/trustee"). PUT with
// "Overwrite: F" creates a user or group (the password comes as Base64 of its UTF-16 bytes), PUT with
// "Overwrite: T" changes one, GET reads one by SID, name or id, DELETE removes one. A created user
// can log in. Windows and directory accounts are host services this stand-in does not have.
// PROPFIND and PROPPATCH on "?sid=" read and write an account's attributes (the clients' per-user
// settings, named "[Category]Name").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace RepositoryServer
{
    public partial class Account
    {
        public bool IsGroup;
        public string Description = "";
        public List<NamedValue> Attributes = new List<NamedValue>();
    }

    public static class Trustees
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        private const string EveryoneSid = "S-1-1-0";

        /// <summary>An account's id: the last part of its SID.</summary>
        private static int IdOf(Account account)
        {
            return int.Parse(account.Sid.Substring(account.Sid.LastIndexOf('-') + 1), CultureInfo.InvariantCulture);
        }

        public static void Handle(Context c, List<string> rest)
        {
            string key = rest.Count > 1 ? rest[1] : null;
            int id;
            Account account = key != null ? Store.FindAccountBySid(key) ?? Store.FindAccount(key)
                : int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? Store.Data.Accounts.FirstOrDefault(a => IdOf(a) == id) : null;
            if (account == null && c.Query["sid"] != null)
                account = Store.FindAccountBySid(c.Query["sid"]);
            if (account == null && c.Query["sid"] == EveryoneSid)
            {
                // The well-known group of all users, made when its attributes are first asked for.
                account = new Account { Name = "Everyone", Sid = EveryoneSid, IsGroup = true };
                Store.Data.Accounts.Add(account);
            }
            if (c.Method == "PROPFIND" || c.Method == "PROPPATCH")
            {
                if (account == null)
                    throw new ServerError(404, ServerError.NotFound, "No such trustee.");
                HandleAttributes(c, account);
                return;
            }
            if (c.Method == "PUT")
            {
                Save(c, account, key);
                return;
            }
            if (account == null)
                throw new ServerError(404, ServerError.NotFound, "No such trustee.");
            switch (c.Method)
            {
                case "GET":
                    XNamespace t = Ns.RepositoryCr;
                    c.SendXml(200, new XElement(t + "trustee", new XAttribute(XNamespace.Xmlns + "LF", t.NamespaceName), new XAttribute("name", account.Name),
                        new XElement(t + "id", IdOf(account)), new XElement(t + "sid", account.Sid), new XElement(t + "tt", account.IsGroup ? "group" : "user"),
                        new XElement(t + "descrip", account.Description ?? "")));
                    return;
                case "DELETE":
                    if (string.Equals(account.Name, "admin", StringComparison.OrdinalIgnoreCase))
                        throw new ServerError(403, ServerError.AccessDenied, "The administrator account stays.");
                    Store.Data.Accounts.Remove(account);
                    Store.Save();
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        /// <summary>
        /// PROPFIND: the attributes whose names start with the filter; PROPPATCH: sets (D:set) and
        /// removes (D:remove) the attributes named by the properties' decoded names.
        /// </summary>
        private static void HandleAttributes(Context c, Account account)
        {
            if (c.Method == "PROPFIND")
            {
                string filter = c.Query["filter"] ?? "";
                c.SendXml(207, new XElement(Ns.Cr + "lfprops", Ns.Declarations(), account.Attributes
                    .Where(a => a.Name.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
                    .Select(a => new XElement(Ns.Cr + "prop", new XAttribute("name", a.Name), new XElement(Ns.Cr + "v", a.Value)))));
                return;
            }
            XElement body = c.Xml().Root;
            foreach (XElement change in body.Elements())
            {
                foreach (XElement property in change.Elements(Ns.Dav + "prop").Elements())
                {
                    string name = System.Xml.XmlConvert.DecodeName(property.Name.LocalName);
                    account.Attributes.RemoveAll(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (change.Name == Ns.Dav + "set")
                        account.Attributes.Add(new NamedValue { Name = name, Value = property.Value });
                }
            }
            Store.Save();
            c.SendXml(207, new XElement(Ns.Dav + "multistatus", Ns.Declarations()));
        }

        private static void Save(Context c, Account account, string key)
        {
            if (!string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase))
                throw new ServerError(403, ServerError.AccessDenied, "Only the administrator manages accounts.");
            XElement body = c.Xml().Root;
            Func<string, string> value = name => body.Elements().Where(x => x.Name.LocalName == name).Select(x => x.Value).FirstOrDefault();
            bool create = c.Header("Overwrite") == "F";
            if (create)
            {
                string name = (string)body.Attribute("name") ?? key;
                if (string.IsNullOrEmpty(name) || Store.FindAccount(name) != null)
                    throw new ServerError(409, ServerError.Duplicate, "An account of that name exists.");
                string sid = Store.Data.Accounts[0].Sid;
                account = new Account { Name = name, PasswordHash = Store.Hash(""), IsGroup = value("tt") == "group",
                    Sid = sid.Substring(0, sid.LastIndexOf('-') + 1) + (Store.Data.Accounts.Max(IdOf) + 1).ToString(CultureInfo.InvariantCulture) };
                Store.Data.Accounts.Add(account);
            }
            else if (account == null)
                throw new ServerError(404, ServerError.NotFound, "No such trustee.");
            if (value("descrip") != null)
                account.Description = value("descrip");
            if (value("passwd") != null)
                account.PasswordHash = Store.Hash(Encoding.Unicode.GetString(Convert.FromBase64String(value("passwd"))));
            Store.Save();
            c.ResponseHeaders["X-LF-ID"] = IdOf(account).ToString(CultureInfo.InvariantCulture);
            c.ResponseHeaders["X-LF-SID"] = account.Sid;
            c.Send(create ? 201 : 200);
        }
    }
}
