/*
 * Shows owner-drawn tooltips that pair a description with one image, or with two titled images
 * joined by an arrow. Each tip is stored under a string key. The SetToolTip overloads store an
 * ImageToolTipInfo for each key; the control overloads also bind the control to the base ToolTip
 * under its Name. When WinForms raises Popup, the handler finds the key and works out the size
 * from the padding, image size, font height and measured text. Draw then lays out the same boxes
 * inside that size. The key comes from the current field set by Show, or else from the associated
 * control's name, which both handlers reset afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Obnevio.Properties;

namespace Obnevio.UI
{
    public class ImageToolTip : ToolTip
    {
        #region Private constants
        /// <summary>
        /// Horizontal gap between the two images, wide enough to hold the arrow, which is
        /// ImageToTextSpace pixels wide.
        /// </summary>
        const int CenterSpace = 13;
        /// <summary>
        /// Vertical gap between the image row and the description; Draw also uses it as the arrow's
        /// width.
        /// </summary>
        const int ImageToTextSpace = 6;
        /// <summary>
        /// Gap between the title line and the images below it when two images are shown.
        /// </summary>
        const int TitleToImageSpace = 2;
        #endregion

        #region Private members
        /// <summary>
        /// Every image is drawn in a box of this size, unscaled and clipped, so larger images are
        /// cut off.
        /// </summary>
        private Size imageSize = new Size(68, 88);
        private Padding padding = new Padding(8, 6, 8, 6);
        private Font font;
        private TextFormatFlags flags;
        /// <summary>
        /// The default titles come from the resources. Draw only shows them when both images are
        /// present.
        /// </summary>
        private string firstImageTitle = Resources.Before;
        private string secondImageTitle = Resources.After;
        private bool useConstantWidth = true;
        /// <summary>
        /// Maps a key (a control name or a caller-chosen id) to its tip. The tooltip owns the
        /// images in it and disposes them in ClearToolTips.
        /// </summary>
        private Dictionary<string, ImageToolTipInfo> registeredToolTips;
        /// <summary>
        /// Key of the tip being shown. It is left set after Show; when it is empty, the handlers
        /// use the associated control's name just for that one event.
        /// </summary>
        private string current;
        #endregion

        #region Constructor / Dispose Method
        public ImageToolTip(bool rightToLeft) : base(rightToLeft)
        {
            // OwnerDraw makes WinForms raise Draw instead of painting the base tooltip text. That
            // text is only the key.
            this.OwnerDraw = true;
            this.Popup += new PopupEventHandler(this.ToolTip_Popup);
            this.Draw += new DrawToolTipEventHandler(this.ToolTip_Draw);
            this.registeredToolTips = new Dictionary<string, ImageToolTipInfo>();
            // Base text flags: centred, ampersands shown literally, wrapped at word breaks. The
            // Flags property adds RightToLeft when needed.
            this.flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ClearToolTips();
                // The lazily created font is a copy made with new Font, so IsSystemFont is false
                // and it is disposed here.
                if (this.font != null && !this.font.IsSystemFont)
                {
                    this.font.Dispose();
                    this.font = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public Properties
        public Size ImageSize
        {
            get
            {
                return this.imageSize;
            }
            set
            {
                this.imageSize = value;
            }
        }

        public string FirstImageTitle
        {
            get
            {
                return this.firstImageTitle;
            }
            set
            {
                this.firstImageTitle = value;
            }
        }

        public string SecondImageTitle
        {
            get
            {
                return this.secondImageTitle;
            }
            set
            {
                this.secondImageTitle = value;
            }
        }

        public bool UseConstantWidth
        {
            get
            {
                return this.useConstantWidth;
            }
            set
            {
                this.useConstantWidth = value;
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// The text flags, with RightToLeft added when the tooltip is right-to-left. Popup measures
        /// and Draw draws with the same flags, so the measured height matches the drawn text.
        /// </summary>
        private TextFormatFlags Flags
        {
            get
            {
                if (this.RightToLeft)
                {
                    return this.flags | TextFormatFlags.RightToLeft;
                }
                return this.flags;
            }
        }

        /// <summary>
        /// The font is created on first use and reused after that. Popup and Draw both use its
        /// Height for the title line, so the layouts agree.
        /// </summary>
        private Font Font
        {
            get
            {
                if (this.font == null)
                {
                    this.font = new Font(SystemFonts.SmallCaptionFont, FontStyle.Regular);
                }
                return this.font;
            }
        }
        #endregion

        #region Public Methods
        public void SetToolTip(Control control, string description, Image image)
        {
            this.SetToolTip(control, description, image, null);
        }

        public void SetToolTip(string id, string description, Image image)
        {
            this.SetToolTip(id, description, image, null);
        }

        /// <summary>
        /// The control's Name becomes the dictionary key. That is why an empty name is rejected,
        /// and why two controls with the same name would share one entry.
        /// </summary>
        public void SetToolTip(Control control, string description, Image firstImage, Image secondImage)
        {
            if (string.IsNullOrEmpty(control.Name))
            {
                throw new ArgumentException("Controls must have a unique name in order to be registered.");
            }

            this.SetToolTip(control.Name, description, firstImage, secondImage);
            // Registers the control with the base ToolTip so hovering raises Popup. Popup then
            // finds the entry through AssociatedControl.Name, not through this text.
            this.SetToolTip(control, control.Name);
        }

        /// <summary>
        /// Adds the entry or replaces an existing one under the same key. The replaced entry's
        /// images are not disposed here.
        /// </summary>
        public void SetToolTip(string id, string description, Image firstImage, Image secondImage)
        {
            if (!this.registeredToolTips.ContainsKey(id))
            {
                this.registeredToolTips.Add(id, new ImageToolTipInfo(description, firstImage, secondImage));
            }
            else
            {
                this.registeredToolTips[id] = new ImageToolTipInfo(description, firstImage, secondImage);
            }
        }

        /// <summary>
        /// Disposes every stored image, then empties both the dictionary and the base tooltip's
        /// control bindings, so the tips cannot be used afterwards.
        /// </summary>
        public void ClearToolTips()
        {
            foreach (KeyValuePair<string, ImageToolTipInfo> tip in this.registeredToolTips)
            {
                tip.Value.Dispose();
            }

            this.registeredToolTips.Clear();
            this.RemoveAll();
        }

        /// <summary>
        /// An unknown id is ignored and nothing is shown. A known id stays in current, so later
        /// Popup and Draw events use it instead of the control name.
        /// </summary>
        public void Show(string id, IWin32Window window, Point point)
        {
            if (this.registeredToolTips.ContainsKey(id))
            {
                this.current = id;
                base.Show(id, window, point);
            }
        }

        /// <summary>
        /// Moves the entries, still holding their images, to the other tooltip without disposing
        /// them. Dictionary.Add throws if the target already holds any of the same keys. The
        /// control bindings are removed here and not copied.
        /// </summary>
        public void TransferTo(ImageToolTip newToolTipProvider)
        {
            foreach (KeyValuePair<string, ImageToolTipInfo> tip in this.registeredToolTips)
            {
                newToolTipProvider.registeredToolTips.Add(tip.Key, tip.Value);
            }

            this.registeredToolTips.Clear();
            this.RemoveAll();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Works out the tooltip size before it appears, or cancels the tooltip when there is
        /// nothing to show.
        /// </summary>
        private void ToolTip_Popup(object sender, PopupEventArgs e)
        {
            bool setBackToNull = false;
            if (string.IsNullOrEmpty(this.current))
            {
                this.current = e.AssociatedControl.Name;
                setBackToNull = true;
            }

            // Cancelling here means Draw, which indexes the dictionary directly, is only reached
            // for registered keys.
            if (!this.registeredToolTips.ContainsKey(this.current))
            {
                e.Cancel = true;
                if (setBackToNull)
                {
                    this.current = null;
                }
                return;
            }

            ImageToolTipInfo tip = this.registeredToolTips[this.current];
            // Two image columns by default. With the defaults this is 8 + 68 + 13 + 68 + 8 = 165
            // pixels.
            int width = this.padding.Left + this.ImageSize.Width + CenterSpace + this.ImageSize.Width + this.padding.Right;
            // The XOR is true when exactly one image is present. Only then, and only when constant
            // width is off, does the tip narrow to one column: 8 + 68 + 8 = 84.
            if (!this.UseConstantWidth && ((tip.FirstImage != null) ^ (tip.SecondImage != null)))
            {
                width = this.padding.Left + this.ImageSize.Width + this.padding.Right;
            }

            int height = 0;
            // With no description and no image, the tip is cancelled. Height stays 0, but e.Cancel
            // stops the tip from showing.
            if (string.IsNullOrEmpty(tip.Description))
            {
                if (!tip.HasImage)
                {
                    e.Cancel = true;
                }
                else
                {
                    height = this.padding.Top + this.ImageSize.Height + this.padding.Bottom;
                }
            }
            else
            {
                // The text is measured inside the chosen width minus the horizontal padding, with
                // unlimited height, so word wrapping sets the height.
                int descriptionHeight = TextRenderer.MeasureText(tip.Description, this.Font, new Size(width - this.padding.Horizontal, int.MaxValue), this.Flags).Height;
                if (!tip.HasImage)
                {
                    height = this.padding.Top + descriptionHeight + this.padding.Bottom;
                }
                else
                {
                    height = this.padding.Top + this.ImageSize.Height + ImageToTextSpace + descriptionHeight + this.padding.Bottom;
                }
            }

            // With two images, a title line is added above them. With the defaults and no
            // description, the height is 6 + 88 + 6 + Font.Height + 2.
            if (tip.FirstImage != null && tip.SecondImage != null)
            {
                height += this.Font.Height + TitleToImageSpace;
            }

            e.ToolTipSize = new Size(width, height);
            if (setBackToNull)
            {
                this.current = null;
            }
        }

        /// <summary>
        /// Paints the tip at the size set in Popup. It works out the same offsets so the images,
        /// titles and text land in the space reserved for them.
        /// </summary>
        private void ToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            bool setBackToNull = false;
            if (string.IsNullOrEmpty(this.current))
            {
                this.current = e.AssociatedControl.Name;
                setBackToNull = true;
            }

            e.DrawBackground();
            e.DrawBorder();

            ImageToolTipInfo tip = this.registeredToolTips[this.current];
            if (!tip.HasImage)
            {
                // Text-only tips drop horizontal centring, so the text starts at the reading-order
                // edge inside the padding.
                TextFormatFlags flags = this.Flags & ~TextFormatFlags.HorizontalCenter;
                TextRenderer.DrawText(e.Graphics, tip.Description, this.Font, new Rectangle(this.padding.Left, this.padding.Top, e.Bounds.Width - this.padding.Horizontal, e.Bounds.Height - this.padding.Vertical), this.ForeColor, flags);
            }
            else
            {
                bool drawTwoImages = tip.SecondImage != null && tip.FirstImage != null;
                if (!drawTwoImages)
                {
                    // Exactly one image is present here, so whichever one is not null is drawn.
                    Image currentImage = tip.SecondImage == null ? tip.FirstImage : tip.SecondImage;
                    // The single image is centred horizontally. For the 165-pixel width: (165 -
                    // 68) / 2 = 48.
                    Rectangle rectangle = new Rectangle(((e.Bounds.Width - this.ImageSize.Width) / 2), this.padding.Top, this.ImageSize.Width, this.ImageSize.Height);
                    // The border is drawn one pixel outside the image box so it surrounds the
                    // image without covering it.
                    e.Graphics.DrawRectangle(Pens.Black, rectangle.X - 1, rectangle.Y - 1, rectangle.Width + 1, rectangle.Height + 1);
                    e.Graphics.DrawImageUnscaledAndClipped(currentImage, rectangle);
                }
                else
                {
                    Rectangle firstRectangle = new Rectangle(this.padding.Left, this.padding.Top + this.Font.Height + TitleToImageSpace, this.ImageSize.Width, this.ImageSize.Height);
                    e.Graphics.DrawRectangle(Pens.Black, firstRectangle.X - 1, firstRectangle.Y - 1, firstRectangle.Width + 1, firstRectangle.Height + 1);
                    // In right-to-left layout the images swap columns, so the first image sits on
                    // the right and the arrow points left toward the second.
                    e.Graphics.DrawImageUnscaledAndClipped(this.RightToLeft ? tip.SecondImage : tip.FirstImage, firstRectangle);

                    Rectangle secondRectangle = new Rectangle(this.padding.Left + this.ImageSize.Width + CenterSpace, this.padding.Top + this.Font.Height + TitleToImageSpace, this.ImageSize.Width, this.ImageSize.Height);
                    e.Graphics.DrawRectangle(Pens.Black, secondRectangle.X - 1, secondRectangle.Y - 1, secondRectangle.Width + 1, secondRectangle.Height + 1);
                    e.Graphics.DrawImageUnscaledAndClipped(this.RightToLeft ? tip.FirstImage : tip.SecondImage, secondRectangle);

                    // Draw Arrow
                    const int size = ImageToTextSpace;
                    const int arrowHeight = size * 2;
                    // The arrow is centred in the gap: 8 + 68 + (13 - 6) / 2 = 79 with the
                    // defaults. Its top is set so the 12-pixel-high triangle is vertically centred
                    // on the images.
                    int lineX = this.padding.Left + this.ImageSize.Width + (CenterSpace - size) / 2;
                    int lineY = this.padding.Top + this.Font.Height + TitleToImageSpace + (this.ImageSize.Height - arrowHeight) / 2;
                    Point[] points = new Point[0];

                    if (this.RightToLeft)
                    {
                        // Right-to-left triangle: a vertical edge on the right, with the tip
                        // pointing left by size pixels.
                        points = new Point[] { new Point(lineX + size, lineY), new Point(lineX + size, lineY + arrowHeight), new Point(lineX, lineY + arrowHeight / 2) };
                    }
                    else
                    {
                        // Left-to-right triangle, shifted one pixel right: a vertical edge on the
                        // left, with the tip pointing right.
                        points = new Point[] { new Point(lineX + 1, lineY), new Point(lineX + 1, lineY + arrowHeight), new Point(lineX + size + 1, lineY + arrowHeight / 2) };
                    }

                    e.Graphics.FillPolygon(Brushes.Black, points);

                    // Draw Titles
                    TextRenderer.DrawText(e.Graphics, this.RightToLeft ? this.SecondImageTitle : this.FirstImageTitle, this.Font, new Rectangle(this.padding.Left, this.padding.Top, this.ImageSize.Width, this.Font.Height), this.ForeColor, this.Flags | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                    // The titles are single lines cut short with an ellipsis to one image width.
                    // They swap sides in right-to-left layout, like the images.
                    TextRenderer.DrawText(e.Graphics, this.RightToLeft ? this.FirstImageTitle : this.SecondImageTitle, this.Font, new Rectangle(this.padding.Left + this.ImageSize.Width + CenterSpace, this.padding.Top, this.ImageSize.Width, this.Font.Height), this.ForeColor, this.Flags | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                }

                if (!String.IsNullOrEmpty(tip.Description))
                {
                    // The description starts below the images, plus the title line when two images
                    // are shown. This follows the height built up in Popup.
                    int descriptionTop = this.padding.Top + ((drawTwoImages) ? this.Font.Height + TitleToImageSpace : 0) + this.ImageSize.Height + ImageToTextSpace;
                    TextRenderer.DrawText(e.Graphics, tip.Description, this.Font, new Rectangle(this.padding.Left, descriptionTop, e.Bounds.Width - this.padding.Horizontal, e.Bounds.Height - descriptionTop), this.ForeColor, this.Flags);
                }
            }

            if (setBackToNull)
            {
                this.current = null;
            }
        }
        #endregion

        #region ImagePair Class
        /// <summary>
        /// Holds one tip's description and its up to two images. Disposing it disposes both images.
        /// </summary>
        private class ImageToolTipInfo : IDisposable
        {
            private string description;
            private Image firstImage;
            private Image secondImage;

            public ImageToolTipInfo()
            {
            }

            public ImageToolTipInfo(string description, Image firstImage, Image secondImage)
            {
                this.description = description;
                this.firstImage = firstImage;
                this.secondImage = secondImage;
            }

            public string Description
            {
                get
                {
                    return this.description;
                }
                set
                {
                    this.description = value;
                }
            }

            public Image FirstImage
            {
                get
                {
                    return this.firstImage;
                }
                set
                {
                    this.firstImage = value;
                }
            }

            public Image SecondImage
            {
                get
                {
                    return this.secondImage;
                }
                set
                {
                    this.secondImage = value;
                }
            }

            /// <summary>
            /// True when at least one image is set. Popup and Draw use it to choose between the
            /// text-only and image layouts.
            /// </summary>
            public bool HasImage
            {
                get
                {
                    return this.secondImage != null || this.firstImage != null;
                }
            }

            #region IDisposable Members

            /// <summary>
            /// The fields are set to null after each Dispose, so a second call does not dispose the
            /// images again.
            /// </summary>
            public void Dispose()
            {
                if (this.firstImage != null)
                {
                    this.firstImage.Dispose();
                    this.firstImage = null;
                }

                if (this.secondImage != null)
                {
                    this.secondImage.Dispose();
                    this.secondImage = null;
                }
            }
            #endregion
        }
        #endregion
    }
}
