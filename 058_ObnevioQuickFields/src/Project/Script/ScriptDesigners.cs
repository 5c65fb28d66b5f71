// Design-time side of script items in the script editor framework
// (Obnevio.Project.Script.ComponentModel.Design): image, file extension and context commands of each
// item kind, and the templates a project accepts.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obnevio.Project.Script.UI;

namespace Obnevio.Project.Script.ComponentModel.Design
{
    /// <summary>Design-time logic of a script item.</summary>
    public interface IScriptItemDesigner
    {
        IScriptItem Item { get; }
        string ImageKey { get; }
        Image Image { get; }
        void InitializeDesigner(IScriptItem item);
        bool CanDelete();
        IList<ICommandTreeNode> GetContextCommands();
    }

    /// <summary>Design-time logic of a script project: the document templates it accepts.</summary>
    public interface IScriptProjectDesigner : IScriptItemDesigner
    {
        Type[] SupportedTemplateTypes { get; }
        ScriptTemplate DefaultTemplate { get; }
        ScriptTemplate GetTemplate(Type documentType);
    }

    public class ScriptItemDesigner : IScriptItemDesigner
    {
        public IScriptItem Item { get; private set; }
        public string ImageKey { get; protected set; }
        public Image Image { get; protected set; }

        public virtual string ItemTypeDisplayName { get { return Item != null ? Item.GetType().Name : GetType().Name; } }

        public virtual void InitializeDesigner(IScriptItem item)
        {
            Item = item;
        }

        /// <summary>An item is deleted through its parent; a project has none.</summary>
        public virtual bool CanDelete()
        {
            return Item != null && Item.Parent != null;
        }

        public virtual IList<ICommandTreeNode> GetContextCommands()
        {
            List<ICommandTreeNode> commands = new List<ICommandTreeNode>();
            if (CanDelete() && BaseProject.CommandManager["Edit.Delete"] != null)
                commands.Add(new CommandTreeNode(BaseProject.CommandManager["Edit.Delete"]));
            return commands;
        }
    }

    public class ScriptDocumentDesigner : ScriptItemDesigner
    {
        public virtual string Extension { get { return ".txt"; } }
        public virtual string ExtensionFilterName { get { return ItemTypeDisplayName; } }
    }

    public class ScriptFolderDesigner : ScriptItemDesigner
    {
    }

    public class ScriptReferenceDesigner : ScriptItemDesigner
    {
    }

    public class ScriptProjectDesigner : ScriptItemDesigner, IScriptProjectDesigner
    {
        public virtual Type[] SupportedTemplateTypes { get { return new Type[] { typeof(ScriptDocument) }; } }

        protected virtual Type DefaultTemplateType { get { return SupportedTemplateTypes.FirstOrDefault(); } }

        public ScriptTemplate DefaultTemplate
        {
            get { return DefaultTemplateType == null ? null : new ScriptTemplate(DefaultTemplateType, DefaultTemplateType.Name); }
        }

        /// <summary>The template of a supported document type; null for another type.</summary>
        public ScriptTemplate GetTemplate(Type documentType)
        {
            if (documentType == null || !SupportedTemplateTypes.Contains(documentType))
                return null;
            return new ScriptTemplate(documentType, documentType.Name);
        }

        public override bool CanDelete()
        {
            return false;
        }
    }
}
