/*
 * A link-styled label that opens a context menu below itself when clicked or when Return or Space
 * is pressed, unless it is read-only. The menu's Opened and Closed events flip DropDownShowing,
 * which draws a filled, outlined box behind the text and removes the underline while the menu is
 * open. A nested renderer paints the menu, its submenus and their items in flat system highlight
 * colors. An optional bold, unselectable header item shows the Instructions text in the menu. When
 * AutoSizeHeight is on, text, font and size changes recompute the height from the wrapped text,
 * and OnResize raises HeightChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    public class DropDownLink : EvsaTroLabel, IHeightDependsOnWidth, IResizableHeight
    {
        /// <summary>
        /// Set only through DropDownShowing, which the menu's Opened and Closed handlers drive.
        /// </summary>
        bool dropDownShowing;
        bool showOutline;
        /// <summary>
        /// Owned by this control: created in the constructor, and unhooked and disposed in Dispose.
        /// </summary>
        RtlContextMenu dropDownMenu;
        /// <summary>
        /// One renderer instance shared by every DropDownLink menu and by any submenu passed to
        /// InitializeDropDown.
        /// </summary>
        static readonly DropDownRenderer InternalRenderer = new DropDownRenderer();
        string instructions;
        ToolStripMenuItem instructionsMenuItem;
        /// <summary>
        /// Bold copy of the menu font, created on first use by CreateInstructionMenuItem and
        /// disposed in Dispose.
        /// </summary>
        Font instructionsFont;
        bool readOnly;
        bool autoSizeHeight;
        /// <summary>
        /// Height seen by the last OnResize. It starts at 0, so the first resize to a nonzero
        /// height reports a change from 0.
        /// </summary>
        int previousHeight;

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        class DropDownRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Selected menu items get highlight-text arrows, matching the highlight-text color
            /// their labels get in OnRenderItemText.
            /// </summary>
            protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
            {
                if (e.Item is ToolStripMenuItem)
                {
                    if (e.Item.Selected)
                    {
                        e.ArrowColor = SystemColors.HighlightText;
                    }
                }
                base.OnRenderArrow(e);
            }

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                if (e.Item is ToolStripMenuItem)
                {
                    // Disabled items keep the normal menu text color even while selected, so the
                    // disabled header item never looks highlighted.
                    e.TextColor = (e.Item.Selected && e.Item.Enabled) ? SystemColors.HighlightText : SystemColors.MenuText;
                    // The text is drawn here instead of by the base renderer, so the color chosen
                    // above is used and is not clipped to the text rectangle.
                    TextRenderer.DrawText(e.Graphics, e.Text, e.TextFont, e.TextRectangle, e.TextColor, e.TextFormat | TextFormatFlags.NoClipping);
                }
                else
                {
                    base.OnRenderItemText(e);
                }
            }

            protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
            {
                ToolStripItem item = e.Item;
                Graphics g = e.Graphics;
                // Bounds are item-local, starting at 0,0, because the graphics are already
                // positioned on the item.
                Rectangle itemBounds = new Rectangle(Point.Empty, item.Size);

                if (itemBounds.Width == 0 || itemBounds.Height == 0)
                {
                    return;
                }


                // Items inside a dropdown get a flat highlight fill. Items sitting directly on a
                // strip take the else branch and get the professional gradient look.
                if (item.IsOnDropDown)
                {
                    // Inset the fill. For a 100-pixel item this gives x 2 and width 97, and the
                    // border below ends at x 98.
                    itemBounds.X += 2;
                    itemBounds.Width -= 3;
                    if (item.Selected && item.Enabled)
                    {
                        Color border = SystemColors.Highlight;

                        using (Brush b = new SolidBrush(SystemColors.Highlight))
                        {
                            g.FillRectangle(b, itemBounds);
                        }
                        using (Pen p = new Pen(border))
                        {
                            g.DrawRectangle(p, itemBounds.X, itemBounds.Y, itemBounds.Width - 1, itemBounds.Height - 1);
                        }
                    }
                    else
                    {
                        // An item whose color matches its owner's color needs no painting, because
                        // the owner already filled that area.
                        if (item.Owner == null || item.BackColor == item.Owner.BackColor)
                        { //don't overdraw the owner
                            return;
                        }
                        else
                        {
                            using (Brush b = new SolidBrush(item.BackColor))
                            {
                                g.FillRectangle(b, itemBounds);
                            }
                        }
                    }
                }
                else // for stripdropdowns
                {
                    bool selected = item.Selected;
                    bool pressed = item.Pressed;
                    if (pressed)
                    {
                        // Pressed takes precedence over selected, and the pressed gradient covers
                        // the whole item without the inset used for dropdown items.
                        RenderPressedGradient(g, new Rectangle(Point.Empty, item.Size));
                    }
                    else if (selected)
                    {
                        Color border = ColorTable.MenuItemBorder;

                        // A disabled but selected item gets only the border, with no gradient
                        // fill.
                        if (item.Enabled)
                        {
                            using (Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(itemBounds, ColorTable.MenuItemSelectedGradientBegin, ColorTable.MenuItemSelectedGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                            {
                                g.FillRectangle(b, itemBounds);
                            }
                        }
                        using (Pen p = new Pen(border))
                        {
                            g.DrawRectangle(p, itemBounds.X, itemBounds.Y, itemBounds.Width - 1, itemBounds.Height - 1);
                        }
                    }
                    else
                    {
                        if (item.Owner != null && item.BackColor != item.Owner.BackColor)
                        {
                            using (Brush b = new SolidBrush(item.BackColor))
                            {
                                g.FillRectangle(b, itemBounds);
                            }
                        }
                    }
                }

            }

            private void RenderPressedGradient(Graphics g, Rectangle bounds)
            {
                if (bounds.Width == 0 || bounds.Height == 0)
                {
                    return;
                }
                // Uses the fixed ProfessionalColors values rather than this renderer's ColorTable.
                using (Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, ProfessionalColors.MenuItemPressedGradientBegin, ProfessionalColors.MenuItemPressedGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    g.FillRectangle(b, bounds);
                }
                using (Pen p = new Pen(ProfessionalColors.MenuBorder))
                {
                    g.DrawRectangle(p, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownLink"/> class.
        /// </summary>
        public DropDownLink()
        {
            this.AutoSize = true;
            // Making the active color equal to the link color keeps the text from changing color
            // while it is clicked, as the Color property also does.
            this.ActiveLinkColor = LinkColor;
            // The extra bottom pixel leaves room below the underline. GetHeight adds these 3
            // vertical pixels to the measured text.
            this.Padding = new Padding(1, 1, 1, 2);
            this.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.ShowOutline = false;
            this.Cursor = Cursors.Hand;
            this.UseMnemonic = false;

            // The menu is wired to its handlers and renderer before any item is created, so
            // CreateInstructionMenuItem can read its font.
            dropDownMenu = new RtlContextMenu();
            dropDownMenu.UseMnemonics = false;
            dropDownMenu.Renderer = InternalRenderer;
            dropDownMenu.Opened += new EventHandler(DropDownMenu_Opened);
            dropDownMenu.Closed += new ToolStripDropDownClosedEventHandler(DropDownMenu_Closed);
            dropDownMenu.DropShadowEnabled = false;
            dropDownMenu.ShowImageMargin = false;

            // Instructions is still null here, so the header item starts with no text and is not
            // added to the menu until Instructions is set to non-empty text.
            instructionsMenuItem = CreateInstructionMenuItem(this.Instructions, null);
        }

        /// <summary>
        /// Gets or sets the instructions for the dropdown.
        /// </summary>
        /// <value>The instructions.</value>
        public string Instructions
        {
            get { return instructions; }
            set
            {
                // Only a real change touches the menu. Null or empty text removes the header item,
                // and any other text renames it and adds it to the menu.
                if (instructions != value)
                {
                    instructions = value;
                    if (string.IsNullOrEmpty(instructions))
                    {
                        dropDownMenu.Items.Remove(instructionsMenuItem);
                    }
                    else
                    {
                        // Setting Text directly bypasses the item's DefaultText and IsOnlyItemText
                        // switching.
                        instructionsMenuItem.Text = instructions;
                        dropDownMenu.Items.Add(instructionsMenuItem);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not this control is read-only.
        /// </summary>
        [Browsable(false)]
        public virtual bool ReadOnly
        {
            get { return readOnly; }
            // Checked only by OnMouseDown and ProcessDialogKey. While it is true the menu cannot
            // be opened by the user, but ShowDropDown can still be called directly.
            set { readOnly = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control will automatically resize itself vertically.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoSizeHeight
        {
            get { return autoSizeHeight; }
            set
            {
                // Turning the flag on or off recomputes the height at once. Turning it off
                // recomputes it for a single text line.
                if (autoSizeHeight != value)
                {
                    autoSizeHeight = value;
                    UpdateSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is automatically resized to display its entire contents.
        /// </summary>
        [Browsable(false)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show an outline around the control.
        /// </summary>
        [Browsable(false)]
        public bool ShowOutline
        {
            get { return showOutline; }
            set
            {
                if (showOutline != value)
                {
                    showOutline = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dropdown is currently showing.
        /// </summary>
        [Browsable(false)]
        public bool DropDownShowing
        {
            get { return dropDownShowing; }
            set
            {
                if (dropDownShowing != value)
                {
                    dropDownShowing = value;
                    // While the menu is open, the control shows an outline box and drops the
                    // underline. Closing restores the always-underlined look.
                    ShowOutline = dropDownShowing;
                    LinkBehavior = dropDownShowing ? LinkBehavior.NeverUnderline : LinkBehavior.AlwaysUnderline;
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used to render the link.
        /// </summary>
        public Color Color
        {
            get { return LinkColor; }
            set
            {
                // Both colors are set together so the link keeps one color when pressed.
                LinkColor = value;
                ActiveLinkColor = value;
            }
        }

        /// <summary>
        /// Gets the drip down menu.
        /// </summary>
        /// <value>The drop down menu.</value>
        [Browsable(false)]
        public ContextMenuStrip DropDownMenu
        {
            get { return dropDownMenu; }
        }

        /// <inheritdoc/>
        public int GetHeight(int width)
        {
            // Word wrapping lets a width narrower than the text produce several lines. NoPrefix
            // matches UseMnemonic being false, so an ampersand is measured as a literal character.
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
            if (this.AutoEllipsis)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }

            // Without AutoSizeHeight the measured height is capped at one font line. With it, the
            // cap is MaximumSize.Height, or no limit when that is 0.
            int height = this.Font.Height;
            if (AutoSizeHeight)
            {
                height = this.MaximumSize.Height == 0 ? int.MaxValue : this.MaximumSize.Height;
            }
            Size size = TextRenderer.MeasureText(Text, this.Font, new Size(width, height), flags);
            // Example: font height 15, text wrapping to 45 pixels, padding 1 top and 2 bottom.
            // Without AutoSizeHeight the result is min(45,15)+3 = 18. With it and no maximum
            // height, the result is 45+3 = 48.
            size.Height = Math.Min(size.Height, height);
            size.Height += Padding.Vertical;
            return size.Height;
        }

        /// <inheritdoc/>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (ShowOutline)
            {
                using (Brush b = new SolidBrush(ProfessionalColors.ToolStripDropDownBackground))
                {
                    // With AutoSize off, the fill covers only the text's preferred width, not a
                    // wider control area.
                    Rectangle rect = new Rectangle(0, 0, AutoSize ? this.Width : this.PreferredWidth, this.Height);
                    e.Graphics.FillRectangle(b, rect);
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ShowOutline)
            {
                // The outline is one pixel smaller than the filled area because DrawRectangle
                // draws right and bottom edges at x+width and y+height. For Width 200 and
                // PreferredWidth 80 with AutoSize off, the outline is 79 wide.
                int width = AutoSize ? this.Width - 1 : Math.Min(this.PreferredWidth - 1, this.Width - 1);
                Rectangle rect = new Rectangle(0, 0, width, this.Height - 1);
                e.Graphics.DrawRectangle(Pens.Black, rect);
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && !ReadOnly)
            {
                // With AutoSize off, only the text's preferred area counts as the link. A click
                // outside it still takes focus but does not open the menu.
                Rectangle visibleRect = new Rectangle(Point.Empty, AutoSize ? this.Size : this.PreferredSize);
                this.Focus();
                if (visibleRect.Contains(e.Location))
                {
                    ShowDropDown();
                }
            }
        }

        /// <inheritdoc/>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return and Space are always reported as handled, even when read-only, so they are
            // not passed on for further dialog processing.
            if (keyData == Keys.Return || keyData == Keys.Space)
            {
                if (!ReadOnly)
                {
                    ShowDropDown();
                }
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Show the drop down menu
        /// </summary>
        protected virtual void ShowDropDown()
        {
            // Expected top-left of the menu in screen coordinates, just under the control's bottom
            // edge. The check below compares it with where the menu actually opened.
            Point location = this.PointToScreen(Point.Empty);
            location.Y += this.Height - 1;
            // The menu is anchored one pixel up so its top edge overlaps the control's bottom
            // edge. In right-to-left layout it is anchored at the control's right edge.
            dropDownMenu.Show(this,
                new Point(this.RightToLeft == RightToLeft.Yes ? this.Width : 0, this.Height - 1)
            );

            //In case the menu is too wide (i.e. the height of the tip is increased),
            //set the menu's bounds.  Not sure why this is necessary; possibly a .NET bug.
            if (location != dropDownMenu.Bounds.Location)
            {
                dropDownMenu.Bounds = new Rectangle(location, dropDownMenu.Bounds.Size);
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Cleanup below runs whatever the disposing flag is.
            base.Dispose(disposing);
            if (dropDownMenu != null)
            {
                // The handlers are removed before disposal so that closing the menu cannot call
                // back into this disposed control.
                dropDownMenu.Opened -= new EventHandler(DropDownMenu_Opened);
                dropDownMenu.Closed -= new ToolStripDropDownClosedEventHandler(DropDownMenu_Closed);
                dropDownMenu.Dispose();
                dropDownMenu = null;
            }
            if (instructionsFont != null)
            {
                instructionsFont.Dispose();
                instructionsFont = null;
            }
            // The header item is disposed on its own because it may not be in the menu when
            // Instructions is empty.
            if (instructionsMenuItem != null && !instructionsMenuItem.IsDisposed)
            {
                instructionsMenuItem.Dispose();
            }
            instructionsMenuItem = null;
        }

        /// <summary>
        /// Creates a header <see cref="ToolStripMenuItem"/> for the specified text.
        /// </summary>
        protected HeaderToolStripMenuItem CreateInstructionMenuItem(string text, string isOnlyItemText)
        {
            // All header items share this one font, so it is created once and disposed only with
            // the control.
            if (instructionsFont == null)
            {
                instructionsFont = new Font(dropDownMenu.Font, FontStyle.Bold);
            }
            // The header item is disabled and can never be selected, so it acts as a label at the
            // top or end of the menu. Null or empty isOnlyItemText leaves its text switching off.
            return new HeaderToolStripMenuItem()
            {
                DefaultText = text,
                IsOnlyItemText = isOnlyItemText,
                Enabled = false,
                Font = instructionsFont,
            };
        }

        /// <summary>
        /// Initializes the <see cref="ToolStripDropDown"/> to match the appeareance
        /// of the rest of this dropdown.
        /// </summary>
        /// <param name="dropDown">The <see cref="ToolStripDropDown"/> to initialize.</param>
        protected void InitializeDropDown(ToolStripDropDown dropDown)
        {
            // Other dropdown types are left unchanged. A menu gets the same font, renderer and
            // flat look as the main dropdown.
            if (dropDown is ToolStripDropDownMenu)
            {
                ToolStripDropDownMenu tsdm = (ToolStripDropDownMenu)dropDown;
                tsdm.ShowImageMargin = false;
                tsdm.DropShadowEnabled = false;
                tsdm.Font = dropDownMenu.Font;
                tsdm.Renderer = dropDownMenu.Renderer;
                tsdm.AutoClose = true;
            }
        }

        /// <summary>
        /// Called when the height of the control has been changed.
        /// </summary>
        protected virtual void OnHeightChanged(int oldHeight, int newHeight)
        {
            if (HeightChanged != null)
            {
                HeightChanged(this, new ChangedEventArgs<int>(oldHeight, newHeight));
            }
        }

        /// <summary>
        /// Called when the this control has been resized.
        /// </summary>
        /// <param name="e">Additional event arguments.</param>
        protected override void OnResize(EventArgs e)
        {
            // The height check comes before the base call, so HeightChanged handlers run before
            // the Resize event.
            if (previousHeight != Height)
            {
                OnHeightChanged(previousHeight, Height);
            }
            previousHeight = Height;

            base.OnResize(e);

            if (AutoSizeHeight)
            {
                // Setting Height here can cause another resize, which runs through this method
                // again. That inner call then reports its own height change.
                UpdateSize();
            }
        }

        /// <summary>
        /// Called when the font has been changed.
        /// </summary>
        /// <param name="e">Additional event arguments.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            if (AutoSizeHeight)
            {
                UpdateSize();
            }
        }

        /// <summary>
        /// Called when the text has been changed.
        /// </summary>
        /// <param name="e">Additional event arguments.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (AutoSizeHeight)
            {
                UpdateSize();
            }
        }

        void UpdateSize()
        {
            // The current width is fixed, and only the height adapts to the wrapped text.
            Height = GetHeight(Width);
        }

        #region Event Handlers

        void DropDownMenu_Opened(object sender, EventArgs e)
        {
            // Opened runs after the menu is shown, so the outline appears once the menu is
            // visible.
            DropDownShowing = true;
            // When the first item cannot be selected, such as the header item, keyboard focus
            // starts on the second item instead.
            if (DropDownMenu.Items.Count > 1 && !DropDownMenu.Items[0].CanSelect)
            {
                DropDownMenu.Items[1].Select();
            }
            // The menu takes this control's reading direction each time it opens, so changes made
            // after construction are respected.
            DropDownMenu.RightToLeft = this.RightToLeft;
        }

        void DropDownMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            DropDownShowing = false;
        }

        #endregion

        void InitializeComponent()
        {
            this.SuspendLayout();
            this.ActiveLinkColor = Color.Blue;
            this.BackColor = Color.Transparent;
            this.LinkColor = Color.Blue;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to Control.Height, so setting it resizes
        /// the control and goes through OnResize.
        /// </summary>
        int IResizableHeight.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        #region Header MenuItem

        /// <summary>
        /// Represents <see cref="ToolStripMenuItem"/> used for instructions.
        /// </summary>
        public class HeaderToolStripMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// Switching between the two texts starts only after IsOnlyItemText has been given
            /// non-empty text. Until then, Text simply follows DefaultText.
            /// </summary>
            bool isOnlyItemTextHasBeenSet;
            string isOnlyItemText;
            string defaultText;

            /// <summary>
            /// Gets or sets the <see cref="ToolStripItem.Text"/> to be used only when this instruction is the only item
            /// in the parent <see cref="ToolStrip"/>.
            /// </summary>
            public string IsOnlyItemText
            {
                get { return isOnlyItemText; }
                set
                {
                    // Null or empty text is ignored, so once switching has been turned on it
                    // cannot be turned off again.
                    if (!string.IsNullOrEmpty(value))
                    {
                        isOnlyItemTextHasBeenSet = true;
                        isOnlyItemText = value;
                        if (Parent != null && Parent.Items.Count == 1)
                        {
                            Text = IsOnlyItemText;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the default <see cref="ToolStripItem.Text"/>.
            /// </summary>
            public string DefaultText
            {
                get { return defaultText; }
                set
                {
                    defaultText = value;
                    // The default text is applied unless the item is alone in its parent. In that
                    // case Text is left as it is, for example showing IsOnlyItemText.
                    if (this.Parent == null || this.Parent.Items.Count > 1)
                    {
                        this.Text = defaultText;
                    }
                }
            }

            /// <inheritdoc />
            public override bool CanSelect
            {
                // Keeps the header out of keyboard selection. DropDownMenu_Opened relies on this
                // to skip it.
                get { return false; }
            }

            /// <inheritdoc />
            protected override void OnParentChanged(ToolStrip oldParent, ToolStrip newParent)
            {
                base.OnParentChanged(oldParent, newParent);
                // Item-count events are moved to the new parent, so the text tracks whichever
                // strip currently holds the item.
                if (oldParent != null)
                {
                    oldParent.ItemAdded -= Parent_ItemAdded;
                    oldParent.ItemRemoved -= Parent_ItemRemoved;
                }
                if (newParent != null)
                {
                    newParent.ItemAdded += Parent_ItemAdded;
                    newParent.ItemRemoved += Parent_ItemRemoved;
                }
                // Example: an item added to an empty menu makes the count 1, so IsOnlyItemText is
                // shown. When a second item arrives, Parent_ItemAdded switches the text back to
                // DefaultText.
                if (isOnlyItemTextHasBeenSet && newParent != null)
                {
                    Text = (newParent.Items.Count == 1 ? IsOnlyItemText : DefaultText);
                }
            }

            void Parent_ItemAdded(object sender, ToolStripItemEventArgs e)
            {
                if (isOnlyItemTextHasBeenSet)
                {
                    // The count is read when the event fires, so the text reflects the parent's
                    // item count after the addition.
                    Text = (Parent.Items.Count == 1 ? IsOnlyItemText : DefaultText);
                }
            }

            void Parent_ItemRemoved(object sender, ToolStripItemEventArgs e)
            {
                if (isOnlyItemTextHasBeenSet)
                {
                    // Removing the other items until only this one is left brings IsOnlyItemText
                    // back.
                    Text = (Parent.Items.Count == 1 ? IsOnlyItemText : DefaultText);
                }
            }
        }
        #endregion
    }
}
