/*
 * Shows a row of category tabs and, when the selected tab changes, shows only the matching
 * Properties panels of the linked EditPanelContainer. SetCategories copies the names and rebuilds
 * the strip with one check-on-click button plus one separator per category. A tab click or a
 * CurrentCategory assignment checks one button, unchecks the rest, and goes through
 * OnCategoryChanged. That method raises CategoryChanged and then hides and shows panels inside a
 * layout suspension. A private renderer and colour table take their colours and border pen from
 * the assigned theme; OnSizeChanged reports width and height changes separately against the last
 * size it saw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.ComponentModel;

namespace Obnevio.UI.EditPanel
{
    public partial class EditPanelTabControl : RtlUserControl, IResizable, IResizableWidth, IResizableHeight
    {
        private static List<string> emptyList = new List<string>();

		private List<string> categories = emptyList;
        /// <summary>
        /// Weak, so the getter of EditContainer returns null once the container has been collected
        /// instead of keeping it alive.
        /// </summary>
        private WeakReference container = null;
        private IEditPanelTabTheme theme;
        /// <summary>
        /// Last size seen by OnSizeChanged, used to report old and new values in WidthChanged and
        /// HeightChanged.
        /// </summary>
        private Size oldSize = Size.Empty;
        
        //
        // Constructors
        //
        public EditPanelTabControl()
        {
            InitializeComponent();

            // Taken after InitializeComponent, so the size applied from resources is the baseline
            // and is not reported later as a change.
            this.oldSize = this.Size;

            // InitializeTheme casts the renderer to TabToolStripRenderer, so this assignment must
            // happen before any theme is set.
            this.uxCategoryStrip.Renderer = new TabToolStripRenderer();
        }

        public EditPanelTabControl(IEditPanelTabTheme theme)
        {
            InitializeComponent();

            this.oldSize = this.Size;

            this.uxCategoryStrip.Renderer = new TabToolStripRenderer();

            // Goes through the property so the renderer, colour table and BackColor are all
            // updated, not just the field.
            this.Theme = theme;
        }

        //
        // Properties
        //

        public IEditPanelTabTheme Theme
        {
            get { return this.theme; }
            set
            {
                this.theme = value;
                // Runs even when the same theme is assigned again, which reapplies BackColor.
                this.InitializeTheme();
            }
        }

        //
        // Instance methods
        //

        private void InitializeTheme()
        {
            ((TabToolStripRenderer)this.uxCategoryStrip.Renderer).Theme = this.theme;

            // A null theme still reaches the renderer, which drops its border pen, but BackColor
            // keeps its previous value.
            if (this.theme != null)
            {
                this.BackColor = this.theme.TabStripBackColor;
            }
        }

        /// <summary>
        /// Rebuilding the tabs clears every checked state and raises no CategoryChanged, so callers
        /// normally set CurrentCategory afterwards to select a tab and show its panels.
        /// </summary>
        public void SetCategories(IEnumerable<string> categories)
        {
            if (categories == null)
            {
                this.categories = EditPanelTabControl.emptyList;
            }
            else
            {
                // Copied, so later changes to the caller's sequence do not reach the tabs, IndexOf
                // or the indexer.
                this.categories = new List<string>(categories);
            }

            this.UpdateTabs();
        }

        private void UpdateTabs()
        {
            this.uxCategoryStrip.Items.Clear();
            // Strip items alternate button, separator, so n categories give 2n items and Items[0]
            // is a button whenever there is at least one category.
            for (int i = 0; i < this.categories.Count; i++)
            {
                this.CreateTab(i);
            }
        }

        private ToolStripButton CreateTab(int i)
        {
            ToolStripButton tab = new ToolStripButton(this.categories[i],
                null,
                new EventHandler(this.HandleCategoryClick));
            tab.ToolTipText = string.Empty;
            tab.DisplayStyle = ToolStripItemDisplayStyle.Text;
            // With CheckOnClick the click toggles Checked before the Click handler runs;
            // HandleCategoryClick then forces the clicked tab back to checked.
            tab.CheckOnClick = true;
            this.uxCategoryStrip.Items.Add(tab);
            this.uxCategoryStrip.Items.Add(new ToolStripSeparator());
            return tab;
        }

        private void HandleCategoryClick(object sender, EventArgs e)
        {
            ToolStripButton control = sender as ToolStripButton;
            if (control != null)
            {
                // Re-asserted because CheckOnClick has just toggled it; clicking the tab that is
                // already selected would otherwise leave no tab checked.
                control.Checked = true;

                // unhighlight all others
                foreach (ToolStripItem item in this.uxCategoryStrip.Items)
                {
                    ToolStripButton otherButton = item as ToolStripButton;
                    if (otherButton is ToolStripButton && otherButton != control)
                    {
                        otherButton.Checked = false;
                    }
                }

                // Raised on every click, including a click on the tab that was already selected,
                // so panels are re-filtered each time.
                this.OnCategoryChanged(control.Text);
            }
        }

        public event EventHandler CategoryChanged;
        public string CurrentCategory
        {
            get
            {
                // Returns the text of the first checked button in strip order, or an empty string
                // when none is checked, for example straight after SetCategories.
                foreach (ToolStripItem item in this.uxCategoryStrip.Items)
                {
                    ToolStripButton control = item as ToolStripButton;
                    if (control is ToolStripButton && control.Checked)
                    {
                        return control.Text;
                    }
                }

                return string.Empty;
            }
            set
            {
                // Every button whose text equals the value exactly (case-sensitive) is checked,
                // and all others are unchecked.
                string category = value;
                bool found = false;

                foreach (ToolStripItem item in this.uxCategoryStrip.Items)
                {
                    ToolStripButton control = item as ToolStripButton;
                    if (control is ToolStripButton)
                    {
                        if (control.Text == category)
                        {
                            control.Checked = true;
                            found = true;
                        }
                        else
                        {
                            control.Checked = false;
                        }
                    }
                }

                // Falls back to the first tab when nothing matched. For example, with tabs General
                // and Advanced, assigning Misc checks General and filters panels by General; with
                // no tabs the value passes through unchanged.
                if (!found && this.uxCategoryStrip.Items.Count > 0 && this.uxCategoryStrip.Items[0] is ToolStripButton)
                {
                    ToolStripButton button = (ToolStripButton)this.uxCategoryStrip.Items[0];
                    button.Checked = true;
                    category = button.Text;
                }

                // Fires even when the selection did not change, so assigning the current category
                // again re-filters the panels.
                this.OnCategoryChanged(category);
            }
        }

        private void OnCategoryChanged(string category)
        {
            // Subscribers hear about the change before the empty check, so they are notified even
            // when category is null or empty.
            if (CategoryChanged != null)
            {
                CategoryChanged(this, EventArgs.Empty);
            }

            if (string.IsNullOrEmpty(category)) {return;}

            // Null when no container was set or it has been collected; then only the event above
            // takes effect.
            EditPanelContainer container = this.EditContainer;

            bool wasSuspended = false;
            // Sequential containers are left as they are; panel filtering applies only to the
            // other layout.
            if (container != null && !container.IsSequential)
            {
                // Suspends only if nobody else has, and records that in wasSuspended, so a
                // caller's outer suspension is not ended early.
                if (!container.IsLayoutSuspended)
                {
                    container.RequestSuspendLayout();
                    wasSuspended = true;
                }

                // First pass hides every visible Properties-location panel; panels in other
                // locations are never touched here.
                foreach (IEditPanel panel in container.SettingPanels)
                {
                    if (panel.EditPanelLocation == EditPanelLocation.Properties)
                    {
                        if (container.IsPanelVisible(panel))
                        {
                            container.HidePanel(panel);
                        }
                    }
                }

                // Second pass shows the panels whose Category equals the selection ignoring case,
                // so Advanced matches a panel in category advanced.
                foreach (IEditPanel panel in container.SettingPanels)
                {
                    if (panel.EditPanelLocation == EditPanelLocation.Properties)
                    {
                        if (string.Compare(panel.Category, category, true) == 0)
                        {
                            if (!container.IsPanelVisible(panel))
                            {
                                container.ShowPanel(panel);
                            }
                        }
                    }
                }

                // Resumes and requests a full layout only for a suspension begun above; under an
                // outer suspension that work falls to its owner.
                if (wasSuspended)
                {
                    container.RequestResumeLayout();
                    container.RequestLayoutUpdate(true);
                }
            }
        }

		//
		// Public methods
		//

        public int IndexOf(string category)
        {
            // Searches the stored category list, not the strip, and returns -1 when the name is
            // absent.
            return this.categories.IndexOf(category);
        }

        //
        // Properties
        //

        public string this[int index]
        {
            get
            {
                // Throws ArgumentOutOfRangeException outside 0 to CategoryCount - 1; indexes
                // categories, not strip items, which include separators.
                return this.categories[index];
            }
        }

        public int CategoryCount
        {
            get
            {
                return this.categories.Count;
            }
        }

        protected internal EditPanelContainer EditContainer
        {
            get
            {
                // A null or collected target both yield null, so callers must check before use.
                if (this.container != null && this.container.IsAlive)
                {
                    return ((EditPanelContainer)this.container.Target);
                }
                return null;
            }
            set
            {
                // Assigning null stores a weak reference whose target is null, so the getter then
                // returns null.
                this.container = new WeakReference(value);
            }
        }

        /// <summary>
        /// Explicit IResizableWidth member that reads and writes the control's own Width.
        /// </summary>
        int IResizableWidth.Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        int IResizableHeight.Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Compares each dimension separately. For example, going from 200x30 to 250x30 raises
            // only WidthChanged with old 200 and new 250.
            if (this.Size != this.oldSize)
            {
                if (this.oldSize.Width != this.Size.Width)
                {
                    if (WidthChanged != null)
                    {
                        WidthChanged(this, new ChangedEventArgs<int>(this.oldSize.Width, this.Size.Width));
                    }
                }
                if (this.oldSize.Height != this.Size.Height)
                {
                    if (HeightChanged != null)
                    {
                        HeightChanged(this, new ChangedEventArgs<int>(this.oldSize.Height, this.Size.Height));
                    }
                }
                // Updated before base.OnSizeChanged, so handlers of the standard SizeChanged event
                // see the new baseline.
                this.oldSize = this.Size;
            }
            base.OnSizeChanged(e);
        }

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;
        public event EventHandler<ChangedEventArgs<int>> WidthChanged;

        //
        // Private classes
        //

        private class TabToolStripRenderer : ToolStripProfessionalRenderer, IDisposable
        {
            #region Constants

            /// <summary>
            /// Distance in pixels above the strip's bottom edge at which the border line is drawn.
            /// </summary>
            internal const int BottomBorderMargin = 5;
            internal const int SelectedItemMargin = 1;
            /// <summary>
            /// Pen width; also subtracted from the selected tab's left edge so the left line stops
            /// one pixel before the tab.
            /// </summary>
            internal const float BorderWidth = 1F;

            #endregion

            #region Fields

            /// <summary>
            /// Null whenever `InitializeDrawing` last ran without a theme.
            /// </summary>
            private Pen BorderPen;
            private IEditPanelTabTheme theme;
            #endregion

            #region Constructors

            public TabToolStripRenderer() : base(new TabToolStripColorTable()) { }
            public TabToolStripRenderer(IEditPanelTabTheme theme)
                : base(new TabToolStripColorTable(theme))
            {
                this.theme = theme;
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Releases only the border pen; the renderer stays usable because InitializeDrawing
            /// creates a new pen the next time it runs.
            /// </summary>
            public void Dispose()
            {
                if (this.BorderPen != null)
                {
                    this.BorderPen.Dispose();
                }

                this.BorderPen = null;
            }

            #endregion

            #region Properties

            public IEditPanelTabTheme Theme
            {
                get { return this.theme; }
                set
                {
                    // Only a real change reaches the colour table and rebuilds the pen, so
                    // assigning the same theme does no work.
                    if (this.theme != value)
                    {
                        this.theme = value;
                        ((TabToolStripColorTable)this.ColorTable).Theme = value;
                        this.InitializeDrawing();
                    }
                }
            }
            #endregion

            #region Instance Methods

            protected override void Initialize(ToolStrip toolStrip)
            {
                // Set before base.Initialize, with the pen built here so it exists before the
                // strip first paints.
                this.RoundedEdges = true;
                this.InitializeDrawing();

                base.Initialize(toolStrip);
            }

            private void InitializeDrawing()
            {
                // The old pen is disposed before a new one is made, so repeated theme changes do
                // not pile up pens.
                if (this.BorderPen != null)
                {
                    this.BorderPen.Dispose();
                    this.BorderPen = null;
                }

                if (this.theme != null)
                {
                    this.BorderPen = new System.Drawing.Pen(this.theme.TabBorderColor, BorderWidth);
                }
            }

            /// <summary>
            /// Left empty so the control's BackColor, taken from the theme, shows through behind
            /// the tabs.
            /// </summary>
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                // do not draw backcolor
            }

            protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
            {
                // do not draw separators
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                // No theme means no pen, and then no border is drawn.
                if (this.BorderPen == null)
                {
                    return;
                }

                ToolStrip strip = e.ToolStrip;
                ToolStripItem current = null;

                List<ToolStripItem> items = this.GetStripItems(strip, out current);

                Rectangle stripBounds = strip.Bounds;
                // With a selected tab the bottom line is drawn as two segments that leave a gap
                // under that tab. For example, strip bounds 0 to 300 with bottom 25 and the tab at
                // 80 to 140 give lines at y 20 from 0 to 79 and from 140 to 300.
                if (current != null)
                {
                    Rectangle currentBounds = current.Bounds;
                    // draw two lines on the bottom border
                    e.Graphics.DrawLine(BorderPen, stripBounds.Left, stripBounds.Bottom - BottomBorderMargin, currentBounds.Left - (int)BorderWidth, stripBounds.Bottom - BottomBorderMargin);
                    e.Graphics.DrawLine(BorderPen, currentBounds.Right, stripBounds.Bottom - BottomBorderMargin, stripBounds.Right, stripBounds.Bottom - BottomBorderMargin);
                }
                else
                {
                    // draw one line on the bottom border
                    e.Graphics.DrawLine(BorderPen, stripBounds.Left, strip.Bounds.Bottom - BottomBorderMargin, stripBounds.Right, stripBounds.Bottom - BottomBorderMargin);
                }
            }

            private List<ToolStripItem> GetStripItems(ToolStrip strip, out ToolStripItem currentItem)
            {
                // Returns every strip item, separators included, and reports through currentItem
                // the last checked button, or null if none is checked.
                currentItem = null;
                List<ToolStripItem> items = new List<ToolStripItem>();

                foreach (ToolStripItem item in strip.Items)
                {
                    ToolStripButton current = item as ToolStripButton;
                    if (current is ToolStripButton && current.Checked)
                    {
                        currentItem = item;
                    }
                    items.Add(item);
                }

                return items;
            }

            #endregion
            #region Private Classes

            /// <summary>
            /// Checked-button colours come from the theme; selected and pressed colours keep the
            /// base professional colours.
            /// </summary>
            private class TabToolStripColorTable : ProfessionalColorTable
            {
                #region Fields

                private IEditPanelTabTheme theme;
                #endregion

                #region Constructors
                public TabToolStripColorTable() : base() { }

                public TabToolStripColorTable(IEditPanelTabTheme theme) : base()
                {
                    this.theme = theme;
                }

                #endregion

                #region Properties

                public IEditPanelTabTheme Theme
                {
                    get { return this.theme; }
                    set { this.theme = value; }
                }
                #endregion

                #region Public Type System Properties

                /// <summary>
                /// Reads the theme directly, so these colours are only meaningful once a theme has
                /// been assigned to the table.
                /// </summary>
                public override System.Drawing.Color ButtonCheckedHighlight
                {
                    get { return this.theme.ButtonCheckedHighlight; }
                }

                public override System.Drawing.Color ButtonCheckedGradientBegin
                {
                    get { return this.theme.ButtonCheckedGradientBegin; }
                }

                public override System.Drawing.Color ButtonCheckedGradientMiddle
                {
                    get { return this.theme.ButtonCheckedGradientMiddle; }
                }

                public override System.Drawing.Color ButtonCheckedGradientEnd
                {
                    get { return this.theme.ButtonCheckedGradientMiddle; }
                }

                public override System.Drawing.Color ButtonCheckedHighlightBorder
                {
                    get { return this.theme.ButtonCheckedHighlightBorder; }
                }

                public override System.Drawing.Color ButtonSelectedBorder
                {
                    get { return this.theme.ButtonSelectedBorder; }
                }

                public override System.Drawing.Color ButtonSelectedGradientBegin
                {
                    get { return base.ButtonSelectedGradientBegin; }
                }

                public override System.Drawing.Color ButtonSelectedGradientMiddle
                {
                    get { return base.ButtonSelectedGradientMiddle; }
                }

                public override System.Drawing.Color ButtonSelectedGradientEnd
                {
                    get { return base.ButtonSelectedGradientEnd; }
                }

                public override System.Drawing.Color ButtonSelectedHighlight
                {
                    get { return base.ButtonSelectedHighlight; }
                }

                public override System.Drawing.Color ButtonSelectedHighlightBorder
                {
                    get { return base.ButtonSelectedHighlightBorder; }
                }

                public override System.Drawing.Color ButtonPressedBorder
                {
                    get { return base.ButtonPressedBorder; }
                }

                public override System.Drawing.Color ButtonPressedGradientBegin
                {
                    get { return base.ButtonPressedGradientBegin; }
                }

                public override System.Drawing.Color ButtonPressedGradientMiddle
                {
                    get { return base.ButtonPressedGradientMiddle; }
                }

                public override System.Drawing.Color ButtonPressedGradientEnd
                {
                    get { return base.ButtonPressedGradientEnd; }
                }

                public override System.Drawing.Color ButtonPressedHighlight
                {
                    get { return base.ButtonPressedHighlight; }
                }

                public override System.Drawing.Color ButtonPressedHighlightBorder
                {
                    get { return base.ButtonPressedHighlightBorder; }
                }

                #endregion
            }

            #endregion
        }
    }
}
