// Stand-in for the repository server: records locations ("/+LF/location", "/+LF/location/{name}",
// "?id=N"), the places records are kept or transferred to, with their address and contacts.
// POST creates one (the answer carries its id), PUT changes one, GET reads one or lists them,
// DELETE removes one. The administrator manages them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class LocationDef
    {
        public int Id;
        public string Name;
        public string Xml;   // the details as the client sent them (address, descrip, email1 ...)
    }

    public partial class StoreData
    {
        public List<LocationDef> Locations = new List<LocationDef>();
    }

    public static class Locations
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        private static XElement Xml(LocationDef location)
        {
            XElement element = XElement.Parse(location.Xml);
            element.SetAttributeValue("id", location.Id);
            element.SetAttributeValue("name", location.Name);
            return element;
        }

        public static void Handle(Context c, List<string> rest)
        {
            int id;
            LocationDef location = rest.Count > 1 ? Store.Data.Locations.FirstOrDefault(l => string.Equals(l.Name, rest[1], StringComparison.OrdinalIgnoreCase))
                : int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? Store.Data.Locations.FirstOrDefault(l => l.Id == id) : null;
            bool named = rest.Count > 1 || c.Query["id"] != null;
            if (c.Method != "GET" && !string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase))
                throw new ServerError(403, ServerError.AccessDenied, "Only the administrator manages locations.");
            if (c.Method == "GET" && !named)
            {
                c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.Locations.Select(Xml)));
                return;
            }
            if (c.Method == "POST" || c.Method == "PUT")
            {
                XElement body = c.Xml().Root;
                string name = (string)body.Attribute("name");
                if (c.Method == "POST")
                {
                    if (string.IsNullOrEmpty(name) || Store.Data.Locations.Any(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)))
                        throw new ServerError(409, 9198, "A location of that name exists.");
                    location = new LocationDef { Id = Store.Data.Locations.Select(l => l.Id).DefaultIfEmpty(0).Max() + 1 };
                    Store.Data.Locations.Add(location);
                }
                else if (location == null)
                    throw new ServerError(404, ServerError.NotFound, "No such location.");
                location.Name = name ?? location.Name;
                location.Xml = body.ToString(SaveOptions.DisableFormatting);
                Store.Save();
                if (c.Method == "POST")
                    c.SendXml(201, Xml(location));
                else
                    c.Send(200);
                return;
            }
            if (location == null)
                throw new ServerError(404, ServerError.NotFound, "No such location.");
            switch (c.Method)
            {
                case "GET":
                    c.SendXml(200, Xml(location));
                    return;
                case "DELETE":
                    Store.Data.Locations.Remove(location);
                    Store.Save();
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }
    }
}
