using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Contains helper methods related to launching the Administration Console
    /// </summary>
    public static class MMCHelper
    {
        /// <summary>
        /// Cached result of the last successful lookup; null means not yet searched or the file has
        /// since disappeared.
        /// </summary>
        static string lfAdminPath = null;

        /// <summary>
        /// Attempts to locate the Administration Console .msc file returning
        /// the path if found or null if it is not available.
        /// </summary>
        /// <returns>Path to the Administration Console .msc file if found, otherwise null</returns>
        public static string GetLFAdminConsole()
        {
            // A cached path whose file no longer exists is dropped so the registry is searched
            // again, for example after an uninstall or a move.
            if (lfAdminPath != null && !File.Exists(lfAdminPath))
                lfAdminPath = null;
            if (lfAdminPath == null)
                lfAdminPath = GetAdminInstallPath(PossibleLfAdminInstallPaths, "Admin", "Obnevio 9.0 Administration Console.msc");
            return lfAdminPath;
        }

        // Registry paths that may hold the install location of the Administration Console
        private static string[] PossibleLfAdminInstallPaths = new string[]
        {
            @"Software\Obnevio\Admin",
            @"Software\Wow6432Node\Obnevio\Admin",
            @"Software\Obnevio\Client",
            @"Software\Wow6432Node\Obnevio\Client",
            @"Software\Obnevio\Client8",
            @"Software\Wow6432Node\Obnevio\Client8"
        };

        /// <summary>
        /// Opens the MMC window that you specify. 
        /// </summary>
        /// <param name="mmcPath">Path to the MMC to be launched</param>
        /// <param name="exitHandler">The EventHandler that is to receive the event when the MMC window is closed</param>
        public static void OpenMMCWindow(string mmcPath, EventHandler exitHandler)
        {
            Process mmc = new Process();
            mmc.StartInfo.FileName = mmcPath;
            mmc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            mmc.StartInfo.CreateNoWindow = false;
            // Shell execute is required because an .msc file is a document opened by its
            // associated program, not an executable.
            mmc.StartInfo.UseShellExecute = true;
            if (exitHandler != null)
            {
                // Exited is only raised when EnableRaisingEvents is set, so it must be set before
                // Start for the handler to fire.
                mmc.EnableRaisingEvents = true;
                mmc.Exited += exitHandler;
            }
            // The Process object is not kept or disposed here; the caller cannot wait on it apart
            // from the exit handler.
            mmc.Start();
        }

        /// <summary>
        /// Attempts to locate the targetFile within the subFolder within the install path of
        /// any of the possible registry keys that the installer would write the install location to.
        /// </summary>
        /// <param name="possiblePaths">Registry subkeys that may have the install path</param>
        /// <param name="subFolder">Subfolder under the install path where the targetFile may be</param>
        /// <param name="targetFile">Name of the file being searched for</param>
        /// <returns>Full path of the target file if found, otherwise null</returns>
        private static string GetAdminInstallPath(string[] possiblePaths, string subFolder, string targetFile)
        {
            // Keys are tried in array order and the first hit wins, so Admin keys take priority
            // over Client keys, and native keys over Wow6432Node keys.
            foreach (string path in possiblePaths)
            {
                //Get the string that represents the path to the install folder
                //http://msdn.microsoft.com/en-us/library/aa372105(VS.85).aspx
                //http://msdn.microsoft.com/en-us/library/aa372124(VS.85).aspx
                string installPath = GetCurrentVersionFromPath(path);
                // A missing key, a missing CurrentVersion, or an empty InstallPath all yield null
                // or empty and move the search to the next key.
                if (!string.IsNullOrEmpty(installPath))
                {
                    DirectoryInfo dirInstallFolder = new DirectoryInfo(installPath);
                    if (dirInstallFolder.Exists)
                    {
                        //First, check to see if the target file is located in the install folder (more common)
                        FileInfo fi = new FileInfo(Path.Combine(dirInstallFolder.FullName, targetFile));
                        // The install folder is checked before the subfolder, so a copy in the
                        // root shadows one under the subfolder.
                        if (fi.Exists) return fi.FullName;

                        //If not, check to see if it is located in the specified subfolder (less common)
                        installPath = Path.Combine(dirInstallFolder.FullName, subFolder);
                        fi = new FileInfo(Path.Combine(installPath, targetFile));
                        if (fi.Exists) return fi.FullName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the install path value stored for the current version of the plugin at the specified path.
        /// </summary>
        /// <param name="path">Non-Software\Microsoft\Windows\Current Version path</param>
        /// <returns>'Current Version' key's 'InstallPath' value, or null if not applicable.</returns>
        private static string GetCurrentVersionFromPath(string path)
        {
            string installPath = null;
            // The key is opened read-only under HKEY_LOCAL_MACHINE; if the key is missing the
            // result is null rather than an exception.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(path);
            if (regKey != null)
            {
                // CurrentVersion names a child subkey, for example "9.0", whose InstallPath value
                // holds the folder; a non-string value here would make this cast throw.
                string strVersion = (string)regKey.GetValue("CurrentVersion");
                if (!string.IsNullOrEmpty(strVersion))
                {
                    RegistryKey regInstallDir = regKey.OpenSubKey(strVersion);
                    if (regInstallDir != null)
                    {
                        installPath = (string)regInstallDir.GetValue("InstallPath");
                        regInstallDir.Close();
                    }
                }
                regKey.Close();
            }
            return installPath;
        }
    }
}
