/*
 * Keeps the script events, keyed by event id, and the single script project behind them, and
 * compiles that project into an execution context that event calls run against. Session script XML
 * is loaded into the project, or a default project is built with reference assemblies and one
 * folder per event, and the project is saved back to XML when the modal editor closes. Compiling
 * runs on a background worker that swaps the shared context under a write lock, while invocation
 * reads it under a read lock. The completion handler maps any compile message to a project state.
 * Tree expansion, enabled flags and open documents are captured when the editor closes and
 * reapplied after scripts first load.
 */
namespace Obnevio.QuickFields.Scripting
{
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.Collections;
    using Obnevio.ComponentModel;
    using Obnevio.Project.Script;
    using Obnevio.Project.Script.ComponentModel;
    using Obnevio.Project.Script.Runtime;
    using Obnevio.Project.Script.UI;
    using Obnevio.QuickFields;
    using Obnevio.UI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// The base store maps EventId to event and is filled by CreateEvents in the constructor; the
    /// manager's first project is treated throughout as the only script project.
    /// </summary>
    public class QFScriptManager : Obnevio.Collections.DictionaryBase<string, QFScriptEvent>
    {
        /// <summary>
        /// SaveSessionScripts, GetEntryPoints and GetScriptItems index Projects[0] without
        /// checking, so a project must be loaded or created before they run.
        /// </summary>
        private ScriptStudioProjectManager manager = new ScriptStudioProjectManager();
        /// <summary>
        /// Entry points found per event; cleared in Worker_DoWork whenever a new execution context
        /// is built, so lookups follow the recompiled project.
        /// </summary>
        private Dictionary<QFScriptEvent, ScriptEntryPoint[]> cachedEntryPoints = new Dictionary<QFScriptEvent, ScriptEntryPoint[]>();
        /// <summary>
        /// Read under a read lock by ExecutionContextExists and InvokeScript, and replaced or
        /// disposed only under the write lock of contextLock.
        /// </summary>
        private ScriptExecutionContext currentContext;
        private ReaderWriterLockSlim contextLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Keyed by script item Key; written by UpdateStoredUIStates when the editor closes and
        /// reapplied by ApplyStoredUIStates.
        /// </summary>
        private Dictionary<string, bool> enabledStates = new Dictionary<string, bool>();
        /// <summary>
        /// Passed to the serializer along with openedDocuments, so both are filled from and written
        /// to the session XML.
        /// </summary>
        private Dictionary<string, bool> expandedStates = new Dictionary<string, bool>();
        private List<string> openedDocuments = new List<string>();
        private string currentDocument;
        private ScriptEventFactory defaultSessionEventFactory;
        /// <summary>
        /// True only while the editor dialog is open; the compile completion handler then skips
        /// posting compile messages.
        /// </summary>
        private bool suspendUpdatingContext;
        /// <summary>
        /// Raw state; the State getter reports Disabled instead whenever there is no session or
        /// scripting is turned off.
        /// </summary>
        private ProjectState state = ProjectState.Ready;
        /// <summary>
        /// Stops ShowEditor from opening a second editor while one is already showing.
        /// </summary>
        private bool scriptEditorIsOpen;

        public QFScriptManager()
        {
            // Events must exist before anything else, since CreateDefaultProject and
            // GetScriptEvent read the store.
            this.CreateEvents();
            // Static compiler setting, so it applies to every instance in the process.
            ScriptCompiler.BaseDirectory = @"Obnevio/Quick Fields";
        }

        public QFScriptEvent[] Events
        {
            get
            {
                // Returns a copy, so changing the array doesn't change the store.
                QFScriptEvent[] array = new QFScriptEvent[this.InternalStore.Count];
                this.InternalStore.Values.CopyTo(array, 0);
                return array;
            }
        }

        public ScriptLanguage Language
        {
            get
            {
                // Falls back to VB when there is no session or the session hasn't picked a
                // language; the setter does nothing without a session.
                if (QFManager.CurrentSession != null)
                {
                    if (QFManager.CurrentSession.GeneralSettings.ScriptingLanguage.HasValue)
                    {
                        return QFManager.CurrentSession.GeneralSettings.ScriptingLanguage.Value;
                    }
                }
                return ScriptLanguage.VB;
            }
            set
            {
                if (QFManager.CurrentSession != null)
                {
                    QFManager.CurrentSession.GeneralSettings.ScriptingLanguage = value;
                }
            }
        }

        public ScriptEventFactory SessionEventFactory =>
            this.defaultSessionEventFactory;

        public bool ExecutionContextExists
        {
            get
            {
                this.contextLock.EnterReadLock();
                try
                {
                    return (this.currentContext != null);
                }
                finally
                {
                    this.contextLock.ExitReadLock();
                }
            }
        }

        public ProjectState State
        {
            get
            {
                // The stored state is hidden behind Disabled while scripting is off, but the
                // setter still records the stored value.
                if ((QFManager.CurrentSession != null) && QFManager.CurrentSession.GeneralSettings.EnableScripting)
                {
                    return this.state;
                }
                return ProjectState.Disabled;
            }
            protected set =>
                this.state = value;
        }

        internal IScriptProjectManager ProjectManager =>
            this.manager;

        internal IScriptProcessor ScriptProcessor
        {
            get
            {
                // Item changes go through the UI processor when the script UI exists, otherwise
                // straight to the project manager.
                if (ScriptManager.Exists && (ScriptManager.Instance.UIProcessor != null))
                {
                    return ScriptManager.Instance.UIProcessor;
                }
                return this.manager;
            }
        }

        public void ShowEditor()
        {
            // Does nothing without a session or while the editor is already open.
            if ((QFManager.CurrentSession == null) || this.scriptEditorIsOpen)
            {
                return;
            }
            this.scriptEditorIsOpen = true;
            // Autosave is turned off for the editor's lifetime; it is restored in the finally
            // below and also on the cancel path, because that return happens before the try.
            bool autoSaveEnabled = QFSettings.Current.AutoSaveEnabled;
            QFSettings.Current.AutoSaveEnabled = false;
            using (MessageBoxPrompt prompt = new MessageBoxPrompt("ShowNotSupportedNotice_Scripting", "NotSupportedNotice_Scripting", DialogResult.OK, true, MessageBoxIcon.Asterisk, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1))
            {
                prompt.Show(BPManager.Instance.MainForm, Resources.NotSupportedNotice_Scripting, Resources.NotSupportedNotice_Title);
            }
            Cursor.Current = Cursors.WaitCursor;
            // The language is fixed once per session: the session value, else the user's default,
            // else a dialog; cancelling the dialog undoes the setup and leaves without opening the
            // editor.
            if (!QFManager.CurrentSession.GeneralSettings.ScriptingLanguage.HasValue)
            {
                if (QFSettings.Current.DefaultScriptLanguage.HasValue)
                {
                    QFManager.CurrentSession.GeneralSettings.ScriptingLanguage = QFSettings.Current.DefaultScriptLanguage.Value;
                }
                else
                {
                    using (ScriptLanguageSelectionDialog dialog2 = new ScriptLanguageSelectionDialog())
                    {
                        dialog2.RightToLeftLayout = true;
                        dialog2.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                        if (dialog2.ShowDialog(BPManager.Instance.MainForm) == DialogResult.Cancel)
                        {
                            Cursor.Current = Cursors.Default;
                            QFSettings.Current.AutoSaveEnabled = autoSaveEnabled;
                            this.scriptEditorIsOpen = false;
                            return;
                        }
                        QFManager.CurrentSession.GeneralSettings.ScriptingLanguage = dialog2.ScriptLanguage;
                        if (dialog2.UseAsDefault)
                        {
                            QFSettings.Current.DefaultScriptLanguage = dialog2.ScriptLanguage;
                        }
                    }
                }
            }
            try
            {
                using (QFScriptEditor editor = new QFScriptEditor())
                {
                    editor.Initialize(QFManager.Instance.ScriptManager.ProjectManager);
                    editor.RightToLeftLayout = true;
                    editor.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                    Size size = BPManager.Instance.MainForm.Size;
                    editor.Size = new Size(size.Width - 100, size.Height - 100);
                    // Session XML is loaded only the first time the editor is shown in a session,
                    // flagged by ScriptXmlIsProcessed; later openings reuse the project already in
                    // memory. Loading is followed by a compile and by restoring the stored tree
                    // and document state.
                    editor.Shown += delegate (object s, EventArgs args) {
                        if (!QFManager.CurrentSession.ScriptXmlIsProcessed)
                        {
                            this.LoadSessionScripts(QFManager.CurrentSession.ScriptXml);
                            QFManager.CurrentSession.ScriptXmlIsProcessed = true;
                            this.CreateExecutionContext();
                            this.ApplyStoredUIStates();
                        }
                        Cursor.Current = Cursors.Default;
                    };
                    // UI state is captured before any tabs close, even when closing is cancelled;
                    // the tabbed documents are removed from the backend only when the close goes
                    // ahead.
                    editor.FormClosing += delegate (object sender, FormClosingEventArgs e) {
                        this.UpdateStoredUIStates();
                        if (!e.Cancel)
                        {
                            // Iterates over a snapshot because the loop removes from the same
                            // collection.
                            foreach (IBackendItem item in editor.Backend.Items.ToArray())
                            {
                                if (item.IsTabbedDocument)
                                {
                                    editor.Backend.Items.Remove(item);
                                }
                            }
                        }
                    };
                    // Holds back compile message reporting while the modal editor runs; cleared
                    // once ShowDialog returns.
                    this.suspendUpdatingContext = true;
                    editor.ShowDialog(BPManager.Instance.MainForm);
                    this.suspendUpdatingContext = false;
                    // The XML is written back after every session, but the session is marked
                    // modified only if the editor reports changes.
                    QFManager.CurrentSession.ScriptXml = this.SaveSessionScripts();
                    if (editor.IsModified)
                    {
                        BPManager.Instance.CurrentSession.MarkModified(QFManager.CurrentSession);
                    }
                    // Recompiles after editing so later invocations use the edited scripts.
                    this.CreateExecutionContext();
                }
            }
            catch (Exception exception)
            {
                Obnevio.Project.BaseProject.ShowErrorMessage(Resources.Scripting_EditorWentBoom, exception);
                BPManager.Instance.MainForm.Activate(BPManager.Instance.ErrorLogView);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                QFSettings.Current.AutoSaveEnabled = autoSaveEnabled;
            }
            this.scriptEditorIsOpen = false;
        }

        /// <summary>
        /// Null or empty XML, XML with no Scripting element, or any exception while loading each
        /// end in a fresh default project. Otherwise the current first project is removed and the
        /// serializer loads the new one through ScriptProcessor, also refilling expandedStates and
        /// openedDocuments.
        /// </summary>
        public void LoadSessionScripts(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                using (StringReader reader = new StringReader(xml))
                {
                    using (XmlTextReader reader2 = new XmlTextReader(reader))
                    {
                        reader2.WhitespaceHandling = WhitespaceHandling.None;
                        // Moves to the first Scripting element anywhere in the text; if there is
                        // none, the reader ends at end of input and the check below fails.
                        reader2.ReadToFollowing("Scripting");
                        if (!reader2.IsStartElement("Scripting"))
                        {
                            this.CreateDefaultProject();
                        }
                        else
                        {
                            try
                            {
                                if (this.manager.Projects.Length > 0)
                                {
                                    this.ScriptProcessor.RemoveItem(this.manager.Projects[0]);
                                }
                                QFScriptSerializer.LoadSessionScripts(reader2, this.ScriptProcessor, this.expandedStates, this.openedDocuments);
                            }
                            catch
                            {
                                this.CreateDefaultProject();
                            }
                        }
                    }
                }
            }
            else
            {
                this.CreateDefaultProject();
            }
        }

        /// <summary>
        /// Serializes only the first project plus the expanded and opened lists, indented four
        /// spaces; enabledStates and currentDocument are not written.
        /// </summary>
        public string SaveSessionScripts()
        {
            StringBuilder output = new StringBuilder();
            using (StringWriter writer = new StringWriter(output))
            {
                using (XmlTextWriter writer2 = new XmlTextWriter(writer))
                {
                    writer2.Formatting = Formatting.Indented;
                    writer2.Indentation = 4;
                    QFScriptSerializer.SaveSessionScripts(writer2, this.manager.Projects[0], this.expandedStates, this.openedDocuments);
                }
            }
            return output.ToString();
        }

        /// <summary>
        /// Returns null for a null, empty or unknown id rather than throwing.
        /// </summary>
        public QFScriptEvent GetScriptEvent(string eventId)
        {
            if (string.IsNullOrEmpty(eventId) || !this.InternalStore.ContainsKey(eventId))
            {
                return null;
            }
            return this.InternalStore[eventId];
        }

        /// <summary>
        /// Passes a null argument array, not an array holding one null.
        /// </summary>
        public IDictionary<ScriptEntryPoint, object> InvokeScript(string eventId) =>
            this.InvokeScript(eventId, null);

        /// <summary>
        /// Returns null if the event is unknown, no project exists, the "Toolkit" feature is
        /// unlicensed, there are no entry points, or no context has been compiled yet. Otherwise
        /// every entry point runs in order with the same arguments under the read lock, so the
        /// context can't be swapped mid-run. Errors are shown but don't stop the loop. For example,
        /// with two entry points where the second fails, both appear as keys, the second mapped to
        /// whatever ExecuteScript returned.
        /// </summary>
        public virtual IDictionary<ScriptEntryPoint, object> InvokeScript(string eventId, params object[] args)
        {
            Exception error;
            QFScriptEvent scriptEvent = this.GetScriptEvent(eventId);
            if (((scriptEvent != null) && (this.manager.Projects != null)) && ((this.manager.Projects.Length > 0) && QFLicenseManager.HasFeature("Toolkit")))
            {
                IScriptProject project = this.manager.Projects[0];
                ScriptEntryPoint[] entryPoints = this.GetEntryPoints(scriptEvent);
                if ((entryPoints == null) || (entryPoints.Length <= 0))
                {
                    return null;
                }
                Dictionary<ScriptEntryPoint, object> dictionary = new Dictionary<ScriptEntryPoint, object>();
                this.contextLock.EnterReadLock();
                try
                {
                    if (this.currentContext != null)
                    {
                        foreach (ScriptEntryPoint point in entryPoints)
                        {
                            // State reads Executing only around each single call and goes back to
                            // Ready after it.
                            this.State = ProjectState.Executing;
                            object obj2 = ScriptExecutor.ExecuteScript(this.currentContext, point, project, args, out error, null, null);
                            this.State = ProjectState.Ready;
                            if (error != null)
                            {
                                Obnevio.Project.BaseProject.ShowErrorMessage(error, true);
                            }
                            dictionary.Add(point, obj2);
                        }
                        return dictionary;
                    }
                }
                finally
                {
                    this.contextLock.ExitReadLock();
                }
            }
            return null;
        }

        /// <summary>
        /// The first lookup for an event asks ScriptExecutor for methods that match the event's
        /// return type and parameters and pass EntryPointMethodFilter. A null or empty result is
        /// cached too, so it is reused until the next context build clears the cache.
        /// </summary>
        public ScriptEntryPoint[] GetEntryPoints(QFScriptEvent scriptEvent)
        {
            if (!this.cachedEntryPoints.ContainsKey(scriptEvent))
            {
                this.cachedEntryPoints[scriptEvent] = ScriptExecutor.GetEntryPoints(this.manager, this.manager.Projects[0], scriptEvent.ReturnType, scriptEvent.Parameters, new ScriptExecutor.EntryPointMethodFilter(this.EntryPointMethodFilter), null);
            }
            return this.cachedEntryPoints[scriptEvent];
        }

        /// <summary>
        /// Only starts work when a project exists and scripting is enabled; it sets Compiling,
        /// hands the first project to a background worker and returns at once. Exceptions raised
        /// while starting are swallowed, so with no current session nothing happens.
        /// </summary>
        public void CreateExecutionContext()
        {
            try
            {
                if ((this.manager.Projects.Length > 0) && QFManager.CurrentSession.GeneralSettings.EnableScripting)
                {
                    this.State = ProjectState.Compiling;
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
                    worker.RunWorkerAsync(this.manager.Projects[0]);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The upgradeable lock lets the null check run alongside readers, and the upgrade to write
        /// waits for them before disposing.
        /// </summary>
        public void DestroyExecutionContext()
        {
            this.contextLock.EnterUpgradeableReadLock();
            try
            {
                if (this.currentContext != null)
                {
                    this.contextLock.EnterWriteLock();
                    try
                    {
                        this.currentContext.Dispose();
                        this.currentContext = null;
                    }
                    finally
                    {
                        this.contextLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                this.contextLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Removes every project through the manager directly and clears the stored UI state; the
        /// events and any execution context stay as they are.
        /// </summary>
        public void Reset()
        {
            foreach (IScriptProject project in this.manager.Projects)
            {
                this.manager.RemoveItem(project);
            }
            this.enabledStates.Clear();
            this.expandedStates.Clear();
            this.openedDocuments.Clear();
        }

        /// <summary>
        /// The factory's result is cast to T, so asking for the wrong type throws
        /// InvalidCastException.
        /// </summary>
        internal T CreateSessionEventArg<T>(string scriptId, params object[] args) =>
            (T)this.defaultSessionEventFactory.CreateScriptingEventArgument(scriptId, args);

        /// <summary>
        /// Accepts a method only if it carries ScriptEvent and isn't switched off by
        /// ScriptEnabled(false). Attribute names are compared with an "Attribute" suffix added when
        /// missing, against both the short and the full type name. For example, "ScriptEvent"
        /// becomes "ScriptEventAttribute" and matches the short name. Without ScriptEnabled a
        /// method counts as enabled, and if ScriptEnabled appears twice the last one wins.
        /// </summary>
        internal bool EntryPointMethodFilter(IScriptDocument document, string methodName, bool isStatic, ScriptMethodAttributes attributes)
        {
            bool hasScriptEvent = false;
            bool isEnabled = true;
            foreach (ScriptMethodAttribute attribute in attributes)
            {
                string str = attribute.Name.EndsWith("Attribute") ? attribute.Name : (attribute.Name + "Attribute");
                if ((str == typeof(ScriptEventAttribute).FullName) || (str == typeof(ScriptEventAttribute).Name))
                {
                    hasScriptEvent = true;
                    continue;
                }
                if ((str == typeof(ScriptEnabledAttribute).FullName) || (str == typeof(ScriptEnabledAttribute).Name))
                {
                    // Reads the first positional argument as a bool, so the attribute must carry
                    // one.
                    isEnabled = (bool) attribute.Arguments[0].Value;
                }
            }
            return (hasScriptEvent & isEnabled);
        }

        /// <summary>
        /// Overridable to supply other event sets; it relies on defaultSessionEventFactory, which
        /// CreateEvents assigns before calling it.
        /// </summary>
        protected virtual QFScriptEventsInitializer CreateScriptEventsInitializer() =>
            new QFScriptEventsInitializer(this.defaultSessionEventFactory);

        /// <summary>
        /// Builds a new factory, then loads default events before custom ones. For a duplicate
        /// EventId the first one added is kept, so a custom event can't replace a default one.
        /// </summary>
        private void CreateEvents()
        {
            this.defaultSessionEventFactory = ScriptEventFactory.CreateDefaultScriptFactory();
            this.InternalStore.Clear();
            QFScriptEventsInitializer initializer = this.CreateScriptEventsInitializer();
            List<QFScriptEvent> list = new List<QFScriptEvent>();
            list.AddRange(initializer.DefaultEvents);
            list.AddRange(initializer.CustomEvents);
            foreach (QFScriptEvent scriptEvent in list)
            {
                if (!this.InternalStore.ContainsKey(scriptEvent.EventId))
                {
                    this.InternalStore.Add(scriptEvent.EventId, scriptEvent);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first from the first project, adding each composite item before its
        /// children.
        /// </summary>
        private IScriptItem[] GetScriptItems()
        {
            List<IScriptItem> items = new List<IScriptItem>();
            this.GetScriptItems(items, this.manager.Projects[0]);
            return items.ToArray();
        }

        private void GetScriptItems(List<IScriptItem> items, ICompositeScriptItem parent)
        {
            items.Add(parent);
            foreach (IScriptItem item in parent.Children)
            {
                ICompositeScriptItem item2 = item as ICompositeScriptItem;
                if (item2 != null)
                {
                    this.GetScriptItems(items, item2);
                }
                else
                {
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// Expanded and enabled states are applied only to items with a stored entry. Stored open
        /// documents are reopened in stored order, and keys no longer found are skipped. The
        /// current document is set to whatever FindItem returns for the stored key.
        /// </summary>
        private void ApplyStoredUIStates()
        {
            foreach (IScriptItem item in this.GetScriptItems())
            {
                if (this.expandedStates.ContainsKey(item.Key))
                {
                    this.SetExpandedState(item as ICompositeScriptItem, this.expandedStates[item.Key]);
                }
                if (this.enabledStates.ContainsKey(item.Key))
                {
                    this.SetEnabledState(item, this.enabledStates[item.Key]);
                }
            }
            foreach (string str in this.openedDocuments)
            {
                IScriptDocument itemOrFolder = (IScriptDocument) ScriptManager.Instance.FindItem(str);
                if (itemOrFolder != null)
                {
                    ScriptManager.Instance.DocumentManager.Open(itemOrFolder);
                }
            }
            if (!string.IsNullOrEmpty(this.currentDocument))
            {
                IScriptDocument document2 = (IScriptDocument) ScriptManager.Instance.FindItem(this.currentDocument);
                ScriptManager.Instance.DocumentManager.CurrentDocument = document2;
            }
        }

        /// <summary>
        /// The opened list and current document are rebuilt from scratch each time, while the
        /// expanded and enabled dictionaries are updated in place. Only composites get an expanded
        /// entry, and only open IScriptDocument items are listed as opened.
        /// </summary>
        private void UpdateStoredUIStates()
        {
            this.openedDocuments.Clear();
            this.currentDocument = null;
            foreach (IScriptItem item in this.GetScriptItems())
            {
                if (item is ICompositeScriptItem)
                {
                    this.expandedStates[item.Key] = ScriptManager.Instance.ProjectExplorer.IsExpanded((ICompositeScriptItem) item);
                }
                this.enabledStates[item.Key] = item.Enabled;
                if ((item is IScriptDocument) && ScriptManager.Instance.DocumentManager.OpenDocuments.Contains((IScriptDocument) item))
                {
                    this.openedDocuments.Add(item.Key);
                }
            }
            if (ScriptManager.Instance.DocumentManager.CurrentDocument != null)
            {
                this.currentDocument = ScriptManager.Instance.DocumentManager.CurrentDocument.Key;
            }
        }

        /// <summary>
        /// Does nothing when the script UI or its project explorer isn't present.
        /// </summary>
        private void SetExpandedState(ICompositeScriptItem item, bool expanded)
        {
            if (ScriptManager.Exists && (ScriptManager.Instance.ProjectExplorer != null))
            {
                if (expanded)
                {
                    ScriptManager.Instance.ProjectExplorer.Expand(item);
                }
                else
                {
                    ScriptManager.Instance.ProjectExplorer.Collapse(item);
                }
            }
        }

        /// <summary>
        /// Does nothing when the script UI or its UI processor isn't present.
        /// </summary>
        private void SetEnabledState(IScriptItem item, bool enabled)
        {
            if (ScriptManager.Exists && (ScriptManager.Instance.UIProcessor != null))
            {
                if (enabled)
                {
                    ScriptManager.Instance.UIProcessor.EnableItem(item);
                }
                else
                {
                    ScriptManager.Instance.UIProcessor.DisableItem(item);
                }
            }
        }

        /// <summary>
        /// Replaces any first project with a new one holding four references and one folder per
        /// event; the folder is named by DisplayName and keyed by EventId. The project is added at
        /// the root only after its children are filled in.
        /// </summary>
        private void CreateDefaultProject()
        {
            if (this.manager.Projects.Length > 0)
            {
                this.manager.RemoveItem(this.manager.Projects[0]);
            }
            QFScriptProject item = new QFScriptProject(Resources.DefaultScriptProjectName);
            Dictionary<string, AssemblyName> dictionary = new Dictionary<string, AssemblyName>();
            dictionary.Add("System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", null);
            dictionary.Add("System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", null);
            dictionary.Add("Obnevio.QuickFields.Scripting, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null", null);
            dictionary.Add("Obnevio.QuickFields.ScriptModel, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null", null);
            // Prefers an assembly already loaded in the process whose FullName matches exactly;
            // any other version doesn't match and falls through to GetAssemblyName.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (dictionary.ContainsKey(assembly.FullName))
                {
                    dictionary[assembly.FullName] = assembly.GetName();
                }
            }
            foreach (KeyValuePair<string, AssemblyName> pair in dictionary)
            {
                AssemblyName assemblyName = pair.Value;
                if (assemblyName == null)
                {
                    assemblyName = this.GetAssemblyName(pair.Key);
                }
                if (assemblyName != null)
                {
                    this.ScriptProcessor.AddItem(item.ReferencesFolder, item.ReferencesFolder.CreateReference(assemblyName), -1);
                }
            }
            foreach (QFScriptEvent scriptEvent in this.InternalStore.Values)
            {
                ScriptFolder folder = new QFScriptFolder(scriptEvent.DisplayName, scriptEvent.EventId);
                this.ScriptProcessor.AddItem(item, folder, -1);
            }
            this.ScriptProcessor.AddItem(null, item, -1);
        }

        /// <summary>
        /// The two scripting assemblies are read from DLL files beside the entry executable, taking
        /// their names from the file's metadata; any other entry is built from its display name
        /// alone.
        /// </summary>
        private AssemblyName GetAssemblyName(string assembly)
        {
            if (assembly == "Obnevio.QuickFields.Scripting, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null")
            {
                return AssemblyName.GetAssemblyName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar.ToString() + "Obnevio.QuickFields.Scripting.dll");
            }
            if (assembly == "Obnevio.QuickFields.ScriptModel, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null")
            {
                return AssemblyName.GetAssemblyName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar.ToString() + "Obnevio.QuickFields.ScriptModel.dll");
            }
            return new AssemblyName(assembly);
        }

        /// <summary>
        /// Runs on the worker thread and holds the write lock for the whole compile, so
        /// InvokeScript and ExecutionContextExists wait until it ends. The old context is disposed
        /// before the new one is built. e.Result keeps the raw result, but currentContext is set
        /// only when that result is a ScriptExecutionContext; anything else, such as a severity and
        /// message pair, leaves it null for the completion handler to report.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            IScriptProject argument = e.Argument as IScriptProject;
            this.contextLock.EnterUpgradeableReadLock();
            try
            {
                this.contextLock.EnterWriteLock();
                try
                {
                    if (this.currentContext != null)
                    {
                        this.currentContext.Dispose();
                    }
                    e.Result = ScriptExecutor.CreateExecutionContext(argument);
                    this.currentContext = e.Result as ScriptExecutionContext;
                    this.cachedEntryPoints.Clear();
                }
                finally
                {
                    this.contextLock.ExitWriteLock();
                }
            }
            finally
            {
                this.contextLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Compile messages are reported only when no context was produced, there are scripts or a
        /// script UI, and the editor isn't open; every other case ends in Ready or NoScripts. For
        /// example, a Warning pair with scripts present posts a warning message and sets
        /// ScriptsWithWarnings.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.contextLock.EnterReadLock();
            try
            {
                if (((this.currentContext == null) && (QFManager.Instance.HasScripts || QFManager.Instance.ScriptManagerExists)) && !this.suspendUpdatingContext)
                {
                    if (e.Result is Pair<ScriptErrorSeverity, string>)
                    {
                        Pair<ScriptErrorSeverity, string> result = (Pair<ScriptErrorSeverity, string>) e.Result;
                        ScriptErrorSeverity first = result.First;
                        string second = result.Second;
                        // Any severity other than Error or Warning is posted as Information.
                        OutputMessageType messageType = (first == ScriptErrorSeverity.Error) ? OutputMessageType.Error : ((first == ScriptErrorSeverity.Warning) ? OutputMessageType.Warning : OutputMessageType.Information);
                        if (BPManager.Instance.OutputViewer != null)
                        {
                            BPManager.Instance.OutputViewer.AddMessage(new OutputMessage(second, messageType));
                        }
                        // NoScripts takes priority over the severity, so a failed compile with no
                        // scripts still reads as NoScripts.
                        if (!QFManager.Instance.HasScripts)
                        {
                            this.State = ProjectState.NoScripts;
                        }
                        else if (first == ScriptErrorSeverity.Error)
                        {
                            this.State = ProjectState.ScriptsWithErrors;
                        }
                        else if (first == ScriptErrorSeverity.Warning)
                        {
                            this.State = ProjectState.ScriptsWithWarnings;
                        }
                        else
                        {
                            this.State = ProjectState.NoExecutionContext;
                        }
                    }
                    else
                    {
                        this.State = QFManager.Instance.HasScripts ? ProjectState.Ready : ProjectState.NoScripts;
                    }
                }
                else
                {
                    this.State = QFManager.Instance.HasScripts ? ProjectState.Ready : ProjectState.NoScripts;
                }
            }
            finally
            {
                this.contextLock.ExitReadLock();
            }
        }

        /// <summary>
        /// NoExecutionContext is the zero value, but the state field starts as Ready.
        /// </summary>
        public enum ProjectState
        {
            NoExecutionContext,
            Ready,
            NoScripts,
            Compiling,
            Executing,
            ScriptsWithErrors,
            ScriptsWithWarnings,
            Disabled
        }
    }
}
