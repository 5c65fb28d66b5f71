// Stand-in for the repository server: templates ("/lf/+LF/pset", "?id=" or "/name") and fields
// ("/lf/+LF/prop", "?id=" or "/name"): list (GET on the collection), read (GET), create (PUT with
// Overwrite: F), update (PUT with Overwrite: T) and delete, with the "pset" and "prop" XML of
// TemplateInfo and FieldInfo; XCALCACCESS or PROPFIND on a field answers its rights (all of them: fields keep no
// access lists here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static class Metadata
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        private static string Child(XElement element, string name)
        {
            return element.Elements().Where(e => e.Name.LocalName == name).Select(e => e.Value).FirstOrDefault();
        }

        private static string Attr(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        #region templates

        public static void HandleTemplates(Context c, List<string> rest)
        {
            string reference = rest.Count > 0 ? rest[0] : c.Query["id"];
            TemplateDef template = null;
            if (reference != null)
            {
                int id;
                template = int.TryParse(reference, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && rest.Count == 0
                    ? Store.Data.Templates.FirstOrDefault(t => t.Id == id)
                    : Store.FindTemplate(reference);
            }
            switch (c.Method)
            {
                case "GET":
                    if (reference == null)
                    {
                        bool fields = c.Query["preloadprops"] != "0";
                        c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.Templates.OrderBy(t => t.Name).Select(t => TemplateXml(t, fields))));
                        return;
                    }
                    if (template == null)
                        throw new ServerError(404, ServerError.NotFound, "No such template.");
                    c.SendXml(200, new XElement(Ns.Cr + "psets", Ns.Declarations(), TemplateXml(template, true)));
                    return;
                case "PUT":
                    XDocument body = c.Xml();
                    XElement pset = body == null ? null : body.Root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "pset");
                    if (pset == null)
                        throw new ServerError(400, ServerError.InvalidArgument);
                    bool create = !Values.ParseBool(c.Header("Overwrite"));
                    string name = Attr(pset, "name");
                    if (create)
                    {
                        if (string.IsNullOrEmpty(name))
                            throw new ServerError(400, ServerError.InvalidArgument, "A template needs a name.");
                        if (Store.FindTemplate(name) != null)
                            throw new ServerError(405, ServerError.Duplicate, "A template of that name exists.");
                        template = new TemplateDef { Id = Store.Data.NextTemplateId++, Name = name };
                    }
                    else if (template == null)
                    {
                        throw new ServerError(404, ServerError.NotFound, "No such template.");
                    }
                    else if (!string.IsNullOrEmpty(name) && !string.Equals(name, template.Name, StringComparison.OrdinalIgnoreCase) && Store.FindTemplate(name) != null)
                    {
                        throw new ServerError(405, ServerError.Duplicate, "A template of that name exists.");
                    }
                    ApplyTemplate(template, pset);
                    if (create)
                        Store.Data.Templates.Add(template);
                    Store.Save();
                    c.ResponseHeaders["X-LF-ID"] = template.Id.ToString(CultureInfo.InvariantCulture);
                    c.Send(create ? 201 : 200);
                    return;
                case "DELETE":
                    if (template == null)
                        throw new ServerError(404, ServerError.NotFound, "No such template.");
                    Store.Data.Templates.Remove(template);
                    foreach (Entry entry in Store.Data.Entries.Where(e => string.Equals(e.Template, template.Name, StringComparison.OrdinalIgnoreCase)))
                        entry.Template = "";
                    Store.Save();
                    c.Send(204);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        /// <summary>Takes a template's name, description, color, fields and groups from a "pset" element.</summary>
        private static void ApplyTemplate(TemplateDef template, XElement pset)
        {
            string name = Attr(pset, "name");
            if (!string.IsNullOrEmpty(name) && name != template.Name)
            {
                foreach (Entry entry in Store.Data.Entries.Where(e => string.Equals(e.Template, template.Name, StringComparison.OrdinalIgnoreCase)))
                    entry.Template = name;
                template.Name = name;
            }
            if (Attr(pset, "descrip") != null)
                template.Description = Attr(pset, "descrip");
            if (Attr(pset, "color") != null)
                template.Color = Attr(pset, "color");
            XElement properties = pset.Elements().FirstOrDefault(e => e.Name.LocalName == "properties");
            if (properties != null)
            {
                List<TemplateField> fields = new List<TemplateField>();
                foreach (XElement prop in properties.Elements().Where(e => e.Name.LocalName == "prop"))
                {
                    FieldDef field = Store.FindField(Attr(prop, "name") ?? "");
                    if (field == null)
                        throw new ServerError(404, ServerError.NotFound, "No such field: " + Attr(prop, "name"));
                    fields.Add(new TemplateField
                    {
                        Name = field.Name,
                        GroupId = int.Parse(Attr(prop, "groupid") ?? "0", CultureInfo.InvariantCulture),
                        LocalFlags = int.Parse(Attr(prop, "localflags") ?? "0", CultureInfo.InvariantCulture),
                    });
                }
                template.Fields = fields;
            }
            XElement groups = pset.Elements().FirstOrDefault(e => e.Name.LocalName == "propgroups");
            if (groups != null)
            {
                template.Groups = groups.Elements().Where(e => e.Name.LocalName == "propgroup")
                    .Select(g => new TemplateGroup { Id = int.Parse(Attr(g, "id"), CultureInfo.InvariantCulture), Name = Attr(g, "name") ?? "" }).ToList();
            }
        }

        /// <summary>A "pset" element as TemplateInfo.FromXml reads it (the color in hexadecimal).</summary>
        private static XElement TemplateXml(TemplateDef template, bool withFields)
        {
            int bgr;
            string color = int.TryParse(template.Color, NumberStyles.Integer, CultureInfo.InvariantCulture, out bgr) ? bgr.ToString("x", CultureInfo.InvariantCulture) : "";
            XElement pset = new XElement(Ns.Cr + "pset",
                new XAttribute("id", template.Id),
                new XAttribute("name", template.Name),
                new XAttribute("descrip", template.Description ?? ""),
                new XAttribute("color", color),
                new XElement(Ns.Cr + "entrycount", Store.Data.Entries.Count(e => string.Equals(e.Template, template.Name, StringComparison.OrdinalIgnoreCase))),
                new XElement(Ns.Cr + "accessmask", -1));
            if (withFields)
            {
                pset.Add(new XElement(Ns.Cr + "properties", template.Fields.Select(member =>
                {
                    FieldDef field = Store.FindField(member.Name);
                    XElement prop = field == null ? new XElement(Ns.Cr + "prop", new XAttribute("name", member.Name)) : FieldXml(Ns.Cr, field);
                    prop.SetAttributeValue("groupid", member.GroupId);
                    prop.SetAttributeValue("localflags", member.LocalFlags);
                    return prop;
                })));
                pset.Add(template.Groups.Select(g => new XElement(Ns.Cr + "propgroup", new XAttribute("id", g.Id), new XAttribute("name", g.Name))));
            }
            return pset;
        }

        #endregion

        #region tags

        /// <summary>"/lf/+LF/tag": list (GET), read ("?id=" or "/name"), create/update (PUT), delete.</summary>
        public static void HandleTags(Context c, List<string> rest)
        {
            string reference = rest.Count > 0 ? rest[0] : c.Query["id"];
            Tag tag = null;
            if (reference != null)
            {
                int id;
                tag = int.TryParse(reference, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && rest.Count == 0
                    ? Store.Data.Tags.FirstOrDefault(t => t.Id == id)
                    : Store.Data.Tags.FirstOrDefault(t => string.Equals(t.Name, reference, StringComparison.OrdinalIgnoreCase));
            }
            switch (c.Method)
            {
                case "GET":
                    if (reference == null)
                    {
                        c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.Tags.OrderBy(t => t.Name).Select(TagXml)));
                        return;
                    }
                    if (tag == null)
                        throw new ServerError(404, ServerError.NotFound, "No such tag.");
                    c.SendXml(200, new XElement(Ns.Cr + "tags", Ns.Declarations(), TagXml(tag)));
                    return;
                case "PUT":
                    XDocument body = c.Xml();
                    XElement element = body == null ? null : body.Root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "tag");
                    if (element == null)
                        throw new ServerError(400, ServerError.InvalidArgument);
                    bool create = !Values.ParseBool(c.Header("Overwrite"));
                    string name = Attr(element, "name");
                    Tag named = string.IsNullOrEmpty(name) ? null : Store.Data.Tags.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (create)
                    {
                        if (string.IsNullOrEmpty(name))
                            throw new ServerError(400, ServerError.InvalidArgument, "A tag needs a name.");
                        if (named != null)
                            throw new ServerError(405, ServerError.Duplicate, "A tag of that name exists.");
                        tag = new Tag { Id = Store.Data.NextTagId++, Name = name };
                        Store.Data.Tags.Add(tag);
                    }
                    else if (tag == null)
                    {
                        throw new ServerError(404, ServerError.NotFound, "No such tag.");
                    }
                    else if (named != null && named != tag)
                    {
                        throw new ServerError(405, ServerError.Duplicate, "A tag of that name exists.");
                    }
                    if (!string.IsNullOrEmpty(name))
                        tag.Name = name;
                    if (Attr(element, "secure") != null)
                        tag.IsSecure = Attr(element, "secure") == "1";
                    tag.Description = Child(element, "descrip") ?? tag.Description;
                    if (Child(element, "text") != null)
                    {
                        tag.WatermarkText = Child(element, "text");
                        tag.WatermarkRequired = Values.ParseBool(Child(element, "required"));
                        tag.WatermarkAngle = int.Parse(Child(element, "angle") ?? "0", CultureInfo.InvariantCulture);
                        tag.WatermarkSize = int.Parse(Child(element, "size") ?? "0", CultureInfo.InvariantCulture);
                        tag.WatermarkX = int.Parse(Child(element, "x") ?? "0", CultureInfo.InvariantCulture);
                        tag.WatermarkY = int.Parse(Child(element, "y") ?? "0", CultureInfo.InvariantCulture);
                        tag.WatermarkIntensity = int.Parse(Child(element, "intensity") ?? "0", CultureInfo.InvariantCulture);
                    }
                    Store.Save();
                    c.ResponseHeaders["X-LF-ID"] = tag.Id.ToString(CultureInfo.InvariantCulture);
                    c.Send(create ? 201 : 200);
                    return;
                case "DELETE":
                    if (tag == null)
                        throw new ServerError(404, ServerError.NotFound, "No such tag.");
                    Store.Data.Tags.Remove(tag);
                    foreach (Entry entry in Store.Data.Entries)
                        entry.Tags.RemoveAll(a => a.TagId == tag.Id);
                    Store.Save();
                    c.Send(204);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        /// <summary>A "tag" element as TagInfo.FromXml reads it.</summary>
        private static XElement TagXml(Tag tag)
        {
            XElement element = new XElement(Ns.Cr + "tag", new XAttribute("name", tag.Name), new XAttribute("secure", tag.IsSecure ? "1" : "0"));
            if (!string.IsNullOrEmpty(tag.WatermarkText))
            {
                element.Add(new XAttribute("x", tag.WatermarkX), new XAttribute("y", tag.WatermarkY), new XAttribute("angle", tag.WatermarkAngle),
                    new XAttribute("size", tag.WatermarkSize), new XAttribute("required", tag.WatermarkRequired ? "1" : "0"), new XAttribute("intensity", tag.WatermarkIntensity));
            }
            element.Add(new XElement(Ns.Cr + "id", tag.Id), new XElement(Ns.Cr + "descrip", tag.Description ?? ""));
            if (!string.IsNullOrEmpty(tag.WatermarkText))
                element.Add(new XElement(Ns.Cr + "text", tag.WatermarkText));
            return element;
        }

        #endregion

        #region entry links

        /// <summary>"/lf/+LF/linktype": list (GET), read ("?id="), create/update (PUT), delete.</summary>
        public static void HandleLinkTypes(Context c)
        {
            int id;
            LinkType type = int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? Store.Data.LinkTypes.FirstOrDefault(t => t.Id == id) : null;
            Func<LinkType, XElement> xml = t => new XElement(Ns.Cr + "linktype", new XElement(Ns.Cr + "id", t.Id), new XElement(Ns.Cr + "sourcelabel", t.SourceLabel),
                new XElement(Ns.Cr + "targetlabel", t.TargetLabel), new XElement(Ns.Cr + "descrip", t.Description));
            switch (c.Method)
            {
                case "GET":
                    if (c.Query["id"] == null)
                    {
                        c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.LinkTypes.Select(xml)));
                        return;
                    }
                    if (type == null)
                        throw new ServerError(404, ServerError.NotFound, "No such link type.");
                    c.SendXml(200, new XElement(Ns.Cr + "linktypes", Ns.Declarations(), xml(type)));
                    return;
                case "PUT":
                    XDocument body = c.Xml();
                    XElement element = body == null ? null : body.Root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "linktype");
                    if (element == null)
                        throw new ServerError(400, ServerError.InvalidArgument);
                    bool create = !Values.ParseBool(c.Header("Overwrite"));
                    if (create)
                        Store.Data.LinkTypes.Add(type = new LinkType { Id = Store.Data.NextLinkTypeId++ });
                    else if (type == null)
                        throw new ServerError(404, ServerError.NotFound, "No such link type.");
                    type.SourceLabel = Child(element, "sourcelabel") ?? type.SourceLabel;
                    type.TargetLabel = Child(element, "targetlabel") ?? type.TargetLabel;
                    type.Description = Child(element, "descrip") ?? type.Description;
                    Store.Save();
                    if (create)
                        c.SendXml(201, new XElement(Ns.Cr + "linktype", Ns.Declarations(), new XElement(Ns.Cr + "id", type.Id)));
                    else
                        c.Send(200);
                    return;
                case "DELETE":
                    if (type == null)
                        throw new ServerError(404, ServerError.NotFound, "No such link type.");
                    Store.Data.LinkTypes.Remove(type);
                    Store.Data.Links.RemoveAll(l => l.LinkTypeId == type.Id);
                    Store.Save();
                    c.Send(204);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        /// <summary>XLINK on an entry: "add" and "remove" of links from it ("linktypeid", "linkto").</summary>
        public static void EntryLinkOperations(Context c, Entry entry)
        {
            XDocument body = c.Xml();
            if (body == null)
                throw new ServerError(400, ServerError.InvalidArgument);
            EntryLink last = null;
            foreach (XElement operation in body.Root.Elements())
            {
                int typeId = int.Parse(Child(operation, "linktypeid") ?? "0", CultureInfo.InvariantCulture);
                int targetId = int.Parse(Child(operation, "linkto") ?? "0", CultureInfo.InvariantCulture);
                if (Store.Data.LinkTypes.All(t => t.Id != typeId))
                    throw new ServerError(404, ServerError.NotFound, "No such link type.");
                if (Store.Get(targetId) == null)
                    throw new ServerError(404, ServerError.NotFound, "No such target entry.");
                EntryLink existing = Store.Data.Links.FirstOrDefault(l => l.SourceId == entry.Id && l.TargetId == targetId && l.LinkTypeId == typeId);
                if (operation.Name.LocalName == "add")
                {
                    if (existing != null)
                        throw new ServerError(405, ServerError.Duplicate, "The link exists.");
                    last = new EntryLink { Id = Store.Data.NextLinkId++, SourceId = entry.Id, TargetId = targetId, LinkTypeId = typeId, Comment = Attr(operation, "comment") ?? Child(operation, "comment") ?? "" };
                    Store.Data.Links.Add(last);
                }
                else if (operation.Name.LocalName == "remove")
                {
                    if (existing == null)
                        throw new ServerError(404, ServerError.NotFound, "No such link.");
                    Store.Data.Links.Remove(existing);
                }
            }
            Store.Save();
            if (last != null)
                c.ResponseHeaders["X-LF-ID"] = last.Id.ToString(CultureInfo.InvariantCulture);
            c.Send(200);
        }

        /// <summary>GET on an entry with "?links=": the links from and to it.</summary>
        public static void EntryLinks(Context c, Entry entry)
        {
            c.SendXml(200, new XElement(Ns.Cr + "entrylinks", Ns.Declarations(),
                Store.Data.Links.Where(l => l.SourceId == entry.Id || l.TargetId == entry.Id).Select(l => new XElement(Ns.Cr + "entrylink",
                    new XAttribute("linkid", l.Id),
                    new XElement(Ns.Cr + "id", l.SourceId),
                    new XElement(Ns.Cr + "linktypeid", l.LinkTypeId),
                    new XElement(Ns.Cr + "linkto", l.TargetId),
                    new XElement(Ns.Cr + "comment", l.Comment),
                    new XElement(Ns.Cr + "srcpath", Store.ProtocolPath(Store.Get(l.SourceId))),
                    new XElement(Ns.Cr + "tgtpath", Store.ProtocolPath(Store.Get(l.TargetId)))))));
        }

        #endregion

        #region fields

        private static readonly string[] FieldRights = { "read", "write-content", "write-once", "write-properties", "delete", "read-acl", "write-acl", "write-owner" };

        /// <summary>Answers XCALCACCESS or a PROPFIND of the current user's rights with the given rights.</summary>
        internal static void AnswerRights(Context c, IEnumerable<string> rights)
        {
            c.SendXml(207, new XElement(Ns.Dav + "multistatus", Ns.Declarations(), new XElement(Ns.Dav + "response",
                new XElement(Ns.Dav + "propstat", new XElement(Ns.Dav + "prop", new XElement(Ns.Dav + (c.Method == "PROPFIND" ? "current-user-privilege-set" : "user-privilege-set"), rights.Select(r =>
                    new XElement(Ns.Dav + "privilege", new XElement((Security.DavRights.Contains(r) ? Ns.Dav : Ns.Cr) + r))))),
                    new XElement(Ns.Dav + "status", "HTTP/1.1 200 OK")))));
        }

        public static void HandleFields(Context c, List<string> rest)
        {
            string reference = rest.Count > 0 ? rest[0] : c.Query["id"];
            FieldDef field = null;
            if (reference != null)
            {
                int id;
                field = int.TryParse(reference, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && rest.Count == 0
                    ? Store.Data.Fields.FirstOrDefault(f => f.Id == id)
                    : Store.FindField(reference);
            }
            switch (c.Method)
            {
                case "XCALCACCESS":
                case "PROPFIND":
                    // Fields keep no access lists here: every account has every field right.
                    if (field == null)
                        throw new ServerError(404, ServerError.NotFound, "No such field.");
                    AnswerRights(c, FieldRights);
                    return;
                case "GET":
                    if (reference == null)
                    {
                        c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.Fields.OrderBy(f => f.Name).Select(f => FieldXml(Ns.Cr, f))));
                        return;
                    }
                    if (field == null)
                        throw new ServerError(404, ServerError.NotFound, "No such field.");
                    if (c.Query["l"] == "3")
                    {
                        if (field.ListItems.Count == 0)
                            throw new ServerError(404, ServerError.NotFound, "The field has no list.");
                        c.SendXml(200, new XElement(Ns.Cr + "list", Ns.Declarations(), field.ListItems.Select(i => new XElement(Ns.Cr + "listval", i))));
                        return;
                    }
                    // Field.GetFromServer looks for the "prop" element in the other namespace of
                    // the protocol; FieldInfo.FromXml then reads its children in the main one.
                    c.SendXml(200, new XElement(Ns.Cr + "props", Ns.Declarations(), new XAttribute(XNamespace.Xmlns + "R", Ns.RepositoryCr.NamespaceName), FieldXml(Ns.RepositoryCr, field)));
                    return;
                case "PUT":
                    XDocument body = c.Xml();
                    XElement prop = body == null ? null : body.Root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "prop");
                    if (prop == null)
                        throw new ServerError(400, ServerError.InvalidArgument);
                    bool create = !Values.ParseBool(c.Header("Overwrite"));
                    string name = Attr(prop, "name");
                    if (create)
                    {
                        if (string.IsNullOrEmpty(name))
                            throw new ServerError(400, ServerError.InvalidArgument, "A field needs a name.");
                        if (Store.FindField(name) != null)
                            throw new ServerError(405, ServerError.Duplicate, "A field of that name exists.");
                        field = new FieldDef { Id = Store.Data.NextFieldId++, Name = name };
                    }
                    else if (field == null)
                    {
                        throw new ServerError(404, ServerError.NotFound, "No such field.");
                    }
                    ApplyField(field, prop);
                    if (create)
                        Store.Data.Fields.Add(field);
                    Store.Save();
                    c.ResponseHeaders["X-LF-ID"] = field.Id.ToString(CultureInfo.InvariantCulture);
                    c.Send(create ? 201 : 200);
                    return;
                case "DELETE":
                    if (field == null)
                        throw new ServerError(404, ServerError.NotFound, "No such field.");
                    Store.Data.Fields.Remove(field);
                    foreach (TemplateDef template in Store.Data.Templates)
                        template.Fields.RemoveAll(f => string.Equals(f.Name, field.Name, StringComparison.OrdinalIgnoreCase));
                    foreach (Entry entry in Store.Data.Entries)
                        entry.Fields.RemoveAll(f => string.Equals(f.Name, field.Name, StringComparison.OrdinalIgnoreCase));
                    Store.Save();
                    c.Send(204);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        private static void ApplyField(FieldDef field, XElement prop)
        {
            string name = Attr(prop, "name");
            if (!string.IsNullOrEmpty(name) && name != field.Name)
            {
                if (Store.FindField(name) != null && !string.Equals(name, field.Name, StringComparison.OrdinalIgnoreCase))
                    throw new ServerError(405, ServerError.Duplicate, "A field of that name exists.");
                foreach (TemplateField member in Store.Data.Templates.SelectMany(t => t.Fields).Where(f => string.Equals(f.Name, field.Name, StringComparison.OrdinalIgnoreCase)))
                    member.Name = name;
                foreach (FieldValue value in Store.Data.Entries.SelectMany(e => e.Fields).Where(f => string.Equals(f.Name, field.Name, StringComparison.OrdinalIgnoreCase)))
                    value.Name = name;
                field.Name = name;
            }
            string type = Child(prop, "proptype");
            if (type != null)
            {
                if (type.Length != 1 || "SLBDATNHI".IndexOf(type[0]) < 0)
                    throw new ServerError(400, ServerError.InvalidArgument, "Unknown field type.");
                field.Type = type;
            }
            string flags = Child(prop, "propflags");
            if (flags != null)
                field.Flags = int.Parse(flags, CultureInfo.InvariantCulture);
            string length = Child(prop, "maxlength");
            if (length != null)
                field.MaxLength = int.Parse(length, CultureInfo.InvariantCulture);
            string format = Child(prop, "propformat");
            if (format != null)
                field.Format = int.Parse(format, CultureInfo.InvariantCulture);
            field.Description = Child(prop, "descrip") ?? field.Description;
            field.Default = Child(prop, "def") ?? field.Default;
            field.Pattern = Child(prop, "proppattern") ?? field.Pattern;
            field.Currency = Child(prop, "currency") ?? field.Currency;
            field.Constraint = Child(prop, "condition") ?? field.Constraint;
            field.ConstraintError = Child(prop, "conditionerror") ?? field.ConstraintError;
            XElement list = prop.Elements().FirstOrDefault(e => e.Name.LocalName == "list");
            if (list != null)
                field.ListItems = list.Elements().Select(e => e.Value).ToList();
        }

        /// <summary>A "prop" element as FieldInfo.FromXml reads it: attributes, then children in the main namespace.</summary>
        public static XElement FieldXml(XNamespace ns, FieldDef field)
        {
            XElement prop = new XElement(ns + "prop",
                new XAttribute("id", field.Id),
                new XAttribute("name", field.Name),
                new XAttribute("proptype", field.Type),
                new XAttribute("propflags", field.Flags),
                new XAttribute("maxlength", field.MaxLength),
                new XElement(Ns.Cr + "descrip", field.Description ?? ""),
                new XElement(Ns.Cr + "propformat", field.Format),
                new XElement(Ns.Cr + "proppattern", field.Pattern ?? ""),
                new XElement(Ns.Cr + "currency", field.Currency ?? ""),
                new XElement(Ns.Cr + "condition", field.Constraint ?? ""),
                new XElement(Ns.Cr + "conditionerror", field.ConstraintError ?? ""),
                new XElement(Ns.Cr + "psetcount", Store.Data.Templates.Count(t => t.Fields.Any(f => string.Equals(f.Name, field.Name, StringComparison.OrdinalIgnoreCase)))));
            if (!string.IsNullOrEmpty(field.Default))
                prop.Add(new XElement(Ns.Cr + "def", field.Default));
            if (field.Type == "L")
                prop.Add(new XElement(Ns.Cr + "list", field.ListItems.Select(i => new XElement(Ns.Cr + "listval", i))));
            return prop;
        }

        #endregion
    }
}
