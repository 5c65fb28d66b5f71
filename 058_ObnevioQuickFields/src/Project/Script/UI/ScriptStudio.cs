// Script editor of the script editor framework (Obnevio.Project.Script.UI): the editor window, the
// project manager and processor that change the script tree, the document manager, the commands,
// the settings and the ScriptManager that ties one open editor together. Quick Fields' QFScript*
// classes derive from these; members are the ones Quick Fields calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.Runtime;
using Obnevio.Project.TabbedUI;
using Obnevio.UI;

namespace Obnevio.Project.Script.UI
{
    /// <summary>A command shown in a context menu tree; null entries of a list are separators.</summary>
    public interface ICommandTreeNode
    {
        Command Command { get; }
        IList<ICommandTreeNode> Children { get; }
    }

    /// <summary>
    /// Wraps one command; its submenu entries are added through the Children list, which starts
    /// empty and stays the same list object for the node's life.
    /// </summary>
    public class CommandTreeNode : ICommandTreeNode
    {
        readonly List<ICommandTreeNode> children = new List<ICommandTreeNode>();

        public CommandTreeNode(Command command)
        {
            Command = command;
        }

        public Command Command { get; }
        public IList<ICommandTreeNode> Children { get { return children; } }
    }

    /// <summary>The commands of the editor.</summary>
    public interface IScriptCommands
    {
        void CreateCommands();
    }

    /// <summary>Opens, saves and creates script documents and folders.</summary>
    public interface IScriptDocumentManager
    {
        IScriptDocument CurrentDocument { get; set; }
        IList<IScriptDocument> OpenDocuments { get; }
        void Open(IScriptDocument document);
        void Save(IScriptDocument document);
        object GetDocumentEditor(IScriptDocument document);
        IScriptFolder CreateNewFolder(FolderCreationOptions options);
    }

    /// <summary>A processor that keeps the editor's views in step with each change.</summary>
    public interface IScriptUIProcessor : IScriptProcessor
    {
    }

    /// <summary>The open script projects and the processor that changes them.</summary>
    public class ScriptStudioProjectManager : IScriptProjectManager
    {
        /// <summary>
        /// Projects are kept in the order they were added: FindItem searches them in that order and
        /// Projects returns them that way, as a new array, so changing that array leaves this list
        /// untouched.
        /// </summary>
        readonly List<IScriptProject> projects = new List<IScriptProject>();

        public IScriptProject[] Projects { get { return projects.ToArray(); } }

        /// <summary>
        /// The first match wins, so if two projects hold the same key, the project added earlier
        /// supplies the item; returns null when no project has it.
        /// </summary>
        public IScriptItem FindItem(string key)
        {
            foreach (IScriptProject project in projects)
            {
                IScriptItem found = Find(project, key);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The list is built in full before it is returned, so later changes to the tree do not
        /// alter a result already handed out.
        /// </summary>
        public IEnumerable<IScriptDocument> GetProjectDocuments(IScriptProject project)
        {
            List<IScriptDocument> documents = new List<IScriptDocument>();
            CollectDocuments(project, documents);
            return documents;
        }

        /// <summary>
        /// Pre-order walk over Children only: a document is added and not searched further, a
        /// composite is descended in place, and anything else is skipped. The project getter sets
        /// the references folder's Parent but does not add it to Children, so it is not visited.
        /// </summary>
        static void CollectDocuments(ICompositeScriptItem parent, List<IScriptDocument> documents)
        {
            foreach (IScriptItem child in parent.Children)
            {
                if (child is IScriptDocument)
                    documents.Add((IScriptDocument)child);
                else if (child is ICompositeScriptItem)
                    CollectDocuments((ICompositeScriptItem)child, documents);
            }
        }

        /// <summary>
        /// Keys are compared with string equality, which is ordinal and case-sensitive. A project's
        /// references folder is searched before its children, so a reference key is found there
        /// first. On a ScriptProject, reading ReferencesFolder creates that folder if the project
        /// had none yet.
        /// </summary>
        static IScriptItem Find(IScriptItem item, string key)
        {
            if (item.Key == key)
                return item;
            ICompositeScriptItem composite = item as ICompositeScriptItem;
            if (composite == null)
                return null;
            IScriptProject project = item as IScriptProject;
            // The type pattern is false for null, so a miss in the references folder falls through
            // to the children.
            if (project != null && Find(project.ReferencesFolder, key) is IScriptItem reference)
                return reference;
            foreach (IScriptItem child in composite.Children)
            {
                IScriptItem found = Find(child, key);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Adds item under parent at index (-1: last); a null parent adds a project.</summary>
        public void AddItem(ICompositeScriptItem parent, IScriptItem item, int index)
        {
            // A null parent means a top-level project: an item that is not an IScriptProject
            // throws InvalidCastException, and the project's Parent stays unset.
            if (parent == null)
            {
                projects.Add((IScriptProject)item);
                return;
            }
            item.Parent = parent;
            // Any out-of-range index appends. With 3 children, index 3 inserts at the end and
            // index 5 is added at the end.
            if (index < 0 || index > parent.Children.Count)
                parent.Children.Add(item);
            else
                parent.Children.Insert(index, item);
        }

        public void RemoveItem(IScriptItem item)
        {
            // A parentless item that is not a project yields null from the cast, so Remove(null)
            // changes nothing.
            if (item.Parent == null)
                projects.Remove(item as IScriptProject);
            else
                item.Parent.Children.Remove(item);
            item.Parent = null;
        }

        /// <summary>
        /// The index counts positions after the removal. For example, moving A within [A,B,C] to
        /// index 2 leaves [B,C] after the removal, and the insert then gives [B,C,A].
        /// </summary>
        public void MoveItem(IScriptItem item, ICompositeScriptItem newParent, int index)
        {
            RemoveItem(item);
            AddItem(newParent, item, index);
        }

        public void RenameItem(IScriptItem item, string name)
        {
            item.Name = name;
        }

        /// <summary>
        /// Nothing changes here; ScriptUIProcessor still raises OnItemUpdated after this call.
        /// </summary>
        public void UpdateItem(IScriptItem item, string reason)
        {
        }

        public void EnableItem(IScriptItem item)
        {
            item.Enabled = true;
        }

        public void DisableItem(IScriptItem item)
        {
            item.Enabled = false;
        }
    }

    /// <summary>Hands each change to the processor underneath and raises the matching On... step.</summary>
    public class ScriptUIProcessor : IScriptUIProcessor
    {
        /// <summary>
        /// Every change goes to this processor first, and the matching On... hook runs only once
        /// the call returns.
        /// </summary>
        readonly IScriptProcessor processor;

        public ScriptUIProcessor(IScriptProcessor processor)
        {
            this.processor = processor;
        }

        public void AddItem(ICompositeScriptItem parent, IScriptItem item, int index)
        {
            processor.AddItem(parent, item, index);
            OnItemAdded(item);
        }

        public void RemoveItem(IScriptItem item)
        {
            processor.RemoveItem(item);
            OnItemRemoved(item);
        }

        public void MoveItem(IScriptItem item, ICompositeScriptItem newParent, int index)
        {
            // A false result from OnBeforeItemMoved cancels the move before the tree is touched.
            if (!OnBeforeItemMoved(item, newParent, index))
                return;
            // The old parent must be read before the move, because RemoveItem clears Parent and
            // AddItem replaces it.
            ICompositeScriptItem previousParent = item.Parent;
            processor.MoveItem(item, newParent, index);
            OnItemMoved(item, previousParent);
        }

        public void RenameItem(IScriptItem item, string name)
        {
            processor.RenameItem(item, name);
            OnItemRenamed(item);
        }

        public void UpdateItem(IScriptItem item, string reason)
        {
            processor.UpdateItem(item, reason);
            OnItemUpdated(item, reason);
        }

        public void EnableItem(IScriptItem item)
        {
            processor.EnableItem(item);
            // A change of enabled state is reported as an update with reason "EnabledChanged", so
            // OnItemUpdated overrides also see enabling and disabling.
            OnItemUpdated(item, "EnabledChanged");
        }

        public void DisableItem(IScriptItem item)
        {
            processor.DisableItem(item);
            OnItemUpdated(item, "EnabledChanged");
        }

        /// <summary>
        /// By default every move is allowed and the other hooks do nothing.
        /// </summary>
        protected virtual bool OnBeforeItemMoved(IScriptItem item, ICompositeScriptItem newParent, int index) { return true; }
        protected virtual void OnItemAdded(IScriptItem item) { }
        protected virtual void OnItemMoved(IScriptItem item, ICompositeScriptItem previousParent) { }
        protected virtual void OnItemRemoved(IScriptItem item) { }
        protected virtual void OnItemRenamed(IScriptItem item) { }
        protected virtual void OnItemUpdated(IScriptItem item, string reason) { }
    }

    /// <summary>Creates script documents through a processor.</summary>
    public static class ScriptDocumentManagerHelper
    {
        /// <summary>A new document of the template's type, with the options' name, code and key, added under the parent.</summary>
        public static IScriptDocument CreateNew(IScriptProcessor processor, DocumentCreationOptions options)
        {
            // The template's type needs a public constructor taking one string and must derive
            // from ScriptDocument, otherwise Activator or the cast throws.
            ScriptDocument document = (ScriptDocument)Activator.CreateInstance(options.Template.DocumentType, options.Name);
            // An empty or null key keeps the GUID key the constructor generated.
            if (!string.IsNullOrEmpty(options.Key))
                document.SetKey(options.Key);
            if (options.Code != null)
                document.Code = options.Code;
            // Index -1 appends the document as the parent's last child.
            processor.AddItem(options.Parent, document, -1);
            return document;
        }
    }
}
