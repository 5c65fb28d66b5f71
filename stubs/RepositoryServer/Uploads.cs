// Stand-in for the repository server: uploaded files ("/+LF/uploadfile") and documents made from
// them ("/+LF/createDoc"). POST stores a file for the user and names it (X-LF-Realname); GET reads
// one's size and type or lists the user's; DELETE removes one. createDoc takes the document's path,
// template, field values, volume, tags, electronic file and pages as JSON, each file named by its
// upload, and builds the document; the uploads it used are consumed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class UploadDef
    {
        public string Name;
        public string Blob;
        public string MimeType = "";
        public long Size;
        public DateTime CreatedUtc;
        public string OwnerSid;
    }

    public partial class StoreData
    {
        public List<UploadDef> Uploads = new List<UploadDef>();
    }

    public static class Uploads
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        private static XElement Xml(UploadDef upload)
        {
            return new XElement(Ns.Cr + "uploadfile", new XAttribute("name", upload.Name), new XAttribute("size", upload.Size),
                new XAttribute("mimetype", upload.MimeType), new XAttribute("created", upload.CreatedUtc.ToString("s", CultureInfo.InvariantCulture) + "Z"));
        }

        private static UploadDef Find(Context c, string name)
        {
            UploadDef upload = Store.Data.Uploads.FirstOrDefault(u => u.Name == name && u.OwnerSid == c.Session.Account.Sid);
            if (upload == null)
                throw new ServerError(404, ServerError.NotFound, "No such uploaded file: " + name);
            return upload;
        }

        public static void Handle(Context c, List<string> rest)
        {
            string name = rest.Count > 1 ? rest[1] : null;
            switch (c.Method)
            {
                case "POST":
                    UploadDef upload = new UploadDef
                    {
                        Name = "upload-" + Guid.NewGuid().ToString("N"), Blob = Store.WriteBlob(c.Body), MimeType = c.Header("Content-Type") ?? "",
                        Size = c.Body.Length, CreatedUtc = DateTime.UtcNow, OwnerSid = c.Session.Account.Sid,
                    };
                    Store.Data.Uploads.Add(upload);
                    Store.Save();
                    c.ResponseHeaders["X-LF-Realname"] = upload.Name;
                    c.Send(201);
                    return;
                case "GET":
                    if (name == null)
                        c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.Uploads.Where(u => u.OwnerSid == c.Session.Account.Sid).Select(Xml)));
                    else
                        c.SendXml(200, Xml(Find(c, name)));
                    return;
                case "DELETE":
                    UploadDef doomed = Find(c, name);
                    Store.Data.Uploads.Remove(doomed);
                    Store.DeleteBlob(doomed.Blob);
                    Store.Save();
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        /// <summary>Takes an upload for a document: its content becomes the document's own.</summary>
        private static string Take(Context c, object name)
        {
            if (string.IsNullOrEmpty(name as string))
                return null;
            UploadDef upload = Find(c, (string)name);
            Store.Data.Uploads.Remove(upload);
            return upload.Blob;
        }

        public static void CreateDocument(Context c)
        {
            Dictionary<string, object> content = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(Encoding.UTF8.GetString(c.Body));
            Func<string, object> value = key => content.ContainsKey(key) ? content[key] : null;
            List<string> names = ((string)value("docPath") ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Replace('\\', '/')).ToList();
            if (names.Count == 0)
                throw new ServerError(400, ServerError.InvalidArgument, "No document path.");
            Entry folder = Store.Resolve(names.Take(names.Count - 1).ToList());
            if (folder == null || folder.Type != 1)
                throw new ServerError(404, ServerError.NotFound, "No such folder.");
            Security.Demand(c.Session, folder, "create-document");
            string name = names[names.Count - 1];
            if (Store.Child(folder.Id, name) != null)
            {
                if (!(value("Autorename") is bool && (bool)value("Autorename")))
                    throw new ServerError(409, ServerError.Duplicate, "An entry of that name exists.");
                name = Store.FreeName(folder.Id, name);
            }
            Entry e = Store.Add(folder.Id, name, 2, c.Session.Account.Name);
            e.Template = (string)value("TemplateName") ?? "";
            e.Volume = (string)value("VolumeName") ?? e.Volume;
            e.Extension = (string)value("Extension") ?? "";
            foreach (Dictionary<string, object> field in (value("FieldValueCollection") as IEnumerable ?? new object[0]).OfType<Dictionary<string, object>>())
            {
                object v = field["Value"];
                e.Fields.Add(new FieldValue { Name = (string)field["Key"], Values = (v is object[] ? (object[])v : new[] { v }).Select(x => Convert.ToString(x, CultureInfo.InvariantCulture)).ToList() });
            }
            foreach (Dictionary<string, object> tag in (value("TagInfos") as IEnumerable ?? new object[0]).OfType<Dictionary<string, object>>())
            {
                Tag known = Store.Data.Tags.FirstOrDefault(t => t.Name == (string)tag["TagName"]);
                if (known != null)
                    e.Tags.Add(new TagApplication { TagId = known.Id, Comment = tag.ContainsKey("Note") ? (string)tag["Note"] ?? "" : "" });
            }
            string edocName = (string)value("EdocFileName");
            if (!string.IsNullOrEmpty(edocName))
            {
                e.EdocMime = Find(c, edocName).MimeType;
                e.Edoc = Take(c, edocName);
                e.EdocSize = Store.ReadBlob(e.Edoc).Length;
                e.EdocModifiedUtc = DateTime.UtcNow;
            }
            XElement pages = new XElement("pages");
            foreach (Dictionary<string, object> page in (value("Pages") as IEnumerable ?? new object[0]).OfType<Dictionary<string, object>>())
            {
                Page added = new Page { Id = Store.Data.NextPageId++, Text = Take(c, page.ContainsKey("TextFileName") ? page["TextFileName"] : null), Image = Take(c, page.ContainsKey("ImageFileName") ? page["ImageFileName"] : null) };
                e.Pages.Add(added);
                pages.Add(new XElement("page", new XAttribute("pageid", added.Id)));
            }
            Store.Save();
            c.ResponseHeaders["X-LF-ID"] = e.Id.ToString(CultureInfo.InvariantCulture);
            c.ResponseHeaders["X-LF-Realname"] = Store.UrlPath(e);
            c.ResponseHeaders["X-LF-UUID"] = e.Uuid.ToString("D");
            c.SendXml(200, new XElement(Ns.Cr + "createdocument", Ns.Declarations(), pages));
        }
    }
}
