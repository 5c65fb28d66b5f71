using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// Allows you to control the behavior of the ToolBox.
    /// </summary>
    public interface IToolboxSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether drag-n-drop is allowed in the Toolbox.
        /// </summary>
        bool AllowDragDrop { get; set; }

        /// <summary>Gets or sets a value indicating whether we should show a drop indicator.</summary>
        /// <value><c>true</c> if we should show a drop indicator; otherwise, <c>false</c>.</value>
        bool ShowDropIndicator { get; set; }

        /// <summary>
        /// Gets or sets the color of the drop indicator line.
        /// </summary>
        /// <value>The color of the drop indicator line.</value>
        Color DropIndicatorColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether we should cache data in the Toolbox.
        /// </summary>
        bool CacheData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether items should be sorted automatically.
        /// If turned off, items are simply added as they are encountered.
        /// Note: SortItems() can be called manually if automatic sorting is turned off.
        /// </summary>
        bool AutomaticItemSorting { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether categories should be sorted automatically.
        /// If turned off, categories are simply added as they are encountered.
        /// Note: SortCategories() can be called manually if automatic sorting is turned off.
        /// </summary>
        bool AutomaticCategorySorting { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether categories can collapse and expand by
        /// default.
        /// </summary>
        bool AllowCategoriesToCollapse { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this Toolbox expands/collapses
        /// categories when they are single clicked.
        /// </summary>
        bool SingleClickCollapsesCategories { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if items are shown as text links. When
        /// true the items' images will not be displayed.
        /// </summary>
        bool ShowItemsAsLinks { get; set; }

        /// <summary>
        /// Gets or sets the link behavior associated with ToolBoxItems when ShowItemsAsLinks is true.
        /// </summary>
        LinkBehavior LinkBehavior { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ToolBox will not provide ToolTips.
        /// </summary>
        bool DisableToolTips { get; set; }

        /// <summary>
        /// Gets or sets the tab handling.
        /// </summary>
        /// <value>The tab handling.</value>
        ToolboxTabHandling TabHandling { get; set; }

        /// <summary>
        /// Gets or sets the Label that gets displayed when a ToolBoxCategory with
        /// no ToolBoxItems gets expanded
        /// </summary>
        /// <value>The empty category messsage.</value>
        string EmptyCategoryMessage { get; set; }

        /// <summary>
        /// Gets or sets the tool tip delay.
        /// </summary>
        /// <value>The tool tip delay.</value>
        int ToolTipDelay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether we should display
        /// the Name of ToolBoxItem as its Title and the Description of the ToolBoxItem
        /// as its tool tip.
        /// </summary>
        /// <value><c>true</c> if we should use the ToolBoxItem Name/Description
        /// as a tool tip title/content; otherwise, <c>false</c>.</value>
        bool UseToolTipTitle { get; set; }
    }

    /// <summary>
    /// Options for handling tab key strokes in the Toolbox.
    /// </summary>
    public enum ToolboxTabHandling
    {
        /// <summary>
        /// Tabs wrap within a category
        /// </summary>
        WrapWithinCategory = 0,
        /// <summary>
        /// Tabs wrap within a category (the name older callers use for WrapWithinCategory).
        /// </summary>
        Categorized = WrapWithinCategory,

        /// <summary>
        /// Tabs wrap within the entire Toolbox
        /// </summary>
        Wrap = 1,

        /// <summary>
        /// Tabs will not wrap.
        /// </summary>
        NoWrapping = 2,

        /// <summary>
        /// Tabs are ignored by the Toolbox.
        /// </summary>
        Ignore = 3
    }
}
