// Script project items of the script editor framework (Obnevio.Project.Script.ComponentModel):
// documents, folders, projects and references that Quick Fields' QFScript* classes derive from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Obnevio.ComponentModel;

namespace Obnevio.Project.Script.ComponentModel
{
    /// <summary>Name, key, enabled state and place in the tree, shared by every script item.</summary>
    public abstract class ScriptItem : IScriptItem
    {
        protected ScriptItem(string name, string key)
        {
            Name = name;
            Key = string.IsNullOrEmpty(key) ? Guid.NewGuid().ToString() : key;
            Enabled = true;
        }

        public virtual string Name { get; set; }
        public string Key { get; protected set; }
        public virtual bool Enabled { get; set; }
        public ICompositeScriptItem Parent { get; set; }

        public IScriptProject Project
        {
            get
            {
                IScriptItem item = this;
                while (item != null && !(item is IScriptProject))
                    item = item.Parent;
                return item as IScriptProject;
            }
        }

        internal void SetKey(string key) { Key = key; }

        public override string ToString() { return Name; }
    }

    /// <summary>A script item holding children.</summary>
    public abstract class CompositeScriptItem : ScriptItem, ICompositeScriptItem
    {
        readonly List<IScriptItem> children = new List<IScriptItem>();

        protected CompositeScriptItem(string name, string key) : base(name, key) { }

        public IList<IScriptItem> Children { get { return children; } }
    }

    /// <summary>A source file of a script project.</summary>
    public class ScriptDocument : ScriptItem, IScriptDocument
    {
        string code;

        public ScriptDocument(string name) : this(name, null) { }
        public ScriptDocument(string name, string code) : base(name, null) { this.code = code; }

        public virtual string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string ExportPath { get; set; }

        /// <summary>A copy with a new name and key, outside any tree.</summary>
        public virtual IScriptDocument Clone(string name)
        {
            ScriptDocument clone = (ScriptDocument)MemberwiseClone();
            clone.Key = Guid.NewGuid().ToString();
            clone.Name = name;
            clone.Parent = null;
            return clone;
        }
    }

    /// <summary>A folder of script documents.</summary>
    public class ScriptFolder : CompositeScriptItem, IScriptFolder
    {
        public ScriptFolder(string name) : base(name, null) { }
        public ScriptFolder(string name, string key) : base(name, key) { }

        /// <summary>The folders in this folder, in tree order.</summary>
        public IScriptFolder[] Folders { get { return Children.OfType<IScriptFolder>().ToArray(); } }

        /// <summary>The documents in this folder, in tree order.</summary>
        public IScriptDocument[] Documents { get { return Children.OfType<IScriptDocument>().ToArray(); } }
    }

    /// <summary>An assembly reference of a project.</summary>
    public class ScriptReference : ScriptItem, IScriptReference
    {
        public ScriptReference(AssemblyName assembly) : this(assembly, null) { }

        public ScriptReference(AssemblyName assembly, string key) : base(assembly.Name, key)
        {
            AssemblyName = assembly;
        }

        public AssemblyName AssemblyName { get; }
        public string FullName { get { return AssemblyName.FullName; } }
        string path;

        /// <summary>The file of the assembly: the one set, else its code base, else the name to resolve from the probing path.</summary>
        public string Path
        {
            set { path = value; }
            get
            {
                if (!string.IsNullOrEmpty(path))
                    return path;
                if (AssemblyName.CodeBase != null)
                    return new Uri(AssemblyName.CodeBase).LocalPath;
                return AssemblyName.Name + ".dll";
            }
        }
    }

    /// <summary>The references folder of a project.</summary>
    public class ScriptReferencesFolder : CompositeScriptItem, IScriptReferencesFolder
    {
        public ScriptReferencesFolder() : base("References", null) { }

        public IScriptReference[] References { get { return Children.OfType<IScriptReference>().ToArray(); } }

        protected virtual IScriptReference NewReference(AssemblyName assembly, string key)
        {
            return new ScriptReference(assembly, key);
        }

        public IScriptReference CreateReference(AssemblyName assembly)
        {
            return NewReference(assembly, null);
        }

        public IScriptReference CreateReference(string fullName, string key)
        {
            return NewReference(new AssemblyName(fullName), key);
        }

        /// <summary>A reference to the assembly file at path; null when the file is no assembly.</summary>
        public IScriptReference CreateReferenceByPath(string path)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                return NewReference(AssemblyName.GetAssemblyName(path), null);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }

    /// <summary>A script project: a language, a references folder and the script tree.</summary>
    public class ScriptProject : ScriptFolder, IScriptProject
    {
        readonly ScriptLanguage language;
        IScriptReferencesFolder referencesFolder;

        public ScriptProject(string name, ScriptLanguage language) : this(name, language, null) { }

        public ScriptProject(string name, ScriptLanguage language, string key) : base(name, key)
        {
            this.language = language;
        }

        public virtual ScriptLanguage Language { get { return language; } }

        public IScriptReferencesFolder ReferencesFolder
        {
            get
            {
                if (referencesFolder == null)
                {
                    referencesFolder = CreateReferencesFolder();
                    referencesFolder.Parent = this;
                }
                return referencesFolder;
            }
        }

        protected virtual IScriptReferencesFolder CreateReferencesFolder()
        {
            return new ScriptReferencesFolder();
        }
    }
}
