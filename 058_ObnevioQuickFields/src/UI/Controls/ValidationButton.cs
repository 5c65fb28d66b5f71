using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// The mark beside an input of an options page that tells whether its value is valid: it shows an
    /// error sign with the message as its tooltip while ErrorMessage holds text, and hides otherwise.
    /// </summary>
    public class ValidationButton : Control
    {
        private readonly ToolTip toolTip = new ToolTip(false);
        private string errorMessage = string.Empty;
        private int disabledAlpha = 128;
        private bool rightToLeftLayout;

        public ValidationButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
            Size = new Size(16, 16);
            Visible = false;
        }

        /// <summary>
        /// The text of the error; empty when the value is valid.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value ?? string.Empty;
                toolTip.SetToolTip(this, errorMessage);
                Visible = errorMessage.Length > 0;
                Invalidate();
            }
        }

        /// <summary>
        /// How opaque (0-255) the sign is drawn while the control is disabled.
        /// </summary>
        public int DisabledAlpha
        {
            get { return disabledAlpha; }
            set
            {
                disabledAlpha = Math.Max(0, Math.Min(255, value));
                Invalidate();
            }
        }

        public bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set { rightToLeftLayout = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int alpha = Enabled ? 255 : disabledAlpha;
            Rectangle bounds = new Rectangle(0, 0, Math.Min(Width, Height) - 1, Math.Min(Width, Height) - 1);
            using (Brush brush = new SolidBrush(Color.FromArgb(alpha, Color.Red)))
            using (Pen pen = new Pen(Color.FromArgb(alpha, Color.White), 2))
            {
                e.Graphics.FillEllipse(brush, bounds);
                int c = bounds.Width / 2;
                e.Graphics.DrawLine(pen, c, 3, c, bounds.Height - 6);
                e.Graphics.DrawLine(pen, c, bounds.Height - 4, c, bounds.Height - 3);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
