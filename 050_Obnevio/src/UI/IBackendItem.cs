using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// An item provided by an <see cref="IBackend"/>.
    /// </summary>
    public interface IBackendItem
    {
        /// <summary>
        /// Title of the item.
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// Description of the item.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Image of the item.
        /// </summary>
        Image Image { get; }
        /// <summary>
        /// Whether the item is shown as a tabbed document.
        /// </summary>
        bool IsTabbedDocument { get; }
        /// <summary>
        /// Whether the item is visible.
        /// </summary>
        bool Visible { get; set; }
        /// <summary>
        /// The control that displays the item.
        /// </summary>
        Control Control { get; }
        /// <summary>
        /// Key that identifies the item.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// The title changed.
        /// </summary>
        event TitleChangedEventHandler TitleChanged;
        /// <summary>
        /// The description changed.
        /// </summary>
        event DescriptionChangedEventHandler DescriptionChanged;
        /// <summary>
        /// The visibility changed.
        /// </summary>
        event EventHandler VisibleChanged;
    }
}
