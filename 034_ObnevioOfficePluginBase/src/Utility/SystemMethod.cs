using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Calls into the operating system that the add-ins share.
    /// </summary>
    public static class SystemMethod
    {
        [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWow64Process(IntPtr hProcess, [MarshalAs(UnmanagedType.Bool)] out bool wow64Process);

        /// <summary>
        /// True when this 32-bit process runs on a 64-bit Windows. Any other system has no WOW64
        /// and gives false.
        /// </summary>
        public static bool CheckIsWow64Process()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            try
            {
                bool wow64;
                using (Process current = Process.GetCurrentProcess())
                {
                    return IsWow64Process(current.Handle, out wow64) && wow64;
                }
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
