using Microsoft.Win32;

using Obnevio.ComponentModel;
using Obnevio.Project.Script.UI;
namespace Obnevio.QuickFields.Scripting
{
    /// <summary>
    /// Represents the QuickFields implementation of <see cref="ScriptSettings"/>
    /// </summary>
    public class QFScriptSettings : ScriptSettings
    {
        /// <summary>
        /// Changed only by the Current setter, so it stays false until a settings instance has been
        /// assigned.
        /// </summary>
        private static bool initialized = false;
        
        /// <summary>
        /// Gets the value representing whether or not the settings are loaded.
        /// </summary>
        public static bool IsCurrentInitialized
        {
            get { return initialized; }
        }
        
        /// <summary>
        /// Gets or sets the current instances.
        /// </summary>
        public static new QFScriptSettings Current
        {
            // Gives null when the base current settings are not a QFScriptSettings.
            get { return ScriptSettings.Current as QFScriptSettings; }
            set { ScriptSettings.Current = value; initialized = true; }
        }

        /// <summary>
        /// Gets or sets whether or not to prompt for move notification.
        /// </summary>
        public bool PromptMoveNotification
        {
            // Defaults to true, so the move prompt is shown until the user turns it off. The key
            // is the same one passed to ShowPrompt in QFScriptUIProcessor.
            get { return Settings.GetSetting("PromptMoveNotification", true); }
            set { Settings.SetSetting("PromptMoveNotification", value); }
        }
    }
}
