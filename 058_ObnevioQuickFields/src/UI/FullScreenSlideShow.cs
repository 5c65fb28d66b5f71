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
        readonly Panel uxView = new Panel();
        Obnevio.UI.ImageZoomFit zoomFit = Obnevio.UI.ImageZoomFit.FitHorizontally;

        public FullScreenSlideShow()
        {
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            BackColor = Color.Black;
            ShowInTaskbar = false;
            KeyPreview = true;
            uxView.Dock = DockStyle.Fill;
            uxView.AutoScroll = true;
            uxView.Controls.Add(uxImage);
            uxView.Resize += (s, e) => LayoutImage();
            uxImage.SizeMode = PictureBoxSizeMode.Zoom;
            uxLabel.Dock = DockStyle.Bottom;
            uxLabel.ForeColor = Color.White;
            uxLabel.TextAlign = ContentAlignment.MiddleCenter;
            uxLabel.Height = 24;
            Controls.Add(uxView);
            Controls.Add(uxLabel);
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Hide(); };
        }

        /// <summary>The page fills the width of the screen (scrolling down when taller) or its height.</summary>
        public void SetZoomFit(Obnevio.UI.ImageZoomFit zoom)
        {
            zoomFit = zoom;
            LayoutImage();
        }

        /// <summary>Sizes the page to the chosen side of the screen, keeping its proportions, and centres it.</summary>
        void LayoutImage()
        {
            Image image = uxImage.Image;
            Size view = uxView.ClientSize;
            uxView.AutoScrollPosition = Point.Empty;
            if (image == null || image.Width == 0 || image.Height == 0)
            {
                uxImage.Bounds = new Rectangle(Point.Empty, view);
                return;
            }
            Size size = zoomFit == Obnevio.UI.ImageZoomFit.FitVertically
                ? new Size(Math.Max(1, (int)((long)image.Width * view.Height / image.Height)), view.Height)
                : new Size(view.Width, Math.Max(1, (int)((long)image.Height * view.Width / image.Width)));
            uxImage.Bounds = new Rectangle(Math.Max(0, (view.Width - size.Width) / 2), Math.Max(0, (view.Height - size.Height) / 2), size.Width, size.Height);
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
            LayoutImage();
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
