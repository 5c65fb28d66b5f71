namespace Obnevio.QuickFields.Processes.UI
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog box used to get the color to use when redacting.
    /// </summary>
    public partial class RedactionColorDialog : Form
    {
        /// <summary>
        /// Initializes a new instance of the RedactionColorDialog class.  Defaults
        /// to black redaction.
        /// </summary>
        public RedactionColorDialog()
        {
            this.InitializeComponent();
            this.Color = Color.Black;
        }

        /// <summary>
        /// Initializes a new instance of the RedactionColorDialog class.
        /// </summary>
        /// <param name="color">The color initially selected.</param>
        public RedactionColorDialog(Color color)
        {
            this.InitializeComponent();
            this.Color = color;
        }

        /// <summary>
        /// Gets or sets the color selected.
        /// </summary>
        public Color Color
        {
            get
            {
                // The getter can only return White or Black, whatever colour was set.
                return (this.uxWhiteRedaction.Checked) ? Color.White : Color.Black;
            }

            set
            {
                // Only an exact match with Color.White selects white, and every other colour
                // becomes black. Color equality also compares the named-colour identity, so a
                // white built with FromArgb(255, 255, 255) shows as black.
                bool white = value == Color.White;
                this.uxWhiteRedaction.Checked = white;
                this.uxBlackRedaction.Checked = !white;
            }
        }
    }
}
