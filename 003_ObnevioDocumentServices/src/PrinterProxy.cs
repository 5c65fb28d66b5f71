/*
 * Win32 print spooler interop: the level-2 printer record, spooler error codes, flags for printer
 * attributes, access and enumeration, and imports from winspool.drv plus CreateEvent from
 * kernel32. A handle from OpenPrinter serves GetPrinter, SetPrinter, DocumentProperties and the
 * document, page and write calls, and is released by ClosePrinter. Every import sets the last
 * error, so Marshal.GetLastWin32Error must be read right after a failing call.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Level-2 printer record: Marshal.PtrToStructure copies each LPWStr field into a managed
    /// string, while pDevMode and pSecurityDescriptor stay raw pointers that are valid only while
    /// the source memory is kept.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PRINTER_INFO_2
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pServerName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pPrinterName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pShareName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pPortName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pDriverName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pComment;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pLocation;
        public IntPtr pDevMode;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pSepFile;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pPrintProcessor;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pDatatype;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pParameters;
        public IntPtr pSecurityDescriptor;
        public uint Attributes;
        public uint Priority;
        public uint DefaultPriority;
        public uint StartTime;
        public uint UntilTime;
        public uint Status;
        public uint cJobs;
        public uint AveragePPM;
    }

    /// <summary>
    /// Error codes to compare with Marshal.GetLastWin32Error; ERROR_INSUFFICIENT_BUFFER (122) is
    /// the normal reply to a sizing call made with a buffer that is too small.
    /// </summary>
    internal static class WIN32_ERROR
    {
        public const int ERROR_ACCESS_DENIED = 5;
        public const int ERROR_INSUFFICIENT_BUFFER = 122;
        public const int ERROR_NO_DATA = 232;
        public const int ERROR_TIMEOUT = 1460;
        public const int ERROR_UNKNOWN_PRINTER_DRIVER = 1797;
        public const int ERROR_PRINTER_DRIVER_IN_USE = 3001;
    };

    /// <summary>
    /// Bits of PRINTER_INFO_2.Attributes; several can be set at once, e.g. LOCAL | SHARED = 0x48,
    /// so test each bit with a mask.
    /// </summary>
    [Flags]
    internal enum PRINTER_ATTRIBUTE : int
    {
        NONE = 0,
        QUEUED = 0x00000001,
        DIRECT = 0x00000002,
        DEFAULT = 0x00000004,
        SHARED = 0x00000008,
        NETWORK = 0x00000010,
        HIDDEN = 0x00000020,
        LOCAL = 0x00000040,
        TS = 0x00008000,
    }

    
    // The access rights that are to be granted when the printer
    // is opened.
    [Flags]
    internal enum PRINTER_ACCESS : int
    {
        // Pass this value to request for the access rights required 
        // to use the printer object.
        USE = 0x00000008,
        // Pass this value to request for the access rights required 
        // to perform administration operations.
        ALL = 0x000F0000 | 0x00000004 | USE,
    }

    /// <summary>
    /// DesiredAccess takes PRINTER_ACCESS values, e.g. ALL = 0xF0000 | 0x4 | 0x8 = 0xF000C. Without
    /// StructLayout a C# struct is still sequential. OpenPrinter takes pDefault as IntPtr, so this
    /// struct must be copied to unmanaged memory first, or IntPtr.Zero passed.
    /// </summary>
    internal struct PRINTER_DEFAULTS
    {
        public IntPtr pDatatype;
        public IntPtr pDevMode;
        public int DesiredAccess;
    }

    /// <summary>
    /// Selects which printers EnumPrinters returns; FAVORITE and CONNECTIONS share 0x4 and cannot
    /// be told apart, and ICONMASK 0xFF0000 covers exactly the eight ICON bits.
    /// </summary>
    [Flags]
    internal enum PrinterEnumFlags : int
    {
        PRINTER_ENUM_DEFAULT = 0x00000001,
        PRINTER_ENUM_LOCAL = 0x00000002,
        PRINTER_ENUM_CONNECTIONS = 0x00000004,
        PRINTER_ENUM_FAVORITE = 0x00000004,
        PRINTER_ENUM_NAME = 0x00000008,
        PRINTER_ENUM_REMOTE = 0x00000010,
        PRINTER_ENUM_SHARED = 0x00000020,
        PRINTER_ENUM_NETWORK = 0x00000040,

        PRINTER_ENUM_EXPAND = 0x00004000,
        PRINTER_ENUM_CONTAINER = 0x00008000,

        PRINTER_ENUM_ICONMASK = 0x00FF0000,
        PRINTER_ENUM_ICON1 = 0x00010000,
        PRINTER_ENUM_ICON2 = 0x00020000,
        PRINTER_ENUM_ICON3 = 0x00040000,
        PRINTER_ENUM_ICON4 = 0x00080000,
        PRINTER_ENUM_ICON5 = 0x00100000,
        PRINTER_ENUM_ICON6 = 0x00200000,
        PRINTER_ENUM_ICON7 = 0x00400000,
        PRINTER_ENUM_ICON8 = 0x00800000,

        PRINTER_ENUM_HIDE = 0x01000000,
    }

    internal static class PrinterNativeMethods
    {
        /// <summary>
        /// On success hPrinter holds a handle that must go to ClosePrinter, even when later calls
        /// fail.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPWStr)] string szPrinter, out IntPtr hPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "SetPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetPrinter(IntPtr hPrinter, uint Level, IntPtr pPrinter, uint Command);

        /// <summary>
        /// Must be paired with EndDocPrinter; each page inside it is bracketed by StartPagePrinter
        /// and EndPagePrinter, with WritePrinter sending raw bytes between them.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, int level, IntPtr pDocInfo);

        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// dwWritten can be less than dwCount, so the remaining bytes must be sent again.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// Used in two steps: a call with a null buffer and dwBuf 0 fails with
        /// ERROR_INSUFFICIENT_BUFFER and puts the needed size in dwNeeded, then a buffer of that
        /// size is allocated and the call repeated.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "GetPrinterW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern bool GetPrinter(
            IntPtr hPrinter,
            uint dwLevel,
            IntPtr pPrinter,
            uint dwBuf,
            ref uint dwNeeded);

        /// <summary>
        /// Sized the same way as GetPrinter; pcReturned gives the record count, and the records lie
        /// back to back, e.g. three level-2 records start at 0, 1 and 2 times the PRINTER_INFO_2
        /// size.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPrintersW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern bool EnumPrinters(
            PrinterEnumFlags Flags,
            string Name,
            uint Level,
            IntPtr pPrinterEnum,
            uint cbBuf,
            ref uint pcbNeeded,
            ref uint pcReturned);

        /// <summary>
        /// With fMode 0 and null DEVMODE pointers it returns the DEVMODE size in bytes; a negative
        /// result means failure.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DocumentPropertiesW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern Int32 DocumentProperties(
            IntPtr hWnd,
            IntPtr hPrinter,
            [MarshalAs(UnmanagedType.LPWStr)]
            string pDeviceName,
            IntPtr pDevModeOutput,
            IntPtr pDevModeInput,
            int fMode);

        /// <summary>
        /// Returns IntPtr.Zero on failure; a non-zero handle has to be closed when no longer
        /// needed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateEventW", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateEvent(
          IntPtr lpEventAttributes, bool bManualReset,
          bool bInitialState, string lpName);
    }
}
