using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.UI.Viewer
{
    /// <summary>
    /// A viewer that displays an item in its panels.
    /// </summary>
    public interface IViewer : IList<ViewerPanel>, IViewerLayoutDesign, IBackendItem
    {
        /// <summary>
        /// Gets the <see cref="ViewerPanel"/> at the specified key.
        /// </summary>
        ViewerPanel this[string key] { get; }

        /// <summary>
        /// Finds the panel.
        /// </summary>
        /// <param name="key">The key.</param>
        ViewerPanel FindPanel(string key);

        /// <summary>
        /// Gets or sets the panel1.
        /// </summary>
        /// <value>The panel1.</value>
        ViewerPanel Panel1 { get; set; }

        /// <summary>
        /// Gets or sets the panel2.
        /// </summary>
        /// <value>The panel2.</value>
        ViewerPanel Panel2 { get; set; }

        /// <summary>
        /// Gets or sets the key of panel 1
        /// </summary>
        string Panel1Key { get; set; }

        /// <summary>
        /// Gets or sets the key of panel 2
        /// </summary>
        string Panel2Key { get; set; }

        /// <summary>
        /// Gets the view item designer.
        /// </summary>
        /// <value>The view item designer.</value>
        ViewItemDesigner ViewDesigner { get; }

        /// <summary>
        /// Views the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="options">The options.</param>
        void ViewItem(object item, ViewerOptions options);

        /// <summary>
        /// Gets the service.
        /// </summary>
        T GetService<T>();

        /// <summary>
        /// Gets the panel service.
        /// </summary>
        T GetPanelService<T>();

        /// <summary>
        /// Gets the current options.
        /// </summary>
        /// <value>The current options.</value>
        ViewerOptions CurrentOptions { get; }
    }
}
