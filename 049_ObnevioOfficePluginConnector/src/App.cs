// The add-ins' application object of the connector library: it creates the connector for a
// repository (Web Access or a direct repository connection), keeps the open connectors and hands
// out the shared settings the connectors and the document model ask it for. Written from its callers
// (WAConnector, LFSOConnector, 048's document model and importers).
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
