// Stand-in for the repository server: entry properties. PROPFIND answers the field values with
// the template and its fields ("lfprops", "pset", "psetex"), the geography, or the version
// history ("version-set"), and a document's statistics ("doc-stats": page counts by part) with its
// electronic file's size and path ("getcontentlength", "filepath"); PROPPATCH sets and removes properties and field values, all or none,
// and reports each property it refuses in a multistatus answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static partial class Entries
    {
        private static XElement MultiStatus(Entry entry, params object[] propstats)
        {
            return new XElement(Ns.Dav + "multistatus", Ns.Declarations(),
                new XAttribute(XNamespace.Xmlns + "F", Ns.Fields.NamespaceName),
                new XElement(Ns.Dav + "response",
                    new XElement(Ns.Dav + "href", "/lf/+LF/entry/" + entry.Id.ToString(CultureInfo.InvariantCulture)),
                    propstats));
        }

        private static XElement PropStat(string status, params object[] props)
        {
            return new XElement(Ns.Dav + "propstat", new XElement(Ns.Dav + "prop", props), new XElement(Ns.Dav + "status", "HTTP/1.1 " + status));
        }

        private static void PropFind(Context c, Entry entry, int version)
        {
            XDocument body = c.Xml();
            HashSet<string> asked = new HashSet<string>(body == null ? Enumerable.Empty<string>() : body.Descendants().Select(e => e.Name.LocalName));
            List<object> props = new List<object>();
            if (asked.Contains("version-set"))
            {
                props.Add(new XElement(Ns.Dav + "version-set", entry.Versions.OrderBy(v => v.Number).Select(v => VersionXml(entry, v))));
            }
            VersionRecord record = version > 0 ? FindVersion(entry, version) : null;
            if (asked.Contains("lfprops") || asked.Contains("pset") || asked.Contains("psetex"))
            {
                props.AddRange(FieldValuesXml(record == null ? entry.Template : record.Template, record == null ? entry.Fields : record.Fields));
            }
            if (asked.Contains("geography") && entry.Geography != null)
                props.Add(new XElement(Ns.Cr + "geography", entry.Geography));
            if (asked.Contains("geotext") && entry.GeoText != null)
                props.Add(new XElement(Ns.Cr + "geotext", entry.GeoText));
            if (asked.Contains("doc-stats") && entry.Type == 2)
            {
                List<Page> pages = record == null ? entry.Pages : record.Pages;
                props.Add(new XElement(Ns.Cr + "doc-stats", new XAttribute("page-count", pages.Count),
                    new XAttribute("img-count", pages.Count(p => p.Image != null)), new XAttribute("txt-count", pages.Count(p => p.Text != null)),
                    new XAttribute("loc-count", pages.Count(p => p.Locations != null)), new XAttribute("lft-count", pages.Count(p => p.Thumbnail != null))));
            }
            string edoc = record == null ? entry.Edoc : record.Edoc;
            if (asked.Contains("getcontentlength") && edoc != null)
                props.Add(new XElement(Ns.Dav + "getcontentlength", record == null ? entry.EdocSize : record.EdocSize));
            if (asked.Contains("filepath") && edoc != null)
                props.Add(new XElement(Ns.Cr + "filepath", Store.BlobPath(edoc)));
            c.SendXml(207, MultiStatus(entry, PropStat("200 OK", props.ToArray())));
        }

        /// <summary>Field values as FieldValueCollection reads them (by the "LF:" names).</summary>
        public static IEnumerable<XElement> FieldValuesXml(string templateName, List<FieldValue> fields)
        {
            XElement lfprops = new XElement(Ns.Cr + "lfprops");
            foreach (FieldValue value in fields.Where(v => v.Values.Count > 0))
            {
                FieldDef field = Store.FindField(value.Name);
                string type = field == null ? "S" : field.Type;
                XElement prop = new XElement(Ns.Cr + "prop", new XAttribute("name", value.Name), new XElement(Ns.Cr + "proptype", type));
                if (field != null && field.IsMultiValue)
                    prop.Add(value.Values.Select((v, i) => new XElement(Ns.Cr + "v", new XAttribute("rownum", i + 1), v)));
                else
                    prop.Add(new XElement(Ns.Cr + "propval", value.Values[0]));
                lfprops.Add(prop);
            }
            yield return lfprops;
            TemplateDef template = string.IsNullOrEmpty(templateName) ? null : Store.FindTemplate(templateName);
            yield return new XElement(Ns.Cr + "pset", new XAttribute("name", template == null ? "" : template.Name));
            XElement psetex = new XElement(Ns.Cr + "psetex");
            if (template != null)
            {
                foreach (TemplateField member in template.Fields)
                    psetex.Add(new XElement(Ns.Cr + "prop", new XAttribute("name", member.Name), new XAttribute("groupid", member.GroupId), new XAttribute("localflags", member.LocalFlags)));
            }
            yield return psetex;
        }

        private static void PropPatch(Context c, Entry entry)
        {
            CheckWrite(c, entry);
            XDocument body = c.Xml();
            if (body == null)
                throw new ServerError(400, ServerError.InvalidArgument);
            List<XElement> failures = new List<XElement>();
            List<Action> changes = new List<Action>();
            string newTemplate = null;
            foreach (XElement section in body.Root.Elements())
            {
                bool remove = section.Name.LocalName == "remove";
                foreach (XElement prop in section.Elements().Where(p => p.Name.LocalName == "prop").SelectMany(p => p.Elements()))
                {
                    uint error = IsFieldsNamespace(prop.Name)
                        ? FieldChange(entry, prop, remove, changes)
                        : PropertyChange(c, entry, prop, remove, changes, ref newTemplate);
                    if (error != 0)
                    {
                        failures.Add(new XElement(Ns.Dav + "propstat",
                            new XElement(Ns.Dav + "prop", new XElement(prop.Name)),
                            new XElement(Ns.Cr + "lferrorcode", error.ToString(CultureInfo.InvariantCulture)),
                            new XElement(Ns.Dav + "status", "HTTP/1.1 424 Failed Dependency")));
                    }
                }
            }
            if (failures.Count > 0)
            {
                c.SendXml(207, MultiStatus(entry, failures.ToArray()));
                return;
            }
            foreach (Action change in changes)
                change();
            if (newTemplate != null && !Values.ParseBool(c.Header("X-LF-KeepOldValues") ?? "T"))
            {
                // Without KeepOldValues, values of fields the new template lacks are dropped.
                TemplateDef template = Store.FindTemplate(newTemplate);
                entry.Fields.RemoveAll(v => template == null || !template.Fields.Any(f => string.Equals(f.Name, v.Name, StringComparison.OrdinalIgnoreCase)));
            }
            Touch(entry);
            Store.Save();
            c.SendXml(207, MultiStatus(entry, PropStat("200 OK")));
        }

        /// <summary>Checks one field value to set or remove; queues the change. Returns an error code or 0.</summary>
        private static uint FieldChange(Entry entry, XElement prop, bool remove, List<Action> changes)
        {
            string name = XmlConvert.DecodeName(prop.Name.LocalName);
            FieldDef field = Store.FindField(name);
            if (field == null)
                return ServerError.NotFound;
            if (remove)
            {
                changes.Add(() => entry.Fields.RemoveAll(v => string.Equals(v.Name, field.Name, StringComparison.OrdinalIgnoreCase)));
                return 0;
            }
            List<string> values = prop.Elements().Any()
                ? prop.Elements().Where(v => v.Name.LocalName == "v").OrderBy(v => (int?)v.Attribute("rownum") ?? 0).Select(v => v.Value).ToList()
                : new List<string> { prop.Value };
            values.RemoveAll(string.IsNullOrEmpty);
            if (values.Count > 1 && !field.IsMultiValue)
                return ServerError.BadFieldValue;
            if (values.Any(v => !Values.IsValid(field.Type, v) || (field.Type == "S" && field.MaxLength > 0 && v.Length > field.MaxLength)
                || (field.Type == "L" && field.ListItems.Count > 0 && !field.ListItems.Contains(v))))
                return ServerError.BadFieldValue;
            changes.Add(() =>
            {
                entry.Fields.RemoveAll(v => string.Equals(v.Name, field.Name, StringComparison.OrdinalIgnoreCase));
                if (values.Count > 0)
                    entry.Fields.Add(new FieldValue { Name = field.Name, Values = values });
            });
            return 0;
        }

        /// <summary>Checks one entry property to set or remove; queues the change. Returns an error code or 0.</summary>
        private static uint PropertyChange(Context c, Entry entry, XElement prop, bool remove, List<Action> changes, ref string newTemplate)
        {
            string text = remove ? "" : prop.Value;
            switch (prop.Name.LocalName)
            {
                case "extension":
                    changes.Add(() => entry.Extension = text);
                    return 0;
                case "edocmime":
                    changes.Add(() => entry.EdocMime = text);
                    return 0;
                case "edoclastmod":
                    DateTime modified;
                    if (!remove && !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out modified))
                        return ServerError.InvalidArgument;
                    changes.Add(() => entry.EdocModifiedUtc = remove ? DateTime.MinValue : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
                    return 0;
                case "comment":
                    changes.Add(() => entry.Comment = text);
                    return 0;
                case "language":
                    changes.Add(() => entry.Language = text);
                    return 0;
                case "levelnum":
                    int level;
                    if (!remove && !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out level))
                        return ServerError.InvalidArgument;
                    changes.Add(() => entry.ClassificationLevel = remove ? 0 : int.Parse(text, CultureInfo.InvariantCulture));
                    return 0;
                case "isnotindexable":
                    changes.Add(() => entry.IsNotIndexable = Values.ParseBool(text));
                    return 0;
                case "forcedvercontrol":
                    changes.Add(() => entry.AutoVersionChildren = Values.ParseBool(text));
                    return 0;
                case "pset":
                    TemplateDef template = text.Length == 0 ? null : Store.FindTemplate(text);
                    if (text.Length > 0 && template == null)
                        return ServerError.NotFound;
                    newTemplate = template == null ? "" : template.Name;
                    changes.Add(() => entry.Template = template == null ? "" : template.Name);
                    return 0;
                case "owner":
                    string href = prop.Descendants().Where(h => h.Name.LocalName == "href").Select(h => h.Value).FirstOrDefault() ?? "";
                    string sid = href.Substring(href.LastIndexOf('/') + 1);
                    if (!remove && Store.FindAccountBySid(sid) == null)
                        return ServerError.NotFound;
                    changes.Add(() => entry.OwnerSid = remove ? null : sid);
                    return 0;
                case "geography":
                    changes.Add(() => { entry.Geography = remove ? null : text; if (remove) entry.GeoText = null; });
                    return 0;
                case "geotext":
                    changes.Add(() => entry.GeoText = remove ? null : text);
                    return 0;
                case "edoclastmodnanotime":
                case "code":
                case "filterexpr":
                    return 0;
            }
            return ServerError.InvalidArgument;
        }
    }
}
