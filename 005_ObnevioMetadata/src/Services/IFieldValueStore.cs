namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// The IFieldValueStore interface.
    /// </summary>
    public interface IFieldValueStore
    {
        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>Field value.</returns>
        object[] this[string fieldName] { get; set; }
    }
}
