using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Full-screen window of the slide show: the current processed page's image with its label. Calls from
    /// the slide show's worker thread are marshalled to the window's thread.
    /// </summary>
    public class FullScreenSlideShow : Form
    {
        readonly PictureBox uxImage = new PictureBox();
        readonly Label uxLabel = new Label();

        public FullScreenSlideShow()
        {
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            BackColor = Color.Black;
            ShowInTaskbar = false;
            KeyPreview = true;
            uxImage.Dock = DockStyle.Fill;
            uxImage.SizeMode = PictureBoxSizeMode.Zoom;
            uxLabel.Dock = DockStyle.Bottom;
            uxLabel.ForeColor = Color.White;
            uxLabel.TextAlign = ContentAlignment.MiddleCenter;
            uxLabel.Height = 24;
            Controls.Add(uxImage);
            Controls.Add(uxLabel);
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Hide(); };
        }

        /// <summary>A fit (to the page, width, height or window) scales the page to the screen; no zoom shows it at its own size, centred.</summary>
        public void SetZoomFit(ImageZoomOption zoom)
        {
            bool fit = zoom != null && zoom.ZoomAction != ImageZoomOption.ZoomMethod.None;
            uxImage.SizeMode = fit ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.CenterImage;
        }

        /// <summary>Shows the image file with its label.</summary>
        public void SetItem(string fileName, string label, Page page)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string, string, Page>(SetItem), fileName, label, page);
                return;
            }
            Image old = uxImage.Image;
            uxImage.Image = File.Exists(fileName) ? LoadImage(fileName) : null;
            if (old != null)
                old.Dispose();
            uxLabel.Text = label;
        }

        /// <summary>Reads the file into memory, so the file is not held open while shown.</summary>
        static Image LoadImage(string fileName)
        {
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(fileName)))
            using (Image image = Image.FromStream(stream))
                return new Bitmap(image);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && uxImage.Image != null)
                uxImage.Image.Dispose();
            base.Dispose(disposing);
        }
    }
}
