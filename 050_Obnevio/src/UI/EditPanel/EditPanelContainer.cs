/*
 * Lays out a vertical stack of edit panels between header and footer controls, positioning every
 * control itself instead of relying on docking. AddPanel registers panels in Rank order. ShowPanel
 * places a panel in the header list, the footer list or the inner PanelsContainer according to its
 * EditPanelLocation, and HidePanel takes it out again. Size, margin, visibility and spacing
 * changes call RequestLayoutUpdate, which runs UpdateLayout unless the shared suspendLayout flag
 * is set. UpdateLayout computes all bounds in a dictionary, may repeat the pass with a vertical
 * scrollbar, and then applies the bounds together. Sequential mode shows one properties panel at a
 * time next to a help panel, and restores the earlier set of panels when it ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.UI.EditPanel
{
	public class EditPanelContainer : UserControl, ICustomRtl
	{
		/// <summary>
		/// Mutable value type holding three independent panel flags; the constructor sets all
		/// three, and the default value has all of them false.
		/// </summary>
		public struct PanelState {
			private bool visible;
			private bool collapsed;
			private bool showDescription;

			public PanelState(bool visible, bool collapsed, bool showDescription) {
				this.visible = visible;
				this.collapsed = collapsed;
				this.showDescription = showDescription;
			}

			public bool Visible { get { return visible; } set { visible = value; } }
			public bool Collapsed { get { return collapsed; } set { collapsed = value; } }
			public bool ShowDescription { get { return showDescription; } set { showDescription = value; } }
        }

        /// <summary>
        /// Inner panel that holds properties-location panels and the vertical scrollbar; when the
        /// host's panel list is empty it paints a help title, body and items, read by
        /// UpdateHelpInfo from a type's attributes and measured against its own width.
        /// </summary>
        protected class PanelsContainer : Panel
        {
            private EditPanelContainer host;
			private string helpTitle;
			private string helpBody;
			private List<HelpListItem> helpItems;
			private Font helpFont;
			private Font helpTitleFont;
			private TextFormatFlags helpFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
			private Size helpTitleSize;
			private Size helpBodySize;

            public EditPanelContainer Host
            {
                get { return host; }
                set
                {
					// Switching hosts moves the Resize subscription and replaces the two help
					// fonts, which this panel creates from the host's Font and disposes itself;
					// assigning the same host again does nothing, so no duplicate handler is
					// added.
					if (host != value) {
						if (host != null) {
							host.Resize -= host_Resize;
							DisposeFonts();
						}

						host = value;

						if (host != null) {
							host.Resize += host_Resize;
							helpTitleFont = new Font(host.Font, FontStyle.Bold);
							helpFont = new Font(host.Font, FontStyle.Regular);
						}
					}
                }
            }

			private TextFormatFlags HelpFlags {
				get {
					// In right-to-left mode the help text is right-aligned and uses right-to-left
					// reading order, so the drawn help mirrors the rest of the control.
					if (RightToLeft == RightToLeft.Yes)
						return helpFlags | TextFormatFlags.RightToLeft | TextFormatFlags.Right;
					return helpFlags;
                }
            }

            private void host_Resize(object sender, EventArgs e) {
                // Wrapped text height depends on width, so the cached help sizes are measured
                // again whenever the host resizes.
                UpdateHelpSizes();
            }

			public void UpdateHelpInfo(Type helpTargetType) {
				// Help is reset before the attributes are read, so passing null clears it; in that
				// case the sizes are not measured again, but nothing is drawn because the strings
				// are empty.
				helpTitle = string.Empty;
				helpBody = string.Empty;
				helpItems = new List<HelpListItem>();
				if (helpTargetType != null) {
					// Only the first EditPanelHelpAttribute is used; inherit=true also picks up
					// attributes declared on base classes.
					Object[] helpAttributes = helpTargetType.GetCustomAttributes(typeof(EditPanelHelpAttribute), true);
					if (helpAttributes != null && helpAttributes.Length > 0) {
						helpTitle = ((EditPanelHelpAttribute)helpAttributes[0]).Title;
						helpBody = ((EditPanelHelpAttribute)helpAttributes[0]).Text;
					}
					// Every item attribute becomes a HelpListItem, and the list is then ordered
					// with HelpListItem.SortByRank.
					foreach (EditPanelHelpItemAttribute helpItemAttribute in helpTargetType.GetCustomAttributes(typeof(EditPanelHelpItemAttribute), true)) {
						helpItems.Add(new HelpListItem(helpItemAttribute));
					}
					helpItems.Sort(HelpListItem.SortByRank);
					UpdateHelpSizes();
				}
			}

			private void UpdateHelpSizes() {
				if (!string.IsNullOrEmpty(helpTitle))
					helpTitleSize = TextRenderer.MeasureText(helpTitle, helpTitleFont, new Size(Width - 6, int.MaxValue), HelpFlags);
				if (!string.IsNullOrEmpty(helpBody))
					helpBodySize = TextRenderer.MeasureText(helpBody, helpFont, new Size(Width - 6, int.MaxValue), HelpFlags);
				if (helpItems != null) {
					for (int i = 0; i < helpItems.Count; i++) {
						// Items are asked for their height at the same width used when drawing
						// them; the result is not stored here.
						helpItems[i].GetHeight(Width - 6);
					}
				}
			}

			private void DisposeFonts() {
				// The system-font check keeps shared system fonts from being disposed; only fonts
				// created in the Host setter are released.
				if (helpTitleFont != null && !helpTitleFont.IsSystemFont)
					helpTitleFont.Dispose();
				if (helpFont != null && !helpFont.IsSystemFont)
					helpFont.Dispose();
			}

			protected override void Dispose(bool disposing) {
				DisposeFonts();
				base.Dispose(disposing);
			}

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Help is painted only while the host has no registered panels.
                if (Host.PanelsCount == 0)
				{
					// Vertical trace: the title starts at y 6, the body follows after a 6-pixel
					// gap, and each item after something above it gets a 15-pixel gap; with a
					// 16-pixel title and a 40-pixel body, the body starts at 28 and the first item
					// at 83.
					int y = 6;

					if (!string.IsNullOrEmpty(helpTitle)) {
						TextRenderer.DrawText(e.Graphics, helpTitle, helpTitleFont, new Rectangle(3, y, Width - 6, helpTitleSize.Height), Color.Black, HelpFlags);
						y += helpTitleSize.Height;
					}
					if (!string.IsNullOrEmpty(helpBody)) {
						if (!string.IsNullOrEmpty(helpTitle))
							y += 6;
						TextRenderer.DrawText(e.Graphics, helpBody, helpFont, new Rectangle(3, y, Width - 6, helpBodySize.Height), Color.Black, HelpFlags);
						y += helpBodySize.Height;
					}
					if (helpItems != null) {
						for (int i = 0; i < helpItems.Count; i++) {
							if (i > 0 || !string.IsNullOrEmpty(helpTitle) || !string.IsNullOrEmpty(helpBody))
								y += 15;
							// Draw returns the y just below the item, which becomes the start of
							// the next one.
							y = helpItems[i].Draw(e.Graphics, Width - 6, 3, y, Color.Black, false);
						}
					}
                }
            }
		}

		#region Private Data

		private const string XmlEditPanel = "EditPanel";
		private const string XmlTitle = "Title";

		/// <summary>
		/// When true, Spacing is applied only between panels vertically; otherwise it is also
		/// applied to the left and right of each panel.
		/// </summary>
		private bool applySpacingVericallyOnly = false;
		/// <summary>
		/// Pixel gap used between stacked panels, after the last panel, and horizontally unless
		/// ApplySpacingVerticallyOnly is set.
		/// </summary>
		private int spacing = 6;
		/// <summary>
		/// Only the theme constructor creates these lists; their add and remove events move
		/// controls into and out of this control's Controls.
		/// </summary>
		private NoisyList<Control> headerControls;
		private NoisyList<Control> footerControls;
		private Form form;
		/// <summary>
		/// Starts true, so layout requests made during construction are dropped; UpdateLayout also
		/// sets it while it runs, so bounds changes it makes cannot start a nested layout.
		/// </summary>
		private bool suspendLayout = true;
		private bool isSequential;
		private List<IEditPanel> panels = new List<IEditPanel>();
		/// <summary>
		/// Filled when sequential mode starts, replayed through ShowPanel when it ends, then
		/// cleared.
		/// </summary>
		private List<IEditPanel> panelsVisiblePriorToSequentialMode = new List<IEditPanel>();
		private bool allowVScroll = true;
		private HelpPanel helpPanel;
		private int maxLineLengthForValidationMessages = 125;
		private IEditPanelTheme theme;
		/// <summary>
		/// True only for the duration of ClearEditPanels; subclasses read it through
		/// ClearingAllPanels.
		/// </summary>
		private bool clearingAllPanels = false;
		#endregion

		#region Initialize
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private PanelsContainer panelsContainer;
		private VScrollBar PanelScrollBar;
		/// <summary>
		/// Last size computed by UpdateLayout; the setter raises PanelContainerPerferredSizeChanged
		/// only when the value changes.
		/// </summary>
		private Size panelContainerPerferredSize = Size.Empty;

		public event EventHandler IsSequentialChanged;

		/// <summary>
		/// Builds only the designer-created children; the header and footer lists stay null and
		/// layout stays suspended.
		/// </summary>
		public EditPanelContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// The help panel is created before Theme is assigned so OnThemeChanged can color it, and
		/// layout is enabled only at the end, followed by a single layout pass.
		/// </summary>
		public EditPanelContainer(IEditPanelTheme theme)
			: this()
		{
			headerControls = new NoisyList<Control>();
			headerControls.ItemAdded += new NoisyList<Control>.ItemAddedEventHandler(HeaderFooterControls_ItemAdded);
			headerControls.ItemRemoved += new NoisyList<Control>.ItemRemovedEventHandler(HeaderFooterControls_ItemRemoved);
			headerControls.ItemInserted += new NoisyList<Control>.ItemInsertedEventHandler(HeaderFooterControls_ItemInserted);

			footerControls = new NoisyList<Control>();
			footerControls.ItemAdded += new NoisyList<Control>.ItemAddedEventHandler(HeaderFooterControls_ItemAdded);
			footerControls.ItemRemoved += new NoisyList<Control>.ItemRemovedEventHandler(HeaderFooterControls_ItemRemoved);
			footerControls.ItemInserted += new NoisyList<Control>.ItemInsertedEventHandler(HeaderFooterControls_ItemInserted);

			helpPanel = new HelpPanel();
			AddPanel(helpPanel);

			Theme = theme;

			suspendLayout = false;
			RequestLayoutUpdate();
		}

        public override bool AutoSize {
            get {
                return this.panelsContainer.AutoSize;
            }
            set {
                this.panelsContainer.AutoSize = true;
            }
        }

		public int MaxLineLengthForValidationMessages {
			get { return maxLineLengthForValidationMessages; }
			set { maxLineLengthForValidationMessages = value; }
		}

		#region EventHandlers
        public event EventHandler<EventArgs<IEditPanel>> PanelShown;

        /// <summary>
        /// The panel is notified before PanelShown subscribers run.
        /// </summary>
        protected virtual void OnPanelShow(IEditPanel panel)
        {
			panel.NotifyPanelShown();
            if (this.PanelShown != null)
            {
                this.PanelShown(this, new EventArgs<IEditPanel>(panel));
            }
        }
		#endregion  EventHandlers

        #endregion Initialize

        #region Public Members
        public void RequestLayoutUpdate()
        {
            RequestLayoutUpdate(false);
        }

        /// <summary>
        /// When layout is suspended, the request is dropped rather than queued, so whoever clears
        /// the suspension must start a layout pass.
        /// </summary>
        public virtual void RequestLayoutUpdate(bool hideUpdate)
        {
            if (!this.suspendLayout)
                this.UpdateLayout();
        }

        public bool IsLayoutSuspended
        {
            get { return this.suspendLayout; }
        }

        public void RequestSuspendLayout()
        {
            this.suspendLayout = true;
            // Pairs with RequestResumeLayout, which clears the flag and resumes the inner panel's
            // own layout.
            this.panelsContainer.SuspendLayout();
        }

        public void RequestResumeLayout()
        {
            // Resuming does not run UpdateLayout itself; IsSequential calls UpdateLayout
            // explicitly after resuming.
            this.suspendLayout = false;
            this.panelsContainer.ResumeLayout(false);
            OnResumeLayout();
        }

        protected virtual void OnResumeLayout() {
        }

        public NoisyList<Control> HeaderControls
        {
            get { return this.headerControls; }
        }

        public NoisyList<Control> FooterControls
        {
            get { return this.footerControls; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Spacing
        {
            get { return this.spacing; }
            set
            {
                // Only a real change triggers a layout pass.
                if (this.spacing != value)
                {
                    this.spacing = value;
                    this.RequestLayoutUpdate();
                }
            }
        }

        /// <summary>
        /// Indicates if spacing between panels and their child controls is to be applied only vertically and not horizontally.
        /// Gets or sets <see langword="true"/> to apply spacing vertical, otherwise <see langword="false"/> to apply spacing both vertically and horizontally.
        /// </summary>
        public bool ApplySpacingVerticallyOnly
        {
            get { return this.applySpacingVericallyOnly; }
            set
            {
                if (this.applySpacingVericallyOnly != value)
                {
                    this.applySpacingVericallyOnly = value;
                    this.RequestLayoutUpdate();
                }
            }
        }

        public bool AllowVScroll
        {
            get { return this.allowVScroll; }
            set
            {
                // Unlike the other setters, this one requests a layout pass even when the value
                // does not change.
                this.allowVScroll = value;
                this.RequestLayoutUpdate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSequential
        {
            get { return this.isSequential; }
            set
            {
                if (this.isSequential != value)
                {
                    // Sequential mode turns on only if at least one panel is registered; a true
                    // value with no panels leaves the field false, and the leaving branch below
                    // runs.
                    this.isSequential = value && Panels.Count > 0;

                    // Suspending makes each ShowPanel call below skip its own layout, so only the
                    // final UpdateLayout positions everything.
                    RequestSuspendLayout();

                    foreach (IEditPanel panel in Panels)
                    {
                        panel.IsSequential = isSequential;
                    }

                    // The field is already set here, so ShowPanel runs its sequential branch: it
                    // hides every other panel and shows the first panel in rank order that
                    // IncludePanelInSequentialMode accepts.
                    if (this.isSequential)
                    {
                        // We assume that Properties panels are the only panels in the container.
                        foreach (Control c in panelsContainer.Controls)
                        {
                            if (c is IEditPanel)
                                this.panelsVisiblePriorToSequentialMode.Add((IEditPanel)c);
                        }
                        foreach (Control c in HeaderFooterControls)
                        {
                            if (c is IEditPanel)
                                this.panelsVisiblePriorToSequentialMode.Add((IEditPanel)c);
                        }

                        this.panelsContainer.Controls.Add(this.helpPanel);

                        foreach (IEditPanel panel in Panels)
                        {
                            if (IncludePanelInSequentialMode(panel))
                            {
                                ShowPanel(panel);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Leaving sequential mode removes the help panel, shows again the panels
                        // that were visible before, in the recorded order, and clears the record
                        // for the next time.
                        this.panelsContainer.Controls.Remove(this.helpPanel);

                        foreach (IEditPanel panel in panelsVisiblePriorToSequentialMode)
                        {
                            ShowPanel(panel);
                        }
                        this.panelsVisiblePriorToSequentialMode.Clear();
                    }

                    RequestResumeLayout();

                    if (IsSequentialChanged != null) {
                      IsSequentialChanged(this, EventArgs.Empty);
                    }

                    // Runs layout directly because resuming does not run it.
                    UpdateLayout();
                }
            }
        }

        public virtual IEditPanelTheme Theme
		{
			get { return theme; }
			set {
				// OnThemeChanged runs only for a different theme reference; UpdateTheme applies
				// the current theme again.
				if (this.theme != value) {
					this.theme = value;
					OnThemeChanged();
				}
			}
        }

		public void UpdateTheme() {
			OnThemeChanged();
        }

		public int PanelsContainerHeight
		{
			get
			{
				return PanelsContainerControl.Height;
			}
		}

		protected virtual void OnThemeChanged()
		{
			// A null theme changes nothing. Otherwise the container background, the help panel's
			// colors and each registered panel's own theme update are applied, in that order.
			if (theme != null)
			{
				this.BackColor = theme.PanelContainerBackColor;
				if (this.helpPanel != null)
				{
					helpPanel.ForeColor = theme.PanelTextColor;
					helpPanel.BackColor = theme.PanelBackColor;
				}
				foreach (IEditPanel panel in panels)
				{
					panel.UpdateTheme();
				}
			}
		}

        protected ReadOnlyCollection<Control> HeaderFooterControls
        {
			get {
				// Builds a new snapshot with headers first and then footers, so callers may change
				// the underlying lists while iterating over it.
				List<Control> list = new List<Control>();
				foreach (Control c in headerControls) {
					list.Add(c);
				}
				foreach (Control c in footerControls) {
					list.Add(c);
				}
				return new ReadOnlyCollection<Control>(list);
			}
        }

        protected PanelsContainer PanelsContainerControl
        {
            get { return this.panelsContainer; }
        }

        protected ReadOnlyCollection<IEditPanel> Panels
        {
            // The read-only wrapper shares the live list, so the list must not change while it is
            // being enumerated; ClearEditPanels copies it for that reason.
            get { return new ReadOnlyCollection<IEditPanel>(this.panels); }
        }

        protected int PanelScrollBarValue
        {
            get { return this.PanelScrollBar.Value; }
            set
            {
                // The absolute value is turned into a delta for PanelScroll, which clamps it, so
                // the resulting Value may differ from the one requested.
                int scrollAmount = value - this.PanelScrollBar.Value;
                PanelScroll(scrollAmount);
            }
        }

        protected int PanelsCount
        {
            get { return this.panels.Count; }
        }

        public bool PanelScrollBarVisible
        {
            get { return this.PanelScrollBar.Visible; }
        }

		public ReadOnlyCollection<IEditPanel> SettingPanels {
			get { return new ReadOnlyCollection<IEditPanel>(this.panels); }
        }

		public IEditPanel AddPanel(string title, string help, string instructions, EditPanelControlBase editControl) {
			if (editControl == null) throw ER.NewArgumentNullException("editControl");

			// The new EditPanel is only registered here; it stays off screen until ShowPanel is
			// called.
			EditPanel panel = new EditPanel(this, editControl);
			AddPanel(panel);
			return panel;
        }

		public void AddPanel(IEditPanel editPanel)
		{
			Control editPanelControl = editPanel as Control;
			// Checks run in order: a null panel, a panel that is not a Control, and a panel
			// without an EditControl; the last two throw with codes 108 and 109.
			if (editPanel == null) throw ER.NewArgumentNullException("editPanel");
			if (editPanelControl == null) throw ER.NewInvalidOperationException(108, editPanel.GetType().FullName);
			if (editPanel.EditControl == null) throw ER.NewInvalidOperationException(109, editPanelControl.Name);

			// Height and margin changes of a registered panel start a layout pass.
			editPanel.HeightChanged += new EventHandler<ChangedEventArgs<Int32>>(EditPanel_HeightChanged);
			editPanel.WidthChanged += new EventHandler<ChangedEventArgs<Int32>>(EditPanel_WidthChanged);
			editPanelControl.MarginChanged += new EventHandler(EditPanel_MarginChanged);


			// The panel goes before the first panel with a strictly greater Rank, so equal ranks
			// keep insertion order; ranks [1,3,3,5] with a new rank 3 give index 3.
			int index = panels.Count;
			for (int i = 0; i < panels.Count; i++) {
				if (editPanel.Rank < panels[i].Rank) {
					index = i;
					break;
                }
            }
			// A panel that is already registered is not inserted again.
			if (!panels.Contains(editPanel)) {
				panels.Insert(index, editPanel);
			}
		}

		/// <summary>
		/// Removes a panel based on the panel title. Does not work when multiple panels have the same title.
		/// </summary>
		/// <param name="title">The title of the panel that is to be removed.</param>
		public void RemovePanel(string title) {
			// Scanning continues past the first match, so with several panels of the same title
			// the last one in rank order is removed.
			IEditPanel match = null;
			foreach (IEditPanel panel in this.Panels) {
				if (panel.Title == title)
					match = panel;
			}
			if (match != null)
				RemovePanel(match);
		}

		public void RemovePanel(IEditPanel editPanel) {
			// The panel is taken off the list before HidePanel runs, so OnPanelRemoved receives
			// hidden=false for a removal and true for a plain hide. Unsubscribing works with new
			// delegate instances because delegates compare equal when their target and method
			// match.
			panels.Remove(editPanel);

			editPanel.HeightChanged -= new EventHandler<ChangedEventArgs<Int32>>(EditPanel_HeightChanged);
			editPanel.WidthChanged -= new EventHandler<ChangedEventArgs<Int32>>(EditPanel_WidthChanged);
			((Control)editPanel).MarginChanged -= new EventHandler(EditPanel_MarginChanged);

			HidePanel(editPanel);
		}


		public virtual void ShowPanel(IEditPanel editPanel) {
			// For header and footer panels the insert index is the number of listed panels with a
			// lower Rank, so a new panel goes before existing panels of equal rank; header ranks
			// [1,4] with a new rank 2 give index 1. Inserting raises ItemInserted, which adds the
			// control to Controls.
			if (editPanel.EditPanelLocation == EditPanelLocation.Header) {
				if (!HeaderControls.Contains((Control)editPanel)) {
					int index = 0;
					foreach (Control control in HeaderControls) {
						if (control is IEditPanel && (((IEditPanel)control).Rank < editPanel.Rank)) {
							index++;
						}
					}
					HeaderControls.Insert(index, (Control)editPanel);
				}
			}
			else if (editPanel.EditPanelLocation == EditPanelLocation.Footer) {
				if (!FooterControls.Contains((Control)editPanel)) {
					int index = 0;
					foreach (Control control in FooterControls) {
						if (control is IEditPanel && (((IEditPanel)control).Rank < editPanel.Rank)) {
							index++;
						}
					}
					FooterControls.Insert(index, (Control)editPanel);
				}
			}
			else {
				// AddPanel guarantees every registered panel is a Control, so this foreach cast
				// holds; every panel except this one and the help panel is hidden.
				if (IsSequential) {
					foreach (Control itemControl in this.Panels) {
						if (itemControl != editPanel && itemControl != helpPanel) {
							HidePanel((IEditPanel)itemControl);
						}
					}
				}

				panelsContainer.Controls.Add((Control)editPanel);

				// A panel shown in sequential mode is always expanded.
				if (this.IsSequential && editPanel is EditPanel) {
					((EditPanel)editPanel).Collapsed = false;
				}

				if (!IsSequential) {
					// UpdateLayout stacks panels in child-collection order. The index counts
					// visible panels with a lower Rank, plus one for the scrollbar at child index
					// 0; with visible ranks 1 and 5, a new rank 3 goes to index 2.
					int index = 0;
					foreach (Control control in Panels) {
						if (panelsContainer.Controls.Contains(control) && (((IEditPanel)control).Rank < editPanel.Rank)) {
							index++;
						}
					}
					if (panelsContainer.Controls.Contains((Control)editPanel)) {
						panelsContainer.Controls.SetChildIndex((Control)editPanel, index + 1);
					}
				}
				else {
					// The help panel takes the shown panel's help content and moves to the last
					// child index, so it is stacked below that panel.
					helpPanel.Title = editPanel.HelpTitle;
					helpPanel.Text = editPanel.HelpBody;
					helpPanel.ClearHelpItems();
					foreach (HelpListItem helpItem in editPanel.HelpItems) {
						helpPanel.AddHelpItem(helpItem);
					}
					if (!panelsContainer.Controls.Contains(helpPanel))
						panelsContainer.Controls.Add(helpPanel);
					panelsContainer.Controls.SetChildIndex(helpPanel, panelsContainer.Controls.Count - 1);
				}

				if (panelsContainer.Controls.Contains(this.PanelScrollBar)) {
					// Child index 0 is the top of the z-order, which keeps the scrollbar above the
					// panels.
					panelsContainer.Controls.SetChildIndex(this.PanelScrollBar, 0);
				}

				foreach (Control child in this.Panels) {
					// Margins of all registered panels are cleared, and only when they are not
					// already empty, because each change raises MarginChanged and requests another
					// layout pass.
					if (child.Margin != Padding.Empty) {
						child.Margin = Padding.Empty;
					}
				}
			}
			// Runs for every location, including header and footer panels, before layout is
			// requested.
			OnPanelShow(editPanel);

			RequestLayoutUpdate();
		}


		public virtual void HidePanel(IEditPanel editPanel) {
			if (editPanel != null) {
				// The panel is removed according to its current EditPanelLocation; for header and
				// footer panels the list's ItemRemoved handler also calls OnPanelRemoved.
				if (editPanel.EditPanelLocation == EditPanelLocation.Properties) {
					panelsContainer.Controls.Remove((Control)editPanel);
				}
				else if (editPanel.EditPanelLocation == EditPanelLocation.Header) {
					HeaderControls.Remove((Control)editPanel);
				}
				else if (editPanel.EditPanelLocation == EditPanelLocation.Footer) {
					FooterControls.Remove((Control)editPanel);
				}
				RequestLayoutUpdate();

				OnPanelRemoved(editPanel, panels.Contains(editPanel));
            }
		}

		public bool IsPanelVisible(IEditPanel editPanel) {
			// Only the inner container is checked, so header and footer panels always report
			// false.
			return panelsContainer.Controls.Contains((Control)editPanel);
		}

		protected virtual bool ClearingAllPanels {
			get { return clearingAllPanels; }
        }

		public void ClearEditPanels() {
			// The subclass hook runs first. The list is then copied because RemovePanel changes
			// it, the help panel is kept, and each edit control's Context is cleared before its
			// panel is removed.
			OnClearEditPanels();
			clearingAllPanels = true;
			RequestSuspendLayout();
			foreach (IEditPanel editPanel in new List<IEditPanel>(this.panels)) {
				if (editPanel != helpPanel) {
					if (editPanel.EditControl != null)
						editPanel.EditControl.Context = null;
					RemovePanel(editPanel);
				}
			}
			clearingAllPanels = false;
			RequestResumeLayout();
        }
		protected virtual void OnClearEditPanels() {
        }
   
		public void ScrollPanelIntoView(IEditPanel panel)
		{
			// Margins and Spacing are included in both edges, and the top also adds the panel's
			// Offset; with a 300-pixel container, a bottom of 320 and Spacing 6, bottom is 326 and
			// the view scrolls by 26.
			int bottom = ((Control)panel).Bottom + ((Control)panel).Margin.Bottom + Spacing;
			int top = ((Control)panel).Top - ((Control)panel).Margin.Top - Spacing + panel.Offset;
			if (AllowVScroll && panel.IsScrollablePanel && panel.EditPanelLocation == EditPanelLocation.Properties) {
				// A panel taller than the viewport cannot fit, so the scroll position is left as
				// it is.
				if (panel.Height > panelsContainer.Height) {
					return;
				}

				if (bottom > panelsContainer.Height) {
					PanelScroll(bottom - panelsContainer.Height);
				}
				else if (top <= 0) {
					PanelScroll(top);
				}
			}
		}

		public void ScrollPanelControlIntoView(Control childControl) {
			if (AllowVScroll) {
				IEditPanel panel = childControl as IEditPanel;

				// Traverse up the parent until we reach an edit panel or until we find an 
				// IEditPanelCustomScrollable.
				Control control = childControl;
				IEditPanelCustomScrollable customScrollable = childControl as IEditPanelCustomScrollable;
				// The walk up the parents stops at the first IEditPanelCustomScrollable, at a
				// control with no parent, or at a control that is an IEditPanel; panel ends up as
				// the last parent visited.
				while (customScrollable == null && control.Parent != null && !(control is IEditPanel)) {
					customScrollable = control as IEditPanelCustomScrollable;
					panel = control.Parent as IEditPanel;
					control = control.Parent;
				}

				Point location;
				Point bottomLeftLocation;
				if (customScrollable != null) {
					// The custom scrollable decides whether to scroll; its bounds go through
					// PointToClient below, so they are treated as screen coordinates.
					if (!customScrollable.DoScroll(childControl) || childControl.Parent == null) {
						return;
					}
					Rectangle scrollBounds = customScrollable.GetScrollBounds(childControl);
					location = scrollBounds.Location;
					bottomLeftLocation = new Point(scrollBounds.X, scrollBounds.Bottom);
				}
				else {
					// When the walk reached a registered panel, the panel-level rule in
					// ScrollPanelIntoView is used instead, and only for scrollable properties
					// panels.
					if (panel != null && panels.Contains(panel)) {
						if (panel.IsScrollablePanel && panel.EditPanelLocation == EditPanelLocation.Properties) {
							//if the child control is not a panel then this could occur when the panel is in properties (e.g. TaskEditPanel)
							ScrollPanelIntoView(panel);
						}
						return;
					}
					location = childControl.Parent.PointToScreen(childControl.Location);
					bottomLeftLocation = childControl.Parent.PointToScreen(new Point(childControl.Left, childControl.Bottom));
				}

				Point topLeft = panelsContainer.PointToClient(location);
				Point bottomLeft = panelsContainer.PointToClient(bottomLeftLocation);

				// The width is unbounded, so only the vertical position decides whether a point
				// counts as inside.
				Rectangle panelContainerRectangle = new Rectangle(0, 0, Int32.MaxValue, PanelsContainerControl.DisplayRectangle.Height);
				int scrollAmount = 0;
				// If both corners lie outside, a top above the view scrolls up by its negative Y;
				// otherwise the bottom is brought to the viewport's lower edge. With a viewport
				// 300 high, bottomLeft.Y 350 scrolls by 50.
				if (!panelContainerRectangle.Contains(bottomLeft) && !panelContainerRectangle.Contains(topLeft)) {
					if (topLeft.Y < 0) {
						scrollAmount = (topLeft.Y - panelContainerRectangle.Top);
					}
					else {
						scrollAmount = (bottomLeft.Y - panelContainerRectangle.Bottom);
					}
				}
				else if (!panelContainerRectangle.Contains(bottomLeft)) {
					scrollAmount = (bottomLeft.Y - panelContainerRectangle.Bottom);
				}
				else if (!panelContainerRectangle.Contains(topLeft)) {
					scrollAmount = (topLeft.Y - panelContainerRectangle.Top);
				}

				if (scrollAmount != 0) {
					PanelScroll(scrollAmount);
				}
			}
		}

		/// <summary>
		/// Hook called at the start of every UpdateLayout pass.
		/// </summary>
		protected virtual void InitializePanelScrollBar() {
		}
		/// <summary>
		/// By default only properties panels that are not marked SequentialModeIgnore take part.
		/// </summary>
		public virtual Boolean IncludePanelInSequentialMode(IEditPanel panel) {
			return !panel.SequentialModeIgnore && panel.EditPanelLocation == EditPanelLocation.Properties;
        }

		#endregion Public Members

		#region Private Members

		private void UpdateLayout()
		{
			bool rightToLeft = (this.RightToLeft == RightToLeft.Yes);

			// Headers are stacked from y 0, the container sits below them, and the panels are
			// sized and stacked inside it. The pass repeats once with the scrollbar if content
			// overflows, then the scroll value is clamped and all bounds are applied at once.
			// Keeping the flag set blocks layout requests raised by these bounds changes.
			this.suspendLayout = true;

			Dictionary<Control, Bounds> boundsTable = CreateBounds();

            InitializePanelScrollBar();

			// Horizontal spacing is zero when spacing applies only vertically.
			int extraSpacing = ApplySpacingVerticallyOnly ? 0 : Spacing;
			int defaultVerticalPanelSpacing = Spacing;
			int y = 0;


			int bottom;
			int panelContainerHeight = 0;
			#region Layout Headers
			foreach (Control child in this.HeaderControls) {
				if (child.Visible) {
					boundsTable[child].X = child.Margin.Left;
					boundsTable[child].Y = y + child.Margin.Top;
					// Headers use the control width minus margins only to compute height; their
					// final width is set from w1 later.
					int w = this.Width - child.Margin.Horizontal;
					int h = child is IHeightDependsOnWidth ? ((IHeightDependsOnWidth)child).GetHeight(w) : child.Height;
					boundsTable[child].Height = h;
					y += child.Margin.Top + h + child.Margin.Bottom;
				}
			}
			#endregion Layout Headers

			#region Layout Shells

			// The container starts at the left edge, directly below the visible headers.
			boundsTable[panelsContainer].X = 0;
			boundsTable[panelsContainer].Y = y;

			#endregion Layout Shells

			// y1: the bottom limit of the header and footer controls.
			int y1 = 0;

			// y1 uses each control's current Height rather than the height just computed.
			foreach (Control child in this.HeaderFooterControls) {
				if (child.Visible) {
					y1 += child.Margin.Top + child.Height + child.Margin.Bottom;
				}
			}

			// w1: the minimum width of the panels; may expand based on size of the panels.
			int w1 = this.Width;
			foreach (Control child in this.HeaderFooterControls) {
				w1 = Math.Max(w1, child.Margin.Left + child.MinimumSize.Width + child.Margin.Right);
			}

			bool needVScroll = false;
			while (true) {
				#region Layout Panels
				//Calculate initial size of panels
				//Widths of panels must be calculated before heights as height depends
				foreach (Control child in panelsContainer.Controls) {
					if (child is IEditPanel) {
						//the first layout is done without considering possible vertical scrollbar
						boundsTable[child].X = extraSpacing + child.Margin.Left;     //Spacing only applies to top level panels; child panels should not add spacing as well
						// The scrollbar docks left in right-to-left mode, so panels shift right by
						// its width on the second pass.
						if (rightToLeft && needVScroll) {
							boundsTable[child].X += PanelScrollBar.Width; //need to offset scrollbar on left
						}

						IEditPanel panel = (IEditPanel)child;
						// The minimum width adds the edit control's margins and minimum width, two
						// borders, the panel margins, spacing on both sides and the scrollbar;
						// with spacing 6, zero margins, border 1 and a 200-pixel minimum, that is
						// 214, or 231 with a 17-pixel scrollbar.
						int childMinW = panel.EditControl.Margin.Left + panel.EditControl.MinimumSize.Width +
							panel.EditControl.Margin.Right;
						w1 = Math.Max(w1, (extraSpacing + child.Margin.Left + panel.Border + childMinW + panel.Border +
							child.Margin.Right + (needVScroll ? PanelScrollBar.Width : 0) + extraSpacing));
					}
				}

				// bottom is the height left for the container after all visible headers and
				// footers; for example, Height 500 minus y1 80 leaves 420.
				bottom = this.Height - y1;
				foreach (Control child in panelsContainer.Controls) {
					if (child is IEditPanel) {
						boundsTable[child].Width = w1 - (2 * extraSpacing) - child.Margin.Horizontal - (needVScroll ? PanelScrollBar.Width : 0);
						// Every IEditPanel in the container must also implement
						// IHeightDependsOnWidth, otherwise this cast throws.
						boundsTable[child].Height =
							((IHeightDependsOnWidth)(IEditPanel)child).GetHeight(boundsTable[child].Width);

					}
				}

				panelContainerHeight = 0;
				foreach (Control child in panelsContainer.Controls) {
					IEditPanel panel = child as IEditPanel;
					if (panel != null) {
						// The first panel gets no gap and each later one gets Spacing, plus its
						// Offset; panels of height 100 and 50 with Spacing 6 land at Y 0 and 106,
						// giving a content height of 156.
						int childSpacing = (panelContainerHeight == 0 ? 0 : defaultVerticalPanelSpacing);

						boundsTable[child].Y = panel.Offset +
							panelContainerHeight +
							child.Margin.Top +
							childSpacing -
							(needVScroll ? PanelScrollBar.Value : 0);

						panelContainerHeight +=
							panel.Offset +
							childSpacing +
							child.Margin.Top +
							boundsTable[child].Height +
							child.Margin.Bottom;
					}
				}
				#endregion Layout Panels

				// Trailing spacing is added after the last panel, so the example above totals 162.
				panelContainerHeight += defaultVerticalPanelSpacing;
				// The container's height is the remaining space, clamped at zero and independent
				// of the content height.
				boundsTable[panelsContainer].Height = Math.Max(bottom, 0);
				y = boundsTable[panelsContainer].Y + boundsTable[panelsContainer].Height;

				#region Layout Footers
				foreach (Control child in this.FooterControls) {
					if (child.Visible) {
						boundsTable[child].X = child.Margin.Left;
						boundsTable[child].Y = y + child.Margin.Top;
						int w = this.Width - child.Margin.Horizontal;
						int h = child is IHeightDependsOnWidth ? ((IHeightDependsOnWidth)child).GetHeight(w) : child.Height;
						boundsTable[child].Height = h;
						y += child.Margin.Top + h + child.Margin.Bottom;
					}
				}
				#endregion Layout Footers
				// At most two passes run: the loop ends when the content fits, after the scrollbar
				// pass, or when scrolling is disallowed, in which case the panels simply extend
				// past the container.
				if (boundsTable[panelsContainer].Height >= panelContainerHeight || needVScroll || !AllowVScroll)
				{
					// done laying out
					break;
				}
				else
				{
					//need to recalculate layout with vertical scrollbar
					needVScroll = true;

					continue;
				}
			}

			if (needVScroll) {
				int minScrollValue = 0;
				// The scroll value is clamped to 0 through content minus viewport; content 600 and
				// viewport 400 give a maximum of 200, so an old value of 250 becomes 200 with a
				// delta of -50.
				int maxScrollValue = panelContainerHeight - boundsTable[panelsContainer].Height;
				int newValue = Math.Max(minScrollValue, Math.Min(maxScrollValue, PanelScrollBar.Value));
				int deltaScrollValue = newValue - PanelScrollBar.Value;

				// Maximum is set before Value, so newValue is already within range when it is
				// assigned.
				PanelScrollBar.Maximum = panelContainerHeight;
				PanelScrollBar.LargeChange = boundsTable[panelsContainer].Height;
				PanelScrollBar.Value = newValue;

				foreach (Control child in panelsContainer.Controls) {
					if (child is IEditPanel) {
						// Panels were placed using the old scroll value, so the clamping delta
						// moves them to match; a delta of -50 moves each panel down 50.
						boundsTable[child].Y -= deltaScrollValue;
					}
				}
			}

			// The container is never wider than this control, but header and footer widths follow
			// w1 and can exceed it.
			boundsTable[panelsContainer].Width = Math.Min(w1, this.Width);
			foreach (Control header in this.HeaderFooterControls) {
				boundsTable[header].Width = w1 - header.Margin.Left - header.Margin.Right;
			}

			// Bounds are applied in three passes (suspend all, set all, resume all), so each
			// control lays out its children once with the final bounds.
			foreach (KeyValuePair<Control, Bounds> pair in boundsTable) {
				pair.Key.SuspendLayout();
			}

			foreach (KeyValuePair<Control, Bounds> pair in boundsTable) {
				pair.Key.Bounds = pair.Value.Rectangle;
			}

			foreach (KeyValuePair<Control, Bounds> pair in boundsTable) {
				pair.Key.ResumeLayout();
			}

			PanelScrollBar.Visible = needVScroll && allowVScroll;

			// Preferred height covers headers, footers and all panel content plus one pixel; y1 80
			// and content 162 give 243.
			PanelContainerPerferredSize = new Size(
				panelsContainer.PreferredSize.Width,
				(y1 + panelContainerHeight + 1));

			this.suspendLayout = false;
			// Passing true repaints the child controls as well.
			this.Invalidate(true);
		}

		public Size PanelContainerPerferredSize {
			get { return panelContainerPerferredSize; }
			protected set {
				if (panelContainerPerferredSize != value) {
					panelContainerPerferredSize = value;
					OnPanelContainerPerferredSizeChanged();
				}
            }
        }

		public event EventHandler PanelContainerPerferredSizeChanged;
		protected virtual void OnPanelContainerPerferredSizeChanged() {
            if (PanelContainerPerferredSizeChanged != null) {
				PanelContainerPerferredSizeChanged(this, EventArgs.Empty);
            }
        }

		/// <summary>
		/// UpdateLayout indexes this table by every header, footer, registered properties panel and
		/// the container, so any IEditPanel placed in the inner container must be registered.
		/// Registered panels in other locations are skipped here because the header and footer
		/// lists already add them.
		/// </summary>
		private Dictionary<Control, Bounds> CreateBounds()
		{
			Dictionary<Control, Bounds> boundsTable = new Dictionary<Control, Bounds>();
			foreach (Control header in this.HeaderControls) {
				boundsTable.Add(header, new Bounds(header));
			}

			foreach (Control footer in this.FooterControls) {
				boundsTable.Add(footer, new Bounds(footer));
			}

			foreach (Control panel in this.Panels) {
				IEditPanel editPanel = panel as IEditPanel;
				if (editPanel != null && editPanel.EditPanelLocation == EditPanelLocation.Properties) {
					boundsTable.Add(panel, new Bounds(panel));
				}
			}

			boundsTable.Add(panelsContainer, new Bounds(panelsContainer));

			return boundsTable;
		}

		protected void ResetIsSequential() {
			// Clears the field without the property's side effects: panels are not updated, the
			// help panel is not moved and no event is raised.
			isSequential = false;
        }

		internal virtual bool SupressBackgroundPaint
		{
			// Background painting is suppressed for as long as layout is suspended.
			get { return IsLayoutSuspended; }
		}

		#endregion Private Members

		#region Event Handlers

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// The owning form is looked up once, on the first resize after a form is found, to
			// hook its interactive resize events.
			if (this.form == null)
			{
				this.form = this.FindForm();
				if (this.form != null)
				{
					this.form.ResizeBegin += new EventHandler(Form_ResizeBegin);
					this.form.ResizeEnd += new EventHandler(Form_ResizeEnd);
				}
			}

			this.RequestLayoutUpdate();
		}

		#region Header and Footer controls

		private void HeaderFooterControls_ItemAdded(object sender, NoisyList<Control>.ItemAddedEventArgs e)
		{
			// Header and footer controls must implement IResizable; others are removed from both
			// lists before the exception, so the lists never hold a control without these
			// subscriptions.
			if (!(e.Item is IResizable))
			{
				this.headerControls.Remove(e.Item);
				this.footerControls.Remove(e.Item);
				throw ER.NewInvalidOperationException(110);
			}

			((IResizable)e.Item).HeightChanged += new EventHandler<ChangedEventArgs<Int32>>(this.HeaderFooterControl_HeightChanged);
			((IResizable)e.Item).WidthChanged += new EventHandler<ChangedEventArgs<Int32>>(this.HeaderFooterControl_WidthChanged);
			e.Item.MarginChanged += new EventHandler(this.HeaderFooterControl_MarginChanged);
			e.Item.VisibleChanged += new EventHandler(this.HeaderFooterControl_VisibleChanged);

			// Header and footer controls are children of this control itself, not of the inner
			// container.
			this.Controls.Add(e.Item);

			this.RequestLayoutUpdate();
		}

		private void HeaderFooterControls_ItemInserted(object sender, NoisyList<Control>.ItemInsertedEventArgs e) {
			// Inserts are handled like adds; the position in the list is what layout uses for
			// order.
			HeaderFooterControls_ItemAdded(sender, new NoisyList<Control>.ItemAddedEventArgs(e.Item));
        }


		private void HeaderFooterControls_ItemRemoved(object sender, NoisyList<Control>.ItemRemovedEventArgs e)
		{
			if (e.Item is IResizable)
			{
				((IResizable)e.Item).HeightChanged -= new EventHandler<ChangedEventArgs<Int32>>(this.HeaderFooterControl_HeightChanged);
				((IResizable)e.Item).WidthChanged -= new EventHandler<ChangedEventArgs<Int32>>(this.HeaderFooterControl_WidthChanged);
			}

			e.Item.MarginChanged -= new EventHandler(this.HeaderFooterControl_MarginChanged);
			e.Item.VisibleChanged -= new EventHandler(this.HeaderFooterControl_VisibleChanged);

			this.Controls.Remove(e.Item);

			// For panels, the hook is told whether the panel is still registered, meaning it was
			// only hidden rather than removed.
			var panel = e.Item as IEditPanel;
			if (panel != null) {
				bool hidden = panels.Contains(panel);
				OnPanelRemoved(panel, hidden);
            }

			this.RequestLayoutUpdate();
        }

		protected virtual void OnPanelRemoved(IEditPanel panel, bool hidden) {
        }

		private void HeaderFooterControl_HeightChanged(object sender, ChangedEventArgs<Int32> e)
		{
			this.RequestLayoutUpdate();
		}

		private void HeaderFooterControl_WidthChanged(object sender, ChangedEventArgs<Int32> e)
		{
		}

		private void HeaderFooterControl_MarginChanged(object sender, System.EventArgs e)
		{
			this.RequestLayoutUpdate();
		}

		private void HeaderFooterControl_VisibleChanged(object sender, System.EventArgs e)
		{
			this.RequestLayoutUpdate();
		}

		#endregion Header and Footer controls

		#region Edit Panel Controls

		private void EditPanel_HeightChanged(Object sender, ChangedEventArgs<Int32> e)
		{
			this.RequestLayoutUpdate();
		}

		private void EditPanel_WidthChanged(Object sender, ChangedEventArgs<Int32> e)
		{
		}

		private void EditPanel_MarginChanged(Object sender, EventArgs e) {
			this.RequestLayoutUpdate();
		}

		#endregion Edit Panel Controls

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			Form parentForm = this.FindForm();
			if (parentForm != null)
			{
				parentForm.ResizeBegin += new EventHandler(Form_ResizeBegin);
				parentForm.ResizeEnd += new EventHandler(Form_ResizeEnd);
			}
		}

		private void Form_ResizeBegin(object sender, EventArgs e)
		{
			// An interactive form resize suspends layout, and ResizeEnd runs one pass at the end;
			// the flag is shared with RequestSuspendLayout and UpdateLayout.
			this.suspendLayout = true;
		}

		private void Form_ResizeEnd(object sender, EventArgs e)
		{
			this.suspendLayout = false;
			this.RequestLayoutUpdate();
		}

		private void PanelScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			// Scrolling moves the panels by the negative of the value change instead of running
			// layout again; going from 20 to 50 moves each panel up 30.
			Int32 deltaValue = e.NewValue - e.OldValue; //change in scroll value
			this.panelsContainer.SuspendLayout();
			foreach (Control child in this.Panels)
			{
				IEditPanel editPanel = child as IEditPanel;
				if (editPanel == null || editPanel.EditPanelLocation == EditPanelLocation.Properties) {
					child.Top += -deltaValue;
				}
			}
			this.panelsContainer.ResumeLayout();
		}

		#region Mouse wheel scrolling

		/// <summary>
		/// Determines if editPanelContainer can scroll in the specified direction.
		/// </summary>
		/// <param name="up">Gets or sets <see langword="true"/> if the panel can scroll up; otherwise <see langword="false"/>. </param>
		/// <returns><see langword="true"/> if the panel contains can scroll in the specified direction; otherwise <see langword="false"/>.</returns>
		private Boolean CanPanelScroll(Boolean up) {
			// Scrolling down stops at Maximum - LargeChange, the same limit PanelScroll clamps to.
			if (up)
				return this.PanelScrollBar.Visible && PanelScrollBar.Value > 0;
			else
				return this.PanelScrollBar.Visible && PanelScrollBar.Value < PanelScrollBar.Maximum - PanelScrollBar.LargeChange;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			//scroll panelsContainer when scrolling with mouse wheel
			if (this.PanelScrollBar.Visible)
			{
				// scroll down and can scroll down or scroll up and can scroll up
				if (e.Delta < 0 && CanPanelScroll(false) || e.Delta > 0 && CanPanelScroll(true)) {
					// The wheel delta is negated, so rolling the wheel up (positive delta) scrolls
					// toward the top; one 120 notch scrolls up to 120 pixels after clamping.
					PanelScroll(-e.Delta);
					((HandledMouseEventArgs)e).Handled = true;
				}
				else {
					//the panel cannot scroll, but should still pass on OnMouseWheel 
					base.OnMouseWheel(e);
				}
			}
			else {
				base.OnMouseWheel(e);
			}

		}
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			// Matches UpdateLayout, which shifts panels right by the scrollbar width in
			// right-to-left mode.
			this.PanelScrollBar.Dock = (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes) ? DockStyle.Left : DockStyle.Right;
		}



		private Int32 PanelScroll(Int32 scrollAmount)
		{
			// Nothing moves while the scrollbar is hidden, and the method returns 0. Otherwise the
			// amount is clamped to the range 0 through Maximum - LargeChange; with Maximum 600,
			// LargeChange 400 and Value 150, a request of +100 becomes 50.
			if (this.PanelScrollBarVisible)
			{
				if (this.PanelScrollBar.Value + scrollAmount < 0)
				{
					//newValue < 0
					scrollAmount = -this.PanelScrollBar.Value;
				}
				else if (this.PanelScrollBar.Value + scrollAmount > this.PanelScrollBar.Maximum - this.PanelScrollBar.LargeChange)
				{
					//newValue > maxValue
					scrollAmount = this.PanelScrollBar.Maximum - this.PanelScrollBar.LargeChange - this.PanelScrollBar.Value;
				}

				this.PanelScrollBar.Value += scrollAmount;

				// Setting Value in code does not raise the Scroll event, so the handler is called
				// directly with the old and new values to move the panels; the clamped amount is
				// returned.
				this.PanelScrollBar_Scroll(this.PanelScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition,
					this.PanelScrollBar.Value - scrollAmount, this.PanelScrollBar.Value, ScrollOrientation.VerticalScroll));

				return scrollAmount;
			}

			return 0;
		}

		#endregion Mouse wheel scrolling

		#endregion Events

		#region Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// The scrollbar is a child of the inner container, which is why ShowPanel keeps it at
		/// child index 0 and why layout, which handles only IEditPanel children, leaves it to its
		/// docking. Setting Host here creates the help fonts from this control's font.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPanelContainer));
			this.panelsContainer = new EditPanelContainer.PanelsContainer();
			this.PanelScrollBar = new System.Windows.Forms.VScrollBar();
			this.panelsContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanelsContainer
			// 
			resources.ApplyResources(this.panelsContainer, "PanelsContainer");
			this.panelsContainer.Host = this;
			this.panelsContainer.BackColor = System.Drawing.SystemColors.Control;
			this.panelsContainer.Controls.Add(this.PanelScrollBar);
			this.panelsContainer.Name = "PanelsContainer";
			// 
			// PanelScrollBar
			// 
			resources.ApplyResources(this.PanelScrollBar, "PanelScrollBar");
			this.PanelScrollBar.Name = "PanelScrollBar";
			this.PanelScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.PanelScrollBar_Scroll);
			// 
			// EditPanelContainer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.panelsContainer);
			this.Name = "EditPanelContainer";
			this.panelsContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion Designer generated code
	}
}
