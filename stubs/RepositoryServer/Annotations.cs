// Stand-in for the repository server: annotations of a document's pages (highlights, redactions,
// notes, text boxes, stamps ...). Requests on an entry with "ann" or "op=createann" in the query:
// GET lists a page's annotations ("pg" number or "pgid", all or one id), POST creates them (the
// answer maps each tempid to the new id), PUT replaces saved ones, DELETE removes one. Each is kept
// as the client sent it, on its page; reading needs "see-annotations", changing needs "annotate".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class StoredAnnotation
    {
        public int Id;
        public string Xml;
    }

    public partial class Page
    {
        public List<StoredAnnotation> Annotations = new List<StoredAnnotation>();
    }

    public static class Annotations
    {
        private static readonly Dictionary<string, int> Types = new Dictionary<string, int> { { "sticky", 5 }, { "callout", 6 }, { "textbox", 7 } };

        private static Store Store
        {
            get { return Program.Store; }
        }

        /// <summary>The texts of an entry's annotations of one kind (sticky, callout, textbox), for searching.</summary>
        public static IEnumerable<string> Texts(Entry e, string kind)
        {
            string type = Types[kind].ToString(CultureInfo.InvariantCulture);
            return e.Pages.SelectMany(p => p.Annotations).Select(a => XElement.Parse(a.Xml))
                .Where(x => (string)x.Attribute("anntype") == type).SelectMany(x => x.Elements().Where(t => t.Name.LocalName == "text").Select(t => t.Value));
        }

        /// <summary>Answers an annotation request on an entry; false when the request is none.</summary>
        public static bool Handle(Context c, Entry entry)
        {
            string ann = c.Query["ann"];
            bool create = c.Query["op"] == "createann";
            if (ann == null && !create)
                return false;
            Page page = FindPage(c, entry);
            switch (c.Method)
            {
                case "GET":
                    Security.Demand(c.Session, entry, Security.SeeAnnotations);
                    int one;
                    IEnumerable<StoredAnnotation> shown = int.TryParse(ann, NumberStyles.Integer, CultureInfo.InvariantCulture, out one)
                        ? page.Annotations.Where(a => a.Id == one) : page.Annotations;
                    c.SendXml(200, new XElement(Ns.Cr + "annotations", Ns.Declarations(), shown.Select(a => Output(a, entry, page))));
                    return true;
                case "POST":
                    Security.Demand(c.Session, entry, Security.Annotate);
                    XElement answer = new XElement(Ns.Cr + "annotations", Ns.Declarations());
                    foreach (XElement sent in c.Xml().Root.Elements().Where(x => x.Name.LocalName == "ann"))
                    {
                        StoredAnnotation stored = new StoredAnnotation { Id = entry.Pages.SelectMany(p => p.Annotations).Select(a => a.Id).DefaultIfEmpty(0).Max() + 1 };
                        string tempId = (string)sent.Attribute("tempid");
                        sent.SetAttributeValue("tempid", null);
                        sent.SetAttributeValue("sid", c.Session.Account.Sid);
                        sent.SetAttributeValue("created", DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture) + "Z");
                        stored.Xml = sent.ToString(SaveOptions.DisableFormatting);
                        page.Annotations.Add(stored);
                        answer.Add(new XElement(Ns.Cr + "ann", new XAttribute("tempid", tempId ?? "0"), new XAttribute("id", stored.Id)));
                    }
                    Store.Save();
                    c.SendXml(201, answer);
                    return true;
                case "PUT":
                    Security.Demand(c.Session, entry, Security.Annotate);
                    foreach (XElement sent in c.Xml().Root.Elements().Where(x => x.Name.LocalName == "ann"))
                    {
                        int id = (int?)sent.Attribute("id") ?? 0;
                        StoredAnnotation stored = page.Annotations.FirstOrDefault(a => a.Id == id);
                        if (stored == null)
                            throw new ServerError(404, ServerError.NotFound, "No such annotation: " + id);
                        stored.Xml = sent.ToString(SaveOptions.DisableFormatting);
                    }
                    Store.Save();
                    c.Send(200);
                    return true;
                case "DELETE":
                    Security.Demand(c.Session, entry, Security.Annotate);
                    int removed = int.Parse(ann ?? "0", CultureInfo.InvariantCulture);
                    if (page.Annotations.RemoveAll(a => a.Id == removed) == 0)
                        throw new ServerError(404, ServerError.NotFound, "No such annotation: " + removed);
                    Store.Save();
                    c.Send(200);
                    return true;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        private static Page FindPage(Context c, Entry entry)
        {
            long pageId;
            int number;
            Page page = null;
            if (long.TryParse(c.Query["pgid"], NumberStyles.Integer, CultureInfo.InvariantCulture, out pageId) && pageId > 0)
                page = entry.Pages.FirstOrDefault(p => p.Id == pageId);
            else if (int.TryParse(c.Query["pg"], NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number >= 1 && number <= entry.Pages.Count)
                page = entry.Pages[number - 1];
            if (page == null)
                throw new ServerError(404, ServerError.PageNotFound, "No such page.");
            return page;
        }

        /// <summary>A stored annotation as the server answers it: in the repository's namespace, with its id and page.</summary>
        private static XElement Output(StoredAnnotation stored, Entry entry, Page page)
        {
            XElement ann = XElement.Parse(stored.Xml);
            foreach (XElement element in ann.DescendantsAndSelf())
            {
                element.Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
                element.Name = Ns.Cr + element.Name.LocalName;
            }
            // The client sends a note's or text box's text as a child element and reads it back as an attribute.
            XElement text = ann.Element(Ns.Cr + "text");
            if (text != null)
                ann.SetAttributeValue("text", text.Value);
            ann.SetAttributeValue("id", stored.Id);
            ann.SetAttributeValue("pageid", page.Id);
            // The page number on the wire counts from 0.
            ann.SetAttributeValue("pagenum", entry.Pages.IndexOf(page));
            return ann;
        }
    }
}
