using System;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Provides methods to support manipulating items on a tree.
/// </summary>
public interface ISessionTreeViewer : IBackendItemWithKey, IBackendItem, ISessionTree
{
    /// <summary>
    /// A property of the viewer's control by name ("IsControlSelected"), else the default.
    /// </summary>
    object GetControlProperty( string propertyName, object defaultValue );

    /// <summary>
    /// Sets the Session whose items we are displaying on the tree.
    /// </summary>
    /// <param name="session">Session we are loading items for.</param>
    void SetSession( ISession session );

    /// <summary>
    /// Adds an item to the end of the collection.
    /// </summary>
    /// <param name="parent">Parent to add the item.</param>
    /// <param name="item">Item to add.</param>
    void AddItem( ISessionItem parent, ISessionItem item );

    /// <summary>
    /// Removes the item from the collection.
    /// </summary>
    /// <param name="item">Item to remove.</param>
    void RemoveItem( ISessionItem item );

    /// <summary>
    /// Inserts the item into the parent's list at the index specified.
    /// </summary>
    /// <param name="parent">Parent item to insert into.</param>
    /// <param name="item">Item to insert.</param>
    /// <param name="index">Index to insert at.</param>
    void InsertItem( ISessionItem parent, ISessionItem item, int index );

    /// <summary>
    /// Moves the item from one list to another.
    /// </summary>
    /// <param name="child">Item to move.</param>
    /// <param name="newParent">New parent collection.</param>
    /// <param name="index">Index to insert item at.</param>
    void MoveItem( ISessionItem child, ISessionItem newParent, int index );

    /// <summary>
    /// Gets/Sets the selected item
    /// </summary>
    ISessionItem? SelectedItem { get; set; }

    /// <summary>
    /// Updates the display for a single item.
    /// </summary>
    /// <param name="item">Item to update.</param>
    void UpdateItem( ISessionItem item );

    /// <summary>
    /// Allows the item to be renamed.
    /// </summary>
    /// <param name="item">Item to be renamed.</param>
    void RenameItem( ISessionItem item );

    /// <summary>
    /// Changes the item's type to something else
    /// </summary>
    /// <param name="item">Item to change</param>
    /// <param name="newItem">Item to change to </param>
    void ChangeItem( ISessionItem item, ISessionItem newItem );

    /// <summary>
    /// Distance of the tree's splitter; it has a setter, so a stored layout can be applied back.
    /// </summary>
    int TreeSplitterDistance { get; set; }

    /// <summary>
    /// Callback to update the enable state of the document menu
    /// </summary>
    TreeToggleState ToggleState { get; set; }

    /// <summary>
    /// Reports when the UI has stolen the focus
    /// </summary>
    event EventHandler<Obnevio.EventArgs<Control>> StoleFocus;
}

/// <summary>
/// Extended items to Session Tree Viewer
/// </summary>
public interface ISessionTreeViewer2: ISessionTreeViewer, IBackendItemWithKey, IBackendItem
{
    /// <summary>
    /// Reports if the tree is editing an individual item's name
    /// </summary>
    bool IsEditingItem { get; }

    /// <summary>
    /// Reports if the tree has an active drag item
    /// </summary> 
    bool IsDraggingItem { get; }
}

/// <summary>
/// Views the tree toggles between. The chosen value travels through ToggleState, whose callback
/// sets the enable state of the document menu.
/// </summary>
public enum TreeToggleState
{
    Configuration,
    Revision,
    /// <summary>
    /// Split comes after the two single views. Values number from zero in declaration order, so
    /// adding a member before Split changes its number.
    /// </summary>
    Split
}
