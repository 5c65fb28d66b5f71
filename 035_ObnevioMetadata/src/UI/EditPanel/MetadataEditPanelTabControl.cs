/*
 * Shows metadata categories as a strip of toggle tabs and, when the selected category changes,
 * swaps which properties panels the owning container shows. SetCategories copies (name, text,
 * valid) tuples and builds one tab per entry. Both a tab click and the CurrentCategory setter
 * update currentCategory and the tabs' checked state, then call OnCategoryChanged.
 * OnCategoryChanged hides the visible properties panels, shows the ones matching the category, and
 * raises CategoryChanged with the last panel hidden and the last panel shown. The nested button
 * paints its own tab shape and, when invalid, an image that opens a menu of validation errors; the
 * nested renderer draws the strip from theme colors.
 */
namespace Obnevio.Metadata.UI.EditPanel
{
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.UI;
    using Obnevio.Metadata.UI.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// The explicit IResizableWidth and IResizableHeight members forward to the base control's
    /// size, so setting them goes through OnSizeChanged and raises the matching change event.
    /// </summary>
    public class MetadataEditPanelTabControl : UserControl, IResizable, IResizableWidth, IResizableHeight
    {
        /// <summary>
        /// Last size handled by OnSizeChanged, kept so the change events can report the old value;
        /// it starts at the designed size taken after InitializeComponent.
        /// </summary>
        private Size oldSize = Size.Empty;
        /// <summary>
        /// Item1 is the category name, used as the tab's Name and matched against panel categories;
        /// Item2 is the tab text; Item3 is the tab's initial valid flag. Set by SetCategories and
        /// read by CurrentCategory, the indexer and CategoryCount.
        /// </summary>
        private List<Obnevio.Metadata.Tuple<string, string, bool>> categories;
        /// <summary>
        /// Name of the selected category; while it is empty, OnCategoryChanged neither switches
        /// panels nor raises CategoryChanged.
        /// </summary>
        private string currentCategory = string.Empty;
        /// <summary>
        /// May be null, in which case OnCategoryChanged skips panel switching but still raises
        /// CategoryChanged with both panels null.
        /// </summary>
        private MetadataEditPanelContainer container;
        private IEditPanelTabTheme theme;
        private IContainer components;
        private ToolStrip uxCategoryStrip;
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        public event EventHandler<ChangedEventArgs<int>> WidthChanged;

        public event EventHandler<ChangedEventArgs<MetadataEditPanel>> CategoryChanged;

        /// <summary>
        /// Shared by every instance that is given a null category sequence.
        /// </summary>
        private static List<Obnevio.Metadata.Tuple<string, string, bool>> EmptyList = new List<Obnevio.Metadata.Tuple<string, string, bool>>();

        public IEditPanelTabTheme Theme
        {
            get
            {
                return this.theme;
            }
            set
            {
                // The renderer gets the theme even when it is null, but BackColor is only changed
                // for a non-null theme.
                this.theme = value;
                this.InitializeTheme();
            }
        }

        public string CurrentCategory
        {
            get
            {
                return this.currentCategory;
            }
            set
            {
                // A null or empty value falls back to the first category's name. Example:
                // categories General and Advanced, current Advanced, value "" gives text General,
                // so the General tab is checked, the others unchecked, and panels switch.
                if (this.currentCategory != value)
                {
                    string text = value;
                    if (string.IsNullOrEmpty(text) && this.categories.Count > 0)
                    {
                        text = this.categories[0].Item1;
                    }
                    // Checked again because the fallback can land on the category that is already
                    // current. Tabs are matched by exact, case-sensitive name here, unlike panel
                    // matching.
                    if (this.currentCategory != text)
                    {
                        this.currentCategory = text;
                        foreach (ToolStripItem item in this.uxCategoryStrip.Items)
                        {
                            TabToolStripButton tabToolStripButton = item as TabToolStripButton;
                            if (tabToolStripButton != null && tabToolStripButton.Name == this.currentCategory)
                            {
                                tabToolStripButton.Checked = true;
                            }
                            else if (tabToolStripButton != null)
                            {
                                tabToolStripButton.Checked = false;
                            }
                        }
                        this.OnCategoryChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the category name (Item1), not the tab text; List indexing throws for an index
        /// outside 0 to CategoryCount - 1.
        /// </summary>
        public string this[int index] => this.categories[index].Item1;

        public int CategoryCount => this.categories.Count;

        int IResizableWidth.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        int IResizableHeight.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because it creates uxCategoryStrip, whose renderer is
        /// replaced here; InitializeTheme later casts that renderer back to TabToolStripRenderer.
        /// </summary>
        public MetadataEditPanelTabControl(MetadataEditPanelContainer container)
        {
            this.InitializeComponent();
            this.container = container;
            this.oldSize = base.Size;
            this.uxCategoryStrip.Renderer = new TabToolStripRenderer();
        }

        private void InitializeTheme()
        {
            ((TabToolStripRenderer)this.uxCategoryStrip.Renderer).Theme = this.theme;
            if (this.theme != null)
            {
                BackColor = this.theme.TabStripBackColor;
            }
        }

        private void UpdateTabs()
        {
            // The rebuilt tabs start unchecked, and currentCategory is left unchanged.
            this.uxCategoryStrip.Items.Clear();
            foreach (Obnevio.Metadata.Tuple<string, string, bool> category in this.categories)
            {
                this.CreateTab(category.Item1, category.Item2, category.Item3);
            }
        }

        private void OnCategoryChanged()
        {
            // Layout is suspended only when it is not already suspended, and only a suspension
            // taken here is resumed, so a caller's own suspension is left to that caller. All
            // panels are hidden before any are shown, so a panel already showing the category is
            // hidden and then shown again.
            if (!string.IsNullOrEmpty(this.currentCategory))
            {
                MetadataEditPanel hiddenPanel = null;
                MetadataEditPanel shownPanel = null;
                bool suspendedLayoutHere = false;
                if (this.container != null)
                {
                    if (!this.container.IsLayoutSuspended)
                    {
                        this.container.RequestSuspendLayout();
                        suspendedLayoutHere = true;
                    }
                    foreach (MetadataEditPanel propertiesPanel in this.container.PropertiesPanels)
                    {
                        // When several properties panels are visible, all are hidden but
                        // hiddenPanel ends up holding only the last one.
                        if (propertiesPanel.EditPanelLocation == EditPanelLocation.Properties && this.container.IsPanelVisible(propertiesPanel))
                        {
                            hiddenPanel = propertiesPanel;
                            this.container.HidePanel(propertiesPanel);
                        }
                    }
                    foreach (MetadataEditPanel propertiesPanel2 in this.container.PropertiesPanels)
                    {
                        // The true argument makes the comparison case-insensitive, so a panel
                        // category of "general" matches the tab name "General"; shownPanel keeps
                        // the last match.
                        if (propertiesPanel2.EditPanelLocation == EditPanelLocation.Properties && string.Compare(propertiesPanel2.Category, this.currentCategory, true) == 0 && !this.container.IsPanelVisible(propertiesPanel2))
                        {
                            shownPanel = propertiesPanel2;
                            this.container.ShowPanel(propertiesPanel2);
                        }
                    }
                    if (suspendedLayoutHere)
                    {
                        // A resume is followed by an explicit layout update so the panel changes
                        // take effect in one pass.
                        this.container.RequestResumeLayout();
                        this.container.RequestLayoutUpdate();
                    }
                }
                if (this.CategoryChanged != null)
                {
                    // Either panel argument can be null when nothing was visible or nothing
                    // matched.
                    this.CategoryChanged(this, new ChangedEventArgs<MetadataEditPanel>(hiddenPanel, shownPanel));
                }
            }
        }

        private void CreateTab(string name, string text, bool valid)
        {
            // The category name becomes the button's Name, which click handling, validation and
            // text updates all match on.
            TabToolStripButton tabToolStripButton = new TabToolStripButton(text, HandleCategoryClick, name);
            tabToolStripButton.Valid = valid;
            tabToolStripButton.ToolTipText = string.Empty;
            // CheckOnClick toggles the tab, which can uncheck an already checked tab;
            // HandleCategoryClick sets Checked back to true.
            tabToolStripButton.CheckOnClick = true;
            this.uxCategoryStrip.Items.Add(tabToolStripButton);
        }

        private void HandleCategoryClick(object sender, EventArgs e)
        {
            // Unlike the CurrentCategory setter, no empty-name fallback is applied here, and other
            // tabs are unchecked by reference rather than by name.
            TabToolStripButton tabToolStripButton = sender as TabToolStripButton;
            if (tabToolStripButton != null)
            {
                tabToolStripButton.Checked = true;
                if (this.currentCategory != tabToolStripButton.Name)
                {
                    this.currentCategory = tabToolStripButton.Name;
                    foreach (ToolStripItem item in this.uxCategoryStrip.Items)
                    {
                        TabToolStripButton tabToolStripButton2 = item as TabToolStripButton;
                        if (tabToolStripButton2 != null && tabToolStripButton2 != tabToolStripButton)
                        {
                            tabToolStripButton2.Checked = false;
                        }
                    }
                    this.OnCategoryChanged();
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Width and height are reported separately and only when they changed. Example: 200x30
            // becoming 250x30 raises WidthChanged(200, 250) and no HeightChanged. oldSize is
            // updated only after both events have run.
            if (base.Size != this.oldSize)
            {
                if (this.oldSize.Width != base.Size.Width && this.WidthChanged != null)
                {
                    this.WidthChanged(this, new ChangedEventArgs<int>(this.oldSize.Width, base.Size.Width));
                }
                if (this.oldSize.Height != base.Size.Height && this.HeightChanged != null)
                {
                    this.HeightChanged(this, new ChangedEventArgs<int>(this.oldSize.Height, base.Size.Height));
                }
                this.oldSize = base.Size;
            }
            base.OnSizeChanged(e);
        }

        public void SetCategories(IEnumerable<Obnevio.Metadata.Tuple<string, string, bool>> categories)
        {
            // A null sequence selects the shared empty list; any other sequence is copied, so
            // later changes to the caller's collection do not alter the tabs.
            if (categories == null)
            {
                this.categories = MetadataEditPanelTabControl.EmptyList;
            }
            else
            {
                this.categories = new List<Obnevio.Metadata.Tuple<string, string, bool>>(categories);
            }
            this.UpdateTabs();
        }

        public void UpdateCategoryValidation(string category, bool valid, ICollection<string> validationErrors)
        {
            // Matches tab names ordinally ignoring case and updates every matching tab; an unknown
            // category changes nothing. A null error collection leaves the tab's previous errors
            // in place.
            foreach (ToolStripItem item in this.uxCategoryStrip.Items)
            {
                TabToolStripButton tabToolStripButton = item as TabToolStripButton;
                if (tabToolStripButton != null && string.Equals(category, tabToolStripButton.Name, StringComparison.OrdinalIgnoreCase))
                {
                    tabToolStripButton.Valid = valid;
                    tabToolStripButton.ValidationErrors = validationErrors;
                }
            }
        }

        public void UpdateCategoryText(string category, string newCategoryText)
        {
            // Only the shown text changes; the tab keeps its Name, so later lookups still use the
            // original category name.
            foreach (ToolStripItem item in this.uxCategoryStrip.Items)
            {
                TabToolStripButton tabToolStripButton = item as TabToolStripButton;
                if (tabToolStripButton != null && string.Equals(category, tabToolStripButton.Name, StringComparison.OrdinalIgnoreCase))
                {
                    tabToolStripButton.Text = newCategoryText;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the strip hides its grip, stacks horizontally with overflow, shows no
        /// item tooltips, and takes its layout from resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataEditPanelTabControl));
            this.uxCategoryStrip = new System.Windows.Forms.ToolStrip();
            this.SuspendLayout();
            // 
            // uxCategoryStrip
            // 
            resources.ApplyResources(this.uxCategoryStrip, "uxCategoryStrip");
            this.uxCategoryStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.uxCategoryStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.uxCategoryStrip.Name = "uxCategoryStrip";
            this.uxCategoryStrip.ShowItemToolTips = false;
            this.uxCategoryStrip.TabStop = true;
            // 
            // MetadataEditPanelTabControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCategoryStrip);
            this.Name = "MetadataEditPanelTabControl";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// TabToolstripButton.
        /// </summary>
        private class TabToolStripButton : ToolStripButton
        {
            private const int SelOffset = 2;

            /// <summary>
            /// These drawing objects, the validation image and the menu are owned by the button and
            /// released in its Dispose.
            /// </summary>
            private Pen borderPen;

            private SolidBrush imageCheckedBrush;

            /// <summary>
            /// Filled behind the validation image: this brush is the hover colour at alpha 128,
            /// imageCheckedBrush is the opaque colour used while the mouse button is held on the
            /// image.
            /// </summary>
            private SolidBrush imageSelecedBrush;

            /// <summary>
            /// Popup that lists validationErrors, one item per message, opened by
            /// ShowValidationErrors.
            /// </summary>
            private ContextMenuStrip validationStrip;

            /// <summary>
            /// True while the pointer is over the validation image of an invalid tab; set by mouse
            /// moves and cleared on mouse leave.
            /// </summary>
            private bool validateImageIsSelected;

            /// <summary>
            /// Set by a mouse press that starts over the image and cleared on release, when the
            /// error menu opens.
            /// </summary>
            private bool validateImageIsChecked;

            /// <summary>
            /// Gap in pixels between the tab edge and the validation image or text.
            /// </summary>
            private int margin = 2;

            /// <summary>
            /// Side of the square box the validation image is centred in.
            /// </summary>
            private int validationImageSize = 18;

            private Image validationImage = Obnevio.Metadata.UI.Properties.Resources.MiniInvalid;

            private bool valid = true;

            private List<string> validationErrors = new List<string>();

            /// <summary>
            /// Base text flags; the Flags property adds Right and RightToLeft when the tab is
            /// right-to-left.
            /// </summary>
            private TextFormatFlags flags = (TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);

            private TextFormatFlags Flags
            {
                get
                {
                    if (this.RightToLeft == RightToLeft.No)
                    {
                        return this.flags;
                    }
                    return this.flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
            }

            /// <summary>
            /// These overridable colours feed the button's own painting helpers; the two image
            /// colours are read in the constructor to make the brushes.
            /// </summary>
            protected virtual Color TextColor => SystemColors.ControlText;

            protected virtual Color TextCheckedColor => SystemColors.ControlText;

            protected virtual Color TextSelectedColor => SystemColors.ControlText;

            protected virtual Color ButtonCheckedGradientBegin => Color.FromArgb(219, 235, 253);

            protected virtual Color ButtonCheckedGradientMiddle => Color.FromArgb(219, 235, 253);

            protected virtual Color ButtonCheckedGradientEnd => Color.White;

            protected virtual Color ImageSelectedColor => Color.FromArgb(102, 144, 224);

            protected virtual Color ImageCheckedColor => Color.FromArgb(102, 144, 224);

            public bool Valid
            {
                get
                {
                    return this.valid;
                }
                set
                {
                    this.valid = value;
                    // An invalid tab gets the validation image as its Image, a valid tab none;
                    // OnPaint draws the image only when Image is set, and GetTextBounds moves the
                    // text past it only when invalid.
                    Image image = this.valid ? null : this.validationImage;
                    if (base.Image != image)
                    {
                        base.Image = image;
                    }
                }
            }

            public ICollection<string> ValidationErrors
            {
                get
                {
                    return this.validationErrors;
                }
                set
                {
                    // The collection is copied, and null is ignored so the previous list stays.
                    if (value != null)
                    {
                        this.validationErrors = new List<string>(value);
                    }
                }
            }

            public TabToolStripButton(string text, EventHandler onClick, string name)
                : base(text, null, onClick, name)
            {
                this.borderPen = new Pen(SystemColors.AppWorkspace);
                // Alpha 128 makes the hover fill a half-transparent version of the same colour as
                // the pressed fill.
                Color color = Color.FromArgb(128, ImageSelectedColor);
                this.imageSelecedBrush = new SolidBrush(color);
                this.imageCheckedBrush = new SolidBrush(ImageCheckedColor);
                this.validationStrip = new ContextMenuStrip();
                this.validationStrip.ShowImageMargin = false;
                this.validationStrip.ShowCheckMargin = false;
            }

            private Rectangle GetValidationImageBounds()
            {
                // Left-to-right places the box at x = 2; right-to-left at Width - 18 - 2, so a 100
                // px tab gives the rectangle (80, 1, 18, 18).
                int x = (this.RightToLeft == RightToLeft.Yes) ? (base.Width - this.validationImageSize - this.margin) : this.margin;
                int y = 1;
                return new Rectangle(x, y, this.validationImageSize, this.validationImageSize);
            }

            private Rectangle GetTextBounds()
            {
                // Text is shifted past the image only when invalid. Example, 100 px wide: invalid
                // gives offset 20, so left-to-right bounds x = 20, width 80; valid gives offset 2,
                // x = 2, width 98. Right-to-left starts at x = margin with the same reduced width.
                int textOffset = this.valid ? 0 : this.validationImageSize;
                textOffset += this.margin;
                int x = (this.RightToLeft == RightToLeft.Yes) ? this.margin : textOffset;
                int y = 0;
                int width = base.Width - textOffset;
                return new Rectangle(x, y, width, base.Height);
            }

            private void ShowValidationErrors()
            {
                // The menu is rebuilt on every show so it lists the current errors.
                this.validationStrip.Items.Clear();
                foreach (string validationError in this.validationErrors)
                {
                    this.validationStrip.Items.Add(validationError);
                }
                Rectangle validationImageBounds = GetValidationImageBounds();
                // The menu opens below the image, at its left edge left-to-right or its right edge
                // right-to-left.
                this.validationStrip.Show(Owner, new Point((RightToLeft == RightToLeft.Yes) ? validationImageBounds.Right : validationImageBounds.X, validationImageBounds.Bottom));
            }

            private void PaintBackground(PaintEventArgs e)
            {
                int x = 0;
                int y = 0;
                // The tab outline is one pixel inside the bounds. Unchecked tabs start 2 px lower
                // and are 1 px shorter, so for 80x25 a checked tab uses (0, 0, 79, 24) and an
                // unchecked one (0, 2, 79, 23), making the checked tab look raised.
                int width = this.Bounds.Width - 1;
                int height = this.Bounds.Height - 1;
                if (!base.Checked)
                {
                    y = 2;
                    height--;
                }
                Rectangle rectangle = new Rectangle(x, y, width, height);
                using (GraphicsPath graphicsPath = new GraphicsPath())
                {
                    // The path has only left, top and right edges, so no bottom line is drawn
                    // under the tab.
                    graphicsPath.AddLine(rectangle.Left, rectangle.Bottom, rectangle.Left, rectangle.Top);
                    graphicsPath.AddLine(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
                    graphicsPath.AddLine(rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    if (base.Checked || base.Selected)
                    {
                        // A hovered tab's gradient starts at the begin colour, a checked tab that
                        // is not hovered at the end colour; both run vertically to the middle
                        // colour.
                        Color color = Selected ? ButtonCheckedGradientBegin : ButtonCheckedGradientEnd;
                        using (LinearGradientBrush brush = new LinearGradientBrush(ContentRectangle, color, ButtonCheckedGradientMiddle, LinearGradientMode.Vertical))
                        {
                            e.Graphics.FillPath(brush, graphicsPath);
                        }
                    }
                    e.Graphics.DrawPath(this.borderPen, graphicsPath);
                }
            }

            private void DrawImage(PaintEventArgs e)
            {
                Rectangle validationImageBounds = GetValidationImageBounds();
                // The image box drops by 1 px on a checked tab and 2 px otherwise, following the
                // tab's top edge.
                int dy = base.Checked ? 1 : 2;
                validationImageBounds.Offset(0, dy);
                if (this.validateImageIsSelected)
                {
                    // Held mouse gives the opaque fill plus a focus rectangle; hover alone gives
                    // the half-transparent fill.
                    SolidBrush solidBrush = this.validateImageIsChecked ? this.imageCheckedBrush : this.imageSelecedBrush;
                    e.Graphics.FillRectangle(solidBrush, validationImageBounds);
                    if (this.validateImageIsChecked)
                    {
                        ControlPaint.DrawFocusRectangle(e.Graphics, validationImageBounds);
                    }
                }
                int width = base.Image.Width;
                int height = base.Image.Height;
                // Centres the image in the box. Example: a 16x16 image in an 18x18 box at (2, 3)
                // is drawn at (3, 4).
                int x = validationImageBounds.X + (validationImageBounds.Width - width) / 2;
                int y = validationImageBounds.Y + (validationImageBounds.Height - height) / 2;
                e.Graphics.DrawImage(this.validationImage, x, y, width, height);
            }

            private void DrawText(PaintEventArgs e)
            {
                Rectangle textBounds = GetTextBounds();
                int dy = base.Checked ? 1 : 2;
                // Moves text down by 0 px on a checked tab and 1 px otherwise; colour prefers
                // checked, then hovered, then normal.
                textBounds.Offset(0, dy - 1);
                Color color = base.Checked ? TextCheckedColor : (Selected ? TextSelectedColor : TextColor);
                TextRenderer.DrawText(e.Graphics, Text, Font, textBounds, color, Flags);
            }

            /// <summary>
            /// Paints background, then the image when present, then text, so text draws last;
            /// base.OnPaint is not called.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                this.PaintBackground(e);
                if (base.Image != null)
                {
                    this.DrawImage(e);
                }
                this.DrawText(e);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // Only a press that starts over the validation image counts; only the image area
                // is repainted.
                if (this.validateImageIsSelected)
                {
                    this.validateImageIsChecked = true;
                    Invalidate(GetValidationImageBounds());
                }
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                // Hover over the image is tracked only while the tab is invalid, repainting just
                // the image box.
                if (!this.valid)
                {
                    Rectangle validationImageBounds = GetValidationImageBounds();
                    this.validateImageIsSelected = validationImageBounds.Contains(e.Location);
                    Invalidate(validationImageBounds);
                }
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                // Raises a synthetic move at the current cursor position so the hover state is set
                // as soon as the pointer enters, without waiting for a real move.
                Point point = Owner.PointToClient(Cursor.Position);
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, point.X, point.Y, 0));
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                // Hover is cleared before the base handler runs so the image repaints without its
                // highlight.
                if (!this.valid)
                {
                    this.validateImageIsSelected = false;
                    Invalidate(GetValidationImageBounds());
                }
                base.OnMouseLeave(e);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // The menu opens only if the press began on the image and the tab is still invalid
                // when the button is released.
                if (this.validateImageIsChecked)
                {
                    this.validateImageIsChecked = false;
                    if (!valid)
                    {
                        Invalidate(GetValidationImageBounds());
                        ShowValidationErrors();
                    }
                }
            }

            protected override void Dispose(bool disposing)
            {
                // Each object is released and nulled so a second Dispose skips it; this runs
                // whether or not disposing is true.
                if (this.borderPen != null)
                {
                    this.borderPen.Dispose();
                    this.borderPen = null;
                }
                if (this.imageCheckedBrush != null)
                {
                    this.imageCheckedBrush.Dispose();
                    this.imageCheckedBrush = null;
                }
                if (this.imageSelecedBrush != null)
                {
                    this.imageSelecedBrush.Dispose();
                    this.imageSelecedBrush = null;
                }
                if (this.validationImage != null)
                {
                    this.validationImage.Dispose();
                    this.validationImage = null;
                }
                if (this.validationStrip != null)
                {
                    this.validationStrip.Dispose();
                    this.validationStrip = null;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Custom renderer for the meta data tabstrip/menu.
        /// </summary>
        private class TabToolStripRenderer : ToolStripProfessionalRenderer, IDisposable
        {
            /// <summary>
            /// Selection Offset.
            /// </summary>
            private const int SelOffset = 2;

            /// <summary>
            /// Created in Initialize and released by Dispose.
            /// </summary>
            private Pen borderPen;

            private IEditPanelTabTheme theme;

            public IEditPanelTabTheme Theme
            {
                get
                {
                    return this.theme;
                }
                set
                {
                    // Forwards the theme to the color table passed to the base constructor, whose
                    // overridden colours read it.
                    if (this.theme != value)
                    {
                        this.theme = value;
                        ((TabToolStripColorTable)ColorTable).Theme = value;
                    }
                }
            }

            /// <summary>
            /// Leaves the theme null; the color table's overridden colours read the theme, so it
            /// must be set before the strip draws checked or selected buttons.
            /// </summary>
            public TabToolStripRenderer()
                : base(new TabToolStripColorTable())
            {
            }

            public TabToolStripRenderer(IEditPanelTabTheme theme)
                : base(new TabToolStripColorTable(theme))
            {
                this.theme = theme;
            }

            protected override void Initialize(ToolStrip toolStrip)
            {
                // Square corners, and a fresh border pen each time a strip is initialised with
                // this renderer.
                RoundedEdges = false;
                this.borderPen = new Pen(SystemColors.AppWorkspace);
                base.Initialize(toolStrip);
            }

            /// <summary>
            /// Drawing nothing for the strip background, separators and border lets the control's
            /// theme back colour show, leaving only the tab shapes.
            /// </summary>
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
            }

            protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
            {
            }

            /// <summary>
            /// Same tab geometry and fill rules as the button's PaintBackground, but with colours
            /// taken from the color table, that is, from the theme.
            /// </summary>
            protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
            {
                Graphics graphics = e.Graphics;
                ToolStripButton toolStripButton = e.Item as ToolStripButton;
                if (toolStripButton != null)
                {
                    int x = 0;
                    int y = 0;
                    int width = toolStripButton.Bounds.Width - 1;
                    int height = toolStripButton.Bounds.Height - 1;
                    if (!toolStripButton.Checked)
                    {
                        y = 2;
                        height--;
                    }
                    Rectangle rectangle = new Rectangle(x, y, width, height);
                    using (GraphicsPath graphicsPath = new GraphicsPath())
                    {
                        graphicsPath.AddLine(rectangle.Left, rectangle.Bottom, rectangle.Left, rectangle.Top);
                        graphicsPath.AddLine(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
                        graphicsPath.AddLine(rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
                        if (toolStripButton.Checked || toolStripButton.Selected)
                        {
                            Color color = toolStripButton.Selected ? ColorTable.ButtonCheckedGradientBegin : ColorTable.ButtonCheckedGradientEnd;
                            using (LinearGradientBrush brush = new LinearGradientBrush(toolStripButton.ContentRectangle, color, ColorTable.ButtonCheckedGradientMiddle, LinearGradientMode.Vertical))
                            {
                                graphics.FillPath(brush, graphicsPath);
                            }
                        }
                        graphics.DrawPath(this.borderPen, graphicsPath);
                    }
                }
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                Rectangle textRectangle = e.TextRectangle;
                ToolStripButton toolStripButton = e.Item as ToolStripButton;
                if (toolStripButton != null)
                {
                    // Lowers unchecked tab text by 1 px and leaves checked text in place, matching
                    // the tab offsets.
                    int dy = toolStripButton.Checked ? 1 : 2;
                    textRectangle.Offset(0, dy - 1);
                }
                ToolStripItemTextRenderEventArgs e2 = new ToolStripItemTextRenderEventArgs(e.Graphics, e.Item, e.Text, textRectangle, e.TextColor, e.TextFont, e.TextFormat);
                // TextDirection is copied separately because the event args constructor does not
                // take it.
                e2.TextDirection = e.TextDirection;
                base.OnRenderItemText(e2);
            }

            public void Dispose()
            {
                if (this.borderPen != null)
                {
                    // Releases the pen made in Initialize; the renderer can be drawn with again
                    // only after another Initialize.
                    this.borderPen.Dispose();
                }
                this.borderPen = null;
            }

            private class TabToolStripColorTable : ProfessionalColorTable
            {
                private IEditPanelTabTheme theme;

                public IEditPanelTabTheme Theme
                {
                    get
                    {
                        return this.theme;
                    }
                    set
                    {
                        this.theme = value;
                    }
                }

                /// <summary>
                /// Only these six colours come from the theme; every other colour uses the
                /// ProfessionalColorTable default.
                /// </summary>
                public override Color ButtonCheckedHighlight => this.theme.ButtonCheckedHighlight;

                public override Color ButtonCheckedGradientBegin => this.theme.ButtonCheckedGradientBegin;

                public override Color ButtonCheckedGradientMiddle => this.theme.ButtonCheckedGradientMiddle;

                public override Color ButtonCheckedGradientEnd => this.theme.ButtonCheckedGradientEnd;

                public override Color ButtonCheckedHighlightBorder => this.theme.ButtonCheckedHighlightBorder;

                public override Color ButtonSelectedBorder => this.theme.ButtonSelectedBorder;

                public TabToolStripColorTable()
                {
                }

                public TabToolStripColorTable(IEditPanelTabTheme theme)
                {
                    this.theme = theme;
                }
            }
        }
    }
}
