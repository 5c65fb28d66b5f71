using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Wraps Session functions in InvokeRequired calls.
/// </summary>
public interface IItemProcessor
{
    /// <summary>
    /// Add an item to the parent.  Set ( parent item ) to null to add a new document class.
    /// </summary>
    /// <param name="parent">Parent to add item to.  Set ( parent item ) to null to add a new document class.</param>
    /// <param name="item">The item to add.</param>
    /// <returns>Index to the item.</returns>
    int AddItem(ISessionItem parent, ISessionItem item);

    /// <summary>
    /// Add an item to the parent.  Set ( parent item ) to null to add a new document class.
    /// </summary>
    /// <param name="parent">Parent to add item to.  Set ( parent item ) to null to add a new document class.</param>
    /// <param name="item">The item to add.</param>
    /// <param name="index">The index to add to.</param>
    /// <returns>Index to the item.</returns>
    int AddItem(ISessionItem parent, ISessionItem item, int index);

    /// <summary>
    /// Add an item to the parent ( parent item ) Set ( parent item ) to null to add a new document class.
    /// </summary>
    /// <param name="parent">Parent to add item to. If null the item will be added as a new document class.</param>
    /// <param name="item">The item to add.</param>
    /// <param name="options">Adding options</param>
    /// <returns></returns>
    int AddItem(ISessionItem parent, ISessionItem item, AddItemOptions options);

    /// <summary>
    /// Moves the item from one parent to another.
    /// </summary>
    /// <param name="item">Item to move.</param>
    /// <param name="newParent">New parent to move to.</param>
    /// <param name="suggestedIndex">Index to start search from.</param>
    void MoveItem(ISessionItem item, ISessionItem newParent, int suggestedIndex);

    /// <summary>
    /// Moves the item from one parent to another with the options.
    /// </summary>
    void MoveItem(ISessionItem item, ISessionItem newParent, MoveItemOptions options);

    /// <summary>
    /// Delete the item
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    bool DeleteItem(ISessionItem item);

    /// <summary>
    /// Delete the item with the options
    /// </summary>
    bool DeleteItem(ISessionItem sessionItem, DeleteItemOptions deleteOptions);

    /// <summary>
    /// Updates UI to select an item.
    /// </summary>
    /// <param name="item">The item to select.</param>
    void SelectItem(ISessionItem item);

    /// <summary>
    /// Tells the tree viewer to update itself from the item's properties.
    /// </summary>
    /// <param name="item">Item that was updated.</param>
    void UpdateItem(ISessionItem item);

    /// <summary>
    /// Tells the tree viewer to update itself from the item's properties and to change some properties on the tag.
    /// </summary>
    /// <param name="item">Item that was updated.</param>
    /// <param name="changedProperty">Property that changed.</param>
    void UpdateItem(ISessionItem item, string changedProperty);
}
