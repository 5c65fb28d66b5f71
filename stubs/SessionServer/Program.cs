// Stand-in for the Quick Fields session server, the server Quick Fields publishes sessions to and
// downloads them from (Obnevio.QuickFields, Connection/SessionServerClient.cs). A small HttpListener server on
// 127.0.0.1 that keeps the sessions as the session files of one folder. Start:
//   mono SessionServer.exe [-port 8095] [-data DIR] [-users "name;name;@group"]
// Quick Fields takes its address (http://127.0.0.1:8095/, any path after the port) in the dialog
// File > Download Session asks for, stored as the QFSOServer option. It answers, after any base path:
//   GET sessions, sessions/root, sessions/{id}   the sessions (JSON): every *.qfx file of the folder
//   GET sessions/{id}/rights                     the rights on a session ("Editor" unless index.xml says otherwise)
//   GET sessions/{id}/file                       the session file, its RemoteId set to its id on this server
//   PUT sessions/{id}/file, POST sessions?name=N an upload: over that session, or a new session of that name
//   GET users                                    the users and groups given by -users ("@" marks a group)
// Ids, names and modifiers are kept in index.xml in the folder; a file put into the folder gets the
// next id when the sessions are next read. Requests carry no sign-in (Mono's HttpListener has no
// Windows authentication), so the server's own user stands for the caller.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Linq;

namespace SessionServer
{
    [DataContract]
    public class SessionEntry
    {
        [DataMember(Name = "id")] public int Id;
        [DataMember(Name = "name")] public string Name;
        [DataMember(Name = "description")] public string Description;
        [DataMember(Name = "modifier")] public string Modifier;
        [DataMember(Name = "modificationDate")] public DateTime ModificationDate;
    }

    [DataContract]
    public class UserEntry
    {
        [DataMember(Name = "name")] public string Name;
        [DataMember(Name = "id")] public int Id;
        [DataMember(Name = "isGroup")] public bool IsGroup;
    }

    [DataContract]
    public class RightsEntry
    {
        [DataMember(Name = "rights")] public string Rights;
    }

    public static class Program
    {
        static string folder;
        static string indexPath;
        static readonly List<UserEntry> users = new List<UserEntry>();

        public static int Main(string[] args)
        {
            int port = int.Parse(Setting(args, "port", "8095"), CultureInfo.InvariantCulture);
            folder = Path.GetFullPath(Setting(args, "data", "session-data"));
            indexPath = Path.Combine(folder, "index.xml");
            Directory.CreateDirectory(folder);
            foreach (string name in Setting(args, "users", Environment.UserName).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                users.Add(new UserEntry { Name = name.TrimStart('@'), Id = users.Count + 1, IsGroup = name.StartsWith("@") });

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Session server on http://127.0.0.1:{0}/, sessions in {1}", port, folder);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception error)
                {
                    Console.Error.WriteLine(error);
                    Send(context, 500, System.Text.Encoding.UTF8.GetBytes(error.Message), "text/plain");
                }
            }
        }

        static string Setting(string[] args, string name, string fallback)
        {
            int at = Array.IndexOf(args, "-" + name);
            return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
        }

        static void Answer(HttpListenerContext context)
        {
            string[] path = context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int start = Array.LastIndexOf(path, "sessions");
            string method = context.Request.HttpMethod;
            if (start < 0)
            {
                if (path.Length > 0 && path[path.Length - 1] == "users" && method == "GET")
                    SendJson(context, users);
                else
                    Send(context, 404, null, null);
                return;
            }
            string[] rest = path.Skip(start + 1).ToArray();
            XElement index = ReadIndex();
            int id;
            if (rest.Length == 0 && method == "GET")
                SendJson(context, index.Elements("Session").Select(Describe).ToList());
            else if (rest.Length == 0 && method == "POST")
            {
                id = (int)index.Attribute("NextId");
                index.SetAttributeValue("NextId", id + 1);
                XElement entry = new XElement("Session", new XAttribute("Id", id), new XAttribute("File", id + ".qfx"),
                    new XAttribute("Name", context.Request.QueryString["name"] ?? "Session " + id));
                index.Add(entry);
                Store(context, entry, index);
            }
            else if (rest.Length == 1 && rest[0] == "root" && method == "GET")
                SendJson(context, new SessionEntry { Id = 0, Name = "Sessions", Description = "", Modifier = "", ModificationDate = Directory.GetLastWriteTimeUtc(folder) });
            else if (!int.TryParse(rest[0], out id) || Find(index, id) == null)
                Send(context, 404, null, null);
            else if (rest.Length == 1 && method == "GET")
                SendJson(context, Describe(Find(index, id)));
            else if (rest.Length == 2 && rest[1] == "rights" && method == "GET")
                SendJson(context, new RightsEntry { Rights = (string)Find(index, id).Attribute("Rights") ?? "Editor" });
            else if (rest.Length == 2 && rest[1] == "file" && method == "GET")
            {
                XDocument session = XDocument.Load(FilePath(Find(index, id)), LoadOptions.PreserveWhitespace);
                XElement remoteId = session.Root.Element("RemoteId");
                if (remoteId == null)
                    session.Root.Element("Name").AddAfterSelf(remoteId = new XElement("RemoteId"));
                remoteId.Value = id.ToString(CultureInfo.InvariantCulture);
                using (MemoryStream body = new MemoryStream())
                {
                    session.Save(body, SaveOptions.DisableFormatting);
                    Send(context, 200, body.ToArray(), "application/octet-stream");
                }
            }
            else if (rest.Length == 2 && rest[1] == "file" && method == "PUT")
                Store(context, Find(index, id), index);
            else
                Send(context, 405, null, null);
        }

        /// <summary>The index of the folder, with an entry for each session file that has none yet; entries whose file is gone are dropped.</summary>
        static XElement ReadIndex()
        {
            XElement index = File.Exists(indexPath) ? XElement.Load(indexPath) : new XElement("Sessions", new XAttribute("NextId", 1));
            index.Elements("Session").Where(entry => !File.Exists(FilePath(entry))).Remove();
            foreach (string file in Directory.GetFiles(folder, "*.qfx").OrderBy(file => file, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(file);
                if (index.Elements("Session").Any(entry => (string)entry.Attribute("File") == name))
                    continue;
                int id = (int)index.Attribute("NextId");
                index.SetAttributeValue("NextId", id + 1);
                string sessionName = null;
                try
                {
                    sessionName = (string)XDocument.Load(file).Root.Element("Name");
                }
                catch (System.Xml.XmlException)
                {
                    continue; // not a session file
                }
                index.Add(new XElement("Session", new XAttribute("Id", id), new XAttribute("File", name),
                    new XAttribute("Name", sessionName ?? Path.GetFileNameWithoutExtension(name)), new XAttribute("Modifier", Environment.UserName)));
            }
            index.Save(indexPath);
            return index;
        }

        static XElement Find(XElement index, int id)
        {
            return index.Elements("Session").FirstOrDefault(entry => (int)entry.Attribute("Id") == id);
        }

        static string FilePath(XElement entry)
        {
            return Path.Combine(folder, (string)entry.Attribute("File"));
        }

        static SessionEntry Describe(XElement entry)
        {
            string description = "";
            try
            {
                description = (string)XDocument.Load(FilePath(entry)).Root.Element("Description") ?? "";
            }
            catch (System.Xml.XmlException)
            {
            }
            return new SessionEntry
            {
                Id = (int)entry.Attribute("Id"),
                Name = (string)entry.Attribute("Name"),
                Description = description,
                Modifier = (string)entry.Attribute("Modifier") ?? "",
                ModificationDate = File.GetLastWriteTimeUtc(FilePath(entry))
            };
        }

        /// <summary>Writes the uploaded file as the entry's session file and answers the session as it now stands.</summary>
        static void Store(HttpListenerContext context, XElement entry, XElement index)
        {
            using (FileStream output = File.Create(FilePath(entry)))
                context.Request.InputStream.CopyTo(output);
            entry.SetAttributeValue("Modifier", context.User != null ? context.User.Identity.Name : Environment.UserName);
            index.Save(indexPath);
            SendJson(context, Describe(entry));
        }

        static void SendJson(HttpListenerContext context, object value)
        {
            using (MemoryStream body = new MemoryStream())
            {
                new DataContractJsonSerializer(value.GetType()).WriteObject(body, value);
                Send(context, 200, body.ToArray(), "application/json");
            }
        }

        static void Send(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            if (contentType != null)
                response.ContentType = contentType;
            body = body ?? new byte[0];
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }
    }
}
