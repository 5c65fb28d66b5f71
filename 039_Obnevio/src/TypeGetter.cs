/*
 * Turns type names held as strings into Type objects and pulls the simple name, version and public
 * key token out of assembly full names. GetType first asks the runtime; if that fails, it splits
 * the name at its first comma and searches the assemblies already loaded in the current AppDomain.
 * FindType builds on GetType: if that fails, it loads an assembly from a path or name, and then
 * tries a partial-name load. It falls back to a caller-supplied default. Failures during lookup or
 * loading are swallowed, so callers see null or the default type rather than an exception.
 */
using System;
using System.IO;
using System.Reflection;
namespace Obnevio
{
    public static class TypeGetter
    {
        /// <summary>
        /// Returns null for a null or empty name, and when no match is found.
        /// </summary>
        public static Type GetType(string assemblyQualifiedTypeName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedTypeName))
                return null;
            Type t = null;
            try
            {
                // The runtime lookup comes first; any exception it throws is discarded and treated
                // as not found.
                t = Type.GetType(assemblyQualifiedTypeName);
            }
            catch { }
            if (t == null)
            {
                try
                {
                    int commaIndex = assemblyQualifiedTypeName.IndexOf(',');
                    if (commaIndex != -1)
                    {
                        string typeFullName = assemblyQualifiedTypeName.Substring(0, commaIndex);
                        string assemblyFullName = assemblyQualifiedTypeName.Replace(typeFullName + ",", string.Empty).Trim();
                        string assemblyName = TypeGetter.GetAssemblyName(assemblyFullName);
                        string version = TypeGetter.GetAssemblyVersion(assemblyFullName);
                        string publicKeyToken = TypeGetter.GetAssemblyPublicKeyToken(assemblyFullName);
                        // Only assemblies already loaded into the current AppDomain are searched
                        // here; nothing new is loaded.
                        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        if (!string.IsNullOrEmpty(publicKeyToken))
                        {
                            //Desktop apps can previously load assemblies with same name 
                            //and different public key token but same file path. 
                            //In .Net 5.0 two assemblies in the main context with the same name will cause an exception below, 
                            //so only try to load assemblies with same public key token. 
                            foreach (Assembly assembly in assemblies)
                            {
                                AssemblyName name = assembly.GetName();
                                // The token bytes are turned into lowercase hex without dashes,
                                // the same form GetAssemblyPublicKeyToken returns, so the two
                                // strings can be compared directly.
                                string assemblyPublicKeyToken = BitConverter.ToString(name.GetPublicKeyToken()).Replace("-", string.Empty).ToLower();
                                if (name.Name == assemblyName && name.Version.ToString() == version && assemblyPublicKeyToken == publicKeyToken)
                                {
                                    t = assembly.GetType(typeFullName);
                                    break;
                                }
                            }
                        }
                        // Runs when the token pass found nothing or no token was given; the name
                        // and version must both match exactly as strings.
                        if (t == null && !string.IsNullOrEmpty(version))
                        {
                            foreach (Assembly assembly in assemblies)
                            {
                                AssemblyName name = assembly.GetName();
                                if (name.Name == assemblyName && name.Version.ToString() == version)
                                {
                                    t = assembly.GetType(typeFullName);
                                    break;
                                }
                            }
                        }
                        // Last pass: the first loaded assembly with the same simple name wins,
                        // whatever its version or token.
                        if (t == null)
                        {
                            foreach (Assembly assembly in assemblies)
                            {
                                AssemblyName name = assembly.GetName();
                                if (name.Name == assemblyName)
                                {
                                    t = assembly.GetType(typeFullName);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
            return t;
        }

        public static string GetAssemblyName(Type type)
        {
            return GetAssemblyName(type.Assembly.FullName);
        }

        public static string GetAssemblyName(string fullName)
        {
            int commaIndex = fullName.IndexOf(',');
            if (commaIndex > 0)
            {
                return fullName.Substring(0, commaIndex);
            }
            return fullName;
        }

        public static string GetAssemblyVersion(Type type)
        {
            return GetAssemblyVersion(type.Assembly.FullName);
        }

        public static string GetAssemblyVersion(string fullName)
        {
            const string versionToken = "Version=";
            int index = fullName.IndexOf(versionToken);
            if (index > 0)
            {
                index += versionToken.Length;
                int commaIndex = fullName.IndexOf(',', index);
                if (commaIndex > index)
                {
                    return fullName.Substring(index, commaIndex - index);
                }
            }
            return string.Empty;
        }

        public static string GetAssemblyPublicKeyToken(Type type)
        {
            return GetAssemblyPublicKeyToken(type.Assembly.FullName);
        }

        /// <summary>
        /// Takes everything after "PublicKeyToken=" to the end of the string, lowercased, so the
        /// token is expected to be the last part of the name.
        /// </summary>
        public static string GetAssemblyPublicKeyToken(string fullName)
        {
            const string publicKeyTokenProperty = "PublicKeyToken=";
            int tokenStartIndex = fullName.IndexOf(publicKeyTokenProperty);
            if (tokenStartIndex > 0)
            {
                tokenStartIndex += publicKeyTokenProperty.Length;
                return fullName.Substring(tokenStartIndex).ToLower();
            }
            return string.Empty;
        }

        /// <summary>
        /// Drops the assembly part at the first comma and, when includeNamespace is false, also
        /// drops everything up to the last dot, e.g. "A.B.C, Lib" gives "A.B.C" or "C".
        /// </summary>
        public static string GetTypeName(string fullName, bool includeNamespace = true)
        {
            string name = fullName;
            //Remove the assembly name first
            int commaIndex = fullName.IndexOf(',');
            if (commaIndex >= 0)
            {
                name = fullName.Substring(0, commaIndex);
            }
            if (!includeNamespace)
            {
                commaIndex = name.LastIndexOf('.');
                if (commaIndex >= 0)
                {
                    name = name.Substring(commaIndex + 1);
                }
            }
            return name;
        }

        public static Type FindType(
            string typeFullName)
        {
            return FindType(typeFullName, null, null);
        }

        public static Type FindType(
            string typeFullName,
            string assemblyPath)
        {
            return FindType(typeFullName, assemblyPath, null);
        }

        /// <summary>
        /// Tries, in order: GetType on the full string, then the type within an assembly loaded
        /// from assemblyPath, then the type within an assembly loaded by the partial name after the
        /// first comma. It returns defaultType for an empty name or when all of these fail.
        /// </summary>
        public static Type FindType(
            string typeFullName,
            string assemblyPath,
            Type defaultType)
        {
            if (string.IsNullOrEmpty(typeFullName))
                return defaultType;
            Type t = GetType(typeFullName);
            if (t != null)
                return t;
            Assembly a = null;
            // A null path skips loading altogether; an empty path enters the try block but loads
            // nothing.
            if (assemblyPath != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(assemblyPath))
                    {
                        //Check if assemblyPath is relative path
                        string loadPath = assemblyPath;
                        if (!Path.IsPathRooted(loadPath))
                        {
                            // A relative path is resolved against the folder of the entry
                            // assembly, not the current working directory.
                            loadPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), loadPath);
                        }

                        if (File.Exists(loadPath))
                        {
                            a = Assembly.LoadFile(loadPath);
                            //Set private bin path if need
                            string dir = Path.GetDirectoryName(loadPath);
                            dir = Path.GetFileName(dir);
                            if (AppDomain.CurrentDomain.SetupInformation.PrivateBinPath != null)
                            {
                                AppDomain.CurrentDomain.SetupInformation.PrivateBinPath = string.Join(";", AppDomain.CurrentDomain.SetupInformation.PrivateBinPath.Split(new char[] { ';' }));
                            }
                            else
                            {
                                AppDomain.CurrentDomain.SetupInformation.PrivateBinPath = dir;
                            }
                        }
                        else
                        {
                            // When no file exists at the resolved path, the original assemblyPath
                            // string is passed to Assembly.Load as an assembly name.
                            a = Assembly.Load(assemblyPath);
                        }
                    }
                }
                catch (Exception) { }
            }
            if (a != null)
            {
                // This lookup does not throw and ignores case, and it passes the whole
                // typeFullName string, including any assembly part after a comma.
                t = a.GetType(typeFullName, false, true);
            }
            if (t != null)
                return t;
            // For "Type, Lib" the split gives names[0] as the type and names[1] as the assembly
            // name for the partial load.
            string[] names = typeFullName.Split(new char[] { ',' });
            if (names.Length > 1)
            {
                if (a == null)
                {
                    //This method will be obsolete in the future NET versions
                    a = Assembly.LoadWithPartialName(names[1]);
                }
                if (a != null)
                {
                    t = a.GetType(names[0], false, true);
                    if (t != null)
                    {
                        return t;
                    }
                }
            }
            return defaultType;
        }

        /// <summary>
        /// Two nulls, or the same instance, count as the same; only one null counts as different.
        /// With matchDefinition set, a reference-to-definition match is accepted; otherwise the
        /// full names must be equal as strings.
        /// </summary>
        public static bool IsSameAssembly(
            AssemblyName assembly,
            AssemblyName other,
            bool matchDefinition = false)
        {
            if (assembly == other)
            {
                return true;
            }
            if (assembly == null || other == null)
            {
                return false;
            }
            if (matchDefinition && AssemblyName.ReferenceMatchesDefinition(assembly, other))
            {
                return true;
            }
            return assembly.FullName == other.FullName;
        }
    }
}
