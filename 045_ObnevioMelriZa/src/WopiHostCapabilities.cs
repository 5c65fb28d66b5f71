/*
 * Declares host capabilities as single-bit flags that callers combine with bitwise OR and test
 * with masks or HasFlag.
 */
using System;

namespace Obnevio.MelriZa
{
    [Flags]
    public enum WopiHostCapabilities
    {
        None = 0,

        SupportsContainers = 1,
        SupportsDeleteFile = 1 << 1,
        SupportsEcosystem = 1 << 2,
        SupportsGetFileWopiSrc = 1 << 3,
        SupportsLock = 1 << 4,
        SupportsRename  = 1 << 5,
        SupportsUpdate = 1 << 6,
        SupportsUserInfo = 1 << 7,

        SupportPrint = 1 << 8,
        SupportDownload = 1 << 9,
        SupportSaveCopy = 1 << 10,

        /// <summary>
        /// Holds every flag except SupportsEcosystem and SupportDownload, which gives the value
        /// 1531.
        /// </summary>
        Default = SupportsContainers | SupportsDeleteFile | SupportsGetFileWopiSrc | SupportsLock | SupportsRename | SupportsUpdate | SupportsUserInfo | SupportPrint | SupportSaveCopy,
        All = int.MaxValue,
    }
}
