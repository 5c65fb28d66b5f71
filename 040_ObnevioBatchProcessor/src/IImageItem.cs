namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents a session item associated with an image.
    /// </summary>
    public interface IImageItem : ISessionItem
    {
        string FileName { get; }
        /// <summary>
        /// Settable key for this image's thumbnail, kept apart from its FileName.
        /// </summary>
        string ThumbnailKey { get; set; }
    }
}
