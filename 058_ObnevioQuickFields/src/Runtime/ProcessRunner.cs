/*
 * ProcessRunner runs image processes, either as a single process type chosen by the user or as all
 * of a document class's processes. RunProcess picks the target, which is the context document or
 * else the selected or current pages. It then either hands a RunProcessWrapper to the item
 * processor, which is the wizard path, or applies the processes at once. ApplyProcessOnPage is
 * where the work happens. It serializes the process and the page to XML, sends both to the session
 * adapter, and loads the reply as a BPContext. From that reply it either removes the page or
 * copies the new file paths onto the existing page and refreshes the viewers.
 */
using System;
using System.Collections.Generic;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel;
using System.IO;
using System.Xml;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Runs image processes on pages and documents.
    /// </summary>
    public class ProcessRunner
    {
        private const string RunProcessOnPage = "RunProcessOnPage";
        /// <summary>
        /// When this is non-null, its Name scopes the session variables that ApplyProcessOnPage
        /// copies from each process result.
        /// </summary>
        private DocumentClass contextClass = null;

        /// <summary>
        /// Runs the process or the document class processes indicated by the sender
        /// on the context document or the selected pages.
        /// </summary>
        public virtual void RunProcess(object sender, CommandClickedArgs args)
        {
            // A non-null document here wins, and the page selection below is only consulted when
            // no document is in context.
            IDocument contextPage = RetrieveContextDocument(sender, args);
            IList<Page> selectedPages = null;
            if (contextPage == null)
            {
                // A multi-page selection is preferred over the current page; with neither, the
                // command does nothing.
                if (BPManager.Instance.SelectedPages != null && BPManager.Instance.SelectedPages.Count > 0)
                {
                    selectedPages = BPManager.Instance.SelectedPages;
                }
                else if (BPManager.Instance.CurrentPage != null)
                {
                    selectedPages = new List<Page>();
                    selectedPages.Add(BPManager.Instance.CurrentPage);
                }
                else return;
            }
            if (contextPage == null && selectedPages == null)
            {
                return;
            }

            // A Type sender stands for a single process: a new instance is built with its
            // parameterless constructor and always goes through the wizard path, returning before
            // any page refresh.
            Type t = sender as Type;
            if (t != null)
            {
                object process = Activator.CreateInstance(t);
                if (contextPage != null)
                {
                    OnRunProcess(process, contextPage, true);
                }
                else
                {
                    OnRunProcess(process, selectedPages, true);
                }
                
                return;
            }

            // The current page is remembered before class processes run; if they leave a different
            // page current, the remembered one is selected again, otherwise the designer view is
            // only refreshed.
            Page selected = BPManager.Instance.CurrentPage;
            // Only a DocumentClass sender runs processes here, with no wizard; any other non-Type
            // sender just reaches the refresh below.
            if (sender is DocumentClass)
            {
                RunProcesses(contextPage, selectedPages, (sender as DocumentClass).ImageProcesses);
            }

            if (selected != BPManager.Instance.CurrentPage)
            {
                BPManager.Instance.ItemProcessor.SelectItem(selected);
            }
            else
            {
                QFItemDesigner.RefreshCurrentPage();
            }
        }

        public void RunClassProcesses(IDocument doc, IList<Page> pages, DocumentClass docClass)
        {
            RunProcesses(doc, pages, docClass.ImageProcesses);
        }

        public void RunProcesses(IDocument doc, IList<Page> pagesToRun, IList<ProcessProxy> processes)
        {
            // Progress is reported only when a status bar exists, and the same flag later decides
            // whether to stop it.
            bool showStatus = (BPManager.Instance.StatusBar != null);
            if (showStatus)
            {
                // The progress maximum is enabled processes times the page count, where the count
                // is 1 when no document is given. For example, a 3-page document with 2 of 3
                // processes enabled gives a maximum of 6.
                int count = doc != null ? ((ICollection<Page>)doc).Count : 1;
                int processesToRun = 0;
                foreach (ProcessProxy p in processes)
                {
                    if (p.Enabled) processesToRun++;
                }
                // Session progress events are ignored while this status event runs and turned back
                // on after the loop.
                BPManager.Instance.SessionProcessor.IgnoreProgressEvents = true;
                BPManager.Instance.StatusBar.StartStatusEvent(Resources.RunningDocumentClassProcesses, 0, processesToRun * count, 1, false);
            }

            // Pages are gathered into a new list, so a process that removes a page from its
            // document does not change the collection being iterated.
            List<Page> pages = new List<Page>();
            // A document takes precedence over pagesToRun, so the passed pages are ignored
            // whenever doc is non-null.
            if (doc != null)
            {
                pages.AddRange(doc.Pages);
            } else
            {
                pages.AddRange(pagesToRun);
            }

            foreach (Page page in pages)
            {
                foreach (ProcessProxy process in processes)
                {
                    if (process.Enabled)
                    {
                        OnRunProcess(process, page, false);
                    }
                    if (showStatus)
                    {
                        BPManager.Instance.StatusBar.StepStatusEvent();
                    }
                }
                // The thumbnail is refreshed once per page, after all of its processes have run.
                if (BPManager.Instance.ThumbnailViewer != null) BPManager.Instance.ThumbnailViewer.UpdatePage(page);
            }
            if (showStatus)
            {
                BPManager.Instance.StatusBar.StopStatusEvent();
                BPManager.Instance.SessionProcessor.IgnoreProgressEvents = false;
            }
        }

        /// <summary>
        /// Retrieves the document that is the context for this process run.
        /// It is the context menu's document or else the current item, or null 
        /// if the context is a page or neither the context nor the item are a Document.
        /// </summary>
        protected virtual IDocument RetrieveContextDocument(object sender, CommandClickedArgs args)
        {
            // A page context returns null so that RunProcess falls back to the selected pages.
            if (LfContextMenu.Context is Page) return null;
                // The current item is the default, and it is replaced when the context menu's own
                // context is a document.
                IDocument currentDocument = BPManager.Instance.CurrentItem as IDocument;
            if (LfContextMenu.Context is IDocument)
            {
                currentDocument = LfContextMenu.Context as IDocument;
            }
            return currentDocument;
        }

        protected virtual void OnRunProcess(object process, IDocument doc, bool showWizard)
        {
            if (showWizard)
            {
                // The wizard receives the whole document; without the wizard, each page of
                // doc.Pages is processed directly.
                RunProcessWrapper idw = new RunProcessWrapper(doc, process as ProcessProxy, this);
                BPManager.Instance.ItemProcessor.SelectItem(idw);
            }
            else
            {
                foreach (Page page in doc.Pages)
                {
                    ApplyProcessOnPage(process, page);
                }
            }
        }

        /// <summary>
        /// Called when from the OnRun or OnRunAll Sessions events and 
        /// when the user clicks on an Image Process toolbar button.
        /// </summary>
        /// <param name="showWizard">When called from sesssion events,
        /// this parameter is false; otherwise, it is true.</param>
        protected virtual void OnRunProcess(object process, Page page, bool showWizard)
        {
            if (showWizard)
            {
                // The single page is wrapped in a one-element list because the wrapper takes
                // either a document or a page list.
                RunProcessWrapper idw = new RunProcessWrapper(
                    new List<Page>(new Page[] { page }), 
                    process as ProcessProxy,
                    this);
                BPManager.Instance.ItemProcessor.SelectItem(idw);
            }
            else
            {
                ApplyProcessOnPage(process, page);
            }
        }

        protected virtual void OnRunProcess(object process, IList<Page> pages, bool showWizard)
        {
            if (showWizard)
            {
                // The list is passed to the wrapper as given, and the non-wizard branch applies
                // the process to each page in order.
                RunProcessWrapper idw = new RunProcessWrapper(
                    pages,
                    process as ProcessProxy,
                    this);
                BPManager.Instance.ItemProcessor.SelectItem(idw);
            }
            else
            {
                foreach (Page page in pages)
                {
                    ApplyProcessOnPage(process, page);
                }
            }
        }

        /// <summary>
        /// Runs the specified process on the specified page by calling in to
        /// the session adapter and retrieving the output page associated
        /// with the input. The old page's files are replaced with the new page's.
        /// </summary>
        /// <param name="process">The process to run.</param>
        /// <param name="page">The page to run the process on.</param>
        public virtual void ApplyProcessOnPage(object process, Page page)
        {
            ProcessProxy pp = process as ProcessProxy;
            // Objects that are not a ProcessProxy are skipped without an error.
            if (pp == null) return;
            try
            {
                string processDefinition = string.Empty;

                // The process is published inside a Processes/ProcessGroup element pair; Flush
                // runs before ToString so that all buffered XML has reached the StringWriter.
                using (StringWriter sw = new StringWriter())
                {
                    using (XmlWriter w = XmlWriter.Create(sw))
                    {
                        w.WriteStartElement("Processes");
                        w.WriteStartElement("ProcessGroup");
                        pp.Publish(w, null);
                        w.WriteEndElement();
                        w.WriteEndElement();
                        w.Flush();
                        processDefinition = sw.ToString();
                    }
                }

                string pageDefinition = BPPublisherHelper.PublishToString(page);

                // The adapter receives the process and page definitions as strings and returns a
                // context string, which BPContext.Load parses.
                BPContext context = BPContext.Load(BPManager.Instance.SessionProcessor.SessionAdapter.ProcessPage(processDefinition, pageDefinition));
                if (contextClass != null && context.SessionVariables != null)
                {
                    // Each returned session variable is stored under contextClass.Name.
                    foreach (KeyValuePair<string, string> kvp in context.SessionVariables)
                    {
                        QFManager.Instance.SessionProcessor.SessionVariables.SetVariable(kvp.Key, kvp.Value, contextClass.Name);
                    }
                }

                // A RemovePage result detaches the page from its parent document and deletes it,
                // then asks storage to save that document.
                if (context.RemovePage)
                {
                    IDocument document = page.Parent as IDocument;
                    if (document != null)
                    {
                        document.Remove(page);
                        page.Delete();
                    }
                    BPManager.Instance.SessionProcessor.StorageManager.SaveDocument(document);
                }
                else if (!string.IsNullOrEmpty(context.Page))
                {
                    // A page is built from the returned XML only to read its file paths. The
                    // original Page object keeps its place, and only non-empty paths are copied
                    // onto it. For example, a result carrying just an ImageFile replaces the image
                    // and keeps the old text, annotation and location files.
                    Page newPage = BPManager.Instance.SessionProcessor.CreatePage(null, context.Page, false);
                    IDocument document = page.Parent as IDocument;
                    if (!string.IsNullOrEmpty(newPage.ImageFile))
                        page.ImageFile = newPage.ImageFile;
                    if (!string.IsNullOrEmpty(newPage.TextFile))
                        page.TextFile = newPage.TextFile;
                    if (!string.IsNullOrEmpty(newPage.AnnotationFile))
                        page.AnnotationFile = newPage.AnnotationFile;
                    if (!string.IsNullOrEmpty(newPage.LocationFile))
                        page.LocationFile = newPage.LocationFile;
                    // The parent is marked modified only in this branch, since the page's file
                    // paths changed in place.
                    if (document != null) document.MarkModified();

                    if (BPManager.Instance.ImageViewer != null)
                    {
                        // The image is cleared before the zone item is set, and the new image is
                        // assigned after it.
                        BPManager.Instance.ImageViewer.CurrentImageFile = null;
                        IZoneItem zoneItem = process as IZoneItem;
                        if (zoneItem != null) BPManager.Instance.ImageViewer.ZoneItem = zoneItem;
                        BPManager.Instance.ImageViewer.CurrentImageFile = newPage.ImageFile;
                    }
                    if (BPManager.Instance.TextViewer != null)
                    {
                        BPManager.Instance.TextViewer.CurrentTextFile = newPage.TextFile;
                    }
                    if (BPManager.Instance.ItemViewer != null)
                    {
                        // The item viewer shows the newly built page object, using its current
                        // view options.
                        BPManager.Instance.ItemViewer.ViewItem(newPage, BPManager.Instance.ItemViewer.CurrentOptions);
                    }
                }
            }
            catch (Exception x)
            {
                // Errors are shown to the user and reported through ShowErrorMessage, but they are
                // not rethrown. A failure on one page therefore lets RunProcesses continue with
                // the next.
                Obnevio.BatchProcessor.BPManager.ShowErrorBox(x.Message);
                BaseProject.ShowErrorMessage(x, true);
            }
        }
    }

}
