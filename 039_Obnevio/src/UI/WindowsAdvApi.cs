/*
 * Wraps Win32 calls that log a user on and return a token, and that extract icons from files and
 * free them.
 */
using System;
using System.Runtime.InteropServices;

namespace Obnevio.UI
{
    /// <summary>
    /// Native methods for logon and icon handling.
    /// </summary>
    public static class WindowsAdvApi
    {
        /// <summary>
        /// SetLastError is on, so after a false return Marshal.GetLastWin32Error gives the reason;
        /// the token is a handle the caller owns and must close.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string userName, string domain, string password, LogOnType logonType,
                                            LogOnProvider logonProvider, out IntPtr token);

        [DllImport("Shell32.dll")]
        public static extern IntPtr ExtractIcon(IntPtr instance, string fileName, int iconIndex);

        /// <summary>
        /// Each ref IntPtr holds one handle, so nIcons should be 1; every handle returned here or
        /// by ExtractIcon is freed with DestroyIcon.
        /// </summary>
        [DllImport("Shell32.dll", SetLastError = true)]
        [CLSCompliant(false)]
        public static extern IntPtr ExtractIconEx(string fileName, int iconIndex, ref IntPtr hLargeIcon, ref IntPtr hIcon,
                                                  uint nIcons);

        [DllImport("User32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The logon provider to use.
        /// </summary>
        public enum LogOnProvider
        {
            Default = 0
        }

        /// <summary>
        /// The type of logon to perform.
        /// </summary>
        public enum LogOnType
        {
            /// <summary>
            /// The values are the Win32 logon type numbers, passed unchanged, which is why 1 and 6
            /// are skipped.
            /// </summary>
            None = 0,
            Interactive = 2,
            Network = 3,
            Batch = 4,
            Service = 5,
            Unlock = 7,
            NetworkClearText = 8,
            NewCredentials = 9
        }
    }
}
