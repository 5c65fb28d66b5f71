namespace Obnevio.BatchProcessor.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Obnevio.BatchProcessor.Scanning.Logging;
    using System.Xml;
    using Obnevio.Project;
    using Obnevio.BatchProcessor.Runtime;
    using System.Security.Principal;
    using Obnevio.Collections;

    /// <summary>
    /// This class is a proxy between the engines implementing IBPEngine and the BPManager.
    /// It loads the engine, exposes properties, controls settings dialogs
    /// and loading/saving from file.  Access to the engine is synchronized
    /// by locking the engine itself.
    /// </summary>
    public class EngineProxy : ISessionXmlSerialize, IBPPublisher, IDisposable
    {
        #region Constructors

        public EngineProxy(string progID)
        {
            try
            {
                // save the ProgID as our Name so we can recreate the engine on deserialization
                this.progID = progID;

                // get an instance of the engine via its type
                Type engineType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID(progID);
                if (engineType == null)
                    throw ER.NewException(204, string.Empty, progID);

                // Set to ten seconds, but ScanSinglePage uses its own fixed sixty-second limit and
                // does not read this value.
                this.m_SinglePageTimeout = 10000;

                m_InternalEngine = new EngineAdapter();
                m_InternalEngine.OnAction += new ActionHandler(OnAction);
                m_InternalEngine.OnCreate += new CreateHandler(OnCreate);
                m_InternalEngine.OnMessage += new MessageHandler(OnMessage);
                // Only creates the COM object; the engine is initialized and its event sink
                // connected on the first GetEngine call.
                m_InternalEngine.ChangeEngine(engineType);
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
                // Rethrown after showing the error, so callers never receive a half-built proxy.
                throw;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the engine's name.  The name is cached after it is first retrieved.
        /// </summary>
        public string Name
        {
            get
            {
                if (m_InternalEngine != null)
                {
                    // An empty engine name is never cached, so it is asked for again on each read.
                    if (string.IsNullOrEmpty(cachedNamed))
                    {
                        cachedNamed = m_InternalEngine.Name;
                    }
                    return cachedNamed;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Indicates whether or not the scanning engine should
        /// use JPEG compression.
        /// </summary>
        public bool UseJPEGCompression
        {
            get { return useJPEGCompression; }

            set 
            {
                // The engine property is set before the local flag; if the set is retried on the
                // thread pool, the flag changes even though the engine has not yet taken the
                // value.
                this[Prop_UseJPEG] = value;
                this.useJPEGCompression = value; 
            }
        }

        #endregion
        #region Private Methods

        private void EngineDialogThread(object state)
        {
            EngineDialogData info = (EngineDialogData)state;
            try
            {
                // Runs on a thread-pool thread so the UI thread can keep pumping messages while
                // the dialog is modal.
                BPEngineEx.ShowDialog(info.DialogType, info.Handle);
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
            finally
            {
                // Always signalled, even on failure, so the polling loop in ShowDialogInternal
                // ends.
                info.WaitHandle.Set();
            }
        }

        protected virtual void OnMessage(object sender, MessageArgs e)
        {
            OutputMessageType outputMessageType;
            switch (e.Message)
            {
                // Help requests open the help topic and are not logged.
                case Message.Help:
                    DordaRio.ShowHelp(BPManager.Instance.MainForm, HelpNavigator.Topic, ScanningUserGuide.ScanSources.ToString());
                    return;
                   
                case Message.Warning:
                    outputMessageType = OutputMessageType.Warning;
                    break;

                case Message.Error:
                    outputMessageType = OutputMessageType.Error;
                    break;

                case Message.Info:
                    outputMessageType = OutputMessageType.Information;
                    break;

                default:
                    outputMessageType = OutputMessageType.Information;
                    break;
            }

            ProcessingResults.LogMessage(Name, e.Text, outputMessageType);
        }
        #endregion


        #region Events
        public delegate void EngineDialogShownHandler(object source, EngineDialogArgs args);
        public event EngineDialogShownHandler DialogShown;

        /// <summary>
        /// Notify that the setup, option, or advanced dialog child window was created.
        /// This can be used to supply a custom help function.
        /// </summary>
        /// <param name="dialog"></param>
        protected virtual void NotifyDialogShown(EngineDialogs dialog)
        {
            if (DialogShown != null)
                DialogShown(this, new EngineDialogArgs(dialog));
        }

        // event that is called when the engine is started or stopped
        public event EventHandler EngineStarted;   
        public event EventHandler EngineStopped;

        // event that is called when an engine completes a document
        public event DocumentCreatedEventHandler DocumentCreated;

        // event that is called when an engine completes a page
        public event PageCreatedEventHandler PageCreated;

        #endregion


        public virtual bool SupportsDialog(EngineDialogs dialog)
        {
            // Dialog support is asked of the engine once and cached until a session load sets
            // loadDialogSupports again.
            if (this.loadDialogSupports == true && this.BPEngineEx != null)
            {
                this.supportsSetupDialog = this.BPEngineEx.SupportsDialog(SelsaTo.DialogExTypeEnum.CDLG_SETTINGS);
                this.supportsAdvancedDialog = this.BPEngineEx.SupportsDialog(SelsaTo.DialogExTypeEnum.CDLG_ADVANCED);
                this.supportsOptionsDialog = this.BPEngineEx.SupportsDialog(SelsaTo.DialogExTypeEnum.CDLG_OPTIONS);
                this.loadDialogSupports = false;
            }

            // verify that this is a valid request
            switch (dialog)
            {
                case EngineDialogs.Setup:
                    return this.supportsSetupDialog;

                case EngineDialogs.Options:
                    return this.supportsOptionsDialog;

                case EngineDialogs.Advanced:
                    return this.supportsAdvancedDialog;
            }
            return false;
        }

        /// <summary>
        /// Shows the setup dialog, most engines implement this...
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">Implementation of dialog throws a COMException.</exception>
        public virtual void ShowSetupDialog(IntPtr handle)
        {
            if (this.ProxySupportsDialog(EngineDialogs.Setup))
            {
                this.ShowSetupProxyDialog();
                this.NotifyDialogShown(EngineDialogs.Setup);
                return;
            }
            this.ShowDialogInternal(SelsaTo.DialogExTypeEnum.CDLG_SETTINGS, handle);
        }

        /// <summary>
        /// Shows the options dialog, most engines do not implement this...
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">Implementation of dialog throws a COMException.</exception>
        public virtual void ShowOptionsDialog(IntPtr handle)
        {
            if (this.ProxySupportsDialog(EngineDialogs.Options))
            {
                this.ShowOptionsProxyDialog();
                this.NotifyDialogShown(EngineDialogs.Options);
                return;
            }
            this.ShowDialogInternal(SelsaTo.DialogExTypeEnum.CDLG_OPTIONS, handle);
        }

        /// <summary>
        /// Gets whether the proxy shows a dialog of its own for the given dialog instead of the
        /// engine's; none by default.
        /// </summary>
        public virtual bool ProxySupportsDialog(EngineDialogs dialogType)
        {
            return false;
        }

        /// <summary>
        /// Shows the proxy's own setup dialog (see <see cref="ProxySupportsDialog"/>); a proxy
        /// without one shows nothing.
        /// </summary>
        public virtual void ShowSetupProxyDialog()
        {
        }

        /// <summary>
        /// Shows the proxy's own options dialog (see <see cref="ProxySupportsDialog"/>); a proxy
        /// without one shows nothing.
        /// </summary>
        public virtual void ShowOptionsProxyDialog()
        {
        }

        /// <summary>
        /// Shows the advanced dialog, most engines do not implement this...
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">Implementation of dialog throws a COMException.</exception>
        public virtual void ShowAdvancedDialog(IntPtr handle)
        {
            this.ShowDialogInternal(SelsaTo.DialogExTypeEnum.CDLG_ADVANCED, handle);
        }

        private bool isModified;

        /// <summary>
        /// Gets whether the engine's settings were changed since they were loaded or saved.
        /// </summary>
        protected bool IsModified
        {
            get { return this.isModified; }
        }

        /// <summary>
        /// Marks the engine's settings changed, and the session that keeps them modified.
        /// </summary>
        protected void MarkModified()
        {
            this.isModified = true;
            if (BPManager.Instance.CurrentSession != null)
            {
                BPManager.Instance.CurrentSession.MarkModified(this);
            }
        }

        public virtual void StartScanning()
        {
            if (this.BPEngineEx != null)
            {
                lock (this.BPEngineEx)
                {
                    try
                    {
                        this.BPEngineEx.StartEngine();
                    }
                    catch (Exception ex)
                    {
                        // kept so that a caller waiting for the engine to start can stop waiting
                        this.EngineStartError = ex;
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The error that kept the engine from starting, or null.  Callers clear it before a start.
        /// </summary>
        public Exception EngineStartError { get; set; }

        /// <summary>
        /// Indicates whether anything listens to the pages and documents this engine creates.
        /// </summary>
        public bool IsEngineConnected
        {
            get { return this.PageCreated != null || this.DocumentCreated != null; }
        }

        /// <summary>
        /// Indicates whether pages scanned by this engine may be added into an existing document.
        /// </summary>
        public bool CanScanIntoDocument
        {
            get { return canScanIntoDocument; }
            set { canScanIntoDocument = value; }
        }

        /// <summary>
        /// The JPEG quality (1-100) the engine uses when JPEG compression is on.
        /// </summary>
        public int JPGQuality
        {
            get { return jpgQuality; }

            set
            {
                this[Prop_JPGQuality] = value;
                this.jpgQuality = value;
            }
        }

        /// <summary>
        /// Indicates whether the engine keeps the entries it retrieves as separate documents.
        /// </summary>
        public virtual bool Presort
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the engine can import PDF files; the PDF settings below apply only then.
        /// </summary>
        public virtual bool SupportsPDFImport
        {
            get { return false; }
        }

        public virtual bool ImportPDF
        {
            get { return false; }
        }

        public virtual bool ImportPDFKeepEdoc
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the text of an imported PDF is imported with its pages.
        /// </summary>
        public virtual bool ImportPDFText
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the engine limits how many items it queues ahead of processing.
        /// </summary>
        public virtual bool SupportsQueueLimits
        {
            get { return false; }
        }

        /// <summary>
        /// Hands the configured queue limit to an engine that supports queue limits.
        /// </summary>
        public virtual void SetQueueLimit()
        {
        }

        /// <summary>
        /// Tells an engine that supports queue limits that its queue was emptied.
        /// </summary>
        public virtual void ResetQueue()
        {
        }

        /// <summary>
        /// Called while items are processed so an engine that times out when idle stays in use.
        /// </summary>
        public virtual void MarkInUse()
        {
        }

        /// <summary>
        /// Reads an engine property; false when there is no engine or the property has no value.
        /// </summary>
        /// <exception cref="InvalidCastException">The value is not a T.</exception>
        public bool TryGetEngineProperty<T>(string propertyName, out T value)
        {
            value = default(T);
            if (this.BPEngineEx == null)
                return false;

            object propertyValue = this[propertyName];
            if (propertyValue == null)
                return false;

            value = (T)propertyValue;
            return true;
        }

        public void SetEngineProperty(string propertyName, object value)
        {
            this[propertyName] = value;
        }
       
        public string ScanDirectory
        {
            get
            {
                // No null check here, unlike StartScanning: with no engine, lock on null throws
                // ArgumentNullException.
                lock (this.BPEngineEx)
                {
                    return this.BPEngineEx.Directory;
                }
            }
            set 
            {
                lock (this.BPEngineEx)
                {
                    this.BPEngineEx.Directory = value;
                }
            }
        }

        public void StopScanning()
        {
            if (this.BPEngineEx != null)
            {
                lock (this.BPEngineEx)
                {
                    this.BPEngineEx.StopEngine();
                }
            }
        }

        /// <summary>
        /// This property wraps the internal object get/set_Properties(name) methods in a lock
        /// to prevent cross thread marshalling.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected object this[string propertyName]
        {
            get 
            {
                try
                {
                    lock (this.BPEngineEx)
                    {
                        return this.BPEngineEx.get_Properties(propertyName);
                    }
                }
                catch (COMException cex) // NOTE: Interop wrapped exception
                {
                    BaseProject.ShowErrorMessage(cex, true);
                }
                return null;
            } 
            set 
            { 
                try
                {
                    lock (this.BPEngineEx)
                    {
                        this.BPEngineEx.set_Properties(propertyName, value);
                    }
                }
                catch (COMException cex)  // NOTE: Interop wrapped exception
                {
                    // Treated as the engine not accepting calls right now; the same set is retried
                    // once on a thread-pool thread.
                    if (cex.ErrorCode == -2147417843)
                    {
                        // this happens when we try to set a property and the 
                        // engine isn't listening for messages.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(SetPropertyCallback), new Pair<string, object>(propertyName, value));
                    }
                    else
                    {
                        BaseProject.ShowErrorMessage(cex, true);
                    }
                }
            }
        }

        private void SetPropertyCallback(object state)
        {
            try
            {
                Pair<string, object> info = (Pair<string, object>)state;
                // Goes back through the indexer, so a second failure with the same code queues
                // another retry.
                this[info.First] = info.Second;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
            }
        }
        
        /// <summary>
        /// Scans a single page and returns the path to the temporary file
        /// that is used by the engine.
        /// </summary>
        /// <exception cref="COMException">"COMException" occurs if starting the engines parameters are invalid.</exception>
        /// <returns></returns>
        public string ScanSinglePage()
        {
            try
            {
                // Single-page mode redirects the next Page create event to singlePage rather than
                // the PageCreated event.
                if (this.BPEngineEx != null)
                {
                    this.OnBeforeScanSinglePage();

                    // prime the engine to return a single page
                    this.BPEngineEx.SinglePage = true;

                    // reset our semaphore flags
                    this.m_finishedScanning = false;
                    this.m_ScanningSinglePage = true;
                    this.singlePage = null;

                    // ask the engine to start scanning
                    this.BPEngineEx.StartEngine();

                    // wait while the engine scans a single page
                    int timeWaited = 0;
                    // Pumps messages while waiting because the engine's create event must be
                    // delivered for m_finishedScanning to become true.
                    while (this.m_finishedScanning == false)
                    {
                        System.Threading.Thread.Sleep(50);
                        timeWaited += 50;
                        Application.DoEvents();
                        // Timeout is 60000 ms in 50 ms steps; the exact equality works only
                        // because both numbers are multiples of 50.
                        if (timeWaited == 60000)
                        {
                            // tell the engine to stop
                            this.BPEngineEx.StopEngine();
                            this.singlePage = null;

                            // pretend we got a PageCreatedEnd so we can continue working
                            this.m_ScanningSinglePage = true;
                            this.m_finishedScanning = true;
                        }
                    }

                    this.m_ScanningSinglePage = false;
                    // return the path to the singlepage temporary file (the engine will delete automatically);
                    return this.singlePage;
                }
            }
            catch (COMException cex) // NOTE: Interop wrapped exception
            {
                // log that there was an exception and cleanup
                BaseProject.ShowErrorMessage(cex);
            }
            finally
            {
                // Resets flags even after an exception so later pages go to PageCreated; if
                // BPEngineEx is null this line throws.
                this.m_ScanningSinglePage = false;
                this.m_finishedScanning = true;
                this.BPEngineEx.SinglePage = false;
                this.OnAfterScanSinglePage();
            }
            return null;
        }

        /// <summary>
        /// Called before the engine scans a single page, so a proxy can set engine properties
        /// for that scan.
        /// </summary>
        protected virtual void OnBeforeScanSinglePage()
        {
        }

        /// <summary>
        /// Called after a single page was scanned (or failed), so a proxy can restore what
        /// <see cref="OnBeforeScanSinglePage"/> changed.
        /// </summary>
        protected virtual void OnAfterScanSinglePage()
        {
        }

        public string ScanSingleImage(string path)
        {
            if (this.BPEngineEx != null)
            {
                lock (this.BPEngineEx)
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        // GetTempFileName creates an empty file, so the engine's output path may
                        // equal this path and lead to the rename below.
                        path = Path.GetTempFileName();
                    }

                    // record our current directory so we don't cause path issues
                    string scanDirectory = Path.GetDirectoryName(path);
                    // and change the current dir before scanning
                    string originalDirectory = this.BPEngineEx.Directory;
                    // The engine writes into its Directory, so it is pointed at the target folder
                    // for this scan only.
                    this.BPEngineEx.Directory = scanDirectory;

                    string file2 = this.ScanSinglePage();

                    // restore the orignal directory
                    this.BPEngineEx.Directory = originalDirectory;

                    // returns a temporary single page filename as a string
                    if (file2 != null)
                    {
                        // Case-insensitive path comparison, as on Windows file systems.
                        if (string.Compare(file2, path, true) != 0)
                        {
                            // If in the same directory, then we need to move the singlepage temp file to an unique filename in that directory
                            var directory = Path.GetDirectoryName(path);
                            var extension = Path.GetExtension(file2);
                            var fileName = Path.GetFileNameWithoutExtension(path);
                            int index = 1;

                            // Appends an increasing index, starting at 1, until an unused name is
                            // found in the same folder.
                            while (File.Exists(path))
                            {
                                // File exists - Generate a new filename and perform moving on the unique name
                                path = string.Format(Resources.EngineProxyFilenamePath, directory, fileName, index++, extension);
                            }
                            
                            File.Move(file2, path);
                        }
                        return path;
                    }

                    // there is an error, and the user did not set a path
                    return string.Empty;
                }            
            }

            return string.Empty;
        }


        #region Private Fields
        private readonly string progID; // created when retrieving engine
        private BPToolbar engineToolbar;

        private string cachedNamed;
        
        private bool useJPEGCompression; // flag indicating if the user requests jpeg compression
        private const string Prop_UseJPEG = "USEJPEG";
        private int jpgQuality = 100;
        private const string Prop_JPGQuality = "JPGQUALITY";
        private bool canScanIntoDocument = true;


        private bool supportsSetupDialog; // query the engine for its dialog support
        private bool supportsOptionsDialog;
        private bool supportsAdvancedDialog;

        /// <summary>
        /// Volatile because it is written from the engine's create callback and read by the waiting
        /// loop.
        /// </summary>
        volatile string singlePage = null;

        private readonly EngineAdapter m_InternalEngine;
        private bool loadDialogSupports = true;
        #endregion
        #region Protected Methods

        public BPToolbar EngineToolbar
        {
            get
            {
                if (this.engineToolbar == null)
                {
                    this.engineToolbar = this.CreateEngineToolbar();
                }
                return this.engineToolbar;
            }
        }

        /// <summary>
        /// Indicates whether or not the underlying engine has been initialized properly.
        /// </summary>
        public bool IsEngineInitialized
        {
            get
            {
                return this.m_InternalEngine != null && this.m_InternalEngine.IsInitialized;
            }
        }

        protected virtual BPToolbar CreateEngineToolbar()
        {
            return null;
        }

        private volatile bool m_finishedScanning = false;
        private volatile bool m_ScanningSinglePage = false;
        private int m_SinglePageTimeout = 0;
        
        /// <summary>
        /// Gets or sets the single page timeout in milliseconds.
        /// </summary>
        public virtual int SinglePageTimeout
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.m_SinglePageTimeout; }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.m_SinglePageTimeout = value; }
        }

        public SelsaTo.IBPEngineEx BPEngineEx
        {
            get
            {
                if (this.m_InternalEngine != null)
                {
                    // Each read may initialize the engine against the main form handle on first
                    // access.
                    return this.m_InternalEngine.GetEngine();
                }
                return null;
            }
        }

        public bool IsValid
        {
            get { return this.m_InternalEngine != null; }
        }

        public string ProgId
        {
            get
            {
                return progID;
            }
        }

        public void LoadFromFile(string filename)
        {
            SelsaTo.IBPXMLMarkup reader = new BPXMLMarkup();
            reader.OpenFile(filename);

            // verify the XML is from an engine and load it
            if (reader.FindElement("Engine") == false)
                throw ER.NewException(201, filename);

            this.m_InternalEngine.GetEngine().LoadProperties(reader);
            reader.Close();
        }

        #endregion


        #region Internal Engine

        private void OnAction(object sender, ActionArgs e)
        {
            if(e.Type == Action.Started && EngineStarted != null)
            {
                EngineStarted(this, EventArgs.Empty);
            }
            if(e.Type == Action.Ended && EngineStopped != null)
            {
                EngineStopped(this, EventArgs.Empty);
            }
        }

        private void OnCreate(object sender, ItemCreateArgs e)
        {
            switch(e.Type)
            {
                case Create.Page:
                    // Outside single-page mode pages go to subscribers; inside it only the path is
                    // kept and the wait is ended.
                    if (this.m_ScanningSinglePage == false)
                    {
                        if(PageCreated != null)
                            PageCreated(this, new PageArgs(e.Page.XML));  //fires the event
                    }
                    else
                    {
                        // A create event with no page still ends the wait, and ScanSinglePage then
                        // returns null.
                        if (e.Page != null)
                        {
                            // and record the path the engine created so we can give it to the 
                            // person that called ScanSinglePage
                            this.singlePage = e.Page.XML;
                        }

                        // signal to the adornments that we can continue processing
                        this.m_finishedScanning = true;
                    }
                    break;

                case Create.Document:
                    if (m_ScanningSinglePage == false)
                    {
                        if(DocumentCreated != null)
                            DocumentCreated(this, new DocumentArgs(e.Document.XML));  //fires the event
                    }
                    break;
            }
        }

        #endregion

        #region ISessionXmlSerialize Members

        /// <summary>
        /// Serializes the engine's XML content.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // We only want to save off the content that the Engine set,
            // not starting/ending tags that we write.
            SelsaTo.IBPEngineEx engine = this.m_InternalEngine.GetEngine();
            if (engine != null)
            {
                // Copies the engine's own XML node as is, so the Engine element read back by
                // ReadXml is the one the engine produced.
                using (StringReader strReader = new StringReader(engine.XML))
                {
                    using (XmlTextReader xmlReader = new XmlTextReader(strReader))
                    {
                        writer.WriteNode(xmlReader, false);
                    }
                }
            }
            else
            {
                writer.WriteElementString("Engine", string.Empty);
            }
            this.WriteAdditionalXml(writer, provider);
            this.isModified = false;
        }

        /// <summary>
        /// Reads the Engine tag in session xml and loads the properties of 
        /// the engine we need to re-create.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // skip past the EngineManager element when positioned on it
            if (reader.Name == "EngineManager")
                reader.Read();

            if (reader.Name == "Engine")
            {
                if (reader.IsEmptyElement == false)
                {
                    using (XmlReader sxr = reader.ReadSubtree())
                    {
                        using (StringWriter s = new StringWriter())
                        {
                            using (XmlTextWriter xmlWriter = new XmlTextWriter(s))
                            {
                                // The subtree is copied into a string because the engine loads
                                // properties from its own markup reader, not from an XmlReader.
                                xmlWriter.WriteNode(sxr, false);
                                this.LoadProperties(s.ToString());
                            }
                        }
                    }

                    // ReadSubtree leaves the reader on the Engine end tag, which this consumes.
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Read();
                }
                this.ReadAdditionalXml(reader, version, provider);
            }
        }

        /// <summary>
        /// Loads the engine's properties from the text of its Engine element.
        /// </summary>
        protected virtual void LoadProperties(string text)
        {
            SelsaTo.IBPXMLMarkup internalReader = new BPXMLMarkup();

            try
            {
                internalReader.SetDocument(text);
                if (internalReader.FindElement("Engine"))
                {
                    internalReader.ReadAttribute("Name");
                    internalReader.ReadAttribute("ProgID");
                    this.m_InternalEngine.GetEngine().LoadProperties(internalReader);
                    // Settings may change dialog support, so it is queried
                    // again on the next SupportsDialog call.
                    this.loadDialogSupports = true;
                }
            }
            finally
            {
                internalReader.Close();
            }
        }

        /// <summary>
        /// Reads what a proxy keeps in the session file after the Engine element; nothing by default.
        /// </summary>
        protected virtual void ReadAdditionalXml(XmlReader reader, Version version, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Writes what a proxy keeps in the session file after the Engine element; nothing by default.
        /// </summary>
        protected virtual void WriteAdditionalXml(XmlWriter writer, IServiceProvider provider)
        {
        }

        #endregion

        #region IBPPublisher Members

        public virtual List<Token> GetEngineTokens()
        {
            List<Token> tokens = new List<Token>();

            if (this.BPEngineEx != null)
            {
                try
                {
                    // Marks a modal window for the duration of the engine call; the finally block
                    // always clears it.
                    BPManager.ModalWindowDisplaying = true;

                    SelsaTo.IBPTokenManager tokenManager = this.BPEngineEx.GetEngineTokens();

                    if (tokenManager != null)
                    {
                        int tokenCount = tokenManager.GetTokenCount();
                        if (tokenCount > 0)
                        {
                            for (int j = 0; j < tokenCount; j++)
                            {
                                SelsaTo.IBPToken bpToken = tokenManager.GetToken(j);

                                tokens.Add(new Token(bpToken.Name, this.ConvertToTokenType(bpToken.DataType, bpToken.TokenType), this.Name));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ScanningLogger.Current.HandleError(ex);
                }
                finally
                {
                    BPManager.ModalWindowDisplaying = false;
                }
            }

            return tokens;
        }

        protected virtual void ShowDialogInternal(SelsaTo.DialogExTypeEnum dialogType, IntPtr handle)
        {
            try
            {
                BPManager.ModalWindowDisplaying = true;
                // Availability is checked against the Setup dialog whatever dialogType was asked
                // for.
                if (this.BPEngineEx != null && this.SupportsDialog(EngineDialogs.Setup))
                {
                    // ToInt32 throws OverflowException in a 64-bit process if the handle does not
                    // fit in 32 bits.
                    int windowHandle = handle.ToInt32();
                    // The refresh thread repaints the owner window every 500 ms while the dialog
                    // is open.
                    using (RefreshThread refresh = new RefreshThread(handle))
                    {
                        using (AutoResetEvent shellEvent = new AutoResetEvent(false))
                        {
                            EngineDialogData info = new EngineDialogData();
                            info.Handle = windowHandle;
                            info.DialogType = dialogType;
                            info.WaitHandle = shellEvent;

                            if (ThreadPool.QueueUserWorkItem(new WaitCallback(EngineDialogThread), info))
                            {
                                // Poll every 50ms to see if the Dialog command completed
                                // the problem with blocking this thread with .Wait() is that the Setup dialog will 
                                // not raise an event indicating it has been displayed, see 
                                // http://support.microsoft.com/default.aspx?scid=kb;en-us;318181
                                do
                                {
                                    Application.DoEvents();
                                }
                                while (shellEvent.SafeWaitHandle.IsClosed == false && shellEvent.SafeWaitHandle.IsInvalid == false && shellEvent.WaitOne(50, false) != true);
                            }

                            EngineDialogs dialog = EngineDialogs.Setup;
                            switch (dialogType)
                            {
                                case SelsaTo.DialogExTypeEnum.CDLG_ADVANCED:
                                    dialog = EngineDialogs.Advanced;
                                    break;
                                case SelsaTo.DialogExTypeEnum.CDLG_OPTIONS:
                                    dialog = EngineDialogs.Options;
                                    break;
                                case SelsaTo.DialogExTypeEnum.CDLG_SETTINGS:
                                    dialog = EngineDialogs.Setup;
                                    break;
                            }
                            this.NotifyDialogShown(dialog);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
            finally
            {
                BPManager.ModalWindowDisplaying = false;
            }
        }


        private TokenType ConvertToTokenType(SelsaTo.BPTokenDataType bpTokenDataType, int bpTokenType)
        {
            // convert the engine's token data type to a TokenType
            TokenType tokenType;
            // Bit 0x200 of the engine token type marks the token as allowing multiple values.
            bool multiAllowedUsed = (bpTokenType & 0x00000200) != 0; // specifying that multiple tokens are valid

            switch (bpTokenDataType)
            {
                case SelsaTo.BPTokenDataType.VT_BOOL:
                    tokenType = TokenType.Boolean;
                    break;

                case SelsaTo.BPTokenDataType.VT_DATE:
                    tokenType = TokenType.Date;
                    break;

                case SelsaTo.BPTokenDataType.VT_DATETIME:
                    tokenType = TokenType.DateTime;
                    break;

                // Empty and null data types are mapped to Numeric, not String.
                case SelsaTo.BPTokenDataType.VT_EMPTY:
                case SelsaTo.BPTokenDataType.VT_NULL:
                    tokenType = TokenType.Numeric;
                    break;

                case SelsaTo.BPTokenDataType.VT_BSTR:
                    tokenType = TokenType.String;
                    break;

                default:
                    tokenType = TokenType.String;
                    break;
            }

            // Add the MultiValued flag since we found it.
            if (multiAllowedUsed)
            {
                tokenType |= TokenType.MultiValued;
            }

            // return the result.
            return tokenType;
        }

        #endregion

        #region ISessionXmlSerialize Members


        public void Publish(XmlWriter writer, IServiceProvider provider)
        {
            this.WriteXml(writer, provider);
        }

        protected virtual void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Destroys the engine adapter and forcibly stops if the engine is scanning.
        /// </summary>
        public void Dispose()
        {
            if (m_InternalEngine != null)
            {
                m_InternalEngine.Dispose();
            }

            // The adapter is disconnected first; subclasses release their own resources in
            // Dispose(bool).
            this.Dispose(true);
        }

        protected virtual void Dispose(bool dispose)
        {
        }


        #endregion
        #region EngineDialogArgs Class

        public class EngineDialogArgs : EventArgs
        {
            private EngineDialogs m_dialog;

            public EngineDialogs Dialog
            {
                get { return m_dialog; }
                set { m_dialog = value; }
            }

            public EngineDialogArgs(EngineDialogs dlg)
            {
                m_dialog = dlg;
            }
        }
        #endregion

        protected class RefreshThread : IDisposable 
        {
            #region Variables

            private bool isDisposed;

            private readonly AutoResetEvent waitHandle = new AutoResetEvent(false);
            private readonly IntPtr windowHandle = IntPtr.Zero;

            #endregion
            #region Constructors

            public RefreshThread(IntPtr windowHandle)
            {
                this.windowHandle = windowHandle;
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.ThreadProc));
            }
            #endregion
            

            [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, ExactSpelling = true)]
            public static extern bool UpdateWindow(HandleRef hwnd);
            #region IDisposable Members

            public bool IsDisposed
            {
                get { return isDisposed; }
            }

            public void Dispose()
            {
                this.isDisposed = true;
                this.waitHandle.Set();
                // Set before Close wakes the worker; a later WaitOne on the closed handle raises
                // ObjectDisposedException, which ThreadProc catches.
                this.waitHandle.Close();

                if (BPManager.Instance.MainForm != null)
                    BPManager.Instance.MainForm.Focus();
            }

            #endregion

            private void ThreadProc(object threadState)
            {
                try
                {
                    int waitTime = 500;
                    
                    while (IsDisposed == false && this.waitHandle.WaitOne(waitTime, false) != true)
                    {
                        this.RefreshWindow();
                    }
                }
                catch (ObjectDisposedException)
                {
                    /* we are tearing down, so we don't care anymore */
                }
            }

            private void RefreshWindow()
            {
                EngineProxy.RefreshThread.UpdateWindow(new HandleRef(BPManager.Instance.MainForm, this.windowHandle));
            }
        }

        private class EngineDialogData
        {
            public int Handle { get; set; }

            public SelsaTo.DialogExTypeEnum DialogType { get; set; }

            public EventWaitHandle WaitHandle { get; set; }
        }

        public enum EngineDialogs
        {
            Setup = 0,
            Options = 1,
            Advanced = 2,
        }
    }
}
