using System;
using System.Collections.Generic;

namespace Obnevio.Project
{
    /// <summary>
    /// The settings of the application by kind: the options, the answers to prompts, the
    /// custom hot keys and the settings of each content; tells of each change.
    /// </summary>
    public class SettingsManager
    {
        private readonly Settings applicationOptions = new Settings("ApplicationOptions", true, false);
        private readonly Settings prompts = new Settings("Prompts", true, false);
        private readonly Settings customHotKeys = new Settings("CustomHotKeys", true, false);
        private readonly Settings commonOptions = new Settings("CommonOptions", true, false);
        private readonly Settings content = new Settings("Content", false, false);
        private readonly Dictionary<string, Settings> contentSettings = new Dictionary<string, Settings>();

        /// <summary>
        /// Raised by the changed settings collection with the key that changed.
        /// </summary>
        public event EventHandler<StringArgs> SettingChanged;

        public Settings ApplicationOptions
        {
            get { return applicationOptions; }
        }

        public Settings Prompts
        {
            get { return prompts; }
        }

        public Settings CustomHotKeys
        {
            get { return customHotKeys; }
        }

        /// <summary>
        /// The options shared by the applications of the suite.
        /// </summary>
        public Settings CommonOptions
        {
            get { return commonOptions; }
        }

        /// <summary>
        /// The settings of the open content (the document or session being worked on).
        /// </summary>
        public Settings Content
        {
            get { return content; }
        }

        /// <summary>
        /// The settings of one content (a feature or window), created on first use.
        /// </summary>
        public Settings GetContentSettings(string name)
        {
            Settings settings;
            if (!contentSettings.TryGetValue(name, out settings))
            {
                settings = new Settings(name);
                contentSettings.Add(name, settings);
            }
            return settings;
        }

        public void NotifySettingChanged(Settings settings, string key)
        {
            EventHandler<StringArgs> handler = SettingChanged;
            if (handler != null)
            {
                handler(settings, new StringArgs(key));
            }
        }
    }
}
