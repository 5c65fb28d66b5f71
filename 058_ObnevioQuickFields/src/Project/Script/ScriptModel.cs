// Script project model of the script editor framework (Obnevio.Project.Script) that Quick Fields'
// scripting (Scripting/QF*) builds on: items, folders, documents, references, the processor that
// changes the tree, and the entry points a compiled project offers. Members are the ones 058 calls.
using System;
using System.Collections.Generic;
using System.Reflection;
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
        IScriptDocument Clone(string name);
    }

    /// <summary>A folder of script documents.</summary>
    public interface IScriptFolder : ICompositeScriptItem
    {
    }

    /// <summary>An assembly a script project compiles against.</summary>
    public interface IScriptReference : IScriptItem
    {
        string FullName { get; }
        string Path { get; }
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
    public interface IScriptProject : ICompositeScriptItem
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

    /// <summary>Holds the open script projects.</summary>
    public interface IScriptProjectManager : IScriptProcessor
    {
        IScriptProject[] Projects { get; }
        IScriptItem FindItem(string key);
    }

    /// <summary>A parameter of a script entry point.</summary>
    public class ScriptParameter
    {
        public ScriptParameter(Type type, string name, string description)
        {
            this.Type = type;
            this.Name = name;
            this.Description = description;
        }

        public Type Type { get; }
        public string Name { get; }
        public string Description { get; }
    }

    /// <summary>An attribute on a script method, as written in the script's source.</summary>
    public class ScriptMethodAttribute
    {
        public ScriptMethodAttribute(string name, params object[] arguments)
        {
            this.Name = name;
            this.Arguments = arguments ?? new object[0];
        }

        public string Name { get; }
        public object[] Arguments { get; }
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
