using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// One command link of a <see cref="LinkCommandList"/>: the command's key, text, image, description and click
    /// handler, whether it is enabled, and the height and text extent it takes at the list's width.
    /// </summary>
    public class LinkCommandItem
    {
        private readonly LinkCommandList owner;
        private int height;
        private Rectangle textExtent;

        public LinkCommandItem(LinkCommandList owner, string key, string text, Image image, string description, EventHandler clickHandler)
        {
            this.owner = owner;
            this.Key = key;
            this.Text = text;
            this.Image = image;
            this.Description = description;
            this.ClickHandler = clickHandler;
            this.Enabled = true;
            this.UpdateHeight();
        }

        /// <summary>The key of the command the link runs.</summary>
        public string Key { get; private set; }

        public string Text { get; private set; }

        public Image Image { get; private set; }

        public string Description { get; private set; }

        public EventHandler ClickHandler { get; private set; }

        public bool Enabled { get; set; }

        /// <summary>The height of the link: its wrapped text, or its image when that is taller.</summary>
        public int Height
        {
            get { return this.height; }
        }

        /// <summary>The part of the link's row its text covers, in the list's coordinates along x.</summary>
        public Rectangle TextExtent
        {
            get { return this.textExtent; }
        }

        /// <summary>Measures the text again at the list's current width and font.</summary>
        public void UpdateHeight()
        {
            int imageWidth = this.Image == null ? 0 : this.Image.Width;
            int width = Math.Max(1, this.owner.Width - LinkCommandList.LinkIndent - imageWidth);
            Size size = TextRenderer.MeasureText(this.Text ?? string.Empty, this.owner.LinkFont, new Size(width, int.MaxValue), TextFormatFlags.WordBreak);
            this.height = Math.Max(size.Height, this.Image == null ? 0 : this.Image.Height);
            int x = this.owner.RightToLeft == RightToLeft.No ? LinkCommandList.LinkIndent + imageWidth : this.owner.Width - LinkCommandList.LinkIndent - imageWidth - Math.Min(size.Width, width);
            this.textExtent = new Rectangle(x, 0, Math.Min(size.Width, width), size.Height);
        }
    }
}
