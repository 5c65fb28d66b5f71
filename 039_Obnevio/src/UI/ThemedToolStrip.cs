using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A custom Toolstrip
    /// </summary>
    public class ThemedToolStrip : ToolStrip
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemedToolStrip"/> class.
        /// </summary>
        public ThemedToolStrip()
        {
            // Strips built before DefaultRenderer is assigned keep the standard renderer.
            if (DefaultRenderer != null)
            {
                Renderer = DefaultRenderer;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemedToolStrip"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        public ThemedToolStrip(params ToolStripItem[] items)
            : base(items)
        {
            // The items are added by the base constructor before the renderer is replaced.
            if (DefaultRenderer != null)
            {
                Renderer = DefaultRenderer;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the default renderer.
        /// </summary>
        /// <value>The default renderer.</value>
        public static ToolStripRenderer DefaultRenderer
        {
            get;
            set;
        }

        #endregion
    }
}
