using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI.Viewer;

namespace Obnevio.BatchProcessor.Viewers
{
    /// <summary>
    /// The item viewer's panel that shows a page or sample image in an <see cref="ImageControl"/>.
    /// The item designers find it as the viewer's <see cref="IImageViewerEx"/> panel.
    /// </summary>
    public class ImageViewer : ViewerPanel, IImageViewerEx
    {
        private readonly ImageControl imageControl;
        private string imageFile = String.Empty;
        private ImageViewerDisplayOptions currentOptions = new ImageViewerDisplayOptions();

        public ImageViewer()
        {
            imageControl = new ImageControl();
            imageControl.Name = "uxImageControl";
            imageControl.Dock = DockStyle.Fill;
            Controls.Add(imageControl);
        }

        /// <summary>
        /// The control that shows the image.
        /// </summary>
        public ImageControl ImageControl
        {
            get { return imageControl; }
        }

        /// <summary>
        /// The panel answers for the interfaces it implements, so the viewer finds it as the image panel.
        /// </summary>
        protected override bool UseOwnInterfacesAsServices
        {
            get { return true; }
        }

        #region IImageViewerEx

        public void ViewImage(string imageFile)
        {
            ViewImage(imageFile, null, null, null);
        }

        public void ViewImage(string imageFile, ImageViewerDisplayOptions options)
        {
            ViewImage(imageFile, null, null, options);
        }

        /// <summary>
        /// Shows the image file; the text and location files belong to a text panel and are not shown here.
        /// </summary>
        public void ViewImage(string imageFile, string textFile, string locFile, ImageViewerDisplayOptions options)
        {
            OnBeforeViewImage(imageFile, options);
            this.imageFile = imageFile ?? String.Empty;
            currentOptions = options ?? new ImageViewerDisplayOptions();
            imageControl.Filename = this.imageFile;
        }

        public string ImageFile
        {
            get { return imageFile; }
        }

        public ImageViewerDisplayOptions CurrentOptions
        {
            get { return currentOptions; }
        }

        public bool UseStandardZoomSelect { get; set; }

        public ImageDetails GetImageDetails()
        {
            Image image = imageControl.Image;
            if (image == null)
                return ImageDetails.Empty;
            return new ImageDetails(image.Size, (int)image.HorizontalResolution, (int)image.VerticalResolution, imageFile);
        }

        public Point GetImagePositionFromScreenPosition(Point screenPosition)
        {
            return imageControl.GetImagePosition(imageControl.PointToClient(screenPosition));
        }

        public Point GetImagePositionFromClientPosition(Point clientPosition)
        {
            return GetImagePositionFromScreenPosition(PointToScreen(clientPosition));
        }

        #endregion

        /// <summary>
        /// Called before an image file is shown.
        /// </summary>
        protected virtual void OnBeforeViewImage(string imageFile, ImageViewerDisplayOptions options)
        {
        }
    }
}
