/*
 * Supplies folder and executable paths for the module host through three IModuleHostPaths layouts
 * (a 64-bit install, a 32-bit install and a development build) and picks one for the running
 * process. All three are built once in the static constructor, so each reads NodeConfig.xml at
 * that point even if it is never selected. Install layouts put binaries beside the host process's
 * main executable, the install root one level up with Modules under it, and config under the
 * common application data folder. The development layout roots everything at the executing
 * assembly's folder. Each constructor logs config-read failures instead of throwing, which leaves
 * the default data folder in place.
 */
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Obnevio.DistributedProcessing.InternalCommon
{
    public static class ModuleHostPaths
    {
        /// <summary>
        /// Runs once, on first use of the class; exceptions inside each instance constructor's try
        /// block are logged there rather than surfacing here.
        /// </summary>
        static ModuleHostPaths()
        {
            X64 = new ModuleHostX64Paths();
            X86 = new ModuleHostX86Paths();
            VisualStudioBuild = new ModuleHostVsPaths();
        }

        /// <summary>
        /// Checked on every CurrentProcess read; the instances are already built, so the flag only
        /// chooses among them and can be changed at any time.
        /// </summary>
        public static bool RunningVisualStudioBuild { get; set; }

        public static IModuleHostPaths X64 { get; private set; }

        public static IModuleHostPaths X86 { get; private set; }

        public static IModuleHostPaths VisualStudioBuild { get; private set; }

        public static IModuleHostPaths CurrentProcess
        {
            get
            {
                if (RunningVisualStudioBuild)
                {
                    return VisualStudioBuild;
                }
                else
                {
                    // Tests the bitness of the running process, not the OS: a 32-bit process on
                    // 64-bit Windows gets the X86 layout.
                    if (!Environment.Is64BitProcess)
                    {
                        return X86;
                    }
                    else
                    {
                        return X64;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Development-build layout: bin, module and root folders are all the executing assembly's
    /// folder, and config lives in its Config subfolder.
    /// </summary>
    public class ModuleHostVsPaths : IModuleHostPaths
    {
        private String currentAssemblyDirectory;
        private String dataDirectory;
        ClassLogWriter logWriter = new ClassLogWriter(typeof(ModuleHostVsPaths));

        public ModuleHostVsPaths()
        {
            try
            {
                // ConfigDirectory resolves through the cached assembly folder, so the config is
                // read from beside the assembly. Only a non-blank DataDirectoryPath replaces the
                // default, and it is trimmed of surrounding spaces.
                NodeConfig nodeConfig = new NodeConfig(Path.Combine(ConfigDirectory, "NodeConfig.xml"), false);
                if (!String.IsNullOrWhiteSpace(nodeConfig.DataDirectoryPath))
                {
                    dataDirectory = nodeConfig.DataDirectoryPath.Trim();
                }
            }
            catch (Exception e)
            {
                // A missing or unreadable NodeConfig is only logged; dataDirectory stays null and
                // DataDirectory falls back to the common application data path.
                logWriter.WriteGeneralException("ctor", e);
            }
        }

        public string LfDccModuleHostFile
        {
            get
            {
                return Path.Combine(BinDirectory, "LfDccModuleHost.exe");
            }
        }

        public string BinDirectory
        {
            get
            {
                return CurrentAssemblyDirectory;
            }
        }

        public string ConfigDirectory
        {
            get
            {
                return Path.Combine(DistributedProcessingDirectory, "Config");
            }
        }

        public string ModuleDirectory
        {
            get
            {
                return CurrentAssemblyDirectory;
            }
        }

        public string TempDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "Temp");
            }
        }

        public string DistributedProcessingDirectory
        {
            get
            {
                return CurrentAssemblyDirectory;
            }
        }

        /// <summary>
        /// Private; only TempDirectory builds on it.
        /// </summary>
        private string DataDirectory
        {
            get
            {
                return dataDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio", "Distributed Computing Cluster");
            }
        }

        private String CurrentAssemblyDirectory
        {
            get
            {
                // Cached after the first read; with the assembly at D:\src\bin\x.dll, every
                // root-based path becomes D:\src\bin.
                if (String.IsNullOrEmpty(currentAssemblyDirectory))
                {
                    String modulePath = Assembly.GetExecutingAssembly().Location;
                    currentAssemblyDirectory = Path.GetDirectoryName(modulePath);
                }

                return currentAssemblyDirectory;
            }
        }
    }

    /// <summary>
    /// Installed 64-bit layout. With the host at C:\Prog\Dcc\Bin\host.exe, BinDirectory is
    /// C:\Prog\Dcc\Bin, DistributedProcessingDirectory is C:\Prog\Dcc and ModuleDirectory is
    /// C:\Prog\Dcc\Modules, while config comes from the common application data folder rather than
    /// the install folder.
    /// </summary>
    public class ModuleHostX64Paths : IModuleHostPaths
    {
        private String binDirectory;
        private String dataDirectory;
        private String dccDirectory;
        private String appDataDirectory;

        ClassLogWriter logWriter = new ClassLogWriter(typeof(ModuleHostX64Paths));

        public ModuleHostX64Paths()
        {
            try
            {
                // Assigned first because ConfigDirectory, used below to locate NodeConfig.xml, is
                // built from it.
                appDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio", "Distributed Computing Cluster");

                // Uses the process's main executable rather than this assembly, so paths follow
                // whichever host program loaded this code.
                String locationModulePath = Process.GetCurrentProcess().MainModule.FileName;
                binDirectory = Path.GetDirectoryName(locationModulePath);

                // Parent of the bin folder; Path.GetDirectoryName yields null if the bin folder is
                // a drive root.
                dccDirectory = Path.GetDirectoryName(binDirectory);

                NodeConfig nodeConfig = new NodeConfig(Path.Combine(ConfigDirectory, "NodeConfig.xml"), false);
                if (!String.IsNullOrWhiteSpace(nodeConfig.DataDirectoryPath))
                {
                    dataDirectory = nodeConfig.DataDirectoryPath.Trim();
                }
            }
            catch (Exception e)
            {
                // Logged only; any field not yet assigned stays null, and a property that passes
                // it to Path.Combine, such as ConfigDirectory, then throws ArgumentNullException
                // when read.
                logWriter.WriteGeneralException("ctor", e);
            }
        }

        public string LfDccModuleHostFile
        {
            get
            {
                return Path.Combine(BinDirectory, "LfDccModuleHost.exe");
            }
        }
        public string BinDirectory
        {
            get
            {
                return binDirectory;
            }
        }

        public string ConfigDirectory
        {
            get
            {
                return Path.Combine(appDataDirectory, "Config");
            }
        }

        public string ModuleDirectory
        {
            get
            {
                return Path.Combine(DistributedProcessingDirectory, "Modules");
            }
        }

        public string TempDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "Temp");
            }
        }

        public string DistributedProcessingDirectory
        {
            get
            {
                return dccDirectory;
            }
        }

        private string DataDirectory
        {
            get
            {
                // The node config's data path when one was read, otherwise the same common
                // application data folder that holds Config.
                return dataDirectory ?? appDataDirectory;
            }
        }
    }

    /// <summary>
    /// Derives every path exactly as ModuleHostX64Paths does; ModuleHostPaths returns this instance
    /// for 32-bit processes.
    /// </summary>
    public class ModuleHostX86Paths : IModuleHostPaths
    {
        private String binDirectory;
        private String dataDirectory;
        private String dccDirectory;
        private String appDataDirectory;

        ClassLogWriter logWriter = new ClassLogWriter(typeof(ModuleHostX86Paths));

        public ModuleHostX86Paths()
        {
            try
            {
                appDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio", "Distributed Computing Cluster");

                // Folder of the current process's main executable, so a 32-bit host resolves its
                // own bin folder.
                String locationModulePath = Process.GetCurrentProcess().MainModule.FileName;
                binDirectory = Path.GetDirectoryName(locationModulePath);

                dccDirectory = Path.GetDirectoryName(binDirectory);

                NodeConfig nodeConfig = new NodeConfig(Path.Combine(ConfigDirectory, "NodeConfig.xml"), false);
                if (!String.IsNullOrWhiteSpace(nodeConfig.DataDirectoryPath))
                {
                    dataDirectory = nodeConfig.DataDirectoryPath.Trim();
                }
            }
            catch (Exception e)
            {
                logWriter.WriteGeneralException("ctor", e);
            }
        }

        public string LfDccModuleHostFile
        {
            get
            {
                return Path.Combine(BinDirectory, "LfDccModuleHost.exe");
            }
        }

        public string BinDirectory
        {
            get
            {
                return binDirectory;
            }
        }

        public string ConfigDirectory
        {
            get
            {
                return Path.Combine(appDataDirectory, "Config");
            }
        }

        public string ModuleDirectory
        {
            get
            {
                return Path.Combine(DistributedProcessingDirectory, "Modules");
            }
        }

        public string TempDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "Temp");
            }
        }

        public string DistributedProcessingDirectory
        {
            get
            {
                return dccDirectory;
            }
        }

        private string DataDirectory
        {
            get
            {
                return dataDirectory ?? appDataDirectory;
            }
        }
    }
}
