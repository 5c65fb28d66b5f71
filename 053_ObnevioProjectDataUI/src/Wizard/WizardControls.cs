using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI.Wizard
{
    // InfoPage and Header of the wizard framework, which the core library (Obnevio.UI.Wizard) lacks;
    // the data-source pages of this assembly are the first to use them.

    /// <summary>
    /// A panel with a picture at its left, for a wizard's first and last pages.
    /// </summary>
    public class InfoPage : Panel
    {
        private Image image;

        public InfoPage()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        /// <summary>
        /// Whether the picture moves to the right for right-to-left languages.
        /// </summary>
        [DefaultValue(false)]
        public bool RightToLeftLayout { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
            {
                int x = RightToLeftLayout && RightToLeft == RightToLeft.Yes ? Width - image.Width : 0;
                e.Graphics.DrawImage(image, x, 0, image.Width, image.Height);
            }
        }
    }

    /// <summary>
    /// The header of a wizard page: a band with its picture at the right and the controls put on it.
    /// </summary>
    public class Header : Panel
    {
        private Image image;

        public Header()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        /// <summary>
        /// Whether the picture moves to the left for right-to-left languages.
        /// </summary>
        [DefaultValue(false)]
        public bool RightToLeftLayout { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
            {
                int x = RightToLeftLayout && RightToLeft == RightToLeft.Yes ? 0 : Width - image.Width;
                e.Graphics.DrawImage(image, x, (Height - image.Height) / 2, image.Width, image.Height);
            }
        }
    }
}
