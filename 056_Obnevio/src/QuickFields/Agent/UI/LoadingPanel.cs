using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Covers a view while its data loads: a picture and a text, or the error that stopped the load.
    /// </summary>
    public class LoadingPanel : Panel
    {
        readonly PictureBox picture = new PictureBox();
        readonly Label text = new Label();

        public LoadingPanel()
        {
            this.BackColor = SystemColors.Window;
            this.picture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picture.Dock = DockStyle.Top;
            this.text.Dock = DockStyle.Fill;
            this.text.TextAlign = ContentAlignment.TopCenter;
            this.Controls.Add(this.text);
            this.Controls.Add(this.picture);
        }

        public string Message
        {
            get { return this.text.Text; }
        }

        /// <summary>
        /// True while the panel shows an error rather than loading.
        /// </summary>
        public bool DisplayingError { get; private set; }

        /// <summary>
        /// Shows the error's message in place of the loading text; null clears it.
        /// </summary>
        public void SetError(Exception error)
        {
            this.DisplayingError = error != null;
            if (error != null)
            {
                this.picture.Image = null;
                this.text.Text = error.Message;
            }
            else
            {
                this.text.Text = string.Empty;
            }
        }

        public void SetSmallPicture(Image image, string message)
        {
            this.picture.Height = 24;
            this.picture.Image = image;
            this.text.Text = message;
        }

        public void SetLargePictureVisible(Image image, string message)
        {
            this.picture.Height = 64;
            this.picture.Image = image;
            this.text.Text = message;
        }
    }
}
