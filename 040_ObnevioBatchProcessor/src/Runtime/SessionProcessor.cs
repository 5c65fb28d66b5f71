/*
 * Runs batch scanning sessions. It starts, resumes, stops and cancels processing through the
 * session adapter, and turns the XML the engine and processes return into pages and documents,
 * which get ids and stored XML from the storage manager. It also stores or cleans up the session's
 * documents, repositories and folders. Scanning and storing totals live in two stats objects:
 * StartProcessing, ResumeScanning and the store paths restart them, the engine's stopped event and
 * StopProcessing stop them, and OnProcessingStopped reports them. A session change runs
 * OnBeforeChangeSession, OnClosingSession, OnBeforeSessionChanged and then OnSessionChanged, which
 * moves the EngineStopped subscription to the new session. Many virtual hooks do little or nothing
 * here so that a derived processor can replace them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Nearly every member is virtual or calls a virtual hook, so a derived processor changes
    /// behaviour by overriding rather than by editing these methods. The shared state is the two
    /// stats objects, the current scan document, the engine toolbar and the processing, resuming
    /// and storing flags.
    /// </summary>
    public class SessionProcessor : ISessionProcessor
    {
        /// <summary>
        /// Scanning totals for the current run. They stay null until ResetStats, StartProcessing or
        /// ResumeScanning sets them, so every use below checks for null first.
        /// </summary>
        ScanningStats currentStats;
        /// <summary>
        /// Storing totals. They are replaced by StartProcessing and ResetStats, by every
        /// OnStoreItem call, and by OnBeforeStoreItem when no active totals exist.
        /// </summary>
        StoringStats currentStoringStats;
        /// <summary>
        /// Hands out document and page ids and keeps their XML. Pages and documents made by
        /// CreatePage and CreateDocument, and deleted by OnDeleteDocument, go through it.
        /// </summary>
        readonly StorageManager storageManager;
        /// <summary>
        /// Records whether EngineManager_EngineStopped is attached, so OnBeforeSessionChanged
        /// detaches it only once, and only when OnSessionChanged attached it.
        /// </summary>
        bool subscribedToEngineEvents;

        /// <summary>
        /// Gives the processor a storage manager of its own.
        /// </summary>
        public SessionProcessor()
        {
            this.storageManager = new StorageManager();
        }
        /// <summary>
        /// The given manager is used as it is, with no null check.
        /// </summary>
        public SessionProcessor(StorageManager storageManager)
        {
            this.storageManager = storageManager;
        }

        #region Public Members
        /// <summary>
        /// Indicates whether double-sided scanning is currently being used
        /// </summary>
        public bool IsDoubleSidedScanning
        {
            get
            {
                // The third argument makes the comparison ignore case, so any casing of the
                // double-sided prog id counts as double-sided.
                return string.Compare(BPSessionAdapter.Instance.SessionProgID, "BPContainerClient91.DoubleSidedSession", true) == 0;
            }
            set
            {
                // StartProcessing writes the prog id again at every start from the engine's paper
                // source, so a value set here lasts only until the next start.
                BPSessionAdapter.Instance.SessionProgID = value ? "BPContainerClient91.DoubleSidedSession" : "BPContainerClient91.BPSession";
            }
        }

        /// <summary>
        /// Backing field of ScanReverseAtEnd. It reaches the adapter, as the STARTATEND property,
        /// only when IsScanningReverse is set at StartProcessing.
        /// </summary>
        bool startAtEnd;
        protected bool ScanReverseAtEnd
        {
            get { return startAtEnd; }
            set { startAtEnd = value; }
        }

        /// <summary>
        /// When set, StartProcessing sends no session XML and passes STARTATEND instead.
        /// </summary>
        bool isScanningReverse;
        protected bool IsScanningReverse
        {
            get { return isScanningReverse; }
            set { isScanningReverse = value; }
        }

        public virtual string SessionProgID
        {
            get
            {
                // StartProcessing falls back to this prog id whenever the engine is not set to
                // double-sided paper, so a derived processor overrides it to change the
                // single-sided session.
                return "BPContainerClient91.BPSession";
            }
        }

        protected virtual ISessionItem StartupItem
        {
            get
            {
                // OnSessionChanged selects this item in the tree, and makes it the current item
                // when none is set.
                return BPManager.Instance.CurrentSession;
            }
        }

        protected virtual void SetDocumentProperties(DocumentClass documentClass, IDocument document, TextReader documentXml, bool readPages, out string folderPath)
        {
            // The folder path stays empty when the XML has no Folder/Path. An empty Path element
            // gives the root, a single backslash.
            folderPath = string.Empty;
            // Raw field values are gathered here and copied into the document's FieldValueStore
            // only after their tokens are resolved, further down.
            FieldValueStore fieldData = new FieldValueStore();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            // The reader only moves forward, so each later search (Tags, Fields, Pages) finds only
            // elements that come after the ones already read.
            using (XmlReader docReader = XmlReader.Create(documentXml, settings))
            {
                // Without a Document element nothing is read and the document is left untouched.
                if (docReader.ReadToFollowing("Document"))
                {
                    // GetAttribute gives null for a missing attribute, so the name can become
                    // null. The name checks further down use IsNullOrEmpty or ContainsTokens for
                    // that reason.
                    document.Name = docReader.GetAttribute("Name");

                    // Only the base document keeps a class name of its own; other documents take it from their class.
                    Document baseDocument = document as Document;
                    if (baseDocument != null)
                        baseDocument.DocumentClassName = docReader.GetAttribute("DocumentClass");

                    //  Document Properties
                    if (docReader.ReadToFollowing("DocumentProperties"))
                    {
                        //Folder Path
                        if (docReader.ReadToDescendant("Folder"))
                        {
                            // Path is looked for only inside Folder, and Folder only inside
                            // DocumentProperties.
                            if (docReader.ReadToDescendant("Path"))
                            {
                                if (!docReader.IsEmptyElement)
                                {
                                    // ReadString leaves the reader on the closing tag, which
                                    // ReadEndElement then consumes.
                                    folderPath = docReader.ReadString();
                                    docReader.ReadEndElement();  //path
                                }
                                else
                                {
                                    // An empty element has no end tag, so a single Read moves past
                                    // it.
                                    folderPath = @"\";
                                    docReader.Read();
                                }
                            }
                        }

                        //Tags
                        if (docReader.ReadToFollowing("Tags"))
                        {
                            if (docReader.ReadToDescendant("Tag"))
                            {
                                // Each Tag element stores its text under its Name attribute.
                                // ReadString leaves the reader on the end tag, from where
                                // ReadToNextSibling finds the next Tag.
                                do
                                {
                                    string tagName = docReader.GetAttribute("Name");
                                    string tagValue = docReader.ReadString();
                                    document.Tags.TagValueStore[tagName] = tagValue;
                                } while (docReader.ReadToNextSibling("Tag"));
                            }
                        }

                        //Fields
                        if (docReader.ReadToFollowing("Fields"))
                        {
                            //  If we don't have fields, get them from the DocumentClass
                            if (document.Fields.Template == null || document.Fields.Template.IsEmptyTemplate || !document.Fields.Template.IsInitialized)
                            {
                                // The template is named by the Fields element's Template and
                                // TemplateId attributes, and only when the document has no
                                // initialized, non-empty template of its own.
                                TemplateProperties template = new TemplateProperties();
                                string templateName = docReader.GetAttribute("Template");
                                string templateId = docReader.GetAttribute("TemplateId");
                                template.Name = templateName;
                                if (string.IsNullOrEmpty(templateId))
                                {
                                    // A missing or empty TemplateId gives the id -1.
                                    template.Id = -1;
                                }
                                else
                                {
                                    // int.Parse throws on a non-numeric id, and nothing here
                                    // catches it.
                                    template.Id = int.Parse(templateId);
                                }

                                document.Fields.Template = TemplateDesignHelper.GetFullTemplate(template);
                            }

                            //  Add the fields from our xml into the FieldValueStore, which
                            //  is what the document uses to manage custom property data.
                            if (docReader.ReadToDescendant("Field"))
                            {
                                // Each Field collects its Value children in order. A Field with no
                                // Value children is stored as an empty array.
                                do
                                {
                                    string fieldName = docReader.GetAttribute("Name");

                                    List<object> fieldValues = new List<object>();
                                    if (docReader.ReadToDescendant("Value"))
                                    {
                                        do
                                        {
                                            string attributeBytes = docReader.GetAttribute("Bytes");
                                            // A Bytes attribute marks base64 content. Its number
                                            // sizes the buffer, so Bytes="3" allocates 3 bytes and
                                            // reads at most 3 bytes of decoded data.
                                            if (!string.IsNullOrEmpty(attributeBytes))
                                            {
                                                int length = int.Parse(attributeBytes);
                                                byte[] buffer = new byte[length];
                                                docReader.ReadElementContentAsBase64(buffer, 0, length);
                                                fieldValues.Add(buffer);
                                            }
                                            else
                                            {
                                                // Values without Bytes stay strings. Only string
                                                // values are token-resolved later; byte arrays pass
                                                // through as they are.
                                                string val = docReader.ReadString();
                                                fieldValues.Add(val);
                                            }
                                        }
                                        while (docReader.ReadToNextSibling("Value"));

                                    }
                                    // The field name maps to an object array that can mix byte
                                    // arrays and strings.
                                    fieldData[fieldName] = fieldValues.ToArray();
                                } while (docReader.ReadToNextSibling("Field"));

                            }
                        }

                    }

                    // The resolver works on the same reader, now positioned after the properties,
                    // and is disposed before any pages are read.
                    using (BPTokenResolver resolver = new BPTokenResolver(docReader))
                    {
                        // Runs once per call, before any token is resolved.
                        OnBeforeResolveTokens(resolver);

                        // Set when the name, a tag or a field changes, so MarkModified is called
                        // only then. A change to the folder path alone does not set it.
                        bool docModified = false;

                        //  Count
                        if (resolver.IsToken(Resources.CountToken))
                        {
                            // The count token's value is incremented keeping its width, so "007"
                            // gives "008".
                            documentClass.Count = IncrementCountValue(resolver.GetTokenValue(Resources.CountToken));
                        }

                        // document name
                        if (resolver.ContainsTokens(document.Name))
                        {
                            document.Name = resolver.ResolveTokens(document.Name);
                            docModified = true;
                        }

                        // if resolved doc name contains slashes, reinterpret them as underscores
                        if (!String.IsNullOrEmpty(document.Name) && document.Name.Contains(@"\"))
                        {
                            document.Name = document.Name.Replace(@"\", @"_");
                            docModified = true;
                        }

                        // document folder path
                        if (resolver.ContainsTokens(folderPath))
                        {
                            folderPath = resolver.ResolveTokens(folderPath);
                        }

                        if (document.Tags.TagValueStore.TagCount > 0)
                        {
                            // Changed tag values are collected first and written after the loop,
                            // so the store is not written while its names are being enumerated.
                            Dictionary<string, string> moddedTagValues = new Dictionary<string, string>();
                            // tags
                            foreach (string tagName in document.Tags.TagValueStore.TagNames)
                            {
                                string tagVal = document.Tags.TagValueStore[tagName];
                                if (resolver.ContainsTokens(tagVal))
                                {
                                    string newTagVal = resolver.ResolveTokens(tagVal);
                                    // Only values that actually change are kept, so a tag whose
                                    // tokens resolve to the same text does not mark the document
                                    // modified.
                                    if (newTagVal != tagVal)
                                    {
                                        moddedTagValues.Add(tagName, newTagVal);
                                    }
                                }
                            }

                            foreach (KeyValuePair<string, string> kvp in moddedTagValues)
                            {
                                document.Tags.TagValueStore[kvp.Key] = kvp.Value;
                                docModified = true;
                            }
                        }

                        // Every field is written to the document, changed or not. Unlike tags,
                        // docModified is set whenever a string held tokens, even if it resolved to
                        // the same text.
                        if (fieldData.FieldCount > 0)
                        {
                            // fields
                            foreach (string fieldName in fieldData.FieldNames)
                            {
                                List<object> scrubbedFieldValues = new List<object>();
                                object[] fieldValues = (object[])fieldData[fieldName];
                                foreach (object val in fieldValues)
                                {
                                    if ((val is string) && resolver.ContainsTokens((string)val))
                                    {
                                        scrubbedFieldValues.Add(resolver.ResolveTokens((string)val));
                                        docModified = true;
                                    }
                                    else
                                    {
                                        scrubbedFieldValues.Add(val);
                                    }
                                }

                                document.Fields.FieldValueStore[fieldName] = scrubbedFieldValues.ToArray();
                            }
                        }

                        if (docModified)
                        {
                            document.MarkModified();
                        }
                    }

                    // Pages are read last from the same reader. Each page is numbered from the
                    // document's count before it is added, so the pages get 1, 2, 3 in order.
                    if (readPages)
                    {
                        if (docReader.ReadToFollowing("Pages"))
                        {
                            if (docReader.ReadToDescendant("Page"))
                            {
                                do
                                {
                                    Page page = CreatePageObject();
                                    ReadPageData(docReader, page, document);
                                    document.Add(page);
                                    // Moves the reader on from where ReadPageData stopped before
                                    // the next Page sibling is searched for.
                                    docReader.Read();
                                }
                                while (docReader.ReadToNextSibling("Page"));
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Called by SetDocumentProperties before any token is resolved. A derived processor can
        /// prepare the resolver here; the base does nothing.
        /// </summary>
        protected virtual void OnBeforeResolveTokens(BPTokenResolver tokenResolver)
        {

        }

        /// <summary>
        /// Increments the counter token value, preserving leading zeros if any
        /// </summary>
        /// <param name="currentCount"></param>
        /// <returns></returns>
        string IncrementCountValue(string currentCount)
        {
            int i;
            string ret;

            // Keeps the original width through a "D" format: "007" has length 3, the format
            // becomes "{0:D3}", and 8 gives "008". "999" gives "1000", since D3 only sets a
            // minimum width.
            if (int.TryParse(currentCount, out i))
            {
                i++;
                // The inner Format builds the format string itself; the doubled braces become
                // literal braces, giving "{0:D3}" for a three-character count.
                ret = string.Format(string.Format("{{0:D{0}}}", currentCount.Length), i);
            }
            else
            {
                // A value that is not an integer is returned unchanged.
                ret = currentCount;
            }

            return ret;
        }

        /// <summary>
        /// Set by OnProcessingStarted and TestProcesses, cleared by OnProcessingStopped and at the
        /// end of every TestProcesses run.
        /// </summary>
        bool isProcessing = false;
        public bool IsProcessing
        {
            get { return isProcessing; }
            set { isProcessing = value; }
        }

        /// <summary>
        /// Whether documents left from an earlier run are being read back from the storage manager.
        /// </summary>
        protected bool IsRecoveringDocuments { get; set; }

        /// <summary>
        /// Starts the scanning and storing totals afresh.
        /// </summary>
        protected void ResetStats()
        {
            // Both totals are replaced by freshly started objects; the old ones are dropped
            // without being stopped.
            currentStats = ScanningStats.Start();
            currentStoringStats = Runtime.StoringStats.Start();
        }

        public virtual void OnProcessingStarted()
        {
            // Also raises the manager's modal-window flag, which OnProcessingStopped lowers again.
            isProcessing = true;
            BPManager.ModalWindowDisplaying = true;
        }

        public virtual void OnProcessingStopped()
        {
            // Also clears the resume flag set by ResumeScanning, so the next run is not taken for
            // a resume.
            isResuming = false;
            isProcessing = false;
            BPManager.ModalWindowDisplaying = false;

            // currentStats is not cleared, so the summary reports the run that just ended.
            ReportProcessingSummary();
        }

        /// <summary>
        /// Whether the application runs without its user interface.
        /// </summary>
        public bool IsSilent
        {
            // False when there is no application object.
            get { return BPManager.Application != null && BPManager.Application.IsSilent; }
        }

        /// <summary>
        /// While set, progress is not shown on the status bar.
        /// </summary>
        public bool IgnoreProgressEvents { get; set; }

        /// <summary>
        /// Whether the current session's engine is scanning (see BPManager.IsScanning).
        /// </summary>
        public bool IsScanning
        {
            // False when no session is open, whatever BPManager.IsScanning says.
            get { return BPManager.Instance.CurrentSession != null && BPManager.IsScanning; }
        }

        /// <summary>
        /// Each progress method does nothing when there is no status bar or progress events are
        /// being ignored.
        /// </summary>
        public virtual void StartProgress(string itemName, int minimum, int maximum, int step)
        {
            if (BPManager.Instance.StatusBar != null && !IgnoreProgressEvents)
                BPManager.Instance.StatusBar.StartStatusEvent(itemName, minimum, maximum, step);
        }

        public virtual void UpdateProgress(string itemName, int progress)
        {
            if (BPManager.Instance.StatusBar != null && !IgnoreProgressEvents)
                BPManager.Instance.StatusBar.UpdateStatusEvent(itemName, progress);
        }

        public virtual void CompleteProgress(string itemName)
        {
            // Stops the status bar's event without using the item name.
            if (BPManager.Instance.StatusBar != null && !IgnoreProgressEvents)
                BPManager.Instance.StatusBar.StopStatusEvent();
        }

        /// <summary>
        /// Backing field of CurrentScanDocument. It is cleared when that document is stored or
        /// deleted.
        /// </summary>
        IDocument currentDocument;

        public virtual IDocument CurrentScanDocument
        {
            get
            {
                return currentDocument;
            }
            set
            {
                // Assigning the same document does nothing. On a change, the hook runs before the
                // swap and OnScanDocumentChanged gets the previous value.
                if (currentDocument != value)
                {
                    OnBeforeChangeScanDocument();
                    IDocument oldDocument = currentDocument;
                    currentDocument = value;

                    OnScanDocumentChanged(oldDocument);
                }
            }
        }

        /// <summary>
        /// Called just before the current scan document is replaced; the base does nothing.
        /// </summary>
        protected virtual void OnBeforeChangeScanDocument()
        {

        }

        #region Hooks a derived processor replaces
        /// <summary>
        /// The engine adapter the processor drives.
        /// </summary>
        public virtual ISessionAdapter SessionAdapter
        {
            // Falls back to the adapter singleton when none is set. The processing methods in this
            // class call BPSessionAdapter.Instance directly, so setting this property does not
            // redirect them.
            get { return sessionAdapter ?? BPSessionAdapter.Instance as ISessionAdapter; }
            set { sessionAdapter = value; }
        }
        private ISessionAdapter sessionAdapter;

        /// <summary>
        /// Suggested folder for session output; the base suggests none.
        /// </summary>
        public virtual string SessionOutputDirectory
        {
            // Returns an empty string, meaning no folder is suggested.
            get { return string.Empty; }
        }

        protected virtual bool OnBeforeChangeSession(ISession newSession)
        {
            // Returning false makes ChangeSession give up before anything changes.
            return true;
        }

        protected virtual bool OnClosingSession(ISession session)
        {
            // Asked only when switching away from a different open session; returning false
            // cancels the change.
            return true;
        }

        protected virtual Page CreatePageObject()
        {
            // Every page construction in this class starts from this object, so a derived
            // processor returns its own page type here.
            return new Page();
        }

        /// <summary>
        /// The base processor's documents are <see cref="Document"/> objects, read through
        /// SetDocumentProperties, so it creates and reads no other document object.
        /// </summary>
        protected virtual IDocument CreateDocumentObject()
        {
            // Returns null in this class.
            return null;
        }

        protected virtual IDocument ReadDocumentData(XmlReader reader, DocumentClass docClass, PageReader pageReader)
        {
            // Returns null in this class, so ConstructDocument returns null and calls
            // ErrorReadingDocument unless this is overridden.
            return null;
        }

        /// <summary>
        /// Called with the XML that failed to give a document, which may be null or empty; the base
        /// does nothing.
        /// </summary>
        protected virtual void ErrorReadingDocument(string documentXml)
        {
        }

        /// <summary>
        /// Reads a document from its XML, of the given class or else of the class the XML names;
        /// <paramref name="pageReader"/> is handed the XML of each of its pages. Returns null, after
        /// <see cref="ErrorReadingDocument"/>, when no document could be read.
        /// </summary>
        public virtual IDocument ConstructDocument(string documentXml, DocumentClass docClass, PageReader pageReader)
        {
            IDocument document = null;
            // Null or empty XML is not parsed and goes straight to ErrorReadingDocument.
            if (!String.IsNullOrEmpty(documentXml))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(new StringReader(documentXml), settings))
                {
                    document = ReadDocumentData(reader, docClass, pageReader);
                }
            }
            if (document == null)
                ErrorReadingDocument(documentXml);
            return document;
        }

        protected virtual void RunPostProcesses(string docClassName, IDocument document)
        {
        }

        protected virtual BPContext RunPostProcesses(string documentClassName, string pageXml, string documentId, int pageNumber, TokenDictionary documentTokens, int pageCount)
        {
            // The base runs no post processes and returns a context from the id and page XML, with
            // an empty third value.
            return new BPContext(documentId, pageXml, string.Empty);
        }

        protected virtual BPContext RunPostProcesses(string documentClassName, string pageXml, IDocument document, int pageNumber, TokenDictionary documentTokens)
        {
            // Takes the id and the page count from the document. The casts need the document to be
            // both an IStorageItem and an ICollection of Page.
            return RunPostProcesses(documentClassName, pageXml, ((IStorageItem)document).Id, pageNumber, documentTokens, ((ICollection<Page>)document).Count);
        }
        #endregion

        protected virtual void OnScanDocumentChanged(IDocument oldDocument)
        {
            // new doc?
            if (oldDocument == null)
            {
                // Reacts only to a new scan document (no previous one) and only when the option
                // asks for it. The tree switches to the revision pane unless it is already split.
                if (BPManager.Instance.Options.ShowRevisionPaneOnNew)
                {
                    ISessionTreeViewer trv = BPManager.Instance.SessionTree;
                    if (trv != null && trv.ToggleState != TreeToggleState.Split)
                    {
                        trv.ToggleState = TreeToggleState.Revision;
                    }
                }
            }
        }


        /// <summary>
        /// Null before the first run is started.
        /// </summary>
        public Runtime.ScanningStats ScanningStats
        {
            get { return currentStats; }
        }

        public Runtime.StoringStats StoringStats
        {
            get { return currentStoringStats; }
        }

        public virtual void StartedStoringDocument(string documentName, int totalPageCount)
        {

        }

        public virtual void DoneStoringDocument(string documentName)
        {
            // Each finished document counts once, and only while storing totals exist.
            if (this.StoringStats != null)
            {
                this.StoringStats.RecordStoredDocument();
            }
        }

        public virtual void StartedStoringPage(string documentName, int pageNumber)
        {

        }

        public virtual void StoredPage(string documentName, int pageNumber)
        {
            if (this.StoringStats != null)
            {
                // Each stored page counts once, and only while storing totals exist.
                this.StoringStats.RecordPage();
            }
        }

        public StorageManager StorageManager
        {
            get { return storageManager; }
        }

        public virtual Page CreatePage(IDocument document, string pageXml)
        {
            // Pages made this way count toward the scanning totals.
            return CreatePage(document, pageXml, true);
        }

        /// <summary>
        /// Creates the page from its XML and adds it to the document; <paramref name="recordPage"/>
        /// false leaves it out of the scanning totals (a page that only carries file paths).
        /// </summary>
        public virtual Page CreatePage(IDocument document, string pageXml, bool recordPage)
        {
            try
            {
                // The page is read, with its status messages, before it is added, so the messages
                // number it one past the document's current count.
                Page page = ConstructPage(pageXml, document);

                if (document != null)
                {
                    IStorageItem itemInfo = page;
                    string docId = ((IStorageItem)document).Id;

                    // The id is taken before AddPage because the stored XML is filed under it.
                    itemInfo.Id = storageManager.GetNextAvailablePageId(docId);
                    itemInfo.XmlFile = storageManager.AddPage(docId, itemInfo.Id, pageXml);
                    // Any exception in these steps is shown and null is returned. A failure in
                    // AddPage leaves the id taken and the page out of the document.
                    document.Add(page);
                }

                // With recordPage false, the page is made and stored but not counted.
                if (currentStats != null && recordPage)
                {
                    currentStats.RecordPage();
                }

                return page;
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e);
            }

            return null;
        }

        public virtual Document CreateDocument(string documentXml)
        {
            // Get the document class
            DocumentClass docClass = ParseDocumentClass(documentXml);

            Document newDoc;

            if (docClass != null)
            {
                // The cast needs the class to create a Document, or it throws
                // InvalidCastException.
                newDoc = (Document)docClass.CreateDocument();
            }
            else
            {
                newDoc = new Document();
            }

            // Get an unique id for the document from the storage manager
            String docId = storageManager.GetNextAvailableDocumentId();
            ((IStorageItem)newDoc).Id = docId;

            //Store the document
            String docStoreInfo = storageManager.StoreDocument(docId, documentXml);

            ((IStorageItem)newDoc).XmlFile = docStoreInfo;

            if (currentStats != null)
                currentStats.RecordDocument();

            return newDoc;
        }

        /// <summary>
        /// Finds the class name by plain text search, not XML parsing: in &lt;Document Name="A"
        /// DocumentClass="Invoices"&gt; it takes "Invoices". A single-quoted attribute is not
        /// matched, and the name stays empty.
        /// </summary>
        protected virtual DocumentClass ParseDocumentClass(string documentXml)
        {
            //Parse documentclass
            string defaultClassName = string.Empty;
            string documentClassMatch = "DocumentClass=\"";
            int documentClassIndex = documentXml.IndexOf(documentClassMatch);
            if (documentClassIndex != -1)
            {
                int documentClassEnd = documentXml.IndexOf('"', documentClassIndex + documentClassMatch.Length);
                if (documentClassEnd != -1) //don't try to parse if no ending quote found
                {
                    defaultClassName = documentXml.Substring(documentClassIndex + documentClassMatch.Length, documentClassEnd - (documentClassIndex + documentClassMatch.Length));
                }
            }

            // Needs an open session. When the lookup gives null, the first class is used; with no
            // classes at all the result is null.
            DocumentClass defaultClass = BPManager.Instance.CurrentSession.ClassManager[defaultClassName];

            // use defautl class if we have one
            if (defaultClass == null && BPManager.Instance.CurrentSession.ClassManager.Count > 0)
                defaultClass = BPManager.Instance.CurrentSession.ClassManager[0];

            return defaultClass;
        }

        /// <summary>
        /// Called by the engine when a document is finished; the base does nothing.
        /// </summary>
        public virtual void CompleteDocument(string documentXml)
        {

        }

        /// <summary>
        /// Makes the session current, unless the change or the closing of the current session is
        /// refused; returns whether the session was changed.
        /// </summary>
        public bool ChangeSession(ISession newSession)
        {
            // The order is: the new-session hook, the closing check, the before-change hook, the
            // switch, then the after-change hook. A refusal at either check leaves the current
            // session untouched.
            if (!OnBeforeChangeSession(newSession))
                return false;
            ISession current = BPManager.Instance.CurrentSession;
            // Re-selecting the current session, or opening one when none is open, skips the
            // closing check.
            if (current != null && current != newSession && !OnClosingSession(current))
                return false;

            // Runs before the switch so it can still detach from the outgoing session's engine
            // manager.
            OnBeforeSessionChanged(BPManager.Instance.CurrentSession);

            BPManager.Instance.CurrentSession = newSession;

            OnSessionChanged(BPManager.Instance.CurrentSession);
            return true;
        }

        public void ChangeEngine(Type engineType)
        {
            // The hooks run even for a null engine type, so the toolbar is removed and loaded
            // again without the engine changing.
            OnBeforeEngineChanged();

            if (engineType != null)
            {
                // Needs an open session.
                BPManager.Instance.CurrentSession.EngineManager.ChangeEngine(engineType);
            }

            OnAfterEngineChanged();
        }

        /// <summary>
        /// Runs on a thread-pool thread, queued by OnAfterEngineChanged, and moves the toolbar work
        /// onto the main form's thread. BeginInvoke returns without waiting for it.
        /// </summary>
        void InternalLoadScannerToolbar(object state)
        {
            if (BPManager.Instance.MainForm.InvokeRequired)
            {
                BPManager.Instance.MainForm.BeginInvoke(new VoidDelegate(this.LoadScannerToolbar));
            }
            else
            {
                this.LoadScannerToolbar();
            }
        }

        protected virtual void LoadScannerToolbar()
        {
            IBPOptionsEx options = BPManager.Instance.Options as IBPOptionsEx;
            bool showToolbar = true;
            // Options that do not implement IBPOptionsEx leave the toolbar shown.
            if (options != null)
            {
                showToolbar = options.InitializeEngineToolbar;
            }

            //  Load the scanner's toolbar, if any.
            if (showToolbar && BPManager.Instance.CurrentSession != null &&
                BPManager.Instance.CurrentSession.EngineManager != null &&
                BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null)
            {
                // Kept in engineToolbar so that OnBeforeEngineChanged can remove it at the next
                // engine change.
                engineToolbar = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.EngineToolbar;
                if (engineToolbar != null)
                {
                    engineToolbar.Name = Resources.ScanToolbarName;
                    BPManager.Instance.AddToolbar(engineToolbar, int.MaxValue);
                }
            }
        }

        /// <summary>
        /// Set while OnStoreItem runs. A nested or second OnStoreItem call returns false at once.
        /// </summary>
        bool isStoring;

        #endregion

        #region Protected Members
        #region Processing/Scanning
        /// <summary>
        /// The toolbar of the current engine, as added by LoadScannerToolbar; it is null while none
        /// is shown.
        /// </summary>
        private BPToolbar engineToolbar;

        protected virtual void OnAfterEngineChanged()
        {
            // The toolbar is loaded asynchronously, so it may not be there yet when ChangeEngine
            // returns.
            if (ShowEngineToolbar)
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.InternalLoadScannerToolbar));
        }

        protected virtual void OnBeforeEngineChanged()
        {
            // Removes the previous engine's toolbar before the engine is swapped.
            if (engineToolbar != null)
            {
                BPManager.Instance.RemoveToolbar(engineToolbar);
                engineToolbar = null;
            }
        }

        protected virtual bool ShowEngineToolbar
        {
            // A silent application shows no engine toolbar.
            get { return !IsSilent; }
        }

        protected BPToolbar EngineToolbar
        {
            get { return engineToolbar; }
        }

        /// <summary>
        /// Start processing
        /// </summary>
        public virtual void StartProcessing()
        {
            // Active totals mean a run is already going, so a second start does nothing.
            if (currentStats != null && currentStats.IsActive)
            {
                return;
            }

            isResuming = false;

            // Check for Double-sided
            bool doubleSidedScanning = false;
            // Only a ScannerProxy engine can turn on double-sided mode. Any other engine uses
            // SessionProgID, overwriting whatever IsDoubleSidedScanning had set.
            ScannerProxy engine = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine as ScannerProxy;
            if (engine != null)
            {
                if (engine.PaperSourceEnumValue == PaperSources.DoubleSided)
                    doubleSidedScanning = true;
            }

            if (doubleSidedScanning)
            {
                // change sessionprogid to double sided
                BPSessionAdapter.Instance.SessionProgID = "BPContainerClient91.DoubleSidedSession";
            }
            else
            {
                // reset sessionprogid to default
                BPSessionAdapter.Instance.SessionProgID = this.SessionProgID;
            }

            // A reverse pass sends STARTATEND and empty session XML instead of publishing the
            // session again.
            if (IsScanningReverse)
            {
                BPSessionAdapter.Instance.SetProperty("STARTATEND", startAtEnd);
                BPSessionAdapter.Instance.StartProcessing(String.Empty, BPManager.Instance.CurrentSession.EngineManager.CurrentEngine);
            }
            else
            {
                // Otherwise the whole current session is published to XML and handed to the
                // adapter with the current engine.
                string sessionXml = GenerateSessionXml();
                BPSessionAdapter.Instance.StartProcessing(sessionXml, BPManager.Instance.CurrentSession.EngineManager.CurrentEngine);
            }
            // The totals restart only after the adapter call returns, so a call that throws leaves
            // the previous totals in place.
            currentStats = ScanningStats.Start();

            currentStoringStats = Runtime.StoringStats.Start();
        }

        #region ISessionProcessor Members

        /// <summary>
        /// Attached by OnSessionChanged. It stops the scanning totals when the engine stops, then
        /// refreshes navigation commands.
        /// </summary>
        private void EngineManager_EngineStopped(object sender, System.EventArgs e)
        {
            if (currentStats != null)
                currentStats.Stop();

            BPManager.Instance.Commands.UpdateNavigation();
        }

        #endregion

        /// <summary>
        /// This method is typically only called when an auto-scan event has ended and 
        /// the user is controlling the saving of the double-sided pages
        /// </summary>
        /// <param name="deleteBlankPages">A value indicating whether the blank pages should be deleted</param>
        protected void FlushDoubleSidedDocuments(bool deleteBlankPages)
        {
            // Passes the flag to the adapter as its DELETEBLANKS property.
            BPSessionAdapter.Instance.SetProperty("DELETEBLANKS", deleteBlankPages);
        }

        public virtual void StopProcessing()
        {
            BPSessionAdapter.Instance.StopProcessing();

            //  Adding this check so we don't report stats twice.
            //  OnProcessingStopped will be called by the scanner, and since
            //  we've already called currentStats.Stop, OnProcessingStopped
            //  won't cause stats to be generated.
            if (currentStats != null)
                currentStats.Stop();
        }

        public virtual void CancelProcessing()
        {
            BPSessionAdapter.Instance.CancelProcessing();

            //  Adding this check so we don't report stats twice.
            //  OnProcessingStopped will be called by the scanner, and since
            //  we've already called currentStats.Stop, OnProcessingStopped
            //  won't cause stats to be generated.
            if (currentStats != null)
                currentStats.Stop();
        }

        protected virtual void ReportProcessingSummary()
        {
            // Nothing is written without an output view or scanning totals.
            IOutputView outputView = BPManager.Instance.OutputViewer;
            if (outputView != null && currentStats != null)
            {
                outputView.Write(Resources.ProcessingSummary);
                outputView.Write(String.Format(Thread.CurrentThread.CurrentCulture, Resources.ReportDocumentsCreated, currentStats.TotalDocs.ToString()));
                outputView.Write(String.Format(Thread.CurrentThread.CurrentCulture, Resources.PagesProcessedSummary, currentStats.TotalPages));
                outputView.Write(String.Format(Thread.CurrentThread.CurrentCulture, Resources.ProcessErrorsSummary, currentStats.ErrorCount));
                outputView.Write(Environment.NewLine);
            }
        }

        public virtual Page TestProcesses(string processesXml, string imageFile)
        {
            try
            {
                // A missing or empty image file, empty processes XML, or a nonexistent file gives
                // null before any processing.
                if (String.IsNullOrEmpty(imageFile) || String.IsNullOrEmpty(processesXml) || !File.Exists(imageFile))
                    return null;

                FileInfo info = new FileInfo(imageFile);
                if (info.Length == 0)
                {
                    return null;
                }

                // Raised only around the adapter call. The finally clears it on every exit, the
                // early returns included.
                this.isProcessing = true;

                // The page XML has only the image; the text and location elements are empty.
                string retXml = BPSessionAdapter.Instance.ProcessPage(processesXml, this.CreatePageXml(imageFile));

                if (!String.IsNullOrEmpty(retXml))
                    return ConstructPage(retXml, null);
            }
            finally
            {
                this.isProcessing = false;
            }

            return null;
        }

        /// <summary>
        /// Runs the processes on a sample page made of the image with its OCR text and word
        /// locations; <paramref name="parentImageId"/> is the number of the sample image the page
        /// was made from (-1 for none).
        /// </summary>
        public virtual Page TestProcesses(string processesXml, string imageFile, string textFile, string locFile, int parentImageId)
        {
            // These checks run before the try, so an early return leaves isProcessing as it was.
            if (String.IsNullOrEmpty(imageFile) || String.IsNullOrEmpty(processesXml) || !File.Exists(imageFile) || new FileInfo(imageFile).Length == 0)
                return null;
            try
            {
                this.isProcessing = true;
                // The parent image number becomes a ParentImageID attribute only when it is zero
                // or more.
                string retXml = BPSessionAdapter.Instance.ProcessPage(processesXml, this.CreatePageXml(imageFile, textFile, locFile, parentImageId));
                if (!String.IsNullOrEmpty(retXml))
                    return ConstructPage(retXml, null, null, true);
            }
            finally
            {
                this.isProcessing = false;
            }
            return null;
        }

        /// <summary>
        /// Runs the processes on a document made of the electronic file and returns the document
        /// they give, with its pages; null when there is nothing to test.
        /// </summary>
        public virtual IDocument TestEDocProcess(string processesXml, string edocFile)
        {
            // A missing file or empty processes XML gives null without touching isProcessing.
            if (String.IsNullOrEmpty(edocFile) || String.IsNullOrEmpty(processesXml) || !File.Exists(edocFile))
                return null;
            try
            {
                this.isProcessing = true;
                string docXml;
                using (StringWriter stringWriter = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(stringWriter))
                    {
                        // A minimal document: for "C:\in\scan.pdf" it is named "scan" and carries
                        // the full path in ElectronicFile.
                        writer.WriteStartElement("Document");
                        writer.WriteAttributeString("Name", Path.GetFileNameWithoutExtension(edocFile));
                        writer.WriteElementString("ElectronicFile", edocFile);
                        writer.WriteEndElement();
                    }
                    docXml = stringWriter.ToString();
                }
                string retXml = BPSessionAdapter.Instance.ProcessDocument(processesXml, docXml);
                if (String.IsNullOrEmpty(retXml))
                    return null;
                // Each page the document XML lists is built with its status messages and added to
                // the document. In this class ConstructDocument returns null unless
                // ReadDocumentData is overridden.
                return ConstructDocument(retXml, null, (document, pageNumber, pageXml) => document.Add(ConstructPage(pageXml, document, null, true)));
            }
            finally
            {
                this.isProcessing = false;
            }
        }

        /// <summary>
        /// Stores the item with the options: the hooks before and after the store run around it,
        /// and a document or folder is stored through the hooks that take the options.
        /// </summary>
        public bool StoreItem(IRevisionItem item, StoreDocumentOptions options)
        {
            // A null item gives false, and null options become defaults, before any hook runs.
            if (item == null)
                return false;
            if (options == null)
                options = new StoreDocumentOptions();

            // Runs outside the try, so if it throws, OnAfterStoreItem does not run. Once inside
            // the try, the finally runs it on every exit.
            OnBeforeStoreItem(item, options);
            try
            {
                IDocument document = item as IDocument;
                if (document != null)
                {
                    // A refusal here returns false without storing or deleting anything.
                    if (!OnBeforeStoreDocument(document, options))
                        return false;
                    StoreDocumentResult result = OnStoreDocument(document, options);
                    // The reported result needs both the hook and the store to succeed. The
                    // removal from the folder depends on the store's success alone.
                    bool stored = OnAfterStoreDocument(result, document, options) && result.Success;
                    if (result.Success)
                        DeleteDocumentAfterStore(document, options);
                    return stored;
                }
                Folder folder = item as Folder;
                if (folder != null)
                    return OnStoreFolder(folder, options);
                // Other item types go to OnStoreItem, which has its own guard and restarts the
                // storing totals.
                return OnStoreItem(item);
            }
            finally
            {
                OnAfterStoreItem(item, options);
            }
        }

        /// <summary>
        /// Reports an error met while storing the document: it is shown, given against the
        /// document in the output view and counted as a storing error.
        /// </summary>
        protected virtual void ShowError(Exception ex, IDocument document, StoreDocumentOptions options)
        {
            // Shows the exception, adds it to the output view against the document when both
            // exist, and counts one storing error when totals exist.
            BaseProject.ShowErrorMessage(ex);
            IOutputView outputView = BPManager.Instance.OutputViewer;
            if (outputView != null && document != null)
                outputView.AddMessage(new OutputMessage(ex.Message, OutputMessageType.Error, document));
            if (currentStoringStats != null)
                currentStoringStats.RecordError();
        }

        /// <summary>
        /// Scan a page and insert it into the current session at the location specified by the pageNumber zero-based index.
        /// </summary>
        /// <param name="pageNumber"></param>
        public Page ScanInsertPage(int pageNumber)
        {
            // Needs an open session with a current engine. An empty scan result gives null.
            string pageXml = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ScanSinglePage();
            if (String.IsNullOrEmpty(pageXml))
                return null;

            // Generate the "Rescan" process to tell the session we are scanning in another page and inserting it at this page number.
            string processXml = GenerateRescanPageXml(pageNumber);
            // In this class the rescan XML is empty, so the page is not sent to the adapter.
            if (!String.IsNullOrEmpty(processXml))
                pageXml = BPSessionAdapter.Instance.ProcessPage(processXml, pageXml);

            if (String.IsNullOrEmpty(pageXml))
                return null;

            IDocument parDocument = BPManager.Instance.CurrentItem as IDocument;
            // The page is read for the current document only when the current item is one. It is
            // numbered one past that document's count but is not added to it here.
            return ConstructPage(pageXml, parDocument);
        }

        public virtual void RescanPage(IDocument parentDocument, Page page)
        {
            // The ids are taken first; the stored page XML is updated under them at the end.
            string docId = ((IStorageItem)parentDocument).Id;
            string pageId = ((IStorageItem)page).Id;

            string pageXml = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ScanSinglePage();
            if (String.IsNullOrEmpty(pageXml))
                return;

            // The rescan process gets the page's index in its document.
            string rescanPageXML = GenerateRescanPageXml(parentDocument.IndexOf(page));
            if (!String.IsNullOrEmpty(rescanPageXML))
                pageXml = BPSessionAdapter.Instance.ProcessPage(rescanPageXML, pageXml);

            if (String.IsNullOrEmpty(pageXml))
                return;

            // The elements are looked for in order (image, text, location, annotation) on a
            // forward-only reader. A file element is replaced only when present; its old file is
            // deleted first. A missing element clears the path but leaves the old file on disk.
            using (XmlReader pageReader = XmlReader.Create(new StringReader(pageXml)))
            {
                if (pageReader.ReadToFollowing("ImageFile"))
                {
                    string newFile = pageReader.ReadElementString();
                    if (!String.IsNullOrEmpty(page.ImageFile) && File.Exists(page.ImageFile))
                        File.Delete(page.ImageFile);
                    page.ImageFile = newFile;
                }
                else
                    page.ImageFile = string.Empty;

                if (pageReader.ReadToFollowing("TextFile"))
                {
                    string newFile = pageReader.ReadElementString();
                    if (!String.IsNullOrEmpty(page.TextFile) && File.Exists(page.TextFile))
                        File.Delete(page.TextFile);
                    page.TextFile = newFile;
                }
                else
                    page.TextFile = string.Empty;

                if (pageReader.ReadToFollowing("LocationFile"))
                {
                    string newFile = pageReader.ReadElementString();
                    if (!String.IsNullOrEmpty(page.LocationFile) && File.Exists(page.LocationFile))
                        File.Delete(page.LocationFile);
                    page.LocationFile = newFile;
                }
                else
                    page.LocationFile = string.Empty;

                if (pageReader.ReadToFollowing("AnnotationFile"))
                {
                    string newFile = pageReader.ReadElementString();
                    if (!String.IsNullOrEmpty(page.AnnotationFile) && File.Exists(page.AnnotationFile))
                        File.Delete(page.AnnotationFile);
                    page.AnnotationFile = newFile;
                }
                else
                    page.AnnotationFile = string.Empty;
            }

            // The open viewers are pointed at the new files so the rescan shows at once.
            if (BPManager.Instance.ImageViewer != null)
                BPManager.Instance.ImageViewer.CurrentImageFile = page.ImageFile;

            if (BPManager.Instance.TextViewer != null)
                BPManager.Instance.TextViewer.CurrentTextFile = page.TextFile;

            if (BPManager.Instance.ThumbnailViewer != null)
                BPManager.Instance.ThumbnailViewer.UpdatePage(page);

            // The stored XML for the page is replaced by the rescanned XML.
            this.StorageManager.UpdatePage(docId, pageId, pageXml);
        }

        /// <summary>
        /// Set by ResumeScanning; cleared by StartProcessing and OnProcessingStopped.
        /// </summary>
        bool isResuming;

        public bool CanResume
        {
            get
            {
                // Resuming needs the adapter to allow it and a document still being scanned.
                return BPSessionAdapter.Instance.CanResume && this.CurrentScanDocument != null;
            }
        }

        public bool IsResumeScanning
        {
            get { return isResuming; }
        }

        public virtual void ResumeScanning()
        {
            // Like StartProcessing, does nothing while a run is active.
            if (currentStats != null && currentStats.IsActive)
            {
                return;
            }

            isResuming = true;

            string sessionXml = GenerateSessionXml();
            // Unlike StartProcessing, this path does not touch the prog id or the storing totals.
            BPSessionAdapter.Instance.ResumeProcessing(sessionXml, BPManager.Instance.CurrentSession.EngineManager.CurrentEngine);

            // Resumes stats from an earlier StartProcessing; with no earlier run new stats are
            // started here.
            if (currentStats != null)
                currentStats.Resume();
            else
                currentStats = Runtime.ScanningStats.Start();
        }

        public Page ScanSinglePage()
        {
            // The page belongs to no document, so its messages are numbered 0 and it is not added
            // anywhere.
            string pageXml = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ScanSinglePage();
            if (!String.IsNullOrEmpty(pageXml))
                return ConstructPage(pageXml, null);

            return null;
        }

        public virtual void ProcessUnidentifiedPage(string pageXml)
        {
            // Counts the page through the RecordPage overload that takes true.
            if (currentStats != null)
                currentStats.RecordPage(true);
        }

        #endregion Processing/Scanning

        #region Clean-up

        public virtual bool CleanupItem(ISessionItem item, DeleteItemOptions options)
        {
            // The base ignores the options and forwards to the overload without them.
            return CleanupItem(item);
        }

        protected virtual void CleanupStorageFiles(DocumentRevision docManager, DeleteItemOptions options)
        {
            // The base ignores the options.
            CleanupStorageFiles(docManager);
        }

        protected virtual bool OnDeleteRepository(Repository repository, DeleteItemOptions options)
        {
            // Enumerating a repository yields its folders; each folder's documents go through
            // OnDeleteDocument.
            foreach (Folder fol in repository)
            {
                this.DeleteFolderDocuments(fol);
            }
            // Returns true without checking whether each document was deleted.
            return true;
        }

        protected virtual bool OnDeleteFolder(Folder folder, DeleteItemOptions options)
        {
            this.DeleteFolderDocuments(folder);
            return true;
        }

        protected virtual bool OnDeleteDocument(IDocument document, DeleteItemOptions options)
        {
            // Errors are shown inside the single-argument overload, so this always reports true.
            this.OnDeleteDocument(document);
            return true;
        }

        public bool CleanupItem(ISessionItem item)
        {
            // Only pages, documents and document revisions are handled; any other item type is
            // accepted and ignored. The result is always true.
            if (item.ItemType == SessionItemType.Page)
                OnDeletePage(item as Page);

            if (item.ItemType == SessionItemType.Document)
                OnDeleteDocument(item as IDocument);

            if (item.ItemType == SessionItemType.DocumentRevision)
                CleanupStorageFiles((DocumentRevision)item);

            return true;
        }

        protected virtual void OnDeleteDocument(IDocument document)
        {
            try
            {
                if (document != null)
                {
                    // The stored XML is deleted first, then the item itself.
                    this.StorageManager.DeleteStoredDocument(((IStorageItem)document).Id);
                    ((IStorageItem)document).Delete();
                }

                // Clearing the scan document raises the change hooks when the deleted document was
                // the one being scanned.
                if (CurrentScanDocument == document)
                    CurrentScanDocument = null;
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown, named by the document or by Errors.Null when it
                // has no name.
                string docName = document == null || string.IsNullOrEmpty(document.Name) ? Errors.Null : document.Name;
                BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(213, ex, docName));
            }
        }

        protected virtual bool OnDeletePage(Page page)
        {
            if (page != null)
            {
                ((IStorageItem)page).Delete();
            }
            return true;
        }

        void CleanupStorageFiles(DocumentRevision docManager)
        {
            // Walks the revision's items: repositories through their folders, folders through
            // OnDeleteDocument, and loose documents deleted directly. Loose documents skip the
            // storage manager and the scan-document check.
            foreach (IRevisionItem revItem in docManager)
            {
                if (revItem is Repository)
                {
                    foreach (Folder fol in (Repository)revItem)
                    {
                        this.DeleteFolderDocuments(fol);
                    }
                }
                else if (revItem is Folder)
                {
                    this.DeleteFolderDocuments((Folder)revItem);
                }
                else if (revItem is IDocument)
                {
                    ((IStorageItem)revItem).Delete();
                }
            }
        }

        void DeleteFolderDocuments(Folder fol)
        {
            // Goes through OnDeleteDocument, so overrides of it apply to folder contents as well.
            foreach (IDocument doc in fol)
            {
                this.OnDeleteDocument(doc);
            }
        }

        #endregion Clean-up

        /// <summary>
        /// Load any documents with images from a previous session.
        /// This method will be called when the initial session file was null.
        /// </summary>
        public virtual void LoadRecoveredDocuments()
        {

        }

        protected virtual string GenerateRescanPageXml(int pageNumber)
        {
            // An empty string means no rescan process, so ScanInsertPage and RescanPage use the
            // scanned XML as it is.
            return String.Empty;
        }

        protected virtual string GenerateSessionXml()
        {
            // The cast needs the current session to implement IBPPublisher.
            IBPPublisher publisher = (IBPPublisher)BPManager.Instance.CurrentSession;
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(stringWriter))
                {
                    // The writer is disposed before the string is read, so everything it wrote is
                    // flushed into the string.
                    publisher.Publish(writer, null);
                }
                string sessionXml = stringWriter.ToString();
                return sessionXml;
            }
        }

        /// <summary>
        /// Reads a page from its XML for the document and gives it the key; with
        /// <paramref name="readStatusMessages"/> the status messages the processes wrote into the XML
        /// are reported.
        /// </summary>
        public virtual Page ConstructPage(string pageXml, IDocument document, string pageKey, bool readStatusMessages)
        {
            Page page = CreatePageObject();
            // Only a non-empty key replaces the page's own key.
            if (!String.IsNullOrEmpty(pageKey))
                ((ISessionItem)page).Key = pageKey;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            using (XmlReader pageReader = XmlReader.Create(new StringReader(pageXml), settings))
            {
                ReadPageFiles(pageReader, page);
            }

            if (readStatusMessages)
            {
                // The page is not yet in the document, so it gets the count plus one: a document
                // with 2 pages gives page 3. With no document it is 0.
                int pageNumber = document == null ? 0 : ((ICollection<Page>)document).Count + 1;
                // force is false, so messages are reported only while a message viewer exists.
                ReadStatusMessages(pageXml, document, page, pageNumber, pageKey, false);
            }
            return page;
        }

        /// <summary>
        /// Reports the status messages that the processes wrote into the page XML, as messages of
        /// the page of the document (a zero page number gives the shorter format). Unless
        /// <paramref name="force"/> is set, they are reported only while a message view is shown.
        /// </summary>
        protected virtual void ReadStatusMessages(string pageXml, IDocument document, Page page, int pageNumber, string pageKey, bool force)
        {
            // Messages are dropped when no message viewer exists, unless force is set.
            if (!force && BPManager.Instance.OutputMessageViewer == null)
                return;

            string documentName = document == null ? String.Empty : ((INamedItem)document).Name;
            Guid documentKey = Guid.Empty;
            // A key that is not a GUID leaves Guid.Empty.
            if (document != null)
                Guid.TryParse(document.Key, out documentKey);
            Guid pageGuid = Guid.Empty;
            // An explicit key wins; otherwise the page's own key is used.
            Guid.TryParse(String.IsNullOrEmpty(pageKey) && page != null ? ((ISessionItem)page).Key : pageKey, out pageGuid);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            using (XmlReader reader = XmlReader.Create(new StringReader(pageXml), settings))
            {
                // Stops when there is no StatusMessages element, when it is empty, or when it has
                // no StatusMessage child.
                if (!reader.ReadToFollowing("StatusMessages") || reader.IsEmptyElement || !reader.ReadToDescendant("StatusMessage"))
                    return;
                do
                {
                    string processName = reader.GetAttribute("ProcessName");
                    string msgType = reader.GetAttribute("MessageType");
                    if (reader.ReadToDescendant("Message"))
                    {
                        string msgStr = reader.ReadString();
                        int msgInt;
                        OutputMessageType type = OutputMessageType.Information;
                        // A numeric MessageType of 1 gives an error and 2 a warning. Any other
                        // number, a missing value or a non-number gives information.
                        if (int.TryParse(msgType, out msgInt))
                        {
                            if ((StatusMessageType)msgInt == StatusMessageType.Error)
                                type = OutputMessageType.Error;
                            else if ((StatusMessageType)msgInt == StatusMessageType.Warning)
                                type = OutputMessageType.Warning;
                        }
                        ReportMessage(new OutputMessage(msgStr, type, -1, processName, documentName, documentKey, pageNumber, pageGuid, String.Empty, Guid.Empty));
                        // Moves past the message before the next StatusMessage sibling is searched
                        // for.
                        reader.Read();
                    }
                } while (reader.ReadToNextSibling("StatusMessage"));
            }
        }

        /// <summary>
        /// Reads the image, text, location and annotation files of the page, in that order.
        /// </summary>
        private static void ReadPageFiles(XmlReader reader, Page page)
        {
            // ImageFile is found anywhere ahead. The later elements must follow it as siblings. If
            // ImageFile is missing, the reader is at the end and nothing else is read.
            if (reader.ReadToFollowing("ImageFile"))
                page.ImageFile = reader.ReadElementString();
            // ReadElementString leaves the reader on the next node, which may already be the
            // wanted element; checking Name first stops ReadToNextSibling from skipping past it.
            if (String.Compare(reader.Name, "TextFile") == 0 || reader.ReadToNextSibling("TextFile"))
                page.TextFile = reader.ReadElementString();
            if (String.Compare(reader.Name, "LocationFile") == 0 || reader.ReadToNextSibling("LocationFile"))
                page.LocationFile = reader.ReadElementString();
            if (String.Compare(reader.Name, "AnnotationFile") == 0 || reader.ReadToNextSibling("AnnotationFile"))
                page.AnnotationFile = reader.ReadElementString();
        }

        protected virtual Page ConstructPage(string pageXml, IDocument document)
        {
            // Unlike the overload with a key, this one reads status messages from the same reader
            // and only while a message viewer exists.
            Page page = CreatePageObject();

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            using (XmlReader pageReader = XmlReader.Create(new StringReader(pageXml), settings))
            {
                ReadPageData(pageReader, page, document);
            }
            return page;
        }

        protected void ReadPageData(XmlReader reader, Page page, IDocument document)
        {
            int pageNumber = 0;
            if (document != null)
            {
                // Counted before the page is added, so callers that add afterwards get 1, 2, 3.
                pageNumber = document.Count + 1;
            }

            ReadPageFiles(reader, page);

            // Without a message viewer, only the page files are read and the reader stops after
            // them.
            if (BPManager.Instance.OutputMessageViewer != null)
            {
                if (reader.ReadToFollowing("StatusMessages"))
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (reader.ReadToDescendant("StatusMessage"))
                        {
                            do
                            {
                                string processName = reader.GetAttribute("ProcessName");
                                string msgType = reader.GetAttribute("MessageType");
                                if (reader.ReadToDescendant("Message"))
                                {
                                    string msgStr = reader.ReadString();

                                    StatusMessageType statMsgType = StatusMessageType.Information;
                                    int msgInt;
                                    // Maps through StatusMessageType; a missing or non-numeric
                                    // value stays information, and any number outside the enum
                                    // falls to information as well.
                                    if (int.TryParse(msgType, out msgInt))
                                        statMsgType = (StatusMessageType)msgInt;

                                    OutputMessageType type;
                                    switch (statMsgType)
                                    {
                                        case StatusMessageType.Error:
                                            type = OutputMessageType.Error;
                                            break;
                                        case StatusMessageType.Warning:
                                            type = OutputMessageType.Warning;
                                            break;
                                        case StatusMessageType.Information:
                                            type = OutputMessageType.Information;
                                            break;
                                        default:
                                            type = OutputMessageType.Information;
                                            break;
                                    }

                                    // This constructor takes the document and page objects, not
                                    // the names and keys ReadStatusMessages passes.
                                    ReportMessage(new OutputMessage(msgStr, type, -1, processName, document, page, pageNumber));
                                    reader.Read();
                                }
                            } while (reader.ReadToNextSibling("StatusMessage"));
                        }
                    }
                }
            }
        }

        protected virtual void ReportMessage(OutputMessage outputMessage)
        {
            IOutputMessageView view = BPManager.Instance.OutputMessageViewer;
            if (view == null)
                return;

            // The message text is rewritten in place: a positive page number uses the format with
            // document name and page number, otherwise only the process name and text are used.
            if (outputMessage.PageNumber > 0)
                outputMessage.Message = string.Format(Resources.ProcessPageErrorFormat, outputMessage.Process, outputMessage.DocumentName, outputMessage.PageNumber, outputMessage.Message);
            else
                outputMessage.Message = string.Format(Resources.ProcessErrorFormat, outputMessage.Process, outputMessage.Message);

            view.AddMessage(outputMessage);

            IBPOptionsEx optionsEx = BPManager.Instance.Options as IBPOptionsEx;
            // Errors open the pane when ShowOutputPaneOnError is set. Warnings do so only with
            // IBPOptionsEx options and its warning option.
            bool showOutputPane = BPManager.Instance.Options.ShowOutputPaneOnError && outputMessage.Type == OutputMessageType.Error;
            if (optionsEx != null)
            {
                showOutputPane |= (optionsEx.ShowOutputPaneOnWarning && outputMessage.Type == OutputMessageType.Warning);
            }

            if (showOutputPane)
                ActivateWindow(view);
        }

        delegate void ActivateDelegate(IBackendItem item);

        protected virtual void ActivateWindow(IBackendItem item)
        {
            if (BPManager.Instance.MainForm == null)
                return;

            // Invoke is synchronous, so a call from a worker thread waits until the main form has
            // activated the item.
            if (BPManager.Instance.MainForm.InvokeRequired)
                BPManager.Instance.MainForm.Invoke(new ActivateDelegate(ActivateWindow), item);
            else
                BPManager.Instance.MainForm.Activate(item);
        }

        #region Utility Methods
        string CreatePageXml(string imageFile)
        {
            // No text or location files and no parent image id.
            return CreatePageXml(imageFile, String.Empty, String.Empty, -1);
        }

        string CreatePageXml(string imageFile, string textFile, string locFile, int parentImageId)
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(stringWriter))
                {
                    // Writes the elements in the order ReadPageFiles expects: image, text,
                    // location, annotation, followed by empty TokenManager and StatusMessages
                    // elements.
                    writer.WriteStartElement("Page");
                    // -1 or below writes no ParentImageID attribute.
                    if (parentImageId >= 0)
                        writer.WriteAttributeString("ParentImageID", parentImageId.ToString());
                    writer.WriteElementString("ImageFile", imageFile);
                    writer.WriteElementString("TextFile", textFile ?? String.Empty);
                    writer.WriteElementString("LocationFile", locFile ?? String.Empty);
                    writer.WriteElementString("AnnotationFile", String.Empty);
                    writer.WriteElementString("TokenManager", String.Empty);
                    writer.WriteElementString("StatusMessages", String.Empty);
                    writer.WriteEndElement();
                    // The return is inside the using blocks, so the writer is flushed explicitly
                    // before the string is taken.
                    writer.Flush();
                    return stringWriter.ToString();
                }
            }
        }
        #endregion

        protected virtual void OnBeforeSessionChanged(ISession session)
        {
            if (subscribedToEngineEvents)
            {
                // Detaches from the session still current, before ChangeSession replaces it.
                BPManager.Instance.CurrentSession.EngineManager.EngineStopped -= new EventHandler(EngineManager_EngineStopped);
                subscribedToEngineEvents = false;
            }
        }

        protected virtual void OnSessionChanged(ISession session)
        {
            //  Setup the MainForm UI
            if (BPManager.Instance.MainForm != null)
            {
                //  If the session is null, we're switching sessions, so don't go 
                //  any farther.
                BPManager.Instance.MainForm.ToolStripContainer.ContentPanel.Visible = (session != null);
            }

            // An existing current item is kept; only an empty one gets StartupItem.
            if (BPManager.Instance.CurrentItem == null)
            {
                BPManager.Instance.CurrentItem = StartupItem;
            }

            if (BPManager.Instance.SessionTreeViewer != null)
            {
                BPManager.Instance.SessionTreeViewer.SetSession(session);
                if (BPManager.Instance.SessionTree != null)
                    BPManager.Instance.SessionTree.Visible = (session != null);
                BPManager.Instance.SessionTreeViewer.SelectedItem = StartupItem;
            }

            if (BPManager.Instance.ThumbnailViewer != null)
            {
                BPManager.Instance.ThumbnailViewer.TreeItem = BPManager.Instance.CurrentItem;
                BPManager.Instance.ThumbnailViewer.Visible = (session != null);
            }

            if (BPManager.Instance.CurrentSession != null)
            {
                // Attached only when a session is open, which leaves nothing to detach after a
                // switch to null.
                BPManager.Instance.CurrentSession.EngineManager.EngineStopped += new EventHandler(this.EngineManager_EngineStopped);
                subscribedToEngineEvents = true;
            }

            if (BPManager.Instance.PropertyViewer != null)
            {
                BPManager.Instance.PropertyViewer.Visible = (session != null);
                // A closed session (null) leaves no current item, hence no designer for the viewer to load.
                if (session != null)
                {
                    // Needs a designer for the current item to take the title from.
                    BPManager.Instance.PropertyViewer.Title = BPManager.Instance.CurrentItemDesigner.PropertyViewerTitle;
                    LoadInitialItem(BPManager.Instance.PropertyViewer);
                }
            }

            BPManager.Instance.Commands?.UpdateNavigation();
        }

        protected virtual void LoadInitialItem(IPropertyViewer viewer)
        {
            // A loading placeholder is the first item the property viewer shows.
            viewer.Item = new PropertyLoadingScreen();
        }

        #region ISessionProcessor Members

        /// <summary>
        /// Called with each scanned page's XML; the base does nothing.
        /// </summary>
        public virtual void ProcessScannedPage(string pageXml)
        {

        }

        public virtual void ProcessScannedImage(ISessionItem target, string imageFile)
        {
            // Every scanned image counts as a page, even for target types that are then ignored.
            if (currentStats != null)
                currentStats.RecordPage();

            if (target.ItemType == SessionItemType.SampleImages)
                this.ScanNewSampleImage(target as SampleImages, imageFile);
            else if (target.ItemType == SessionItemType.SampleImage)
                this.ReplaceSampleImage(target as SampleImage, imageFile);
            else if (target.ItemType == SessionItemType.Page)
            {
                // The page's image is not changed here; the item is only refreshed.
                ReplacePageImage(target as Page);
            }
        }

        void ReplaceSampleImage(SampleImage sampleImage, string imageFile)
        {
            sampleImage.ImageFile = imageFile;

            this.OnAfterReplaceSampleImage(sampleImage);
        }

        void ScanNewSampleImage(SampleImages sampleImages, string imageFile)
        {
            // The imported image is added to the tree and selected by the hook.
            SampleImage newSi = sampleImages.ImportSampleImage(imageFile);

            this.OnAfterScanNewSampleImage(sampleImages, newSi);
        }

        void ReplacePageImage(Page page)
        {
            this.OnAfterReplacePageImage(page);
        }

        protected virtual void OnAfterScanNewSampleImage(SampleImages sampleImages, SampleImage image)
        {
            // Adds the new image under its collection and then selects it.
            BPManager.Instance.ItemProcessor.AddItem(sampleImages, image);
            BPManager.Instance.ItemProcessor.SelectItem(image);
        }

        protected virtual void OnAfterReplaceSampleImage(SampleImage sampleImage)
        {
            BPManager.Instance.ItemProcessor.UpdateItem(sampleImage);
        }

        protected virtual void OnAfterReplacePageImage(Page page)
        {
            BPManager.Instance.ItemProcessor.UpdateItem(page);
        }

        #endregion
        #region Storing
        public bool StoreItem(IRevisionItem item)
        {
            // Goes straight to OnStoreItem, without the option hooks or the removal step of the
            // overload with options.
            if (item == null)
                return false;

            return OnStoreItem(item);
        }

        protected virtual bool OnStoreImmediately(Document doc)
        {
            try
            {
                // Thumbnails are paused around the store and resumed even if it throws.
                if (BPManager.Instance.ThumbnailViewer != null)
                    BPManager.Instance.ThumbnailViewer.Pause();

                return OnStoreDocument(doc);
            }
            finally
            {
                if (BPManager.Instance.ThumbnailViewer != null)
                    BPManager.Instance.ThumbnailViewer.Resume();
            }
        }

        protected virtual bool OnStoreItem(IRevisionItem item)
        {
            // A store already running makes this return false without storing.
            if (this.isStoring)
                return false;

            this.isStoring = true;
            bool successfulStore = true;

            // Totals restart for every call, unlike OnBeforeStoreItem, which keeps active ones.
            currentStoringStats = Runtime.StoringStats.Start();
            if (BPManager.Instance.ThumbnailViewer != null)
                BPManager.Instance.ThumbnailViewer.Pause();

            if (BPManager.Instance.ItemProcessor != null)
                BPManager.Instance.ItemProcessor.SelectItem(BPManager.Instance.CurrentSession.DocumentManager);

            try
            {
                switch (item.ItemType)
                {
                    case SessionItemType.DocumentRevision:
                        // Stores the session's own document revision, not the item passed in.
                        DocumentRevision documentManager = BPManager.Instance.CurrentSession.DocumentManager;
                        successfulStore &= OnStoreDocumentManager(documentManager);
                        break;
                    case SessionItemType.Repository:
                        successfulStore &= OnStoreRepository((Repository)item);
                        break;
                    case SessionItemType.Folder:
                        successfulStore &= OnStoreFolder((Folder)item);
                        break;
                    case SessionItemType.Document:
                        successfulStore &= OnStoreDocument((Document)item);
                        // Other item types store nothing and report true.
                        break;
                }
            }
            finally
            {
                // The finally resets the flag, stops the totals and resumes thumbnails even when a
                // store throws; the exception still propagates.
                this.isStoring = false;

                if (currentStoringStats != null)
                    currentStoringStats.Stop();

                if (BPManager.Instance.ThumbnailViewer != null)
                    BPManager.Instance.ThumbnailViewer.Resume();
            }

            return successfulStore;
        }

        protected virtual bool OnStoreDocumentManager(DocumentRevision docManager)
        {
            bool successfulStore = true;

            int currentCount = docManager.Count;
            int currentIndex = 0;
            // The index moves on only when the count is unchanged. A store that removes its child
            // slides the next one into the same index: with 3 children, storing the first and
            // removing it leaves 2 and keeps the index at 0. The loop stops at the first failure.
            while (docManager.Count > 0 && currentIndex < currentCount && successfulStore)
            {
                Repository repository = (Repository)docManager[currentIndex];
                successfulStore &= OnStoreRepository(repository);
                if (docManager.Count == currentCount)
                {
                    currentIndex++;
                }
                currentCount = docManager.Count;
            }
            return successfulStore;
        }

        protected virtual bool OnStoreRepository(Repository repository)
        {
            bool successfulStore = true;
            int currentCount = repository.Count;
            int currentIndex = 0;

            // Same index rule as the revision loop: folders that disappear while being stored are
            // not skipped over.
            while (repository.Count > 0 && currentIndex < currentCount && successfulStore)
            {
                Folder folder = repository[currentIndex];
                successfulStore &= OnStoreFolder(folder);
                if (repository.Count == currentCount)
                {
                    currentIndex++;
                }
                currentCount = repository.Count;
            }
            return successfulStore;
        }

        protected virtual bool OnStoreFolder(Folder folder)
        {
            bool successfulStore = true;

            int currentCount = folder.Count;
            int currentIndex = 0;

            // Stored documents are removed from their folder, so the index usually stays at 0
            // while the count falls to zero. It stops at the first failed document.
            while (currentCount > 0 && currentIndex < currentCount && successfulStore)
            {
                Document document = (Document)folder[currentIndex];
                successfulStore &= OnStoreDocument(document);
                if (folder.Count == currentCount)
                {
                    currentIndex++;
                }
                currentCount = folder.Count;
            }
            return successfulStore;
        }

        protected virtual bool OnStoreDocument(Document document)
        {
            try
            {
                IStorageItem docInfo = document;

                List<string> invalidReasons = new List<string>();
                // Collects the reasons for an invalid document, which are reported if it cannot be
                // stored.
                document.Validate(invalidReasons);

                if (docInfo.CanStore)
                {
                    DocumentClass docClass = document.DocumentClass;
                    // The class prepares the document before it is saved and stored.
                    if (docClass != null)
                        docClass.PrepareDocumentForStore(document, null);

                    // Only a modified document is saved before storing.
                    if (docInfo.IsModified)
                        docInfo.Save();

                    docClass.StoreDocument(document);

                    if (CurrentScanDocument == document)
                        CurrentScanDocument = null;

                    // A stored document leaves its folder; this is what the folder loops depend
                    // on.
                    if (document.Parent != null)
                        BPManager.Instance.ItemProcessor.DeleteItem(document);
                }
                else
                {
                    IOutputView outputView = BPManager.Instance.OutputViewer;
                    // A document that cannot be stored is reported only when it is invalid and an
                    // output view exists. Either way the method returns true, so the folder loops
                    // go on.
                    if (outputView != null && !document.IsValid)
                    {
                        string message = String.Format(Resources.StoringInvalidDocWarning, document.Name);
                        outputView.AddMessage(new OutputMessage(message, OutputMessageType.Error, -1, document));
                        foreach (string reason in invalidReasons)
                        {
                            outputView.AddMessage(new OutputMessage(reason, OutputMessageType.Error, -1, document));
                        }
                        this.StoringStats.RecordError();
                    }
                }
            }
            catch (BPStorageException se)
            {
                BaseProject.ShowErrorMessage(se);

                // Marking the document modified makes it count as needing a store again.
                document.MarkModified();
                return false;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);

                //  We had a failure storing the document.
                //  Mark the document as modified, so the UI knows to resave it.
                document.MarkModified();
                return false;
            }
            finally
            {
                // Lets the UI process messages after each document, on success and failure alike.
                Application.DoEvents();
            }

            return true;
        }

        protected virtual void OnBeforeStoreItem(IRevisionItem item, StoreDocumentOptions options)
        {
            // Totals run from the first item of a store request.
            if (currentStoringStats == null || !currentStoringStats.IsActive)
                currentStoringStats = Runtime.StoringStats.Start();
        }

        protected virtual void OnAfterStoreItem(IRevisionItem item, StoreDocumentOptions options)
        {
        }

        protected virtual bool OnStoreFolder(Folder folder, StoreDocumentOptions options)
        {
            return OnStoreFolder(folder);
        }

        protected virtual StoreDocumentResult OnStoreDocument(IDocument document, StoreDocumentOptions options)
        {
            return new StoreDocumentResult(OnStoreDocument(document as Document));
        }

        protected virtual bool OnBeforeStoreDocument(IDocument document, StoreDocumentOptions options)
        {
            return true;
        }

        /// <summary>
        /// The base accepts every result.
        /// </summary>
        protected virtual bool OnAfterStoreDocument(StoreDocumentResult result, IDocument document, StoreDocumentOptions options)
        {
            return true;
        }

        /// <summary>
        /// Takes a stored document out of its folder, as OnStoreDocument does for the documents it
        /// stores.
        /// </summary>
        protected virtual void DeleteDocumentAfterStore(IDocument document, StoreDocumentOptions options)
        {
            // Removes the document only while it still has a parent.
            if (document != null && document.Parent != null)
                BPManager.Instance.ItemProcessor.DeleteItem(document);
        }

        public virtual void DoneStoringDocument(string documentName, StoreDocumentResult result)
        {
            // The base ignores the result.
            DoneStoringDocument(documentName);
        }

        public bool IsStoring
        {
            get
            {
                return this.isStoring;
            }
        }
        #endregion Storing

        /// <summary>
        /// Numbers match the MessageType attribute: Error is 1, so Warning is 2 and Information is
        /// 3.
        /// </summary>
        enum StatusMessageType
        {
            Error = 1,
            Warning,
            Information
        }
        #endregion Protected Members
    }
}
