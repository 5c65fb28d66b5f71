using System;

namespace Obnevio.UI
{
    /// <summary>
    /// An extension to BackendItem to include image notifications.
    /// </summary>
    public interface IBackendItemEx
    {
        /// <summary>
        /// The image changed.  It's now in .Image.
        /// </summary>
        event EventHandler ImageChanged;
    }
}
