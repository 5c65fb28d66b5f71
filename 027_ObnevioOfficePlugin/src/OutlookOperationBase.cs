/*
 * Connects Outlook commands to a document repository. Ribbon and window handlers collect the
 * selected or open Outlook items and store each one under a fresh Guid in a shared concurrent
 * cache. They then start a background thread that saves those items, or the attachments inside
 * them, through a connector while a progress dialog runs. Worker threads reach the cached Outlook
 * objects only through the dispatcher captured at construction, which saves, opens or evicts them.
 * The class also attaches repository entries to open Outlook items as files or links, keeps a
 * snapshot of the opened-folder profile for menu labels, and passes dragged selections to a
 * notification receiver.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Services;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Operation.ComponentModel.Outlook;
using Obnevio.OfficePlugin.UI;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.WebAccess.ClientLib;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Word;

using static Obnevio.OfficePlugin.Base.Utility.EventLogger;
using static Obnevio.OfficePlugin.UI.LFMessageBoxUtil;
using static Obnevio.OfficePlugin.Operation.ComponentModel.Outlook.OutlookStorage;
using Resources = Obnevio.OfficePlugin.Resource.Properties.Resources;

namespace Obnevio.OfficePlugin
{
    abstract partial class OutlookOperationBase : IWindowEventObserver, IDisposable
    {
        /// <summary>
        /// Shared shape of every call marshalled through InvokeOnDispatcher. The open and clear
        /// operations ignore the folder and are given null. The returned object is a saved path,
        /// null, or the bool from TryRemove.
        /// </summary>
        private delegate object OutlookObjectDelegate(string outputFolder, Guid id);

        /// <summary>
        /// Outlook application object that every command starts from. Dispose releases it with
        /// Marshal.ReleaseComObject and then sets it to null.
        /// </summary>
        protected Microsoft.Office.Interop.Outlook.Application application;

        /// <summary>
        /// Cache of Outlook item objects keyed by a Guid created when the item was picked. Worker
        /// threads receive only the Guid list, never the COM objects. Entries are added on the
        /// calling thread and removed through ClearCacheItem when the worker ends, so a key is
        /// valid only between those two points.
        /// </summary>
        private ConcurrentDictionary<Guid, object> _allEmailItems = new ConcurrentDictionary<Guid, object>();

        /// <summary>
        /// Dispatcher of the thread that ran the constructor. Every cached item is saved, displayed
        /// or evicted on that thread.
        /// </summary>
        private Dispatcher _dispatcher;

        /// <summary>
        /// Gate for attachment imports. SaveAttachmentThreadProc takes it with Monitor.TryEnter, so
        /// a second attachment import refuses to start instead of waiting.
        /// </summary>
        private object _lockObject;

        /// <summary>
        /// Raises the attach, inline-attach and folder-pick events wired in the constructor. It
        /// also performs each per-item import and is handed the updated ImporterParam back each
        /// time.
        /// </summary>
        protected OutlookPluginTaskProvider taskProvider = new OutlookPluginTaskProvider();

        /// <summary>
        /// Delivers window events to OnWindowEventOccured, which this class implements through
        /// IWindowEventObserver.
        /// </summary>
        protected WindowEventHook _windowEventHook;

        /// <summary>
        /// One reset event per clipboard window handle. The event is reset when event 8 arrives for
        /// that window and set when event 9 arrives, which releases the DragDropWindowProc thread
        /// waiting on it. Entries are reused for the same handle and are removed only in Dispose.
        /// </summary>
        private ConcurrentDictionary<nint, ManualResetEvent> dragdrops = new ConcurrentDictionary<nint, ManualResetEvent>();

        /// <summary>
        /// True while UpdateLFProfileCallback is running. UpdateCustomizedControl reads it to
        /// decide whether to start another refresh thread.
        /// </summary>
        private bool threadRunning = false;

        /// <summary>
        /// Counts consecutive UpdateCustomizedControl calls that found a refresh still running.
        /// Reaching 4 resets all profiles and the count.
        /// </summary>
        private int timeOutTimes = 0;

        /// <summary>
        /// Binds the instance to Outlook's application object, creates the window-event hook that
        /// calls back into this instance, and subscribes to the task provider's events.
        /// </summary>
        protected OutlookOperationBase(Microsoft.Office.Interop.Outlook.Application application)
        {
            // Called before any dialog is created, so the WinForms dialogs shown from this class
            // use visual styles.
            System.Windows.Forms.Application.EnableVisualStyles();
            this.application = application;
            this._windowEventHook = new WindowEventHook(this);

            // Work queued later through InvokeOnDispatcher runs on whichever thread built the
            // instance. The Outlook items used by the workers are therefore handled on the
            // constructing thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _lockObject = new object();
            // These three events are how the task provider asks for Outlook-side work: attaching
            // to the item in the active inspector, attaching to an inline reply, and picking an
            // Outlook folder.
            taskProvider.AttachDocument += TaskProvider_AttachDocument;
            taskProvider.InlineAttachDocument += TaskProvider_InlineAttachDocument;
            taskProvider.PickupOutlookFolder += TaskProvider_PickupOutlookFolder;
        }

        /// <summary>
        /// Attaches the chosen repository entries to the reply being edited inside the explorer.
        /// ActiveInlineResponse and its Word editor are read by late-bound reflection. The handler
        /// returns without attaching when OutlookUtil does not accept the response as an item that
        /// can take attachments.
        /// </summary>
        private void TaskProvider_InlineAttachDocument(object sender, AttachDocumentEventArgs e)
        {
            // only supports editing inline response email
            var explorer = this.application.ActiveExplorer();
            // InvokeMember with GetProperty reads the property by name at run time. This handler
            // has no try block, so a failure here propagates to whoever raised the event.
            var inlineResponse = explorer.GetType().InvokeMember("ActiveInlineResponse", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, explorer, null);
            if (!OutlookUtil.IsAttachmentSupportedItem(inlineResponse))
                return;

            // The 'as Document' cast yields null for any other object, and
            // TaskProvider_AttachEmail then receives that null document.
            var doc = explorer.GetType().InvokeMember("ActiveInlineResponseWordEditor", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, explorer, null);
            TaskProvider_AttachEmail(doc as Document, inlineResponse, e);
        }

        private void TaskProvider_PickupOutlookFolder(object sender, PickupOutlookFolderArgs e)
        {
            // PickFolder shows Outlook's folder picker and returns null when the user cancels. In
            // that case the args stay untouched and HasChanged remains as it was.
            var root = application.Session.PickFolder();
            if (root != null)
            {
                e.OutlookPath = root.FullFolderPath;
                e.HasChanged = true;
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// Dispose(false) skips the task provider but still disposes the wait handles and the
        /// window hook and releases the application object.
        /// </summary>
        ~OutlookOperationBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Blocking helper for worker threads. It writes cached item id to a new .msg file in
        /// outputFolder on the dispatcher thread and returns the file path, or null when the save
        /// threw. An unknown id raises KeyNotFoundException inside the delegate, which is caught
        /// there and also produces null.
        /// </summary>
        private string SaveMailToLocal(string outputFolder, Guid id)
        {
            var saveMail = new OutlookObjectDelegate(SaveMailToLocalDelegate);
            return InvokeOnDispatcher(saveMail, outputFolder, id) as string;
        }

        /// <summary>
        /// Dispatcher.Invoke(method, outputFolder, id): Mono's WindowsBase implements no Invoke that waits from
        /// another thread (NotImplementedException), so the call is queued as Invoke queues it and waited for.
        /// </summary>
        private object InvokeOnDispatcher(OutlookObjectDelegate method, string outputFolder, Guid id)
        {
            // Send is the highest DispatcherPriority, so this call runs before other queued work
            // once the dispatcher thread pumps its queue.
            var operation = _dispatcher.BeginInvoke(DispatcherPriority.Send, method, outputFolder, id);
            // Polls every 10 ms until the operation leaves Pending and Executing. The caller must
            // not be the dispatcher thread itself: the queued operation could then never run, and
            // this loop would never end.
            while (operation.Status == DispatcherOperationStatus.Pending || operation.Status == DispatcherOperationStatus.Executing)
                Thread.Sleep(10);
            // Result is whatever the delegate returned: a path, null or a boxed bool.
            return operation.Result;
        }

        /// <summary>
        /// Displays cached item id in its own Outlook window, marshalled to the dispatcher thread.
        /// The folder argument is not used by the delegate. The progress dialog reaches this method
        /// through OnOpenImportMail.
        /// </summary>
        private void OpenSpecifiedMail(string outputFolder, Guid id)
        {
            var openMail = new OutlookObjectDelegate(OpenSpecifiedMailDelegate);
            InvokeOnDispatcher(openMail, outputFolder, id);
        }

        /// <summary>
        /// Runs on the dispatcher thread. Each Outlook item type is a separate interop interface
        /// with its own SaveAs, so the cached object is tested against each type in turn. The first
        /// match is saved as Unicode MSG to the path built below.
        /// </summary>
        private object SaveMailToLocalDelegate(string outputFolder, Guid id)
        {
            try
            {
                // A new Guid per call gives each temp file a unique name that does not depend on
                // the item's subject or on characters that are illegal in file names.
                var localPath = Path.Combine(outputFolder, Guid.NewGuid().ToString() + ".msg");
                // The indexer throws KeyNotFoundException for an id that was never cached or was
                // already evicted. The catch below turns that into a null result.
                var mailItem = _allEmailItems[id];
                var mail = mailItem as Microsoft.Office.Interop.Outlook.MailItem;
                if (mail != null)
                {
                    mail.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var report = mailItem as Microsoft.Office.Interop.Outlook.ReportItem;
                if (report != null)
                {
                    report.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var meeting = mailItem as Microsoft.Office.Interop.Outlook.MeetingItem;
                if (meeting != null)
                {
                    meeting.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var appointment = mailItem as Microsoft.Office.Interop.Outlook.AppointmentItem;
                if (appointment != null)
                {
                    appointment.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var task = mailItem as Microsoft.Office.Interop.Outlook.TaskItem;
                if (task != null)
                {
                    task.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var contact = mailItem as Microsoft.Office.Interop.Outlook.ContactItem;
                if (contact != null)
                {
                    contact.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var distList = mailItem as Microsoft.Office.Interop.Outlook.DistListItem;
                if (distList != null)
                {
                    distList.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var taskRequestAccept = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestAcceptItem;
                if (taskRequestAccept != null)
                {
                    taskRequestAccept.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var taskRequestDecline = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestDeclineItem;
                if (taskRequestDecline != null)
                {
                    taskRequestDecline.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var taskRequest = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestItem;
                if (taskRequest != null)
                {
                    taskRequest.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var taskRequestUpdate = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestUpdateItem;
                if (taskRequestUpdate != null)
                {
                    taskRequestUpdate.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var journal = mailItem as Microsoft.Office.Interop.Outlook.JournalItem;
                if (journal != null)
                {
                    journal.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var note = mailItem as Microsoft.Office.Interop.Outlook.NoteItem;
                if (note != null)
                {
                    note.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                var post = mailItem as Microsoft.Office.Interop.Outlook.PostItem;
                if (post != null)
                {
                    post.SaveAs(localPath, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);
                    return localPath;
                }
                return localPath;
            }
            catch (Exception ex)
            {
                // Any failure is only traced, and the caller receives null. SaveMailItemsToLF
                // reports a null path as a file-not-found error for that item.
                EventLogger.TraceDebug(ex);
            }
            return null;
        }

        /// <summary>
        /// Opens the cached item in an inspector window, using the same type-by-type casts as the
        /// save path because Display lives on each item interface. Unknown ids and unmatched types
        /// do nothing. A Display failure is logged and shown to the user. The entry stays in the
        /// cache.
        /// </summary>
        private object OpenSpecifiedMailDelegate(string outputFolder, Guid id)
        {
            try
            {
                // The ContainsKey check means an id already evicted by ClearCacheItem is ignored
                // instead of throwing.
                if (_allEmailItems.ContainsKey(id))
                {
                    var mailItem = _allEmailItems[id];
                    var mail = mailItem as Microsoft.Office.Interop.Outlook.MailItem;
                    if (mail != null)
                    {
                        mail.Display();
                        return null;
                    }

                    var report = mailItem as Microsoft.Office.Interop.Outlook.ReportItem;
                    if (report != null)
                    {
                        report.Display();
                        return null;
                    }

                    var meeting = mailItem as Microsoft.Office.Interop.Outlook.MeetingItem;
                    if (meeting != null)
                    {
                        meeting.Display();
                        return null;
                    }

                    var appointment = mailItem as Microsoft.Office.Interop.Outlook.AppointmentItem;
                    if (appointment != null)
                    {
                        appointment.Display();
                        return null;
                    }

                    var task = mailItem as Microsoft.Office.Interop.Outlook.TaskItem;
                    if (task != null)
                    {
                        task.Display();
                        return null;
                    }

                    var contact = mailItem as Microsoft.Office.Interop.Outlook.ContactItem;
                    if (contact != null)
                    {
                        contact.Display();
                        return null;
                    }

                    var distList = mailItem as Microsoft.Office.Interop.Outlook.DistListItem;
                    if (distList != null)
                    {
                        distList.Display();
                        return null;
                    }

                    var taskRequestAccept = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestAcceptItem;
                    if (taskRequestAccept != null)
                    {
                        taskRequestAccept.Display();
                        return null;
                    }

                    var taskRequestDecline = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestDeclineItem;
                    if (taskRequestDecline != null)
                    {
                        taskRequestDecline.Display();
                        return null;
                    }

                    var taskRequest = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestItem;
                    if (taskRequest != null)
                    {
                        taskRequest.Display();
                        return null;
                    }

                    var taskRequestUpdate = mailItem as Microsoft.Office.Interop.Outlook.TaskRequestUpdateItem;
                    if (taskRequestUpdate != null)
                    {
                        taskRequestUpdate.Display();
                        return null;
                    }

                    var journal = mailItem as Microsoft.Office.Interop.Outlook.JournalItem;
                    if (journal != null)
                    {
                        journal.Display();
                        return null;
                    }

                    var note = mailItem as Microsoft.Office.Interop.Outlook.NoteItem;
                    if (note != null)
                    {
                        note.Display();
                        return null;
                    }

                    var post = mailItem as Microsoft.Office.Interop.Outlook.PostItem;
                    if (post != null)
                    {
                        post.Display();
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Runs on the dispatcher thread, so the error box appears from Outlook's own
                // thread rather than from the worker that asked.
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
            return null;
        }

        /// <summary>
        /// Payload passed to each import thread. Items are keys into the item cache. Owner is the
        /// foreground window captured when the command ran and owns the progress dialog. The
        /// attachment dialog may overwrite SaveToOpenFolder with the user's choice.
        /// </summary>
        public class OutlookItemsArgs
        {
            public List<Guid> Items { get; set; }
            public OutlookOpenedFolderProfile OpenedFolderProfile { get; set; }
            public bool SaveToOpenFolder { get; set; }
            public bool SaveToDefaultFolder { get; set; }
            public IntPtr Owner { get; set; }
        }
        /// <summary>
        /// Starts an import on its own background STA thread that copies the caller's culture and
        /// UI culture. Dialogs and resource strings on the worker then use the same language as the
        /// calling thread. STA suits the WinForms dialogs the workers show. As background threads,
        /// they do not keep the process alive.
        /// </summary>
        private void CreateImportThread(ParameterizedThreadStart threadStart, object obj)
        {
            var thread = new Thread(threadStart);
            thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(obj);
        }

        /// <summary>
        /// Evicts one cached item on the dispatcher thread. Worker finally blocks call it, so each
        /// import drops its item references even after a failure. Unknown ids are ignored because
        /// TryRemove just returns false.
        /// </summary>
        private void ClearCacheItem(Guid id)
        {
            InvokeOnDispatcher(new OutlookObjectDelegate(ClearCacheItemDelegate), null, id);
        }

        private object ClearCacheItemDelegate(string outputFolder, Guid id)
        {
            return _allEmailItems.TryRemove(id, out object _);
        }

        /// <summary>
        /// Refuses the import when the connection is read-only or lacks the CanImportSaveIn feature
        /// right. It shows the permission warning itself, so callers only log and return.
        /// </summary>
        private bool CheckSecurity(IOPConnector connector)
        {
            if (connector.IsReadOnly() || !connector.HasFeatureRight(CommonFeatureRights.CanImportSaveIn))
            {
                MessageBoxUtil.ShowWarning(Resources.Error_PermissionDeny, Resources.ERROR_CAPTAIN);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Worker for attachment imports. Each cached item is saved to a temp .msg file and parsed,
        /// and its separable, named attachments are offered in a selection dialog. The chosen
        /// attachments go either to the opened folder, through a connector built from the profile,
        /// or to a repository picked in a dialog. After the lock is taken, the finally block evicts
        /// the items, disposes the parsed messages, deletes the temp files and releases the lock.
        /// </summary>
        private void SaveAttachmentThreadProc(object obj)
        {
            EventLogger.TraceDebug("Start point of saving attachment thread process.");

            // if someone is importing, we don't allow import
            if (!Monitor.TryEnter(_lockObject))
            {
                MessageBoxUtil.ShowMessage(Resources.ImportIsRunning, Resources.RES13607);
                EventLogger.LogWarning("Import is running!");
                return;
            }

            var args = obj as OutlookItemsArgs;
            if (args == null)
            {
                // This early return sits outside the try whose finally releases the lock, so the
                // lock must be released here.
                Monitor.Exit(_lockObject);
                EventLogger.LogWarning("Not ready to save attachment!");
                return;
            }

            var messages = new List<OutlookStorage.Message>();
            var allLocalFiles = new List<string>();
            try
            {
                // Maps a new Guid per offered attachment to the attachment, its owning cache id
                // and its parsed message. The Guid is the dialog key, so two attachments with the
                // same file name stay distinct.
                var nameMap = new Dictionary<Guid, Tuple<IGenericAttachment, Guid, OutlookStorage.Message>>();
                var temp = IOUtil.OP_TempPath;
                foreach (var id in args.Items)
                {
                    // The path is recorded before parsing, so the finally deletes the temp file
                    // even when parsing throws.
                    var outlookFile = SaveMailToLocal(temp, id);
                    allLocalFiles.Add(outlookFile);
                    var msg = new OutlookStorage.Message(outlookFile);
                    messages.Add(msg);
                    foreach (var item in msg.AllAttachments)
                    {
                        // Attachments that cannot be separated, or that have no file name, never
                        // reach the dialog.
                        if (item.CanBeSeparated
                            && !string.IsNullOrEmpty(item.FileName))
                        {
                            nameMap.Add(Guid.NewGuid(), Tuple.Create(item, id, msg));
                        }
                    }
                }

                // When nothing can be offered, the user is told and the method returns. The
                // finally still cleans up and releases the lock.
                if (nameMap.Count == 0)
                {
                    MessageBoxUtil.ShowMessage(Resources.NoAttachmentSelected, Resources.RES13607);
                    return;
                }

                // show file select dialog box
                var attachmentsMap = new Dictionary<Guid, string>();
                foreach (var item in nameMap)
                {
                    attachmentsMap.Add(item.Key, item.Value.Item1.FileName);
                }
                List<Guid> result = new List<Guid>();
                // The dialog receives the attachment names, whether the opened folder is
                // available, and the current open-folder choice. On OK, its choice replaces
                // args.SaveToOpenFolder, which selects the target below. Cancel returns without
                // saving.
                using (SaveAttachmentsDialog dialog = new SaveAttachmentsDialog(attachmentsMap, args.OpenedFolderProfile.IsAvailable(), args.SaveToOpenFolder))
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        args.SaveToOpenFolder = dialog.SaveToOpenFolder;
                        result = dialog.SelectedAttachments;
                    }
                    else
                    {
                        return;
                    }
                }
                // An OK with no attachment ticked also ends the import here.
                if (result.Count == 0)
                    return;
                var attachments = new List<Tuple<IGenericAttachment, Guid, OutlookStorage.Message>>();
                foreach (var id in result)
                {
                    // Dialog keys are the Guids from nameMap, so each one leads back to its
                    // attachment, owning item and parsed message.
                    attachments.Add(nameMap[id]);
                }

                // Open-folder branch. When the profile is null, nothing is saved and no message is
                // shown.
                if (args.SaveToOpenFolder)
                {
                    if (args.OpenedFolderProfile != null)
                    {
                        EventLogger.TraceDebug("save attachment to opened folder");
                        using (var progress = new OutlookImportProgress(args.Owner))
                        {
                            progress.OpenImportMail += OnOpenImportMail;

                            IOPConnector connector = null;
                            try
                            {
                                // 1. create connection
                                EventLogger.TraceDebug("create connection from profile");
                                // The profile may yield no connector, in which case nothing is
                                // saved. A connector that is built is wrapped in ConnectorProxy,
                                // and the finally disposes it.
                                connector = args.OpenedFolderProfile.CreateConnector();
                                if (connector != null)
                                {
                                    // 2. wrapper connection for import
                                    connector = new ConnectorProxy(connector);
                                    EventLogger.TraceDebug("the connection to {0} is established", connector.Name);
                                    // 3. determine the entry folder
                                    var entryFolderPath = connector.GetEntry(args.OpenedFolderProfile.FolderId).Path;
                                    // 4. save. 
                                    EventLogger.TraceDebug("save attachments to folder {0}", entryFolderPath);
                                    // The profile's folder id was resolved to a path on the
                                    // connector just above. ImportSilent is used when the command
                                    // targeted the default folder, and the profile's client
                                    // process id is passed on.
                                    SaveAttachmentsToLF(progress, connector, entryFolderPath, attachments, args.SaveToDefaultFolder ? EmailImportFlags.ImportSilent : EmailImportFlags.Default, args.OpenedFolderProfile.ClientProcessId);
                                }
                            }
                            finally
                            {
                                if (connector != null)
                                {
                                    connector.Dispose();
                                    connector = null;
                                }
                                EventLogger.TraceDebug("done");
                            }
                        }
                    }
                }
                else
                {
                    EventLogger.TraceDebug("save attachment to lf repository.");
                    using (var progress = new OutlookImportProgress(args.Owner))
                    {
                        progress.OpenImportMail += OnOpenImportMail;
                        using (var dialog = new RepositorySelectionDialog())
                        {
                            // TryPassThroughSelection can settle the repository without showing
                            // the dialog. Only when it does not is the dialog shown, and closing
                            // that dialog ends the import.
                            if (!dialog.TryPassThroughSelection())
                            {
                                if (dialog.ShowDialog() != DialogResult.OK)
                                {
                                    LogInformation("Close on repository selection dialog is clicked.");
                                    return;
                                }
                            }
                            
                            // 2. save.
                            using (var connector = dialog.Connector)
                            {
                                EventLogger.TraceDebug("save attachments to repository {0}", connector.Name);
                                // An empty parent path makes SaveAttachmentsToLF fall back to the
                                // recent import folder and then to the root. No client process id
                                // is passed for this target.
                                SaveAttachmentsToLF(progress, connector, string.Empty, attachments, args.SaveToDefaultFolder ? EmailImportFlags.ImportSilent : EmailImportFlags.Default, null);
                            }
                        }
                    }
                    EventLogger.TraceDebug("done");
                }
                return;
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                LFMessageBoxUtil.ShowException(Resources.ERROR_CAPTAIN, ex);
            }
            finally
            {
                // Cleanup runs in this order: cached items are evicted on the dispatcher thread,
                // parsed messages are disposed, then the temp .msg files are deleted. Dispose
                // failures are swallowed so the remaining messages still close.
                foreach (var item in args.Items)
                {
                    this.ClearCacheItem(item);
                }

                foreach (var item in messages)
                {
                    try
                    {
                        item.Dispose();
                    }
                    catch
                    {
                    }
                }
                foreach (var item in allLocalFiles)
                {
                    IOUtil.DeleteFile(item);
                }
                // Released last, after cleanup, so a new attachment import cannot start while this
                // import's temp files still exist.
                Monitor.Exit(_lockObject);
                EventLogger.TraceDebug("End point of saving attchment thread process.");
            }
        }

        /// <summary>
        /// Overload that takes cached item ids instead of chosen attachments. Each item is saved to
        /// temp and parsed, and every separable, named attachment is queued for the list overload.
        /// When no such attachment exists it returns before the permission check, so the progress
        /// dialog is never started.
        /// </summary>
        private void SaveAttachmentsToLF(IUpdateImportProgress dialog,
           IOPConnector connector, string parentEntryPath,
           List<Guid> mails,
           EmailImportFlags flags,
           int? clientProcessId)
        {
            var msgs = new List<OutlookStorage.Message>();
            var allLocalFiles = new List<string>();
            try
            {
                var attachments = new List<Tuple<IGenericAttachment, Guid, OutlookStorage.Message>>();
                var temp = IOUtil.OP_TempPath;
                foreach (var id in mails)
                {
                    var path = SaveMailToLocal(temp, id);
                    allLocalFiles.Add(path);
                    var msg = new OutlookStorage.Message(path);
                    msgs.Add(msg);
                    foreach (var item in msg.AllAttachments)
                    {
                        if (item.CanBeSeparated && !string.IsNullOrEmpty(item.FileName))
                        {
                            attachments.Add(Tuple.Create(item, id, msg));
                        }
                    }
                }

                if (attachments.Count == 0)
                    return;

                // Runs while the parsed messages are still open, because the list overload saves
                // each attachment out of its message and reads the message again for metadata.
                SaveAttachmentsToLF(dialog, connector, parentEntryPath, attachments, flags, clientProcessId);
            }
            finally
            {
                // Disposal failures are swallowed so one broken message does not stop the others
                // from closing.
                foreach (var item in msgs)
                {
                    try
                    {
                        item.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Imports chosen attachments one by one. It checks permission, builds one ImporterParam
        /// from the connector options, and writes every attachment to its own temp file. It then
        /// loops with the progress dialog, handing each attachment to the task provider. The
        /// provider returns the param used for the next attachment, so apply-all answers and
        /// cancellation carry forward.
        /// </summary>
        private void SaveAttachmentsToLF(IUpdateImportProgress dialog, IOPConnector connector, string parentEntryPath, List<Tuple<IGenericAttachment, Guid, OutlookStorage.Message>> attachments,
            EmailImportFlags flags,
            int? clientProcessId)
        {

            EventLogger.TraceDebug("Begin to save attachment.");
            // On refusal CheckSecurity has already warned the user, and the progress dialog is
            // never started.
            if (!CheckSecurity(connector))
            {
                EventLogger.LogWarning(Resources.Error_PermissionDeny);
                return;
            }

            // Notify progress dialog start import action.
            dialog.StartImport(attachments.Count);

            // Load connection options, for passing connect parameter only.
            OPConnectorOptions options = connector.GetOptions();
            // Save attachment to attachment import folder.
            ImporterParam importerParam = new ImporterParam();
            importerParam.ImportFlags = flags;
            importerParam.Connector = connector;

            // Import to recent import folder if no folder is selected.
            if (string.IsNullOrEmpty(parentEntryPath) || options.ForceToRecentImportFolder)
            {
                // The recent import folder replaces the target when none was given or when the
                // options force it. A forced setting therefore overrides even the opened folder.
                // SaveMailItemsToLF does not consult that option.
                parentEntryPath = options.RecentImportFolder;
            }
            if (string.IsNullOrEmpty(parentEntryPath))
            {
                // Root fallback: with no target and no recent import folder, the import goes to
                // '\\'.
                parentEntryPath = "\\";
            }

            importerParam.ParentEntryPath = parentEntryPath;
            importerParam.EnableIndexPages = options.EnableIndexPages;
            importerParam.TypeFilter = options.ImportConversionList;
            if (string.IsNullOrEmpty(importerParam.TypeFilter))
            {
                // An empty conversion list from the options falls back to
                // OPConnectorOptions.DefaultConversionList.
                importerParam.TypeFilter = OPConnectorOptions.DefaultConversionList;
            }
            // The options' email link types are copied into the metadata link type. The first one,
            // if any, also becomes the distribution-list link type below.
            importerParam.LinkTypes = new List<Obnevio.Metadata.ComponentModel.ObnevioLinkType>();
            foreach (CommonLinkType linkType in options.EmailLinkTypes)
            {
                importerParam.LinkTypes.Add(new Obnevio.Metadata.ComponentModel.ObnevioLinkType(linkType.Id, linkType.Name, linkType.CounterpartName, linkType.IsSource));
            }
            importerParam.VolumeId = options.DefaultVolume;
            importerParam.IndexPages = options.IndexPages;
            importerParam.GenerateLFPages = options.ImportPDFPages;
            importerParam.GenerateText = options.ExtractOfficeDocumentText;

            // compute the actually import template

            string template = options.DefaultTemplate;
            // When the default template equals the use-parent marker, compared ignoring case, the
            // template is read from the parent entry's metadata. That takes two connector calls:
            // one to resolve the path and one to read the metadata.
            if (!string.IsNullOrEmpty(template) && string.Equals(template, Obnevio.Metadata.ComponentModel.ObnevioTemplate.UseParentTemplate, StringComparison.OrdinalIgnoreCase))
            {
                CommonEntry parentEntry = connector.GetEntry(parentEntryPath);
                template = connector.GetEntryMetadata(parentEntry.Id).TemplateName;
            }

            // The email template falls back to the document template resolved above when the
            // options give none.
            string emailTemplate = options.EmailDefaultTemplate;
            if (string.IsNullOrEmpty(emailTemplate))
            {
                emailTemplate = template;
            }

            importerParam.Template = template;
            importerParam.EmailTemplate = emailTemplate;

            importerParam.AttachmentsMetadataApplyAll = options.AutoApplyEmailFields;
            importerParam.MailItemLinkToMessage = options.MailItemLinkToMessage;
            // A null email link type in the options stays null here.
            importerParam.MailItemLinkType = options.EmailLinkType == null ? null : new Obnevio.Metadata.ComponentModel.ObnevioLinkType(options.EmailLinkType.Id, options.EmailLinkType.Name, options.EmailLinkType.CounterpartName, options.EmailLinkType.IsSource);
            importerParam.FileDistributionList = options.FileDistribution;
            if (importerParam.LinkTypes.Count > 0)
            {
                importerParam.DistributionListLinkType = importerParam.LinkTypes[0];
            }
            importerParam.Signature.SignOnImport = options.SignOnImport;
            importerParam.UseDefaultImportSignature = options.UseDefaultImportSignature;
            // The signature settings, including a certificate loaded from the options' thumbprint,
            // are copied once and shared by every attachment in this import.
            importerParam.Signature.SignatureInfo.Certificate = Obnevio.Metadata.ComponentModel.ObnevioCertificateDetails.Load(options.ImportCertificateThumbprint);
            importerParam.Signature.SignatureInfo.ImageData = options.ImportSigningImage;
            importerParam.Signature.SignatureInfo.Reason = options.ImportSignComment;

            // Init apply all setting
            if ((flags & EmailImportFlags.ImportSilent) == EmailImportFlags.ImportSilent)
            {
                // A silent import pre-answers both apply-all questions, so the metadata and
                // name-conflict choices apply to every attachment without prompting.
                importerParam.MetadataApplyAll = true;
                importerParam.NameConflictApplyAll = true;
            }
            List<AttachmentProperties> attachmentPropertyList = new List<AttachmentProperties>();
            var temp = IOUtil.OP_TempPath;
            // First pass writes every attachment out before any import starts. An embedded message
            // is stored with the .msg extension under its own FileName, or under the
            // untitled-subject resource when that is empty. Other attachments keep the base name
            // and extension from FileName. For example, 'Q3 report.xlsx' gives name 'Q3 report'
            // and extension '.xlsx'.
            for (int i = 0; i < attachments.Count; ++i)
            {
                string name = Path.GetFileNameWithoutExtension(attachments[i].Item1.FileName);
                var extension = LongPath.GetExtension(attachments[i].Item1.FileName);
                OutlookStorage.Message msg = attachments[i].Item1 as OutlookStorage.Message;
                bool isMsg = false;
                if (msg != null)
                {
                    name = string.IsNullOrEmpty(msg.FileName) ? Resources.MailSubject_Untitled : msg.FileName;
                    extension = ".msg";
                    isMsg = true;
                }

                // The temp name is a new Guid plus the extension, so attachments with identical
                // names do not overwrite each other.
                string storage = Path.Combine(temp, Guid.NewGuid().ToString() + extension);
                attachments[i].Item1.Save(storage);
                attachmentPropertyList.Add(new AttachmentProperties()
                {
                    CanBeDeleted = attachments[i].Item1.CanBeDeleted,
                    CanBeSeparated = attachments[i].Item1.CanBeSeparated,
                    EmbeddedMSG = isMsg,
                    Extension = extension,
                    Name = name,
                    StorePath = storage
                });
            }

            // Second pass. attachmentPropertyList was filled in the same order as attachments, so
            // attachments[i].Item3 is the message the i-th entry came from.
            for (int i = 0; i < attachmentPropertyList.Count; ++i)
            {
                // Cancel is checked before each attachment. Attachments already imported stay
                // imported.
                if (dialog.Cancelled)
                {
                    LogInformation("Cancel on import progress dialog is clicked.");
                    break;
                }

                dialog.BeforeImportDocument();
                AttachmentProperties attProp = attachmentPropertyList[i];
                if (attProp != null)
                {
                    // True for every attachment except the final one. The apply-all checkboxes are
                    // therefore offered only while more attachments follow, and only until the
                    // user has chosen apply-all. With three attachments the flag goes true, true,
                    // false.
                    bool isLast = i != attachmentPropertyList.Count - 1;
                    importerParam.ShowNameConflictApplyAll = isLast && !importerParam.NameConflictApplyAll;
                    importerParam.ShowMetadataApplyAll = isLast && !importerParam.MetadataApplyAll;
                    // Both parsers are disposed at the end of each attachment, before the next one
                    // starts.
                    using (AttachmentParser attachmentParser = new AttachmentParser(attProp, temp))
                    {
                        using (var messageParser = new OutlookStorageParser(attachments[i].Item3))
                        {
                            // The returned param replaces the current one, keeping this
                            // attachment's apply-all answers, Error and Cancelled. An error is
                            // reported against the owning item's cache id and logged together with
                            // its sub-errors.
                            importerParam = taskProvider.SaveAttachmentToLF(importerParam, attachmentParser, messageParser, dialog, clientProcessId);
                            if (importerParam.Error != null)
                            {
                                dialog.ReportError(importerParam.Error, attachments[i].Item2);
                                LogError(importerParam.Error);
                            }
                        }
                    }
                }
                else
                {
                    dialog.ReportError(new ImportError
                    {
                        Exception = new FileNotFoundException(),
                        ItemName = "N/A"
                    }, attachmentPropertyList[i].Id);
                    LogWarning("The local copy is not found!");
                }

                dialog.AfterImportDocument();
                EventLogger.TraceDebug("finish one attachment.");
                // A cancel raised inside the provider's prompts is forwarded through CancelImport.
                // The loop checks dialog.Cancelled at the top of the next pass.
                if (importerParam.Cancelled)
                {
                    dialog.CancelImport();
                }
            }

            // Runs after a break as well as after the last attachment.
            dialog.StopImport();
            EventLogger.TraceDebug("Finish to save attachment.");
        }

        /// <summary>
        /// Worker that saves whole items to a repository chosen through the selection dialog. The
        /// cached items are evicted in the finally, even when the selection is cancelled or the
        /// import throws. Exceptions are logged and shown from this worker thread.
        /// </summary>
        private void SaveMailItemsThreadProc(object obj)
        {
            EventLogger.TraceDebug("Start point of saving mail items thread process.");
            var args = obj as OutlookItemsArgs;
            try
            {
                using (var dialog = new OutlookImportProgress(args.Owner))
                {
                    // 1. prepare the target connection
                    using (var selector = new RepositorySelectionDialog())
                    {
                        if (!selector.TryPassThroughSelection())
                        {
                            if (selector.ShowDialog() != DialogResult.OK)
                            {
                                return;
                            }
                        }

                        // 2. save.
                        using (var connector = selector.Connector)
                        {
                            // Lets the progress dialog reopen an imported item from the cache. The
                            // items are evicted only after this dialog has been disposed.
                            dialog.OpenImportMail += OnOpenImportMail;
                            // An empty parent path makes SaveMailItemsToLF use the recent import
                            // folder, or the root when that is empty too.
                            this.SaveMailItemsToLF(dialog, connector, "", args.Items, args.SaveToDefaultFolder ? EmailImportFlags.ImportSilent : EmailImportFlags.Default, null);
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
            finally
            {
                foreach (var item in args.Items)
                {
                    this.ClearCacheItem(item);
                }
                EventLogger.TraceDebug("End point of saving mail items thread process.");
            }
        }

        /// <summary>
        /// Worker that saves whole items to the opened folder. It does nothing when the profile
        /// copy is not available. Otherwise it builds a connector from the profile, wraps it in
        /// ConnectorProxy, resolves the profile's folder id to a path, imports there, and then
        /// disposes the connector. Cached items are evicted whether or not anything was saved.
        /// </summary>
        private void SaveMailItemsToLFThreadProc(object obj)
        {
            EventLogger.TraceDebug("Start point of saving mail items to LF open folder thread process.");

            var args = obj as OutlookItemsArgs;
            try
            {
                // The profile here is the copy taken when the command ran, so replacing the
                // current profile afterwards does not change this target.
                if (args.OpenedFolderProfile.IsAvailable())
                {
                    using (var dialog = new OutlookImportProgress(args.Owner))
                    {
                        IOPConnector connector = null;
                        try
                        {
                            connector = args.OpenedFolderProfile.CreateConnector();
                            if (connector != null)
                            {
                                connector = new ConnectorProxy(connector);
                                // 1. determine the entry folder
                                var entryFolderPath = connector.GetEntry(args.OpenedFolderProfile.FolderId).Path;

                                // 2. save.
                                dialog.OpenImportMail += OnOpenImportMail;
                                this.SaveMailItemsToLF(dialog, connector, entryFolderPath, args.Items, args.SaveToDefaultFolder ? EmailImportFlags.ImportSilent : EmailImportFlags.Default, args.OpenedFolderProfile.ClientProcessId);
                            }
                        }
                        finally
                        {
                            if (connector != null)
                            {
                                connector.Dispose();
                                connector = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
            finally
            {
                foreach (var item in args.Items)
                {
                    this.ClearCacheItem(item);
                }
            }

            EventLogger.TraceDebug("End point of saving mail items to LF open folder thread process.");
        }

        /// <summary>
        /// Imports whole Outlook items one at a time. Settings come from the connector options as
        /// in the attachment import, except that ForceToRecentImportFolder is not consulted. Each
        /// item is saved to a temp .msg file on the dispatcher thread just before its turn, parsed
        /// by MessageParser and handed to the task provider. A null path is reported as a
        /// file-not-found error for that item, and the loop moves on.
        /// </summary>
        private void SaveMailItemsToLF(IUpdateImportProgress dialog, IOPConnector connector,
            string parentEntryPath, List<Guid> mails,
            EmailImportFlags flags,
            int? clientProcessId)
        {
            EventLogger.TraceDebug("Begin to save mail items.");
            if (!CheckSecurity(connector))
            {
                EventLogger.LogWarning(Resources.Error_PermissionDeny);
                return;
            }

            // Notify progress dialog start import action.
            dialog.StartImport(mails.Count);

            // Load connection options, for passing connect parameter only.
            OPConnectorOptions options = connector.GetOptions();

            // do the metadata things.
            ImporterParam param = new ImporterParam();
            param.ImportFlags = flags;
            param.Connector = connector;
            // Only an empty path falls back to the recent import folder. A folder that was passed
            // in is kept.
            if (string.IsNullOrEmpty(parentEntryPath))
            {
                parentEntryPath = options.RecentImportFolder;
            }
            if (string.IsNullOrEmpty(parentEntryPath))
            {
                parentEntryPath = "\\";
            }

            param.ParentEntryPath = parentEntryPath;
            param.EnableIndexPages = options.EnableIndexPages;
            param.TypeFilter = options.ImportConversionList;
            if (string.IsNullOrEmpty(param.TypeFilter))
            {
                param.TypeFilter = OPConnectorOptions.DefaultConversionList;
            }
            param.LinkTypes = new List<Obnevio.Metadata.ComponentModel.ObnevioLinkType>();
            foreach (CommonLinkType linkType in options.EmailLinkTypes)
            {
                param.LinkTypes.Add(new Obnevio.Metadata.ComponentModel.ObnevioLinkType(linkType.Id, linkType.Name, linkType.CounterpartName, linkType.IsSource));
            }
            param.VolumeId = options.DefaultVolume;
            param.IndexPages = options.IndexPages;
            param.GenerateLFPages = options.ImportPDFPages;
            param.GenerateText = options.ExtractOfficeDocumentText;

            // compute the actually import template
            string template = options.DefaultTemplate;
            if (!string.IsNullOrEmpty(template) && string.Equals(template, Obnevio.Metadata.ComponentModel.ObnevioTemplate.UseParentTemplate, StringComparison.OrdinalIgnoreCase))
            {
                CommonEntry parentEntry = connector.GetEntry(parentEntryPath);
                template = connector.GetEntryMetadata(parentEntry.Id).TemplateName;
            }

            string emailTemplate = options.EmailDefaultTemplate;
            if (string.IsNullOrEmpty(emailTemplate))
            {
                emailTemplate = template;
            }

            param.Template = template;
            param.EmailTemplate = emailTemplate;

            param.AttachmentsMetadataApplyAll = options.AutoApplyEmailFields;
            param.MailItemLinkToMessage = options.MailItemLinkToMessage;
            param.MailItemLinkType = options.EmailLinkType == null ? null : new Obnevio.Metadata.ComponentModel.ObnevioLinkType(options.EmailLinkType.Id, options.EmailLinkType.Name, options.EmailLinkType.CounterpartName, options.EmailLinkType.IsSource);
            param.FileDistributionList = options.FileDistribution;
            if (param.LinkTypes.Count > 0)
            {
                param.DistributionListLinkType = param.LinkTypes[0];
            }
            param.Signature.SignOnImport = options.SignOnImport;
            param.UseDefaultImportSignature = options.UseDefaultImportSignature;
            param.Signature.SignatureInfo.Certificate = Obnevio.Metadata.ComponentModel.ObnevioCertificateDetails.Load(options.ImportCertificateThumbprint);
            param.Signature.SignatureInfo.ImageData = options.ImportSigningImage;
            param.Signature.SignatureInfo.Reason = options.ImportSignComment;

            // Init apply all setting
            if ((flags & EmailImportFlags.ImportSilent) == EmailImportFlags.ImportSilent)
            {
                // The same silent-import shortcut as the attachment import: both apply-all answers
                // are set before the first item.
                param.MetadataApplyAll = true;
                param.NameConflictApplyAll = true;
            }

            // 3. save.
            var temp = IOUtil.OP_TempPath;
            // Items are written to disk one per pass, so a cancel stops before the remaining items
            // are saved.
            for (int i = 0; i < mails.Count; ++i)
            {
                if (dialog.Cancelled)
                {
                    LogInformation("Cancel on import progress dialog is clicked.");
                    break;
                }

                var id = mails[i];
                dialog.BeforeImportDocument();
                EventLogger.TraceDebug("save email to local");
                // Blocks this worker until the dispatcher thread has written the file.
                var path = this.SaveMailToLocal(temp, id);
                if (!string.IsNullOrEmpty(path))
                {
                    // True for all but the last item. With a single item the apply-all options are
                    // never offered.
                    bool isLast = i != mails.Count - 1;
                    param.ShowNameConflictApplyAll = isLast && !param.NameConflictApplyAll;
                    param.ShowMetadataApplyAll = isLast && !param.MetadataApplyAll;
                    using (MessageParser messageParser = new MessageParser(path, temp))
                    {
                        EventLogger.TraceDebug("before save to obnevio");
                        // The returned param carries this item's answers and any Error or
                        // Cancelled state into the next pass.
                        param = taskProvider.SaveMailItemToLF(param, messageParser, dialog, clientProcessId);
                        if (param.Error != null)
                        {
                            dialog.ReportError(param.Error, id);
                            LogError(param.Error);
                        }
                    }
                }
                else
                {
                    // The error is tagged with the item's cache id so the dialog can show it
                    // against that item. ItemName is 'N/A' because nothing could be read.
                    dialog.ReportError(new ImportError
                    {
                        Exception = new FileNotFoundException(),
                        ItemName = "N/A"
                    }, id);
                    LogWarning("The local copy is not found!");
                }

                dialog.AfterImportDocument();
                EventLogger.TraceDebug("finish one email");
                if (param.Cancelled)
                {
                    dialog.CancelImport();
                }
            }

            dialog.StopImport();
            EventLogger.TraceDebug("Finish to save mail items.");
        }

        /// <summary>
        /// Forwards the progress dialog's open request to OpenSpecifiedMail. The dialog's ItemId is
        /// used as the cache key.
        /// </summary>
        private void OnOpenImportMail(OpenImportDocumentEventArgs args)
        {
            this.OpenSpecifiedMail(null, args.ItemId);
        }

        /// <summary>
        /// Attaches chosen repository entries to the item in the active inspector, and returns if
        /// there is no supported item. The Word document is passed only when that inspector uses
        /// the Word editor; otherwise null goes on.
        /// </summary>
        private void TaskProvider_AttachDocument(object sender, AttachDocumentEventArgs e)
        {
            var item = GetActiveInspectorItem();
            if (item == null)
                return;

            var inspector = this.application.ActiveInspector();

            Microsoft.Office.Interop.Word.Document objDoc = null;

            if (inspector != null
                && inspector.EditorType == OlEditorType.olEditorWord)
            {
                objDoc = inspector.WordEditor as Document;
            }
            TaskProvider_AttachEmail(objDoc, item, e);
        }

        /// <summary>
        /// Common attach path for inspectors and inline replies. It returns without touching
        /// e.Success when there are no entries or no connector, or when the audit dialog is
        /// cancelled. It then either inserts hyperlinks, when both the format and the repository
        /// are web, or exports each entry to a temp file and adds it as an attachment. e.Success is
        /// true only if no entry threw.
        /// </summary>
        private void TaskProvider_AttachEmail(Microsoft.Office.Interop.Word.Document objDoc, object item, AttachDocumentEventArgs e)
        {
            if (e.SelectedEntries == null || e.SelectedEntries.Length == 0)
                return;

            if (e.Connector == null)
                return;

            CommonAuditReason reason = null;
            // An audit reason is asked for only for non-web exports on a server that supports and
            // audits exporting, and only when reasons exist. The first reason is preselected.
            // Cancelling the dialog aborts the whole attach.
            if (e.Format != ExportDocFormat.Web
    && e.Connector.HasServerFeature(CommonServerFeature.Auditing)
    && e.Connector.IsAudited(CommonAuditClasses.AuditedExportingOut))
            {
                var reasons = e.Connector.GetAuditReasons();
                if (reasons.Count > 0)
                {
                    using (var ear = new AuditExportingDialog())
                    {
                        ear.Reasons = reasons.ToArray();
                        ear.SelectedIndex = 0;
                        if (ear.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                        reason = ear.Reasons[ear.SelectedIndex];
                    }
                }
            }

            // inline editing
            if (e.Format == ExportDocFormat.Web
                && e.Connector.RepositoryAdapter.IsWeb)
            {
                // One hyperlink per entry: the web server, then a page and query that depend on
                // cloud and on whether the entry has an extension. Cloud without an extension
                // gives DocView.aspx?db=<repo>&docid=<id>. Cloud with an extension gives
                // ElectronicFile.aspx?db=<repo>&id=<id>. On-premise gives
                // index.aspx?db=<repo>#id=<id>.
                var attHyperLinks = new AttachmentHyperlinkItem[e.SelectedEntries.Length];
                for (int i = 0; i < e.SelectedEntries.Length; i++)
                {
                    // 64 is only the builder's starting capacity; longer addresses grow it.
                    StringBuilder builder = new StringBuilder(64);
                    builder.Append(e.Connector.RepositoryAdapter.GetWebServer());

                    //detect cloud or on-premise
                    if (e.Connector.RepositoryAdapter.IsCloud)
                    {
                        if (string.IsNullOrEmpty(e.SelectedEntries[i].Extension))
                        {
                            builder.Append("DocView.aspx");
                        }
                        else
                        {
                            builder.Append("ElectronicFile.aspx");
                        }
                    }
                    else
                    {
                        builder.Append("index.aspx");
                    }

                    builder.Append("?");
                    builder.Append("db=");
                    builder.Append(e.Connector.RepositoryAdapter.Name);

                    if (e.Connector.RepositoryAdapter.IsCloud)
                    {
                        if (string.IsNullOrEmpty(e.SelectedEntries[i].Extension))
                        {
                            builder.Append("&docid=");
                        }
                        else
                        {
                            builder.Append("&id=");
                        }
                    }
                    else
                    {
                        builder.Append("#id=");
                    }

                    builder.Append(Convert.ToString(e.SelectedEntries[i].EntryId));
                    // A positive version appends ';view=pages;version=N'. For example, entry 12 at
                    // version 3 ends with '12;view=pages;version=3'.
                    if (e.SelectedEntries[i].Version > 0)
                    {
                        builder.Append(";");
                        builder.Append("view=pages;version=");
                        builder.Append(Convert.ToString(e.SelectedEntries[i].Version));
                    }
                    attHyperLinks[i] = new AttachmentHyperlinkItem();
                    attHyperLinks[i].Name = e.SelectedEntries[i].Name;
                    attHyperLinks[i].Address = builder.ToString();
                }
                

                // The links go into the body instead of attachments, and the export loop below is
                // skipped. Success is set without any further check.
                InsertTextToEmailBody(objDoc, item, attHyperLinks);
                e.Success = true;
                return;
            }

            // A failure on one entry is shown as a warning and marks the whole call unsuccessful,
            // but the remaining entries are still attached.
            var success = true;
            for (int i = 0; i < e.SelectedEntries.Length; i++)
            {
                AttachmentDocument item2 = e.SelectedEntries[i];
                var name = Obnevio.OfficePlugin.Base.Utility.IOUtil.RemoveIllegalFileNameChar(item2.Name);
                // GetTempFileName creates an empty file with a .tmp name. The export writes into
                // it, and it is then renamed to the target name in the same directory.
                var tempFile = System.IO.Path.GetTempFileName();
                try
                {
                    String fileExtension = e.SelectedEntries[i].Extension;
                    var targetName = name;
                    // A positive version with web format writes a small XML file with extension
                    // lfe; web format reaches this loop only when the repository is not web.
                    // Otherwise a positive version is exported as a file, defaulting to pdf
                    // without an extension. Version 0 exports the electronic document, which
                    // returns the extension.
                    if (e.SelectedEntries[i].Version > 0)
                    {
                        // embedded
                        if (e.Format == ExportDocFormat.Web)
                        {
                            // The XML holds the connector name and the entry's id and version,
                            // encoded as UTF-16 by both the stream writer and the writer settings.
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Encoding = Encoding.Unicode;
                            using (var fileStream = LongFile.Create(tempFile))
                            {
                                using (var sr = new StreamWriter(fileStream, Encoding.Unicode))
                                {
                                    using (var writer = XmlWriter.Create(sr, settings))
                                    {
                                        writer.WriteStartElement("obnevio");
                                        writer.WriteStartElement("repository");
                                        writer.WriteAttributeString("name", e.Connector.Name);
                                        writer.WriteStartElement("entry");
                                        writer.WriteAttributeString("id", XmlConvert.ToString(item2.EntryId));
                                        writer.WriteAttributeString("version", XmlConvert.ToString(item2.Version));
                                        writer.WriteEndElement();
                                        writer.WriteEndElement();
                                        writer.WriteEndElement();
                                    }
                                }
                            }
                            fileExtension = "lfe";
                        }
                        else
                        {
                            // document version
                            e.Connector.ExportDocumentVersion(item2.EntryId, item2.Version, reason, tempFile);
                            if (string.IsNullOrEmpty(fileExtension))
                            {
                                fileExtension = "pdf";
                            }
                        }
                    }
                    else
                    {
                        // edoc
                        fileExtension = e.Connector.ExportEdoc(item2.EntryId, e.Format, reason, tempFile);
                    }

                    // The extension is appended unless the name already ends with it, and the
                    // result is shortened to Limits.LocalNameLength. For example, name 'Contract'
                    // with extension 'pdf' gives 'Contract.pdf', while 'Contract.pdf' stays as it
                    // is.
                    targetName = Obnevio.OfficePlugin.Base.Utility.IOUtil.GetShortName((name.EndsWith("." + fileExtension) ? name : name + "." + fileExtension), Limits.LocalNameLength);

                    // Illegal characters are stripped again for the file path only. targetName
                    // stays unchanged as the attachment's display name.
                    string fileName = Obnevio.OfficePlugin.Base.Utility.IOUtil.RemoveIllegalFileNameChar(targetName);
                    string tmpPath = System.IO.Path.Combine(LongPath.GetDirectoryName(tempFile), fileName);
                    // If the rename fails, the file keeps its .tmp path but still gets targetName
                    // as its display name. The finally deletes whichever path tempFile holds.
                    if (LongFile.Move(tempFile, tmpPath))
                    {
                        tempFile = tmpPath;
                    }

                    // Attachments.Add exists on each item interface, so the item is tested against
                    // each type. olByValue copies the file contents into the item, which is why
                    // the temp file can be deleted right afterwards.
                    var mailItem = item as Microsoft.Office.Interop.Outlook.MailItem;
                    if (mailItem != null)
                    {
                        mailItem.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var report = item as Microsoft.Office.Interop.Outlook.ReportItem;
                    if (report != null)
                    {
                        report.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var meeting = item as Microsoft.Office.Interop.Outlook.MeetingItem;
                    if (meeting != null)
                    {
                        meeting.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var appointment = item as Microsoft.Office.Interop.Outlook.AppointmentItem;
                    if (appointment != null)
                    {
                        appointment.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var task = item as Microsoft.Office.Interop.Outlook.TaskItem;
                    if (task != null)
                    {
                        task.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var contact = item as Microsoft.Office.Interop.Outlook.ContactItem;
                    if (contact != null)
                    {
                        contact.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var distList = item as Microsoft.Office.Interop.Outlook.DistListItem;
                    if (distList != null)
                    {
                        distList.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var taskRequestAccept = item as Microsoft.Office.Interop.Outlook.TaskRequestAcceptItem;
                    if (taskRequestAccept != null)
                    {
                        taskRequestAccept.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var taskRequestDecline = item as Microsoft.Office.Interop.Outlook.TaskRequestDeclineItem;
                    if (taskRequestDecline != null)
                    {
                        taskRequestDecline.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var taskRequest = item as Microsoft.Office.Interop.Outlook.TaskRequestItem;
                    if (taskRequest != null)
                    {
                        taskRequest.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var taskRequestUpdate = item as Microsoft.Office.Interop.Outlook.TaskRequestUpdateItem;
                    if (taskRequestUpdate != null)
                    {
                        taskRequestUpdate.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var journal = item as Microsoft.Office.Interop.Outlook.JournalItem;
                    if (journal != null)
                    {
                        journal.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }

                    var post = item as Microsoft.Office.Interop.Outlook.PostItem;
                    if (post != null)
                    {
                        post.Attachments.Add(tempFile, OlAttachmentType.olByValue, System.Reflection.Missing.Value, targetName);
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    Obnevio.OfficePlugin.Base.Utility.MessageBoxUtil.ShowWarning(ex.Message, Resources.WARNING_CAPTAIN);
                    success = false;
                }
                finally
                {
                    // Runs for every entry, including failed ones.
                    Obnevio.OfficePlugin.Base.Utility.IOUtil.DeleteFile(tempFile);
                }
            }

            e.Success = success;
        }

        /// <summary>
        /// Returns the active inspector's current item when OutlookUtil accepts it as supported,
        /// and null otherwise. With no inspector open, ActiveInspector returns null. The exception
        /// from reading CurrentItem is traced and also yields null.
        /// </summary>
        private object GetActiveInspectorItem()
        {
            try
            {
                var item = this.application.ActiveInspector().CurrentItem;
                if (OutlookUtil.IsSupportedItem(item))
                {
                    return item;
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the active explorer's Selection, or null when there is no explorer or reading
        /// the selection throws. Callers treat null as nothing selected.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Selection GetActiveExplorerSelection()
        {
            Microsoft.Office.Interop.Outlook.Selection selection = null;
            try
            {
                var explorer = this.application.ActiveExplorer();
                if (explorer != null)
                {
                    selection = explorer.Selection;
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return selection;
        }

        /// <summary>
        /// Logs an import error and then, recursively, each of its SubErrors. With an item name,
        /// the exception is wrapped in a new one whose message combines the original message and
        /// the name through OutlookImporter_ErrorFormat. An error without an exception logs nothing
        /// itself but still walks its sub-errors.
        /// </summary>
        private static void LogError(ImportError error)
        {
            if (error.Exception != null)
            {
                if (!string.IsNullOrEmpty(error.ItemName))
                {
                    LogException(new Exception(String.Format(Resources.OutlookImporter_ErrorFormat, error.Exception.Message, error.ItemName), error.Exception));
                }
                else
                {
                    LogException(error.Exception);
                }
            }

            foreach (var item in error.SubErrors)
            {
                LogError(item);
            }
        }

        /// <summary>
        /// Batch of cached item ids bound to one archive profile and a subfolder name. GetItems
        /// returns the live list, not a copy.
        /// </summary>
        class ArchiveEmailPackage
        {
            private List<Guid> _items = new List<Guid>();

            public ArchiveEmailPackage(ArchiveEmailProfile profile, string subFolder)
            {
                Profile = profile;
                SubFolder = subFolder;
            }

            public ArchiveEmailProfile Profile { get; private set; }

            public void AddItem(Guid id)
            {
                _items.Add(id);
            }

            public List<Guid> GetItems()
            {
                return _items;
            }

            public bool IsFull()
            {
                // A Limit of 0 or less means unlimited. With Limit 50 the package is full at 50
                // items. AddItem does not check the limit, so callers must test IsFull themselves.
                return Profile.Limit > 0 && _items.Count >= Profile.Limit;
            }

            public bool IsEmpty()
            {
                return _items.Count == 0;
            }

            public string SubFolder { get; set; }
        }

        /// <summary>
        /// Shared by Dispose and the finalizer. The wait handles and the window hook are disposed
        /// on both paths, the task provider only when disposing is true. The application reference
        /// is released when it is a COM object and then cleared, so a second call skips it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Every reset event created for clipboard windows is disposed, then the map is
            // emptied.
            foreach (var item in dragdrops)
            {
                if (item.Value != null)
                    item.Value.Dispose();
            }
            dragdrops.Clear();


            if (this._windowEventHook != null)
            {
                this._windowEventHook.Dispose();
                this._windowEventHook = null;
            }

            if (disposing)
            {
                if (this.taskProvider != null)
                {
                    this.taskProvider.Dispose();
                    this.taskProvider = null;
                }
            }

            if (this.application != null)
            {
                if (Marshal.IsComObject(this.application)) Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
        }

#region ribbon callback
        /// <summary>
        /// Add basic conditions to export lf
        /// </summary>
        /// <returns>True, if support to save mails in LF repository</returns>
        protected bool CanSaveToLF()
        {
            return true;
        }

        /// <summary>
        /// Determine whether support to save mails to LF open folder
        /// </summary>
        /// <returns>True if the open folder is available and mails can be saved to LF repository</returns>
        protected bool CanSaveToLFOpenFolder()
        {
            // Reads the shared current profile, not a copy, so the result changes as soon as
            // UpdateLFProfileCallback publishes a new one.
            return OutlookOpenedFolderProfile.Current.IsAvailable() && CanSaveToLF();
        }

        /// <summary>
        /// Determine whether support to save mails to LF preset folder.
        /// </summary>
        /// <returns>Always true</returns>
        protected bool CanSaveToDefaultFolder()
        {
            return true;
        }

        protected bool CanSaveToLFOpenFolderInspector()
        {
            // Inspector variant of the open-folder check, without the CanSaveToLF term.
            return OutlookOpenedFolderProfile.Current.IsAvailable();
        }

        protected bool CanSaveToDefaultFolderInspector()
        {
            return true;
        }

        /// <summary>
        /// Determine whether support to save attachments to LF repository
        /// </summary>
        /// <returns>Always true</returns>
        protected bool CanSaveAttachToLF()
        {
            return true;
        }

        protected bool CanSaveAttachToLFInspector()
        {
            return true;
        }

        protected bool SaveToLFOpenFolderVisible()
        {
            return true;
        }

        protected bool SaveToDefaultFolderVisible()
        {
            return true;
        }

        /// <summary>
        /// Get the label for Save to LF open folder context menu
        /// </summary>
        /// <returns>Save to LF openfolder context menu title</returns>
        protected string SaveToOpenFolderLabel()
        {
            // The label is built from a copy. In both branches the change flag is cleared on the
            // shared current profile, so UpdateUIRequired reports false until the profile changes
            // again.
            OutlookOpenedFolderProfile profile = GetCopyofProfile();
            if (profile != null
                 && profile.IsAvailable())
            {
                string folderTitle = profile.FolderTitle;
                if (string.IsNullOrEmpty(folderTitle))
                {
                    folderTitle = profile.Repository;
                }
                // Uses the folder title, or the repository name when the title is empty, shortened
                // by GetShortName with limit 30 before it goes into the format string.
                folderTitle = IOUtil.GetShortName(folderTitle, 30);
                OutlookOpenedFolderProfile.Current.ResetChangeStatus();

                return string.Format(Resources.Outlook_Save_To_Obnevio_OpenFolder_Format, folderTitle);
            }
            OutlookOpenedFolderProfile.Current.ResetChangeStatus();
            return Resources.Outlook_Save_To_Obnevio_OpenFolder;
        }

        /// <summary>
        /// Get the label for Save to Default Folder context menu
        /// </summary>
        /// <returns>Save to default context menu title</returns>
        protected string SaveToDefaultFolderLabel()
        {
            return Resources.Outlook_Save_To_Obnevio_PresetFolder;
        }

        /// <summary>
        /// About infomation
        /// </summary>
        protected void HandleAboutInformation()
        {
            taskProvider.ShowAbout(string.Empty);
        }

        /// <summary>
        /// Shows the e-mail archive profiles; their folder buttons pick Outlook folders.
        /// </summary>
        protected void HandleConfigureArchive()
        {
            using (ArchiveEmailProfileDialog dialog = new ArchiveEmailProfileDialog())
            {
                // The handler is attached to this dialog instance only and goes away with it when
                // the using block disposes it.
                dialog.PickupOutlookFolder += TaskProvider_PickupOutlookFolder;
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Uses late-bound reflection to check that the explorer holds an inline reply that is a
        /// MailItem accepted for attachments, then lets the task provider start its attach flow.
        /// Any failure, including having no active explorer, is logged and shown.
        /// </summary>
        protected void HandleInlineAttachLfDocument()
        {
            try
            {
                var explorer = this.application.ActiveExplorer();
                var inlineResponse = explorer.GetType().InvokeMember("ActiveInlineResponse", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, explorer, null);
                // This check casts the reply to MailItem first, so other inline item types reach
                // IsAttachmentSupportedItem as null. The inline attach handler passes the raw
                // object.
                if (!OutlookUtil.IsAttachmentSupportedItem(inlineResponse as MailItem))
                    return;

                taskProvider.HandleInlineAttachLfDocument();
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Requires an inspector item that is both supported and accepted for attachments before
        /// the task provider's attach flow starts.
        /// </summary>
        protected void HandleAttachLfDocument()
        {
            try
            {
                var item = GetActiveInspectorItem();
                if (item == null)
                    return;

                if (!OutlookUtil.IsAttachmentSupportedItem(item))
                    return;

                taskProvider.HandleAttachLfDocument();
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Caches the inspector's item under a new Guid and starts SaveMailItemsThreadProc for it,
        /// owned by the current foreground window. With no supported item, nothing happens and no
        /// message is shown.
        /// </summary>
        protected void SaveInspectorMailItemToLF()
        {
            try
            {
                var item = GetActiveInspectorItem();
                if (item != null)
                {
                    Guid id = Guid.NewGuid();
                    // Indexer assignment rather than TryAdd. A fresh Guid never matches an
                    // existing key, so both forms add.
                    _allEmailItems[id] = item;
                    List<Guid> list = new List<Guid>();
                    list.Add(id);
                    this.CreateImportThread(new ParameterizedThreadStart(SaveMailItemsThreadProc), new OutlookItemsArgs
                    {
                        Items = list,
                        Owner = SystemMethod.GetForegroundWindow()
                    });
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Caches each supported item of the explorer selection and starts one import thread for
        /// all of them. The loop runs from 1 to Count because Outlook collections start at 1.
        /// Unsupported items are skipped without notice; only when none remain is the no-email
        /// message shown.
        /// </summary>
        protected void SaveSelectedMailItemsToLF()
        {
            try
            {
                var selection = GetActiveExplorerSelection();
                if (selection != null
                    && selection.Count > 0)
                {
                    int count = selection.Count;
                    var list = new List<Guid>();
                    for (int i = 1; i <= count; i++)
                    {
                        if (OutlookUtil.IsSupportedItem(selection[i]))
                        {
                            Guid id = Guid.NewGuid();
                            _allEmailItems[id] = selection[i];
                            list.Add(id);
                        }
                    }

                    if (list.Count > 0)
                    {
                        this.CreateImportThread(new ParameterizedThreadStart(SaveMailItemsThreadProc), new OutlookItemsArgs
                        {
                            Items = list,
                            Owner = SystemMethod.GetForegroundWindow()
                        });
                        return;
                    }
                }
                MessageBoxUtil.ShowMessage(Resources.NoEmailSelected, Resources.RES13607);
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Caches the inspector's item and starts the open-folder worker only when the copied
        /// profile is available. Otherwise it returns without a message.
        /// </summary>
        protected void SaveInspectorMailItemToLFOpenFolder()
        {
            EventLogger.TraceDebug("Prepare to save reading mail items to open folder.");
            try
            {
                OutlookOpenedFolderProfile profile = GetCopyofProfile();
                object item = GetActiveInspectorItem();
                if (item != null)
                {
                    Guid id = Guid.NewGuid();
                    this._allEmailItems.TryAdd(id, item);
                    var list = new List<Guid>();
                    list.Add(id);

                    if (profile.IsAvailable())
                    {
                        // pass the inspector windows
                        this.CreateImportThread(new ParameterizedThreadStart(SaveMailItemsToLFThreadProc), new OutlookItemsArgs
                        {
                            Items = list,
                            OpenedFolderProfile = profile,
                            Owner = SystemMethod.GetForegroundWindow()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Same as SaveInspectorMailItemToLF except for SaveToDefaultFolder, which makes the import
        /// silent so the metadata and name-conflict prompts are answered for all items.
        /// </summary>
        protected void SaveInspectorMailItemToDefaultFolder()
        {
            EventLogger.TraceDebug("Prepare to save reading mail items to default folder.");
            try
            {
                var item = GetActiveInspectorItem();
                if (item != null)
                {
                    Guid id = Guid.NewGuid();
                    this._allEmailItems.TryAdd(id, item);
                    var list = new List<Guid>();
                    list.Add(id);
                    // pass the inspector windows
                    this.CreateImportThread(new ParameterizedThreadStart(SaveMailItemsThreadProc), new OutlookItemsArgs
                    {
                        Items = list,
                        SaveToDefaultFolder = true,
                        Owner = SystemMethod.GetForegroundWindow()
                    });
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Caches the supported items of the selection and starts the open-folder worker when the
        /// copied profile is available. With supported items but no available profile it returns
        /// silently. An empty or fully unsupported selection shows the no-email message.
        /// </summary>
        protected void SaveSelectedMailItemsToLFOpenFolder()
        {
            EventLogger.TraceDebug("Prepare to save selected mail items to open folder of LF client or WA.");
            try
            {
                OutlookOpenedFolderProfile profile = GetCopyofProfile();
                var selection = GetActiveExplorerSelection();
                if (selection != null
                    && selection.Count > 0)
                {
                    int count = selection.Count;
                    var list = new List<Guid>();

                    for (int i = 1; i <= count; i++)
                    {
                        Guid id = Guid.NewGuid();
                        if (OutlookUtil.IsSupportedItem(selection[i]))
                        {
                            this._allEmailItems.TryAdd(id, selection[i]);
                            list.Add(id);
                        }
                    }

                    if (list.Count > 0)
                    {
                        if (profile.IsAvailable())
                        {
                            this.CreateImportThread(new ParameterizedThreadStart(SaveMailItemsToLFThreadProc), new OutlookItemsArgs
                            {
                                Items = list,
                                OpenedFolderProfile = profile,
                                Owner = SystemMethod.GetForegroundWindow()
                            });
                        }
                        return;
                    }
                }
                EventLogger.TraceDebug("No mail selected.");
                MessageBoxUtil.ShowMessage(Resources.NoEmailSelected, Resources.RES13607);
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Selection variant of the silent default-folder save. Only supported items are cached,
        /// and one worker imports the whole batch.
        /// </summary>
        protected void SaveSelectedMailItemsToDefaultFolder()
        {
            EventLogger.TraceDebug("Prepare to save selected mail items to default folder.");
            try
            {
                var selection = GetActiveExplorerSelection();
                if (selection != null
                   && selection.Count > 0)
                {
                    int count = selection.Count;
                    var list = new List<Guid>();

                    for (int i = 1; i <= count; i++)
                    {
                        if (OutlookUtil.IsSupportedItem(selection[i]))
                        {
                            Guid id = Guid.NewGuid();
                            this._allEmailItems.TryAdd(id, selection[i]);
                            list.Add(id);
                        }
                    }

                    if (list.Count > 0)
                    {
                        this.CreateImportThread(new ParameterizedThreadStart(SaveMailItemsThreadProc), new OutlookItemsArgs
                        {
                            Items = list,
                            SaveToDefaultFolder = true,
                            Owner = SystemMethod.GetForegroundWindow()
                        });
                        return;
                    }
                }
                MessageBoxUtil.ShowMessage(Resources.NoEmailSelected, Resources.RES13607);
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Starts the attachment worker for the inspector's item. A MailItem with no attachments is
        /// rejected here. Other item types pass through and are filtered when the worker reads
        /// their attachments. SaveToOpenFolder is seeded from SaveToLFOpenFolderVisible, and the
        /// attachment dialog can change it.
        /// </summary>
        protected void SaveInspectorAttachments(bool defaultFolder = false)
        {
            EventLogger.TraceDebug("Prepare to save reading attachments.");
            try
            {
                OutlookOpenedFolderProfile profile = GetCopyofProfile();

                var item = GetActiveInspectorItem();
                if (item == null)
                    return;

                var mailItem = item as Microsoft.Office.Interop.Outlook.MailItem;
                if (mailItem != null && mailItem.Attachments.Count == 0)
                {
                    MessageBoxUtil.ShowMessage(Resources.NoAttachmentSelected, Resources.RES13607);
                    return;
                }

                Guid id = Guid.NewGuid();
                this._allEmailItems.TryAdd(id, item);
                var list = new List<Guid>();
                list.Add(id);
                // pass the inspector windows
                this.CreateImportThread(new ParameterizedThreadStart(SaveAttachmentThreadProc), new OutlookItemsArgs
                {
                    Items = list,
                    OpenedFolderProfile = profile,
                    SaveToOpenFolder = this.SaveToLFOpenFolderVisible(),
                    SaveToDefaultFolder = defaultFolder,
                    Owner = SystemMethod.GetForegroundWindow()
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// When every selected item is a MailItem, only those with at least one attachment are
        /// cached, and if none qualify the no-attachment message is shown. A mixed selection caches
        /// every item without checks and leaves the worker to report when no separable attachment
        /// exists. Either way one worker handles the batch.
        /// </summary>
        protected void SaveSelectedAttachments(bool defaultFolder = false)
        {
            EventLogger.TraceDebug("Prepare to save selected attachments.");
            try
            {
                var selection = GetActiveExplorerSelection();
                if (selection != null
                    && selection.Count > 0)
                {
                    Boolean allMail = true;
                    var mailItems = new List<MailItem>();
                    int count = selection.Count;
                    for (int i = 1; i <= count; i++)
                    {
                        var mailItem = selection[i] as Microsoft.Office.Interop.Outlook.MailItem;
                        if (mailItem != null)
                        {
                            mailItems.Add(mailItem);
                        }
                        else
                        {
                            allMail = false;
                        }
                    }

                    if (allMail)
                    {
                        if (mailItems.Count > 0)
                        {
                            var list = new List<Guid>();
                            foreach (var mailItem in mailItems)
                            {
                                Attachments atts = mailItem.Attachments;
                                if (atts != null
                                    && atts.Count != 0)
                                {
                                    Guid id = Guid.NewGuid();
                                    _allEmailItems.TryAdd(id, mailItem);
                                    list.Add(id);
                                }
                            }

                            if (list.Count == 0)
                            {
                                MessageBoxUtil.ShowMessage(Resources.NoAttachmentSelected, Resources.RES13607);
                            }
                            else
                            {
                                OutlookOpenedFolderProfile profile = GetCopyofProfile();

                                this.CreateImportThread(new ParameterizedThreadStart(SaveAttachmentThreadProc), new OutlookItemsArgs
                                {
                                    Items = list,
                                    OpenedFolderProfile = profile,
                                    SaveToOpenFolder = this.SaveToLFOpenFolderVisible(),
                                    SaveToDefaultFolder = defaultFolder,
                                    Owner = SystemMethod.GetForegroundWindow()
                                });
                            }
                        }
                        else
                        {
                            MessageBoxUtil.ShowMessage(Resources.NoAttachmentSelected, Resources.RES13607);
                        }
                    }
                    else
                    {
                        var list = new List<Guid>();
                        for (int i = 1; i <= count; i++)
                        {
                            Guid id = Guid.NewGuid();
                            _allEmailItems.TryAdd(id, selection[i]);
                            list.Add(id);
                        }

                        OutlookOpenedFolderProfile profile = GetCopyofProfile();
                        this.CreateImportThread(new ParameterizedThreadStart(SaveAttachmentThreadProc), new OutlookItemsArgs
                        {
                            Items = list,
                            OpenedFolderProfile = profile,
                            SaveToOpenFolder = this.SaveToLFOpenFolderVisible(),
                            SaveToDefaultFolder = defaultFolder,
                            Owner = SystemMethod.GetForegroundWindow()
                        });

                    }
                    // Only empties the local list. The cached items are not affected.
                    mailItems.Clear();
                }
                else
                {
                    MessageBoxUtil.ShowMessage(Resources.NoAttachmentSelected, Resources.RES13607);
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }
#endregion
        /// <summary>
        /// Check if need to update customized control state after the command passes to plugin
        /// </summary>
        /// <returns>True if the open folder profile has changed</returns>
        public bool UpdateUIRequired()
        {
            // Reports the shared profile's change flag, which SaveToOpenFolderLabel clears when it
            // rebuilds the label.
            return OutlookOpenedFolderProfile.Current.IsChanged;
        }

        /// <summary>
        /// Update Customized control status
        /// </summary>
        internal void UpdateCustomizedControl()
        {
            // Starts a refresh thread unless one is already running. Each call that finds one
            // running is counted. The fourth consecutive such call resets all profiles and
            // restarts the count, and starting a new thread also resets the count.
            if (threadRunning)
            {
                timeOutTimes++;
                if (timeOutTimes >= 4)
                {
                    OutlookOpenedFolderProfile.Current.ResetAllProfile();
                    timeOutTimes = 0;
                }
                return;
            }
            timeOutTimes = 0;

            // Not marked as background, unlike the import threads.
            Thread thread = new Thread(UpdateLFProfileCallback);
            thread.Start();
        }

        /// <summary>
        /// Builds the new opened-folder profile on a copy and publishes it as Current at the end. A
        /// reply with a Url key fills the folder fields from that reply and resets the client part.
        /// Otherwise the client profile is queried, falling back to zero or empty values when it is
        /// missing or throws, and the other part is reset.
        /// </summary>
        private void UpdateLFProfileCallback()
        {
            threadRunning = true;
            OutlookOpenedFolderProfile profile = GetCopyofProfile();
            var message = new Dictionary<string, object>();
            message["action"] = "getOpenFolder";
            // getOpenFolder asks the notification receiver for its current folder. Any reply
            // without a Url key falls through to the client branch.
            var result = App.Instance.SendNotification(message, 5000);
            object val = null;
            if (result.TryGetValue("Url", out val))
            {
                profile.WAUrl = val as string;
                if (result.TryGetValue("CurrentFolderName", out val))
                {
                    profile.FolderTitle = val as string;
                }
                if (result.TryGetValue("CurrentFolderPath", out val))
                {
                    profile.FolderPath = val as string;
                }
                if (result.TryGetValue("CurrentFolderID", out val))
                {
                    profile.FolderId = Convert.ToInt32(val);
                }
                if (result.TryGetValue("RepoName", out val))
                {
                    profile.Repository = val as string;
                }
                if (result.TryGetValue("Key", out val))
                {
                    string key = val as string;
                    if (!string.IsNullOrEmpty(key))
                    {
                        // Only the text before the first '|' is kept, so 'abc|xyz' gives 'abc'. A
                        // key without '|' is kept whole.
                        int index = key.IndexOf('|');
                        if (index >= 0)
                        {
                            profile.SharingKey = key.Substring(0, index);
                        }
                        else
                        {
                            profile.SharingKey = key;
                        }
                    }
                }
                profile.ResetClientProfile();
            }
            else
            {
                ClientProfile clientProfile = null;
                try
                {
                    clientProfile = App.Instance.GetClientProfile();
                }
                catch (Exception ex)
                {
                    EventLogger.TraceDebug(ex);
                }
                finally
                {
                    // In the finally, so the client fields are always overwritten, with zero or
                    // empty values after a failed query.
                    profile.ClientProcessId = (clientProfile == null ? 0 : clientProfile.ProcessId);
                    profile.FolderId = (clientProfile == null ? 0 : clientProfile.FolderId);
                    profile.FolderTitle = (clientProfile == null ? string.Empty : clientProfile.FolderTitle);
                    profile.Repository = (clientProfile == null ? string.Empty : clientProfile.RepositoryName);
                    profile.ResetWAProfile();
                }
            }
            // Current is replaced in one assignment, so readers see either the old or the new
            // profile object. threadRunning is cleared only afterwards.
            OutlookOpenedFolderProfile.Current = profile;
            threadRunning = false;
        }

        /// <summary>
        /// Returns a clone of the shared profile, so commands and workers keep a snapshot that does
        /// not change when the refresh thread assigns a new Current.
        /// </summary>
        protected OutlookOpenedFolderProfile GetCopyofProfile()
        {
            return OutlookOpenedFolderProfile.Current.Clone() as OutlookOpenedFolderProfile;
        }
        /// <summary>
        /// Release memory of ComObject
        /// </summary>
        public void Dispose()
        {
            // The temp file manager is disposed before this instance's own resources.
            // SuppressFinalize then keeps the finalizer from running Dispose(false) again.
            TempFileManager.Instance.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Watches window events for drags. Event code 8 on a window of class CLIPBRDWNDCLASS arms
        /// that window's reset event and collects the explorer selection. Event code 9 on a known
        /// window sets its event, which releases the waiting drag thread. The class name comparison
        /// is case-sensitive.
        /// </summary>
        public void OnWindowEventOccured(uint accEvent
                    , IntPtr windowHandle
                    , int objectId
                    , int childId
                    , uint eventThreadId
                    , uint eventTimeInMilliseconds)
        {
            if (accEvent == 8u)
            {
                // 128 characters is the buffer given to GetClassName, so a longer class name is
                // cut off and cannot match.
                StringBuilder classInfo = new StringBuilder(128);
                SystemMethod.GetClassName(windowHandle, classInfo, classInfo.Capacity);
                if (string.Compare(classInfo.ToString(), "CLIPBRDWNDCLASS", false) == 0)
                {
                    // bind to window
                    ManualResetEvent dropEvent = dragdrops.GetOrAdd(windowHandle, (key) => { return new ManualResetEvent(false); });
                    dropEvent.Reset();
                    StartDragDropWindow(dropEvent);
                }
            }
            else if (accEvent == 9u)
            {
                // clear the event
                ManualResetEvent dropEvent;
                if (dragdrops.TryGetValue(windowHandle, out dropEvent))
                {
                    dropEvent.Set();
                }
            }
        }

        /// <summary>
        /// Passes the cache ids, their display names in the same order, and the window's reset
        /// event to the drag thread.
        /// </summary>
        private class DragDropParameters
        {
            public List<Guid> SelectedItems { get; set; }
            public ManualResetEvent DropEvent { get; set; }
            public List<string> Names { get; set; }
        }

        /// <summary>
        /// Only an explorer with a non-empty selection starts a drag. Each supported selected item
        /// is cached and named, and when at least one qualifies a new thread runs
        /// DragDropWindowProc. A failure to read the active window or the selection ends the
        /// attempt without a message.
        /// </summary>
        private void StartDragDropWindow(ManualResetEvent dropEvent)
        {
            var window = default(object);
            try
            {
                window = application.ActiveWindow();
            }
            catch
            {
            }
            if (window == null)
                return;

            var explorer = window as Microsoft.Office.Interop.Outlook.Explorer;
            if (explorer == null)
                return;

            Microsoft.Office.Interop.Outlook.Selection sel;
            try
            {
                sel = explorer.Selection;
            }
            catch
            {
                return;
            }

            int count = sel.Count;
            if (count <= 0)
                return;

            var itemIds = new List<Guid>();
            var itemNames = new List<string>();

            for (int i = 1; i <= count; i++)
            {
                // explorer.Selection is read again on each access, so the count and the items come
                // from separate reads of the selection.
                if (OutlookUtil.IsSupportedItem(explorer.Selection[i]))
                {
                    Guid id = Guid.NewGuid();
                    this._allEmailItems.TryAdd(id, explorer.Selection[i]);
                    itemIds.Add(id);
                    itemNames.Add(OutlookUtil.GetObjectName(explorer.Selection[i]));
                }
            }

            if (itemIds.Count == 0)
                return;

            var parameter = new DragDropParameters();
            parameter.DropEvent = dropEvent;
            parameter.SelectedItems = itemIds;
            parameter.Names = itemNames;
            // A plain thread: not STA and not marked as background.
            new Thread(DragDropWindowProc).Start(parameter);
        }

        /// <summary>
        /// Talks to the notification receiver in steps that share one new id. It announces the
        /// names with prepareDragItems and waits for the window's event. It then sends
        /// clearDragItems and dropDragItems, and only when the drop reply has an importtoken are
        /// the items saved and sent with putDragItems. On timeout only the clear message goes out.
        /// </summary>
        private void DragDropWindowProc(object obj)
        {
            var parameters = obj as DragDropParameters;

            // prepare message to probe the drop target window
            var id = System.Guid.NewGuid().ToString();
            var dropProbe = new Dictionary<string, object>();
            dropProbe["action"] = "prepareDragItems";
            dropProbe["id"] = id;
            dropProbe["names"] = parameters.Names.ToArray();
            App.Instance.SendNotification(dropProbe, 5000);

            // wait the message
            if (parameters.DropEvent.WaitOne(300 * 1000))
            {
                var clear = new Dictionary<string, object>();
                clear["action"] = "clearDragItems";
                clear["id"] = id;
                App.Instance.SendNotification(clear, 5000);

                var dropMessage = new Dictionary<string, object>();
                dropMessage["action"] = "dropDragItems";
                dropMessage["id"] = id;

                // The drop request passes 180 * 1000 where the other messages pass 5000.
                var importDrag = App.Instance.SendNotification(dropMessage, 180 * 1000);
                if (importDrag.ContainsKey("importtoken"))
                {
                    var temp = IOUtil.OP_TempPath;
                    var localPaths = new List<string>();
                    foreach (var item in parameters.SelectedItems)
                    {
                        // Each save blocks this thread until the dispatcher thread writes the
                        // file. A failed save adds null to the list of paths.
                        localPaths.Add(SaveMailToLocal(temp, item));
                    }
                    var uploadDrag = new Dictionary<string, object>();
                    uploadDrag["action"] = "putDragItems";
                    uploadDrag["id"] = id;
                    uploadDrag["importtoken"] = importDrag["importtoken"];
                    uploadDrag["files"] = localPaths.ToArray();
                    uploadDrag["names"] = parameters.Names.ToArray();

                    App.Instance.SendNotification(uploadDrag, 5000);
                }
            }
            else
            {
                var clear = new Dictionary<string, object>();
                clear["action"] = "clearDragItems";
                clear["id"] = id;
                App.Instance.SendNotification(clear, 5000);
            }

            // Runs after both branches, so the cached items are released whether or not a drop
            // happened.
            foreach (var item in parameters.SelectedItems)
            {
                this.ClearCacheItem(item);
            }
        }
    }
}
