using Obnevio.UI;

namespace Obnevio.Project
{
    /// <summary>
    /// Represents the method that will handle the OnMenuAdded
    /// event. Passes data where the menu is added into the collection.
    /// </summary>
    /// <param name="MenuCollection"></param>
    /// <param name="menuargs"></param>
    public delegate void MenuAddedHandler(LfMenuCollection MenuCollection, LfMenuArgs menuargs);
    
    /// <summary>
    /// Represents the method that will handle the OnMenuRemoved
    /// event. Passes data where the menu is removed from the collection.
    /// </summary>
    /// <param name="MenuCollection"></param>
    /// <param name="menuargs"></param>
    public delegate void MenuRemovedHandler(LfMenuCollection MenuCollection, LfMenuArgs menuargs);

    /// <summary>
    /// Represents the method that will handle the OnMenuItemNameChange
    /// event. Passes data of the menu item name changed. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void MenuItemNameChanged(object sender, MenuItemArgs args);

    /// <summary>
    /// Represents the method that will handle the OnMenuItemTypeChange
    /// event. Passes data of the menu item that type changed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void MenuItemTypeChanged(object sender, MenuItemArgs args);
}
