/*
 * Reads one registry value through the Win32 registry API, with the caller choosing the 64-bit or
 * 32-bit registry view. The two short wrappers only fix the view flag and delegate to the
 * four-argument reader. That reader opens the key, asks for the value size, allocates an unmanaged
 * buffer, reads the value and converts it to text. Every failure path returns null, and the
 * finally block releases the handle and buffer.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Registry hives
    /// </summary>
    internal static class RegHive
    {
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }

    internal static class RegistryWOW6432
    {
        public static string GetRegKey64(UIntPtr inHive, string inKeyName, string inPropertyName)
        {
            return GetRegKey64(inHive, inKeyName, RegSAM.WOW64_64Key, inPropertyName);
        }

        public static string GetRegKey32(UIntPtr inHive, string inKeyName, string inPropertyName)
        {
            // Despite its name, the four-argument overload reads whichever view the RegSAM
            // argument selects, and here that is the 32-bit view.
            return GetRegKey64(inHive, inKeyName, RegSAM.WOW64_32Key, inPropertyName);
        }

        public static string GetRegKey64(UIntPtr inHive, string inKeyName,
            RegSAM in32or64key, string inPropertyName)
        {
            IntPtr hkey = IntPtr.Zero;
            IntPtr propValue = IntPtr.Zero;
            try
            {
                //open registry key
                uint result = RegOpenKeyEx(inHive, inKeyName,
                    0, 1 | (int)in32or64key, out hkey);
                // The access mask ORs a fixed right with the requested view flag, and any nonzero
                // status, such as a missing key, ends the call with null.
                if (result != 0)
                    return null;

                //get expected buffer size
                uint type = 0;
                uint propValueSize = 1024;
                // With a null data pointer this call only reports the needed byte count in
                // propValueSize; its status is ignored, so only the second query's status decides
                // success.
                RegQueryValueEx(hkey, inPropertyName, 0, ref type, IntPtr.Zero, ref propValueSize);
                // A zero size means there is no data to read, so no zero-byte buffer is allocated.
                if (propValueSize == 0)
                    return null;

                //allocate memory
                propValue = Marshal.AllocHGlobal(System.Convert.ToInt32(propValueSize));

                //actual call
                if (RegQueryValueEx(hkey, inPropertyName, 0,
                    ref type, propValue, ref propValueSize) != 0)
                    return null;

                //for simplicity, only String, DWord, and QWord are returned
                switch ((RegistryValueKind)type)
                {
                    case RegistryValueKind.String: //REG_SZ
                        // DllImport defaults to the ANSI character set, so the value arrives as an
                        // ANSI string and has to be read back with PtrToStringAnsi.
                        return Marshal.PtrToStringAnsi(propValue);
                    case RegistryValueKind.DWord: //REG_DWORD
                        // Numbers come back as decimal text; for example, a DWORD of 255 is
                        // returned as "255".
                        return Convert.ToString(Marshal.ReadInt32(propValue));
                    case RegistryValueKind.QWord: //REG_QWORD
                        return Convert.ToString(Marshal.ReadInt64(propValue));
                    default: //REG_UNKNOWN
                        return null;
                }
            }
            catch
            {
                // Any exception, including an overflow when the reported size exceeds
                // Int32.MaxValue, is swallowed and turned into null.
                return null;
            }
            finally
            {
                // This runs on every exit, including the early null returns, so the key handle and
                // buffer are released in each case.
                if (hkey != IntPtr.Zero) RegCloseKey(hkey);
                if (propValue != IntPtr.Zero) Marshal.FreeHGlobal(propValue);
            }
        }

        [DllImport("Advapi32.dll")]
        private static extern uint RegOpenKeyEx(
                    UIntPtr hKey,
                    string lpSubKey,
                    uint ulOptions,
                    int samDesired,
                    out IntPtr phkResult);

        [DllImport("Advapi32.dll")]
        private static extern uint RegCloseKey(IntPtr hKey);
        [DllImport("advapi32.dll")]
        private static extern int RegQueryValueEx(
        IntPtr hKey,
        string lpValueName,
        int lpReserved,
        ref uint lpType,
        IntPtr lpData,
        ref uint lpcbData);
        [DllImport("advapi32.dll")]
        public static extern int RegQueryValueEx(
        int hKey,
        string lpValueName,
        int lpReserved,
        ref uint lpType,
        IntPtr lpData,
        ref uint lpcbData);
    }
}
