/*
 * Holds string key constants and a lazily created singleton ResourceManager over the assembly's
 * "Obnevio.Connection.Web.Resources" table; GetString and GetObject look names up through it.
 */
namespace Obnevio.Connection.Web
{
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// Second access path to the same "Obnevio.Connection.Web.Resources" table, through its own
    /// ResourceManager. No culture is passed, so lookups use the current UI culture and ignore
    /// Resources.Culture.
    /// </summary>
    internal sealed class SR
    {
        /// <summary>
        /// The values of these constants, not their field names, are the strings callers use as
        /// lookup keys.
        /// </summary>
        internal const string WebScanningLFSOStore = "WebScanningLFSOStore";
        internal const string UnauthorizedError = "Unauthorized";

        internal const string BrowsableTreeNode_DocumentKey = "Document";
        internal const string BrowsableTreeNode_DocumentShortcutKey = "DocumentShortcut";
        internal const string BrowsableTreeNode_FolderClosedKey = "ClosedFolder";
        internal const string BrowsableTreeNode_FolderOpenedKey = "OpenedFolder";
        internal const string BrowsableTreeNode_ShortcutOpenedKey = "OpenedShortcut";
        internal const string BrowsableTreeNode_ShortcutClosedKey = "ClosedShortcut";

        internal const string BrowsableTreeNode_RecordClosedKey = "ClosedRecord";
        internal const string BrowsableTreeNode_RecordOpenedKey = "OpenedRecord";
        internal const string BrowsableTreeNode_RecordShortcutClosedKey = "ClosedRecordShortcut";
        internal const string BrowsableTreeNode_RecordShortcutOpenedKey = "OpenedRecordShortcut";

        internal const string BrowsableTreeNode_RecordSeriesClosedKey = "ClosedRecordSeries";
        internal const string BrowsableTreeNode_RecordSeriesOpenedKey = "OpenedRecordSeries";
        internal const string BrowsableTreeNode_RecordSeriesShortcutClosedKey = "ClosedRecordSeriesShortcut";
        internal const string BrowsableTreeNode_RecordSeriesShortcutOpenedKey = "OpenedRecordSeriesShortcut";
        
        private static SR instance;
        private ResourceManager resources;
        /// <summary>
        /// Resolves to "Obnevio.Connection.Web.Resources"; field initializers run before the
        /// constructor body, so the name is set when the manager is built.
        /// </summary>
        private string resourceClass = typeof(SR).Namespace + ".Resources";

        private SR()
        {
            this.resources = new ResourceManager(resourceClass, this.GetType().Assembly);
        }

        /// <summary>
        /// Created on first access and reused afterwards; the ResourceManager is built once per
        /// process.
        /// </summary>
        private static SR Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SR();
                }
                return instance;
            }
        }

        public static ResourceManager Resources
        {
            get
            {
                return Instance.resources;
            }
        }

        /// <summary>
        /// The getter never yields null, so the null-conditional has no effect; ResourceManager
        /// returns null for a name the table lacks.
        /// </summary>
        public static object? GetObject(string name)
        {
            return Instance?.resources.GetObject(name);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public static string? GetString(string name)
        {
            return Instance?.resources.GetString(name);
        }
    }
}
