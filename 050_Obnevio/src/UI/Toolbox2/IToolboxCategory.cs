using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// A ToolBoxCategory instance.
    /// </summary>
    public interface IToolboxCategory : IToolboxMember, IDisposable
    {
        /// <summary>
        /// Gets or sets a values indicating whether this category is expanded.
        /// </summary>
        /// <value><c>true</c> if this category is expanded; otherwise, <c>false</c>.</value>
        bool IsExpanded { get; set; }

        /// <summary>
        /// Gets all ToolBoxItem items that belong to this category.
        /// </summary>
        ReadOnlyCollection<IToolboxItem> Items { get; }

        /// <summary>
        /// Gets the number of visible ToolBoxItem's that belong to this category.
        /// </summary>
        int ItemCount { get; }

        /// <summary>
        /// Gets a value indicating whether this category's items can be sorted.
        /// </summary>
        /// <value><c>true</c> if this category's items can be sorted; otherwise, <c>false</c>.</value>
        bool CanSort { get; }

        /// <summary>
        /// Gets the item of this category with the given id.
        /// </summary>
        IToolboxItem this[string id] { get; }

        /// <summary>
        /// Draws this category on the passed in Graphics object.
        /// </summary>
        /// <param name="g">The Graphics object to draw on.</param>
        void Draw(Graphics g);
    }
}
