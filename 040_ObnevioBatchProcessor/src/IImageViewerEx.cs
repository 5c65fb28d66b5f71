using System.Drawing;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides extended features of the image viewer.
    /// </summary>
    public interface IImageViewerEx
    {
        /// <summary>
        /// Displays the specified image file.
        /// </summary>
        void ViewImage(string imageFile);

        /// <summary>
        /// Displays the specified image file with the specified options.
        /// </summary>
        void ViewImage(string imageFile, ImageViewerDisplayOptions options);

        /// <summary>
        /// Displays the specified image file together with its text and location files.
        /// </summary>
        void ViewImage(string imageFile, string textFile, string locFile, ImageViewerDisplayOptions options);

        /// <summary>
        /// Gets the image file currently displayed.
        /// </summary>
        string ImageFile { get; }

        /// <summary>
        /// Gets the options currently used for display.
        /// </summary>
        ImageViewerDisplayOptions CurrentOptions { get; }

        /// <summary>
        /// Gets a value indicating whether the viewer has the focus.
        /// </summary>
        bool ContainsFocus { get; }

        /// <summary>
        /// Gets or sets whether the standard zoom select is used.
        /// </summary>
        bool UseStandardZoomSelect { get; set; }

        /// <summary>
        /// Gets the details of the displayed image.
        /// </summary>
        ImageDetails GetImageDetails();

        /// <summary>
        /// Converts a screen position into an image position.
        /// </summary>
        Point GetImagePositionFromScreenPosition(Point screenPosition);

        /// <summary>
        /// Converts a client position into an image position.
        /// </summary>
        Point GetImagePositionFromClientPosition(Point clientPosition);
    }
}
