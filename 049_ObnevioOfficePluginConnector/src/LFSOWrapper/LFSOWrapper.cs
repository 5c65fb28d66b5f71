/*
 * Stores auto-archive e-mail profiles under the current user's registry and defines simple
 * localized-name data types. ArchiveEmailProfile holds one profile's settings.
 * ArchiveEmailProfileContainer fills a list of profiles from the registry when it is constructed
 * or on Reload, and hands that same list out through GetProfiles. Save then rewrites the registry
 * from that list. Booleans are stored as "Yes"/"No" strings and the limit as an invariant-culture
 * number, which is the form Reload reads back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    public class ArchiveEmailProfile
    {
        /// <summary>
        /// Arguments are assigned positionally, so the registry reader and any other caller must
        /// keep this order. Only Name, ProcessedFolder, ErrorFolder and RepositoryPath can change
        /// after construction; the rest have private setters.
        /// </summary>
        public ArchiveEmailProfile(string name, string monitorPath, bool recursive, string repositoryPath, string repository, string processedFolder, string errorFolder, string userName, string password, bool encryptedPwd, int limit, bool importAttachmentOnly)
        {
            Name = name;
            MonitorPath = monitorPath;
            Recursive = recursive;
            RepositoryPath = repositoryPath;
            Repository = repository;
            ProcessedFolder = processedFolder;
            ErrorFolder = errorFolder;
            UserName = userName;
            Password = password;
            EncryptedPassword = encryptedPwd;
            Limit = limit;
            ImportOnlyAttachment = importAttachmentOnly;
        }

        public string Name { get; set; }

        public string ProcessedFolder { get; set; }

        public string ErrorFolder { get; set; }

        public string RepositoryPath { get; set; }

        public int Limit { get; private set; }

        public bool Recursive { get; private set; }

        public string Repository { get; private set; }

        public string MonitorPath { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public bool ImportOnlyAttachment { get; private set; }

        public bool EncryptedPassword { get; private set; }
    }

    /// <summary>
    /// Profiles live under HKCU Software\Obnevio\LFOfficePlugin\Profile\AutoArchive, one subkey
    /// per profile. The constructor loads them at once.
    /// </summary>
    public class ArchiveEmailProfileContainer
    {
        /// <summary>
        /// This is the same list instance that GetProfiles returns and that Save writes out, so
        /// edits made through GetProfiles become persistent on the next Save.
        /// </summary>
        List<ArchiveEmailProfile> _profiles = new List<ArchiveEmailProfile>();

        internal ArchiveEmailProfileContainer()
        {
            Reload();
        }

        /// <summary>
        /// Returns the live list, not a copy; a later Reload empties and refills this same
        /// instance.
        /// </summary>
        public List<ArchiveEmailProfile> GetProfiles()
        {
            return _profiles;
        }

        public void Reload()
        {
            // Clearing first keeps repeated Reload calls from piling up duplicates. If the base
            // key does not exist, the list stays empty.
            _profiles.Clear();
            using (RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Obnevio\\LFOfficePlugin\\Profile\\AutoArchive"))
            {
                if (baseKey == null)
                {
                    return;
                }
                string[] subKeys = baseKey.GetSubKeyNames();
                foreach (string key in subKeys)
                {
                    string monitorPath = "";
                    bool recursive = false;
                    string repositoryPath = "";
                    string repository = "";
                    string processedFolder = "";
                    string errorFolder = "";
                    string userName = "";
                    string password = "";
                    int limit = 0;
                    bool encryptedPwd = true;
                    bool importOnlyAttachment = false;
                    // Each subkey is one profile, and the subkey name becomes the profile's Name.
                    using (RegistryKey profileKey = baseKey.OpenSubKey(key))
                    {
                        monitorPath = (string)profileKey.GetValue("MonitorPath", "");
                        // Going through Convert.ToString lets a numeric registry value such as
                        // DWORD 1 count as true, because it becomes "1". The neighbouring values
                        // are cast straight to string instead.
                        recursive = ConvertToBool(Convert.ToString(profileKey.GetValue("Recursive", "No")));
                        repositoryPath = (string)profileKey.GetValue("FolderPath", "");
                        repository = (string)profileKey.GetValue("Repository", "");
                        processedFolder = (string)profileKey.GetValue("ProcessedFolder", "");
                        errorFolder = (string)profileKey.GetValue("ErrorFolder", "");
                        userName = (string)profileKey.GetValue("UserName", "");
                        password = (string)profileKey.GetValue("Password", "");
                        // Unlike the other flags, EncryptedPassword defaults to "Yes" when the
                        // value is absent.
                        encryptedPwd = ConvertToBool((string)profileKey.GetValue("EncryptedPassword", "Yes"));
                        // A missing Size value makes GetValue return null, and
                        // Convert.ToInt32(null) yields 0. A non-numeric string here throws
                        // instead.
                        limit = Convert.ToInt32(profileKey.GetValue("Size"));
                        importOnlyAttachment = ConvertToBool((string)profileKey.GetValue("AttachmentOnly", "No"));

                        // Profiles without a monitor path, folder path or repository are skipped
                        // silently. They remain in the registry until the next Save, which
                        // rewrites it from the list.
                        if (String.IsNullOrEmpty(monitorPath))
                        {
                            continue;
                        }
                        if (String.IsNullOrEmpty(repositoryPath))
                        {
                            continue;
                        }
                        if (String.IsNullOrEmpty(repository))
                        {
                            continue;
                        }

                        _profiles.Add(new ArchiveEmailProfile(key, monitorPath, recursive, repositoryPath, repository, processedFolder, errorFolder, userName, password, encryptedPwd, limit, importOnlyAttachment));
                    }
                }
            }
        }

        /// <summary>
        /// Wipes the stored profiles and writes back exactly the contents of _profiles, so any
        /// profile that was dropped from the list, or was skipped by Reload, disappears from the
        /// registry.
        /// </summary>
        public void Save()
        {
            using (RegistryKey baseKey = Registry.CurrentUser.CreateSubKey("Software\\Obnevio\\LFOfficePlugin\\Profile\\AutoArchive"))
            {
                //Clean up currently stored profiles, if any, so we start with a clean slate.
                string[] subKeys = baseKey.GetSubKeyNames();
                foreach (string key in subKeys)
                {
                    // Each child is removed before the base key because DeleteSubKey throws on a
                    // key that still has subkeys. The false argument keeps an already-missing key
                    // from throwing.
                    Registry.CurrentUser.DeleteSubKey("Software\\Obnevio\\LFOfficePlugin\\Profile\\AutoArchive\\" + key, false);
                }
            }

            Registry.CurrentUser.DeleteSubKey("Software\\Obnevio\\LFOfficePlugin\\Profile\\AutoArchive", false);
            using (RegistryKey baseKey = Registry.CurrentUser.CreateSubKey("Software\\Obnevio\\LFOfficePlugin\\Profile\\AutoArchive"))
            {
                foreach (ArchiveEmailProfile profile in _profiles)
                {
                    // CreateSubKey opens an existing key, so two profiles with the same Name write
                    // into one subkey, and the later profile's values win.
                    using (RegistryKey profileKey = baseKey.CreateSubKey(profile.Name))
                    {
                        profileKey.SetValue("MonitorPath", profile.MonitorPath);
                        profileKey.SetValue("Recursive", profile.Recursive ? "Yes" : "No");
                        profileKey.SetValue("FolderPath", profile.RepositoryPath);
                        profileKey.SetValue("Repository", profile.Repository);
                        profileKey.SetValue("ProcessedFolder", profile.ProcessedFolder);
                        profileKey.SetValue("ErrorFolder", profile.ErrorFolder);
                        profileKey.SetValue("UserName", profile.UserName);
                        profileKey.SetValue("Password", profile.Password);
                        profileKey.SetValue("EncryptedPassword", profile.EncryptedPassword ? "Yes" : "No");
                        // Written as an invariant-culture string so Reload's Convert.ToInt32 reads
                        // it back, e.g. 500 is stored as "500".
                        profileKey.SetValue("Size", profile.Limit.ToString(CultureInfo.InvariantCulture));
                        profileKey.SetValue("AttachmentOnly", profile.ImportOnlyAttachment ? "Yes" : "No");
                    }
                }
            }
        }

        /// <summary>
        /// Case-insensitive match on "Yes" or "1". Anything else, including "No", "true" or null,
        /// gives false.
        /// </summary>
        static bool ConvertToBool(string v)
        {
            return String.Compare(v, "Yes", true) == 0 || String.Compare(v, "1", true) == 0;
        }
    }

    public class CommonMetadataLocalizedName
    {
        public string PrimaryName { get; set; }
        public CommonLocalizedValueMapping[] LocalizedMapping { get; set; }
    }

    public class CommonLocalizedValueMapping
    {
        public string Language { get; set; }
        public string Value { get; set; }
    }
}
