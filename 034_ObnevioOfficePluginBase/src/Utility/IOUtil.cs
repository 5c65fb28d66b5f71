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
    }
}
