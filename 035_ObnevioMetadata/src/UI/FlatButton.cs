using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Represents an image-based flat button control.
    /// </summary>
    public class FlatButton : RtlUserControl
    {
        #region Enums
        /// <summary>
        /// Describes how a FlatButton control appears when disabled.
        /// </summary>
        public enum DisabledDrawStyle
        {
            /// <summary>
            /// Draws the disabled version of the image, if it exists.
            /// </summary>
            AlternateImage = 3,

            /// <summary>
            /// Draws the image as if it were enabled.
            /// </summary>
            Enabled = 0,

            /// <summary>
            /// Fades the image to the image background, simulating a faded image.
            /// </summary>
            Fade = 2,

            /// <summary>
            /// Creates a grayed out image using the ControlPaint.DrawImageDisabled method.
            /// </summary>
            GrayedOut = 1,
        }
        #endregion

        #region Fields
        private IContainer components;
        private const int border = 1;
        private bool autoSize;
        private Image image;
        private Image disabledImage;
        private bool stretchImage;

        #region Tracks State
        private bool pressed;
        private bool hot;
        #endregion

        private Size size = new Size(18, 18);
        private Size defaultImageSize = new Size(16, 16);
        private DisabledDrawStyle disabledStyle = DisabledDrawStyle.Fade;
        #endregion

        #region Constructor
        /// <summary>
        /// The designer sets the size to 18x18 before these lines, so size starts at 18x18 and
        /// defaultImageSize at 16x16 (18 minus the one-pixel border on each side).
        /// </summary>
        public FlatButton()
            : base()
        {
            InitializeComponent();
            DoubleBuffered = true;
            this.HotColor = SystemColors.ControlDark;
            this.PressedColor = SystemColors.ControlDarkDark;
            this.BorderColor = Color.Black;
            this.DisabledAlpha = 200;
            this.DrawBorder = true;
            this.TreatDoubleClicksAsTwoSingleClicks = true;
            size = this.Size;
            defaultImageSize = new Size(this.Width - 2, this.Height - 2);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether the image is stretched to fit the button when drawing.
        /// </summary>
        public bool StretchImage
        {
            get { return stretchImage; }
            set
            {
                if (stretchImage != value)
                {
                    stretchImage = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets if the size of the button automatically adjusts to the size of the button's
        /// image.
        /// </summary>
        public bool AutoSize
        {
            get { return autoSize; }
            set
            {
                if (autoSize != value)
                {
                    autoSize = value;
                    UpdateSize();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image to display for the button.
        /// </summary>
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                if (AutoSize)
                {
                    Size savedSize = size;
                    UpdateSize();
                    size = savedSize;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the image to display when the button is disabled and when DisabledStyle is set to AlternateImage.
        /// </summary>
        public Image DisabledImage
        {
            get
            {
                return disabledImage;
            }
            set
            {
                disabledImage = value;
                // Only a disabled button shows this image, so an enabled one does not need a
                // repaint.
                if (!Enabled)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the method used to draw the button when the button is disabled.
        /// </summary>
        public DisabledDrawStyle DisabledStyle
        {
            get { return disabledStyle; }
            set
            {
                disabledStyle = value;
                // The style only affects disabled drawing, so an enabled button does not need a
                // repaint.
                if (!Enabled)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the alpha to use for drawing when the button is disabled.
        /// </summary>
        public byte DisabledAlpha { get; set; }

        /// <summary>
        /// Gets or sets the color to use for the button when the mouse is hovering over the control.
        /// </summary>
        public Color HotColor { get; set; }

        /// <summary>
        /// Gets or sets the color to use for the button when the mouse is pressed above the control.
        /// </summary>
        public Color PressedColor { get; set; }

        /// <summary>
        /// Gets or sets the color to use when drawing the control's border.
        /// </summary>
        public Color BorderColor { get; set; }

        /// <summary>
        /// Gets or sets whether the control's border is drawn.
        /// </summary>
        public bool DrawBorder { get; set; }

        /// <summary>
        /// Gets or sets whether double clicks should be treated as two single clicks.
        /// </summary>
        public bool TreatDoubleClicksAsTwoSingleClicks { get; set; }
        #endregion

        #region Event Methods
        /// <summary>
        /// Raises the VisibleChanged event.
        /// </summary>
        /// <param name="e">An EventArgs object that contains the event data.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // force a redraw of the button
            if (Visible)
            {
                // The disabled look is derived from the parent's back color, so the button
                // repaints whenever it becomes visible, gets a new parent, or the parent's color
                // changes.
                Invalidate();
            }
        }

        /// <summary>
        /// Raises the ParentChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Invalidate();
        }
        
        /// <summary>
        /// Raises the ParentBackColorChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            Invalidate();
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains information about the control to paint.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // DisabledImage is used only when the button is disabled and DisabledStyle is
            // AlternateImage. If that image is null, nothing is drawn and no fade is applied.
            Image imageToDraw = Enabled || DisabledStyle != DisabledDrawStyle.AlternateImage ? Image : DisabledImage;
            
            if (imageToDraw != null)
            {
                // you can specify that the image should be drawn "grayed out" when the button is disabled,
                // so call the ControlPaint DrawImageDisabled method instead of DrawImageCentered
                bool isGrayedOut = !Enabled && DisabledStyle == DisabledDrawStyle.GrayedOut;

                if (AutoSize)
                {
                    DrawImage(e.Graphics, imageToDraw, isGrayedOut);
                }
                else if (StretchImage)
                {
                    DrawImageStretched(e.Graphics, imageToDraw, isGrayedOut);
                }
                else
                {
                    DrawImageCentered(e.Graphics, imageToDraw, isGrayedOut);
                }

                // if the button is disabled and the DisabledStyle is set to fade, we need to simulate faded image drawing
                if (!Enabled && DisabledStyle == DisabledDrawStyle.Fade)
                {
                    // get the best back color to use
                    Color backColor = GetBackColor();

                    // If no opaque back color is found up the parent chain, the overlay is skipped
                    // and the image is drawn as if enabled.
                    if (backColor != Color.Transparent && backColor != Color.Empty)
                    {
                        e.Graphics.CompositingQuality = CompositingQuality.HighQuality;

                        using (Brush brush = new SolidBrush(Color.FromArgb(DisabledAlpha, backColor)))
                        {
                            e.Graphics.FillRectangle(brush, new Rectangle(0, 0, Width, Height));
                        }

                        // The compositing quality is restored because the Graphics object is
                        // shared with the rest of this paint pass.
                        e.Graphics.CompositingQuality = CompositingQuality.Default;
                    }
                }
            }

            // draw the border if it's enabled -and also draw border when control is pressed or hot(over)
            if (DrawBorder && (hot || pressed))
            {
                using (Pen pen = new Pen(BorderColor, border))
                {
                    // DrawRectangle covers one pixel more than the rectangle's width and height,
                    // so subtracting 1 keeps the right and bottom edges inside the control.
                    e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
                }
            }
            else if (TabStop && this.Focused && Enabled)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(0, 0, Width, Height), Color.Black, this.BackColor);
            }
        }

        /// <summary>
        /// Raises the EnabledChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // This clears any hover or pressed highlight, so GetBackColor can climb to the
            // parent's color for the Fade and GrayedOut styles.
            BackColor = Color.Transparent;
            Invalidate();
        }

        /// <summary>
        /// Raises the PaddingChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);

            UpdateSize();
            Invalidate();
        }

        /// <summary>
        /// Raises the GotFocus event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The button repaints when focus is gained or lost so the focus rectangle appears or
            // disappears.
            Invalidate();
        }

        /// <summary>
        /// Raises the LostFocus event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #region Mouse Events
        /// <summary>
        /// Raises the MouseEnter event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            hot = true;
            // Setting BackColor is the hover highlight itself, and it makes the control repaint.
            this.BackColor = HotColor;
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Raises the MouseLeave event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            hot = false;
            this.BackColor = Color.Transparent;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = true;
            // Focus moves to the button on press so keyboard activation and the focus rectangle
            // follow the mouse.
            Focus();
            this.BackColor = PressedColor;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the MouseDoubleClick event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (TreatDoubleClicksAsTwoSingleClicks)
            {
                // The second press of a quick pair arrives as a double-click instead of a Click,
                // so Click is raised here to make each press count.
                OnClick(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            this.BackColor = HotColor;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // if autosize and someone drags the control and somehow changes it, resize it
            if (AutoSize)
            {
                // For example, a 16x16 image with no padding gives 1*2 + 0 + 16 = 18 for each
                // side.
                Size imageSize = Image != null ? Image.Size : defaultImageSize;
                int width = border * 2 + Padding.Horizontal + imageSize.Width;
                int height = border * 2 + Padding.Vertical + imageSize.Height;

                // UpdateSize sets Size, which raises Resize again. This comparison ends that
                // second pass because the size then already matches.
                if (new Size(width, height) != Size)
                {
                    UpdateSize();
                }
            }
        }
        #endregion

        /// <summary>
        /// Processes a dialog key.
        /// </summary>
        /// <param name="keyData">One of the Keys values representing the key to process.</param>
        /// <returns>true if the key was processed by the control; otherwise, false.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // keyData includes modifier keys, so only a bare Return or Space is handled. Returning
            // true keeps the key from reaching the form, for example its AcceptButton.
            if (keyData == Keys.Return || keyData == Keys.Space)
            {
                OnClick(EventArgs.Empty);
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
        #endregion

        #region Methods
        // update the size of the control to match that of the image if it exists, else the
        // default size we setup
        private void UpdateSize()
        {
            if (AutoSize)
            {
                // The size before fitting is saved so that turning AutoSize off restores it in the
                // else branch.
                size = this.Size;

                if (Image != null)
                {
                    this.Size = new Size(
                        border * 2 + Padding.Horizontal + Image.Width,
                        border * 2 + Padding.Vertical + Image.Height);
                }
                else
                {
                    this.Size = new Size(
                        border * 2 + Padding.Horizontal + defaultImageSize.Width,
                        border * 2 + Padding.Vertical + defaultImageSize.Height);
                }
            }
            else
            {
                if (this.Size != size)
                {
                    this.Size = size;
                }
            }
        }

        /// <summary>
        /// The image is drawn at its natural size, offset by the border and the top-left padding.
        /// </summary>
        private void DrawImage(Graphics g, Image imageToDraw, bool drawGrayedOut)
        {
            Rectangle imageRect = new Rectangle(
                border + this.Padding.Left,
                border + this.Padding.Top,
                imageToDraw.Width,
                imageToDraw.Height);

            if (!drawGrayedOut)
            {
                g.DrawImageUnscaledAndClipped(imageToDraw, imageRect);
            }
            else
            {
                ControlPaint.DrawImageDisabled(g, imageToDraw, imageRect.X, imageRect.Y, GetBackColor());
            }
        }

        /// <summary>
        /// The target area is the control minus the padding and the border on each side. For
        /// example, a 20x20 control with no padding gives an 18x18 area.
        /// </summary>
        private void DrawImageStretched(Graphics g, Image imageToDraw, bool drawGrayedOut)
        {
            Rectangle imageRect = new Rectangle(
                border + this.Padding.Left,
                border + this.Padding.Top,
                this.Width - this.Padding.Horizontal - border * 2,
                this.Height - this.Padding.Vertical - border * 2);

            if (!drawGrayedOut)
            {
                g.DrawImage(imageToDraw, imageRect);
            }
            else
            {
                // have to resize the original image, drawing the image DisabledImage doesn't actually
                // draw it at the imageRect size, but at its full size, which is NOT what we want
                using (Bitmap resized = new Bitmap(imageToDraw, imageRect.Width, imageRect.Height))
                {
                    ControlPaint.DrawImageDisabled(g, resized, imageRect.X, imageRect.Y, GetBackColor());
                }
            }
        }

        private void DrawImageCentered(Graphics g, Image imageToDraw, bool drawGrayedOut)
        {
            // For example, width 20, no padding and a 16-pixel image give (20 - 16) / 2 = 2.
            // Integer division puts any odd leftover pixel on the right, and an image larger than
            // the control gets a negative offset and is clipped.
            int imageX = this.Padding.Left + (this.Width - this.Padding.Horizontal - imageToDraw.Width) / 2;
            int imageY = this.Padding.Top + (this.Height - this.Padding.Vertical - imageToDraw.Height) / 2;

            if (!drawGrayedOut)
            {
                g.DrawImageUnscaledAndClipped(imageToDraw, new Rectangle(imageX, imageY, imageToDraw.Width, imageToDraw.Height));
            }
            else
            {
                ControlPaint.DrawImageDisabled(g, imageToDraw, imageX, imageY, GetBackColor());
            }
        }

        // gets the backcolor to use when drawing, taking into account transparency and such
        private Color GetBackColor()
        {
            // Outside the disabled Fade and GrayedOut styles, BackColor is returned unchanged,
            // even when it is Transparent.
            Color backColor = this.BackColor;
            
            // this is only used when the control is disabled and drawing either Fade or GrayedOut
            if (!Enabled && (DisabledStyle == DisabledDrawStyle.Fade || DisabledStyle == DisabledDrawStyle.GrayedOut))
            {
                // The loop climbs ancestors only while the color is still Transparent. It stops at
                // the first opaque one, or returns Transparent when it runs out of parents.
                for (Control parent = this.Parent; backColor == Color.Transparent && parent != null; parent = parent.Parent)
                {
                    if (parent is TabPage)
                    {
                        // tab pages (even in unselected tabs) need to be a specific color
                        backColor = SystemColors.ControlLightLight;
                    }
                    else
                    {
                        backColor = parent.BackColor;
                    }
                }
            }

            return backColor;
        }
        #endregion

        #region Designer Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // 
            // FlatButton
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FlatButton";
            this.Size = new Size(18, 18);

            this.ResumeLayout(false);
        }
        #endregion
    }
}
