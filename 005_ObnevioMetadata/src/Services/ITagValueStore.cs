namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// The ITagValueStore interface.
    /// </summary>
    public interface ITagValueStore
    {
        /// <summary>
        /// Gets or sets the tag value.
        /// </summary>
        /// <param name="tagName">Tag name.</param>
        /// <returns>The tag value.</returns>
        string this[string tagName] { get; set; }
    }
}
