using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// A class for validating the integrity of an agent session file.
    /// </summary>
    public class AgentSessionValidator : IDisposable
    {
        /// <summary>
        /// Error codes
        /// </summary>
        public enum MessageCode
        {
            // prompts
            SELDEVEXRequireLogin,
            BadFile,
            BlankRequiredField,
            NoUnidentifiedDocsSettings,
            UnidentifiedDocsRequiresLogin,
            ScannerEngine,
            SELDEVEXConfirmDelete,
            DocClassRequiresLogin,
            DocClassUsesWindowsAuth,
            SELDEVEXUsesWindowsAuth,
            SessionHasScripts,
            Unknown
        }

        /// <summary>
        /// Created in the constructor with an open Messages element. Dispose closes that element
        /// and the writer, and closing an XmlTextWriter also closes the stream passed in.
        /// </summary>
        private XmlWriter writer;
        private QFSession session;

        /// <summary>
        /// Ctor 
        /// </summary>
        /// <param name="stream">The stream used to output messages</param>
        public AgentSessionValidator(System.IO.Stream stream)
        {
            // The Messages root stays open until Dispose, so the output is not complete XML before
            // the validator is disposed.
            writer = new XmlTextWriter(stream, Encoding.UTF8);
            ((XmlTextWriter)writer).Formatting = Formatting.Indented;
            writer.WriteStartElement("Messages");
        }

        /// <summary>
        /// Opens the session to be validated.
        /// </summary>
        /// <param name="path">The absolute path of the session file.</param>
        /// <returns>If the session was successfully openned, return true; otherwise, return false.</returns>
        public bool OpenSessionForValidation(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                WriteMessage(Resources.NoSessionFile, MessageCode.BadFile);
                return false;
            }

            try
            {
                // The cast throws for session types other than QFSession, which is reported as
                // BadFile. On any failure the session field stays unset, so Validate may only be
                // called after this returned true.
                ISession session = BPManager.Instance.OpenNewSession(path);
                this.session = (QFSession)session;
                return true;
            }
            catch (Exception error)
            {
                WriteMessage(error.Message, MessageCode.BadFile);
                return false;
            }
        }

        /// <summary>
        /// Validates the session.
        /// </summary>
        /// <returns>If the session is validated, return true; otherwise, return false.</returns>
        public bool Validate()
        {
            // Only blocking problems (login required, blank required fields) make the result
            // false; the other messages are warnings. The capture engine is recognised by the text
            // of its type name, so any type whose name contains that text matches.
            bool validated = true;

            // Scripts produce a warning only.
            if (session.ScriptXmlIsProcessed)
            {
                WriteMessage(Resources.SessionHasScripts, MessageCode.SessionHasScripts);
            }

            // Check if the scanner engine is used
            if (session.EngineManager.CurrentEngine is ScannerProxy)
            {
                WriteMessage(Resources.ValidationScannerEngine, MessageCode.ScannerEngine);
            }
            // Check the Capture Engine is used
            else if (session.EngineManager.CurrentEngine.GetType().ToString().Contains("CaptureEngineProxy"))
            {
                // Check for SaveLogin in CE is checked
                if (GetAmbiguousBooleanProperty("SAVELOGIN") == 0)
                {
                    // A zero value means no saved login, so unattended runs can't log in.
                    WriteMessage(Resources.SELDEVEXRequireLogin, MessageCode.SELDEVEXRequireLogin);

                    validated = false;
                }
                else
                {
                    // Check if there is a saved repository and username
                    string DBUsername;
                    // The returned success flag is ignored; an empty or unset username is reported
                    // as Windows authentication, as a warning.
                    session.EngineManager.CurrentEngine.TryGetEngineProperty<string>("USERNAME", out DBUsername);
                    if (String.IsNullOrEmpty(DBUsername))
                    {
                        WriteMessage(Resources.SELDEVEXUsesWindowsAuth, MessageCode.SELDEVEXUsesWindowsAuth);
                    }
                }

                // Check for ConfirmDelete in CE is unchecked
                if (GetAmbiguousBooleanProperty("CONFIRMDOCUMENT") != 0)
                {
                    // Non-zero means delete confirmation is on; this is a warning only.
                    WriteMessage(Resources.SELDEVEXConfirmDelete, MessageCode.SELDEVEXConfirmDelete);
                }
            }

            // Check the Obnevio Connection of each the document class
            foreach (DocumentClass documentClass in session.ClassManager)
            {
                if (documentClass is QF8DocumentClass)
                {
                    ConnectionProfile connectionProfile =
                        ((QF8DocumentClass)documentClass).ConnectionProfile;

                    // Check if "RequireLogin" checked, meaning not saving password
                    if (connectionProfile.RequireLogin)
                    {
                        WriteMessage(String.Format(Resources.DocClassRequiresLogin, documentClass.Name),
                            MessageCode.DocClassRequiresLogin);

                        validated = false;
                    }
                    // Check if there is a saved repository and it's "Default authentication method" is checked, meaning using Windows login
                    else if (connectionProfile.User == String.Empty)
                    {
                        // Compared with String.Empty exactly, so a null User produces no warning
                        // here.
                        WriteMessage(String.Format(Resources.DocClassUsesWindowsAuth, documentClass.Name),
                            MessageCode.DocClassUsesWindowsAuth);
                    }
                }

                // Only QF8DocumentClass carries fields; other classes skip the required-field
                // check.
                BPFields fields = (documentClass is QF8DocumentClass) ? ((QF8DocumentClass)documentClass).Fields : null;

                // Check required field.  This check ignores templates because there is no hard
                // required flags in stored class or template.
                if (fields != null)
                foreach (FieldProperties fieldProperties in fields.Fields)
                {
                    // A field counts as required if it is flagged itself or its invariant name is
                    // in the template's required set. Its presence is then looked up by Name, not
                    // by invariant name.
                    if ((fieldProperties.IsRequired || ((fields.Template != null) && 
                        fields.Template.TemplateRequiredFields.Contains(fieldProperties.InvariantName))))
                    {
                        if (!(fields.FieldValueStore.ContainsField(fieldProperties.Name)))
                        {
                            WriteMessage(String.Format(Resources.BlankRequiredField, fieldProperties.Name), 
                                MessageCode.BlankRequiredField);

                            validated = false;
                        }
                    }
                }

                // check for unidentified documents settings and repository login
                if (!session.UnidentifiedDocumentsSettings.IsConfigured)
                {
                    // These checks sit inside the class loop, so the messages repeat once per
                    // document class and never appear for a session with no classes.
                    WriteMessage(Resources.NoUnidentifiedDocsSettings, MessageCode.NoUnidentifiedDocsSettings);
                }
                else if (session.UnidentifiedDocumentsSettings.ConnectionProfile.RequireLogin)
                {
                    WriteMessage(Resources.UnidentifiedDocsRequiresLogin, MessageCode.UnidentifiedDocsRequiresLogin);
                }
            } // End of each document class

            return validated;
        }

        /// <summary>
        /// Disposes the managed and unmanaged resources used by the AgentSessionValidator.
        /// </summary>
        public void Dispose()
        {
            // Calling this twice is harmless, because the writer is nulled after the first close.
            Dispose(true);
        }

        /// <summary>
        /// Writes the message to the session validation messages file.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <param name="messageCode">The message code.</param>
        protected virtual void WriteMessage(string messageText, MessageCode messageCode)
        {
            // After Dispose the writer is null and messages are silently dropped.
            if (writer != null)
            {
                writer.WriteStartElement("Message");
                writer.WriteElementString("Code", messageCode.ToString());
                writer.WriteElementString("Message", messageText);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Disposes the managed and unmanaged resources used by the AgentSessionValidator. This is a
        /// virtual method so that derived classes can add code for when they need to dispose resources.
        /// </summary>
        /// <param name="disposing">true when Dispose() is called, false if called from a destructor 
        /// (not currently used).</param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (writer != null)
            {
                writer.WriteEndElement();
                writer.Close();
                writer = null;
            }
        }

        /// <summary>
        /// Gets boolean property as integer whether it was declared as int or bool
        /// </summary>
        /// <param name="propertyName">The engine property name</param>
        /// <returns>0 or 1</returns>
        private int GetAmbiguousBooleanProperty(string propertyName)
        {
            int ret;
            
            try
            {
                // Reading a bool-typed property as int throws InvalidCastException, so it is
                // retried as bool and mapped to 1 or 0. Int properties are returned as stored, and
                // callers only compare the result with 0.
                session.EngineManager.CurrentEngine.TryGetEngineProperty<int>(propertyName, out ret);
            }
            catch (InvalidCastException)
            {
                bool boolValue = false;
                session.EngineManager.CurrentEngine.TryGetEngineProperty<bool>(propertyName, out boolValue);
                ret = boolValue ? 1 : 0;
            }

            return ret;
        }
    }
}
