/*
 * Connects one PowerPoint COM Application to a document-management task provider and a save
 * monitor. The constructor stores the Application and subscribes to the task provider's open,
 * close, pre-save, custom-property and compare events. Those handlers find presentations through
 * the shared presentation collection, and the monitor's save events are passed back into the task
 * provider. Each user action takes the active presentation, maps it to a DocIdentity through the
 * collection, asks the task provider whether the action is allowed, runs it, and then usually
 * calls OnChangeSaveDestination. Subclasses supply saving, comparing, file formats and the core
 * event work through abstract members. Dispose closes every open presentation, disposes the
 * providers and releases the COM Application.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.OfficePlugin.Resource.Properties;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Shapes = Microsoft.Office.Interop.PowerPoint.Shapes;

namespace Obnevio.OfficePlugin
{
    internal abstract partial class PowerPointOperationBase : IEventHandlerRegister, IMonitorHost, ILfDocumentSaver, IDisposable
    {
        /// <summary>
        /// PowerPoint COM Application that every member drives. The constructor sets it, and
        /// Dispose(bool) releases it and sets it to null.
        /// </summary>
        protected Application application;

        /// <summary>
        /// Maps open Presentation objects to their DocIdentity. Every handler and action looks
        /// presentations up through it, and Dispose(true) disposes it and sets it to null.
        /// </summary>
        protected PowerPointPresentationCollection presentationCollection = new PowerPointPresentationCollection();

        /// <summary>
        /// Raises the document events subscribed in the constructor and receives every check-in,
        /// check-out and save request made by the Handle methods.
        /// </summary>
        protected OfficePluginTaskProvider taskProvider = new OfficePluginTaskProvider();

        /// <summary>
        /// Built in the constructor with this instance as its IMonitorHost, so it can call
        /// GetMonitorInfo. Its AfterSave, AfterSaveAs and Schedule events are passed back into
        /// taskProvider.
        /// </summary>
        protected DocumentMonitorProvider monitorProvider;

        /// <summary>
        /// Used during intialization.
        /// </summary>
        private bool firstLaunchPpt = true;

        #region Constructor & Destructor
        /// <summary>
        /// Visual styles are enabled before anything else. A null application throws
        /// ArgumentNullException before any field or subscription is set.
        /// </summary>
        protected PowerPointOperationBase(Application application)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            this.application = application;

            // if we start PowerPoint automatically by clicking "Open in PowerPoint" link of application in webaccess,
            // the document will be opened in PowerPoint after PowerPoint is started. So close the document now.
            try
            {
                // If reading the parent process or the active presentation throws, the outer empty
                // catch swallows it, and construction still goes on to wire the events.
                if (SystemMethod.ParentProcessUtilities.GetParentProcess().ProcessName == @"Obnevio.OfficePlugin.WebAccess.Monitor")
                {
                    try
                    {
                        // it will prompt end user to save document if this property is false. As we will discard any change before closing the doc in Monitor.
                        application.ActivePresentation.Saved = MsoTriState.msoTrue;
                    }
                    catch { }
                    // Close runs even when setting Saved failed, because the inner catch covers
                    // only that assignment.
                    application.ActivePresentation.Close();
                }
            }
            catch { }

            // OpenDocument and OpenDocumentInNewWindow both go to the same handler, so a
            // new-window request opens the file exactly like a normal open.
            taskProvider.OpenDocument += new EventHandler<DocIdentityEventArgs>(this.TaskProvider_OpenDocument);
            taskProvider.CloseDocument += new EventHandler<DocIdentityEventArgs>(this.TaskProvider_CloseDocument);
            taskProvider.BeforeSaveToLF += new EventHandler<BeforeSaveToLFEventArgs>(this.TaskProvider_BeforeSaveToLF);
            taskProvider.OpenDocumentInNewWindow += new EventHandler<DocIdentityEventArgs>(this.TaskProvider_OpenDocument);
            taskProvider.UpdateCustomProperty += new EventHandler<CustomPropertyEventArgs>(this.TaskProvider_UpdateCustomProperty);
            taskProvider.CompareDocument += new EventHandler<CompareDocumentsEventArgs>(this.TaskProvider_CompareDocument);


            // Passing this lets the monitor call back into GetMonitorInfo. Its event handlers are
            // attached only after the task-provider subscriptions.
            monitorProvider = new DocumentMonitorProvider(this);
            monitorProvider.AfterSave += this.MonitorProvider_AfterSave;
            monitorProvider.AfterSaveAs += this.MonitorProvider_AfterSaveAs;
            monitorProvider.Schedule += this.MonitorProvider_Schedule;
        }

        /// <summary>
        /// Passes the three paths of a compare request to the subclass in base, modified, diff
        /// order.
        /// </summary>
        private void TaskProvider_CompareDocument(object sender, CompareDocumentsEventArgs e)
        {
            CompareVersionChanges(e.BaseFile, e.ModifiedFile, e.DiffFile);
        }

        /// <summary>
        /// On the finalizer path, Dispose(false) leaves the managed providers alone and releases
        /// only the COM Application reference.
        /// </summary>
        ~PowerPointOperationBase()
        {
            this.Dispose(false);
        }
        #endregion Constructor & Destructor

        #region IOperation
        /// <summary>
        /// Subclass writes a comparison of prevVersion and curVersion to diffPath. In this class it
        /// is called only from TaskProvider_CompareDocument.
        /// </summary>
        protected abstract void CompareVersionChanges(string prevVersion, string curVersion, string diffPath);

        /// <summary>
        /// Acts only when a handler is present and the request is in insert mode. The handler is
        /// called with null, and a non-empty result is stored as a custom property and also
        /// inserted after the current text selection.
        /// </summary>
        private void TaskProvider_UpdateCustomProperty(object sender, CustomPropertyEventArgs e)
        {
            if (e.Handler == null)
            {
                return;
            }

            // The lookup runs before the InsertMode check, so it happens even for requests that
            // then return early.
            Presentation ppt = presentationCollection.GetPPTPresentation(e.DocId);
            if (!e.InsertMode)
                return;

            var cpi = e.Handler(null);
            // A null result or an empty value stops here, so neither the property nor the text is
            // written.
            if (cpi == null || string.IsNullOrEmpty(cpi.Value))
                return;

            // The property goes to the presentation found by DocId, while the text goes into the
            // selection of PowerPoint's active window.
            this.UpdateCustomDocumentProperty(ppt, cpi.InvariableName, cpi.Value);
            this.application.ActiveWindow.Selection.TextRange.InsertAfter(cpi.Value);
        }

        /// <summary>
        /// Looks for an existing custom property by case-insensitive name and overwrites the first
        /// match. Only when none matches does it add a new, non-linked string property. Example:
        /// with a property named Client already present, the name client updates it instead of
        /// adding a second one.
        /// </summary>
        private void UpdateCustomDocumentProperty(Presentation doc, string name, string value)
        {
            // If the custom properties cannot be cast to DocumentProperties, the update stops with
            // a localized message that names the property.
            DocumentProperties protocols = doc.CustomDocumentProperties as DocumentProperties;
            if (protocols == null)
                throw new Exception(string.Format(Resources.CustomProperty_CouldNotAdd, name));

            bool updated = false;
            foreach (DocumentProperty protocol in protocols)
            {
                if (string.Compare(protocol.Name, name, true) != 0)
                    continue;

                protocol.Value = value;
                updated = true;
                break;
            }

            if (!updated)
            {
                protocols.Add(name, false, MsoDocProperties.msoPropertyTypeString, value, Type.Missing);
            }
        }

        /// <summary>
        /// Subclass saves ppt locally, optionally under saveName and saveAsExtension, and reports
        /// through hasChanges whether anything changed. The returned full path is the file
        /// TaskProvider_BeforeSaveToLF copies, and its extension is reported back.
        /// </summary>
        protected abstract string SavePresentationLocally(Presentation ppt, string saveName, string saveAsExtension, out bool hasChanges);

        /// <summary>
        /// Order matters: GetDefaultSaveTypeIndex returns positions in this list as filter indexes.
        /// </summary>
        protected abstract List<DocumentSaveType> GetSupportedSaveTypes();

        /// <summary>
        /// Fallback extension that GetDefaultSaveTypeIndex matches when the current path has no
        /// extension.
        /// </summary>
        protected abstract string GetDefaultSaveExtension();

        /// <summary>
        /// Pairs of an extension and a file-format value. GetFileFormatByExtension searches the
        /// keys case-insensitively.
        /// </summary>
        protected abstract List<KeyValuePair<string, object>> GetSupportedFileFormats();
        #endregion IOperation

        #region TaskProvider
        // Called from TaskProvider, when a doc is opened from LF to this application indirectly.
        private void TaskProvider_OpenDocument(object sender, DocIdentityEventArgs e)
        {
            // Presentations.Open arguments here are ReadOnly false, Untitled false and WithWindow
            // true, so the file opens editable and visible.
            application.Presentations.Open(e.NewPath, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
        }

        // Called from TaskProvider, when application needs to close a doc.
        private void TaskProvider_CloseDocument(object sender, DocIdentityEventArgs e)
        {
            // The presentation is looked up by DocId and closed directly; Saved is not changed
            // first.
            Presentation ppt = this.presentationCollection.GetPPTPresentation(e.DocId);
            ppt.Close();
        }

        // Called from TaskProvider, when application needs to save a doc.
        private void TaskProvider_BeforeSaveToLF(object sender, BeforeSaveToLFEventArgs e)
        {
            // Prepares a presentation for upload in steps. It records whether there were unsaved
            // changes, then discards them, saves locally, or does neither. It can also extract
            // text, copy the resulting local file to DocDestination, and report the file's
            // extension back through e.
            try
            {
                Presentation ppt = this.presentationCollection.GetPPTPresentation(e.DocId);
                // When the lookup gives null, nothing is written to e; only the checksum reset in
                // finally still runs.
                if (null != ppt)
                {
                    // This first HasChanges value comes from the Saved flag before any discard or
                    // save. Only the save branch outside initialization replaces it.
                    e.HasChanges = ppt.Saved == MsoTriState.msoFalse;
                    string displayFullName = String.Empty;

                    // DiscardChange takes priority over ExtraSave. A discard only marks the
                    // presentation saved and leaves displayFullName empty, so ppt.FullName is used
                    // later.
                    if (e.DiscardChange)
                    {
                        this.DiscardPPTPresentationChanges(ppt);
                    }
                    else if (e.ExtraSave)
                    {
                        bool hasChanges;
                        if (e.DocumentInitialization) // During document initialization, save locally only if the doc is not yet saved.
                        {
                            // Saved equal to msoTrue means PowerPoint sees no pending changes, and
                            // only then does the local save run here. Otherwise displayFullName
                            // stays empty and the current FullName is copied.
                            if (ppt.Saved == MsoTriState.msoTrue)
                            {
                                displayFullName = this.SavePresentationLocally(ppt, e.SaveName, e.SaveAsExtension, out hasChanges);
                            }
                        }
                        else
                        {
                            // Outside initialization the save always runs, and its hasChanges
                            // result overrides the value taken from Saved.
                            displayFullName = this.SavePresentationLocally(ppt, e.SaveName, e.SaveAsExtension, out hasChanges);
                            e.HasChanges = hasChanges;
                        }
                    }

                    // Extraction needs both the flag and a destination path. An empty path skips
                    // it without any message.
                    if (e.ExtractText && !String.IsNullOrEmpty(e.TextDestination))
                    {
                        this.ExtractText(ppt, e.TextDestination);
                        if (e.ExtraSave)
                        {
                            // undo modification changing text alignment on extracting text.
                            if (e.DocumentInitialization) // During document initialization, save locally only if the doc is not yet saved.
                            {
                                if (ppt.Saved == MsoTriState.msoTrue)
                                {
                                    // Save the document locally, so that we can send it to LF.
                                    bool hasChanges;
                                    // Saves with no new name or extension. The returned path and
                                    // hasChanges are discarded, so displayFullName keeps its
                                    // earlier value.
                                    this.SavePresentationLocally(ppt, String.Empty, String.Empty, out hasChanges);
                                }
                            }
                            else
                            {
                                bool hasChanges;
                                this.SavePresentationLocally(ppt, String.Empty, String.Empty, out hasChanges);
                            }
                        }
                    }

                    // displayFullName is still empty when no local save ran or the save returned
                    // empty. In either case the presentation's current path is used.
                    if (String.IsNullOrEmpty(displayFullName))
                    {
                        displayFullName = ppt.FullName; // save doc is called from application.
                    }
                    if (!String.IsNullOrEmpty(e.DocDestination))
                    {
                        // Copy the local file to the destination.
                        IOUtil.CopyFile(displayFullName, e.DocDestination, false);
                    }

                    // Reports the extension of whichever file was used, so a save that changed the
                    // format reaches the caller.
                    e.SaveAsExtension = LongPath.GetExtension(displayFullName);
                }
            }
            finally
            {
                // Runs whether or not the body threw. GetMonitorInfo reads the active
                // presentation, which may not be the one handled above.
                this.monitorProvider.ResetMonitorChecksum(GetMonitorInfo());
            }
        }
        #endregion TaskProvider

        #region PowerPoint Event Handlers
        /// <summary>
        /// Every new presentation is marked saved. Only the first new presentation after
        /// construction is checked against the parent process and possibly closed; later ones are
        /// kept.
        /// </summary>
        private void PptNewPresentation(Presentation Pres)
        {
            Pres.Saved = MsoTriState.msoTrue;

            if (this.firstLaunchPpt)
            {
                // Handle the condition that when PowerPoint is first lauched by Monitor for WebAccess
                try
                {
                    if (SystemMethod.ParentProcessUtilities.GetParentProcess().ProcessName == @"Obnevio.OfficePlugin.WebAccess.Monitor")
                    {
                        Pres.Close();
                    }
                }
                catch (Exception exp)
                {
                    EventLogger.TraceDebug(exp);
                }

                // Cleared even when the parent-process check threw, so the check runs at most once
                // per instance.
                this.firstLaunchPpt = false;
            }
        }

        /// <summary>
        /// Wraps the subclass core handler so an exception is logged and does not propagate back
        /// into PowerPoint's event.
        /// </summary>
        private void PptPresentationOpen(Presentation ppt)
        {
            try
            {
                this.PptPresentationOpenCore(ppt);
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }
        }

        /// <summary>
        /// Nothing happens when an earlier handler already cancelled the close. fromObnevio is
        /// read before the core handler runs. It checks the active presentation, which may differ
        /// from ppt.
        /// </summary>
        private void PptPresentationBeforeClose(Presentation ppt, ref bool cancel)
        {
            try
            {
                if (cancel)
                {
                    return;
                }
                bool fromObnevio = this.IsCurrentDocFromObnevio();

                this.PptPresentationBeforeCloseCore(ppt, ref cancel);

                // The alert level is reset on ppt's own Application, and only for presentations
                // the earlier check did not report as tracked documents. Tracked ones keep
                // whatever alert level is in effect.
                if (!fromObnevio)
                {
                    // restore the alert level because we change it when open a Presentation in saveas silent way.
                    ppt.Application.DisplayAlerts = PpAlertLevel.ppAlertsAll;
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }
        }

        /// <summary>
        /// Marks a tracked presentation as changed since its last successful save, unless its
        /// DocIdentity is in an internal save context. Untracked presentations are ignored.
        /// </summary>
        private void PptPrepentationSave(Presentation ppt)
        {
            DocIdentity docId;
            if (this.presentationCollection.TryGetPPTPresentationId(ppt, out docId) && !docId.InnerSaveContext)
            {
                docId.HasChangesFromLastSuccessSave = true;
            }
        }

        /// <summary>
        /// Same logging wrapper as PptPresentationOpen, here around the window-activation core.
        /// </summary>
        private void PptWindowActivate(Presentation ppt, DocumentWindow wn)
        {
            try
            {
                this.PptWindowActivateCore(ppt, wn);
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }
        }

        /// <summary>
        /// Subclass work when a presentation opens. Exceptions are caught and logged by
        /// PptPresentationOpen.
        /// </summary>
        protected abstract void PptPresentationOpenCore(Presentation ppt);

        /// <summary>
        /// Subclass may set cancel to stop the close. It is called only when cancel was false on
        /// entry.
        /// </summary>
        protected abstract void PptPresentationBeforeCloseCore(Presentation ppt, ref bool cancel);

        /// <summary>
        /// Subclass work when a presentation window is activated. Exceptions are caught and logged
        /// by PptWindowActivate.
        /// </summary>
        protected abstract void PptWindowActivateCore(Presentation ppt, DocumentWindow wn);
        #endregion PowerPoint Event Handlers

        /// <summary>
        /// Extracts text from a presentation from a path and saves the extracted text to text destination.
        /// </summary>
        /// <param name="docPath"></param>
        /// <param name="textPath"></param>
        protected void ExtractText(string docPath, string textPath)
        {
            // Opens docPath read-only without a window and writes the same slide and notes text as
            // the Presentation overload. The finally block closes the presentation and restores
            // the previous alert level even if opening failed. Alerts are suppressed only after
            // the open call returns.
            Presentation activePresentation = null;
            // Kept before the change so finally can restore it on every path.
            PpAlertLevel prevAlertLevel = application.DisplayAlerts;
            try
            {
                // Open arguments are ReadOnly true, Untitled false and WithWindow false.
                activePresentation = this.application.Presentations.Open(docPath, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                this.application.DisplayAlerts = PpAlertLevel.ppAlertsNone;

                // Append is false, so an existing file is overwritten. Encoding.Unicode writes
                // UTF-16.
                using (StreamWriter writer = new StreamWriter(textPath, false, Encoding.Unicode))
                {
                    Slides slides = activePresentation.Slides;
                    // PowerPoint COM collections are 1-based, so the loop runs from 1 through
                    // Count.
                    for (int slideIndex = 1; slideIndex <= slides.Count; slideIndex++)
                    {
                        Slide slide = slides[slideIndex];
                        Shapes shapes = slide.Shapes;

                        for (int shapesIndex = 1; shapesIndex <= shapes.Count; shapesIndex++)
                        {
                            Shape shape = shapes[shapesIndex];
                            // Only shapes that report a text frame contribute. Each one writes its
                            // whole text followed by a line break.
                            if (shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                writer.WriteLine(shape.TextFrame.TextRange.Text);
                            }
                        }

                        // A blank line separates a slide's shape text from its notes text.
                        if (null != slide.NotesPage)
                        {
                            writer.WriteLine();
                            Shapes notesPageShapes = slide.NotesPage.Shapes;
                            for (int notesPageShapeIndex = 1; notesPageShapeIndex <= notesPageShapes.Count; notesPageShapeIndex++)
                            {
                                Shape notesPageShape = notesPageShapes[notesPageShapeIndex];
                                if (notesPageShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                                {
                                    writer.WriteLine(notesPageShape.TextFrame.TextRange.Text);
                                }
                            }
                        }

                        // A form feed separates slides, with none after the last. Example: three
                        // slides give text1, form feed, text2, form feed, text3.
                        if (slideIndex != slides.Count)
                            writer.Write('\f');
                    }
                }
            }
            catch (Exception exp)
            {
                // Failures are only traced. Whatever was written before the error stays in the
                // file, because the using block still closes the writer.
                EventLogger.TraceDebug(exp);
            }
            finally
            {
                if (null != activePresentation)
                {
                    // Closed in finally so the read-only presentation does not stay open after an
                    // error.
                    activePresentation.Close();
                }
                this.application.DisplayAlerts = prevAlertLevel;
            }
        }

        /// <summary>
        /// Extracts text from a presentation and saves the extracted text to text destination.
        /// </summary>
        /// <param name="ppt"></param>
        /// <param name="textPath"></param>
        protected void ExtractText(Presentation ppt, string textPath)
        {
            // Works on an already open presentation and leaves it open. The output has one line
            // per text shape, a blank line before notes and a form feed between slides. Errors are
            // traced, not thrown, so TaskProvider_BeforeSaveToLF carries on after a failed
            // extraction.
            try
            {
                using (StreamWriter writer = new StreamWriter(textPath, false, Encoding.Unicode))
                {
                    Slides slides = ppt.Slides;
                    for (int slideIndex = 1; slideIndex <= slides.Count; slideIndex++)
                    {
                        Slide slide = slides[slideIndex];
                        Shapes shapes = slide.Shapes;

                        for (int shapesIndex = 1; shapesIndex <= shapes.Count; shapesIndex++)
                        {
                            Shape shape = shapes[shapesIndex];
                            if (shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                writer.WriteLine(shape.TextFrame.TextRange.Text);
                            }
                        }

                        if (null != slide.NotesPage)
                        {
                            writer.WriteLine();
                            Shapes notesPageShapes = slide.NotesPage.Shapes;
                            for (int notesPageShapeIndex = 1; notesPageShapeIndex <= notesPageShapes.Count; notesPageShapeIndex++)
                            {
                                Shape notesPageShape = notesPageShapes[notesPageShapeIndex];
                                if (notesPageShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                                {
                                    writer.WriteLine(notesPageShape.TextFrame.TextRange.Text);
                                }
                            }
                        }

                        if (slideIndex != slides.Count)
                            writer.Write('\f');
                    }
                }
            }
            catch (Exception exp)
            {
                EventLogger.TraceDebug(exp);
            }
        }

        /// <summary>
        /// The ActivePresentation getter throws when nothing is active. The catch turns that into a
        /// null result, which callers pass on to TryGetPPTPresentationId.
        /// </summary>
        protected Presentation GetActivePresentation()
        {
            Presentation activePPT = null;
            try
            {
                activePPT = this.application.ActivePresentation;
            }
            catch (Exception)
            {
                // activePresentation is null if no active presentation
            }
            return activePPT;
        }

        /// <summary>
        /// Closes ppt and, when it was the only open presentation, sends Alt+F4 to the active
        /// window. With ppt null, Alt+F4 is sent only when no presentations are open. Every
        /// exception is swallowed.
        /// </summary>
        protected void ClosePresentation(Presentation ppt)
        {
            try
            {
                if (null != ppt)
                {
                    // Count is read before Close, since afterwards it would be one lower. Example:
                    // with one open presentation, lastDoc is true.
                    bool lastDoc = application.Presentations.Count == 1;
                    ppt.Close();
                    if (lastDoc)
                    {
                        System.Windows.Forms.SendKeys.SendWait("%{F4}");
                    }
                }
                else
                {
                    if (application.Presentations.Count == 0)
                        System.Windows.Forms.SendKeys.SendWait("%{F4}");
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Matches the extension case-insensitively. When nothing matches, Find returns a default
        /// pair, so the result is null.
        /// </summary>
        protected object GetFileFormatByExtension(string extension)
        {
            KeyValuePair<string, object> keyValuePair = this.GetSupportedFileFormats().Find(
                delegate (KeyValuePair<string, object> format)
                {
                    return (string.Compare(format.Key, extension, true) == 0);
                }
            );

            return keyValuePair.Value;
        }
        #region Presentation Related
        /// <summary>
        /// Nothing is reverted inside the presentation. Setting Saved to true only makes PowerPoint
        /// treat it as unchanged.
        /// </summary>
        protected void DiscardPPTPresentationChanges(Presentation ppt)
        {
            // undo any modification
            ppt.Saved = MsoTriState.msoTrue;
        }
        /// <summary>
        /// True when PowerPoint reports unsaved changes.
        /// </summary>
        protected bool IsPPTPresentationChanged(Presentation ppt)
        {
            return ppt.Saved == MsoTriState.msoFalse;
        }

        #endregion

        #region Debug
        /// <summary>
        /// Gets window handle from window caption, UNKNOWN if shared instance,
        /// then user may change to multi-instance mode for every app.
        /// </summary>
        protected IntPtr GetWindowHandleFromCaptain(string captain)
        {
            // Any exception from the window lookup is logged, and IntPtr.Zero is returned.
            try
            {
                return SystemMethod.FindWindow(captain, null);
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return IntPtr.Zero;
        }
        #endregion Debug

        #region IMonitorHost
        /// <summary>
        /// Describes the active presentation for the monitor. It returns null when nothing is
        /// active, the presentation is untracked, or the lookup throws before docId is set. If
        /// reading FullName throws after docId is set, the info is still returned with FullPath
        /// null.
        /// </summary>
        public MonitorInfo GetMonitorInfo()
        {
            string path = null;
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (this.presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    path = ppt.FullName;
                }
            }
            catch (Exception exp)
            {
                EventLogger.TraceDebug(exp);
            }

            if (docId == null)
                return null;

            return new MonitorInfo()
            {
                DocumentId = docId,
                FullPath = path
            };
        }
        #endregion

        #region Change Save Destination
        /// <summary>
        /// Subclass hook that runs after most save, check-in and check-out actions and after the
        /// monitor's save events.
        /// </summary>
        protected abstract void OnChangeSaveDestination();

        /// <summary>
        /// Passes the new path to taskProvider first, then traces, then lets the subclass react.
        /// </summary>
        private void MonitorProvider_AfterSaveAs(DocIdentity docId, string fullPath)
        {
            taskProvider.AfterSaveAs(docId, fullPath);
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", "AfterSaveAs", this.ApplicationCaption);
            this.OnChangeSaveDestination();
        }

        /// <summary>
        /// Nothing follows unless taskProvider.Schedule returns true. Then a document pending close
        /// has the active presentation closed; otherwise the subclass hook runs.
        /// </summary>
        private void MonitorProvider_Schedule(DocIdentity docId, string fullPath)
        {
            if (taskProvider.Schedule(docId, fullPath, GetSupportedSaveTypes()))
            {
                if (docId.PendingClose)
                    this.ClosePresentation(this.GetActivePresentation());
                else
                    this.OnChangeSaveDestination();
            }
        }

        /// <summary>
        /// Traces first, then passes the save on with the supported types, then calls the subclass
        /// hook.
        /// </summary>
        private void MonitorProvider_AfterSave(DocIdentity docId, string fullPath)
        {
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", "AfterSave", this.ApplicationCaption);
            taskProvider.AfterSave(docId, fullPath, GetSupportedSaveTypes());
            this.OnChangeSaveDestination();
        }
        #endregion Change Save Destination

        #region Action
        /// <summary>
        /// Finds the position of the path's extension among the supported save types,
        /// case-insensitively. It falls back to the default extension when the path has none, and
        /// returns 0 when nothing matches. Example: for types .pptx then .ppt and the path a.PPT,
        /// it returns 1.
        /// </summary>
        private int GetDefaultSaveTypeIndex(string fullPath)
        {
            string currentExt = LongPath.GetExtension(fullPath);
            List<DocumentSaveType> saveAsTypes = GetSupportedSaveTypes();

            if (string.IsNullOrEmpty(currentExt))
            {
                currentExt = GetDefaultSaveExtension();
            }

            int i = 0;
            foreach (var stype in saveAsTypes)
            {
                if (string.Compare(stype.Extension, currentExt, true) == 0)
                {
                    return i;
                }
                i++;
            }
            return 0;
        }

        /// <summary>
        /// Asks taskProvider to insert the given custom property into the tracked active
        /// presentation. Failures are logged, not thrown.
        /// </summary>
        protected virtual void HandleCustomProperty(string customPropertyId)
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    taskProvider.InsertCustomProperty(docId, customPropertyId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }
        }

        /// <summary>
        /// True only for a tracked active presentation that taskProvider recognizes as its own
        /// document. Any exception gives false.
        /// </summary>
        protected virtual bool CanInsertCustomProperty()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        /// <summary>
        /// Checks in the active presentation using the save-type index for its extension.
        /// Afterwards the subclass hook runs for a tracked document that is not pending close.
        /// Otherwise ppt is closed, including when it is untracked or null, in which case
        /// ClosePresentation may send Alt+F4. Exceptions are logged and reported with whatever
        /// docId was found.
        /// </summary>
        protected virtual void HandleCheckInToLF()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanBeCheckedIn(docId))
                    {
                        int index = this.GetDefaultSaveTypeIndex(ppt.FullName);
                        // FilterIndex carries the index from GetDefaultSaveTypeIndex into the
                        // check-in call that follows.
                        docId.FilterIndex = index;
                        taskProvider.CheckInOfficeDoc(docId, ppt.FullName, this.GetSupportedSaveTypes());
                    }
                }

                if (docId != null && !docId.PendingClose)
                    this.OnChangeSaveDestination();
                else
                    ClosePresentation(ppt);
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// Checks out with the current path when allowed. The subclass hook runs afterwards even
        /// when the document is untracked or not allowed, unless an exception occurs.
        /// </summary>
        protected virtual void HandleCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanBeCheckedOut(docId))
                    {
                        taskProvider.CheckOutOfficeDoc(docId, ppt.FullName);
                    }
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// Sets WarningOpenInstance on the DocIdentity before showing metadata, and passes
        /// PowerPoint's window handle along with the path.
        /// </summary>
        protected virtual void HandleLFMetadata()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanMetadataBeModified(docId))
                    {
                        docId.WarningOpenInstance = true;
                        taskProvider.ShowLFMetadata(this.application.HWND, docId, ppt.FullName);
                    }
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// Unlike most actions, this one does not call OnChangeSaveDestination afterwards.
        /// </summary>
        protected virtual void HandleLFVersionComments()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanVersionCommentBeEdited(docId))
                    {
                        taskProvider.ShowVersionComment(docId);
                    }
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// When allowed, sets the filter index and saves as a new document. The subclass hook runs
        /// whether or not the save was allowed.
        /// </summary>
        protected virtual void HandleSaveAsNewLFDoc()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanBeSavedAsNewDocument(docId))
                    {
                        int index = this.GetDefaultSaveTypeIndex(ppt.FullName);
                        docId.FilterIndex = index;
                        taskProvider.SaveAsNewLFDoc(docId, ppt.FullName, this.GetSupportedSaveTypes());
                    }
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// Permission comes from CanBeSavedAsNewDocument. Only the final task-provider call differs
        /// from HandleSaveAsNewLFDoc.
        /// </summary>
        protected virtual void HandleSaveAsNewInEvsaTroGroup()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanBeSavedAsNewDocument(docId))
                    {
                        int index = this.GetDefaultSaveTypeIndex(ppt.FullName);
                        docId.FilterIndex = index;
                        taskProvider.SaveAsNewInEvsaTroGroup(docId, ppt.FullName, this.GetSupportedSaveTypes());
                    }
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// Overwrite receives only the DocIdentity; no path or save types are passed.
        /// </summary>
        protected virtual void HandleOverwrite()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanBeSavedAsOverwrite(docId))
                    {
                        taskProvider.Overwrite(docId);
                    }
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// As with overwrite, only the DocIdentity is passed.
        /// </summary>
        protected virtual void HandleSaveAsNewLFVersion()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanBeSavedAsNewVersion(docId))
                    {
                        taskProvider.SaveAsNewLFVersion(docId);
                    }
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// There is no permission check here. Any tracked presentation is sent with its filter
        /// index, the supported types and true as the last argument.
        /// </summary>
        protected virtual void HandleSaveToLF()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    int index = this.GetDefaultSaveTypeIndex(ppt.FullName);
                    docId.FilterIndex = index;
                    taskProvider.SaveAsNewToLF(docId, ppt.FullName, this.GetSupportedSaveTypes(), true);
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// Undoes a check-out when taskProvider allows it, then runs the subclass hook.
        /// </summary>
        protected virtual void HandleUndoCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Presentation ppt = this.GetActivePresentation();
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    if (taskProvider.CanCheckOutBeUndone(docId))
                    {
                        taskProvider.UndoCheckOutOfficeDoc(docId, ppt.FullName);
                    }
                }

                this.OnChangeSaveDestination();
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
                taskProvider.OnObnevioErrorOccur(docId, exp);
            }
        }

        /// <summary>
        /// The about dialog is shown even when the lookup failed, with empty extra information.
        /// </summary>
        protected virtual void HandleAboutInformation()
        {
            string extraInfo = string.Empty;
            try
            {
                Presentation ppt = this.GetActivePresentation();

                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    extraInfo = taskProvider.GetAdditionalInformation(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            taskProvider.ShowAbout(extraInfo);
        }

        /// <summary>
        /// Empty by default; subclasses may override it.
        /// </summary>
        protected virtual void HandleDebugInformation()
        {
        }

        /// <summary>
        /// Each query from here on follows one pattern. It returns false when there is no active
        /// presentation, it is untracked, or an exception is logged; otherwise it returns
        /// taskProvider's answer for that DocIdentity.
        /// </summary>
        protected virtual bool CanCurrentDocBeCheckedOut()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanBeCheckedOut(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        protected virtual bool CanCurrentDocBeCheckedIn()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanBeCheckedIn(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        protected virtual bool CanCurrentDocBeSavedAsNewDocument()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanBeSavedAsNewDocument(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        /// <summary>
        /// Unlike HandleSaveAsNewInEvsaTroGroup, this query asks CanBeSavedAsNewInLinkGroup.
        /// </summary>
        protected virtual bool CanCurrentDocBeSavedAsNewInLinkGroup()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanBeSavedAsNewInLinkGroup(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        protected virtual bool CanCurrentDocBeOverritten()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanBeSavedAsOverwrite(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        protected virtual bool CanCurrentDocBeSavedAsNewVersion()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanBeSavedAsNewVersion(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        protected virtual bool CanCurrentDocCheckOutBeUndone()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanCheckOutBeUndone(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        protected virtual bool CanCurrentDocMetadataBeModified()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanMetadataBeModified(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        protected virtual bool CanCurrentDocVersionCommentBeEdited()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.CanVersionCommentBeEdited(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }

            return false;
        }

        /// <summary>
        /// PptPresentationBeforeClose reads this before its core handler runs, to decide whether to
        /// restore the alert level.
        /// </summary>
        protected virtual bool IsCurrentDocFromObnevio()
        {
            try
            {
                Presentation ppt = this.GetActivePresentation();
                DocIdentity docId;
                if (this.presentationCollection.TryGetPPTPresentationId(ppt, out docId))
                {
                    return taskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception exp)
            {
                EventLogger.LogException(exp);
            }
            return false;
        }
        #endregion Action

        #region IDisposable
        /// <summary>
        /// With disposing true, it disposes the presentation collection, the task provider and the
        /// monitor provider in that order and sets each to null. On both paths it releases the COM
        /// Application once and sets it to null, so a repeated call finds nothing left to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.presentationCollection != null)
                {
                    this.presentationCollection.Dispose();
                    this.presentationCollection = null;
                }
                if (this.taskProvider != null)
                {
                    this.taskProvider.Dispose();
                    this.taskProvider = null;
                }
                if (this.monitorProvider != null)
                {
                    this.monitorProvider.Dispose();
                    this.monitorProvider = null;
                }
            }
            if (this.application != null)
            {
                // ReleaseComObject accepts only runtime callable wrappers, which is why
                // IsComObject is checked first.
                if (Marshal.IsComObject(this.application)) Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
        }
        #endregion IDisposable

        /// <summary>
        /// Name used in trace messages; subclasses override it.
        /// </summary>
        protected virtual string ApplicationCaption { get { return "PowerPoint unknown version"; } }

        #region IEventHandlerRegister Members

        /// <summary>
        /// Closes open presentations from last to first, because each Close shrinks the 1-based
        /// collection and a forward loop would skip items. Errors while closing are traced and do
        /// not stop disposal. It then disposes the shared temporary-file manager before this
        /// object's own resources.
        /// </summary>
        public void Dispose()
        {
            try
            {
                for (int i = this.application.Presentations.Count; i > 0; i--)
                {
                    this.application.Presentations[i].Close();
                }
            }

            catch (Exception exp)
            {
                EventLogger.TraceDebug(exp);
            }

            TempFileManager.Instance.Dispose();
            this.Dispose(true);
            GC.SuppressFinalize(this);//Finalize will not be called, since we call GC.SuppressFinalize to mark that this object is dispose.
        }
        /// <summary>
        /// Returns null for an empty or missing path. If a presentation with the same path is
        /// already open, PowerPoint's window is maximized and brought to the front whatever
        /// activate says. Otherwise the file opens with a window and is brought forward only when
        /// activate is true. Both branches return path.
        /// </summary>
        public string OpenDocument(string path, bool activate)
        {
            if (string.IsNullOrEmpty(path) || !LongFile.Exists(path))
            {
                return null;
            }

            foreach (Presentation ppt in this.application.Presentations)
            {
                if (LongPath.AreTheSamePath(ppt.FullName, path))
                {
                    // HWND is read as an int and wrapped, and a zero handle skips the window
                    // calls.
                    IntPtr handle = new IntPtr(this.application.HWND);

                    if (handle != IntPtr.Zero)
                    {
                        SystemMethod.ShowWindowAsync(handle, (int)WindowShowStyle.ShowMaximized);
                        SystemMethod.SetForegroundWindow(handle);
                    }
                    return path;
                }
            }

            this.application.Presentations.Open(path, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            if (activate)
            {
                IntPtr handle = new IntPtr(this.application.HWND);

                if (handle != IntPtr.Zero)
                {
                    SystemMethod.ShowWindowAsync(handle, (int)WindowShowStyle.ShowMaximized);
                    SystemMethod.SetForegroundWindow(handle);
                }
            }
            return path;
        }

        /// <summary>
        /// Builds the filter string from the subclass's open types through DocumentSaveType.Format.
        /// </summary>
        public string GetSupportedFilter()
        {
            return DocumentSaveType.Format(GetSupportedOpenTypes());
        }

        public abstract List<DocumentSaveType> GetSupportedOpenTypes();


        /// <summary>
        /// Silent mode lives on the monitor provider, so calls made after Dispose has set it to
        /// null are ignored.
        /// </summary>
        public void EnterSilentMode()
        {
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = true;
            }
        }

        public void LeaveSilentMode()
        {
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = false;
            }
        }

        #endregion

        /// <summary>
        /// Sends Alt+F4 only when no presentations remain open. Unlike ClosePresentation, it does
        /// not catch exceptions.
        /// </summary>
        public void TryCloseApplication()
        {
            if (this.application.Presentations.Count == 0)
            {
                System.Windows.Forms.SendKeys.SendWait("%{F4}");
            }
        }
    }
}
