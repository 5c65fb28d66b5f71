/*
 * Reads ODBC configuration from the Windows registry and starts the system ODBC administrator
 * tool. DSN lookups use HKEY_CURRENT_USER for user DSNs and HKEY_LOCAL_MACHINE otherwise, then
 * walk a backslash-separated path one subkey at a time through OpenComplexSubKey, which closes
 * each intermediate key but not the root it was given. Installed drivers come from the
 * ODBCINST.INI driver list, with details read from each driver's own subkey.
 */
using Obnevio.Project.Collections;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;


namespace Obnevio.Project.Data.Design
{
    public static class OdbcManager
    {
        public class DsnDesignInfo
        {
            public bool HasFileExtensions { get; set; }
            public List<string> Extensions { get; set; }
        }

        /// <summary>
        /// Shared zero-length array returned when no registry root is given.
        /// </summary>
        private static readonly string[] emptyList = new string[0];

        private const string OdbcLocInRegistry = "SOFTWARE\\ODBC\\";
        private const string OdbcIniLocInRegistry = "SOFTWARE\\ODBC\\ODBC.INI\\";
        private const string DsnLocInRegistry = "SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources\\";
        private const string OdbcInstIniLocInRegistry = "SOFTWARE\\ODBC\\ODBCINST.INI\\";
        private const string OdbcdDriversLocInRegistry = "SOFTWARE\\ODBC\\ODBCINST.INI\\ODBC Drivers\\";



        public static bool ManageDataSourcesAvailable
        {
            get
            {
                // Only checks that odbcad32.exe exists in the system folder; here a backslash is
                // always inserted, whereas LaunchDataSourcesManager adds one only when missing.
                return File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\odbcad32.exe");
            }
        }

        public static string[] GetDSNList(DSNType type)
        {
            // Any value other than DSNType.User maps to HKEY_LOCAL_MACHINE.
            if (type == DSNType.User)
            {
                return GetDSNList(Registry.CurrentUser);
            }
            else
            {
                return GetDSNList(Registry.LocalMachine);
            }
        }

        public static DsnSourceInfo GetSourceInfo(DSNType type, string sourceName)
        {
            if (type == DSNType.User)
            {
                return GetSourceInfo(Registry.CurrentUser, sourceName);
            }
            else
            {
                return GetSourceInfo(Registry.LocalMachine, sourceName);
            }
        }

        public static Process LaunchDataSourcesManager(IWin32Window parent)
        {
            string fileName = Environment.GetFolderPath(Environment.SpecialFolder.System);
            if (!fileName.EndsWith("\\"))
            {
                fileName += "\\";
            }
            fileName += "odbcad32.exe";

            // Returns null when the tool is absent, so callers must check before using the
            // Process.
            if (File.Exists(fileName))
            {
                return Process.Start(new ProcessStartInfo(fileName));
            }
            return null;
        }

        public static List<OdbcDriverInfo> GetInstalledOdbcDrivers()
        {
            List<OdbcDriverInfo> infoList = new List<OdbcDriverInfo>();

            try
            {
                RegistryKey installedDriversKey = Registry.LocalMachine.OpenSubKey("Software\\ODBC\\ODBCINST.INI\\ODBC Drivers", false);
                if (installedDriversKey != null)
                {
                    // Each value name under ODBC Drivers is a driver name and its data a status
                    // string; only drivers marked Installed, in any case, are kept.
                    foreach (string driverName in installedDriversKey.GetValueNames())
                    {
                        string isInstalled = installedDriversKey.GetValue(driverName, null) as string;
                        if (isInstalled != null && string.Equals("Installed", isInstalled, StringComparison.InvariantCultureIgnoreCase))
                        {
                            OdbcDriverInfo driverInfo = new OdbcDriverInfo();
                            driverInfo.Name = driverName;
                            RegistryKey driverKey = Registry.LocalMachine.OpenSubKey("Software\\ODBC\\ODBCINST.INI\\" + driverName, false);
                            // A driver listed as installed but lacking its own subkey is skipped.
                            if (driverKey != null)
                            {
                                driverInfo.ConnectFunctions = driverKey.GetValue("ConnectFunctions", null) as string;
                                driverInfo.DriverFile = driverKey.GetValue("Driver", null) as string;
                                driverInfo.DriverVersion = driverKey.GetValue("DriverODBCVer", null) as string;
                                // FileUsage defaults to "0" when absent; any other value,
                                // including a non-string value that the cast turns into null,
                                // makes the driver's FileExtns list be recorded.
                                if (!string.Equals(driverKey.GetValue("FileUsage", "0") as string, "0", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    driverInfo.FileExtensions = driverKey.GetValue("FileExtns", null) as string;
                                }
                                infoList.Add(driverInfo);

                                driverKey.Close();
                            }
                        }

                    }
                    installedDriversKey.Close();
                }
            }
            catch (Exception ex)
            {
                // A registry failure stops the scan, but the drivers gathered so far are still
                // returned.
                BaseProject.ShowErrorMessage(ex, true);
            }

            return infoList;
        }

        private static DsnSourceInfo GetSourceInfo(RegistryKey baseKey, string sourceName)
        {
            if (baseKey == null)
            {
                return null;
            }

            RegistryKey odbcKey = OpenComplexSubKey(baseKey, OdbcIniLocInRegistry, false);
            if (odbcKey != null && sourceName != null)
            {
                // Each DSN's settings live in a subkey of ODBC.INI named after the DSN.
                RegistryKey sourceKey = odbcKey.OpenSubKey(sourceName);
                // The parent can be closed once the child is open, since each RegistryKey holds
                // its own handle.
                odbcKey.Close();

                if (sourceKey != null)
                {
                    DsnSourceInfo info = new DsnSourceInfo(sourceKey);
                    sourceKey.Close();

                    return info;
                }
            }

            return null;
        }

        private static string[] GetDSNList(RegistryKey baseKey)
        {
            string[] result = null;

            if (baseKey == null)
            {
                // No root gives an empty array, but a missing ODBC Data Sources key below returns
                // null, so callers must handle both.
                return emptyList;
            }

            RegistryKey dataSourcesKey = OpenComplexSubKey(baseKey, DsnLocInRegistry, false);
            if (dataSourcesKey != null)
            {
                // The DSN names are the value names under ODBC Data Sources, not subkeys.
                result = dataSourcesKey.GetValueNames();
                dataSourcesKey.Close();
            }

            return result;
        }

        /// <summary>
        /// Trace for "SOFTWARE\ODBC\ODBC.INI\": segments SOFTWARE, ODBC and ODBC.INI are opened in
        /// turn, and the empty text after the trailing backslash is skipped.
        /// </summary>
        private static RegistryKey OpenComplexSubKey(RegistryKey baseKey, string complexKeyStr, bool writable)
        {
            int pos = 0;
            int start = 0;
            string subKeyStr = complexKeyStr;

            RegistryKey currKey = baseKey;

            if (baseKey == null)
            {
                return null;
            }
            else if (complexKeyStr == null)
            {
                // A null path returns the root itself, which the caller already owns.
                return currKey;
            }

            do
            {
                start = complexKeyStr.IndexOf("\\", pos);
                if (start != -1)
                {
                    subKeyStr = complexKeyStr.Substring(pos, start - pos);
                    pos = start + 1;
                }
                else
                {
                    subKeyStr = complexKeyStr.Substring(pos);
                }

                if (!string.IsNullOrEmpty(subKeyStr))
                {
                    RegistryKey oldKey = currKey;
                    currKey = currKey.OpenSubKey(subKeyStr, writable);
                    // The root belongs to the caller and is never closed; each intermediate key is
                    // closed once its child is opened.
                    if (!ReferenceEquals(baseKey, oldKey) && oldKey != null)
                    {
                        oldKey.Close();
                    }
                }
            }
            while (start != -1 && currKey != null);

            // Null when any segment is missing, because the loop stops as soon as currKey becomes
            // null.
            return currKey;
        }
    }
}
