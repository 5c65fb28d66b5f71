/*
 * Resolves the file and folder paths a cluster install uses, all as static properties. Config-file
 * paths are built from ConfigDirectory, which has no default and must be assigned before any of
 * them is read, since Path.Combine throws ArgumentNullException on a null part. License, module
 * and data paths return an assigned override when one is set and otherwise a default. The install
 * root is the parent of the executing assembly's folder, while the job archive folder sits under
 * the common application data folder. Both of these roots are computed on first read and cached in
 * static fields without locking; concurrent first reads compute and store the same value.
 */
using System;
using System.IO;
using System.Reflection;

namespace Obnevio.DistributedProcessing.InternalCommon
{
    public static class DccPaths
    {
        /// <summary>
        /// Cache for DistributedComputingDirectory; empty means not yet computed, and once filled
        /// it is kept for the life of the process.
        /// </summary>
        private static string dccDirectoryField = string.Empty;
        
        /// <summary>
        /// Backs ConfigDirectory; null until a caller assigns it.
        /// </summary>
        private static String configDirectory;
        private static String licensePath;
        /// <summary>
        /// Backs ModuleDirectory; null selects the Modules folder under the install root.
        /// </summary>
        private static String taskDirectory;
        private static String dataDirectory;
        private static String jobArchiveDirectory;

        public static string DSConfigFile
        {
            get
            {
                return Path.Combine(ConfigDirectory, "SystemConfig.xml");
            }
        }
        public static string LicensePath
        {
            get
            {
                // A null override, including one assigned back to null, falls back to LF.licx in
                // the install root.
                return licensePath ?? Path.Combine(DistributedComputingDirectory, "LF.licx");
            }

            set
            {
                licensePath = value;
            }
        }
        public static string SchedulerConfigFile
        {
            get
            {
                return Path.Combine(ConfigDirectory, "SchedulerConfig.xml");
            }
        }
        public static string ServiceConfigFile
        {
            get
            {
                return Path.Combine(ConfigDirectory, "ServiceConfig.xml");
            }
        }

        public static string NodeConfigFile
        {
            get
            {
                return Path.Combine(ConfigDirectory, "NodeConfig.xml");
            }
        }

        public static string CustomUserStoreFile
        {
            get
            {
                return Path.Combine(ConfigDirectory, "CustomUserStore.xml");
            }
        }

        public static string AuthorizationMappingConfigFile
        {
            get
            {
                return Path.Combine(ConfigDirectory, "AuthorizationMappingConfig.xml");
            }
        }

        public static string NodeSecurityConfigFile
        {
            get
            {
                return Path.Combine(ConfigDirectory, "NodeSecurityConfig.xml");
            }
        }

        public static string SchedulerRoleFile
        {
            get
            {
                return Path.Combine(DistributedComputingDirectory, "SchedulerRole.txt");
            }
        }

        public static string FallbackLogFile
        {
            get
            {
                return Path.Combine(DistributedComputingDirectory, "FallbackLog.txt");
            }
        }

        public static string JobArchiveDirectory
        {
            get
            {
                // Computed once and cached; unlike TempDirectory and JobStatusArchiveDirectory, it
                // does not follow the DataDirectory override.
                if (jobArchiveDirectory == null)
                {
                    jobArchiveDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio", "Distributed Computing Cluster", "Job Archive");
                }

                return jobArchiveDirectory;
            }
        }

        public static string JobArchiveFileShareDirectory
        {
            get
            {
                return Path.Combine(JobArchiveDirectory, "File Share");
            }
        }

        public static string ArchivedJobListFile
        {
            get
            {
                return Path.Combine(JobArchiveDirectory, "ArchivedJobList.txt");
            }
        }

        public static string ArchivedJobListTempFile
        {
            get
            {
                return Path.Combine(JobArchiveDirectory, "TempArchivedJobList.txt");
            }
        }

        public static String ModuleDirectory
        {
            get
            {
                return taskDirectory ?? Path.Combine(DistributedComputingDirectory, "Modules");
            }
            set
            {
                taskDirectory = value;
            }
        }

        public static string DataDirectory
        {
            get
            {
                // Assigning a path here moves TempDirectory and JobStatusArchiveDirectory with it;
                // assigning null restores the default under common application data.
                return dataDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio", "Distributed Computing Cluster");
            }
            set
            {
                dataDirectory = value;
            }
        }

        public static string TempDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "Temp");
            }
        }

        public static string JobStatusArchiveDirectory    
        {
            get
            {
                return Path.Combine(DataDirectory, "JobArchive");
            }
        }

        public static string ConfigDirectory
        {
            get
            {
                // No default: returns null until assigned, and every config-file property above
                // builds on it.
                return configDirectory;
            }
            set
            {
                configDirectory = value;
            }
        }

        public static String BinDirectory
        {
            get
            {
                // Recomputed on each read, unlike DistributedComputingDirectory, and gives the
                // assembly's own folder rather than its parent.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static String DistributedComputingDirectory
        {
            get
            {
                // Example: an assembly at C:\Apps\Dcc\Bin\x.dll gives C:\Apps\Dcc.
                // DirectoryInfo.Parent is null when the assembly folder is a drive root, so this
                // read needs that folder to have a parent.
                if (string.IsNullOrEmpty(dccDirectoryField))
                {
                    DirectoryInfo binDir = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                    dccDirectoryField = binDir.Parent.FullName;
                }
                return dccDirectoryField;
            }
        }       
    }
}
