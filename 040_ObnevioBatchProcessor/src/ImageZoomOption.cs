using System.Drawing;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// How the image viewer scales the page it shows: fitted to the window, its width or height, at a
    /// percentage, or showing one region (a zoom field's view region). Two options are the same zoom when
    /// action, percent and region are equal.
    /// </summary>
    public class ImageZoomOption
    {
        public enum ZoomMethod
        {
            None,
            FitToPage,
            FitToWidth,
            FitToHeight,
            FitToWindow,
            FitHorizontally,
            FitVertically,
            ShowRegion
        }

        private readonly ZoomMethod zoomAction;
        private readonly int zoomPercent;
        private readonly Rectangle zoomRegion;

        public ImageZoomOption(ZoomMethod zoomAction)
            : this(zoomAction, 100)
        {
        }

        public ImageZoomOption(ZoomMethod zoomAction, int zoomPercent)
        {
            this.zoomAction = zoomAction;
            this.zoomPercent = zoomPercent;
            this.zoomRegion = Rectangle.Empty;
        }

        public ImageZoomOption(ZoomMethod zoomAction, Rectangle zoomRegion)
            : this(zoomAction, 100)
        {
            this.zoomRegion = zoomRegion;
        }

        public ZoomMethod ZoomAction
        {
            get { return zoomAction; }
        }

        /// <summary>
        /// The scale in percent; used when ZoomAction is None.
        /// </summary>
        public int ZoomPercent
        {
            get { return zoomPercent; }
        }

        /// <summary>
        /// The region of the page to show; used when ZoomAction is ShowRegion.
        /// </summary>
        public Rectangle ZoomRegion
        {
            get { return zoomRegion; }
        }
    }

    /// <summary>
    /// The zoom of an image viewer that the capture program sets: the zoom it opens pages with and the
    /// zoom of the page shown now.
    /// </summary>
    public interface IImageViewerToolsEx : IImageViewerTools
    {
        ImageZoomOption DefaultZoom { get; set; }

        ImageZoomOption CurrentZoom { get; set; }
    }
}
