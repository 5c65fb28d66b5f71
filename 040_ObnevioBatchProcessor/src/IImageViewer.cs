using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents the image viewer.
    /// </summary>
    public interface IImageViewer : Obnevio.UI.IBackendItemWithKey
    {
        /// <summary>
        /// Gets or sets the file name of the current image being displayed. 
        /// </summary>
        string CurrentImageFile { get;  set; }

        /// <summary>
        /// Gets or sets the current selected region.
        /// </summary>
        IZoneItem ZoneItem { get; set; }

        /// <summary>
        /// Makes sure the image is visible.
        /// </summary>
        void EnsureImageVisible();
    }
}
