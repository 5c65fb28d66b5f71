using System.Windows.Forms;

namespace Obnevio.UI.Viewer
{
    /// <summary>
    /// Controls the layout of a viewer's two panels
    /// </summary>
    public interface IViewerLayoutDesign
    {
        /// <summary>
        /// Gets or sets a value indicating whether [horizontal layout].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [horizontal layout]; otherwise, <c>false</c>.
        /// </value>
        bool HorizontalLayout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [invert panels].
        /// </summary>
        /// <value><c>true</c> if [invert panels]; otherwise, <c>false</c>.</value>
        bool InvertPanels { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [panel1 fixed].
        /// </summary>
        /// <value><c>true</c> if [panel1 fixed]; otherwise, <c>false</c>.</value>
        bool Panel1Fixed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [panel2 fixed].
        /// </summary>
        /// <value><c>true</c> if [panel2 fixed]; otherwise, <c>false</c>.</value>
        bool Panel2Fixed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [panel1 visible].
        /// </summary>
        /// <value><c>true</c> if [panel1 visible]; otherwise, <c>false</c>.</value>
        bool Panel1Visible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [panel2 visible].
        /// </summary>
        /// <value><c>true</c> if [panel2 visible]; otherwise, <c>false</c>.</value>
        bool Panel2Visible { get; set; }

        /// <summary>
        /// Gets or sets the splitter distance.
        /// </summary>
        /// <value>The splitter distance.</value>
        int SplitterDistance { get; set; }

        /// <summary>
        /// Sets the toolbars.
        /// </summary>
        /// <param name="upperToolbar">The upper toolbar.</param>
        /// <param name="lowerToolbar">The lower toolbar.</param>
        void SetToolbars(Obnevio.Project.LfToolbar upperToolbar, Obnevio.Project.LfToolbar lowerToolbar);
    }
}
