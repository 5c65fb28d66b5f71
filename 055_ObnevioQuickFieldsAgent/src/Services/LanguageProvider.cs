/*
 * Builds the list of languages the agent offers by looking for satellite resource assemblies under
 * the entry assembly's folder. Refresh collects culture codes and display names in a dictionary
 * seeded with en-us, then turns them into LanguageItem objects. Items calls Refresh on first
 * access, and the static GetItems repeats this on a new provider each call. LanguageItem holds
 * just the code and name for data contract serialization, and keeps unknown members in
 * ExtensionData.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.Serialization;
using Obnevio.QuickFields.Agent.Runtime;
using System.Globalization;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// Language item (code + display name)
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class LanguageItem : IExtensibleDataObject
    {
        /// <summary>
        /// Language Display name
        /// </summary>
        [DataMember()]
        string languageDisplayName;

        /// <summary>
        /// Languae code
        /// </summary>
        [DataMember()]
        string languageCode;

        /// <summary>
        /// Extensible Data
        /// </summary>
        [NonSerialized]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private ExtensionDataObject theData;
        /// <summary>
        /// Extension Data
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return theData;
            }
            set
            {
                theData = value;
            }
        }

        /// <summary>
        /// LanguageItem constructor
        /// </summary>
        /// <param name="languageDisplayName"></param>
        /// <param name="languageCode"></param>
        public LanguageItem(string languageDisplayName, string languageCode)
        {
            // The display name comes first and the code second, so swapped arguments would compile
            // silently.
            this.languageCode = languageCode;
            this.languageDisplayName = languageDisplayName;
        }
    }
    /// <summary>
    /// Language provider
    /// </summary>
    public class LanguageProvider
    {
        /// <summary>
        /// Null means not loaded yet; Items uses this to decide whether to run Refresh.
        /// </summary>
        LanguageItem[] items;
        public LanguageProvider()
        {
        }

        /// <summary>
        /// Items (refreshed if not already)
        /// </summary>
        public LanguageItem[] Items
        {
            get
            {
                if (items == null)
                {
                    Refresh();
                }
                return items;
            }
        }

        /// <summary>
        /// Get items
        /// </summary>
        /// <returns></returns>
        public static LanguageItem[] GetItems()
        {
            // A new provider per call means every call rescans the disk, with no caching between
            // calls.
            LanguageProvider p = new LanguageProvider();
            return p.Items;
        }

        /// <summary>
        /// Refresh data
        /// </summary>
        public void Refresh()
        {
            Dictionary<string, string> languages = new Dictionary<string, string>();
            // Seeded before the scan, so en-us is still returned when there is no entry assembly
            // or the scan fails.
            languages["en-us"] = "English (United States)";

            try
            {
                var currentAsm = Assembly.GetEntryAssembly();

                if (currentAsm != null)
                {
                    // For an entry assembly named Agent, this searches for Agent.resources.dll.
                    string resourcesDllName = string.Format("{0}.resources.dll", currentAsm.GetName().Name);
                    var currentDir = Path.GetDirectoryName(currentAsm.Location);
                    var basePath = AppDomain.CurrentDomain.BaseDirectory;

                    DirectoryInfo di = new DirectoryInfo(currentDir);

                    var files = di.GetFiles(resourcesDllName, SearchOption.AllDirectories);
                    foreach (var file in files)
                    {
                        // Copies directly in the application folder are skipped, so only culture
                        // subfolders count.
                        if (!string.Equals(file.Directory.FullName, di.FullName))
                        {
                            var dirPath = file.DirectoryName;
                            // The folder name is used as the culture code, for example "de-DE"
                            // from a path ending in de-DE.
                            var dir = Path.GetFileName(dirPath);

                            try
                            {
                                // The CultureInfo constructor throws for a name it does not know,
                                // and the empty catch then drops just that folder.
                                var cultureInfo = new CultureInfo(dir);
                                var displayName = cultureInfo.NativeName;

                                var nameFile = Path.Combine(dirPath, "Name.txt");
                                if (File.Exists(nameFile))
                                {
                                    // The text of Name.txt replaces the culture's native name as
                                    // the display name.
                                    displayName = File.ReadAllText(nameFile);
                                }

                                // This yields, for example, "Deutsch (Deutschland)(de-DE)". Keys
                                // compare case-sensitively, so a folder named en-US adds a second
                                // entry beside en-us.
                                languages[dir] = string.Format("{0}({1})", displayName, dir);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here keeps the entries gathered so far and only logs a warning.
                AgentLogger.WriteWarning(ex);
            }

            List<LanguageItem> tmpItems = new List<LanguageItem>();
            foreach (string key in languages.Keys)
            {
                tmpItems.Add(new LanguageItem(languages[key], key));
            }
            // The array is replaced as a whole, so callers holding the old array do not see the
            // change.
            items = tmpItems.ToArray();
        }
    }
}
