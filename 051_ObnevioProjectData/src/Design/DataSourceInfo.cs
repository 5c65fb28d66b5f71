/*
 * Builds an in-memory list of engine names from the subkeys of a registry key. Each engine takes
 * its name from the last backslash-separated segment of its key's full path, and the list answers
 * case-insensitive membership checks. DriverErrorCodeAttribute carries a per-driver integer that
 * DataSourceDesigner reads when a driver is not installed.
 */
using Obnevio.Collections;
using Obnevio.Project.Collections;
using Microsoft.Win32;
using System;

namespace Obnevio.Project.Data.Design
{
    public class DataSourceInfoEngine
    {
        internal DataSourceInfoEngine(RegistryKey key)
        {
            // A full name such as HKEY_CURRENT_USER\A\Engines\Jet yields Jet.
            string[] subkeys = key.Name.Split('\\');
            this.Name = subkeys[subkeys.Length - 1];
        }

        public string Name { get; set; }
    }

    public class DataSourceInfoEngines : ListBase<DataSourceInfoEngine> 
    {
        internal DataSourceInfoEngines(RegistryKey key)
        {
            // A null key gives an empty list, so callers may pass the result of a failed
            // OpenSubKey directly.
            if (key != null)
            {
                string[] subKeys = key.GetSubKeyNames();
                foreach (string subKey in subKeys)
                {
                    RegistryKey subKeyKey = key.OpenSubKey(subKey);
                    if (subKeyKey != null)
                    {
                        DataSourceInfoEngine entry = new DataSourceInfoEngine(subKeyKey);
                        // The engine keeps only the name string, so the subkey can be closed
                        // before the entry is added.
                        subKeyKey.Close();
                        Add(entry);
                    }
                }

            }
        }

        internal bool Contains(string engineName)
        {
            foreach (DataSourceInfoEngine engine in this)
            {
                // The true argument ignores case, so "JET" matches "Jet".
                if (string.Compare(engine.Name, engineName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class DriverErrorCodeAttribute : Attribute
    {
        private int errorCode;

        public DriverErrorCodeAttribute(int errorCode)
        {
            this.errorCode = errorCode;
        }

        public int ErrorCode
        {
            get
            {
                return errorCode;
            }
        }
    }

}
