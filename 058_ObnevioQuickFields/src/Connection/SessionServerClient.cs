// Client of the Quick Fields session server (Obnevio.QuickFields.Connection): lists the sessions
// published there, reads a user's rights on one and downloads a session file. The server address
// comes from the options (QFSettings.QFSOServer); requests are plain HTTP with JSON answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Obnevio.QuickFields.Connection.Exceptions;
using Obnevio.QuickFields.Connection.Models.Rest;

namespace Obnevio.QuickFields.Connection.Models.Rest
{
    /// <summary>A session published on the session server.</summary>
    [DataContract]
    public class Session
    {
        [DataMember(Name = "id")] public int Id { get; set; }
        [DataMember(Name = "name")] public string Name { get; set; }
        [DataMember(Name = "description")] public string Description { get; set; }
        [DataMember(Name = "modifier")] public string Modifier { get; set; }
        [DataMember(Name = "modificationDate")] public DateTime ModificationDate { get; set; }
    }

    /// <summary>A user or group of the session server, as the server lists them.</summary>
    [DataContract]
    public class UserEntry
    {
        [DataMember(Name = "name")] public string Name { get; set; }
        [DataMember(Name = "id")] public int Id { get; set; }
        [DataMember(Name = "isGroup")] public bool IsGroup { get; set; }
    }

    /// <summary>The rights the signed-in user has on a session ("Viewer", "Deny Access", ...).</summary>
    [DataContract]
    public class EffectiveRights
    {
        [DataMember(Name = "rights")] public string Rights { get; set; }
    }
}

namespace Obnevio.QuickFields.Connection.Exceptions
{
    /// <summary>The session server at an address could not be reached.</summary>
    [Serializable]
    public class ConnectionFailedException : Exception
    {
        public ConnectionFailedException(string address, Exception inner)
            : base(string.Format("Cannot connect to {0}.", address), inner)
        {
            Address = address;
        }

        public string Address { get; }
    }
}

namespace Obnevio.QuickFields.Connection
{
    /// <summary>A user or group of the repository, as reviewers and access rights name them.</summary>
    public class User
    {
        public User(string name, int id, bool isGroup)
        {
            Name = name;
            Id = id;
            IsGroup = isGroup;
        }

        public string Name { get; }
        public int Id { get; }
        public bool IsGroup { get; }

        public override bool Equals(object obj)
        {
            User other = obj as User;
            return other != null && other.Id == Id && other.IsGroup == IsGroup;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ IsGroup.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Rights a user gets on stored documents.</summary>
    [Flags]
    public enum ObjectAccessRights
    {
        None = 0,
        Read = 1,
        Write = 2,
        Delete = 4
    }

    /// <summary>Requests to the session server.</summary>
    public class HttpConnector
    {
        readonly Uri address;
        readonly bool useDefaultCredentials;
        readonly bool keepAlive;

        public HttpConnector(Uri address, bool useDefaultCredentials, bool keepAlive, bool throwOnServerError)
        {
            this.address = address;
            this.useDefaultCredentials = useDefaultCredentials;
            this.keepAlive = keepAlive;
            ThrowOnServerError = throwOnServerError;
        }

        public Uri Address { get { return address; } }
        public bool ThrowOnServerError { get; }

        public List<Session> GetSessions()
        {
            return Get<List<Session>>("sessions");
        }

        public Session GetSession(int id)
        {
            return Get<Session>("sessions/" + id);
        }

        public Session GetRoot()
        {
            return Get<Session>("sessions/root");
        }

        /// <summary>The users and groups that may be given reviews and access rights.</summary>
        public List<User> GetUsers()
        {
            return Get<List<UserEntry>>("users").ConvertAll(u => new User(u.Name, u.Id, u.IsGroup));
        }

        public EffectiveRights GetEffectiveRights(Session session)
        {
            return Get<EffectiveRights>("sessions/" + session.Id + "/rights");
        }

        /// <summary>Saves the session's file into the folder and gives its path.</summary>
        public string DownloadSessionFile(int id, string folder)
        {
            string path = Path.Combine(folder, "Session" + id + ".qfx");
            using (WebResponse response = Send("sessions/" + id + "/file"))
            using (System.IO.Stream input = response.GetResponseStream())
            using (FileStream output = File.Create(path))
            {
                input.CopyTo(output);
            }
            return path;
        }

        /// <summary>Sends a session file to the server: over the session of that id, else as a new session of that name.</summary>
        public Session UploadSessionFile(int id, string name, string path)
        {
            string relative = id > 0 ? "sessions/" + id + "/file" : "sessions?name=" + Uri.EscapeDataString(name);
            HttpWebRequest request = CreateRequest(relative);
            request.Method = id > 0 ? "PUT" : "POST";
            request.ContentType = "application/octet-stream";
            try
            {
                using (System.IO.Stream output = request.GetRequestStream())
                using (FileStream input = File.OpenRead(path))
                {
                    input.CopyTo(output);
                }
                using (WebResponse response = request.GetResponse())
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    return (Session)new DataContractJsonSerializer(typeof(Session)).ReadObject(stream);
                }
            }
            catch (WebException ex) when (ex.Response == null)
            {
                throw new ConnectionFailedException(address.AbsoluteUri, ex);
            }
        }

        T Get<T>(string relative)
        {
            using (WebResponse response = Send(relative))
            using (System.IO.Stream stream = response.GetResponseStream())
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }

        HttpWebRequest CreateRequest(string relative)
        {
            Uri uri = new Uri(address.AbsoluteUri.TrimEnd('/') + "/" + relative);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.UseDefaultCredentials = useDefaultCredentials;
            request.KeepAlive = keepAlive;
            request.Accept = "application/json";
            return request;
        }

        WebResponse Send(string relative)
        {
            HttpWebRequest request = CreateRequest(relative);
            try
            {
                return request.GetResponse();
            }
            catch (WebException ex) when (ex.Response == null)
            {
                throw new ConnectionFailedException(address.AbsoluteUri, ex);
            }
        }
    }
}

namespace Obnevio.QuickFields.LegacyConverter
{
    using Obnevio.QuickFields.Connection;

    /// <summary>Downloads sessions from the session server into the temporary folder.</summary>
    public class Downloader
    {
        readonly HttpConnector connector;

        /// <summary>address: the server, or a session's lfqf:/http link (its last segment is the session id).</summary>
        public Downloader(string address)
        {
            Uri uri = new Uri(address);
            if (uri.Scheme == "lfqf")
                uri = new Uri(Uri.UriSchemeHttp + "://" + uri.Authority + "/");
            else if (uri.Segments.Length > 1 && int.TryParse(uri.Segments[uri.Segments.Length - 1].TrimEnd('/'), out int _))
                uri = new Uri(uri, "../..");
            connector = new HttpConnector(uri, true, true, false);
        }

        public Session GetSession(int sessionId)
        {
            return connector.GetSession(sessionId);
        }

        /// <summary>The root of the server's session tree; answering it shows the server is reachable.</summary>
        public Session GetRootItem()
        {
            return connector.GetRoot();
        }

        public string DownloadSession(int sessionId)
        {
            return connector.DownloadSessionFile(sessionId, Path.GetTempPath());
        }

        /// <summary>Downloads the session a link names by its last segment.</summary>
        public string DownloadSession(string sessionUri)
        {
            Uri uri = new Uri(sessionUri);
            return DownloadSession(int.Parse(uri.Segments[uri.Segments.Length - 1].TrimEnd('/')));
        }
    }

    /// <summary>Publishes sessions to the session server, for other users to download.</summary>
    public class Publisher
    {
        readonly HttpConnector connector;

        public Publisher(string address)
        {
            connector = new HttpConnector(new Uri(address), true, true, false);
        }

        /// <summary>Sends the session file: over the server's session of that id (above 0), else as a new session of that name. The session as the server now holds it.</summary>
        public Session Publish(string sessionFile, string name, int sessionId)
        {
            if (!File.Exists(sessionFile))
                throw new FileNotFoundException(null, sessionFile);
            return connector.UploadSessionFile(sessionId, name, sessionFile);
        }
    }

    /// <summary>The folders on this machine that hold a session's files while it is processed.</summary>
    public static class CacheManager
    {
        /// <summary>The session's own folder under the temporary folder (made when missing); sessionId names it.</summary>
        public static string CreateTempSessionPath(string sessionId)
        {
            string path = Path.Combine(Path.GetTempPath(), "QuickFields", sessionId);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
