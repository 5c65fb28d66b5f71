using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Obnevio.ComponentModel;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// A toolbox that holds categories of items.
    /// </summary>
    public interface IToolbox : IBackendItem, ISupportEditMenu, IWin32Window
    {
        /// <summary>
        /// Gets all visible IToolboxCategory categories that are in the Toolbox.
        /// </summary>
        ReadOnlyCollection<IToolboxCategory> Categories { get; }

        /// <summary>
        /// Gets the number of visible categories that are in the Toolbox.
        /// </summary>
        int CategoryCount { get; }

        /// <summary>
        /// Gets a value indicating whether the tool box layout has changed.
        /// </summary>
        bool HasLayoutChanged { get; }

        /// <summary>
        /// Gets an IToolboxMemberSettings settings instance that can be used to change the appearance of the item portion of the tool box.
        /// </summary>
        IToolboxMemberSettings ItemSettings { get; }

        /// <summary>
        /// gets an IToolboxMemberSettings settings instance that can be used to change the appearance of the category portion of the tool box.
        /// </summary>
        IToolboxMemberSettings CategorySettings { get; }

        /// <summary>
        /// gets an IToolboxSettings settings instance that can be used to change the behavior of the tool box.
        /// </summary>
        IToolboxSettings Settings { get; }

        /// <summary>
        /// Gets the currently selected IToolboxMember instance in the ToolBox.
        /// </summary>
        IToolboxMember SelectedMember { get; }

        /// <summary>
        /// Gets the member that is hot or null if no member is hot.
        /// </summary>
        IToolboxMember HotMember { get; }

        /// <summary>
        /// Gets the dictionary containing the images the ToolBox uses to draw items.
        /// </summary>
        IDictionary<string, Image> ImageList { get; }

        /// <summary>
        /// Gets or sets the item sorter.
        /// </summary>
        /// <value>The item sorter.</value>
        IComparer<IToolboxItem> ItemSorter { get; set; }

        /// <summary>
        /// Gets or sets the category sorter.
        /// </summary>
        /// <value>The category sorter.</value>
        IComparer<IToolboxCategory> CategorySorter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether items can be activated (double click or return).
        /// </summary>
        /// <value>
        ///     <c>true</c> if items can be activated; otherwise, <c>false</c>.
        /// </value>
        bool CanItemsBeActivated { get; set; }

        /// <summary>
        /// Gets an IToolboxCategory using its name.
        /// </summary>
        IToolboxCategory this[string name] { get; }

        /// <summary>
        /// Activates the item associated with the passed in dataKey.
        /// </summary>
        void Activate(string dataKey);

        /// <summary>
        /// Finds the item with the given id.
        /// </summary>
        /// <param name="id">The id.</param>
        IToolboxItem FindItem(string id);

        /// <summary>
        /// Sorts the passed in category.
        /// </summary>
        /// <param name="category">The category.</param>
        void SortItems(IToolboxCategory category);

        /// <summary>
        /// Sorts the categories.
        /// </summary>
        void SortCategories();

        /// <summary>Sorts the categories and then each category.</summary>
        void Sort();

        /// <summary>
        /// Removes all items and categories from the Toolbox.
        /// </summary>
        void Clear();

        /// <summary>
        /// Adds the item to the Toolbox with a unique id.
        /// </summary>
        /// <param name="name">The name that will be displayed in the UI.</param>
        /// <param name="dataKey">The dataKey that will be passed to the ToolBoxItemActivated event.</param>
        /// <param name="description">The description that will be displayed when you hover over an item.</param>
        /// <param name="category">The category.</param>
        /// <param name="imageKey">The imageKey.</param>
        /// <param name="index">The index.</param>
        IToolboxItem AddItem(string name, string dataKey, string description, string category, string imageKey, int index);

        /// <summary>
        /// Adds a category to the Toolbox with a unique category id.
        /// </summary>
        /// <param name="name">The name that will be displayed in the UI.</param>
        /// <param name="index">The index.</param>
        IToolboxCategory AddCategory(string name, int index);

        /// <summary>
        /// Writes the XML of the tool box positioning to the passed in XmlWriter
        /// </summary>
        void WriteXml(XmlWriter writer);

        /// <summary>
        /// Reads the toolbox layout from XML.
        /// </summary>
        void ReadXml(XmlReader reader);

        /// <summary>
        /// Gets the named data from the data cache
        /// </summary>
        /// <param name="key">The key.</param>
        object GetData(string key);

        /// <summary>
        /// Tells the Toolbox to stop updating its layout as the items change
        /// </summary>
        void SuspendLayoutUpdates();

        /// <summary>
        /// Tells the Toolbox to resume updating its layout
        /// </summary>
        void ResumeLayoutUpdates(bool updateLayout);
    }
}
