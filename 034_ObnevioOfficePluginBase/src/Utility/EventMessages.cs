/*
 * Composite format strings for event and log messages about loading and unloading the plugin, Word
 * documents, file copies and registry access; callers fill the numbered placeholders.
 */
namespace Obnevio.OfficePlugin.Base.Utility
{
    public class EventMessages
    {
        public const string SAVE_WORD_TEMPLATE = "Save word template '{0}'.";
        public const string WORD_DOCUMENT_ACTIVATED = "The Word document ['{0}'] is activated.";
        /// <summary>
        /// The four plugin lifecycle messages take two arguments, printed inside one pair of quotes
        /// with a space between them.
        /// </summary>
        public const string PLUGIN_STARTUP = "Start to load Obnevio Office Integration for '{0} {1}'.";
        public const string PLUGIN_SHUTDOWN = "Start to unload Obnevio Office Integration for '{0} {1}'.";
        public const string PLUGIN_LOADED = "Obnevio Office Integration for '{0} {1}' is loaded.";
        public const string PLUGIN_UNLOADED = "Obnevio Office Integration for '{0} {1}' is unloaded.";
        /// <summary>
        /// Takes an index or key as {0} and its value as {1}.
        /// </summary>
        public const string PLUGIN_CONNECTION_CUSTOM_VALUE = "The value of custom[{0}] of OnConnection is: {1}.";
        public const string MONITOR_PROVIDER_EVENT = "Event '{0}' of MonitorProvider occurs in {1}.";
        public const string COPY_FILE_TO = "Copy file '{0}' to '{1}'";
        public const string SET_REGISTRY_VALUE = "Set registry value '{0}' to '{1}'";
        public const string GET_REGISTRY_VALUE = "Get registry value '{0}'";
        public const string REMOVE_REGISTRY_KEY = "Remove registry key '{0}'";



        /// <summary>
        /// The private constructor stops instances, so the constants are read through the class
        /// name.
        /// </summary>
        private EventMessages()
        {
             
        }
    }

}
