using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Base
{
    /// <summary>A window handle (an Office window) as the owner of an add-in dialog.</summary>
    public sealed class OPWindowOwner : IWin32Window
    {
        public OPWindowOwner(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
