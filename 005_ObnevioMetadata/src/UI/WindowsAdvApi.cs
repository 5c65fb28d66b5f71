/*
 * Declares Windows native calls for logging on a user account through advapi32, pulling icons out
 * of files through shell32 and releasing icon handles through user32. Handles returned by either
 * icon call are released with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace Obnevio.Metadata.UI
{
    [System.CLSCompliant(false)]
    public static class WindowsAdvApi
    {
        #region API advapi32.dll

        /// <summary>
        /// With SetLastError set, the Win32 error code can be read via Marshal.GetLastWin32Error
        /// after a false return; the token is meaningful only when the call succeeds.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
        public static extern bool LogonUser(string userName,
                                            string domain,
                                            string password,
                                            LogOnType logonType,
                                            LogOnProvider logonProvider ,
                                            out nint token);

        public enum LogOnProvider
        {
            Default = 0 // default for platform (use this!)
        }
        /// <summary>
        /// These numbers go to LogonUser unchanged, so each one must match the Win32 logon type it
        /// names.
        /// </summary>
        public enum LogOnType
        {
            None = 0,
            Interactive = 2,
            Network = 3,
            Batch = 4,
            Service = 5,
            Unlock = 7,
            NetworkClearText = 8,
            NewCredentials = 9
        }

        #endregion


        #region API shell32.dll

        [DllImport("Shell32.dll", EntryPoint = "ExtractIcon")]
        public static extern nint ExtractIcon(nint instance, string fileName, int iconIndex);

        /// <summary>
        /// The two ref arguments receive the large and small icon handles, up to nIcons of each
        /// kind.
        /// </summary>
        [DllImport("Shell32.dll", EntryPoint = "ExtractIconEx", SetLastError = true)]
        public static extern nint ExtractIconEx(string fileName,
                                                int iconIndex,
                                                ref nint hLargeIcon,
                                                ref nint hIcon,
                                                UInt32 nIcons);

        #endregion

        /// <summary>
        /// Returns false when the handle could not be released.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
        public static extern bool DestroyIcon(nint hIcon);
    }
}
