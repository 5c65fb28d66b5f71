using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Routes scanned documents and pages to document classes through the session adapter and
    /// raises events so the host can add, end or log documents and pages.
    /// </summary>
    public class QFDocumentProcessor
    {
        /// <summary>
        /// Resolved lazily by the SessionProcessor property; null until that property is first
        /// read.
        /// </summary>
        QFSessionProcessor sessionProcessor;
        /// <summary>
        /// Resolved lazily by the Logic property from the session processor; null until that
        /// property is first read.
        /// </summary>
        QFLogic processingLogic;

        /// <summary>
        /// Identifies the document (Document context).
        /// </summary>
        /// <param name="documentContextXml">The DocumentContextXml.</param>
        /// <returns>True, if document was identified, otherwise false.</returns>
        public bool IdentifyDocument(string documentContextXml)
        {
            try
            {
                // While scanning into an existing document, no document-level identification is
                // made and the caller gets false.
                if (this.SessionProcessor.ScanIntoDocument)
                {
                    return false;
                }

                // The open scan document is ended before a new one can be identified, so handlers
                // see EndDocument before any AddDocument.
                IDocument curDoc = this.SessionProcessor.CurrentScanDocument;
                if (curDoc != null)
                {
                    EndDocument?.Invoke(curDoc);
                }
                // Classes are tried in the class manager's order, and the first enabled class
                // whose criteria match wins; later classes are not tried.
                if (BPManager.Instance.CurrentSession.ClassManager.EnabledCount > 0)
                {
                    foreach (DocumentClass dc in BPManager.Instance.CurrentSession.ClassManager)
                    {
                        if (dc.Enabled)
                        {
                            string createdContext;
                            if (this.SessionProcessor.SessionAdapter.IdentifyDocument(dc.Name, documentContextXml, out createdContext))
                            {
                                var resultContext = BPContext.Load(createdContext);

                                // A do-nothing page reader, so constructing the document does not
                                // read any page content here.
                                var pageReader = new PageReader((IDocument targetDoc, int pageNumber, string pageXml) =>
                                {
                                });

                                IDocument document = this.SessionProcessor.ConstructDocument(resultContext.Document, dc, pageReader);

                                // The document is built even when nobody handles AddDocument;
                                // without a handler it is never added.
                                if ((AddDocument != null) && (document != null))
                                {
                                    AddDocument(document);
                                }

                                // Reports the identified document context; the method returns true
                                // only from this point.
                                this.ShowMessage(resultContext.Document, null, null, 0, string.Empty);
                                return true;
                            }

                            // No identification criteria meet this doc class.  Log it.
                            this.ShowMessage(createdContext, null, null, 0, string.Empty);
                        }
                    }
                }
                // Reached when no enabled class matched or none is enabled; the document is built
                // with no class and offered as unidentified, yet the method still returns false.
                var doc = this.SessionProcessor.ConstructDocument(documentContextXml, null, null);
                if (AddUnidentifiedDocument != null && doc != null)
                {
                    AddUnidentifiedDocument(doc);
                }
                return false;
            }
            catch (COMException exc)
            {
                // COM errors from the adapter are reported to the output views, while any other
                // exception goes to the error dialog; both cases return false.
                this.ReportMessage(new OutputMessage(exc.Message, OutputMessageType.Error));
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
            return false;
        }

        /// <summary>
        /// Identifies the page (Page context).
        /// </summary>
        /// <param name="pageContextXml">The PageContextXml.</param>
        /// <param name="pageKey">The page key.</param>
        /// <returns>The ContextXml, with the PageXml element containing the result.</returns>
        public string IdentifyPage(string pageContextXml, string pageKey)
        {
            // Both results stay null until one of the branches below sets them; createdClass may
            // remain null and means the page is unidentified.
            DocumentClass createdClass = null;
            BPContext resultContext = null;
            var curDoc = this.SessionProcessor.CurrentScanDocument;

            // Determine if we should attempt to identify the page.
            var shouldIdentify = Logic.ShouldIdentifyPage(pageContextXml, curDoc);
            // Stays true when no ShouldIdentifyPage handler exists, so only the logic's decision
            // applies.
            var okToIdentify = true;
            //If user has provided an identify event handler
            if (ShouldIdentifyPage != null)
            {
                // Setup the event data based on whether we should proceed and the
                // page xml provided.
                var eventData = new CancelEventArgs<string>(pageContextXml, true);
                // Cancel starts as the inverse of the logic's decision, so a handler that changes
                // nothing leaves that decision unchanged.
                eventData.Cancel = !shouldIdentify;
                // Provide a chance for the user to alter the result.
                ShouldIdentifyPage(shouldIdentify, eventData);

                // Check to see if the value has been changed.  If so put the new
                // value into the page context.
                if (pageContextXml != eventData.Value)
                {
                    // The handler may swap the page XML; it is written back into the page element
                    // so the context passed on carries the change.
                    var changedContext = BPContext.Load(pageContextXml);
                    changedContext.Page = eventData.Value;
                    pageContextXml = changedContext.ToString();
                }

                // Cancel is the opposite of the condition determined by the BPE to proceed
                // or not proceed with the identification.
                okToIdentify = !eventData.Cancel;
            }

            // Check the normal condition to identify the page.
            if (shouldIdentify)
            {
                // Check if user has cancelled the event.  If not, go ahead and identify.
                if (okToIdentify)
                {
                    // The string result of this call replaces the incoming context, so the
                    // returned XML carries the identified page.
                    this.IdentifyPage(pageContextXml, out createdClass, out resultContext, pageKey);

                    // Convert the resulting context back to a string.
                    pageContextXml = resultContext.ToString();
                }
                else
                {
                    // Cancelled by the handler: no class is given, which makes the page count as
                    // unidentified below.
                    createdClass = null;
                    resultContext = BPContext.Load(pageContextXml);
                }
            }
            else
            {
                // Identification was skipped, so the page inherits the class of the open document,
                // if it has one.
                if (curDoc != null && curDoc.DocumentClass != null)
                {
                    createdClass = curDoc.DocumentClass;
                }
                resultContext = BPContext.Load(pageContextXml);
            }

            // When the page identifies and a new document is needed, an empty unidentified current
            // document is reused instead of being ended and replaced.
            if (Logic.IsPageIdentified(resultContext.Page, createdClass))
            {

                if (Logic.ShouldCreateNewDocument(curDoc, createdClass))
                {
                    // Create a document from the result context.
                    var tokens = TokenDictionary.Create(pageContextXml);
                    if (curDoc != null &&
                        Logic.IsUnidentifiedDocument(curDoc) &&
                        curDoc.Count == 0)
                    {
                        // An empty unidentified document is converted to the class in place rather
                        // than ended and replaced.
                        curDoc = this.AssignDocument(curDoc, createdClass, tokens);
                    }
                    else
                    {
                        if (curDoc != null)
                        {
                            if (EndDocument != null)
                            {
                                EndDocument(curDoc);
                            }
                        }
                        // createdClass is taken as non-null here; the code relies on
                        // IsPageIdentified and ShouldCreateNewDocument having confirmed a class.
                        curDoc = createdClass.CreateDocument(tokens);
                    }

                    // The AddDocument handler sets the session's current scan document; it is read
                    // back so curDoc matches what the session now holds.
                    if (AddDocument != null)
                    {
                        AddDocument(curDoc);

                        // Make sure the document is set because
                        // the hook will set it.
                        curDoc = this.SessionProcessor.CurrentScanDocument;
                    }

                }
            }
            else
            {

                // The page did not identify.
                if (curDoc == null)
                {
                    // If the current document is null, create an unclassified document
                    // for it and signal it has been created.
                    IDocument udoc = new ComponentModel.QFUnidentifiedDocument();
                    ((INamedItem)udoc).Name = QFSettings.Current.SessionUnidentifiedDocuments.DocumentName;
                    // As with AddDocument, the handler decides the current scan document, so udoc
                    // is re-read and may no longer be the one built above.
                    if (AddUnidentifiedDocument != null)
                    {
                        AddUnidentifiedDocument(udoc);

                        // Make sure the document is set correctly.
                        udoc = this.SessionProcessor.CurrentScanDocument;
                    }

                    // The page is attached only if the current document is still unidentified
                    // after the handler ran.
                    if (Logic.IsUnidentifiedDocument(udoc))
                    {
                        // Create the page to be added to the unidentified document.
                        var qfpage = (ComponentModel.QFPage)this.SessionProcessor.ConstructPage(resultContext.Page, udoc, pageKey, false);
                        if (AddUnidentifiedPage != null)
                        {
                            AddUnidentifiedPage(qfpage);
                        }
                    }
                }
                else
                {
                    // An unrecognised page that follows an identified document adds nothing here.
                    if (Logic.IsUnidentifiedDocument(curDoc))
                    {
                        if (AddUnidentifiedPage != null)
                        {
                            // Create the page to be added to the unidentified document.
                            var qfpage = (ComponentModel.QFPage)this.SessionProcessor.ConstructPage(resultContext.Page, curDoc, pageKey, false);

                            // The handler may switch the current document; if it is now
                            // identified, its first page is removed because no class exists to
                            // recognise it later.
                            AddUnidentifiedPage(qfpage);

                            // Must remove the page because there is no document class
                            // to recognize it with later.
                            if (Logic.IsIdentifiedDocument(this.SessionProcessor.CurrentScanDocument))
                            {
                                this.SessionProcessor.CurrentScanDocument.RemoveAt(0);
                            }
                        }
                    }
                }

            }

            return pageContextXml;
        }

        /// <summary>
        /// Assigns a document to the ScanDocument that's waiting for one.
        /// </summary>
        /// <param name="currentDocument">The current scan document.</param>
        /// <param name="documentClass">The document class.</param>
        /// <param name="tokens">Tokens to be inserted into the document.</param>
        public virtual IDocument AssignDocument(IDocument currentDocument, DocumentClass documentClass, TokenDictionary tokens)
        {
            // Prepare the document.
            return (documentClass as ComponentModel.QFDocumentClass).AssignDocument(currentDocument, tokens);
        }

        /// <summary>
        /// Runs the page processes on the specified document.
        /// </summary>
        /// <param name="documentClassName">Name of the document class.</param>
        /// <param name="document">The document.</param>
        public virtual void RunPageProcessesOnDocument(string documentClassName, IDocument document)
        {
            // Page numbers passed to processes and tokens are one-based: index 0 is page 1.
            int pageNumber = 0;
            IDictionary<string, string> vars = null;

            for (int pageIndex = 0; pageIndex < ((ICollection<Page>)document).Count; pageIndex++)
            {
                // The document can shrink while looping (RemovePage), so Count is read again on
                // every pass.
                Page currentPage = ((IList<Page>)document)[pageIndex];

                pageNumber = pageIndex + 1;

                var context = this.SessionProcessor.CreateContext(BPPublisherHelper.PublishToString(currentPage), null);

                // Token: Page Count
                context.AddToken(Resources.CountToken, document.DocumentClass.Count);

                // Token: PageToken
                context.AddToken(Resources.PageToken, pageNumber);

                // Load the document page's tokens, if it has any
                if (pageIndex > 0)
                {
                    // Document tokens are added from the second page on, since they exist only
                    // after earlier pages have been processed.
                    context.AddTokens(document.Tokens, false);
                }

                var adapter = this.SessionProcessor.SessionAdapter;

                // A failure reading engine or pre-processing tokens is shown but does not stop the
                // page from being processed.
                try
                {
                    var supportssTokens = QFManager.CurrentSession.EngineManager.CurrentEngine as ISupportTokens;
                    if (supportssTokens != null)
                    {

                        //tokens
                        foreach (var token in supportssTokens.GetTokens())
                        {
                            object value = null;
                            // Only tokens the document already holds are copied; engine or
                            // pre-processing tokens with no value are skipped.
                            if (document.Tokens.TryGetValue(token.Name, out value))
                            {
                                context.AddToken(token.Name, value);
                            }
                        }
                    }
                    //run the preprocess tokens
                    foreach (var token in QFManager.CurrentSession.PreProcessing.GetTokens())
                    {
                        string tokenName = token.Name;
                        object value = null;
                        if (document.Tokens.TryGetValue(tokenName, out value))
                        {
                            context.AddToken(token.Name, value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }

                context.DocumentId = document.Id;
                string processedContextXml = adapter.RunImageProcesses(documentClassName, context.ToString(), pageNumber);

                BPContext resultContext;

                // If the processes returned results, use them to perform a page
                // update on the page.
                if (!string.IsNullOrEmpty(processedContextXml))
                {
                    // An empty result from the processes means no change, and the context that was
                    // sent in is used as the result.
                    resultContext = BPContext.Load(processedContextXml);
                }
                else
                {
                    resultContext = context;
                }

                // Only the last processed page's session variables are kept and applied after the
                // loop.
                vars = resultContext.SessionVariables;

                ComponentModel.QFPage modPage = (ComponentModel.QFPage)this.SessionProcessor.ConstructPage(resultContext.Page, document, currentPage.Key, true);

                // Copy the tokens from the modified page to both the page and document.
                foreach (TokenDictionaryEntry t in modPage.Tokens)
                {
                    currentPage.Tokens.SetToken(t);
                    // Tokens from the processed page overwrite both the page and document copies,
                    // so later pages see them through document.Tokens.
                    document.Tokens.SetToken(t, true);
                }

                // Only overwrite if the new file paths aren't equal.
                if (string.Compare(modPage.ImageFile, currentPage.ImageFile, true) != 0)
                {
                    // When a path changes, the new file passes to the live page and is cleared on
                    // the temporary copy, so each file belongs to only one page.
                    currentPage.ImageFile = modPage.ImageFile;
                    modPage.ImageFile = string.Empty;
                }
                if (string.Compare(modPage.TextFile, currentPage.TextFile, true) != 0)
                {
                    currentPage.TextFile = modPage.TextFile;
                    modPage.TextFile = string.Empty;
                }
                if (string.Compare(modPage.LocationFile, currentPage.LocationFile, true) != 0)
                {
                    currentPage.LocationFile = modPage.LocationFile;
                    modPage.LocationFile = string.Empty;
                }
                if (string.Compare(modPage.AnnotationFile, currentPage.AnnotationFile, true) != 0)
                {
                    currentPage.AnnotationFile = modPage.AnnotationFile;
                    modPage.AnnotationFile = string.Empty;
                }

                // If the RemovePage option was set, remove the page.
                if (resultContext.RemovePage)
                {
                    // The index is stepped back after removal so the page that moves into this
                    // slot is not skipped.
                    document.Remove(currentPage);
                    currentPage.Delete();
                    currentPage = null;
                    pageIndex--;
                }
            }

            // Set the result variables if any.
            if (vars != null && vars.Count > 0)
            {
                foreach (KeyValuePair<string, string> pair in vars)
                {
                    // Variables are stored under the document class name.
                    this.sessionProcessor.SessionVariables.SetVariable(pair.Key, pair.Value, documentClassName);
                }
            }
        }
        /// <summary>
        /// Runs the page processes (Page context).
        /// </summary>
        /// <param name="documentClassName">The Name of the Document Class.</param>
        /// <param name="pageContext">The PageContext.</param>
        /// <param name="pageNumber">The PageNumber.</param>
        /// <param name="pageKey">The page key.</param>
        /// <returns>The ContextXml from the Processes. The context may not have changed if no processes ran.</returns>
        public virtual BPContext RunPageProcesses(string documentClassName, BPContext pageContext, int pageNumber, string pageKey)
        {
            // Same as the full overload, with page creation signalled.
            return this.RunPageProcesses(documentClassName, pageContext, pageNumber, pageKey, true);
        }
        /// <summary>
        /// Runs the page processes (Page context).
        /// </summary>
        /// <param name="documentClassName">The Name of the Document Class.</param>
        /// <param name="pageContext">The PageContext.</param>
        /// <param name="pageNumber">The PageNumber.</param>
        /// <param name="pageKey">The page key.</param>
        /// <param name="signalPageCreation">Set if the creation events should be signaled</param>
        /// <returns>The ContextXml from the Processes. The context may not have changed if no processes ran.</returns>
        public virtual BPContext RunPageProcesses(string documentClassName, BPContext pageContext, int pageNumber, string pageKey, bool signalPageCreation)
        {
            // Needs an open scan document with a class; curDoc and its DocumentClass are used
            // without a null check.
            var curDoc = this.SessionProcessor.CurrentScanDocument;
            // Token: Page Count
            pageContext.AddToken(Resources.CountToken, curDoc.DocumentClass.Count);

            // Token: PageToken
            pageContext.AddToken(Resources.PageToken, pageNumber);

            pageContext.DocumentId = curDoc.Id;

            string processedContextXml = this.SessionProcessor.SessionAdapter.RunImageProcesses(documentClassName, pageContext.ToString(), pageNumber);

            BPContext resultContext;
            bool contextIsEmpty = false;


            if (!string.IsNullOrEmpty(processedContextXml))
            {
                // Despite its name, this is true when the processes did return XML; it is passed
                // to ConstructPage as that method's boolean argument.
                contextIsEmpty = true;
                resultContext = BPContext.Load(processedContextXml);
            }
            else
            {
                resultContext = pageContext;
            }

            ComponentModel.QFPage newPage = (ComponentModel.QFPage)this.SessionProcessor.ConstructPage(resultContext.Page, curDoc, pageKey, contextIsEmpty);

            if (resultContext.RemovePage)
            {
                // A page flagged for removal is taken out of the document and deleted, and AddPage
                // is not raised for it.
                curDoc.Remove(newPage);

                // Delete the page, in case anything was saved.
                newPage.Delete();
                newPage = null;
            }
            else
            {
                if ((signalPageCreation) && (AddPage != null))
                {
                    AddPage(newPage);
                }
            }

            return resultContext;
        }


        /// <summary>
        /// Runs the preprocesses.
        /// </summary>
        /// <param name="contextXml">The ContextXmlArgs.</param>
        /// <param name="documentPreprocess">if set to <c>true</c> [document preprocess].</param>
        /// <returns></returns>
        public virtual string RunPreProcesses(string contextXml, bool documentPreprocess)
        {
            // An empty adapter result means nothing ran, and the input comes back unchanged with
            // no status message.
            var resolvedXml = this.SessionProcessor.SessionAdapter.RunPreProcesses(contextXml);
            if (string.IsNullOrEmpty(resolvedXml))
            {
                return contextXml;
            }

            IDocument document = null;
            if (documentPreprocess)
            {
                // A single placeholder document is created on first use and reused, so document
                // pre-processing status is always shown against the same object.
                if (preprocessDocument == null)
                {
                    preprocessDocument = new PreProcessDocument();
                }
                document = preprocessDocument;
            }
            if (ShowStatusMessage != null)
            {
                ShowStatusMessage(resolvedXml, document, null, 0, string.Empty);
            }

            return resolvedXml;
        }

        PreProcessDocument preprocessDocument;

        #region Internal Methods ( 3 )

        /// <summary>
        /// Identifieds the page.
        /// </summary>
        /// <param name="pageContextXml">The page context XML.</param>
        /// <param name="documentClass">The document class.</param>
        /// <param name="resultContext">The result context.</param>
        /// <param name="pageKey">The page key.</param>
        /// <returns></returns>
        protected virtual bool IdentifyPage(string pageContextXml, out DocumentClass documentClass, out BPContext resultContext, string pageKey)
        {
            try
            {
                if (BPManager.Instance.CurrentSession.ClassManager.EnabledCount > 0)
                {
                    foreach (DocumentClass dc in BPManager.Instance.CurrentSession.ClassManager)
                    {
                        if (dc.Enabled)
                        {
                            string createdContext;

                            if (this.SessionProcessor.SessionAdapter.IdentifyPage(dc.Name, pageContextXml, out createdContext))
                            {
                                // return the document class that identified the page
                                documentClass = dc;

                                // A match with an empty created context keeps the original page
                                // context and shows no status message.
                                if (!string.IsNullOrEmpty(createdContext))
                                {
                                    // retrieve the BPcontext tbat was identified by the Document Class criteria
                                    resultContext = BPContext.Load(createdContext);
                                    this.ShowMessage(resultContext.Page, null, null, 0, pageKey);
                                }
                                else
                                {
                                    resultContext = BPContext.Load(pageContextXml);
                                }

                                // return true, identification process has succeeded.
                                return true;
                            }

                            // No identification criteria meet this doc class.  Log it.
                            this.ShowMessage(createdContext, null, null, 0, pageKey);
                        }
                    }
                }
            }
            catch (COMException exc)
            {
                this.ReportMessage(new OutputMessage(exc.Message, OutputMessageType.Error));
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }

            // Nothing has been identified.
            documentClass = null;
            // An error part-way through falls through to here, so callers always receive a
            // non-null context.
            resultContext = BPContext.Load(pageContextXml);

            return false;
        }

        #endregion Internal Methods

        /// <summary>
        /// Determines whether [is end of document] [the specified document class name].
        /// </summary>
        /// <param name="documentClassName">Name of the document class.</param>
        /// <param name="context">The context.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>
        ///   <c>true</c> if [is end of document] [the specified document class name]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsEndOfDocument(string documentClassName, BPContext context, int pageNumber)
        {
            return Logic.IsEndOfDocument(documentClassName, context.ToString(), pageNumber);
        }

        #region Events ( 2 overridable )

        public event DocumentEventDelegate AddDocument;
        public event PageEventDelegate AddPage;
        public event DocumentEventDelegate EndDocument;
        /// <summary>
        /// Occurs when a page was not identified and is added to an unidentified document.
        /// </summary>
        public event PageEventDelegate AddUnidentifiedPage;
        public event DocumentEventDelegate AddUnidentifiedDocument;
        public event StatusMessagesEventHandler ShowStatusMessage;
        public event IdentifyPageDelegate ShouldIdentifyPage;

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="objectXml">The object XML.</param>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="pageKey">The page key.</param>
        protected virtual void ShowMessage(string objectXml, IDocument document, Page page, int pageNumber, string pageKey)
        {
            if (ShowStatusMessage != null)
            {
                ShowStatusMessage(objectXml, document, page, pageNumber, pageKey);
            }
        }

        /// <summary>
        /// Reports the message to any window
        /// that wants to listen to them.
        /// </summary>
        /// <param name="outputMessage">The output message.</param>
        protected virtual void ReportMessage(OutputMessage outputMessage)
        {
            IOutputMessageView outputResultsView = BPManager.Instance.ProcessResults;
            if (outputResultsView != null)
            {
                outputResultsView.AddMessage(outputMessage);
            }

            IOutputView outputView = BPManager.Instance.OutputViewer;
            // When both views are the same object, the message is added only once.
            if ((!object.ReferenceEquals(outputView, outputResultsView)) && (outputView != null))
            {
                outputView.AddMessage(outputMessage);
            }
        }
        #endregion Events


        /// <summary>
        /// Gets the Session Processor.
        /// </summary>
        public virtual QFSessionProcessor SessionProcessor
        {
            get
            {
                if (this.sessionProcessor == null)
                {
                    this.sessionProcessor = BPManager.Instance.SessionProcessor as QFSessionProcessor;
                }
                return this.sessionProcessor;
            }
        }

        /// <summary>
        /// Gets the engine logic.
        /// </summary>
        public virtual QFLogic Logic
        {
            get
            {
                if (this.processingLogic == null)
                {
                    this.processingLogic = this.SessionProcessor.Logic;
                }

                return this.processingLogic;
            }
        }

        /// <summary>
        /// Placeholder document used only to label pre-processing status; only Name and the null
        /// class members work, and every other member throws NotSupportedException.
        /// </summary>
        private class PreProcessDocument : IDocument
        {
            public string FolderPath
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public bool IsModified
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public void MarkModified()
            {
                throw new NotSupportedException();
            }

            public IEnumerable<Page> Pages
            {
                get { throw new NotSupportedException(); }
            }

            public TemplateProperties Template
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public Tags Tags
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public VolumeProperties Volume
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public bool CanRename
            {
                get { throw new NotSupportedException(); }
            }

            public TokenDictionary Tokens
            {
                get { throw new NotSupportedException(); }
            }

            public string Id
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public bool IsValid
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public bool Validate()
            {
                throw new NotSupportedException();
            }

            public bool Validate(List<string> errors)
            {
                throw new NotSupportedException();
            }

            void IValidatedItem.Validate()
            {
                throw new NotSupportedException();
            }

            void IValidatedItem.Validate(List<string> errors)
            {
                throw new NotSupportedException();
            }

            public bool CanStore
            {
                get { throw new NotSupportedException(); }
            }

            public string Key
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public SessionItemType ItemType
            {
                get { throw new NotSupportedException(); }
            }

            public RevisionStats Stats
            {
                get { throw new NotSupportedException(); }
            }

            public bool IsBookmarked
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public ISessionItem Parent
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public string Name
            {
                get { return Resources.PreSortDocument; }
                // Set is ignored so the name always stays the fixed pre-sort label.
                set { }
            }

            public int IndexOf(Page item)
            {
                throw new NotSupportedException();
            }

            public void Insert(int index, Page item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public Page this[int index]
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            IImageItem ICompositeImageItem.this[int index]
            {
                get { throw new NotSupportedException(); }
            }

            public void Add(Page item)
            {
                throw new NotSupportedException();
            }


            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(Page item)
            {
                throw new NotSupportedException();
            }

            public void CopyTo(Page[] array, int arrayIndex)
            {
                throw new NotSupportedException();
            }

            public int Count
            {
                get { throw new NotSupportedException(); }
            }

            public bool IsReadOnly
            {
                get { throw new NotSupportedException(); }
            }

            public bool Remove(Page item)
            {
                throw new NotSupportedException();
            }



            public IEnumerator<Page> GetEnumerator()
            {
                throw new NotSupportedException();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                throw new NotSupportedException();
            }

            public System.Collections.IEnumerable Images
            {
                get { throw new NotSupportedException(); }
            }

            public int ImageCount
            {
                get { throw new NotSupportedException(); }
            }

            public IImageItem GetImageItem(int index)
            {
                throw new NotSupportedException();
            }


            public void Delete()
            {
                throw new NotSupportedException();
            }

            public bool Save()
            {
                throw new NotSupportedException();
            }

            public string XmlFile
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public Page CreatePage()
            {
                throw new NotSupportedException();
            }

            public DocumentClass DocumentClass
            {
                // Reports no class rather than throwing, so status handlers can check the class.
                get { return null; }
            }

            public string DocumentClassName
            {
                get { return null; }
            }

            public byte DocumentClassId
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public BPFields Fields
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public SendingDocumentOptions SendingDocumentOptions
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public MetadataUpdateOptions MetadataUpdateOptions
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public UpdatePageOptions UpdatePageOptions
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public void AppendPages(IDocument document, bool clone)
            {
                throw new NotSupportedException();
            }

            public void AssignProperties(object documentProperties)
            {
                throw new NotSupportedException();
            }

            public bool CanDrop(IDocument targetDoc)
            {
                throw new NotSupportedException();
            }

            public IDocument CreateCopy(bool metadata, bool movePages, int indexOfFirstPage)
            {
                throw new NotSupportedException();
            }

            public IDocument CreateCopy(bool metadata, bool movePages, List<Page> pages)
            {
                throw new NotSupportedException();
            }

            public DocumentProperties CreateDocumentProperties()
            {
                throw new NotSupportedException();
            }

            public IDictionary<string, string> DocumentProperties
            {
                get { throw new NotSupportedException(); }
            }

            public void InsertImageRange(int insertionPoint, IImageItem[] itemsToMove)
            {
                throw new NotSupportedException();
            }

            public int IndexOf(ISessionItem pageItem)
            {
                throw new NotSupportedException();
            }

            public bool HasBookmarkedPages
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }
        }
    }
}
