using System;
using System.IO;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Folders of the add-ins under the user's local application data.
    /// </summary>
    public static class IOUtil
    {
        /// <summary>
        /// %LocalAppData%\Obnevio\OP_Temp: local copies of repository documents.
        /// </summary>
        public static string OP_LocalApplicationDataPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obnevio", "OP_Temp");
            }
        }

        /// <summary>
        /// %LocalAppData%\Obnevio\OP_Temp\Logs: the trace log folder.
        /// </summary>
        public static string OP_TraceLogPath
        {
            get
            {
                return Path.Combine(OP_LocalApplicationDataPath, "Logs");
            }
        }

        /// <summary>
        /// The repository id of a cloud host name, its first label ("r-123" of
        /// "r-123.eu.example.com"), and the region, the label after it when the name has four or
        /// more labels (else empty).
        /// </summary>
        public static string TryGetRepoId(string serverName, out string region)
        {
            region = string.Empty;
            if (string.IsNullOrEmpty(serverName))
                return string.Empty;
            string[] labels = serverName.Split('.');
            if (labels.Length >= 4)
                region = labels[1];
            return labels[0];
        }
    }
}
