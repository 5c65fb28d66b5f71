using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Customizable flat-like button control.
    /// </summary>
    [DefaultEvent("Clicked")]
    public class FlatButton : RtlUserControl
    {
        /// <summary>
        /// Specifies how to draw the image when the button is in a disabled state.
        /// </summary>
        public enum DisabledDrawStyle
        {
            /// <summary>
            /// Draws the button enabled, even when it is not enabled.
            /// </summary>
            Enabled,

            /// <summary>
            /// Draws the button as greyed out (default behavior).
            /// </summary>
            GrayedOut,

            /// <summary>
            /// Draws button image as faded into the background.
            /// </summary>
            Fade,

            /// <summary>
            /// Changes to the Disabled Image when disabled.
            /// </summary>
            AlternateImage
        }

        /// <summary>
        /// One-pixel border on each side. It is used both for the pen width and for the size and
        /// offset calculations.
        /// </summary>
        private const int border = 1;
        private bool autoSize;
        private Size size = new Size(18, 18);
        private Size defaultImageSize = new Size(16, 16);
        private Image image;
        private Image disabledImage;
        private DisabledDrawStyle disabledStyle = DisabledDrawStyle.Fade;
        private bool stretchImage;
        private bool pressed;
        private bool hot;
        private bool animateImage;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatButton"/> class.
        /// </summary>
        public FlatButton()
        {
            InitializeComponent();
            DoubleBuffered = true;

            // These initial values match the DefaultValue attributes, so the designer does not
            // serialize them.
            HotColor = SystemColors.ControlDark;
            PressedColor = SystemColors.ControlDarkDark;
            BorderColor = Color.Black;
            DisabledAlpha = 200;
            DrawBorder = true;
            TreatDoubleClicksAsTwoSingleClicks = true;
            AnimateImagesWithMultipleFrames = true;

            // InitializeComponent has set the size to 18x18, so size remembers 18x18 and the
            // default image area becomes 16x16.
            size = base.Size;
            defaultImageSize = new Size(base.Width - (2 * border), base.Height - (2 * border));
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image should be stretch to fit the control.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool StretchImage
        {
            get
            {
                return stretchImage;
            }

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
        /// Gets or sets a value indicating whether the control automatically changes its size to fit the image.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool AutoSize
        {
            get
            {
                return autoSize;
            }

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
        /// Gets or sets the image to be displayed on the control.
        /// </summary>
        [DefaultValue(null)]
        public virtual Image Image
        {
            get
            {
                return image;
            }

            set
            {
                if (image != value)
                {
                    // The old image must be unregistered before the field is replaced, or its
                    // frame callbacks keep invalidating this control.
                    if (animateImage)
                    {
                        animateImage = false;
                        ImageAnimator.StopAnimate(image, HandleAnimationFrameChanged);
                    }

                    image = value;

                    // Only images with several frames are animated.
                    // AnimateImagesWithMultipleFrames takes effect only the next time Image is
                    // set.
                    if (AnimateImagesWithMultipleFrames && image != null && ImageAnimator.CanAnimate(image))
                    {
                        animateImage = true;
                        ImageAnimator.Animate(image, HandleAnimationFrameChanged);
                    }

                    if (AutoSize)
                    {
                        Size savedSize = size;
                        UpdateSize();
                        size = savedSize;
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image to be displayed on the control in a disabled state.
        /// NOTE: This will only be drawn if the control is disabled and the DisabledStyle property is set to DisabledDrawStyle.AlternateImage.
        /// </summary>
        [DefaultValue(null)]
        public Image DisabledImage
        {
            get
            {
                return disabledImage;
            }

            set
            {
                // DisabledImage is only shown while disabled, so a repaint is needed only then.
                disabledImage = value;

                if (!Enabled)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the method in which the control will be drawn when it is disabled.
        /// </summary>
        [DefaultValue(DisabledDrawStyle.Fade)]
        public DisabledDrawStyle DisabledStyle
        {
            get
            {
                return disabledStyle;
            }

            set
            {
                disabledStyle = value;

                if (!Enabled)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity level used when drawing the button in a disabled state using the Fade DisabledDrawStyle.
        /// </summary>
        [DefaultValue(200)]
        public byte DisabledAlpha
        {
            // 0 leaves the image untouched and 255 covers it completely with the back colour. A
            // change is not repainted until the next paint.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the background color that will be drawn on the button when the mouse is hovering over it.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color HotColor
        {
            // Applied as BackColor on the next mouse enter or mouse up, not when set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the background color that will be drawn on the button when the left button of the mouse is depressed on the button.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlDarkDark")]
        public Color PressedColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the border color that will be used to outline the button when the mouse is hovering over it or while it is
        /// is depressed.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        public Color BorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether a border should be drawn around the button when the mouse is hovering over it
        /// or while the left button of the mouse is depressed.
        /// </summary>
        [DefaultValue(true)]
        public bool DrawBorder
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the first click of a double click should be treated as one 'click' and the
        /// second click should be treated as another 'click'.
        /// </summary>
        [DefaultValue(true)]
        public bool TreatDoubleClicksAsTwoSingleClicks
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to animate an image with multiple frames.
        /// </summary>
        /// <remarks>
        /// This does nothing if ImageAnimator.CanAnimate(image) is false.
        /// </remarks>
        [DefaultValue(true)]
        public bool AnimateImagesWithMultipleFrames
        {
            get;
            set;
        }

        /// <summary>
        /// Invokes a click on the button.
        /// </summary>
        public void PerformClick()
        {
            // Routes through OnClick, so keyboard and double-click clicks raise the same Click
            // event as a mouse click.
            OnClick(EventArgs.Empty);
        }

        /// <inheritdoc />
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (Visible)
            {
                Invalidate();
            }
        }

        /// <inheritdoc />
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // With AlternateImage and no DisabledImage, nothing is drawn for the image while
            // disabled.
            Image imageToDraw = Enabled || DisabledStyle != DisabledDrawStyle.AlternateImage ? Image : DisabledImage;

            // Animate the image (if needed)
            if (animateImage && image == imageToDraw)
            {
                // Frames are advanced only when the animated image is the one being drawn. This
                // keeps the frame from moving while DisabledImage is shown.
                ImageAnimator.UpdateFrames(image);
            }

            // Draw image (if there is one)
            if (imageToDraw != null)
            {
                bool drawGrayedOut = !Enabled && DisabledStyle == DisabledDrawStyle.GrayedOut;

                // AutoSize takes precedence over StretchImage, because the control is already
                // sized to the image.
                if (AutoSize)
                {
                    DrawImage(e.Graphics, imageToDraw, drawGrayedOut);
                }
                else if (StretchImage)
                {
                    DrawImageStretched(e.Graphics, imageToDraw, drawGrayedOut);
                }
                else
                {
                    DrawImageCentered(e.Graphics, imageToDraw, drawGrayedOut);
                }

                // Fade paints the back colour over the whole control at DisabledAlpha. Example:
                // 200 hides about 78% of the image.
                if (!Enabled && DisabledStyle == DisabledDrawStyle.Fade)
                {
                    Color backColor = GetBackColor();

                    // If no opaque colour is found, no overlay is drawn and the disabled image
                    // looks fully enabled.
                    if (backColor != Color.Transparent && backColor != Color.Empty)
                    {
                        e.Graphics.CompositingQuality = CompositingQuality.HighQuality;

                        using (Brush brush = new SolidBrush(Color.FromArgb(DisabledAlpha, backColor)))
                        {
                            e.Graphics.FillRectangle(brush, new Rectangle(0, 0, Width, Height));
                        }

                        // Restored because the same Graphics is used for the border and by other
                        // paint handlers.
                        e.Graphics.CompositingQuality = CompositingQuality.Default;
                    }
                }
            }

            // Draw border (if specified AND mouse is hot or button is pressed)
            if (DrawBorder && (hot || pressed))
            {
                // The border is drawn only while hot or pressed. Otherwise the focus rectangle may
                // take its place.
                using (Pen borderPen = new Pen(BorderColor, border))
                {
                    // Width - 1 keeps the one-pixel outline's right and bottom edges inside the
                    // control.
                    e.Graphics.DrawRectangle(borderPen, new Rectangle(0, 0, Width - 1, Height - 1));
                }
            }
            else if (TabStop && Focused && Enabled)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(0, 0, Width, Height), Color.Black, this.BackColor);
            }
        }

        /// <inheritdoc />
        protected override void OnEnabledChanged(EventArgs e)
        {
            // Resetting BackColor here clears a hot or pressed colour that was left when the
            // enabled state changed.
            base.OnEnabledChanged(e);

            // Reset the background color to the default color when enabled/disabled.
            // Let the mouse events set the background color when it is hot or pressed.
            BackColor = Color.Transparent;

            // Redraw to draw new enabled state
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            UpdateSize();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate(); // Make sure control gets repainted with focus marker
        }

        /// <inheritdoc />
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate(); // Make sure the focus marker gets removed
        }

        /// <inheritdoc />
        protected override void OnMouseEnter(EventArgs e)
        {
            // The state and colour are set before the event is raised, so handlers see the hot
            // look already applied.
            hot = true;
            BackColor = HotColor;
            base.OnMouseEnter(e);
        }

        /// <inheritdoc />
        protected override void OnMouseLeave(EventArgs e)
        {
            hot = false;
            BackColor = Color.Transparent;
            base.OnMouseLeave(e);
        }

        /// <inheritdoc />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = true;
            // Focus is taken on press so the focus rectangle and the Enter and Space keys follow
            // the clicked button.
            Focus();
            BackColor = PressedColor;
            base.OnMouseDown(e);
        }

        /// <inheritdoc />
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            // The second press of a double click raises DoubleClick instead of Click. This adds
            // the missing Click, so two quick presses give two clicks.
            if (TreatDoubleClicksAsTwoSingleClicks)
            {
                PerformClick();
            }
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A Click handler may dispose the control, for example by closing its form. The
            // IsDisposed check below guards the later colour reset.
            pressed = false;
            base.OnMouseUp(e);

            // Redetect background color of mouse is still over this control.
            if (!IsDisposed)
            {
                // This is needed because the control may have been invalidated while in MouseUp (probably due to Click event)
                Point currentMousePosition = PointToClient(MousePosition);
                Rectangle controlBounds = new Rectangle(0, 0, Width, Height);
                // The colour is recomputed from the real cursor position, because handlers may
                // have moved the mouse off the control or repainted it.
                BackColor = controlBounds.Contains(currentMousePosition) ? HotColor : Color.Transparent;
            }
        }

        /// <inheritdoc />
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Auto-size (or background drawing) can change the control size on resize - disable if this occurs
            if (AutoSize)
            {
                // The literal 2 is two times border. It must stay equal to the sum UpdateSize
                // uses.
                Size usedImageSize = Image != null ? Image.Size : defaultImageSize;
                Size autosizedSize = new Size(2 + Padding.Horizontal + usedImageSize.Width, 2 + Padding.Vertical + usedImageSize.Height);
                // Setting Size raises Resize again, so UpdateSize is called only when the size
                // differs, to stop endless recursion.
                if (autosizedSize != Size)
                {
                    UpdateSize();
                }
            }
        }

        /// <inheritdoc />
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // keyData includes modifiers, so only a bare Enter or Space clicks. Shift+Space goes
            // to the base handler.
            if (keyData == Keys.Return || keyData == Keys.Space)
            {
                // Perform a click when the Enter key or Space key is pressed.
                PerformClick();
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        private void UpdateSize()
        {
            // While AutoSize is on, size records the current size so it can be restored when
            // AutoSize is turned off.
            if (AutoSize)
            {
                // Make sure we remember the previous specified size
                size = Size;

                // Make sure we are the size of the image + 2 times the border (one on each side) + padding
                if (Image != null)
                {
                    // Example: a 16x16 image with Padding 2 on every side gives 2 + 4 + 16 = 22, a
                    // 22x22 control.
                    Size =
                        new Size(
                            (2 * border) + Padding.Horizontal + Image.Width,
                            (2 * border) + Padding.Vertical + Image.Height);
                }
                else
                {
                    Size =
                        new Size(
                            (2 * border) + Padding.Horizontal + defaultImageSize.Width,
                            (2 * border) + Padding.Vertical + defaultImageSize.Height);
                }
            }
            else
            {
                // Make sure we are the size that was specified when we were constructed
                if (Size != size)
                {
                    Size = size;
                }
            }
        }

        private void DrawImage(Graphics g, Image imageToDraw, bool drawGrayedOut)
        {
            // Drawn unscaled at the top left inside border and padding. It is clipped to the
            // image's own size, not to the control.
            Rectangle imageRectangle = new Rectangle(border + Padding.Left, border + Padding.Top, imageToDraw.Width, imageToDraw.Height);

            if (drawGrayedOut)
            {
                ControlPaint.DrawImageDisabled(g, imageToDraw, imageRectangle.X, imageRectangle.Y, GetBackColor());
            }
            else
            {
                g.DrawImageUnscaledAndClipped(imageToDraw, imageRectangle);
            }
        }

        private void DrawImageStretched(Graphics g, Image imageToDraw, bool drawGrayedOut)
        {
            Rectangle imageRectangle = new Rectangle(
                border + Padding.Left,
                border + Padding.Top,
                Width - Padding.Horizontal - (2 * border),
                Height - Padding.Vertical - (2 * border));

            if (drawGrayedOut)
            {
                // Note: This does not stretch the image first and then gray it out.
                // I do not know how to gray out an image haphazardly - only when
                // drawing that image. This solution works well enough for now.
                using (Bitmap stretchedImage = new Bitmap(imageToDraw, imageRectangle.Width, imageRectangle.Height))
                {
                    // The stretched copy is disposed once drawn, so a new bitmap is created on
                    // every grayed-out paint.
                    ControlPaint.DrawImageDisabled(g, stretchedImage, imageRectangle.X, imageRectangle.Y, GetBackColor());
                }
            }
            else
            {
                g.DrawImage(imageToDraw, imageRectangle);
            }
        }

        private void DrawImageCentered(Graphics g, Image imageToDraw, bool drawGrayedOut)
        {
            // These differences are negative when the image is larger than the area, so it is
            // centred and overflows equally on both sides.
            int difWidth = Width - Padding.Horizontal - imageToDraw.Width;
            int difHeight = Height - Padding.Vertical - imageToDraw.Height;

            // Integer division rounds toward zero, so an odd leftover pixel goes right or below.
            // Example: 18 - 0 - 16 = 2 gives x = 1.
            int x = Padding.Left + (difWidth / 2);
            int y = Padding.Top + (difHeight / 2);

            if (drawGrayedOut)
            {
                ControlPaint.DrawImageDisabled(g, imageToDraw, x, y, GetBackColor());
            }
            else
            {
                g.DrawImageUnscaledAndClipped(imageToDraw, new Rectangle(x, y, imageToDraw.Width, imageToDraw.Height));
            }
        }

        private Color GetBackColor()
        {
            // While enabled, or with other disabled styles, BackColor is returned as is, even when
            // it is Transparent.
            Color color = BackColor;

            if (!Enabled)
            {
                if (DisabledStyle == DisabledDrawStyle.Fade || DisabledStyle == DisabledDrawStyle.GrayedOut)
                {
                    // Find first parent without a transparent back color
                    for (Control parent = Parent; color == Color.Transparent && parent != null; parent = parent.Parent)
                    {
                        // A TabPage reports a transparent back colour, so ControlLightLight stands
                        // in for it and ends the search.
                        if (parent is TabPage)
                        {
                            // A bit of a hack for the tab pages - but they return a transparent color causing this to fail
                            color = SystemColors.ControlLightLight;
                        }
                        else
                        {
                            color = parent.BackColor;
                        }
                    }
                }
            }

            return color;
        }

        private void HandleAnimationFrameChanged(object sender, EventArgs e)
        {
            // Callbacks that arrive after animation has stopped are ignored.
            if (animateImage)
            {
                Invalidate();
            }
        }

        #region private materials
        IContainer components = null;

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // FlatButton
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "FlatButton";
            Size = new Size(18, 18);
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            if (disposing && animateImage)
            {
                animateImage = false;
                ImageAnimator.StopAnimate(image, HandleAnimationFrameChanged);
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
