using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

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
        private string commonOptionsFile;
        private bool commonOptionsLoaded;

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
            get
            {
                // Read from CommonOptionsFile on first use after the file is set.
                if (!commonOptionsLoaded)
                {
                    commonOptionsLoaded = true;
                    if (!string.IsNullOrEmpty(commonOptionsFile) && File.Exists(commonOptionsFile))
                    {
                        using (XmlReader reader = XmlReader.Create(commonOptionsFile))
                        {
                            commonOptions.Load(reader, null, null);
                        }
                    }
                }
                return commonOptions;
            }
        }

        /// <summary>
        /// The file the common options are read from and saved to.
        /// </summary>
        public string CommonOptionsFile
        {
            get { return commonOptionsFile; }
            set
            {
                commonOptionsFile = value;
                commonOptionsLoaded = false;
            }
        }

        /// <summary>
        /// Writes the common options to CommonOptionsFile, when one is set.
        /// </summary>
        public void SaveCommonSettings()
        {
            if (string.IsNullOrEmpty(commonOptionsFile))
            {
                return;
            }
            string folder = Path.GetDirectoryName(commonOptionsFile);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (XmlWriter writer = XmlWriter.Create(commonOptionsFile, new XmlWriterSettings { Indent = true }))
            {
                CommonOptions.Save(writer, null);
            }
        }

        public void LoadApplicationSettings(XmlReader reader, Version version, IServiceProvider provider)
        {
            applicationOptions.Load(reader, version, provider);
        }

        public void SaveApplicationSettings(XmlWriter writer, IServiceProvider provider)
        {
            applicationOptions.Save(writer, provider);
        }

        public void LoadContentSettings(XmlReader reader, Version version, IServiceProvider provider)
        {
            content.Load(reader, version, provider);
        }

        public void SaveContentSettings(XmlWriter writer, IServiceProvider provider)
        {
            content.Save(writer, provider);
        }

        /// <summary>
        /// The settings of one content by name (see GetContentSettings).
        /// </summary>
        public Settings this[string name]
        {
            get { return GetContentSettings(name); }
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
