namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Allows an item to be stored back to the repository.
/// </summary>
public interface IStorageItem
{
    /// <summary>
    /// Gets/Sets the name of the xml file representing this tag
    /// in the repository.
    /// </summary>
    /// <remarks>
    /// Unless this item is a tag, this property should not be set
    /// and instead the SessionManager should
    /// set it via <see cref="Id"/>.
    /// </remarks>
    string XmlFile { get; set; }

    /// <summary>
    /// Gets/Sets the object's id in the repository or database.
    /// </summary>
    string Id { get; set; }

    /// <summary>
    /// Deletes the item from the local cache.
    /// </summary>
    void Delete();

    /// <summary>
    /// Determines if this item can be stored or it should
    /// just be thrown away or otherwise not stored.
    /// </summary>
    bool CanStore { get; }

    /// <summary>
    /// Indicates if this item is modified and still needs saved.
    /// </summary>
    bool IsModified { get; }

    /// <summary>
    /// Marks the item as modified.
    /// </summary>
    /// <remarks>
    /// This method should not be called unless absolutely necessary.
    /// </remarks>
    void MarkModified();

    /// <summary>
    /// Saves the item to the cache.
    /// </summary>
    /// <returns></returns>
    bool Save();
}
