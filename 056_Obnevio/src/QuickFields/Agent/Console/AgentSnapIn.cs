/*
 * Hosts the agent console as a management console snap-in, with a list of agent servers and a
 * cached connection client for each. The constructor restores the user's culture and right-to-left
 * setting, finds the client configuration file, reads the server names out of its endpoints, and
 * creates the root node; OnInitialize then gives the root node the same server list instance.
 * SaveEndpoint and the private CreateManagerService turn a "host:port" string into the same
 * endpoint name, and LoadServerList parses that name back. OnShutdown writes the user settings and
 * history filters so the next constructor can load them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.ManagementConsole;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Drawing;
using System.Xml;
using System.Globalization;
using System.Diagnostics;
using Microsoft.Win32;
using System.Configuration;
using System.ServiceModel.Configuration;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.QuickFields.Agent.Console
{
    /// <summary>
    /// The attributes register the snap-in, its help file (resolved relative to the application
    /// base) and its About resource.
    /// </summary>
    [SnapInSettings("{48EE906E-B629-40b1-88B8-88EE4D415B80}",
     Vendor = "Obnevio Copyright(c) 2009-2016 Torrivel Management Center, Inc.",
     DisplayName = "Quick Fields Agent",
     Description = "Quick Fields Agent Scheduler and Reporting Console")]
    [SnapInHelpTopic("QFAgent.chm", ApplicationBaseRelative = true)]
    [SnapInLinkedHelpTopic("QFAgent.chm", ApplicationBaseRelative = true)]
    [SnapInAbout("Obnevio.QuickFields.Agent.Console.dll", IconId = 107)]
    public class AgentSnapIn : SnapIn
    {
        /// <summary>
        /// Stays empty until LoadConfigFilePath runs; the endpoint and client methods read the
        /// configuration from this path.
        /// </summary>
        string configFilePath = string.Empty;
        /// <summary>
        /// Null means no list view mode has been recorded yet.
        /// </summary>
        MmcListViewMode? currentMode = null;
        RightToLeft rightToLeft;
        /// <summary>
        /// currentLanguage is the culture in effect now, while languageToSave is what
        /// SaveUserConfiguration writes, so changing the language only takes effect on the next
        /// load.
        /// </summary>
        CultureInfo currentLanguage;
        CultureInfo languageToSave;
        /// <summary>
        /// OnInitialize hands this same list object to the root node, so the root node sees later
        /// Clear and Add calls made here.
        /// </summary>
        List<string> serverList = new List<string>();
        /// <summary>
        /// Holds the shared clients, keyed by the server string exactly as callers pass it, so
        /// "srv01:8000" and "SRV01:8000" get separate entries.
        /// </summary>
        Dictionary<string, IAgentClient> services = new Dictionary<string, IAgentClient>();
        HistoryFilterCollection filters = new HistoryFilterCollection();

        /// <summary>
        /// Each start-up step has its own try block, so a failure is logged and the later steps
        /// still run. LoadConfigFilePath must run before LoadServerList because the list is read
        /// from the file that path points to.
        /// </summary>
        public AgentSnapIn()
        {
            try
            {
                // Black pixels in both image strips are drawn as transparent.
                SmallImages.AddStrip(Resources.small);
                LargeImages.AddStrip(Resources.large);
                SmallImages.TransparentColor = Color.Black;
                LargeImages.TransparentColor = Color.Black;
                // Starts from the thread's UI culture; LoadUserConfiguration below may replace it
                // with the saved culture.
                currentLanguage = CultureInfo.CurrentUICulture;
                rightToLeft = currentLanguage.TextInfo.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
                languageToSave = currentLanguage;
                

                // Help is served as a compiled help file found in the directory of the executing
                // assembly.
                DordaRio.ProviderMethod = HelpProviderMethod.Chm;
                DordaRio.DefaultHelpDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "QFAgent.chm");
            }
            catch (Exception exc)
            {
                // The event IDs 0 to 4 in this constructor tell which start-up step failed.
                EventLog.WriteEntry("Quick Fields Agent Console", exc.ToString(), EventLogEntryType.Error, 0, 1000);
            }

            try
            {
                LoadUserConfiguration();
            }
            catch (Exception exc)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", exc.ToString(), EventLogEntryType.Error, 4, 1000);
            }

            try
            {
                LoadConfigFilePath();
            }
            catch (Exception exc)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", exc.ToString(), EventLogEntryType.Error, 1, 1000);
            }

            try
            {
                LoadServerList();
            }
            catch (Exception exc)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", exc.ToString(), EventLogEntryType.Error, 2, 1000);
            }

            try
            {
                // Created last, after the server list is loaded, so OnInitialize can hand that
                // list to this node.
                RootNode = new Nodes.AgentRootNode();
            }
            catch(Exception exc)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", exc.ToString(), EventLogEntryType.Error, 3, 1000);
            }
        }

        public RightToLeft RightToLeft
        {
            get
            {
                return rightToLeft;
            }
            set
            {
                rightToLeft = value;
            }
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                return currentLanguage;
            }
        }

        /// <summary>
        /// Setting this does not change the current culture; SaveUserConfiguration writes it on
        /// shutdown.
        /// </summary>
        public CultureInfo LanguageToSave
        {
            get
            {
                return languageToSave;
            }
            set
            {
                languageToSave = value;
            }
        }

        /// <summary>
        /// Load runs at construction and Save runs at shutdown, each on whatever collection is
        /// assigned at that moment.
        /// </summary>
        public HistoryFilterCollection HistoryFilters
        {
            get
            {
                return filters;
            }
            set
            {
                filters = value;
            }
        }

        internal MmcListViewMode? CurrentMode
        {
            get
            {
                return currentMode;
            }
            set
            {
                currentMode = value;
            }
        }

        /// <summary>
        /// Defaults to a shared client, so repeated calls for the same server reuse one open
        /// connection.
        /// </summary>
        internal IAgentClient CreateManagerService(string server, bool secured)
        {
            return CreateManagerService(configFilePath, server, true, secured);
        }

        internal IAgentClient CreateManagerService(string server, bool shared , bool secured)
        {
            return CreateManagerService(configFilePath, server, shared, secured);
        }


        /// <summary>
        /// Adds or removes a client endpoint for the server in the mapped configuration file and
        /// saves the file. The endpoint name uses the same format that CreateManagerService looks
        /// up and LoadServerList parses, so the three must change together.
        /// </summary>
        public void SaveEndpoint(string serverName, bool add)
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap() { ExeConfigFilename = configFilePath };
            System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModelSectionGroup = ServiceModelSectionGroup.GetSectionGroup(configuration);

            string host = serverName;
            string port = "LOCAL";
            // Only the first colon splits the host from the port; without a colon the port stays
            // "LOCAL".
            int pos = serverName.IndexOf(':');
            if (pos != -1)
            {
                host = host.Substring(0, pos);
                port = serverName.Substring(pos + 1);
            }

            string strUri = string.Format("net.tcp://{0}:{1}/QuickFieldsAgent8Service", host , port);
            bool useNetPipe = string.Equals(serverName, "localhost", StringComparison.OrdinalIgnoreCase);
            if (!useNetPipe && Uri.TryCreate(strUri, UriKind.Absolute, out Uri uri))
            {
                useNetPipe = useNetPipe || uri.IsLoopback;
            }
            if(useNetPipe)
            {
                strUri = "net.pipe://localhost//QuickFieldsAgent8Service";
            }

            // For example, "srv01:8000" gives "QFAManagerClient_srv01_8000", and "localhost" gives
            // "QFAManagerClient_localhost_LOCAL".
            string endpointName = string.Format("QFAManagerClient_{0}_{1}", host, port);
            ChannelEndpointElement endpointElement = new ChannelEndpointElement(new EndpointAddress(strUri),
                "Obnevio.QuickFields.Agent.Server.IAgentService");


            endpointElement.Name = endpointName;
            // Every identity value is set to empty, and the certificate lookup gets fixed store
            // settings with an empty find value.
            endpointElement.Identity.UserPrincipalName.Value = string.Empty;
            endpointElement.Identity.ServicePrincipalName.Value = string.Empty;
            endpointElement.Identity.Dns.Value = string.Empty;
            endpointElement.Identity.Rsa.Value = string.Empty;
            endpointElement.Identity.Certificate.EncodedValue = string.Empty;
            endpointElement.Identity.CertificateReference.StoreName = StoreName.My;
            endpointElement.Identity.CertificateReference.StoreLocation = StoreLocation.LocalMachine;
            endpointElement.Identity.CertificateReference.X509FindType = X509FindType.FindBySubjectDistinguishedName;
            endpointElement.Identity.CertificateReference.FindValue = string.Empty;
            endpointElement.Identity.CertificateReference.IsChainIncluded = false;
            // BindingConfiguration points at a binding entry named "AgentBinding", which is looked
            // up in the same configuration file.
            endpointElement.Binding = useNetPipe ? "netNamedPipeBinding" : "netTcpBinding";
            endpointElement.BindingConfiguration = "AgentBinding";

            if (add)
            {
                serviceModelSectionGroup.Client.Endpoints.Add(endpointElement);
            }
            else
            {
                serviceModelSectionGroup.Client.Endpoints.Remove(endpointElement);
            }

            // Modified mode writes only the settings that changed.
            configuration.Save(ConfigurationSaveMode.Modified);
        }

        

        /// <summary>
        /// The root node gets the list that the constructor filled.
        /// </summary>
        protected override void OnInitialize()
        {
            (RootNode as Nodes.AgentRootNode).ServerList = serverList;
            base.OnInitialize();
        }

        /// <summary>
        /// User settings are saved before the base shutdown runs.
        /// </summary>
        protected override void OnShutdown(AsyncStatus status)
        {
            SaveUserConfiguration();
            base.OnShutdown(status);
        }

        /// <summary>
        /// Tries locations in a fixed order and keeps the first one where the file exists: the
        /// install path from the registry, the directory of the executing assembly, the directory
        /// of the entry assembly, and then a folder under the common program files. If none of
        /// these exists, the bare file name is used, which is resolved against the current
        /// directory.
        /// </summary>
        private void LoadConfigFilePath()
        {
            string filePath = string.Empty;
            string fileName = "Obnevio.QuickFields.Agent.Console.dll.config";
            try
            {
                // Any registry error leaves filePath empty, so the search goes on with the
                // assembly locations.
                RegistryKey qfRegKey = Registry.LocalMachine.OpenSubKey("Software\\Obnevio\\Obnevio Quick Fields");
                if (qfRegKey != null)
                {
                    // A missing or empty "CurrentVersion" value falls back to a default subkey
                    // name.
                    string currentVersion = (string)qfRegKey.GetValue("CurrentVersion", "8.0");
                    if (string.IsNullOrEmpty(currentVersion))
                        currentVersion = "8.0";

                    RegistryKey versionRegKey = qfRegKey.OpenSubKey(currentVersion);
                    if (versionRegKey != null)
                    {
                        filePath = (string)versionRegKey.GetValue("InstallPath", string.Empty);
                        versionRegKey.Close();
                    }

                    qfRegKey.Close();
                }
            }
            catch
            {
                //suppress any registry exception
            }

            // Appending directly when the path ends in a backslash gives the same result as
            // Path.Combine.
            if (!string.IsNullOrEmpty(filePath))
            {
                if (filePath.EndsWith("\\"))
                    filePath += fileName;
                else
                    filePath = Path.Combine(filePath, fileName);

                if (File.Exists(filePath))
                {
                    configFilePath = filePath;

                    return;
                }
            }

            Assembly exeAssembly = Assembly.GetExecutingAssembly();
            if (exeAssembly != null)
            {
                filePath = Path.GetDirectoryName(exeAssembly.Location);
                filePath = Path.Combine(filePath, fileName);

                if (File.Exists(filePath))
                {
                    configFilePath = filePath;

                    return;
                }
            }

            // The entry assembly can be null or differ from the executing one, so it is checked on
            // its own.
            exeAssembly = Assembly.GetEntryAssembly();
            if (exeAssembly != null)
            {
                filePath = Path.GetDirectoryName(exeAssembly.Location);
                filePath = Path.Combine(filePath, fileName);

                if (File.Exists(filePath))
                {
                    configFilePath = filePath;

                    return;
                }
            }

            filePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            filePath = Path.Combine(filePath, "Obnevio" + "\\" + "Quick Fields 8.0");
            filePath = Path.Combine(filePath, fileName);

            if (File.Exists(filePath))
            {
                configFilePath = filePath;

                return;
            }

            filePath = fileName;
            configFilePath = filePath;
        }

        /// <summary>
        /// Rebuilds serverList from the client endpoints whose names start with the manager prefix,
        /// reversing the naming used by SaveEndpoint.
        /// </summary>
        private void LoadServerList()
        {
            serverList.Clear();
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = configFilePath;
            System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModelSectionGroup = ServiceModelSectionGroup.GetSectionGroup(configuration);

            foreach (ChannelEndpointElement endpointElement in serviceModelSectionGroup.Client.Endpoints)
            {
                if (endpointElement.Name.StartsWith("QFAManagerClient_"))
                {
                    string endpointName = endpointElement.Name.Substring("QFAManagerClient_".Length);
                    // The last underscore splits the name, so a host that contains underscores
                    // stays whole. For example, "QFAManagerClient_my_host_8000" gives
                    // "my_host:8000".
                    int pos = endpointName.LastIndexOf('_');
                    if (pos != -1)
                    {
                        string port = pos == -1 ? string.Empty : endpointName.Substring(pos + 1);
                        // The "LOCAL" port marker, ignoring case, means no port, so
                        // "QFAManagerClient_localhost_LOCAL" is listed as just "localhost".
                        port = string.Equals(port, "LOCAL", StringComparison.OrdinalIgnoreCase) ? string.Empty : port;

                        string server = endpointName.Substring(0, pos);
                        endpointName = string.IsNullOrEmpty(port) ? server : string.Format("{0}:{1}", server , port);
                        // Endpoints that map to the same display name, such as two bindings for
                        // one server, are listed only once.
                        if (!serverList.Contains(endpointName))
                        {
                            serverList.Add(endpointName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The configFilePath parameter hides the field of the same name; the public overloads pass
        /// the field in.
        /// </summary>
        private IAgentClient CreateManagerService(string configFilePath, string serverName, bool shared , bool secured)
        {
            string host = serverName;
            string port = "LOCAL";
            int pos = serverName.IndexOf(':');
            if (pos != -1)
            {
                host = host.Substring(0, pos);
                port = serverName.Substring(pos + 1);
            }

            // Builds the same endpoint name as SaveEndpoint, so the client finds the endpoint that
            // SaveEndpoint wrote.
            string endpointName = string.Format("QFAManagerClient_{0}_{1}", host, port);

            IAgentClient AgentClient = null;

            if (shared)
            {
                // A cached client is reused only while its state is Opened; otherwise a new client
                // replaces it in the cache.
                if (!services.TryGetValue(serverName, out AgentClient) || AgentClient.State != CommunicationState.Opened)
                {
                    AgentClient = new AgentClient(endpointName, configFilePath, serverName , this , secured);
                    services[serverName] = AgentClient;
                }
            }
            else
            {
                // Non-shared clients are not cached, so the snap-in does not track or dispose
                // them.
                AgentClient = new AgentClient(endpointName, configFilePath, serverName , this, secured);
            }

            return AgentClient;
        }

        /// <summary>
        /// Writes a small settings XML under the roaming application data folder, then saves the
        /// history filters. The two steps are guarded separately, with event IDs 5 and 6.
        /// </summary>
        private void SaveUserConfiguration()
        {
            string configurationFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            configurationFile = Path.Combine(configurationFile, @"Obnevio\Quick Fields Agent\ConsoleSettings.xml");
            try
            {
                string directory = Path.GetDirectoryName(configurationFile);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // FileMode.Create replaces any earlier file.
                using (FileStream fileStream = new FileStream(configurationFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (XmlTextWriter writer = new XmlTextWriter(fileStream, System.Text.Encoding.UTF8))
                    {
                        writer.WriteStartElement("Settings");
                        writer.WriteElementString("Culture", this.languageToSave.Name);
                        // Lowercase is written because the reader's ReadElementContentAsBoolean
                        // accepts "true" or "false" but not "True".
                        writer.WriteElementString("RTL", (this.rightToLeft == RightToLeft.Yes).ToString().ToLowerInvariant());
                        writer.WriteEndElement();
                    }
                }
            }
            catch (Exception e)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", e.ToString(), EventLogEntryType.Error, 5, 1000);
            }

            try
            {
                HistoryFilters.Save();
            }
            catch (Exception e)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", e.ToString(), EventLogEntryType.Error, 6, 1000);
            }
        }

        /// <summary>
        /// Reads Culture and then RTL in that order, matching how SaveUserConfiguration writes
        /// them. If RTL came first, Culture would not be read. A missing file leaves the
        /// constructor defaults in place.
        /// </summary>
        private void LoadUserConfiguration()
        {
            string configurationFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            configurationFile = Path.Combine(configurationFile, @"Obnevio\Quick Fields Agent\ConsoleSettings.xml");
            try
            {
                if (File.Exists(configurationFile))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;
                    settings.IgnoreProcessingInstructions = true;
                    settings.IgnoreWhitespace = true;

                    using (XmlReader reader = XmlReader.Create(configurationFile, settings))
                    {
                        // Read moves from the Settings element to its first child element, because
                        // whitespace is ignored.
                        reader.ReadToDescendant("Settings");
                        reader.Read();
                        if (reader.Name == "Culture")
                        {
                            // Reading the content also moves the reader to the next element, so
                            // the RTL check that follows sees that element.
                            string cultureName = reader.ReadElementContentAsString();
                            try
                            {
                                // An unknown culture name throws here; the error is logged, and
                                // the RTL value is still read afterwards.
                                this.currentLanguage = new CultureInfo(cultureName);
                                // Only the UI culture of the current thread changes.
                                Thread.CurrentThread.CurrentUICulture = this.currentLanguage;
                                this.languageToSave = this.currentLanguage;
                            }
                            catch (Exception ex)
                            {
                                EventLog.WriteEntry("Quick Fields Agent Console", ex.ToString(), EventLogEntryType.Error, 6, 1000);
                            }
                        }
                        if (reader.Name == "RTL")
                        {
                            this.rightToLeft = reader.ReadElementContentAsBoolean() ? RightToLeft.Yes : RightToLeft.No;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", e.ToString(), EventLogEntryType.Error, 5, 1000);
            }

            try
            {
                // The filters load even if the settings file is missing or cannot be read.
                HistoryFilters.Load();
            }
            catch (Exception e)
            {
                EventLog.WriteEntry("Quick Fields Agent Console", e.ToString(), EventLogEntryType.Error, 6, 1000);
            }
        }
    }
}
