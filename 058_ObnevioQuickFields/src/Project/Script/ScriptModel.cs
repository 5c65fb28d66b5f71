// Script project model of the script editor framework (Obnevio.Project.Script) that Quick Fields'
// scripting (Scripting/QF*) builds on: items, folders, documents, references, the processor that
// changes the tree, and the entry points a compiled project offers. Members are the ones Quick Fields calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Obnevio.ComponentModel;

namespace Obnevio.Project.Script
{
    /// <summary>An item of a script project tree.</summary>
    public interface IScriptItem
    {
        string Name { get; set; }
        string Key { get; }
        bool Enabled { get; set; }
        ICompositeScriptItem Parent { get; set; }
        IScriptProject Project { get; }
    }

    /// <summary>A script item that holds other items.</summary>
    public interface ICompositeScriptItem : IScriptItem
    {
        IList<IScriptItem> Children { get; }
    }

    /// <summary>A source file of a script project.</summary>
    public interface IScriptDocument : IScriptItem
    {
        string Code { get; set; }
        /// <summary>The file the document was imported from or is exported to; null when none.</summary>
        string ExportPath { get; set; }
        IScriptDocument Clone(string name);
    }

    /// <summary>A folder of script documents.</summary>
    public interface IScriptFolder : ICompositeScriptItem
    {
        IScriptFolder[] Folders { get; }
        IScriptDocument[] Documents { get; }
    }

    /// <summary>An assembly a script project compiles against.</summary>
    public interface IScriptReference : IScriptItem
    {
        string FullName { get; }
        string Path { get; set; }
        AssemblyName AssemblyName { get; }
    }

    /// <summary>The references folder of a project.</summary>
    public interface IScriptReferencesFolder : ICompositeScriptItem
    {
        IScriptReference[] References { get; }
        IScriptReference CreateReference(AssemblyName assembly);
        IScriptReference CreateReference(string fullName, string key);
        IScriptReference CreateReferenceByPath(string path);
    }

    /// <summary>A script project: its language, references and script tree.</summary>
    public interface IScriptProject : IScriptFolder
    {
        ScriptLanguage Language { get; }
        IScriptReferencesFolder ReferencesFolder { get; }
    }

    /// <summary>Changes the script tree and tells the editor about each change.</summary>
    public interface IScriptProcessor
    {
        void AddItem(ICompositeScriptItem parent, IScriptItem item, int index);
        void RemoveItem(IScriptItem item);
        void MoveItem(IScriptItem item, ICompositeScriptItem newParent, int index);
        void RenameItem(IScriptItem item, string name);
        void UpdateItem(IScriptItem item, string reason);
        void EnableItem(IScriptItem item);
        void DisableItem(IScriptItem item);
    }

    /// <summary>A parameter of a script entry point: its type, name, direction and the summary its stub documents.</summary>
    public class ScriptParameter
    {
        public static readonly ScriptParameter[] EmptyArray = new ScriptParameter[0];

        public ScriptParameter()
        {
        }

        public ScriptParameter(Type type, string name, string summaryComment)
        {
            Type = type;
            Name = name;
            SummaryComment = summaryComment;
        }

        public Type Type { get; set; }
        public string Name { get; set; }
        public string SummaryComment { get; set; }
        public bool IsByReference { get; set; }
        public bool IsOutput { get; set; }

        /// <summary>Reads what <see cref="WriteXml"/> writes; a type that no longer resolves reads as null.</summary>
        public void ReadXml(XmlReader reader)
        {
            string typeName = reader.ReadElementString("Type");
            Type = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName, false);
            Name = reader.ReadElementString("Name");
            SummaryComment = reader.ReadElementString("SummaryComment");
            IsByReference = XmlConvert.ToBoolean(reader.ReadElementString("IsByReference"));
            IsOutput = XmlConvert.ToBoolean(reader.ReadElementString("IsOutput"));
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Type", Type != null ? Type.AssemblyQualifiedName : string.Empty);
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("SummaryComment", SummaryComment);
            writer.WriteElementString("IsByReference", XmlConvert.ToString(IsByReference));
            writer.WriteElementString("IsOutput", XmlConvert.ToString(IsOutput));
        }
    }

    /// <summary>An attribute on a script method, as written in the script's source.</summary>
    public class ScriptMethodAttribute
    {
        public ScriptMethodAttribute(string name, IList<CustomAttributeTypedArgument> arguments)
        {
            this.Name = name;
            this.Arguments = arguments ?? new CustomAttributeTypedArgument[0];
        }

        public string Name { get; }
        /// <summary>The constructor arguments, each with its type and value.</summary>
        public IList<CustomAttributeTypedArgument> Arguments { get; }
    }

    /// <summary>The attributes of a script method.</summary>
    public class ScriptMethodAttributes : List<ScriptMethodAttribute>
    {
    }

    /// <summary>A method of a compiled script document that can be called.</summary>
    public class ScriptEntryPoint
    {
        public ScriptEntryPoint(IScriptDocument document, MethodInfo method)
        {
            this.Document = document;
            this.Method = method;
        }

        public IScriptDocument Document { get; }
        public MethodInfo Method { get; }
        public string Name { get { return Method.DeclaringType.Name + "." + Method.Name; } }
        public override string ToString() { return Name; }
    }

    /// <summary>Options of a new script folder.</summary>
    public class FolderCreationOptions
    {
        public FolderCreationOptions(ICompositeScriptItem parent, string name, bool autoRename, bool autoSelect, Type folderType, string key)
        {
            Parent = parent;
            Name = name;
            AutoRename = autoRename;
            AutoSelect = autoSelect;
            FolderType = folderType;
            Key = key;
        }

        public ICompositeScriptItem Parent { get; }
        public string Name { get; }
        public bool AutoRename { get; }
        public bool AutoSelect { get; }
        public Type FolderType { get; }
        public string Key { get; }
    }

    /// <summary>Options of a new script document.</summary>
    public class DocumentCreationOptions
    {
        public DocumentCreationOptions(ScriptTemplate template, ICompositeScriptItem parent, string name, string code, bool autoRename, bool autoOpen, bool autoSelect, string key)
        {
            Template = template;
            Parent = parent;
            Name = name;
            Code = code;
            AutoRename = autoRename;
            AutoOpen = autoOpen;
            AutoSelect = autoSelect;
            Key = key;
        }

        public ICompositeScriptItem Parent { get; }
        public string Name { get; }
        public ScriptTemplate Template { get; }
        public string Code { get; }
        public bool AutoRename { get; }
        public bool AutoOpen { get; }
        public bool AutoSelect { get; }
        public string Key { get; }
    }

    /// <summary>A kind of script document a project accepts.</summary>
    public class ScriptTemplate
    {
        public ScriptTemplate(Type documentType, string displayName)
        {
            DocumentType = documentType;
            DisplayName = displayName;
        }

        public Type DocumentType { get; }
        public string DisplayName { get; }
    }

    /// <summary>How bad a compiler message is.</summary>
    public enum ScriptErrorSeverity
    {
        None,
        Warning,
        Error
    }
}

namespace Obnevio.Project.Script.Runtime
{
    /// <summary>Holds the open script projects.</summary>
    public interface IScriptProjectManager : IScriptProcessor
    {
        IScriptProject[] Projects { get; }
        IScriptItem FindItem(string key);
        /// <summary>The documents of the project, folders included, in tree order.</summary>
        IEnumerable<IScriptDocument> GetProjectDocuments(IScriptProject project);
    }
}
