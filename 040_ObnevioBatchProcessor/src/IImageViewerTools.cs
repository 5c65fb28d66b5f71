namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides toolbar methods for image viewer.
    /// </summary>
    public interface IImageViewerTools
    {
        /// <summary>
        /// Zooms in to the given area encoded in x,y and width, height.
        /// </summary>
        /// <param name="x">X of top-left corner of image.</param>
        /// <param name="y">Y of top-left corner of image.</param>
        /// <param name="width">Width of the zoom area.</param>
        /// <param name="height">Height of the zoom area.</param>
        void Zoom(int x, int y, int width, int height);
    }
}
