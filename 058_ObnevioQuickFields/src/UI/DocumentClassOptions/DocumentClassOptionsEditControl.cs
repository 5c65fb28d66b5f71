using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// A control that is used for editing document class options.
    /// </summary>
    public class DocumentClassOptionsEditControl : EditPanelControlBase, IHeightDependsOnWidth
    {
        /// <summary>
        /// The number of pixels between the option image and the text
        /// </summary>
        private const int ImageTextGap = 6;

        /// <summary>
        /// The height and width (in pixels) of the image of a document class option
        /// </summary>
        private const int ImageSize = 32;

        /// <summary>
        /// The number of pixels between one option and the next
        /// </summary>
        private const int OptionToOptionGap = 6;

        /// <summary>
        /// Backing field for <see cref="HotOption"/>
        /// </summary>
        private OptionItem currentlyHotOption;

        /// <summary>
        /// Backing field for <see cref="SelectedOption"/>
        /// </summary>
        private OptionItem selectedOption;

        /// <summary>
        /// A tooltip that shows summary of document class options
        /// </summary>
        private ToolTipEx uxToolTip;

        /// <summary>
        /// The last-known non-null parent
        /// </summary>
        private EditPanel oldParent;

        /// <summary>
        /// The font to draw the name of options in
        /// </summary>
        private Font itemFont;

        /// <summary>
        /// The font to draw the summary of options in
        /// </summary>
        private Font summaryFont;

        /// <summary>
        /// The set of options the last time we created items, which we use to detect changes we don't expect
        /// </summary>
        private IEnumerable<IDocumentClassOption> optionsAtTimeOfItemCreation;

        /// <summary>
        /// Designer components
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The options that are rendered by this control
        /// </summary>
        private List<OptionItem> optionItems = new List<OptionItem>();

        /// <summary>
        /// Initializes a new <see cref="DocumentClassOptionsEditControl" /> instance
        /// </summary>
        public DocumentClassOptionsEditControl()
        {
            InitializeComponent();

            DoubleBuffered = true;

            // Configure a tooltip to appear more quickly and to wrap to the height of the screen
            uxToolTip = new ToolTipEx(this);
            uxToolTip.InitialDelay = 1000;
            // Caps the tooltip at two thirds of the primary screen's working width, so a
            // 1920-pixel-wide working area gives 1280 pixels before the text wraps.
            uxToolTip.ToolTipMaxWidth = Screen.PrimaryScreen.WorkingArea.Width * 2 / 3;
            uxToolTip.ShowDurationMultiplier = 80;
            // The handler decides per mouse position whether any tooltip appears at all.
            uxToolTip.ShowingToolTip += ToolTip_ShowingToolTip;

            // The font for the list of options is larger
            itemFont = new Font(Font.FontFamily, 10);

            // The summary uses the control's font
            summaryFont = Font;
        }

        #region Properties

        /// <summary>
        /// Gets the options of the document class currently being edited, or null if none is being edited
        /// </summary>
        protected IEnumerable<IDocumentClassOption> Options
        {
            get
            {
                // Reads the document class from the context, so the options shown here belong to
                // the class being edited.
                QF8DocumentClass docClass = Context != null ? Context.Instance as QF8DocumentClass : null;
                if (docClass == null)
                {
                    return null;
                }

                return docClass.Options;
            }
        }

        /// <summary>
        /// Gets or sets the option that is under the mouse
        /// </summary>
        private OptionItem HotOption
        {
            get { return currentlyHotOption; }
            set
            {
                // Only a real change repaints, so repeated mouse moves over the same option do not
                // invalidate anything.
                if (currentlyHotOption != value)
                {
                    OptionItem previousOption = currentlyHotOption;
                    currentlyHotOption = value;

                    if (previousOption != null)
                    {
                        // Both the old and the new hot bounds are invalidated so the highlight is
                        // erased from one and drawn on the other.
                        Invalidate(previousOption.Bounds);
                    }

                    if (currentlyHotOption != null)
                    {
                        Invalidate(currentlyHotOption.Bounds);
                    }

                    // The hand cursor marks anything that a click would open.
                    Cursor = currentlyHotOption != null ? Cursors.Hand : Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Gets or sets the option that has the focus
        /// </summary>
        private OptionItem SelectedOption
        {
            get { return selectedOption; }
            set
            {
                // As with HotOption, only the two affected rectangles are repainted rather than
                // the whole control.
                if (selectedOption != value)
                {
                    OptionItem previousOption = selectedOption;
                    selectedOption = value;

                    if (previousOption != null)
                    {
                        Invalidate(previousOption.Bounds);
                    }

                    if (selectedOption != null)
                    {
                        Invalidate(selectedOption.Bounds);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the flags used to draw and measure text, taking right-to-left layout into account
        /// </summary>
        private TextFormatFlags TextFormatFlags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.NoPrefix;
                if (RightToLeft == RightToLeft.Yes)
                {
                    // Measuring and drawing both use these flags, so the heights measured in
                    // layout match what is painted.
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }

                return flags;
            }
        }

        /// <summary>
        /// Gets whether summaries are shown instead of option names
        /// </summary>
        private bool ShowSummaries
        {
            get { return QFSettings.Current.ShowDocumentClassSummaries; }
        }

        #endregion

        #region IHeightDependsOnWidth Members

        /// <summary>
        /// Gets the proposed height of this control, assuming a given width.
        /// </summary>
        /// <param name="proposedWidth">The width in pixels that the control is expecting to use</param>
        /// <returns>The proposed height of the control in pixels</returns>
        public override int GetHeight(int proposedWidth)
        {
            // Measures only; passing false leaves the current items, selection and Height
            // untouched.
            return CalculateLayout(proposedWidth, false);
        }

        #endregion

        #region EditPanelControlBase Members

        /// <summary>
        /// This control expects a type that implements <see cref="IDocumentClassOption" />
        /// </summary>
        /// <value>
        /// The value cannot be null.
        /// </value>
        public override Type ExpectedValueType
        {
            get { return typeof(IEnumerable<IDocumentClassOption>); }
        }

        /// <summary>
        /// Edits thb value of <see cref="OptionItem.Option" /> that has the focus
        /// </summary>
        public override void EditProperty()
        {
            // Null opens the dialog without preselecting any option.
            ShowOptionsDialog(null);
        }

        /// <summary>
        /// Edits the value of <see cref="OptionItem.Option" /> that has the focus, then selects the next
        /// property.
        /// </summary>
        public override void EditValue()
        {
            base.EditValue();
            // The option is read before SelectNextProperty moves focus away from this control.
            ShowOptionsDialog(SelectedOption != null ? SelectedOption.Option : null);
            SelectNextProperty();
        }

        /// <summary>
        /// Loads the value and syncs controls
        /// </summary>
        public override void Load()
        {
            base.Load();
            // Rebuilds the option items because the bound document class or its options may have
            // changed.
            UpdateLayout();
        }

        /// <summary>
        /// Refreshes the control from the data that it is bound to.
        /// </summary>
        public override void RefreshValue()
        {
            base.RefreshValue();
            Load();
        }

        /// <summary>
        /// Nothing to save; changes are applied by the options dialog
        /// </summary>
        public override void Save()
        {
        }

        #endregion

        #region UserControl Members

        /// <summary>
        /// Called when the key data has been processed by the control.
        /// </summary>
        /// <param name="keyData">One of the <see cref="Keys"/> values that represents the key that was pressed.</param>
        /// <returns>
        /// true if the character was processed by the control; otherwise, false.
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Arrow keys are handled only when there are items to move between; other keys go
            // straight to the base class.
            if ((keyData == Keys.Up || keyData == Keys.Left || keyData == Keys.Down || keyData == Keys.Right) && optionItems.Count > 0)
            {
                int optionIndex = optionItems.IndexOf(SelectedOption);
                // With nothing selected, any arrow selects the first option, whichever direction
                // was pressed.
                if (optionIndex == -1)
                {
                    optionIndex = 0;
                }
                else
                {
                    optionIndex += keyData == Keys.Down || keyData == Keys.Right ? 1 : -1;
                    // Wraps around at both ends: with 5 items, Up from index 0 gives (-1 + 5) % 5
                    // = 4, and Down from 4 gives 5 % 5 = 0.
                    optionIndex = (optionIndex + optionItems.Count) % optionItems.Count;
                }

                SelectedOption = optionItems[optionIndex];
            }

            // The base class still receives the arrow key after the selection has moved.
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// When the context, e.g. the document class we are showing options for, changes, 
        /// reload from the document class
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // A null context has nothing to load, and CalculateLayout would return only its fixed
            // height.
            if (Context != null)
            {
                Load();
            }
        }

        /// <summary>
        /// Draws the list of options to the screen
        /// </summary>
        /// <param name="e">The paint params</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // If there are no options, there's nothing to do
            if (Options == null)
            {
                // Can't draw
                return;
            }

            // Builds the items lazily when options exist but no layout has been applied yet, for
            // example before the first width change.
            if (optionItems.Count == 0 && !Options.IsEmpty())
            {
                UpdateLayout();
            }

            // Draw each option
            foreach (OptionItem option in optionItems)
            {
                Rectangle bounds = option.Bounds;

                if (option == HotOption)
                {
                    // If this is the hot option, give it a lighter background and a blue border
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, Color.CornflowerBlue)))
                    {
                        e.Graphics.FillRectangle(brush, bounds);
                    }

                    // One pixel is taken off the width and height so the border stays inside the
                    // bounds and is not clipped.
                    e.Graphics.DrawRectangle(Pens.CornflowerBlue, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }

                if (option == SelectedOption)
                {
                    // If this is the selected option, draw a focus rectangle around it
                    DrawingUtil.DrawFocusRectangle(e.Graphics, option.Bounds, Color.Black, true);
                }

                // In right-to-left layout the image sits against the right padding instead of the
                // left.
                int imageLeft = RightToLeft == RightToLeft.No
                    ? bounds.Left + option.OptionPadding.Left
                    : bounds.Right - option.OptionPadding.Right - ImageSize;

                // Draw the image
                Rectangle imageBounds = new Rectangle(
                    imageLeft,
                    bounds.Top + option.OptionPadding.Top,
                    ImageSize,
                    ImageSize);
                if (option.Option.Image != null)
                {
                    e.Graphics.DrawImage(option.Option.Image, imageBounds);
                }
                else
                {
                    // A grey square keeps the space for the image when an option has none, so text
                    // positions do not shift.
                    e.Graphics.FillRectangle(Brushes.DarkGray, imageBounds);
                }

                // In right-to-left layout the text starts at the left padding because the image
                // now occupies the right side.
                int textLeft = RightToLeft == RightToLeft.No
                    ? bounds.Left + option.OptionPadding.Left + ImageSize + ImageTextGap
                    : bounds.Left + option.OptionPadding.Left;

                // Draw the text
                Rectangle textBounds = new Rectangle(
                    textLeft,
                    bounds.Top + option.OptionPadding.Top,
                    bounds.Width - option.OptionPadding.Horizontal - ImageSize - ImageTextGap,
                    bounds.Height - option.OptionPadding.Vertical);

                // If this option is shorter than it's calculated text height, center the text (using padding) instead
                // of anchoring it to the top
                if (textBounds.Height > option.TextHeight)
                {
                    // Example: a 60-pixel text area holding 40 pixels of text moves the text down
                    // 10 pixels.
                    textBounds.Y += (textBounds.Height - option.TextHeight) / 2;
                }

                // Draw each summary block
                for (int i = 0; i < option.SummaryBlocks.Length; i++)
                {
                    // Wrapped blocks break at words; all other blocks stay on one line and end
                    // with an ellipsis, matching how UpdateText measured them.
                    TextFormatFlags format = TextFormatFlags | (option.WrapSummaryBlock[i] ? TextFormatFlags.WordBreak : TextFormatFlags.EndEllipsis);

                    // The font must be the same one UpdateText measured with, or the block heights
                    // would not fit the text.
                    Font font = QFSettings.Current.ShowDocumentClassSummaries ? summaryFont : itemFont;
                    textBounds.Height = option.SummaryBlockHeights[i];
                    TextRenderer.DrawText(e.Graphics, option.SummaryBlocks[i], font, textBounds, ForeColor, format);

                    // Blocks are stacked directly on top of each other, with no gap between them.
                    textBounds.Y += option.SummaryBlockHeights[i];
                }
            }
        }

        #region Layout Members

        /// <summary>
        /// Calculate the height of the control and the positions of the options inside it
        /// </summary>
        /// <param name="controlWidth">The width of this control in pixels</param>
        /// <param name="apply">Set to true to apply the calculated layout right now</param>
        /// <returns>The calculated height of this control</returns>
        protected int CalculateLayout(int controlWidth, bool apply)
        {
            // If there are no options, the height is 100
            if (Context == null || Options == null || Options.IsEmpty())
            {
                // Without a context or without options, a fixed height of 100 pixels is reported.
                return 100;
            }

            // The current X position is the left padding
            int x = RightToLeft == RightToLeft.No ? Padding.Left : Padding.Right;

            // The current Y position starts at the top of the padding
            int y = Padding.Top;

            // The calculated height is calculated as the items are laid out
            int calculatedHeight;

            // The width of each item is the width of the control without padding
            int itemWidth = controlWidth - Padding.Horizontal;

            // The document class is taken from the context, while the options come from the
            // Options property.
            QF8DocumentClass docClass = (QF8DocumentClass)Context.Instance;
            List<OptionItem> newOptionItems = new List<OptionItem>();
            IEnumerable<IDocumentClassOption> options = Options;
            foreach (IDocumentClassOption option in options)
            {
                // Create the OptionItem
                OptionItem optionItem = new OptionItem(option);

                // Update the OptionItem's text and calculate its height
                Font itemFont = QFSettings.Current.ShowDocumentClassSummaries ? summaryFont : this.itemFont;
                // Summaries and option names use different fonts, so text is measured with the
                // font that OnPaint will use.
                optionItem.UpdateText(docClass, itemWidth, itemFont, TextFormatFlags, QFSettings.Current.ShowDocumentClassSummaries);
                // Each row is at least as tall as the image. Text 20 pixels high gives max(20, 32)
                // + 12 = 44 pixels.
                int optionHeight = Math.Max(optionItem.TextHeight, ImageSize) + optionItem.OptionPadding.Vertical;

                optionItem.Bounds = new Rectangle(x, y, itemWidth, optionHeight);

                // Add the item to the list and increment the Y position and height
                newOptionItems.Add(optionItem);
                // The gap is added after every item, including the last one.
                y += optionHeight + OptionToOptionGap;
            }

            // Removes the trailing gap. Three 44-pixel items with a top padding of 0 end at y =
            // 150, giving a height of 144. The bottom padding is not added.
            calculatedHeight = y - OptionToOptionGap;

            // If the caller wants us to apply the changes, remember the options at time of creation, change to the
            // new list of option items, reset user-facing state like HotOption, and request a
            // repaint
            if (apply)
            {
                // Records the options list that the current items were built from.
                optionsAtTimeOfItemCreation = options;

                // Any hot item belongs to the old list, so it is cleared before that list is
                // replaced.
                HotOption = null;

                optionItems.Clear();
                optionItems.AddRange(newOptionItems);

                if (selectedOption != null)
                {
                    // The items are new objects, so the selection is found again by matching the
                    // wrapped option. The selection becomes null if that option is no longer
                    // listed.
                    SelectedOption = optionItems.Find(item => item.Option == selectedOption.Option);
                }

                // Height is set only when the layout is applied, so calls from GetHeight never
                // resize the control.
                Height = calculatedHeight;
                Invalidate();
            }

            // Done
            return calculatedHeight;
        }

        #endregion

        /// <summary>
        /// Disposes of resources not needed after this control goes away
        /// </summary>
        /// <param name="disposing">True if the method is being called from a call to Dispose
        /// instead of being called from the finalizer</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Only fonts that are not system fonts are disposed. summaryFont is the control's
                // own Font object.
                if (itemFont != null && !itemFont.IsSystemFont)
                {
                    itemFont.Dispose();
                    itemFont = null;
                }

                if (summaryFont != null && !summaryFont.IsSystemFont)
                {
                    summaryFont.Dispose();
                    summaryFont = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// When the font changes, redraw the control
        /// </summary>
        /// <param name="e">The event params, which is unused</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Text heights depend on the font, so the whole layout is rebuilt.
            UpdateLayout();
        }

        /// <summary>
        /// When the mouse enters, update the UI for a hot option
        /// </summary>
        /// <param name="e">The mouse event params</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            HotOption = GetOptionAtPoint(e.Location);
        }

        /// <summary>
        /// When the mouse leaves, update the UI for no hot option
        /// </summary>
        /// <param name="e">The event params, which is unused</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            HotOption = null;
        }

        /// <summary>
        /// When the mouse up occurs, hide the tooltip and edit the option instead of this control
        /// </summary>
        /// <param name="e">The mouse event params</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (uxToolTip != null && uxToolTip.IsShowing)
            {
                // Hides any tooltip that is showing, so it does not stay up while the dialog
                // opens.
                uxToolTip.HideToolTip();
            }

            OptionItem clickedOption = GetOptionAtPoint(e.Location);
            if (clickedOption != null)
            {
                SelectedOption = clickedOption;
                ShowOptionsDialog(clickedOption.Option);
            }
        }

        /// <summary>
        /// When the control's width changes, recalculate the layout and move positions around
        /// </summary>
        /// <param name="e">The event params</param>
        protected override void OnWidthChanged(ChangedEventArgs<int> e)
        {
            base.OnWidthChanged(e);

            // A change in width changes how text wraps, and so the height of every item.
            UpdateLayout();
        }

        /// <summary>
        /// When the parnet changes, allow collapsing as necessary
        /// </summary>
        /// <param name="e">The event params</param>
        protected override void OnParentChanged(EventArgs e)
        {
            // Unhooks the previous panel first, so a panel this control has left no longer opens
            // settings for it.
            if (oldParent != null)
            {
                oldParent.HeaderDoubleClick -= HandleParentDoubleClick;
            }

            // oldParent is null when the new parent is not an EditPanel.
            oldParent = Parent as EditPanel;

            if (oldParent != null)
            {
                // The panel cannot be collapsed while this control is inside it. Double-clicking
                // its header runs the settings command instead.
                oldParent.AllowCollapse = false;
                oldParent.HeaderDoubleClick += HandleParentDoubleClick;
            }

            base.OnParentChanged(e);
        }

        #endregion

        private void HandleParentDoubleClick(object sender, EventArgs e)
        {
            Command settingsCommand = BaseProject.CommandManager["Tools.DocClassSettings"];
            // The command is run only if it is registered and enabled.
            if (settingsCommand != null && settingsCommand.Enabled)
            {
                settingsCommand.Click(this, null, Obnevio.Project.Design.CommandSource.DockPopup);
            }
        }

        private void ShowOptionsDialog(IDocumentClassOption optionToSelect)
        {
            using (DocumentClassOptionsDialog dlg = new DocumentClassOptionsDialog())
            {
                QF8DocumentClass docClass = (QF8DocumentClass)Context.Instance;
                // Uses the current designer when this document class is the current item, and
                // creates a designer for it otherwise.
                IServiceProvider serviceProvider = ReferenceEquals(BPManager.Instance.CurrentItem, docClass)
                    ? BPManager.Instance.CurrentItemDesigner
                    : BPItemDesigner.CreateItemDesigner(docClass);

                dlg.Initialize(Options, optionToSelect, docClass, serviceProvider);
                dlg.ReadOnly = docClass.ReadOnly;
                dlg.RightToLeft = RightToLeft;

                // Changes are applied only when the dialog returns OK. Cancelling leaves the
                // document class as it was.
                if (dlg.ShowDialogRtl(this) == DialogResult.OK)
                {
                    dlg.ApplyChanges();
                    // Updates the session tree and then reloads, so both reflect the applied
                    // options.
                    BPManager.Instance.SessionTree.UpdateItem(docClass);
                    Load();
                }
            }
        }

        /// <summary>
        /// Gets the option under the given point, if one exists
        /// </summary>
        /// <param name="point">The point with respect to this control</param>
        /// <returns>The matching option, or null if none exists</returns>
        private OptionItem GetOptionAtPoint(Point point)
        {
            foreach (OptionItem item in optionItems)
            {
                if (item.Bounds.Contains(point))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies layout changes
        /// </summary>
        private void UpdateLayout()
        {
            CalculateLayout(Width, true);
        }

        /// <summary>
        /// Updates the tooltip to display options when requested
        /// </summary>
        /// <param name="sender">The ToolTipEx object which is requesting the tooltip</param>
        /// <param name="e">The params defining where the tooltip is requested</param>
        private void ToolTip_ShowingToolTip(object sender, ToolTipEx.ShowingToolTipEventArgs e)
        {
            // Cancelled by default, so the tooltip appears only over an option.
            e.Cancel = true;

            OptionItem option = GetOptionAtPoint(e.Position);
            if (option != null)
            {
                e.ToolTipText = option.ToolTipText;
                // Keeps the tooltip up while the mouse moves within the same option.
                e.MouseMoveBounds = option.Bounds;
                e.Cancel = false;
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "DocumentClassOptionsEditControl";
            Size = new Size(257, 394);
            ResumeLayout(false);
        }

        #endregion

        #region OptionItem

        /// <summary>
        /// A wrapper around a document class option and calculated properties for it
        /// </summary>
        private class OptionItem
        {
            /// <summary>
            /// Backing field for <see cref="Option"/>
            /// </summary>
            private WeakReference option;

            /// <summary>
            /// Backing field for <see cref="WrapSummaryBlock"/>
            /// </summary>
            private bool[] wrapSummaryBlock;

            /// <summary>
            /// Backing field for <see cref="SummaryBlocks"/>
            /// </summary>
            private string[] summaryBlocks;

            /// <summary>
            /// Backing field for <see cref="SummaryBlockHeights"/>
            /// </summary>
            private int[] summaryBlockHeights;

            /// <summary>
            /// Backing field for <see cref="Bounds"/>
            /// </summary>
            private Rectangle bounds;

            /// <summary>
            /// Initializes a new OptionItem instance
            /// </summary>
            /// <param name="option">The option to wrap</param>
            public OptionItem(IDocumentClassOption option)
            {
                // Holds only a weak reference, so this item does not keep a document class option
                // alive.
                this.option = new WeakReference(option);
            }

            /// <summary>
            /// Gets the padding around this option
            /// </summary>
            public Padding OptionPadding
            {
                // The padding is 6 pixels on each side, so Horizontal and Vertical are each 12.
                get { return new Padding(ImageTextGap); }
            }

            /// <summary>
            /// Gets the option that we wrap, if it's still alive
            /// </summary>
            public IDocumentClassOption Option
            {
                // Returns null once the option has been collected.
                get { return option.IsAlive ? (IDocumentClassOption)option.Target : null; }
            }

            /// <summary>
            /// Gets the summary that has been applied in the UI
            /// </summary>
            public string[] SummaryBlocks
            {
                get { return summaryBlocks; }
            }

            /// <summary>
            /// Gets the height in pixels that each summary block is
            /// </summary>
            public int[] SummaryBlockHeights
            {
                get { return summaryBlockHeights; }
            }

            /// <summary>
            /// Gets whether each summary block is wrapped in the UI
            /// </summary>
            public bool[] WrapSummaryBlock
            {
                get { return wrapSummaryBlock; }
            }

            /// <summary>
            /// Gets the summary that has been applied in the UI without word wrap or ellipsis in a single line
            /// </summary>
            public string ToolTipText { get; private set; }

            /// <summary>
            /// Gets or sets the bounding rectangle of this item
            /// </summary>
            public Rectangle Bounds
            {
                get { return bounds; }
                set { bounds = value; }
            }

            /// <summary>
            /// Gets the height in pixels of the text that's used, not including padding
            /// </summary>
            public int TextHeight
            {
                get
                {
                    int textHeight = 0;

                    // Assumes UpdateText has already filled both arrays.
                    for (int i = 0; i < summaryBlocks.Length; i++)
                    {
                        textHeight += summaryBlockHeights[i];
                    }

                    return textHeight;
                }
            }

            /// <summary>
            /// Updates summary and height properties based on the current text and assuming a given layout
            /// </summary>
            /// <param name="docClass">The document class this option is from, for providing context for the summary</param>
            /// <param name="width">The width of the control in pixels that the text will appear in</param>
            /// <param name="font">The font used to render the summary</param>
            /// <param name="flags">The text flags that will be used to measure this text's size</param>
            /// <param name="showSummaries">True to show summaries, false to show descriptions</param>
            public void UpdateText(QF8DocumentClass docClass, int width, Font font, TextFormatFlags flags, bool showSummaries)
            {
                bool[] wrapSummaryBlock;
                // The summary is always fetched, because the tooltip shows it even when only the
                // option name is displayed.
                summaryBlocks = Option.GetSummary(docClass, out wrapSummaryBlock);
                // Joins the blocks one per line, without the wrapping or ellipsis used in the
                // control.
                ToolTipText = string.Join(Environment.NewLine, summaryBlocks);
                if (!showSummaries)
                {
                    // If we're not showing summaries, override summary info to show the option name instead.
                    // We do not want to show the option's summary in this instance.
                    summaryBlocks = new string[] { Option.DisplayName };
                    // Since we don't have a summary, we'll never wrap.
                    wrapSummaryBlock = new bool[1];
                }

                // If there is no summmary text, we'll just keep the summary block length at 0 and not draw or size the text.
                if (summaryBlocks != null && summaryBlocks.Length > 0)
                {
                    summaryBlockHeights = new int[summaryBlocks.Length];
                    // Wrap flags are indexed in step with the blocks, so the option must return
                    // one flag per block.
                    this.wrapSummaryBlock = wrapSummaryBlock;

                    for (int i = 0; i < summaryBlocks.Length; i++)
                    {
                        // A null block keeps a height of 0 and takes no space.
                        if (summaryBlocks[i] != null)
                        {
                            // Width example: a 245-pixel item leaves 245 - 6 - 32 - 12 = 195
                            // pixels for text. Wrapped blocks may grow to any height; other blocks
                            // are limited to one line of the font.
                            Size textSize = new Size(
                                width - ImageTextGap - ImageSize - OptionPadding.Horizontal,
                                wrapSummaryBlock[i] ? int.MaxValue : font.Height);
                            TextFormatFlags format = flags | (wrapSummaryBlock[i] ? TextFormatFlags.WordBreak : TextFormatFlags.EndEllipsis);
                            Size size = TextRenderer.MeasureText(summaryBlocks[i], font, textSize, format);

                            summaryBlockHeights[i] = size.Height;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
