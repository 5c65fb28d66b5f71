using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// The mark beside an input of an options page that tells whether its value is valid: it shows an
    /// error sign while it holds error messages (their text as its tooltip, all of them in a message
    /// box when clicked), a grey sign while the value is still loading, and hides otherwise.
    /// </summary>
    public class ValidationButton : FlatButton
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string[] errorMessages = new string[0];
        private bool isLoading;

        public ValidationButton()
        {
            DrawBorder = false;
            Size = new Size(16, 16);
            Visible = false;
        }

        /// <summary>
        /// The text of the errors, one a line; empty when the value is valid. Setting it sets one error.
        /// </summary>
        public string ErrorMessage
        {
            get { return string.Join("\n", errorMessages); }
            set { ErrorMessages = string.IsNullOrEmpty(value) ? null : new string[] { value }; }
        }

        /// <summary>
        /// The errors of the value; none when it is valid.
        /// </summary>
        public string[] ErrorMessages
        {
            get { return errorMessages; }
            set
            {
                errorMessages = value ?? new string[0];
                UpdateState();
            }
        }

        /// <summary>
        /// Whether the value is still being loaded, so it cannot be judged yet.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                UpdateState();
            }
        }

        private void UpdateState()
        {
            toolTip.SetToolTip(this, isLoading ? string.Empty : ErrorMessage);
            Visible = isLoading || errorMessages.Length > 0;
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!isLoading && errorMessages.Length > 0)
            {
                MessageBox.Show(FindForm(), ErrorMessage, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int alpha = Enabled ? 255 : DisabledAlpha;
            Rectangle bounds = new Rectangle(0, 0, Math.Min(Width, Height) - 1, Math.Min(Width, Height) - 1);
            using (Brush brush = new SolidBrush(Color.FromArgb(alpha, isLoading ? Color.Gray : Color.Red)))
            using (Pen pen = new Pen(Color.FromArgb(alpha, Color.White), 2))
            {
                e.Graphics.FillEllipse(brush, bounds);
                int c = bounds.Width / 2;
                if (isLoading)
                {
                    // Three dots: the value is on its way.
                    for (int x = c - 4; x <= c + 4; x += 4)
                        e.Graphics.DrawLine(pen, x, c, x + 1, c);
                }
                else
                {
                    e.Graphics.DrawLine(pen, c, 3, c, bounds.Height - 6);
                    e.Graphics.DrawLine(pen, c, bounds.Height - 4, c, bounds.Height - 3);
                }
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
