using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;


namespace Obnevio.QuickFields.UI.SamplePages
{
    /// <summary>
    /// A control for displaying and manipulating a collection of <see cref="SamplePage"/>.
    /// </summary>
    public partial class PagesControl : Obnevio.UI.MultivaluedControlBase<SamplePage>, IComparer<PageItem>
    {
        public PagesControl()
        {
            InitializeComponent();
        }

        private Obnevio.UI.ToolTip uxToolTip;
        /// <summary>
        /// Items whose validation is in progress. This guards Validate against re-entry through
        /// ValidateAll.
        /// </summary>
        private List<Obnevio.UI.MultivaluedItemBase<SamplePage>> itemsBeingValidated = new List<Obnevio.UI.MultivaluedItemBase<SamplePage>>();
        /// <summary>
        /// Items currently flagged with a duplicate number, so layout is requested only when that
        /// state changes.
        /// </summary>
        private List<Obnevio.UI.MultivaluedItemBase<SamplePage>> itemsWithDuplicatePageNumbers = new List<Obnevio.UI.MultivaluedItemBase<SamplePage>>();
        private bool doingProcessing = false;
        /// <summary>
        /// Nesting depth of SuspendLayout.
        /// </summary>
        private int suspendLayout = 0;
        /// <summary>
        /// While true, Validate does nothing.
        /// </summary>
        private bool doingDelete = false;

        /// <summary>
        /// An event raised when the layout has changed within the current data control.
        /// </summary>
        public event EventHandler LayoutRequested;

        /// <summary>
        /// An event raised when the selected page changes.
        /// </summary>
        public event EventHandler<EventArgs<PageItem>> SelectedPageChanged;

        /// <summary>
        /// An event raised when processing is requested.
        /// </summary>
        public event EventHandler<RequestEventArgs<ProcessingType>> RequestProcessing;

        /// <summary>
        /// The selected item.
        /// </summary>
        public PageItem SelectedItem
        {
            get
            {
                // Returns the first selected page. Every child is cast to PageItem, so the list
                // must hold nothing else.
                for (int i = 0; i < Controls.Count; i++)
                {
                    PageItem item = (PageItem)Controls[i];
                    if (item.ValueControl.IsSelected)
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The selected index.
        /// </summary>
        /// <returns>Returns the selected index, or -1 if there is no selected index.</returns>
        public int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Controls.Count; i++)
                {
                    PageItem item = (PageItem)Controls[i];
                    if (item.ValueControl.IsSelected)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// A read-only list of all <see cref="PageControl"/> managed by this data control.
        /// </summary>
        public ReadOnlyCollection<PageControl> PageControls
        {
            get
            {
                List<PageControl> controls = new List<PageControl>();
                for (int i = 0; i < Controls.Count; i++)
                {
                    PageItem item = (PageItem)Controls[i];
                    controls.Add(item.ValueControl);
                }

                return controls.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns the tooltip used by this data control.
        /// </summary>
        public Obnevio.UI.ToolTip ToolTip
        {
            get
            {
                if (uxToolTip == null)
                {
                    // Created on first use. RightToLeft is read only then, so a later change
                    // doesn't reach the tooltip.
                    uxToolTip = new Obnevio.UI.ToolTip(this.RightToLeft == System.Windows.Forms.RightToLeft.Yes);
                    uxToolTip.InitialDelay = 1000;
                }

                return uxToolTip;
            }
        }

        /// <summary>
        /// Determines whether or not a processing thread is currently being initialized.
        /// </summary>
        public bool DoingProcessing
        {
            get
            {
                return doingProcessing;
            }
            set
            {
                // Acts only on a change: it freezes the list and passes the flag to each page.
                if (doingProcessing != value)
                {
                    doingProcessing = value;

                    IsFrozen = DoingProcessing;
                    foreach (PageItem control in Controls)
                    {
                        control.ValueControl.DoingProcessing = DoingProcessing;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the layout has been suspended.
        /// </summary>
        /// <remarks>Returns <b>true</b> if the layout has been suspended or <b>false</b> if it has not.</remarks>
        public bool IsLayoutSuspended
        {
            get
            {
                return suspendLayout > 0;
            }
        }

        /// <summary>
        /// Suspends the layout of the data control until <see cref="ResumeLayout"/> is called.
        /// </summary>
        public void SuspendLayout()
        {
            suspendLayout++;
        }

        /// <summary>
        /// Resumes the layout of the data control after a call to <see cref="SuspendLayout"/>.
        /// </summary>
        /// <param name="performLayout">Whether to perform the actual layout. In the case of nested calls, this should only be true for the last call to this method.</param>
        public void ResumeLayout(bool performLayout = true)
        {
            // A nested call only lowers the count. Layout is raised when the count reaches zero
            // and performLayout is true.
            suspendLayout--;
            if (suspendLayout <= 0)
            {
                // Do not allow the suspend layout to go negative
                suspendLayout = 0;

                if (performLayout)
                {
                    OnLayoutRequested();
                }
            }
        }

        /// <summary>
        /// Notifies the data control that the selection has changed.
        /// </summary>
        /// <param name="selectedItem">The changed item, or <see langword="null"/> if no item is selected.</param>
        public void NotifySelectionChanged(PageItem selectedItem)
        {
            // Clears every other page's selection. The given item's own flag is left as set, and
            // null clears all.
            for (int i = 0; i < Controls.Count; i++)
            {
                PageItem item = (PageItem)Controls[i];
                if (item != selectedItem)
                {
                    item.ValueControl.IsSelected = false;
                }
            }

            OnSelectedPageChanged(selectedItem);
        }

        /// <summary>
        /// Notifies the data control that the default has changed.
        /// </summary>
        /// <param name="defaultItem">The new default item, or <see langword="null"/> if no item is the default.</param>
        public void NotifyDefaultChanged(PageItem defaultItem)
        {
            // The newly selected value must be the default value
            for (int i = 0; i < Controls.Count; i++)
            {
                PageItem item = (PageItem)Controls[i];
                // The given item's flag is left as set. Null removes the default from every page.
                if (item != defaultItem)
                {
                    item.ValueControl.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// Notifies the data control that the layout has changed within the current data control.
        /// </summary>
        public void NotifyLayoutChanged()
        {
            // Requests made while suspended are dropped, not queued. ResumeLayout raises one when
            // the count returns to zero.
            if (!IsLayoutSuspended)
            {
                OnLayoutRequested();
            }
        }

        /// <summary>
        /// Notifies the data control that the page number for the specified item has changed.
        /// </summary>
        /// <param name="item">The item whose page number changed.</param>
        public void NotifyPageNumberChanged(PageItem item)
        {
            List<PageItem> items = new List<PageItem>(Controls.Count);
            for (int i = 0; i < Controls.Count; i++)
            {
                items.Add((PageItem)Controls[i]);
            }

            // Sort them, based on page number - remove all from the collection first to improve performance
            Controls.Clear();
            // List<T>.Sort is not stable, so pages with equal or non-numeric numbers may change
            // their relative order.
            items.Sort(this);
            // Clear detaches every item and AddRange reattaches them, so each PageItem runs its
            // tooltip setup again.
            Controls.AddRange(items.ToArray());

            UpdateLayout();
            // Reselected after the layout so the edited page stays selected at its new position.
            item.ValueControl.IsSelected = true;
        }

        /// <summary>
        /// Notifies the user that processing was requested.
        /// </summary>
        /// <param name="processingType">The type of processing requested.</param>
        public void NotifyProcessingRequest(ProcessingType processingType)
        {
            OnRequestProcessing(processingType);
        }

        /// <summary>
        /// Deletes the specified item from the list of items managed by this data control.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void Delete(PageItem item, bool confirm)
        {
            // Set first so that Validate ignores calls raised while the default moves and the item
            // is removed. ValidateAll runs once after the flag is cleared.
            doingDelete = true;

            if (confirm && QFSettings.Current.ConfirmDeleteSamplePage)
            {
                using (Obnevio.UI.MessagePromptDialog prompt = new Obnevio.UI.MessagePromptDialog(
                    string.Format(Obnevio.QuickFields.UI.Resources.SamplePagesConfirmDelete, item.ValueControl.Name, item.ValueControl.PageNumber), MessageBoxButtons.OKCancel,
                    MessageBoxDefaultButton.Button1, MessageBoxIcon.Question, new MessageBoxDefaultButton[] { MessageBoxDefaultButton.Button2 }))
                {
                    if (prompt.ShowDialogRtl(this) == DialogResult.OK)
                    {
                        // The prompt's show-again choice is stored only when the user confirms.
                        QFSettings.Current.ConfirmDeleteSamplePage = prompt.ShowAgain;
                    }
                    else
                    {
                        doingDelete = false;
                        return;
                    }
                }
            }

            ReadOnlyCollection<PageControl> controls = PageControls;

            // If this control "is" default but it is not the last control remaining, make any other control the default control.
            if (item.ValueControl.IsDefault && controls.Count > 1)
            {
                // The first other page in list order becomes the default.
                foreach (PageControl control in controls)
                {
                    if (control != item.ValueControl)
                    {
                        control.IsDefault = true;
                        break;
                    }
                }
            }

            // Delete this control, and then revalidate all the other controls
            Delete(item);
            doingDelete = false;
            this.ValidateAll();
            // Dropped from both tracking lists after the final validation so the removed item
            // isn't held.
            this.itemsBeingValidated.Remove(item);
            this.itemsWithDuplicatePageNumbers.Remove(item);
        }

        /// <summary>
        /// Selects the specified index, if it is valid. If it is not valid, this method selects the last item available.
        /// </summary>
        /// <param name="index">The index to select.</param>
        public void SelectIndex(int index)
        {
            // An index out of range, including -1, selects the last page.
            if (index < 0 || index >= Controls.Count)
            {
                index = Controls.Count - 1;
            }

            // Get the item at the specified index (if it exists).
            Obnevio.UI.MultivaluedItemBase<SamplePage> item = (PageItem)Controls[index];

            SelectItem(item);
        }

        #region IComparer

        /// <summary>
        /// Orders by PageNumber. A page whose number isn't a valid uint sorts after the numeric
        /// ones, e.g. "3","x","1" becomes 1, 3, x.
        /// </summary>
        int IComparer<PageItem>.Compare(PageItem first, PageItem second)
        {
            uint uFirst;
            bool firstValid = uint.TryParse(first.ValueControl.PageNumber, out uFirst);

            uint uSecond;
            bool secondValid = uint.TryParse(second.ValueControl.PageNumber, out uSecond);

            if (!firstValid || !secondValid)
            {
                return secondValid.CompareTo(firstValid);
            }

            return uFirst.CompareTo(uSecond);
        }

        #endregion

        /// <summary>
        /// Sets the item's message, and the first rule that applies wins: a non-numeric number,
        /// then a number shared with another page, then no image or text. Only the shared number
        /// counts as a page number error for layout.
        /// </summary>
        protected override void Validate(Obnevio.UI.MultivaluedItemBase<SamplePage> item)
        {
            // We don't validate if a deletion or a move is in progress. Once it is done, then we initiate validation. This also removes the need for layout as it is being revalidated.
            if (!doingDelete && !itemsBeingValidated.Contains(item))
            {
                // The ValidateAll calls below revalidate every page. An item already in progress
                // is skipped, which ends the recursion.
                itemsBeingValidated.Add(item);

                PageControl control = (PageControl)item.ValueControl;
                bool hasPageNumberError = false;
                string pageNumberMessage = string.Empty;
                uint uTemp;
                if (!uint.TryParse(control.CurrentPageNumberText, out uTemp))
                {
                    pageNumberMessage = Resources.SamplePageNumberMustBeAnInteger;
                }
                else
                {
                    // Scan all pages for duplicates
                    foreach (PageItem compareItem in Controls)
                    {
                        if (compareItem != item)
                        {
                            // Compare the text of the items, instead of the value (in cases where the value is in an invalid state, eg. blank or letters).
                            uint uCompareTemp;
                            // "007" and "7" both parse to 7 and count as duplicates. A page whose
                            // text isn't numeric never makes another page a duplicate.
                            if (uint.TryParse(compareItem.ValueControl.CurrentPageNumberText, out uCompareTemp) && uCompareTemp == uTemp)
                            {
                                pageNumberMessage = string.Format(Resources.SamplePageHasDuplicatePageNumber, uTemp);
                                hasPageNumberError = true;
                                break;
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(pageNumberMessage) && !control.HasImage && !control.HasText)
                {
                    pageNumberMessage = Resources.SamplePagesMustHaveImageOrText;
                }

                item.ValidationError = pageNumberMessage;

                // A recalculation of the layout may or may not have already occured
                bool containsItem = itemsWithDuplicatePageNumbers.Contains(item);
                // When the duplicate goes away, every page is revalidated so the former partner
                // loses its message too.
                if (containsItem && !hasPageNumberError)
                {
                    // We no longer have a page number error - we need to recalculate the layout
                    itemsWithDuplicatePageNumbers.Remove(item);
                    NotifyLayoutChanged();
                    ValidateAll();
                }
                else if (hasPageNumberError)
                {
                    // We have a page number error when we didn't before - we need to recalculate the layout
                    if (!containsItem)
                    {
                        // Layout is requested only on entering the duplicate state. ValidateAll
                        // still runs every time so the partner page shows the message as well.
                        itemsWithDuplicatePageNumbers.Add(item);
                        NotifyLayoutChanged();
                    }

                    ValidateAll();
                }

                itemsBeingValidated.Remove(item);
            }
        }

        protected override void SelectItem(Obnevio.UI.MultivaluedItemBase<SamplePage> item)
        {
            if (item != null)
            {
                ((PageItem)item).ValueControl.IsSelected = true;
                ((PageItem)item).ValueControl.Focus();
            }
        }

        protected override bool IsItemSelected(Obnevio.UI.MultivaluedItemBase<SamplePage> item)
        {
            return item != null && ((PageItem)item).ValueControl.IsSelected;
        }

        /// <summary>
        /// A method called when the layout has changed within the current data control.
        /// </summary>
        protected virtual void OnLayoutRequested()
        {
            if (LayoutRequested != null)
            {
                LayoutRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates the control used to display the value within a <see cref="MultivaluedItemBase{TValue}"/>.
        /// </summary>
        /// <returns>Returns the <see cref="Control"/> instance used to host the value.</returns>
        protected override Control CreateValueControl()
        {
            // Each page takes the list's right-to-left setting and shares its context menu.
            return new PageControl() { RightToLeft = RightToLeft, ContextMenuStrip = this.uxContextMenu };
        }

        /// <summary>
        /// Creates the <see cref="MultivaluedItemBase{TValue}"/> that will be used to host the value.
        /// </summary>
        /// <returns>The newly created <see cref="MultivaluedItemBase{TValue}"/> that will be used to host the value.</returns>
        protected override Obnevio.UI.MultivaluedItemBase<SamplePage> CreateMultivaluedItem()
        {
            return new PageItem() { ContextMenuStrip = this.uxContextMenu };
        }

        protected override bool IsItemValueDefault(Obnevio.UI.MultivaluedItemBase<SamplePage> item)
        {
            return true;
        }

        protected override void OnItemAdded(Obnevio.UI.MultivaluedItemBase<SamplePage> item, int insertIndex)
        {
            base.OnItemAdded(item, insertIndex);
            int index = Controls.IndexOf(item);

            // A new page takes one more than the page before it, or 1 at the top, since a missing
            // neighbour reads as 0. Later pages are not renumbered, so inserting between 4 and 5
            // gives a second 5, which Validate flags.
            uint uIndex = GetPageNumber(index - 1);
            // Keeps the image's sample number equal to the new page number.
            item.Value.Image.SampleImageNumber = (int)uIndex + 1;
            ((PageItem)item).ValueControl.PageNumber = (uIndex + 1).ToString();
        }

        /// <summary>
        /// Renumbers pages before a move. Neighbours just exchange numbers. Longer moves give the
        /// moved page a number from its new neighbour, shift the run it lands in and, when moving
        /// down, the run it left. Example: pages 1..5, moving the first to index 3 ends with 1..5
        /// in the new order.
        /// </summary>
        protected override void OnBeforeItemMoved(Obnevio.UI.MultivaluedItemBase<SamplePage> item, int proposedIndex)
        {
            base.OnBeforeItemMoved(item, proposedIndex);

            int index = Controls.IndexOf(item);
            PageItem pageItem = (PageItem)item;
            if (index != proposedIndex)
            {
                // Moving by one place: the two pages exchange numbers, e.g. pages 3 and 4 swap so
                // the moved page shows 4.
                if (index == proposedIndex - 1 || index == proposedIndex + 1)
                {
                    // In this case, swap
                    PageControl controlInc = ((PageItem)Controls[proposedIndex]).ValueControl;
                    PageControl controlDec = pageItem.ValueControl;

                    string temp = controlInc.PageNumber;
                    controlInc.PageNumber = controlDec.PageNumber;
                    controlDec.PageNumber = temp;
                    return;
                }

                List<PageItem> items = new List<PageItem>();
                // breakItem marks the first gap after the dragged page, e.g. page 7 in 1,2,3,7.
                // The back scan stops just before it, so numbers past a gap are left alone.
                // Non-numeric numbers read as 0 here.
                PageItem breakItem = null;
                for (int i = 0; i < Controls.Count; i++)
                {
                    items.Add((PageItem)Controls[i]);

                    // Look for the break point - the first index greater than the dragged index, such that the difference in the page numbers is not 1.
                    if (i > index && breakItem == null)
                    {
                        uint uPageNumber = GetPageNumber(i);
                        uint uLastPageNumber = GetPageNumber(i - 1);
                        if (uPageNumber != uLastPageNumber + 1)
                        {
                            breakItem = (PageItem)Controls[i];
                        }
                    }
                }

                items.Remove(pageItem);
                items.Insert(proposedIndex, pageItem);

                // GetPageNumber still reads Controls in the old order, while items holds the new
                // one. Moving down, the old page at proposedIndex ends up just before the moved
                // page, so its number plus one is taken.
                uint uNewNumber = GetPageNumber(proposedIndex - 1) + 1;
                if (index < proposedIndex)
                {
                    uNewNumber = GetPageNumber(proposedIndex) + 1;
                }

                pageItem.ValueControl.PageNumber = uNewNumber.ToString();

                // Scan forward - stop when the difference is not 1
                uint uCurrent = uNewNumber;
                // Forward scan: while the next page has the same number as the one just assigned,
                // it is bumped by one. The first page that differs ends the scan, so a gap absorbs
                // the shift.
                for (int i = proposedIndex + 1; i < items.Count; i++)
                {
                    uint uFuture;
                    if ((object)item == null || !uint.TryParse(items[i].ValueControl.PageNumber, out uFuture))
                    {
                        uFuture = 0;
                    }

                    if (uCurrent != uFuture)
                    {
                        break;
                    }

                    uFuture++;
                    items[i].ValueControl.PageNumber = uFuture.ToString();
                    uCurrent = uFuture;
                }

                // Scan back - stop when there is a gap
                if (index < proposedIndex)
                {
                    // Back scan from the page's old position: each page is lowered by one while
                    // the next page carries the following number and it lies before the gap. The
                    // first page failing that is also lowered, and then the scan stops.
                    int breakIndex = breakItem != null ? items.IndexOf(breakItem) : int.MaxValue;

                    // Start scanning back
                    for (int i = index; i < items.Count; i++)
                    {
                        uint uPast;
                        if ((object)item == null || !uint.TryParse(items[i].ValueControl.PageNumber, out uPast))
                        {
                            uPast = 0;
                        }

                        uint uNext;
                        // On the last page uNext is 0, and uNext - 1 wraps to uint.MaxValue, so
                        // the comparison fails and the scan ends there.
                        if ((object)item == null || i == items.Count - 1 || !uint.TryParse(items[i + 1].ValueControl.PageNumber, out uNext))
                        {
                            uNext = 0;
                        }

                        if (uPast == uNext - 1 && i < breakIndex - 1)
                        {
                            uPast--;
                            items[i].ValueControl.PageNumber = uPast.ToString();
                        }
                        else
                        {
                            uPast--;
                            items[i].ValueControl.PageNumber = uPast.ToString();
                            break;
                        }
                    }
                }
            }
        }

        protected override void OnBeforeItemRemoved(Obnevio.UI.MultivaluedItemBase<SamplePage> item)
        {
            base.OnBeforeItemRemoved(item);

            // Renumbering is skipped while the whole list is being cleared.
            if (!ClearingItems)
            {
                // Remove this item and renumber all items after it
                int index = Controls.IndexOf(item);
                // Following pages move down by one until a gap, e.g. removing 2 from 1,2,3,5 gives
                // 1,2,5.
                uint uLast = GetPageNumber(index);

                for (int i = index + 1; i < Controls.Count; i++)
                {
                    uint uNext = GetPageNumber(i);
                    if (uNext != uLast + 1)
                    {
                        break;
                    }

                    ((PageItem)Controls[i]).ValueControl.PageNumber = uLast.ToString();
                    uLast = uNext;
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Capture the keys
            if (keyData == Keys.Up)
            {
                // Process up
                int index = GetSelectedItemIndex();
                // With nothing selected the index is -1: Up goes to uxAddPage and Down selects the
                // first page.
                if (index > 0)
                {
                    ((PageItem)Controls[index - 1]).ValueControl.IsSelected = true;
                }
                else
                {
                    // Requires the parent to hold a control named uxAddPage. Up from the first
                    // page and Down from the last both land there.
                    Parent.Controls["uxAddPage"].Focus();
                }

                // Arrow keys are always consumed here, so the base never handles them.
                return true;
            }
            else if (keyData == Keys.Down)
            {
                // Process down
                int index = GetSelectedItemIndex();
                if (index < Controls.Count - 1)
                {
                    ((PageItem)Controls[index + 1]).ValueControl.IsSelected = true;
                }
                else
                {
                    Parent.Controls["uxAddPage"].Focus();
                }

                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Clicked the control directly - focus the value (typically this is for adding/removing images, or clicking a blank white area next to the thumbnail
            if (SelectedItem != null)
            {
                SelectedItem.Focus();
            }
        }

        /// <summary>
        /// A method called when the selected page changes.
        /// </summary>
        /// <param name="selectedPage">The page that is now selected.</param>
        protected virtual void OnSelectedPageChanged(PageItem selectedPage)
        {
            if (SelectedPageChanged != null)
            {
                SelectedPageChanged(this, new EventArgs<PageItem>(selectedPage));
            }
        }

        /// <summary>
        /// A method called when the processing is requested.
        /// </summary>
        /// <param name="processingType">The processing that is requested.</param>
        protected virtual void OnRequestProcessing(ProcessingType processingType)
        {
            if (RequestProcessing != null)
            {
                RequestProcessing(this, new RequestEventArgs<ProcessingType>(processingType));
            }
        }

        /// <summary>
        /// Out-of-range indexes and non-numeric numbers read as 0, so callers treat them as coming
        /// before page 1.
        /// </summary>
        private uint GetPageNumber(int index)
        {
            // Get the item at the specified index (if it exists).
            PageItem item = (index >= 0 && index < Controls.Count) ? (PageItem)Controls[index] : null;
            uint uPageNumber;
            if ((object)item == null || !uint.TryParse(item.ValueControl.PageNumber, out uPageNumber))
            {
                uPageNumber = 0;
            }

            return uPageNumber;
        }

        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                PageItem item = (PageItem)Controls[i];
                if (item.ValueControl.IsSelected)
                {
                    return i;
                }

            }

            return -1;
        }

        private void HandleContextMenu_Opening(object sender, CancelEventArgs e)
        {
            PageControl pageControl = SelectedItem != null ? SelectedItem.ValueControl : null;

            // Every item is disabled when no page is selected, while processing runs, or when
            // read-only. ItemClicked relies on this when it uses the selection.
            this.uxMakeDefault.Enabled = pageControl != null && !pageControl.IsDefault && !DoingProcessing && !ReadOnly;
            this.uxImportImage.Enabled = pageControl != null && !DoingProcessing && !ReadOnly;
            this.uxScanImage.Enabled = pageControl != null && !DoingProcessing && !ReadOnly;
            this.uxImportText.Enabled = pageControl != null && !DoingProcessing && !ReadOnly;
            // OCR is offered only for a page that has an image.
            this.uxOCRText.Enabled = pageControl != null && pageControl.HasImage && !DoingProcessing && !ReadOnly;
            // CanDelete is false for the last remaining page, so that page can't be deleted from
            // the menu.
            this.uxDelete.Enabled = pageControl != null && !DoingProcessing && SelectedItem.CanDelete && !ReadOnly;

            if (pageControl != null)
            {
                // Captions switch to the replace wording when the page already has that content.
                this.uxScanImage.Text = pageControl.HasImage ? Resources.SamplePage_Menu_ScanImageReplace : Resources.SamplePage_Menu_ScanImage;
                this.uxImportImage.Text = pageControl.HasImage ? Resources.SamplePage_Menu_ImportImageReplace : Resources.SamplePage_Menu_ImportImage;
                this.uxOCRText.Text = pageControl.HasText ? Resources.SamplePage_Menu_OCRTextReplace : Resources.SamplePage_Menu_OCRText;
                this.uxImportText.Text = pageControl.HasText ? Resources.SamplePage_Menu_ImportTextReplace : Resources.SamplePage_Menu_ImportText;
            }
        }

        private void HandleContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            PageControl pageControl =  SelectedItem != null ? SelectedItem.ValueControl : null;

            // The menu is closed before acting, so it is gone while the delete prompt or
            // processing runs.
            this.uxContextMenu.Close();

            if (e.ClickedItem == uxMakeDefault)
            {
                pageControl.IsDefault = true;
            }
            else if (e.ClickedItem == uxImportImage)
            {
                this.OnRequestProcessing(ProcessingType.ImportImage);
            }
            else if (e.ClickedItem == uxScanImage)
            {
                this.OnRequestProcessing(ProcessingType.Scan);
            }
            else if (e.ClickedItem == uxImportText)
            {
                this.OnRequestProcessing(ProcessingType.ImportText);
            }
            else if (e.ClickedItem == uxOCRText)
            {
                this.OnRequestProcessing(ProcessingType.OCR);
            }
            else if (e.ClickedItem == uxDelete)
            {
                // Goes through PageItem.Delete, so an image or text on the page still triggers the
                // confirmation.
                SelectedItem.Delete();
            }
        }
    }
}
