using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using System;
using System.Xml;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Session settings for a Quick Fields session that do not pertain to any configuration document, but to 
    /// environment settings that are applied across sessions.
    /// </summary>
    public class SessionGeneralSettings
    {
        private string outputLogPath;
        
        private ScriptLanguage? scriptingLanguage;
        
        /// <summary>
        /// Scripting and the unload prompt default to on, matching the defaults ReadXml uses when
        /// the attributes are absent.
        /// </summary>
        private bool enableScripting = true;

        private bool promptToDisableScripting = true;

        /// <summary>
        /// Only ReadXml sets this flag; it is neither exposed, cloned nor written back by WriteXml.
        /// </summary>
        private bool useLegacyTokenBehavior;

        /// <summary>
        /// Initializes new instance of <see cref="SessionGeneralSettings"/> class.
        /// </summary>
        public SessionGeneralSettings()
        {
            this.outputLogPath = DefaultOutputLogPath;
        }

        /// <summary>
        /// Initializes new instance of <see cref="SessionGeneralSettings"/> class.
        /// </summary>
        /// <param name="outputLogPath">The full path to the .txt file where log data will be sent.</param>
        /// <param name="scriptingLanguage">Defines the default scripting language that was selected for this configuration document. Or null if no language was selected.</param>
        /// <param name="enableScripting">Value that defines if scripting is enabled for this session.</param>
        /// <param name="promptToDisableScripting">Value that defines if Quick Fields should prompt user to unload scripting if scripting is not being used.</param>
        public SessionGeneralSettings(string outputLogPath, ScriptLanguage? scriptingLanguage, bool enableScripting, bool promptToDisableScripting)
        {
            this.outputLogPath = outputLogPath;
            this.scriptingLanguage = scriptingLanguage;
            this.enableScripting = enableScripting;
            this.promptToDisableScripting = promptToDisableScripting;
        }

        /// <summary>
        /// Gets the default output log path: ".../Obnevio/Quick Fields/Output Pane/{Session file}/{Date}.txt".
        /// </summary>
        public static string DefaultOutputLogPath
        {
            // The folder and file names are tokens, resolved later by the token parser, so this
            // string is a template rather than a literal path.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + string.Format("/Obnevio/Quick Fields/Output Pane/{0}/{1}.txt", TokenParser.CreateToken(Resources.Token_SessionFile), TokenParser.CreateToken(Resources.Token_Date)); }
        }

        /// <summary>
        /// Gets or sets the full path to the .txt file where log data will be sent.
        /// </summary>
        public string OutputLogPath
        {
            get { return outputLogPath; }
            set { outputLogPath = value; }
        }

        /// <summary>
        /// Gets or sets the default scripting language that was selected for this configuration document. Or null if no language was selected.
        /// </summary>
        public ScriptLanguage? ScriptingLanguage
        {
            get { return scriptingLanguage; }
            set { scriptingLanguage = value; }
        }

        /// <summary>
        /// Gets and sets if script execution is enabled or disabled.
        /// </summary>
        public bool EnableScripting
        {
            // The stored flag is combined with the Toolkit license feature, so this can return
            // false even right after being set to true.
            get { return enableScripting && QFLicenseManager.HasFeature("Toolkit"); }
            set { enableScripting = value; }
        }

        /// <summary>
        /// Gets and sets if prompt to disable scripting when scripting is not being used is enabled or disabled.
        /// </summary>
        public bool PromptToDisableScripting
        {
            get { return promptToDisableScripting; }
            set { promptToDisableScripting = value; }
        }

        /// <summary>
        /// Creates a copy of this object to prevent referencing.
        /// </summary>
        public SessionGeneralSettings Clone()
        {
            // Clone copies the license-filtered EnableScripting, so a clone made without the
            // Toolkit feature stores false permanently.
            return new SessionGeneralSettings(this.OutputLogPath, this.ScriptingLanguage, this.EnableScripting, PromptToDisableScripting);
        }

        /// <summary>
        /// Reads an Xml fragment and updates session configuration settings from Xml data.
        /// </summary>
        /// <param name="reader">Reader to process.</param>
        /// <param name="version">Version of file being processed.</param>
        /// <param name="provider">Services available to this method.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "GeneralSettings")
            {
                // GetAttribute returns null when the attribute is missing, leaving the path null
                // rather than the default.
                outputLogPath = reader.GetAttribute("outputLogPath");
                scriptingLanguage = Serialization.XmlUtility.GetAttributeAsEnum<ScriptLanguage?>(reader, "scriptingLanguage", null);

                enableScripting = Serialization.XmlUtility.GetAttributeAsBoolean(reader, "enableScripting", true);
                promptToDisableScripting = Serialization.XmlUtility.GetAttributeAsBoolean(reader, "promptToDisableScripting", true);
                // Files without the attribute inherit the application-wide legacy setting instead
                // of a fixed default.
                if (reader.GetAttribute("useLegacyTokenBehavior") == null)
                {
                    useLegacyTokenBehavior = QFSettings.Current.LegacyFieldTokenBehavior;
                }
                else
                {
                    useLegacyTokenBehavior = Serialization.XmlUtility.GetAttributeAsBoolean(reader, "useLegacyTokenBehavior", false);
                }

                // Advances past the element so the caller continues with the next node; elements
                // with other names are left unread.
                reader.Read();
            }
        }

        /// <summary>
        /// Writes to an Xml writer state relevant to this application level
        /// </summary>
        /// <param name="writer">Writer to write to.</param>
        /// <param name="provider">Services available to this method.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("GeneralSettings");
            writer.WriteAttributeString("outputLogPath", outputLogPath);
            // A missing language is written as an empty string, which ReadXml must treat as null.
            writer.WriteAttributeString("scriptingLanguage", ScriptingLanguage.HasValue ? ScriptingLanguage.Value.ToString() : string.Empty);

            Serialization.XmlUtility.WriteAttributeString(writer, "enableScripting", enableScripting);
            Serialization.XmlUtility.WriteAttributeString(writer, "promptToDisableScripting", promptToDisableScripting);
            writer.WriteEndElement();
        }
    }
}
