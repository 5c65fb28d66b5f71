/*
 * Fixed-size Unicode record of snapshot driver state (mode, process id, progress, error code and
 * message, list file, profile, document, folder and output paths, entry id), with enums for the
 * driver mode, where the profile is stored in the registry, and the work mode.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Obnevio.DocumentServices
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct SnapshotDriverArea
    {
        /// <summary>
        /// Stored as uint, so SnapshotDriverMode values need an explicit cast to go in or come out.
        /// </summary>
        public uint SnapshotMode;
        public uint SnapshotProcessId;
        public int Progress;
        public int ErrorCode;
        /// <summary>
        /// ByValTStr strings are inline arrays of 128 or 260 UTF-16 characters, so the record's
        /// size never changes and longer text is cut short.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string ErrorMessage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string ListFile;
        public uint SnapshotWorkMode;
        public uint ProfileRegistry;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string ProfileName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string DocumentName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string FolderName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string OutputDirectory;
        public int EntryId;
        public int Reserved;
    }

    internal enum SnapshotDriverMode
    {
        SnapshotDriverModeGenPages = 0,
        SnapshotDriverModeAutomation = 1,
        SnapshotDriverModeNull = 9999
    }

    /// <summary>
    /// Define profile registry level
    /// </summary>
    public enum SnapshotProfileLocation
    {
        /// <summary>
        /// Current user
        /// </summary>
        CurrentUser = 1,
        /// <summary>
        /// Local machine
        /// </summary>
        LocalMachine = 2,
    }

    /// <summary>
    /// Starts at 1 and counts up: UIAndDirectory is 2, BatchAndRepository 3 and BatchAndDirectory
    /// 4.
    /// </summary>
    public enum SnapshotDriverWorkMode
    {
        UIAndRepository = 1,
        UIAndDirectory,
        BatchAndRepository,
        BatchAndDirectory,
    }
}
