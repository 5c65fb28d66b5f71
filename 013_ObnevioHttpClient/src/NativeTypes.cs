using System;
using System.Runtime.InteropServices;

namespace Obnevio.HttpClient
{
    /// <summary>
    /// A WinHTTP session, connection or request handle; closed with WinHttpCloseHandle.
    /// </summary>
    internal sealed class WinHttpHandle : SafeHandle
    {
        /// <summary>
        /// Starts invalid with ownsHandle true, so a handle that a call fills in is closed once,
        /// when this object is released.
        /// </summary>
        public WinHttpHandle() : base(IntPtr.Zero, true) { }

        /// <summary>
        /// A zero handle is never passed to WinHttpCloseHandle.
        /// </summary>
        public override bool IsInvalid => handle == IntPtr.Zero;

        /// <summary>
        /// A false return reports the release as failed to the SafeHandle machinery.
        /// </summary>
        protected override bool ReleaseHandle() => NativeMethods.WinHttpCloseHandle(handle);
    }

    /// <summary>
    /// An SSPI credential or context handle (two pointer-sized words).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal sealed class SecHandle
    {
        public IntPtr dwLower;
        public IntPtr dwUpper;

        /// <summary>
        /// Both words zero means no handle is held.
        /// </summary>
        public bool IsZero => dwLower == IntPtr.Zero && dwUpper == IntPtr.Zero;
    }

    /// <summary>
    /// An SSPI buffer descriptor: a version, a count and a pointer to the SecBuffer array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal sealed class SecBufferDesc
    {
        /// <summary>
        /// Field order and sizes follow the native descriptor, and pBuffers points to cBuffers
        /// SecBuffer entries.
        /// </summary>
        public int ulVersion;
        public int cBuffers;
        public IntPtr pBuffers;
    }

    /// <summary>
    /// The values go to the native call as given and can be combined.
    /// </summary>
    [Flags]
    internal enum ISC_REQ
    {
        DELEGATE = 0x00000001,
        MUTUAL_AUTH = 0x00000002,
        REPLAY_DETECT = 0x00000004,
        SEQUENCE_DETECT = 0x00000008,
        CONFIDENTIALITY = 0x00000010,
        USE_SESSION_KEY = 0x00000020,
        PROMPT_FOR_CREDS = 0x00000040,
        USE_SUPPLIED_CREDS = 0x00000080,
        ALLOCATE_MEMORY = 0x00000100,
        CONNECTION = 0x00000800,
    }

    internal enum SECPKG_CRED
    {
        INBOUND = 1,
        OUTBOUND = 2,
        BOTH = 3,
    }

    internal enum SECURITY_DREP
    {
        NATIVE = 0x10,
        NETWORK = 0x00,
    }

    internal enum WINHTTP_ACCESS_TYPE
    {
        DEFAULT_PROXY = 0,
        NO_PROXY = 1,
        NAMED_PROXY = 3,
        AUTOMATIC_PROXY = 4,
    }

    [Flags]
    internal enum WINHTTP_FLAG
    {
        NONE = 0,
        ASYNC = 0x10000000,
        SECURE = 0x00800000,
        ESCAPE_PERCENT = 0x00000004,
        NULL_CODEPAGE = 0x00000008,
        BYPASS_PROXY_CACHE = 0x00000100,
        ESCAPE_DISABLE = 0x00000040,
    }

    /// <summary>
    /// The WinHTTP option calls receive these numbers; the order of the members does not matter.
    /// </summary>
    internal enum WINHTTP_OPTION
    {
        CONNECT_TIMEOUT = 3,
        RECEIVE_TIMEOUT = 6,
        SEND_TIMEOUT = 5,
        SECURITY_FLAGS = 31,
        SECURITY_CERTIFICATE_STRUCT = 32,
        SERVER_CERT_CONTEXT = 78,
        AUTOLOGON_POLICY = 77,
        DISABLE_FEATURE = 63,
        ENABLE_FEATURE = 79,
    }
}
