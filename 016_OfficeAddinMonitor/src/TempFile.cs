/*
 * Stores one tracked temporary file in the current user's registry as a subkey named by a GUID.
 * The subkey holds the file's path, a folder flag, a status and a save-time stamp. Save creates or
 * overwrites the subkey, Delete removes it, and LoadAllTempFile rebuilds an object from each
 * subkey's values. LoadClientMonitoredFiles only reads the file paths from a separate
 * monitored-files key.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace OfficeAddinMonitor
{
    public class TempFile
    {
        /// <summary>
        /// Ends with a backslash so that appending Uuid gives the path of the per-file subkey.
        /// </summary>
        private static readonly string REG_OP_TEMP_FILE = @"Software\Obnevio\LFOfficePlugin\TempFiles\";
        private static readonly string REG_CLIENT_MONITOR = @"Software\Obnevio\Client8\Profile\Files Monitored";

        public string Uuid { get; private set; } = String.Empty;
        public string Path { get; set; } = String.Empty;

        /// <summary>
        /// Used only by LoadAllTempFile, which sets Uuid from the existing subkey name rather than
        /// generating a new one.
        /// </summary>
        private TempFile()
        {
        }

        public TempFile(string path)
            : this(path, false)
        {
        }

        public TempFile(string path, bool includingParent)
        {
            // Each instance gets a fresh GUID, so adding the same path twice creates two separate
            // registry entries.
            Uuid = Guid.NewGuid().ToString();
            Path = path;
            IncludingFolder = includingParent;
        }

        public bool IncludingFolder { get; set; }
        public DateTime TimeStamp { get; set; }
        public TempFileStatus Status { get; set; }

        public void Delete()
        {
            try
            {
                // DeleteSubKey throws when the subkey is missing, and the empty catch turns that
                // into a no-op.
                Registry.CurrentUser.DeleteSubKey(REG_OP_TEMP_FILE + Uuid);
            }
            catch { }
        }

        public static List<string> LoadClientMonitoredFiles()
        {
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey(REG_CLIENT_MONITOR))
            {
                if (root == null)
                    return new List<string>();
                List<string> output = new List<string>();
                foreach (string s in root.GetSubKeyNames())
                {
                    using (RegistryKey subKey = root.OpenSubKey(s))
                    {
                        // A missing or non-string value adds null to the list.
                        string path = subKey.GetValue(@"File Path") as string;
                        output.Add(path);
                    }
                }
                return output;
            }
        }

        public static List<TempFile> LoadAllTempFile()
        {
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey(REG_OP_TEMP_FILE))
            {
                if (root == null)
                    return new List<TempFile>();
                List<TempFile> output = new List<TempFile>();
                foreach (string s in root.GetSubKeyNames())
                {
                    using (RegistryKey subKey = root.OpenSubKey(s))
                    {
                        TempFile tempFile = new TempFile() { Uuid = s };
                        tempFile.Path = subKey.GetValue(@"Path") as string;
                        // Convert.ToInt32 turns a missing value into 0, so IncludingFolder
                        // defaults to false and Status to InUse. Only a stored 1 counts as true; a
                        // stored 2 gives false.
                        tempFile.IncludingFolder = Convert.ToInt32(subKey.GetValue(@"IncludingFolder")) == 1;
                        tempFile.Status = (TempFileStatus)Convert.ToInt32(subKey.GetValue(@"Status"));
                        // Save writes the file time as a decimal string, which Convert.ToInt64
                        // parses. A missing value gives the file-time epoch.
                        tempFile.TimeStamp = DateTime.FromFileTimeUtc(Convert.ToInt64(subKey.GetValue(@"TimeStamp")));
                        output.Add(tempFile);
                    }
                }
                return output;
            }
        }

        /// <summary>
        /// Any registry failure is swallowed, which leaves whatever values were stored before.
        /// </summary>
        public void Save()
        {
            try
            {
                using (RegistryKey subKey = Registry.CurrentUser.CreateSubKey(REG_OP_TEMP_FILE + Uuid))
                {
                    subKey.SetValue(@"Path", Path);
                    subKey.SetValue(@"IncludingFolder", IncludingFolder ? 1 : 0, RegistryValueKind.DWord);
                    // Stamps the UTC time of this save rather than the TimeStamp property, so each
                    // save refreshes the stamp.
                    subKey.SetValue(@"TimeStamp", DateTime.UtcNow.ToFileTimeUtc().ToString(CultureInfo.InvariantCulture));
                    subKey.SetValue(@"Status", (int)Status, RegistryValueKind.DWord);
                }
            }
            catch
            {
            }
        }
    }
}
