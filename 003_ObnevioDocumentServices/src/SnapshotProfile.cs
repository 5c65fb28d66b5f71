using Obnevio.RepositoryAccess;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Represents a Snapshot 8 profile.
    /// </summary>
    [Serializable()]
    public class SnapshotProfile
    {
        /// <summary>
        /// Gets the name of the Snapshot 8 profile.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the output directory where captured documents are stored when using the profile.
        /// </summary>
        public string OutputDirectory { get; set; }

        /// <summary>
        /// Gets the repository where captured documents are stored when using the profile.
        /// </summary>
        public RepositoryRegistration Repository { get; set; }

        /// <summary>
        /// Gets the repository folder path where captured documents are stored when using the profile.
        /// </summary>
        public string ObnevioFolderPath { get; set; }

        /// <summary>
        /// Gets the default name for documents captured when using the profile.
        /// </summary>
        public string DefaultDocumentName { get; set; }

        /// <summary>
        /// Gets the log in user name that is used to authenticate the repository connection.
        /// </summary>
        /// <remarks>
        /// If this is empty, the driver cannot connect to the repository.
        /// </remarks>
        public string LoginUserName { get; set; }

        /// <summary>
        /// Not assigned by GetProfiles, so it is left at its default value for profiles read here.
        /// </summary>
        public SnapshotProfileLocation ProfileRegistry { get; set; }

        /// <summary>
        /// Private so instances only come from GetProfiles.
        /// </summary>
        private SnapshotProfile()
        {
        }

        /// <summary>
        /// Profiles are read from the same subkey path under either hive; only the hive changes
        /// with mode.
        /// </summary>
        internal static IEnumerable<SnapshotProfile> GetProfiles(SnapshotProfileLocation mode)
        {
            RegistryKey rk = (mode == SnapshotProfileLocation.CurrentUser) ? Registry.CurrentUser : Registry.LocalMachine;
            RegistryKey rkchild = null;
            List<SnapshotProfile> list = new List<SnapshotProfile>(8);
            try
            {
                rkchild = rk.OpenSubKey(@"Software\Obnevio\Snapshot8\Profile\CurrentUser");
                // A missing key yields an empty list rather than an error.
                if (rkchild == null)
                    return list;
                string[] rBaseNames = rkchild.GetSubKeyNames();
                foreach (string rBaseName in rBaseNames)
                {
                    // FieldValues is a sibling subkey, not a profile, so it is skipped
                    // case-insensitively.
                    if (string.Compare(rBaseName, "FieldValues", true) != 0)
                    {
                        RegistryKey rkchild2 = rk.OpenSubKey(@"Software\Obnevio\Snapshot8\Profile\CurrentUser" + '\\' + rBaseName);
                        if (rkchild2 != null)
                        {
                            string outputdir = (rkchild2.GetValue("WindowsFolder", "") as string);
                            string repoServer = (rkchild2.GetValue("Server", "") as string);
                            string repoName = (rkchild2.GetValue("Database", "") as string);
                            // Only the value 4 turns TLS off; a missing value reads as 0 and so
                            // enables TLS.
                            bool repoUseTLS = (Convert.ToInt32(rkchild2.GetValue("UseSSL", 0)) != 4);
                            // A profile is listed only if it has an output directory or both
                            // server and database; others are skipped silently.
                            if (!string.IsNullOrEmpty(outputdir) || (!string.IsNullOrEmpty(repoServer) && !string.IsNullOrEmpty(repoName)))
                            {
                                SnapshotProfile profile = new SnapshotProfile();
                                profile.Name = rBaseName;
                                if (!string.IsNullOrEmpty(outputdir))
                                {
                                    profile.OutputDirectory = outputdir;
                                }
                                // Document name, folder and user name are only read for repository
                                // profiles, so they stay null on directory-only profiles.
                                if (!string.IsNullOrEmpty(repoServer) && !string.IsNullOrEmpty(repoName))
                                {
                                    profile.Repository = new RepositoryRegistration(repoServer, repoName);
                                    profile.Repository.UseTls = repoUseTLS;
                                    profile.DefaultDocumentName = (rkchild2.GetValue("DocName", "") as string);
                                    profile.ObnevioFolderPath = (rkchild2.GetValue("LfFolder", "") as string);
                                    profile.LoginUserName = (rkchild2.GetValue("Username", "") as string);
                                }

                                list.Add(profile);
                            }
                            rkchild2.Close();
                        }
                    }
                }
            }
            finally
            {
                if (rkchild != null)
                    rkchild.Close();
            }
            return list;
        }
    }
}
