using System;
using System.Runtime.InteropServices;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// This is an IUnknown-based COM import, so calls bind by vtable slot. Member order, signatures
    /// and the GUID must match the native interface. The bool marshals as a 4-byte BOOL by default.
    /// </summary>
    [ComImport()
    , Guid( "4086658a-cbbb-11cf-b604-00c04fd8d565" ),
     InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
    internal interface IProvideTaskPage
    {
        /// <summary>
        /// Retrieves the requested task page so that it can be incorporated into the calling application's user 
        /// interface.
        /// </summary>
        /// <param name="tpType">A member of the <see cref="PropPages"/> enumeration that specifies the requested task 
        /// page.</param>
        /// <param name="fPersistChanges">If <see langword="true"/>, changes should persist.  If <see langword="false"/>, 
        /// the calling client should not save changes made by the user.</param>
        /// <param name="phPage">The handle to the requested task page.</param>
        /// <exception cref="ArgumentException">The specified task page is not available.</exception>
        void GetPage( [In] Int32 tpType, [In] bool fPersistChanges, out IntPtr phPage );
    }
}
