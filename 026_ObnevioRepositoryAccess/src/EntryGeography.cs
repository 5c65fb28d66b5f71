namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents the geography object properties in an <see cref="EntryCustomColumn" />.
    /// </summary>
    [System.Serializable]
    public class EntryGeography
    {
        /// <summary>
        /// Gets or sets the geography object as a WKB byte array.
        /// </summary>
        public byte[] GeoObject { get; set; }

        /// <summary>
        /// Gets or sets the geography object as a well-known text string.
        /// </summary>
        public string Text { get; set; }
    }
}
