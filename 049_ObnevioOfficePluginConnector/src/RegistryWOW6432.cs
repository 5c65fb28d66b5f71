using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Obnevio.OfficePlugin.Connector
{
    /// <summary>
    /// Registry Hives
    /// </summary>
    public static class RegHive
    {
        /// <summary>
        /// HKEY_LOCAL_MACHINE
        /// </summary>
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(Convert.ToUInt32(0x80000002));

        /// <summary>
        /// HKEY_CURRENT_USER
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(Convert.ToUInt32(0x80000001));
    }

    /// <summary>
    /// Registry Access
    /// 
    /// http://msdn.microsoft.com/zh-cn/library/aa384129(v=VS.85).aspx
    /// 
    /// For native code, sam can be a combination of one or more of the following following access rights:
    /// KEY_WOW64_64KEY - Indicates that an application on 64-bit Windows should operate on the 64-bit registry view.
    /// KEY_WOW64_32KEY - Indicates that an application on 64-bit Windows should operate on the 32-bit registry view.
    /// For .NET code, if sam includes both KEY_WOW64_64KEY and KEY_WOW64_32KEY in the same combination with other one or more standard access rights, 
    /// the method will throw an Exception. In other words, .NET code must use either KEY_WOW64_64KEY or KEY_WOW64_32KEY but not both with the method. 
    /// To operate on both 64 bit and 32 bit, please use one of two existing methods: GetRegKey64 or GetRegKey32 - we have to separate this out, because
    /// .NET does not support same API with different signiture.
    /// </summary>
    public static class RegistryWOW6432
    {
        // need to P/Invoke the API
        [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx")]
        static extern UInt32 RegOpenKeyEx(UIntPtr hKey, string lpSubKey, UInt32 ulOptions, Int32 samDesired, out IntPtr phkResult);

        // need to P/Invoke the API
        [DllImport("Advapi32.dll", EntryPoint = "RegCloseKey")]
        static extern UInt32 RegCloseKey(IntPtr hKey);

        // need to P/Invoke the API
        [DllImport("advapi32.dll")]
        static extern Int32 RegQueryValueEx(IntPtr hKey, string lpValueName, Int32 lpReserved, ref UInt32 lpType,
            IntPtr lpData, ref UInt32 lpcbData);

        // need to P/Invoke the API
        [DllImport("advapi32.dll")]
        public static extern Int32 RegQueryValueEx(Int32 hKey, string lpValueName, Int32 lpReserved, ref UInt32 lpType,
            IntPtr lpData, ref UInt32 lpcbData);

        /// <summary>
        /// According to MMSDN:
        /// 
        /// The default behavior for 64-bit applications differs depending on whether
        /// an application obtains access to the registry using 32- or 64-bit registry
        /// APIs.
        /// -- 32-bit applications access the 32-bit view of the registry using the 
        /// 32-bit registry APIs.
        /// -- 64-bit applications access the 64-bit view of the registry using the 
        /// 64-bit registry APIs.
        /// 
        /// In addition, 32-bit applications can access the 64-bit view of the
        /// registry using the KEY_WOW64_64KEY flag, and 64-bit applications can
        /// access 32-bit view of the registry using the KEY_WOW64_32KEY flag.
        /// 
        /// http://msdn.microsoft.com/zh-cn/library/aa384129(v=VS.85).aspx
        /// 
        /// The MSDN documentation about this part of WoW64 is missing. The default behavior for 32-bit apps running under WoW64 is for registry
        /// writes and reads to be redirected to a 32-bit virtual subview of the 64-bit HKLM\Software key. The value KEY_WOW64_64KEY indicates to
        /// the APIs that the default behavior for the process should not be used.
        /// </summary>
        public static string GetRegKey64(UIntPtr inHive, String inKeyName, string inPropertyName)
        {
            // Reads through the 64-bit registry view, even from a 32-bit process.
            return GetRegKey64(inHive, inKeyName, RegSAM.WOW64_64Key, inPropertyName);
        }

        /// <summary>
        /// Reads the same way through the 32-bit view; despite its name, GetRegKey64 also serves
        /// the 32-bit case.
        /// </summary>
        public static string GetRegKey32(UIntPtr inHive, String inKeyName, string inPropertyName)
        {
            return GetRegKey64(inHive, inKeyName, RegSAM.WOW64_32Key, inPropertyName);
        }

        public static string GetRegKey64(UIntPtr inHive, String inKeyName, RegSAM in32or64key, string inPropertyName)
        {
            IntPtr hResult = IntPtr.Zero;
            IntPtr pBuf = IntPtr.Zero;
            try
            {
                // Opens the key for query only, combined with exactly one view flag; a nonzero
                // Win32 result means the key could not be opened, and the method returns null.
                var result = (Int32)RegOpenKeyEx(inHive, inKeyName, 0, /* read */(int)RegSAM.QueryValue | /* 64 bit */ (int)in32or64key, out hResult);
                if (result != 0)
                {
                    return null;
                }

                UInt32 lpType = 0;
                // The first query passes no buffer, so only the needed size is written to
                // lpcbData; a size of 0 means the value is absent or empty.
                UInt32 lpcbData = 1024;
                RegQueryValueEx(hResult, inPropertyName, 0, ref lpType, IntPtr.Zero, ref lpcbData);
                if (lpcbData == 0) return null;
                // The second query fills a buffer allocated at the size the first one reported.
                pBuf = Marshal.AllocHGlobal(Convert.ToInt32(lpcbData));
                if (RegQueryValueEx(hResult, inPropertyName, 0, ref lpType, pBuf, ref lpcbData) != 0)
                {
                    return null;
                }

                switch ((RegistryValueKind)lpType)
                {
                    case RegistryValueKind.String:
                        {
                            // Text is decoded as ANSI because the RegQueryValueEx import declares
                            // no CharSet, so the ANSI form of the API is used.
                            return Marshal.PtrToStringAnsi(pBuf);
                        }
                    case RegistryValueKind.DWord:
                        {
                            return Convert.ToString(Marshal.ReadInt32(pBuf));
                        }
                    case RegistryValueKind.QWord:
                        {
                            return Convert.ToString(Marshal.ReadInt64(pBuf));
                        }
                    // Value kinds other than String, DWord and QWord give null.
                    default:
                        return null;
                }
            }
            finally
            {
                // The finally block closes the key and frees the buffer on every return path,
                // including the early null returns.
                if (hResult != IntPtr.Zero)
                    RegCloseKey(hResult);
                if (pBuf != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pBuf);
                }
            }
        }
    }
}
