using System.Diagnostics.CodeAnalysis;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Values follow the Win32 REGSAM access masks and are meant to be OR-ed together, such as Read
    /// | WOW64_64Key to read the 64-bit registry view from a 32-bit process. Read and Execute share
    /// 0x20019, so converting either to a name may give the other. WOW64_Res is the mask covering
    /// both view flags.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName", Justification = "Not creating new RegSAM pattern, using Win API's pattern.")]
    public enum RegSAM
    {
        /// <summary>
        /// Query value
        /// </summary>
        QueryValue = 0x0001,

        /// <summary>
        /// Set Value
        /// </summary>
        SetValue = 0x0002,

        /// <summary>
        /// Create Sub Key
        /// </summary>
        CreateSubKey = 0x0004,

        /// <summary>
        /// Enumerate Sub Keys
        /// </summary>
        EnumerateSubKeys = 0x0008,

        /// <summary>
        /// Notify
        /// </summary>
        Notify = 0x0010,

        /// <summary>
        /// Create Link
        /// </summary>
        CreateLink = 0x0020,

        /// <summary>
        /// Wow64 32key
        /// </summary>
        WOW64_32Key = 0x0200,

        /// <summary>
        /// Wow64 64key
        /// </summary>
        WOW64_64Key = 0x0100,

        /// <summary>
        /// WOW64 RES
        /// </summary>
        WOW64_Res = 0x0300,

        /// <summary>
        /// Read, including notify.
        /// </summary>
        Read = 0x20019,

        /// <summary>
        /// Write, excluding notify.
        /// </summary>
        Write = 0x20006,

        /// <summary>
        /// Execute
        /// </summary>
        Execute = 0x20019,

        /// <summary>
        /// Full Access, including notify.
        /// </summary>
        AllAccess = 0xf003f,
    }
}
