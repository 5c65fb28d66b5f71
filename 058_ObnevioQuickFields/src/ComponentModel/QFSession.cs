/*
 * Loads, saves and publishes a scan session's configuration as XML, and tracks whether the session
 * has unsaved changes. OnReadSessionXmlProperties reads the name, ids and security settings as
 * plain XML, resolves the display mode from create params and global settings, and may ask for a
 * password. It then reads the remaining settings either as plain XML or by decrypting a
 * SessionData block. OnWriteSessionXmlProperties writes the same sections in the same order, so
 * the read and write methods must change together. Settings objects are created lazily through
 * virtual factory methods, and modification flags pass from items to their document class and on
 * to the project's dirty state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using System.Text;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Encryption;
using Obnevio.Project;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Scripting;
using Obnevio.Serialization;
using Obnevio.Stream;
using Obnevio.UI.EditPanel;
using Obnevio.Project.Script.Runtime;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
	/// Represents a Obnevio QuickFields scan session.
	/// </summary>
    [SRBitmap("QFSessionIcon")]
    [SRInstruction("InstructionSession", "Action.AddDocumentClass")]
    [Designer(typeof(Design.QFSessionDesigner), typeof(BPItemDesigner))]
    [EditPanelHeader]
    [WizardIgnore(true)]
    [HelpTopic(Keyword = "Sessions")]
    public class QFSession : Session, ISupportCreateParams
	{
        /// <summary>
        /// Written as the Version attribute of the encrypted SessionData element. On read, a
        /// smaller value, or a missing attribute (which defaults to 1), takes the TripleDES path. A
        /// value of 3 or more takes the AES provider path.
        /// </summary>
        const int CurrentEncryptionVersion = 3;
		/// <summary>
		/// Starts empty rather than null, so a loaded AutoSavePath element is applied only when no
		/// path has been assigned before reading.
		/// </summary>
		string autoSavePath = string.Empty;

        /// <summary>
        /// Backing cache for LocalPath. It stays empty until LocalPath is first read and then keeps
        /// that folder for the life of this instance.
        /// </summary>
        string tempPath = string.Empty;

        public QFSession() : base() { }
        public QFSession(Guid sessionId) : base(sessionId) { }

        [Sortable(1)]
        [SRDisplayName("SessionName_Name")]
        [EditPanelDisplayOptions(Border = 0, TitleBorderOnly = false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Raises OnPropertyChanged with the previous name only when the value really
                // differs, so assigning the same name twice fires nothing.
                if (base.Name != value)
                {
                    string oldValue = base.Name;
                    base.Name = value;

                    OnPropertyChanged("Name", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Zero means the session has no server-side counterpart. A value above zero makes
        /// MarkModified skip flagging the session and gives LocalPath its folder prefix. It is
        /// saved only during remote publishing, and reading resets it to 0 unless a RemoteId
        /// element is present.
        /// </summary>
        [Browsable(false)]
        [DesignerVisible(false)]
        public int RemoteId { get; set; }

        /// <summary>
        /// Get a filesystem path to a location on disk that will be used to hold files while this session gets processed
        /// </summary>
        [Browsable(false)]
        [DesignerVisible(false)]
        public string LocalPath
        {
            get
            {
                // The prefix is chosen once. A session with RemoteId 42 gets a folder built from
                // "42", while a session with RemoteId 0 gets one from a fresh GUID. Changing
                // RemoteId later does not move the cached path.
                if (String.IsNullOrEmpty(tempPath))
                {
                    string prefix = RemoteId > 0 ? RemoteId.ToString() : Guid.NewGuid().ToString();
                    tempPath = QFUtilManager.CreateTempSessionPath(prefix);
                }
                return tempPath;
            }
        }

		/// <summary>
		/// This is set by the extended session when propogating remote sessions that are out of date.
		/// </summary>
		[Browsable(false)]
        [DesignerVisible(false)]
        public bool AlwaysDisabled { get; set; }

        /// <summary>
        /// Set only from the ViewOnly attribute in OnReadSessionXmlAttributes. The private setter
        /// keeps other code from changing it.
        /// </summary>
        [Browsable(false)]
        [DesignerVisible(false)]
        public bool ViewOnly { get; private set; }

		/// <summary>
		/// Flag if the session is named using the default name, i.e. "Session 5".  Used when
		/// automatically naming session while in the designer.
		/// </summary>
		[Browsable(false)]
		public bool UsingDefaultName
		{
			get { return usingDefaultName; }
			set { usingDefaultName = value; }
		}

		bool usingDefaultName;

		/// <summary>
		/// Resolved while reading, first by UpdateDisplayMode and then by the result of a login
		/// prompt. It feeds the options passed to the prompt.
		/// </summary>
		SessionDisplayMode displayMode;

        [Browsable(false)]
        public SessionDisplayMode DisplayMode
        {
            get { return displayMode; }
            internal set { displayMode = value; }
        }

        [Sortable(10)]
        [EditControl(typeof(EditMultilineTextBoxControl), false)]
        [EditPanelDisplayOptions(Border = 0, TitleBorderOnly = false)]
        [SRDisplayName("SessionDesc_Name")]
        public override string Description
        {
            get
            {
                return base.Description;
            }
            set
            {
                if (base.Description != value)
                {
                    string oldValue = base.Description;
                    base.Description = value;

                    OnPropertyChanged("Description", oldValue, value);
                }
            }
        }

        [Browsable(false)]
        public override bool SendImmediately
        {
            get
            {
                // Only Immediate reads as true. Assigning false always stores Manual, so any other
                // non-immediate SendDocuments value is overwritten once the property is set.
                return ScheduleSettings.SendDocuments != QFSettings.SendDocumentsSetting.Immediate ?
                    false : true;
            }
            set
            {
                ScheduleSettings.SendDocuments = value
                    ? QFSettings.SendDocumentsSetting.Immediate
                    : QFSettings.SendDocumentsSetting.Manual;
            }
        }

        [Browsable(false)]
        [DesignerVisible(false)]
        public override bool IsAdministrationSecured 
        {
            // A session with no security settings object reports no admin password. The
            // session-password property below behaves the same way.
            get { return SecuritySettings != null ?  SecuritySettings.UseAdminPassword : false; }
        }

        [Browsable(false)]
        [DesignerVisible(false)]
        public override bool IsSessionSecured 
        {
            get { return SecuritySettings != null ? SecuritySettings.UseSessionPassword : false; }
        }

        /// <summary>
        /// Read from the Migrated attribute of the session element and false when that attribute is
        /// absent; nothing else in this class sets it.
        /// </summary>
        bool isMigrated = false;
        [Browsable(false)]
        internal bool IsSessionMigrated { get { return isMigrated; } }

        bool isImported = false;
        [Browsable(false)]
        internal bool IsSessionImported { get { return isImported; } set { isImported = value; } }

        bool scriptXmlIsProcessed = false;
        /// <summary>
        /// Raw outer XML of the Scripting element, held between load and save. The ScriptXml setter
        /// sets the change flag only when the text differs. ReadScriptXml writes this field
        /// directly, so loading a file never raises the flag.
        /// </summary>
        string scriptXml;
        bool scriptXmlHasChanged = false;
        /// <summary>
        /// caching of Xml until a TwainSession or ScriptRuntime
        /// is available
        /// </summary>
        [Browsable(false)]
        internal string ScriptXml
        {
            get { return scriptXml; }
            set
            {
                if (scriptXml != value)
                {
                    // The flag stays true until other code clears it through ScriptXmlHasChanged;
                    // assigning the same text again does not set it.
                    scriptXmlHasChanged = true;
                    scriptXml = value;
                }
            }
        }

        [Browsable(false)]
        internal bool ScriptXmlHasChanged
        {
            get { return scriptXmlHasChanged; }
            set { scriptXmlHasChanged = value; }
        }

        [Browsable(false)]
        internal bool ScriptXmlIsProcessed
        {
            get { return scriptXmlIsProcessed; }
            set { scriptXmlIsProcessed = value; }
        }

        [Browsable(false)]
        [DesignerVisible(true)]
        public override PreProcessing PreProcessing { get { return base.PreProcessing; } }

        [Browsable(false)]
        public string AutoSavePath { get { return autoSavePath; } set { autoSavePath = value; } }

        [SRDisplayName("SessionProfiles_Name")]
        [EditPanelDisplayOptions(Border = 0, TitleBorderOnly = false)]
        [Browsable(false)]
        public SessionConnectionProfileCollection ProfileCollection
        {
            get
            {
                // Created on first access, including after null has been assigned, so this getter
                // never returns null.
                if (connectionCollection == null)
                    connectionCollection = new SessionConnectionProfileCollection();

                return connectionCollection;
            }
            set
            {
                // Compares references, so assigning a different collection instance with the same
                // contents still raises the change hook.
                if (connectionCollection != value)
                {
                    SessionConnectionProfileCollection oldValue = connectionCollection;
                    connectionCollection = value;

                    OnPropertyChanged("ProfileCollection", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Backing fields for the lazily created settings properties further down. Each stays null
        /// until first accessed or until a read fills it.
        /// </summary>
        SessionConnectionProfileCollection connectionCollection;
        SessionGeneralSettings generalSettings;
        SessionSecuritySettings security;
        SessionScheduleSettings schedule;
        SessionSlideShowSettings slideShow;
        SessionUnidentifiedDocumentsSettings unidentifiedDocuments;

        /// <summary>
        /// Zeroes every server id the session knows about: its own, the sample image's three ids,
        /// the sample electronic document's id and each script's id. The session can then be saved
        /// or published as a new item.
        /// </summary>
        public void ClearRemoteIds()
        {
            RemoteId = 0;

            if (PreProcessing != null && PreProcessing.SampleImage != null)
            {
                PreProcessing.SampleImage.RemoteId = 0;
                PreProcessing.SampleImage.TextRemoteId = 0;
                PreProcessing.SampleImage.LocRemoteId = 0;
            }

            QFPreProcessing qfpp = PreProcessing as QFPreProcessing;
            if (qfpp != null && qfpp.SampleEDoc != null)
            {
                qfpp.SampleEDoc.RemoteId = 0;
            }

            // Only the first script project is walked. Afterwards the scripts are re-serialized
            // into ScriptXml so the cached XML also carries the zeroed ids, and the setter raises
            // ScriptXmlHasChanged if that text differs. With no projects, the cached XML is left
            // as it was.
            IScriptProjectManager mgr = QFManager.Instance.ScriptManager.ProjectManager;
            if (System.Linq.Enumerable.Count(mgr.Projects) > 0)
            {
                //Currently there is only 1 script project per session
                foreach (Project.Script.IScriptDocument doc in mgr.GetProjectDocuments(mgr.Projects[0]))
                {
                    QFScript qfDoc = doc as QFScript;
                    if (qfDoc != null)
                    {
                        qfDoc.RemoteId = 0;
                    }
                }

                //Scripts cached in the session as XML need to be cleared 
                //as well.
                ScriptXml = QFManager.Instance.ScriptManager.SaveSessionScripts();
            }

        }

		/// <summary>
		/// Flags the nearest document class above the changed item, then flags the session itself
		/// unless the session has a RemoteId.
		/// </summary>
		public override void MarkModified(ISessionItem item)
		{

			if(item != null)
			{
				ISessionItem parent = null;
				// A document class marks itself; any other item starts the search at its parent.
				if(item is DocumentClass)
				{
					parent = item;
				}
				else
				{
					parent = item.Parent;
				}
				// Climbs the parent chain and stops at the first item whose type is DocumentClass,
				// so only that one class is flagged, not any further ancestors.
				while(parent != null)
				{
					if(parent.ItemType == SessionItemType.DocumentClass)
					{
						((QFDocumentClass)parent).IsModified = true;

                        // If the session has a remote id then
                        // dont set it as a modified session.
                        if (this.RemoteId > 0)
                            return;

                        break;
					}

					parent = parent.Parent;
				}
			}
			// Also reached for a null item and for items with no document class above them; in
			// those cases only the session is flagged.
			this.IsModified = true;
		}

        protected override void OnGetTokens(List<Token> sessionTokens)
        {
            // Adds two session-specific tokens to the list the base class supplies: a
            // computer-name token typed as a file name and an image-size token typed as a number.
            sessionTokens.Add(new Token(Resources.ComputerToken, TokenType.FileName, this));
            sessionTokens.Add(new Token(Resources.ImageFileSizeToken, TokenType.Number, this));
        }

        protected override void OnReadSessionXmlAttributes(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Check if this session was migrated from 7 to 8
            isMigrated = XmlUtility.GetAttributeAsBoolean(reader, "Migrated", false);
            // Boolean.Parse accepts "true" or "false" in any letter case and throws
            // FormatException for anything else. An absent or empty attribute leaves ViewOnly
            // unchanged.
            string tmp = reader.GetAttribute("ViewOnly");
            if(!String.IsNullOrEmpty(tmp))
            {
                this.ViewOnly = Boolean.Parse(tmp);
            }

            // Call the beginning to read the attribute of Session.
            base.OnReadSessionXmlAttributes(reader, version, provider);            
        }

        /// <summary>
        /// Prefers the service from the caller's provider and falls back to the global manager. It
        /// can still return null if neither supplies one.
        /// </summary>
        protected IPermissionService GetPermissionService(IServiceProvider provider)
        {
            IPermissionService permissionService = null;

            if (provider != null)
            {
                permissionService = (IPermissionService)provider.GetService(typeof(IPermissionService));
            }

            if (permissionService == null)
            {
                permissionService = BPManager.Instance.GetService<IPermissionService>();
            }
            return permissionService;
        }

        /// <summary>
        /// Source text for the TripleDES key in ReadEncryptedSessionXml. Only its leading
        /// characters are used, and changing it makes sessions stored with that path unreadable.
        /// </summary>
        static string key = "SESSION_KEY_PLACEHOLDER";

        /// <summary>
        /// Populate the project with a cached config file.
        /// </summary>
        public void LoadCacheFile(string filename)
        {
            // A null or empty file name does nothing, and IsModified is not touched.
            if (!String.IsNullOrEmpty(filename))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                settings.CheckCharacters = false;

                using (XmlReader reader = XmlReader.Create(filename, settings))
                {

                    // Positions the reader on the document's first node before handing it to the
                    // base reading method.
                    reader.Read();
                    // Passes version 0.0 and no service provider, so any password prompt reached
                    // during the read has to find its permission service through the global
                    // manager.
                    OnReadSessionXml(reader, new Version(), null);
                }
                // Cleared after the read so a freshly loaded cache does not show as unsaved, even
                // if setters along the way flagged it.
                IsModified = false;
            }
        }

        private void UpdateDisplayMode()
        {
            // A DisplayMode create param overrides the current mode. The cast throws
            // InvalidCastException if the stored object is not a SessionDisplayMode.
            if(createParams != null && createParams.ContainsKey("DisplayMode"))
            {
                displayMode = (SessionDisplayMode)createParams["DisplayMode"];
            }

            if (displayMode == SessionDisplayMode.None)
            {
                // With no explicit mode, the global OpenSessionsAsAdmin setting decides: false
                // gives Operator and true gives Administrator. As a result, displayMode is never
                // None after this step.
                displayMode = QFSettings.Current.OpenSessionsAsAdmin == false
                                ? SessionDisplayMode.Operator : SessionDisplayMode.Administrator;
            }

            if (displayMode == SessionDisplayMode.None)
            {
                // If administration password is not defined then force into admin mode
                if (!SecuritySettings.UseAdminPassword)
                {
                    displayMode = SessionDisplayMode.Administrator;
                }
                else
                {
                    displayMode = SessionDisplayMode.Operator;
                }
            }
        }

        /// <summary>
        /// Reads the settings sections in exactly the order the unencrypted branch of
        /// OnWriteSessionXmlProperties writes them. Each call consumes its own element, so
        /// reordering either side misaligns every later section.
        /// </summary>
        private void ReadPlainSessionXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            /*******************************************************************/
            /* Full read for administrator                                     */
            ScheduleSettings.ReadXml(reader, version, provider);
            SlideShowSettings.ReadXml(reader, version, provider);
            GeneralSettings.ReadXml(reader, version, provider);
            SessionSerializeHelper.ReadObject(EngineManager, reader, version, provider);
            // If no engine could be loaded, a silent run aborts with an exception. An interactive
            // run warns the user, installs a default engine and continues.
            if (EngineManager.CurrentEngine == null)
            {
                if (QFManager.IsSilent)
                {
                    throw new InvalidProgramException("The scan engine failed to load.");
                }
                else
                {
                    BPManager.ShowMessageBox(Resources.EngineNotInstalled);
                    QFManager.Instance.SessionFactory.CreateDefaultEngine(this);
                    BPManager.Instance.SessionProcessor.ChangeEngine(null);

                    // The failed read can leave the reader still on the EngineManager element.
                    // Skipping it makes PreProcessing the next element read.
                    if (reader.Name == "EngineManager")
                    {
                        reader.Skip();
                    }
                } 
            }

            SessionSerializeHelper.ReadObject(PreProcessing, reader, version, provider);
            SessionSerializeHelper.ReadObject(ClassManager, reader, version, provider);

            // Filled through the field rather than the UnidentifiedDocumentsSettings setter, so
            // reading does not mark the session modified.
            if (this.unidentifiedDocuments == null)
            {
                this.unidentifiedDocuments = new SessionUnidentifiedDocumentsSettings();
            }
            SessionSerializeHelper.ReadObject(this.unidentifiedDocuments, reader, version, provider);

            // Global per-session settings come next, followed by the optional Scripting element,
            // which must be last.
            QFSettings.Current.LoadSessionSettings(reader, version, provider);

            // Scripting Settings have changed for 8.0, so need to read it back
            ReadScriptXml(reader);
        }

        /// <summary>
        /// Decrypts the SessionData element and reads the same sections as ReadPlainSessionXml from
        /// the decrypted XML. The decryption routine is chosen by the element's Version attribute.
        /// </summary>
        private void ReadEncryptedSessionXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            /*******************************************************************/
            /* Partial read for operators                                      */
            int encryptionVersion = XmlUtility.GetAttributeAsInt32(reader, "Version", 1);
            // ReadString returns the element's text content, which is the whole encrypted payload
            // as one string.
            string encryptedSessionData = reader.ReadString();

            if (encryptionVersion < CurrentEncryptionVersion)
            {
                using (MemoryStream dataStream = new MemoryStream(System.Convert.FromBase64String(encryptedSessionData)))
                using (FIPSUtil.OverrideForDecryptions())
                using (TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider())
                {
                    // The smallest legal TripleDES key size is 128 bits. The key is therefore 16
                    // bytes, filled from the first 16 characters of key.
                    int keySize = tripleDes.LegalKeySizes[0].MinSize;
                    byte[] tripleDesKey = new byte[keySize / 8];
                    Encoding.UTF8.GetBytes(key, 0, keySize / 8, tripleDesKey, 0);
                    tripleDes.Key = tripleDesKey;

                    // Cipher mode and padding have to match how the payload was encrypted. A
                    // mismatch or wrong key usually surfaces as a CryptographicException from the
                    // padding check.
                    tripleDes.Mode = System.Security.Cryptography.CipherMode.ECB;
                    tripleDes.Padding = PaddingMode.PKCS7;

                    try
                    {
                        using (ICryptoTransform tripleDesDecryptor = tripleDes.CreateDecryptor())
                        using (CryptoStream cs = new CryptoStream(dataStream, tripleDesDecryptor, CryptoStreamMode.Read))
                        using (XmlTextReader sessionDataReader = new XmlTextReader(cs))
                        {
                            sessionDataReader.WhitespaceHandling = WhitespaceHandling.None;
                            // The first Read lands on the decrypted root element and the second
                            // moves to its first child, so the section readers start at the
                            // schedule settings.
                            sessionDataReader.Read(); //Read decrypted <SessionData>
                            sessionDataReader.Read();

                            // Same section order as ReadPlainSessionXml and the encrypted write.
                            ScheduleSettings.ReadXml(sessionDataReader, version, provider);
                            SlideShowSettings.ReadXml(sessionDataReader, version, provider);
                            GeneralSettings.ReadXml(sessionDataReader, version, provider);
                            SessionSerializeHelper.ReadObject(EngineManager, sessionDataReader, version, provider);
                            SessionSerializeHelper.ReadObject(PreProcessing, sessionDataReader, version, provider);
                            SessionSerializeHelper.ReadObject(ClassManager, sessionDataReader, version, provider);

                            if (this.unidentifiedDocuments == null)
                            {
                                this.unidentifiedDocuments = new SessionUnidentifiedDocumentsSettings();
                            }
                            SessionSerializeHelper.ReadObject(this.unidentifiedDocuments, sessionDataReader, version, provider);

                            QFSettings.Current.LoadSessionSettings(sessionDataReader, version, provider);
                            // Scripting Settings have changed for 8.0, so need to read it back

                            ReadScriptXml(sessionDataReader);

                            dataStream.Close();
                            cs.Close();
                        }
                    }
                    catch (System.Security.Cryptography.CryptographicException errGood)
                    {
                        // A bad key or corrupt payload is reported and the method returns
                        // normally. Sections not yet read keep their current values, and the
                        // surrounding load carries on.
                        BaseProject.ShowErrorMessage(errGood);
                    }
                }
            }
            else
            {

            // For version 3 and above, the whole stored string goes to the AES provider's Decrypt
            // call. The plain text it returns is parsed through a string-backed stream.
            using (System.IO.Stream dataStream = Obnevio.Stream.StreamHelper.GenerateStreamFromString(LfEncryptionProvider.Decrypt(encryptedSessionData, null, true, EncryptionAlgorithm.AES, false, true)))
            {
                try
                {
                    using (XmlTextReader sessionDataReader = new XmlTextReader(dataStream))
                    {
                        sessionDataReader.WhitespaceHandling = WhitespaceHandling.None;
                        sessionDataReader.Read(); //Read decrypted <SessionData>
                        sessionDataReader.Read();

                        ScheduleSettings.ReadXml(sessionDataReader, version, provider);
                        SlideShowSettings.ReadXml(sessionDataReader, version, provider);
                        GeneralSettings.ReadXml(sessionDataReader, version, provider);
                        SessionSerializeHelper.ReadObject(EngineManager, sessionDataReader, version, provider);
                        SessionSerializeHelper.ReadObject(PreProcessing, sessionDataReader, version, provider);
                        SessionSerializeHelper.ReadObject(ClassManager, sessionDataReader, version, provider);

                        if (this.unidentifiedDocuments == null)
                        {
                            this.unidentifiedDocuments = new SessionUnidentifiedDocumentsSettings();
                        }
                        SessionSerializeHelper.ReadObject(this.unidentifiedDocuments, sessionDataReader, version, provider);

                        QFSettings.Current.LoadSessionSettings(sessionDataReader, version, provider);
                        // Scripting Settings have changed for 8.0, so need to read it back

                        ReadScriptXml(sessionDataReader);

                        dataStream.Close();
                    }
                }
                catch (System.Exception e)
                {
                    // Any failure in this path, including malformed decrypted XML, is reported and
                    // swallowed the same way.
                    BaseProject.ShowErrorMessage(e);
                }
            }
			}
        }

        /// <summary>
        /// Reads the plain header in a fixed order: Name, optional RemoteId, Description, optional
        /// SessionId, optional AutoSavePath, then security settings. It then resolves the display
        /// mode, handles passwords and reads the remaining sections.
        /// </summary>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            //Import Name
            Name = reader.ReadElementContentAsString();

            // Reset first so a file without a RemoteId element yields 0 rather than a value left
            // from earlier.
            RemoteId = 0;
            if (reader.Name == "RemoteId")
            {
                RemoteId = reader.ReadElementContentAsInt();
            }


            //Import Desc
            Description = reader.ReadElementContentAsString();

            // Only read the guid from the file if we don't have one.
            if (reader.Name == "SessionId")
            {
                SessionId = XmlUtility.ReadElementContentAsGuid(reader, Guid.Empty);
            }            

            // A SessionId create param replaces whatever the file contained.
            if (createParams != null && createParams.ContainsKey("SessionId"))
            {
                SessionId = (Guid)createParams["SessionId"];               
            }

            if (reader.Name == "AutoSavePath")
            {
                string savedPath = reader.ReadElementContentAsString();
                // The stored path is used only when no AutoSavePath was assigned before loading;
                // the element is consumed either way.
                if (string.IsNullOrEmpty(AutoSavePath))
                {
                    AutoSavePath = savedPath;
                }
            }

            // The security settings are stored unencrypted, so the password flags are known before
            // deciding how to read the rest.
            SecuritySettings.ReadXml(reader, version, provider);

            UpdateDisplayMode();

            // A Source of "Server" means the settings arrive as plain XML. Any other value,
            // including the default "Computer", means the locally saved encrypted form.
            bool publish = string.Equals((string)GetCreateParam<string>("Source", "Computer"), "Server");
            // OpenAfterPublish skips the login prompt entirely, but the data is still read below.
            bool openAfterPublish = GetCreateParam<Boolean>("OpenAfterPublish", false);
            if (SecuritySettings.UseSessionPassword)
            {
                IPermissionService permissionService = GetPermissionService(provider);

                /********************************************************/
                if (!openAfterPublish)
                {
                    // Set available permissions
                    QFLoginOptions options = new QFLoginOptions();
                    options.DisplayMode = DisplayMode;
                    options.HasSessionPassword = true;

                    // The dialog returns the chosen mode, the password entered and whether it was
                    // cancelled. Each mode is then checked against the matching stored password.
                    QFLoginResult result = (QFLoginResult)permissionService.RequestLogin(BPManager.Instance.MainForm, options);
                    if (result.Canceled)
                    {
                        // A cancelled prompt aborts the load. In silent mode the exception carries
                        // the wrong-password message.
                        Exception err = null;
                        if (QFManager.IsSilent)
                        {
                            err = new OperationCanceledException(Resources.WrongPassword);
                        }
                        else
                        {
                            err = new OperationCanceledException();
                        }
                        // Callers read these Data entries. Result is DialogResult.Cancel for a
                        // cancelled prompt and 200 for a password mismatch.
                        err.Data["Wizard"] = true;
                        err.Data["Result"] = DialogResult.Cancel;
                        throw err;
                    }
                    else if (result.DisplayMode == SessionDisplayMode.Administrator)
                    {
                        // If this session does not have an administration password but has an 
                        // operator password and the user entered the operator password, then 
                        // turn admin mode off for the session and read it in
                        if (!SecuritySettings.UseAdminPassword && result.Password.Equals(SecuritySettings.SessionPassword))
                        {
                            // Do nothing as variables already set correctly
                        }
                        // If the user entered in the administration pasword then open in full admin mode
                        else if (SecuritySettings.UseAdminPassword && result.Password.Equals(SecuritySettings.AdminPassword))
                        {
                            // Do nothing as variables already set correctly
                        }
                        else
                        {
                            // Reached when an administrator login matches neither the session
                            // password (with no admin password set) nor the admin password (when
                            // one is set).
                            BPManager.ShowMessageBox(Errors.PasswordDoesNotMatch);
                            Exception err = null;
                            if (QFManager.IsSilent)
                            {
                                err = new OperationCanceledException(Resources.WrongPassword);
                            }
                            else
                            {
                                err = new OperationCanceledException();
                            }
                            err.Data["Wizard"] = true;
                            err.Data["Result"] = 200;
                            throw err;
                        }
                    }
                    else if (result.DisplayMode == SessionDisplayMode.Operator)
                    {
                        // If the password matches then turn off admin mode for this session 
                        // and read it in
                        if (result.Password.Equals(SecuritySettings.SessionPassword))
                        {
                            // Do nothing as variables already set correctly
                        }
                        else
                        {
                            // An operator login must match the session password exactly, since
                            // Equals is a case-sensitive comparison.
                            BPManager.ShowMessageBox(Errors.PasswordDoesNotMatch);
                            Exception err = null;
                            if (QFManager.IsSilent)
                            {
                                err = new OperationCanceledException(Resources.WrongPassword);
                            }
                            else
                            {
                                err = new OperationCanceledException();
                            }
                            err.Data["Wizard"] = true;
                            err.Data["Result"] = 200;
                            throw err;
                        }
                    }
                    else if (result.DisplayMode == SessionDisplayMode.None)
                    {
                        // With no mode chosen, either password is accepted. Afterwards a None
                        // result is stored as Operator, so entering even the admin password this
                        // way opens the session as an operator.
                        if (!result.Password.Equals(SecuritySettings.SessionPassword)
                            && !result.Password.Equals(SecuritySettings.AdminPassword))
                        {
                            BPManager.ShowMessageBox(Errors.PasswordDoesNotMatch);
                            Exception err = null;
                            if (QFManager.IsSilent)
                            {
                                err = new OperationCanceledException(Resources.WrongPassword);
                            }
                            else
                            {
                                err = new OperationCanceledException();
                            }
                            err.Data["Wizard"] = true;
                            err.Data["Result"] = 200;
                            throw err;
                        }
                    }

                    // After displaymode has been set to Admin or Operator then
                    // check the displaymode on the result
                    DisplayMode = result.DisplayMode == SessionDisplayMode.None ?
                        SessionDisplayMode.Operator : result.DisplayMode;
                }
                
                /* Depending on if the document is coming from the server or local computer
                 * The session information needs to be parsed differently
                 */
                // Load settings - Data is coming from the server
                if (publish)
                {
                    // Server-sourced data is plain XML even when a session password is set.
                    ReadPlainSessionXml(reader, version, provider);
                }
                // Decrypt the SessionData node - Data is coming from a local document
                else
                {
                    // Local files with a session password hold the settings only inside the
                    // encrypted SessionData element.
                    ReadEncryptedSessionXml(reader, version, provider);
                }
            }
            else
            {
                // Without a session password, a prompt appears only when an admin password exists,
                // the resolved mode is Administrator and a permission service is available.
                // Otherwise the settings are read directly.
                IPermissionService permissionService = GetPermissionService(provider);

                // Only an administration password is set: ask for it when opening in administrator mode
                if (SecuritySettings.UseAdminPassword && DisplayMode == SessionDisplayMode.Administrator && permissionService != null)
                {
                    QFLoginOptions options = new QFLoginOptions();
                    options.DisplayMode = SessionDisplayMode.Administrator;
                    options.HasSessionPassword = false;

                    QFLoginResult result = (QFLoginResult)permissionService.RequestLogin(BPManager.Instance.MainForm, options);
                    if (result.Canceled)
                    {
                        Exception err = null;
                        if (QFManager.IsSilent)
                        {
                            err = new OperationCanceledException(Resources.WrongPassword);
                        }
                        else
                        {
                            err = new OperationCanceledException();
                        }
                        err.Data["Wizard"] = true;
                        err.Data["Result"] = DialogResult.Cancel;
                        throw err;
                    }
                    else if (result.DisplayMode == SessionDisplayMode.Administrator && !result.Password.Equals(SecuritySettings.AdminPassword))
                    {
                        // Only an administrator answer is checked against the admin password; any
                        // other mode the dialog returns is accepted without a password check.
                        BPManager.ShowMessageBox(Errors.PasswordDoesNotMatch);
                        Exception err = null;
                        if (QFManager.IsSilent)
                        {
                            err = new OperationCanceledException(Resources.WrongPassword);
                        }
                        else
                        {
                            err = new OperationCanceledException();
                        }
                        err.Data["Wizard"] = true;
                        err.Data["Result"] = 200;
                        throw err;
                    }

                    // The mode returned by the login replaces the resolved one, so choosing
                    // operator in the dialog downgrades the session.
                    displayMode = result.DisplayMode;
                }

                // With no session password, the settings are always stored as plain XML.
                ReadPlainSessionXml(reader, version, provider);
            }
        }

        protected void ReadScriptXml(XmlReader reader)
        {
            if (reader.IsStartElement("Scripting"))
            {
                XmlTextReader textReader = reader as XmlTextReader;
                if (textReader != null)
                    textReader.WhitespaceHandling = WhitespaceHandling.All;
                scriptXml = reader.ReadOuterXml();
                if (textReader != null)
                    textReader.WhitespaceHandling = WhitespaceHandling.None;
            }
            else
            {
                // A session without a Scripting element drops any cached script XML. The field is
                // set directly, so the change flag is not raised.
                scriptXml = null;
            }
        }
        protected void WriteScriptXml(XmlWriter writer)
        {
            // Skipped when there is no cached text, matching ReadScriptXml's null for a missing
            // element. WriteRaw inserts the text unescaped, so it must already be well-formed XML.
            if (!string.IsNullOrEmpty(scriptXml))
            {
			    writer.WriteWhitespace(System.Environment.NewLine);
                writer.WriteRaw(scriptXml);
			    writer.WriteWhitespace(System.Environment.NewLine);
            }
        }


        internal void SetSessionId(Guid guid)
        {
            SessionId = guid;
        }

        /// <summary>
        /// The RemoteId element holds the real id only when the provider is a BPManager doing
        /// remote publishing; every other save writes 0. The elements are written in the order
        /// OnReadSessionXmlProperties reads them.
        /// </summary>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
		{
			//Name
			writer.WriteElementString("Name",Name);

            //RemoteId
            if (provider is BPManager && ((BPManager)provider).IsRemotePublishing)
            XmlUtility.WriteElementString(writer, "RemoteId", RemoteId);
            else
                XmlUtility.WriteElementString(writer, "RemoteId", 0);

			//Description
			writer.WriteElementString("Description",Description);

            //Id
            writer.WriteElementString("SessionId", SessionId.ToString());

            //AutoSavePath
            writer.WriteElementString("AutoSavePath", AutoSavePath);

            // Written outside any encryption so the reader can check the password flags before
            // deciding how to read the rest.
            SecuritySettings.WriteXml(writer, provider);

			if(SecuritySettings.UseSessionPassword)
            {
                byte[] cypher;
                byte[] iv;

                using (MemoryStream dataStream = new MemoryStream())
                using (AesCryptoServiceProvider aesCrypto = new AesCryptoServiceProvider())
                {
                    // Each new AES provider generates its own random IV, so two saves of the same
                    // session give different cipher text. The IV is stored with the data.
                    iv = aesCrypto.IV;
                    // The AES key is derived from a fixed passphrase on every save, so no key
                    // material is stored in the file.
                    cypher = AESSymmetricEncryption.GenerateEncryptionKey("SESSION_AES_KEY_PLACEHOLDER");
                    using (ICryptoTransform aesEncryptor = aesCrypto.CreateEncryptor(cypher, iv))
                    using (CryptoStream cs = new CryptoStream(dataStream, aesEncryptor, CryptoStreamMode.Write))
                    using (XmlTextWriter sessionBuffer = new XmlTextWriter(cs, null))
                    {
                        // Layers are XML writer, then encrypting CryptoStream, then memory buffer,
                        // so everything written to sessionBuffer ends up encrypted in dataStream.
                        sessionBuffer.Formatting = Formatting.Indented;
                        sessionBuffer.WriteStartElement("EncryptedSessionData");

                        ScheduleSettings.WriteXml(sessionBuffer, provider);
                        SlideShowSettings.WriteXml(sessionBuffer, provider);
                        GeneralSettings.WriteXml(sessionBuffer, provider);
                        SessionSerializeHelper.WriteObject(EngineManager, sessionBuffer, provider);
                        SessionSerializeHelper.WriteObject(PreProcessing, sessionBuffer, provider);
                        SessionSerializeHelper.WriteObject(ClassManager, sessionBuffer, provider);
                        SessionSerializeHelper.WriteObject(unidentifiedDocuments, sessionBuffer, provider);

                        QFSettings.Current.SaveSessionSettings(sessionBuffer, provider);

                        WriteScriptXml(sessionBuffer);

                        sessionBuffer.WriteEndElement();
                        sessionBuffer.Flush();
                        // FlushFinalBlock writes the last padded block. Without it, ToArray would
                        // miss the tail of the cipher text.
                        cs.FlushFinalBlock();
                        dataStream.Flush();

                        // Stored as "cipher-iv". The '-' is not in the standard Base64 alphabet,
                        // so it separates the two halves without ambiguity.
                        string dataString = System.Convert.ToBase64String(dataStream.ToArray())
                            + "-" + System.Convert.ToBase64String(iv);

                        writer.WriteStartElement("SessionData");
                        // Version 3 sends the reader to the AES path in ReadEncryptedSessionXml.
                        XmlUtility.WriteAttributeString(writer, "Version", CurrentEncryptionVersion);
                        writer.WriteString(dataString);
                        writer.WriteEndElement();

                        sessionBuffer.Close();
                        cs.Close();
                        dataStream.Close();
                    }
                }
			}
			else
			{
				// Same section order as the encrypted branch and ReadPlainSessionXml, written
				// directly into the session element.
				ScheduleSettings.WriteXml(writer, provider);
				SlideShowSettings.WriteXml(writer, provider);
				GeneralSettings.WriteXml(writer, provider);
                SessionSerializeHelper.WriteObject(EngineManager, writer, provider);
                SessionSerializeHelper.WriteObject(PreProcessing, writer, provider);
                SessionSerializeHelper.WriteObject(ClassManager, writer, provider);
                SessionSerializeHelper.WriteObject(unidentifiedDocuments, writer, provider);

                QFSettings.Current.SaveSessionSettings(writer, provider);

                WriteScriptXml(writer);

			}
		}


        /// <summary>
        /// Overridable file name for the default sample image: the resource text with ".tif"
        /// appended.
        /// </summary>
        protected virtual string DefaultSampleImageFile { get { return String.Format("{0}.tif", Resources.DefaultSampleImageFile); } }

        #region Publish

        /// <summary>
        /// Writes a compact Session element for publishing, containing preprocessing and document
        /// classes but no schedule, security or script settings.
        /// </summary>
        public override void Publish(XmlWriter writer, IServiceProvider provider)
        {
            //Create configuration file
            writer.WriteStartElement("Session");
            writer.WriteAttributeString("Version", "8.0.0.1");
            writer.WriteAttributeString("Name", Name);
            // bool.ToString writes "True" or "False".
            writer.WriteAttributeString("SendImmediately", SendImmediately.ToString());

            //Engine
            writer.WriteStartElement("Engine");
            // The Engine element is written empty; no engine settings are published.
            writer.WriteEndElement();


            //PreProcessing
            this.PreProcessing.Publish(writer, provider);

            //Document Classes
            ClassManager.Publish(writer, provider);

            // Closing Session only after preprocessing and the document classes have written makes
            // those sections its children.
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Like the other settings properties, this creates its object on first access through a
        /// virtual factory. Assigning null makes the next read create a fresh default.
        /// </summary>
        [Browsable(false)]
        public SessionGeneralSettings GeneralSettings
        {
            get
            {
                if (generalSettings == null)
                {
                    generalSettings = CreateDefaultGeneralOptions();
                }
                return generalSettings;
            }
            set
            {
                generalSettings = value;
            }
        }

        [Browsable(false)]
        public SessionSecuritySettings SecuritySettings
        {
            get
            {
                if (security == null)
                {
                    security = CreateDefaultSecurity();
                }
                return security;
            }
            set
            {
                security = value;
            }
        }

        [Browsable(false)]
        public SessionScheduleSettings ScheduleSettings
        {
            get
            {
                if (schedule == null)
                {
                    schedule = CreateDefaultSchedule();
                }
                return schedule;
            }
            set
            {
                schedule = value;
            }
        }

        [Browsable(false)]
        public SessionSlideShowSettings SlideShowSettings
        {
            get
            {
                if (slideShow == null)
                {
                    slideShow = CreateDefaultSlideShow();
                }
                return slideShow;
            }
            set
            {
                slideShow = value;
            }
        }

        [Browsable(false)]
        public SessionUnidentifiedDocumentsSettings UnidentifiedDocumentsSettings
        {
            get
            {
                if (unidentifiedDocuments == null)
                {
                    unidentifiedDocuments = this.CreateDefaultUnidentifiedDocuments();
                }
                return unidentifiedDocuments;
            }
            set
            {
                // Only this settings setter marks the session modified; the other settings setters
                // only replace the object.
                unidentifiedDocuments = value;
                this.IsModified = true;
            }
        }
        /// <summary>
        /// Factory hooks that let derived sessions supply their own settings types. They are called
        /// only when the matching field is null.
        /// </summary>
        protected virtual SessionGeneralSettings CreateDefaultGeneralOptions()
        {
            return new SessionGeneralSettings();
        }

        protected virtual SessionSecuritySettings CreateDefaultSecurity()
        {
            return new SessionSecuritySettings();
        }

        protected virtual SessionSlideShowSettings CreateDefaultSlideShow()
        {
            return new SessionSlideShowSettings();
        }

        protected virtual SessionScheduleSettings CreateDefaultSchedule()
        {
            return new SessionScheduleSettings();
        }

        protected virtual SessionUnidentifiedDocumentsSettings CreateDefaultUnidentifiedDocuments()
        {
            return new SessionUnidentifiedDocumentsSettings();
        }

        /// <summary>
        /// Mirrors the session's modified flag onto the project: setting it marks the project
        /// dirty, and clearing it clears the project's save requirement.
        /// </summary>
        protected override void OnModifiedChanged()
        {
            if (IsModified)
            {
                BaseProject.MarkDirty();
            }
            else
            {
                // Clearing the flag on a non-UI thread while the application is dirty is reported
                // by throwing and catching an exception solely to show it. The flag is cleared
                // anyway.
                if (BaseProject.ApplicationDirty && BPManager.Instance.MainForm != null && BPManager.Instance.MainForm.InvokeRequired)
                {
                    try
                    {
                        throw new ApplicationException("Save flag cleared on a background thread.");
                    }
                    catch (Exception err)
                    {
                        BaseProject.ShowErrorMessage(err);
                    }
                }
                BaseProject.ClearRequiresSave();
            }

            // The main window title is refreshed on every change of the flag, before the base
            // handler runs.
            QFManager.Instance.SessionProcessor.SetMainFormTitle();

            base.OnModifiedChanged();
        }

        /// <summary>
        /// Called by the Name, Description and ProfileCollection setters with the old and new
        /// values; it does nothing here, so derived classes can react.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
        }

        #region ISupportCreateParams Members

        void ISupportCreateParams.SetCreateParams(IDictionary<string, object> createParams)
        {
            // Copies the dictionary so later changes by the caller do not reach this session.
            // Passing null throws ArgumentNullException from the Dictionary constructor.
            this.createParams = new Dictionary<string, object>(createParams);
        }

        /// <summary>
        /// Starts empty so GetCreateParam works before any create params are set.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> createParams = new Dictionary<string, object>();

        /// <summary>
        /// Gets createparams that are passed to the code generator via the ConstructorParams Name/Value pair collection.
        /// </summary>
        /// <example>Some createparams may include "DisplayMode" or "Source"</example>
        [Browsable(false)]    
        public Dictionary<string, object> CreateParams { get { return createParams; } }
        
        /// <summary>
        /// Get the create params if we have one with this name otherwise return the 
        /// default value that was passed in.
        /// </summary>
        /// <param name="name">Name of the param to get</param>
        /// <param name="defaultValue">Default value if the param doesn't exisit</param>
        /// <returns>If the param doesnt exists returns the defaultValue. This defaultValue is casted to T</returns>
        public T GetCreateParam<T>(string name, T defaultValue)
        {
            // The stored object is cast straight to T, so it must be exactly that type. For
            // example, a boxed bool read as Boolean works, but a string "true" read as Boolean
            // throws InvalidCastException.
            if(createParams.ContainsKey(name))
            {
                return (T)createParams[name];
            }
            return defaultValue;
        }
        #endregion
    }
}
