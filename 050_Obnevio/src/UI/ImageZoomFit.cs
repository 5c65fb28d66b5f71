namespace Obnevio.UI
{
    /// <summary>
    /// Which side of the view an image is scaled to fill.
    /// </summary>
    public enum ImageZoomFit
    {
        /// <summary>
        /// The image fills the width of the view.
        /// </summary>
        FitHorizontally,
        /// <summary>
        /// The image fills the height of the view.
        /// </summary>
        FitVertically,
        /// <summary>
        /// The image is shown at its own size.
        /// </summary>
        ActualSize
    }
}
