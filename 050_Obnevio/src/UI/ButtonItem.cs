/*
 * ButtonItem is a list-row control that paints an optional image beside one or two lines of text,
 * with a translucent hover fill, a solid fill while pressed, an outline when selected or checked,
 * and a focus rectangle. Its Height is recomputed by UpdateHeight whenever the padding, the image
 * or the description changes, and each size change raises HeightChanged or WidthChanged with the
 * old and new values. Mouse presses route selection through a ButtonListBox parent's SelectedItem
 * when the parent is one. HighlightColor rebuilds the shared brushes and pen while suspendPainting
 * keeps the paint handlers from drawing.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// A clickable list item showing an optional image and up to two lines of text.
    /// </summary>
    [ToolboxItem(false)]
    public class ButtonItem : UserControl, IResizable, IResizableWidth, IResizableHeight
    {
        #region Private Instance Fields

        /// <summary>
        /// Gap in pixels between the two description lines; both OnPaint's two-line layout and
        /// UpdateHeight add it, so they stay in agreement.
        /// </summary>
        private const int descVertSpacing = 2;
        /// <summary>
        /// Gap in pixels between the image's trailing edge and the start of the text area.
        /// </summary>
        private const int imageTextSpacing = 3;

        private bool selected;
        /// <summary>
        /// True from OnMouseDown until OnMouseUp; it picks the solid pressed fill over the
        /// translucent hover fill.
        /// </summary>
        private bool mouseDown;

        /// <summary>
        /// These three drawing objects are owned by the control: HighlightColor replaces them and
        /// Dispose releases them.
        /// </summary>
        private SolidBrush mouseDownBrush;
        private SolidBrush hotTrackedBrush;
        private Pen borderPen;

        private Image image;
        private string key;
        /// <summary>
        /// The two halves of Description, split at the first newline; a non-empty description2
        /// switches OnPaint to the two-line layout.
        /// </summary>
        private string description1;
        private string description2;

        private ContentAlignment textAlign = ContentAlignment.MiddleLeft;

        private bool checkOnClick;
        private bool isChecked;

        /// <summary>
        /// Set only while HighlightColor swaps brushes, so both paint handlers skip their drawing
        /// during the swap.
        /// </summary>
        private bool suspendPainting;

        /// <summary>
        /// Null means ToolTipText falls back to Description.
        /// </summary>
        private string toolTipText;

        private IContainer components;

        /// <summary>
        /// Starting at -1 makes the first OnResize raise both size events, with -1 as the old
        /// value.
        /// </summary>
        private int prevHeight = -1;
        private int prevWidth = -1;
        #endregion Private Instance Fields


        #region Public Control Methods

        public ButtonItem()
            : base()
        {
            // InitializeComponent sets a 150x34 size, but UpdateHeight below replaces the height:
            // with padding 1 and no image or text it collapses to Padding.Vertical, 2 pixels,
            // until Image or Description is set.
            InitializeComponent();

            mouseDownBrush = new SolidBrush(Color.CornflowerBlue);
            hotTrackedBrush = new SolidBrush(Color.FromArgb(75, Color.CornflowerBlue));
            borderPen = new Pen(Color.CornflowerBlue);

            Padding = new Padding(1, 1, 1, 1);
            // Double buffering keeps the synchronous Refresh calls on mouse enter, leave, down and
            // up from flickering.
            DoubleBuffered = true;

            UpdateHeight();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (!suspendPainting)
            {
                // Hover is tested against the live cursor position at paint time rather than a
                // stored flag, so any repaint shows the current hover state.
                bool contains = RectangleToScreen(new Rectangle(0, 0, Width, Height)).Contains(MousePosition);

                // A fill is drawn only when the item is selected or under the cursor: solid while
                // pressed, otherwise the alpha-75 hover brush.
                if (Selected || contains)
                {
                    if (mouseDown)
                    {
                        e.Graphics.FillRectangle(mouseDownBrush, 0, 0, Width, Height);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(hotTrackedBrush, 0, 0, Width, Height);
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!suspendPainting)
            {
                bool rightToLeft = (RightToLeft == RightToLeft.Yes);

                // textLeft is measured from the leading edge, which is the left edge normally and
                // the right edge in right-to-left layout.
                int textLeft = rightToLeft ? Padding.Right : Padding.Left;

                // If there is an image, draw that.
                if (Image != null)
                {
                    // The image sits at the leading edge and is centred vertically; with Height
                    // 40, padding 1 and a 16-pixel image, y = 1 + (40 - 2 - 16) / 2 = 12.
                    int x = rightToLeft ? Width - Padding.Right - Image.Width : Padding.Left;
                    int y = Padding.Top + (Height - Padding.Vertical - Image.Height) / 2;

                    e.Graphics.DrawImageUnscaledAndClipped(Image, new Rectangle(x, y, Image.Width, Image.Height));
                    // The text is pushed past the image; with padding 1 and a 16-pixel image,
                    // textLeft becomes 1 + 16 + 3 = 20.
                    textLeft += Image.Width + imageTextSpacing;
                }

                TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.WordEllipsis;
                flags |= GetAlignmentFlags();

                // In right-to-left layout the text rectangle begins at the left padding and stops
                // before the image; in both layouts, Width 150 gives width = 150 - 20 - 1 = 129.
                int textLeftAdjusted = rightToLeft ? Padding.Left : textLeft;
                int width = Width - textLeft - (rightToLeft ? Padding.Left : Padding.Right);

                // Paint the text.
                if (string.IsNullOrEmpty(description2))
                {
                    // With a single line, any vertical part of TextAlign is dropped and the text
                    // is centred across the full height instead.
                    flags &= ~TextFormatFlags.Top;
                    flags &= ~TextFormatFlags.Bottom;
                    flags |= TextFormatFlags.VerticalCenter;
                    Rectangle desc1Rect = new Rectangle(textLeftAdjusted, 0, width, Height);
                    TextRenderer.DrawText(e.Graphics, description1, Font, desc1Rect, ForeColor, flags);
                }
                else
                {
                    // Top of the full text.
                    int top = (Height - (Font.Height + descVertSpacing + Font.Height)) / 2;
                    // Both lines are centred as a block; with Font.Height 13 and Height 40, top =
                    // (40 - 28) / 2 = 6, so the first line spans 6 to 19 and the second starts at
                    // 21.
                    Rectangle desc1Rect = new Rectangle(textLeftAdjusted, top, width, Font.Height);

                    Rectangle desc2Rect = new Rectangle(textLeftAdjusted, desc1Rect.Bottom + descVertSpacing, width, Font.Height);

                    TextRenderer.DrawText(e.Graphics, description1, Font, desc1Rect, ForeColor, flags);
                    // NoPrefix makes '&' in the second line draw literally, while the first line
                    // keeps TextRenderer's default mnemonic handling.
                    TextRenderer.DrawText(e.Graphics, description2, Font, desc2Rect, ForeColor, flags | TextFormatFlags.NoPrefix);
                }

                // Indicate selection with an outline.
                if (Selected || IsChecked)
                {
                    // Width - 1 and Height - 1 are needed because DrawRectangle paints one pixel
                    // past the given width and height.
                    e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
                }

                // ContainsFocus is also true when a child control has focus, not only the item
                // itself.
                if (ContainsFocus)
                {
                    DrawingUtil.DrawFocusRectangle(e.Graphics, new Rectangle(0, 0, Width, Height), Color.Black);
                }
            }
        }

        /// <summary>
        /// Padding feeds into both the height calculation and the text layout, so both are
        /// refreshed.
        /// </summary>
        protected override void OnPaddingChanged(System.EventArgs e)
        {
            base.OnPaddingChanged(e);
            UpdateHeight();
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // The check state toggles before base raises MouseClick, so handlers already see the
            // new value.
            if (checkOnClick)
            {
                IsChecked = !IsChecked;
            }
            base.OnMouseClick(e);
        }
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // Refresh repaints at once, so the hover fill appears and disappears without waiting
            // for the message queue.
            Refresh();
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            mouseDown = true;

            // Selection is requested through the parent list rather than by setting Selected
            // directly.
            SetSelected(true);

            Refresh();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mouseDown = false;

            // Releasing the button outside the item clears the parent's selection; releasing
            // inside keeps it.
            if (!RectangleToScreen(new Rectangle(0, 0, Width, Height)).Contains(MousePosition))
            {
                SetSelected(false);
            }

            Refresh();
        }

        public void PerformClick()
        {
            // This calls the base handler directly, so it raises MouseUp with a left button at the
            // cursor's screen position. It bypasses this class's OnMouseUp, so mouseDown and the
            // selection are left unchanged, and it raises no MouseClick, so CheckOnClick does not
            // toggle.
            base.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, MousePosition.X, MousePosition.Y, 0));
            Refresh();
        }

        #endregion Public Control Methods


        #region Private Control Methods

        /// <summary>
        /// Maps TextAlign to TextRenderer flags, swapping Left and Right in right-to-left layout so
        /// that "Left" always means the leading edge. An unlisted value keeps Default, which
        /// renders as top-left.
        /// </summary>
        private TextFormatFlags GetAlignmentFlags()
        {
            TextFormatFlags flags = TextFormatFlags.Default;

            bool rightToLeft = (RightToLeft == RightToLeft.Yes);

            switch (textAlign)
            {
                case ContentAlignment.BottomCenter:
                    flags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;

                case ContentAlignment.BottomLeft:
                    flags = TextFormatFlags.Bottom | (rightToLeft ? TextFormatFlags.Right : TextFormatFlags.Left);
                    break;

                case ContentAlignment.BottomRight:
                    flags = TextFormatFlags.Bottom | (rightToLeft ? TextFormatFlags.Left : TextFormatFlags.Right);
                    break;

                case ContentAlignment.MiddleCenter:
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;

                case ContentAlignment.MiddleLeft:
                    flags = TextFormatFlags.VerticalCenter | (rightToLeft ? TextFormatFlags.Right : TextFormatFlags.Left);
                    break;

                case ContentAlignment.MiddleRight:
                    flags = TextFormatFlags.VerticalCenter | (rightToLeft ? TextFormatFlags.Left : TextFormatFlags.Right);
                    break;

                case ContentAlignment.TopCenter:
                    flags = TextFormatFlags.HorizontalCenter;
                    break;

                case ContentAlignment.TopLeft:
                    flags = TextFormatFlags.Top | (rightToLeft ? TextFormatFlags.Right : TextFormatFlags.Left);
                    break;

                case ContentAlignment.TopRight:
                    flags = TextFormatFlags.Top | (rightToLeft ? TextFormatFlags.Left : TextFormatFlags.Right);
                    break;
            }

            if (rightToLeft)
            {
                // Adds right-to-left reading order on top of the mirrored alignment.
                flags |= TextFormatFlags.RightToLeft;
            }

            return flags;
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            Invalidate();

            // Each dimension is compared with the last reported value and raises its event only
            // when changed; growing from 34 to 40 raises HeightChanged(34, 40), and then 40 is
            // stored.
            if (prevHeight != Height)
            {
                if (HeightChanged != null)
                {
                    HeightChanged(this, new ChangedEventArgs<int>(prevHeight, Height));
                }
                prevHeight = Height;
            }

            if (prevWidth != Width)
            {
                if (WidthChanged != null)
                {
                    WidthChanged(this, new ChangedEventArgs<int>(prevWidth, Width));
                }
                prevWidth = Width;
            }
        }

        /// <summary>
        /// A focus change adds or removes the focus rectangle, so the item is repainted.
        /// </summary>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #endregion Private Control Methods


        #region Public Control Properties

        [Category("XAppearance")]
        public Color HighlightColor
        {
            get
            {
                return ((SolidBrush)mouseDownBrush).Color;
            }

            set
            {
                if (((SolidBrush)hotTrackedBrush).Color != value)
                {
                    // The old objects are disposed only after the new ones are assigned, so the
                    // paint code never sees a disposed brush or pen in these fields.
                    suspendPainting = true;

                    Brush oldHotTrackedBrush = hotTrackedBrush;
                    Brush oldMouseDownBrush = mouseDownBrush;
                    Pen oldBorderPen = borderPen;

                    // The hover fill is the chosen colour at alpha 75, while the pressed fill and
                    // the border use it fully opaque.
                    hotTrackedBrush = new SolidBrush(Color.FromArgb(75, value));
                    mouseDownBrush = new SolidBrush(value);
                    borderPen = new Pen(value);

                    if (oldHotTrackedBrush != null)
                    {
                        oldHotTrackedBrush.Dispose();
                    }

                    if (oldMouseDownBrush != null)
                    {
                        oldMouseDownBrush.Dispose();
                    }

                    if (oldBorderPen != null)
                    {
                        oldBorderPen.Dispose();
                    }

                    suspendPainting = false;

                    Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [DefaultValue(null)]
        public Image Image
        {
            get
            {
                return image;
            }

            set
            {
                if (image != value)
                {
                    image = value;
                    // Changing the image can change the row height, so it is recomputed.
                    UpdateHeight();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Unlike the Image setter, this only repaints and leaves Height as it is, which suits
        /// swapping in an image of the same size.
        /// </summary>
        public void SimpleSetImage(Image newImage)
        {
            if (image != newImage)
            {
                image = newImage;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment TextAlign
        {
            get
            {
                return textAlign;
            }
            set
            {
                if (textAlign != value)
                {
                    textAlign = value;
                    Invalidate();
                }
            }
        }

        [Category("Appearance")]
        public string Description
        {
            get
            {
                // The getter rejoins the two lines with Environment.NewLine, so it round-trips
                // with the setter for two-line text.
                if (string.IsNullOrEmpty(description1))
                {
                    return description2;
                }
                if (string.IsNullOrEmpty(description2))
                {
                    return description1;
                }
                return description1 + System.Environment.NewLine + description2;
            }
            set
            {
                // The comparison is against the joined getter, so assigning the same text again
                // does nothing.
                if (Description != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        description1 = null;
                        description2 = null;
                    }
                    else
                    {
                        // Only the first newline splits the value; for "A", NewLine, "B", NewLine,
                        // "C", description1 is "A" and description2 is "B", NewLine, "C", which is
                        // still drawn on a single line.
                        string[] lines = value.Split(new string[] { System.Environment.NewLine }, 2, System.StringSplitOptions.RemoveEmptyEntries);
                        // A value made only of newlines yields no entries, so the previous
                        // description lines are kept, though the tooltip and height are still
                        // refreshed.
                        if (lines.Length > 0)
                        {
                            description1 = lines[0];
                            if (lines.Length == 2)
                            {
                                description2 = lines[1];
                            }
                            else
                            {
                                description2 = null;
                            }
                        }
                    }

                    // Assigning ToolTipText pushes the tooltip to a ButtonListBox parent; the
                    // stored custom text changes only if the value differs from the Description
                    // just set.
                    ToolTipText = value;
                    UpdateHeight();
                    Invalidate();
                }
            }
        }

        [Category("Appearance")]
        public string ToolTipText
        {
            get
            {
                if (toolTipText == null)
                {
                    return Description;
                }
                else
                {
                    return toolTipText;
                }
            }
            set
            {
                // A value equal to Description is not stored, so an existing custom text is kept
                // rather than reset to null.
                if (value != Description)
                {
                    toolTipText = value;
                }
                // The tooltip is registered only when the parent is a ButtonListBox; under another
                // parent the text is only stored.
                if (Parent is ButtonListBox)
                {
                    ((ButtonListBox)Parent).ToolTip.SetToolTip(this, ToolTipText);
                }
            }
        }

        /// <summary>
        /// An arbitrary value kept for callers; setting it causes no repaint or layout.
        /// </summary>
        [Category("Data")]
        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
            }
        }

        /// <summary>
        /// Setting this only changes the flag and repaints; unlike SetSelected, it does not tell a
        /// parent list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// This has no effect unless the parent is a ButtonListBox; it goes through the parent's
        /// SelectedItem and leaves this item's selected field untouched.
        /// </summary>
        private void SetSelected(bool selected)
        {
            ButtonListBox parent = Parent as ButtonListBox;
            if (parent != null)
            {
                if (selected)
                {
                    parent.SelectedItem = this;
                }
                else
                {
                    parent.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// A checked item is drawn with the same outline as a selected one.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Get or set whether this item can be checked by clicking on it.
        /// </summary>
        [Category("XData")]
        [DefaultValue(false)]
        public bool CheckOnClick
        {
            get
            {
                return checkOnClick;
            }

            set
            {
                checkOnClick = value;
            }
        }

        #endregion Public Control Properties


        #region Private Instance Methods

        private void UpdateHeight()
        {
            // The height is the larger of the padded image and the padded text; with padding 1,
            // Font.Height 13, a 32-pixel image and two lines, that is max(34, 2 + 13 + 13 + 2 =
            // 30) = 34.
            int imageHeight = Padding.Vertical + ((image != null) ? image.Height : 0);

            bool hasDesc1 = !string.IsNullOrEmpty(description1);
            bool hasDesc2 = !string.IsNullOrEmpty(description2);

            int textHeight = Padding.Vertical + (hasDesc1 ? Font.Height : 0) + (hasDesc2 ? Font.Height : 0) + (hasDesc1 & hasDesc2 ? descVertSpacing : 0);

            // Assigning Height goes through OnResize, which raises HeightChanged when the value
            // changes.
            Height = System.Math.Max(imageHeight, textHeight);
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "components")]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The brushes and pen are released whatever the disposing flag says, and the fields
            // are nulled so a later HighlightColor set skips them.
            if (mouseDownBrush != null)
            {
                mouseDownBrush.Dispose();
                mouseDownBrush = null;
            }

            if (hotTrackedBrush != null)
            {
                hotTrackedBrush.Dispose();
                hotTrackedBrush = null;
            }

            if (borderPen != null)
            {
                borderPen.Dispose();
                borderPen = null;
            }

            // The image reference is dropped without being disposed.
            image = null;

            // Remove tooltip if set and parent is still set.
            if (Parent != null && !Parent.IsDisposed && Parent is ButtonListBox && ((ButtonListBox)Parent).ToolTip != null)
            {
                ((ButtonListBox)Parent).ToolTip.SetToolTip(this, null);
            }

            // Base disposal runs last, after the tooltip has been detached from the parent's
            // ToolTip.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a hand cursor, font-based autoscaling, zero margin and a 150x34 starting size; the
        /// constructor then replaces the height through UpdateHeight.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "Generated code")]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ButtonItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "ButtonItem";
            this.Size = new System.Drawing.Size(150, 34);
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.ResumeLayout(false);
        }

        #endregion Private Instance Methods


        #region IResizeable

        /// <summary>
        /// Raised from OnResize with the previous and new height; the first event reports -1 as the
        /// previous value.
        /// </summary>
        public event System.EventHandler<ChangedEventArgs<int>> HeightChanged;

        public event System.EventHandler<ChangedEventArgs<int>> WidthChanged;

        /// <summary>
        /// These explicit interface members forward to the control's own Width and Height, so
        /// setting them also goes through OnResize and its change events.
        /// </summary>
        int IResizableWidth.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        int IResizableHeight.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        #endregion IResizeable
    }
}
