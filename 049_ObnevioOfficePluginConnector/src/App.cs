// The add-ins' application object of the connector library: it creates the connector for a
// repository (Web Access or a direct repository connection), keeps the open connectors and hands
// out the shared settings the connectors and the document model ask it for (its callers:
// WAConnector, LFSOConnector, Obnevio.OfficePlugin.Common's document model and importers).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Connector.LFSOImpl;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Connector.WebAccess;

namespace Obnevio.OfficePlugin.Connector
{
    public class App
    {
        private static readonly App instance = new App();
        private static readonly string[] ImageExtensions = { ".tif", ".tiff", ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
        private readonly List<IOPConnector> connectors = new List<IOPConnector>();
        private readonly List<ServerAdapter> servers = new List<ServerAdapter>();

        public static App Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A connector for the repository: through Web Access when the adapter names a Web Access
        /// URL, else directly to the repository server. Null when the adapter names no repository.
        /// </summary>
        public IOPConnector CreateConnector(RepositoryAdapter ra)
        {
            if (ra == null)
                return null;
            if (ra.IsWeb)
                return new WAConnector(ra);
            if (string.IsNullOrEmpty(ra.Name) || string.IsNullOrEmpty(ra.ServerName))
                return null;
            return new LFSOConnector(ra);
        }

        /// <summary>
        /// A connector on the session of the desktop client with this process id (the folder it has
        /// open is where an Outlook import goes); null when that client has no logged-in window.
        /// </summary>
        public IOPConnector CreateConnector(int processId, bool viewMode)
        {
            int openedFolderId;
            Obnevio.RepositoryAccess.Session session = LFClientHelper.GetSessionFromProcess(processId, out openedFolderId) as Obnevio.RepositoryAccess.Session;
            if (session == null)
                return null;
            RepositoryAdapter ra = new RepositoryAdapter();
            ra.ProcessId = processId;
            ra.ViewMode = viewMode;
            ra.Name = session.Repository.Name;
            ra.ServerName = session.Repository.ServerName;
            return new LFSOConnector(ra, session);
        }

        private System.Windows.Forms.Form fakeForm;
        private System.Threading.Mutex appMutex;

        /// <summary>
        /// A hidden form made on the thread that started the add-in (Start): calls that arrive on
        /// other threads are run on the add-in's thread through it.
        /// </summary>
        public System.Windows.Forms.Control FakeForm
        {
            get { return fakeForm; }
        }

        /// <summary>
        /// Starts the add-in's application in the host: holds the named mutex that marks the
        /// add-in running ("caption_version") and makes the hidden form on this thread.
        /// </summary>
        public void Start(string mutexName)
        {
            if (fakeForm != null)
                return;
            appMutex = new System.Threading.Mutex(false, mutexName);
            fakeForm = new System.Windows.Forms.Form();
            IntPtr handle = fakeForm.Handle;
        }

        /// <summary>Closes the connectors of this process, the hidden form and the mutex.</summary>
        public void Exit()
        {
            foreach (IOPConnector connector in GetConnectors())
            {
                try
                {
                    connector.Dispose();
                }
                catch (Exception ex)
                {
                    Obnevio.OfficePlugin.Base.Utility.EventLogger.TraceDebug(ex);
                }
            }
            lock (connectors)
                connectors.Clear();
            if (fakeForm != null)
            {
                fakeForm.Dispose();
                fakeForm = null;
            }
            if (appMutex != null)
            {
                appMutex.Dispose();
                appMutex = null;
            }
        }

        /// <summary>The repository and folder open in a running desktop client; null when none has one open.</summary>
        public ClientProfile GetClientProfile()
        {
            return LFClientHelper.GetClientProfile();
        }

        /// <summary>
        /// Sends a message ("action" and its values) to the Web Access web client and waits up to
        /// timeout milliseconds for its answer. No channel to the web client exists in this
        /// program, so no client answers: the answer is empty.
        /// </summary>
        public Dictionary<string, object> SendNotification(IDictionary<string, object> message, int timeout)
        {
            object action;
            message.TryGetValue("action", out action);
            Obnevio.OfficePlugin.Base.Utility.EventLogger.TraceDebug("No web client answers the notification '{0}'.", action);
            return new Dictionary<string, object>();
        }

        /// <summary>Whether the known repositories have been loaded into connectors (LoadRepository).</summary>
        public bool RepositoryLoaded { get; set; }

        /// <summary>Whether the known servers have been gathered (GetServers).</summary>
        public bool ServerLoaded { get; private set; }

        /// <summary>
        /// Whether loading the repositories may search the network, which takes long enough that
        /// the dialogs load them in the background; the plug-in's ScanNetwork setting, off unless set.
        /// </summary>
        public bool ScanNetwork
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\LFOfficePlugin\Settings"))
                {
                    object value = key?.GetValue("ScanNetwork");
                    return value != null && Convert.ToInt32(value) != 0;
                }
            }
        }

        /// <summary>
        /// Creates a connector for each repository registered on this machine (the plug-in's own
        /// list and the desktop client's) that has none yet; in the background when asked.
        /// RepositoryLoaded is set when done.
        /// </summary>
        public void LoadRepository(bool background)
        {
            if (background)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(state => LoadRepository(false));
                return;
            }
            List<RepositoryAdapter> known = RepositoryAdapter.GetRepositoryAdaptersFromLocalRegistry();
            foreach (RepositoryAdapter ra in RepositoryAdapter.GetClientRepositories())
            {
                if (!known.Contains(ra))
                    known.Add(ra);
            }
            foreach (RepositoryAdapter ra in known)
            {
                bool open;
                lock (connectors)
                    open = connectors.Exists(c => ra.Equals(c.RepositoryAdapter));
                if (!open)
                    CreateConnector(ra);
            }
            RepositoryLoaded = true;
        }

        /// <summary>The connectors of this process, one for each repository loaded or created.</summary>
        public ICollection<IOPConnector> GetConnectors()
        {
            lock (connectors)
                return connectors.ToArray();
        }

        /// <summary>Remembers the repository on this machine (with its log-in when saveLogInfo).</summary>
        public void RegisterRepository(RepositoryAdapter ra, bool saveLogInfo)
        {
            ra.Register(saveLogInfo);
        }

        /// <summary>Forgets the repository on this machine and drops its connectors.</summary>
        public void UnregisterRepository(RepositoryAdapter ra)
        {
            ra.Unregister();
            lock (connectors)
                connectors.RemoveAll(c => ra.Equals(c.RepositoryAdapter));
        }

        /// <summary>
        /// The servers of the repositories known on this machine; with load, gathered again first.
        /// ServerLoaded is set once they have been gathered.
        /// </summary>
        public ICollection<ServerAdapter> GetServers(bool load)
        {
            if (load || !ServerLoaded)
            {
                List<ServerAdapter> found = new List<ServerAdapter>();
                List<RepositoryAdapter> known = RepositoryAdapter.GetRepositoryAdaptersFromLocalRegistry();
                known.AddRange(RepositoryAdapter.GetClientRepositories());
                foreach (RepositoryAdapter ra in known)
                {
                    ServerAdapter server = ra.IsWeb ? ServerAdapter.CreateFromUrl(ra.WAURL) : ServerAdapter.CreateFromName(ra.ServerName);
                    if (server != null && !found.Exists(f => string.Equals(f.ToString(), server.ToString(), StringComparison.OrdinalIgnoreCase)))
                        found.Add(server);
                }
                lock (servers)
                {
                    servers.Clear();
                    servers.AddRange(found);
                }
                ServerLoaded = true;
            }
            lock (servers)
                return servers.ToArray();
        }

        /// <summary>
        /// The repositories a server offers: through Web Access when the server has a Web Access
        /// URL, else asked of the repository server itself.
        /// </summary>
        public ICollection<RepositoryAdapter> GetRepositories(ServerAdapter server, bool secure)
        {
            List<RepositoryAdapter> result = new List<RepositoryAdapter>();
            if (!string.IsNullOrEmpty(server.WAURL))
            {
                using (WebAccessService service = new WebAccessService(server, string.Empty))
                {
                    foreach (string name in service.GetRepositories())
                    {
                        RepositoryAdapter ra = RepositoryAdapter.Create(server, name, secure);
                        ra.WAURL = server.GetWAServiceUrl(name);
                        result.Add(ra);
                    }
                }
                return result;
            }
            Obnevio.RepositoryAccess.Server lfs = new Obnevio.RepositoryAccess.Server(server.ServerName, server.Port);
            foreach (Obnevio.RepositoryAccess.RepositoryRegistration registration in lfs.GetRepositories())
                result.Add(RepositoryAdapter.Create(server, registration.Name, secure));
            return result;
        }

        /// <summary>Whether the server answers with its version (Web Access: its repository list).</summary>
        public bool CheckServerVersion(ServerAdapter server)
        {
            try
            {
                if (!string.IsNullOrEmpty(server.WAURL))
                {
                    using (WebAccessService service = new WebAccessService(server, string.Empty))
                        return service.GetRepositories() != null;
                }
                return !string.IsNullOrEmpty(new Obnevio.RepositoryAccess.Server(server.ServerName, server.Port).Version);
            }
            catch (Exception ex)
            {
                Obnevio.OfficePlugin.Base.Utility.EventLogger.LogWarning("CheckServerVersion: " + ex.Message);
                return false;
            }
        }

        /// <summary>Same as the ServerAdapter form, for the repository's server.</summary>
        public bool CheckServerVersion(RepositoryAdapter ra)
        {
            ServerAdapter server = ra.IsWeb ? ServerAdapter.CreateFromUrl(ra.WAURL) : ServerAdapter.CreateFromName(ra.ServerName);
            if (server == null)
                return false;
            if (!ra.IsWeb && ra.Port > 0)
                server.Port = ra.Port;
            return CheckServerVersion(server);
        }

        /// <summary>The e-mail auto-archive profiles of the current user.</summary>
        public ArchiveEmailProfileContainer GetEmailProfiles()
        {
            return new ArchiveEmailProfileContainer();
        }

        public void AddOPConnector(IOPConnector connector)
        {
            lock (connectors)
                connectors.Add(connector);
        }

        /// <summary>
        /// The connectors created in this process, for the repositories known on this machine.
        /// </summary>
        public IList<IOPConnector> GetLocalRepositoryAdapters()
        {
            lock (connectors)
                return connectors.ToArray();
        }

        public IFieldValidator CreateDefaultFieldValidator()
        {
            return new LFSOFieldValidator();
        }

        /// <summary>
        /// Gives a new sharing key to every open connector of the same Web Access server, so they
        /// reconnect with it.
        /// </summary>
        public void ShareSharingKey(string sharingKey, string waUrl)
        {
            foreach (IOPConnector connector in GetLocalRepositoryAdapters())
            {
                RepositoryAdapter ra = connector.RepositoryAdapter;
                if (ra != null && string.Equals(ra.WAURL, waUrl, StringComparison.OrdinalIgnoreCase))
                    ra.SharingKey = sharingKey;
            }
        }

        /// <summary>
        /// Documents on a WebDAV share of Web Access open as repository documents unless the
        /// plug-in's settings turn it off.
        /// </summary>
        public bool SupportWebDAV
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\LFOfficePlugin\Settings"))
                {
                    object value = key?.GetValue("SupportWebDAV");
                    return value == null || Convert.ToInt32(value) != 0;
                }
            }
        }

        public bool IsAnImageFile(string path)
        {
            return Array.IndexOf(ImageExtensions, (Path.GetExtension(path) ?? string.Empty).ToLowerInvariant()) >= 0;
        }

        /// <summary>
        /// Whether the OCR engine with this COM ProgID is registered on this machine.
        /// </summary>
        public bool IsOcrEngineAvailable(string progId)
        {
            return !string.IsNullOrEmpty(progId) && Type.GetTypeFromProgID(progId) != null;
        }
    }
}
