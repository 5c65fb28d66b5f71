using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// A context menu strip that uses the default renderer when one is set.
    /// </summary>
    public class ThemedContextMenuStrip : ContextMenuStrip
    {
        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemedContextMenuStrip"/> class.
        /// </summary>
        public ThemedContextMenuStrip()
            : base()
        {
            // The renderer is taken only at construction, so set DefaultRenderer before creating
            // strips.
            if (DefaultRenderer != null)
            {
                Renderer = DefaultRenderer;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemedContextMenuStrip"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public ThemedContextMenuStrip(IContainer container)
            : base(container)
        {
            if (DefaultRenderer != null)
            {
                Renderer = DefaultRenderer;
            }
        }

        #endregion Constructors


        #region Properties (1)

        /// <summary>
        /// Gets or sets the default renderer.
        /// </summary>
        /// <value>The default renderer.</value>
        public static ToolStripRenderer DefaultRenderer
        {
            get;
            // Shared by every instance; this is a separate property from the ones on
            // RtlContextMenu and ThemedToolStrip.
            set;
        }

        #endregion Properties
    }
}
