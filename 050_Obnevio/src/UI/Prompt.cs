using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.Serialization;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents an abstract class that provides base functionality for implenting custom Prompt classes.
    /// </summary>
    public abstract class Prompt : Display<object>, IDisposable
    {
        private string key;
        private bool isShown;
        private string type;
        private string description = string.Empty;

        /// <summary>
        /// Initializes a new instance of the Prompt class.
        /// </summary>
        /// <param name="value">The default value to use if the prompt is not shown.</param>
        /// <param name="isShown">Indicates whether the prompt will be diplayed to the user.</param>
        /// <param name="key">The Key to associate with the Prompt.</param>
        /// <param name="name">The name of the prompt.</param>
        public Prompt(string key, string name, object value, bool isShown)
            : this(key, name, value, value.GetType(), isShown)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Prompt class.
        /// </summary>
        /// <param name="defaultValue">The default value to use if the prompt is not shown.</param>
        /// <param name="objectType">The type of the prompt's value.</param>
        /// <param name="isShown">Indicates whether the prompt will be diplayed to the user.</param>
        /// <param name="key">The Key to associate with the Prompt.</param>
        /// <param name="name">The name of the prompt.</param>
        public Prompt(string key, string name, object defaultValue, Type objectType, bool isShown)
            : base(defaultValue, name)
        {
            this.key = key;
            this.isShown = isShown;
            // The type is stored by name so the saved XML can rebuild the value type on reload.
            this.type = objectType.AssemblyQualifiedName;
        }

        /// <summary>
        /// Gets the Key of the Prompt
        /// </summary>
        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// Gets or sets whether the Prompt is shown.
        /// </summary>
        public bool IsShown
        {
            // Silent mode hides the prompt without changing the stored flag, so the saved setting
            // keeps the user's choice.
            get { return isShown && !IsSilent; }
            set { isShown = value; }
        }

        /// <summary>
        /// Gets whether the prompt should show any prompts regardless of the IsShown status.
        /// </summary>
        public virtual bool IsSilent
        {
            get
            {
                return RtlMessageBox.IsSilentMode;
            }
        }

        /// <summary>
        /// Gets the assembly-qualified name of the prompt's value type.
        /// </summary>
        protected string Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Gets or Loads any initial value.  Call this before ShowPrompt
        /// </summary>
        public void Initialize()
        {
            LoadSettings(null);
        }

        /// <summary>
        /// Gets or Loads any initial value.  Call this before ShowPrompt
        /// </summary>
        public void Initialize(IServiceProvider provider)
        {
            LoadSettings(provider);
        }

        /// <summary>
        /// Release any resources in use.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Saves the prompt settings.
        /// </summary>
        public void Dispose()
        {
            // Dispose saves settings rather than freeing anything; Close and Dispose both write
            // the current state back.
            SaveSettings(null);
        }

        /// <summary>
        /// Lets the user input a value.
        /// </summary>
        /// <param name="parentWindow">The parent for displaying any user interface elements</param>
        /// <param name="message">The message string to display.</param>
        /// <param name="caption">The caption string to display.</param>
        /// <returns>The result of the prompt.</returns>
        public PromptResult Show(IWin32Window parentWindow, string message, string caption)
        {
            // Saved settings are reloaded on every Show, so a key with a stored entry overrides
            // state set in code, including IsShown.
            Initialize();
            return ShowPrompt(parentWindow, message, caption);
        }

        /// <summary>
        /// Saves the Prompt settings.
        /// </summary>
        /// <param name="writer"><see cref="XmlWriter"/> to write to.</param>
        /// <param name="provider"><see cref="IServiceProvider"/> associated with the serialization.</param>
        public void Save(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Prompt");
            writer.WriteAttributeString("key", key);
            writer.WriteAttributeString("name", DisplayValue);
            // Lower-case so it round-trips through bool.TryParse on read.
            writer.WriteAttributeString("isShown", isShown.ToString().ToLowerInvariant());
            writer.WriteAttributeString("valueType", type);

            ObjectSerializer.Instance.Serialize(Obnevio.TypeGetter.GetType(type), this.Value, writer, "value");
            OnSaveXml(writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads in Prompt settings.
        /// </summary>
        /// <param name="reader"><see cref="XmlReader"/> to read from.</param>
        /// <param name="version"><see cref="Version"/> of the Prompt.</param>
        /// <param name="provider"><see cref="IServiceProvider"/> associated with the serialization.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "Prompt")
            {
                // Reading replaces the key as well, so a stored entry can rename the prompt.
                key = reader.GetAttribute("key");
                DisplayValue = reader.GetAttribute("name");
                // A missing or malformed attribute leaves isShown false, which hides the prompt.
                bool.TryParse(reader.GetAttribute("isShown"), out isShown);
                type = reader.GetAttribute("valueType");
                // Moves from the Prompt start element to the value element expected by the
                // deserializer. The reads assume the layout that Save writes.
                reader.Read();
                Value = ObjectSerializer.Instance.Deserialize(TypeGetter.GetType(type), reader, "value");
                OnReadXml(reader, version, provider);
                reader.Read();
            }
        }

        /// <summary>
        /// Writes additional information to the xml writer after the default values have been written.  Derived classes
        /// should override this method to write Xml values if there are not defaults.
        /// </summary>
        /// <param name="writer">The writer to use for output.</param>
        /// <param name="provider">The provider to use for service lookups.</param>
        protected virtual void OnSaveXml(XmlWriter writer, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Reads additional information from the xml reader after the default values have been read.  Derived classes
        /// should override this method to read Xml values if there are not defaults.
        /// <param name="reader">The reader to use for input.</param>
        /// <param name="version">The version of the xml. Use this param to resolve different versions in xml schemas.</param>
        /// <param name="provider">The provider to use for service lookups.</param>
        /// </summary>
        protected virtual void OnReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Releases the unmanaged resources used this instance.
        /// </summary>
        /// <param name="disposing">Determines whether the managed resources should be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// When overridden in a derived class, this method gets the result of the prompt.
        /// </summary>
        /// <param name="parentWindow">The parent for displaying any user interface elements</param>
        /// <param name="message">The message string to display.</param>
        /// <param name="caption">The caption string to display.</param>
        /// <returns>A <see cref="PromptResult"/>.</returns>
        protected abstract PromptResult ShowPrompt(IWin32Window parentWindow, string message, string caption);

        private void LoadSettings(IServiceProvider provider)
        {
            object setting;
            if (BaseProject.Settings.Prompts.TryGetValue(key, out setting))
            {
                string settingString = setting as string;
                if (settingString != null)
                {
                    using (StringReader reader = new StringReader(settingString))
                    {
                        using (XmlTextReader xmlReader = new XmlTextReader(reader))
                        {
                            // DTDs and external resolution are disabled for settings text read
                            // from storage.
                            xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                            xmlReader.XmlResolver = null;
                            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
                            xmlReader.ReadToDescendant("Prompt");
                            // The Version attribute is optional; Save does not write one, so it is
                            // usually null.
                            string version = xmlReader.GetAttribute("Version");
                            Version readinVersion = null;
                            if (!string.IsNullOrEmpty(version))
                            {
                                readinVersion = new Version(version);
                            }
                            ReadXml(xmlReader, readinVersion, provider);
                        }
                    }
                }
            }
        }

        private void SaveSettings(IServiceProvider provider)
        {
            using (StringWriter writer = new StringWriter())
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    this.Save(xmlWriter, provider);
                }
                // Stored under the current key; after ReadXml this is the key read from the XML.
                BaseProject.Settings.Prompts.SetSetting(key, writer.ToString());
            }
        }
    }
}
