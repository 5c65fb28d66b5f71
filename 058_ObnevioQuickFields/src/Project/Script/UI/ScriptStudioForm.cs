// Script editor window of the script editor framework (Obnevio.Project.Script.UI): a project
// explorer tree and a code box for the current document, built by an initializer that creates the
// commands, document manager and UI processor; ScriptManager holds the editor that is open.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.Runtime;
using Obnevio.Project.TabbedUI;
using Obnevio.UI;

namespace Obnevio.Project.Script.UI
{
    /// <summary>Settings of the script editor, kept in a settings section.</summary>
    public class ScriptSettings
    {
        static ScriptSettings current;

        public static ScriptSettings Current
        {
            get { return current; }
            set { current = value; }
        }

        /// <summary>The section the settings are read from: the editor's, else a section of its own.</summary>
        protected Settings Settings
        {
            get
            {
                // With no open editor, or an editor without settings, a section of its own is made
                // once and kept.
                if (ScriptManager.Exists && ScriptManager.Instance.ScriptEditor != null && ScriptManager.Instance.ScriptEditor.Settings != null)
                    return ScriptManager.Instance.ScriptEditor.Settings;
                return ownSettings ?? (ownSettings = new Settings());
            }
        }
        Settings ownSettings;
    }

    /// <summary>The tree of the open projects.</summary>
    public class ScriptProjectExplorer : TreeView
    {
        TreeNode FindNode(TreeNodeCollection nodes, IScriptItem item)
        {
            // Depth first; the first node whose Tag is this very object wins, and null means the
            // item is not in the tree.
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == item)
                    return node;
                TreeNode found = FindNode(node.Nodes, item);
                if (found != null)
                    return found;
            }
            return null;
        }

        public bool IsExpanded(ICompositeScriptItem item)
        {
            TreeNode node = FindNode(Nodes, item);
            // An item that is not in the tree counts as collapsed.
            return node != null && node.IsExpanded;
        }

        public void Expand(ICompositeScriptItem item)
        {
            // Does nothing when the item has no node.
            FindNode(Nodes, item)?.Expand();
        }

        public void Collapse(ICompositeScriptItem item)
        {
            FindNode(Nodes, item)?.Collapse();
        }

        /// <summary>Rebuilds the tree from the projects.</summary>
        public void Fill(IEnumerable<IScriptProject> projects)
        {
            // Redraw waits until the rebuild ends. The nodes are new, so expansion and selection
            // are lost.
            BeginUpdate();
            Nodes.Clear();
            foreach (IScriptProject project in projects)
                Nodes.Add(CreateNode(project));
            EndUpdate();
        }

        static TreeNode CreateNode(IScriptItem item)
        {
            TreeNode node = new TreeNode(item.Name) { Tag = item };
            IScriptProject project = item as IScriptProject;
            if (project != null)
                node.Nodes.Add(CreateNode(project.ReferencesFolder));
            ICompositeScriptItem composite = item as ICompositeScriptItem;
            if (composite != null)
                foreach (IScriptItem child in composite.Children)
                    node.Nodes.Add(CreateNode(child));
            return node;
        }
    }

    /// <summary>The code box of an open document.</summary>
    public class ScriptDocumentControl : TextBox
    {
        public ScriptDocumentControl(IScriptDocument document)
        {
            Document = document;
            Multiline = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = false;
            AcceptsTab = true;
            Dock = DockStyle.Fill;
            Font = new Font(FontFamily.GenericMonospace, 9f);
            // The code is copied in once, and the box is not refreshed when the document's code
            // changes later.
            Text = document.Code;
        }

        public IScriptDocument Document { get; }

        /// <summary>Puts code in place of the selection (at the caret when nothing is selected).</summary>
        public void ReplaceSelectedCode(string code)
        {
            SelectedText = code;
        }
    }

    /// <summary>Opens documents into code boxes and saves their text back.</summary>
    public class ScriptStudioDocumentManager : IScriptDocumentManager
    {
        readonly List<IScriptDocument> openDocuments = new List<IScriptDocument>();
        readonly Dictionary<IScriptDocument, ScriptDocumentControl> editors = new Dictionary<IScriptDocument, ScriptDocumentControl>();
        IScriptDocument currentDocument;

        internal Control Host { get; set; }
        internal IScriptProcessor Processor { get; set; }

        public IList<IScriptDocument> OpenDocuments { get { return openDocuments; } }

        public IScriptDocument CurrentDocument
        {
            get { return currentDocument; }
            set
            {
                currentDocument = value;
                // A document opened elsewhere still becomes current, but no box is brought forward
                // for it.
                if (value != null && editors.ContainsKey(value))
                    editors[value].BringToFront();
            }
        }

        public ScriptDocumentControl CurrentDocumentControl
        {
            // Null when nothing is current or the current document has no box here.
            get { return currentDocument != null && editors.ContainsKey(currentDocument) ? editors[currentDocument] : null; }
        }

        public object GetDocumentEditor(IScriptDocument document)
        {
            return editors.ContainsKey(document) ? editors[document] : null;
        }

        public virtual void Open(IScriptDocument document)
        {
            // Opening a document that is already open makes no second box; it only becomes current
            // again.
            if (!editors.ContainsKey(document))
            {
                ScriptDocumentControl control = new ScriptDocumentControl(document);
                editors[document] = control;
                openDocuments.Add(document);
                if (Host != null)
                    Host.Controls.Add(control);
            }
            CurrentDocument = document;
        }

        /// <summary>Writes the code box's text into the document.</summary>
        public virtual void Save(IScriptDocument document)
        {
            // Unchanged text is not written, so a save raises a "CodeChanged" update only for real
            // edits.
            if (editors.ContainsKey(document) && document.Code != editors[document].Text)
            {
                document.Code = editors[document].Text;
                Processor?.UpdateItem(document, "CodeChanged");
            }
        }

        public virtual IScriptFolder CreateNewFolder(FolderCreationOptions options)
        {
            Type type = options.FolderType ?? typeof(ScriptFolder);
            // FolderType must derive from ScriptFolder and have a constructor taking the name;
            // otherwise creation or the cast throws.
            ScriptFolder folder = (ScriptFolder)Activator.CreateInstance(type, options.Name);
            // An empty key leaves the folder's own key unchanged.
            if (!string.IsNullOrEmpty(options.Key))
                folder.SetKey(options.Key);
            Processor?.AddItem(options.Parent, folder, -1);
            return folder;
        }

        /// <summary>Fills a new document before it is added; false cancels the creation.</summary>
        protected virtual bool InitializeDocument(IScriptDocument document, DocumentCreationOptions options)
        {
            // A null Code keeps the code the document already has.
            if (options.Code != null)
                document.Code = options.Code;
            return true;
        }
    }

    /// <summary>The commands of the editor, in the command manager's "Scripting" category.</summary>
    public class ScriptCommands : IScriptCommands
    {
        public ScriptCommands(RightToLeft rightToLeft)
        {
            RightToLeft = rightToLeft;
        }

        protected RightToLeft RightToLeft { get; }

        public virtual void CreateCommands()
        {
        }

        /// <summary>Registers the command with the application's command manager, once.</summary>
        protected void AddCommand(Command command)
        {
            // A command whose ID is already registered is skipped, so commands can be created
            // again without duplicates.
            if (BaseProject.CommandManager[command.ID] == null)
                BaseProject.CommandManager.Add(command);
        }
    }

    public class ScriptStudioCommands : ScriptCommands
    {
        public ScriptStudioCommands(RightToLeft rightToLeft) : base(rightToLeft) { }

        public override void CreateCommands()
        {
            CreateEditCommands();
            CreateRun();
            CreateRunSelected();
            CreateRunScript();
            CreateOtherCommands();
        }

        public virtual void ShowAboutDialog() { }
        public virtual void ShowHelp() { }
        protected virtual void ShowReferencesDialogHelp() { }
        protected virtual void ShowOptionsDialog() { }
        protected virtual void CreateRun() { }
        protected virtual void CreateRunSelected() { }
        protected virtual void CreateRunScript() { }
        protected virtual void CreateEditCommands() { }
        protected virtual void CreateOtherCommands() { }
        protected virtual void EditItemClicked(object sender, CommandClickedArgs args) { }
        protected virtual void EditItemUpdate(object source, CommandUpdateArgs e) { }
        protected virtual void OtherItemClicked(object sender, CommandClickedArgs args) { }
        protected virtual void OtherItemUpdate(object source, CommandUpdateArgs e) { }

        protected virtual void GetParametersForEntryPointFiltering(IScriptDocument document, out Type returnType, out ScriptParameter[] parameters)
        {
            returnType = null;
            parameters = null;
        }

        /// <summary>Values a test run passes: the default of each parameter's type.</summary>
        protected virtual object[] GetParameterTestValues(ScriptEntryPoint entryPoint)
        {
            // Value types get their default and reference types null; parameters (int, string,
            // bool) give { 0, null, false }.
            return entryPoint.Method.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
        }

        /// <summary>Every public method is an entry point.</summary>
        protected virtual bool EntryPointMethodFilter(IScriptDocument document, string methodName, bool isStatic, ScriptMethodAttributes attributes)
        {
            return true;
        }
    }

    /// <summary>Builds an editor's parts.</summary>
    public abstract class ScriptInitializer
    {
        protected virtual Type[] ProjectTypes { get { return new Type[] { typeof(ScriptProject) }; } }

        public virtual void ArrangeDefaultLayout(AbstractUIForm form) { }

        protected abstract IScriptCommands CreateCommandsInternal(AbstractUIForm form);
        protected abstract IScriptDocumentManager CreateDocumentManagerInternal();

        protected virtual IScriptUIProcessor CreateUIProcessor(IScriptProcessor processor)
        {
            return new ScriptUIProcessor(processor);
        }

        protected virtual LfMenu CreateTextEditorContextMenu(AbstractUIForm form)
        {
            LfMenu menu = new LfMenu();
            menu.Items.Add("Edit.Cut");
            menu.Items.Add("Edit.Copy");
            menu.Items.Add("Edit.Paste");
            menu.Items.Add("Edit.SelectAll");
            return menu;
        }

        /// <summary>
        /// These give code in this assembly access to the protected factory methods.
        /// </summary>
        internal IScriptCommands CreateCommands(AbstractUIForm form) { return CreateCommandsInternal(form); }
        internal IScriptDocumentManager CreateDocumentManager() { return CreateDocumentManagerInternal(); }
        internal IScriptUIProcessor CreateProcessor(IScriptProcessor processor) { return CreateUIProcessor(processor); }
        internal LfMenu CreateContextMenu(AbstractUIForm form) { return CreateTextEditorContextMenu(form); }
    }

    public class ScriptStudioInitializer : ScriptInitializer
    {
        protected override IScriptCommands CreateCommandsInternal(AbstractUIForm form)
        {
            return new ScriptStudioCommands(form.RightToLeft);
        }

        protected override IScriptDocumentManager CreateDocumentManagerInternal()
        {
            return new ScriptStudioDocumentManager();
        }
    }

    /// <summary>The script editor window.</summary>
    public class ScriptStudio : TabbedUIForm
    {
        readonly ScriptProjectExplorer explorer = new ScriptProjectExplorer();
        readonly Panel documentHost = new Panel();

        public ScriptStudio()
        {
            Text = "Script Editor";
            explorer.Dock = DockStyle.Left;
            explorer.Width = 220;
            documentHost.Dock = DockStyle.Fill;
            Controls.Add(documentHost);
            // Added after the filled panel, so the explorer takes its left strip first and the
            // panel fills what is left.
            Controls.Add(explorer);
            explorer.NodeMouseDoubleClick += (s, e) =>
            {
                IScriptDocument document = e.Node.Tag as IScriptDocument;
                // Double-clicking a node that is not a document, or before Initialize, does
                // nothing.
                if (document != null && DocumentManager != null)
                    DocumentManager.Open(document);
            };
        }

        public object LayoutManager { get; set; }
        public virtual Settings Settings { get { return null; } }
        public virtual bool AllowTesting { get { return true; } }
        public IScriptProjectManager ProjectManager { get; private set; }
        public IScriptDocumentManager DocumentManager { get; private set; }
        public IScriptUIProcessor UIProcessor { get; private set; }
        public IScriptCommands Commands { get; private set; }
        public ScriptProjectExplorer ProjectExplorer { get { return explorer; } }
        /// <summary>
        /// Null when nothing is selected or the node holds no script item.
        /// </summary>
        public IScriptItem SelectedItemOfTree { get { return explorer.SelectedNode?.Tag as IScriptItem; } }

        protected virtual ScriptInitializer CreateInitializer()
        {
            return new ScriptStudioInitializer();
        }

        /// <summary>The assemblies a project may reference: those the application has loaded.</summary>
        protected virtual AssemblyName[] OnResolveAvailableReferences()
        {
            // Assemblies emitted at run time are left out.
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => a.GetName()).ToArray();
        }

        public AssemblyName[] GetAvailableReferences() { return OnResolveAvailableReferences(); }

        /// <summary>Shows the projects of the manager and makes this the open editor.</summary>
        public void Initialize(IScriptProjectManager projectManager)
        {
            ScriptInitializer initializer = CreateInitializer();
            ProjectManager = projectManager;
            // The UI processor is created first because the document manager is handed it below.
            UIProcessor = initializer.CreateProcessor(projectManager);
            DocumentManager = initializer.CreateDocumentManager();
            ScriptStudioDocumentManager studioDocuments = DocumentManager as ScriptStudioDocumentManager;
            // Host and Processor exist only on this manager type; with any other manager, code
            // boxes are not placed in the window and saves raise no update.
            if (studioDocuments != null)
            {
                studioDocuments.Host = documentHost;
                studioDocuments.Processor = UIProcessor;
            }
            Commands = initializer.CreateCommands(this);
            Commands.CreateCommands();
            initializer.ArrangeDefaultLayout(this);
            // Replaces any earlier editor as the open one; ScriptSettings reads its section
            // through this instance from now on.
            ScriptManager.Instance = new ScriptManager(this);
            // Shown fires only on the first display, so the tree is filled once, from the projects
            // the manager holds at that moment.
            Shown += (s, e) => explorer.Fill(ProjectManager.Projects);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DocumentManager != null)
                foreach (IScriptDocument document in DocumentManager.OpenDocuments.ToArray())
                    DocumentManager.Save(document);
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Cleared only while it still points at this window, so closing an older editor does
            // not drop a newer one.
            if (ScriptManager.Exists && ScriptManager.Instance.ScriptEditor == this)
                ScriptManager.Instance = null;
        }

        /// <summary>
        /// Asks a question unless the user chose, under the settings key, not to be asked; then the default result is
        /// given.
        /// </summary>
        public DialogResult ShowPrompt(string settingsKey, string title, string message, string caption, DialogResult defaultResult, MessageBoxIcon icon, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxDefaultButton rtlDefaultButton)
        {
            // A key that was never stored reads as true, so the question is asked. With the base
            // Settings, which is null, it is always asked.
            if (Settings != null && !Settings.GetSetting(settingsKey, true))
                return defaultResult;
            // An empty caption falls back to the title. The default button depends on whether the
            // form runs right to left.
            return MessageBox.Show(this, message, string.IsNullOrEmpty(caption) ? title : caption, buttons, icon, RightToLeft == RightToLeft.Yes ? rtlDefaultButton : defaultButton);
        }
    }

    /// <summary>The open script editor and its parts.</summary>
    public class ScriptManager
    {
        public ScriptManager(ScriptStudio editor)
        {
            ScriptEditor = editor;
        }

        public static ScriptManager Instance { get; internal set; }
        public static bool Exists { get { return Instance != null; } }

        public ScriptStudio ScriptEditor { get; }
        public Form Form { get { return ScriptEditor; } }
        public IScriptProjectManager ProjectManager { get { return ScriptEditor.ProjectManager; } }
        public ScriptStudioDocumentManager DocumentManager { get { return ScriptEditor.DocumentManager as ScriptStudioDocumentManager; } }
        public IScriptUIProcessor UIProcessor { get { return ScriptEditor.UIProcessor; } }
        public ScriptProjectExplorer ProjectExplorer { get { return ScriptEditor.ProjectExplorer; } }
        public IScriptItem SelectedItem { get { return ScriptEditor.SelectedItemOfTree; } }

        public IScriptItem FindItem(string key)
        {
            // Null when the editor has no project manager.
            return ProjectManager?.FindItem(key);
        }
    }
}
