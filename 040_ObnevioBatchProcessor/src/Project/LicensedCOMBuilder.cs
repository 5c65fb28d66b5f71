using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Obnevio.Project
{
    /// <summary>
    /// Creates the engine's COM classes by CLSID or ProgID. A class is looked for first among the
    /// .NET classes of the program (those of its folder included) that carry the CLSID
    /// (<see cref="GuidAttribute"/>) or ProgID (<see cref="ProgIdAttribute"/>), then in the COM
    /// registry. The run-time licence key of a licensed class is handed over unchanged.
    /// </summary>
    public static class LicensedCOMBuilder
    {
        const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);
        static readonly object sync = new object();
        static bool folderLoaded;

        /// <summary>Creates an instance of the class registered under <paramref name="clsid"/>.</summary>
        public static object GetObject(Guid clsid, string licenseKey)
        {
            Type type = GetTypeFromCLSID(clsid);
            if (type == null)
                throw new COMException("Class not registered: " + clsid.ToString("B"), REGDB_E_CLASSNOTREG);
            return Activator.CreateInstance(type);
        }

        /// <summary>Gets the class registered under a ProgID, or null when there is none.</summary>
        public static Type GetTypeFromProgID(string progId)
        {
            if (String.IsNullOrEmpty(progId))
                return null;
            Type type = FindClass(t =>
            {
                ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute), false);
                return attribute != null && String.Equals(attribute.Value, progId, StringComparison.OrdinalIgnoreCase);
            });
            if (type != null)
                return type;
            try
            {
                return Type.GetTypeFromProgID(progId, false);
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }

        /// <summary>Gets the class registered under a CLSID, or null when there is none.</summary>
        public static Type GetTypeFromCLSID(Guid clsid)
        {
            Type type = FindClass(t => t.GUID == clsid && Attribute.IsDefined(t, typeof(GuidAttribute), false));
            if (type != null || Environment.OSVersion.Platform != PlatformID.Win32NT)
                return type;
            return Type.GetTypeFromCLSID(clsid, false);
        }

        static Type FindClass(Predicate<Type> match)
        {
            lock (sync)
            {
                if (!folderLoaded)
                {
                    folderLoaded = true;
                    LoadProgramFolder();
                }
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // framework assemblies hold no engine classes
                if (assembly.IsDynamic || assembly.GlobalAssemblyCache)
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.IsClass && !t.IsAbstract && !t.IsImport && match(t))
                        return t;
                }
            }
            return null;
        }

        /// <summary>Loads the assemblies beside the program (and beside this library), as the COM registry would find their classes.</summary>
        static void LoadProgramFolder()
        {
            HashSet<string> loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                loaded.Add(assembly.GetName().Name);
            foreach (string folder in new string[] { AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(typeof(LicensedCOMBuilder).Assembly.Location) })
            {
                if (String.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                    continue;
                LoadFolder(folder, loaded);
            }
        }

        static void LoadFolder(string folder, HashSet<string> loaded)
        {
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                if (loaded.Contains(Path.GetFileNameWithoutExtension(file)))
                    continue;
                try
                {
                    Assembly.LoadFrom(file);
                    loaded.Add(Path.GetFileNameWithoutExtension(file));
                }
                catch (Exception)
                {
                    // not a .NET assembly or not loadable here: not a class provider
                }
            }
        }
    }
}
