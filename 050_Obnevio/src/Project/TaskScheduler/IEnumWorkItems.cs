using System;
using System.Runtime.InteropServices;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Enumerates work items
    /// </summary>
    [ComImport()
    , Guid( "148BD528-A2AB-11CE-B11F-00AA00530503" )
    , InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
    public interface IEnumWorkItems
    {
        /// <summary>
        /// Retrieves the next requested number of enumerated items.
        /// </summary>
        /// <param name="RequestCount"></param>
        /// <param name="Names"></param>
        /// <param name="Fetched"></param>
        /// <returns></returns>
        [PreserveSig]
        int Next([In()]      uint RequestCount,
                    [Out()]     out IntPtr Names,
                    [Out()]     out uint Fetched);

        /// <summary>
        /// Skips over the specified number of items.
        /// </summary>
        /// <param name="Count"></param>
        void Skip([In()]      uint Count);

        /// <summary>
        /// Resets the enumeration list to the beginning.
        /// </summary>
        void Reset();

        /// <summary>
        /// Makes a copy of the current enumeration state.
        /// </summary>
        /// <param name="EnumWorkItems"></param>
        void Clone([MarshalAs(UnmanagedType.Interface), Out()]out IEnumWorkItems EnumWorkItems);
    }
}
