using System;
using System.Drawing;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// Allows you to interact with ToolBoxItems.
    /// </summary>
    public interface IToolboxItem : IToolboxMember, IDisposable
    {
        /// <summary>
        /// Gets the unique id of this ToolBoxItem.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Gets the id of the category containing this ToolBoxItem.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets the image that is displayed on this ToolBoxItem.
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Gets the key associated with the image that is displayed on this ToolBoxItem if there is one.
        /// </summary>
        string ImageKey { get; }

        /// <summary>
        /// Gets key that is passed to the ToolBoxItemActivated event of the Toolbox when this ToolBoxItem is activated (double clicked or pressed the ‘enter' key).
        /// </summary>
        string DataKey { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can cut.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can cut; otherwise, <c>false</c>.
        /// </value>
        bool CanCut { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can copy.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can copy; otherwise, <c>false</c>.
        /// </value>
        bool CanCopy { get; }

        /// <summary>
        /// Activates this IToolboxItem.
        /// </summary>
        void Activate();

        /// <summary>
        /// Draws this IToolboxItem on the specified g.
        /// </summary>
        /// <param name="g">The g.</param>
        void Draw(Graphics g);

        /// <summary>
        /// Cut's this item.
        /// </summary>
        void Cut();

        /// <summary>
        /// Copy's this item.
        /// </summary>
        void Copy();
    }
}
