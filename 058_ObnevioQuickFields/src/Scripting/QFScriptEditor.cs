using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>
    /// Script studio for this product. Testing is off, and settings come from the "Scripting"
    /// section of the shared batch settings.
    /// </summary>
    public class QFScriptEditor : ScriptStudio
    {
        #region QFScriptEditor-specific

        /// <summary>
        /// Static, so the slow reference scan runs once per process and every editor instance
        /// shares the result.
        /// </summary>
        private static List<AssemblyName> assemblies;

        public QFScriptEditor() : base()
        {
            this.Icon = global::Obnevio.QuickFields.Resources.ScriptEditor;

            // Ensure we have a valid QF script settings upon startup
            if (!QFScriptSettings.IsCurrentInitialized)
                QFScriptSettings.Current = new QFScriptSettings();

            this.LayoutManager = BatchProcessor.BPManager.Instance.LayoutManager;
        }

        /// <summary>
        /// I know modified is already available. Using IsModified gives higher visibility
        /// and makes more sense reading the code.
        /// </summary>
        public bool IsModified
        {
            get { return this.modified; }
            // Raises OnModifiedChanged only when the value actually changes, so setting it to its
            // current value twice fires once.
            protected set
            {
                if (modified != value)
                {
                    this.modified = value;
                    this.OnModifiedChanged();
                }
            }
        }
        private bool scriptHasSaved = false;
        private bool modified = false;

        public override Obnevio.Project.Settings Settings
        {
            get { return BatchProcessor.BPManager.Instance.Settings["Scripting"]; }
        }

        public override bool AllowTesting { get { return false; } }

        protected internal virtual bool ScriptHasSaved { get { return scriptHasSaved; } set { scriptHasSaved = value; } }

        public void MarkModified()
        {
            IsModified = true;
        }

        protected virtual void OnModifiedChanged() { }

        protected override ScriptInitializer CreateInitializer()
        {
            return new QFScriptInitializer();
        }

        /// <summary>
        /// The first call builds and caches the list, and later calls return a copy of that cache.
        /// Files added to the scanned folders after the first call are not picked up.
        /// </summary>
        protected override AssemblyName[] OnResolveAvailableReferences()
        {
            Cursor.Current = Cursors.WaitCursor;

            if (assemblies == null)
            {
                assemblies = new List<AssemblyName>();

                // get default assemblies including references to base ones
                AssemblyName[] defaults = base.OnResolveAvailableReferences();
                if (defaults != null) assemblies.AddRange(defaults);

                // cache assemblies in dependent folders
                List<string> locations = new List<string>();

                List<string> dependentFolders = new List<string>();
                // Both trees are searched recursively. Only files named System.* or Microsoft.*
                // are kept, which filters out unrelated DLLs.
                dependentFolders.Add(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Reference Assemblies\Microsoft\Framework"); // .NET reference assemblies
                dependentFolders.Add(Environment.GetEnvironmentVariable("SystemRoot") + @"\Microsoft.NET\Framework"); // .NET runtime assemblies

                foreach (string folder in dependentFolders)
                {
                    if (Directory.Exists(folder))
                    {
                        // get all .NET FX dlls (System.*, Microsoft.* and etc.) under the folder
                        foreach (string file in Directory.GetFiles(folder, "*.dll", SearchOption.AllDirectories))
                        {
                            string name = Path.GetFileName(file);
                            if (name.StartsWith("System.") || name.StartsWith("Microsoft."))
                                locations.Add(file);
                        }
                    }
                }

                // to overcome the delay of first runtime-loading (about 20s in debug)
                // and the factothat assemblies in program folder cannot be resolved by simple file name
                // hard-codes most of the required interop dlls by looking at the fully qualified names
                List<string> interopDlls = new List<string>();
                interopDlls.Add("Interop.LFSO80Lib, Version=8.0.0.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00");
                interopDlls.Add("Interop.LFSO81Lib, Version=8.1.0.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00");
                interopDlls.Add("Interop.LFSO82Lib, Version=8.2.0.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00");
                interopDlls.Add("Interop.LFSO83Lib, Version=8.3.0.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00");
                interopDlls.Add("Interop.LFSO90Lib, Version=9.0.0.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00");

                // resolve interop dlls by location
                foreach (string name in interopDlls)
                {
                    try
                    {
                        AssemblyName aname = new AssemblyName(name);
                        Assembly assembly = Assembly.ReflectionOnlyLoad(aname.FullName);
                        // Each one is inserted at the front, so the interop assemblies are checked
                        // before the framework files. The last name in the list ends up first.
                        locations.Insert(0, assembly.Location); // interop dlls take precedence
                    }
                    catch (FileNotFoundException)
                    {
                        // ignore not installed interop dlls
                    }
                }

                // add all assemblies into the list
                foreach (string file in locations)
                {
                    try
                    {
                        AssemblyName name = AssemblyName.GetAssemblyName(file);
                        // check to skip duplicates: will greatly reduce the number of assemblies
                        bool exists = false;
                        // A quadratic scan: every candidate is compared against everything already
                        // kept, including the base defaults. Because of the ordering, the first
                        // match wins.
                        foreach (AssemblyName a in assemblies)
                        {
                            if (AssemblyName.ReferenceMatchesDefinition(name, a))
                                exists = true;
                        }

                        // add if no duplicates found
                        if (!exists) assemblies.Add(name);
                    }
                    catch (System.Exception)
                    {
                        // ignore assemblies that are not .NET assemblies
                    }
                }
            }

            // The wait cursor is reset only on the normal path. An exception escaping above leaves
            // it showing.
            Cursor.Current = Cursors.Default;
            return assemblies.ToArray();
        }

        #endregion
    }
}
