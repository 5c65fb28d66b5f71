// Stand-in for the repository server: the repository's options ("/+LF/dboptions"), settings by
// name that the clients read (GET) and the administrator sets (POST, the options to change); and
// its index configuration ("/+LF/idxconfig", GET): this server has no index queue, its searches
// read the documents' text as it is stored, so every document counts as indexed at once; and its
// security (classification) levels ("/+LF/classlevel", GET): none are defined in this server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class NamedValue
    {
        public string Name;
        public string Value;
    }

    public partial class StoreData
    {
        public List<NamedValue> Options = new List<NamedValue>();
    }

    public static class Options
    {
        public static void HandleClassificationLevels(Context c)
        {
            if (c.Method != "GET")
                throw new ServerError(405, ServerError.InvalidArgument);
            c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations()));
        }

        public static void HandleIndexConfiguration(Context c)
        {
            if (c.Method != "GET")
                throw new ServerError(405, ServerError.InvalidArgument);
            c.SendXml(200, new XElement(Ns.Cr + "index-configuration", Ns.Declarations(),
                new XElement(Ns.Cr + "auto-index", "1"), new XElement(Ns.Cr + "index-fts", "1"), new XElement(Ns.Cr + "index-es", "0")));
        }

        public static void Handle(Context c)
        {
            List<NamedValue> options = Program.Store.Data.Options;
            if (c.Method == "GET")
            {
                c.SendXml(200, new XElement(Ns.Cr + "dboptions", Ns.Declarations(),
                    options.Select(o => new XElement(Ns.Cr + "dboption", new XAttribute("name", o.Name), o.Value))));
                return;
            }
            if (c.Method != "POST")
                throw new ServerError(405, ServerError.InvalidArgument);
            if (!string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase))
                throw new ServerError(403, ServerError.AccessDenied, "Only the administrator sets the options.");
            foreach (XElement option in c.Xml().Root.Elements(Ns.Cr + "dboption"))
            {
                string name = (string)option.Attribute("name");
                options.RemoveAll(o => o.Name == name);
                options.Add(new NamedValue { Name = name, Value = option.Value });
            }
            Program.Store.Save();
            c.Send(200);
        }
    }
}
