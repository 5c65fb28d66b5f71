/*
 * Bit flags for the ways a viewer can be hosted; values combine by OR, and zero means none.
 */
using System;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    [Flags]
    public enum EdocViewerHostMethods
    {
        NotSupported = 0,
        External = 1,
        NativeHost = 2,
        WebBrowserHost = 4,
        ManagedHost = 8
    }
}
