/*
 * Declares the COM class-factory interface with licensing support, and its license-info struct, so
 * a native class object can be called from .NET. The methods must stay in this order, because for
 * an IUnknown-based interface the declaration order is the vtable order.
 */
using System;
using System.Runtime.InteropServices;

namespace Obnevio.DistributedProcessing.Common.ComUtilities
{
    [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B196B28F-BAB4-101A-B69C-00AA00341D07")]
    public interface IClassFactory2
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        object CreateInstance([MarshalAs(UnmanagedType.IUnknown)] object unused, [MarshalAs(UnmanagedType.LPStruct)] Guid iid);

        void LockServer([MarshalAs(UnmanagedType.Bool)] bool fLock);

        /// <summary>
        /// Passed by ref so the native side fills the struct in place.
        /// </summary>
        void GetLicInfo(ref LicInfo pLicInfo);

        [return: MarshalAs(UnmanagedType.BStr)]
        string RequestLicKey(uint reserved);

        [return: MarshalAs(UnmanagedType.Interface)]
        object CreateInstanceLic([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved, [MarshalAs(UnmanagedType.LPStruct)] Guid iid, [MarshalAs(UnmanagedType.BStr)] string bstrKey);
    }

    /// <summary>
    /// Field order is the native layout; each bool is marshaled as a four-byte Win32 BOOL.
    /// </summary>
    public struct LicInfo
    {
        private int cbLicInfo;

        [MarshalAs(UnmanagedType.Bool)]
        private bool fRuntimeKeyAvail;

        [MarshalAs(UnmanagedType.Bool)]
        private bool fLicVerified;
    }
}
