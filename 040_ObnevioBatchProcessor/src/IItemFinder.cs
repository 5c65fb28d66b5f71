namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents the methods for finding a Batch Processor item of a given type.
    /// </summary>
    public interface IItemFinder
    {
        /// <summary>
        /// Gets the item for a given text key. Null is returned if there is no item for the key.
        /// </summary>
        ISessionItem FindItem(string key);

        /// <summary>
        /// Gets the configuration item for a given text key. Null is returned if there is no item for the key.
        /// </summary>
        ISessionItem FindConfigurationItem(string key);

        /// <summary>
        /// Gets the revision item for a given text key. Null is returned if there is no item for the key.
        /// </summary>
        ISessionItem FindRevisionItem(string key);

    }
}
