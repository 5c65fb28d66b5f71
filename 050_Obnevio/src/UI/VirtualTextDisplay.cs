/*
 * Shows a scrolling list of text messages that any thread can queue; a 250 ms timer moves them
 * onto the list, and the control draws them itself instead of using child controls. A hidden
 * multiline box of the nested calculator type is loaded with each message's text to find its line
 * breaks, character positions and height. Each message then paints itself from that layout, with
 * optional colored phrases and selection colors taken from a shared color collection. The
 * scrollbar value names the message anchored at the bottom of the view. The layout walks upward
 * from that message, switches to top-down when the messages run out, and is cached by message
 * index until the next scroll. Mouse and keyboard handlers keep a multi-selection with an anchor,
 * draw a hover bar, and raise an activation event that carries a message's tag.
 */
namespace Obnevio.UI
{
    using Obnevio;
    using Obnevio.ComponentModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;

    /// <summary>
    /// Painting, hit-testing, tooltips and the Return key all read the same cached layout, so any
    /// change that alters message heights or positions must clear that cache before the next paint.
    /// </summary>
    public class VirtualTextDisplay : RtlUserControl
    {
        /// <summary>
        /// With no synchronizing object set, Elapsed runs on a thread-pool thread, so the handler
        /// must not touch the control's UI state directly.
        /// </summary>
        private System.Timers.Timer processingTimer;
        /// <summary>
        /// Kept as a field so ProcessQueue can pass it to Invoke, which runs UpdateUI(true) on the
        /// UI thread after each drained batch.
        /// </summary>
        private UpdateUIHandler updateUIHandler;
        /// <summary>
        /// Set while a drain runs; the timer handler checks it to skip ticks cheaply. The
        /// Interlocked gate on processingQueueLock is what actually stops two drains from
        /// overlapping.
        /// </summary>
        private bool processingQueue;
        /// <summary>
        /// Holds 0 when idle and 1 while a drain runs; it is only changed through Interlocked
        /// calls, so concurrent timer ticks agree on its value.
        /// </summary>
        private int processingQueueLock;
        /// <summary>
        /// While true, OnPaint draws nothing; ResumePainting clears it and requests a repaint.
        /// </summary>
        private bool suspendPainting;
        /// <summary>
        /// Vertical gap in pixels between messages; layout, hit-testing, the last-message margin
        /// and the selection rectangle all use it.
        /// </summary>
        private int spaceBetweenMessages;
        /// <summary>
        /// Records whether the cached layout was built top-down, so a cache hit can return the same
        /// answer through the out parameter.
        /// </summary>
        private bool layoutWasTopDownWhenCached;
        /// <summary>
        /// Stays null until a layout pass first finds a clipped message, at which point
        /// EnsureToolTipIsCreated builds it.
        /// </summary>
        private ToolTipEx toolTip;
        /// <summary>
        /// Message under the mouse; OnPaint draws a gray bar beside it. It is compared by
        /// reference, so it only matches objects held in the current layout cache.
        /// </summary>
        private DisplayedMessage hotMessage;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its Text is overwritten with each message before that message is measured or painted.
        /// Its size is the drawing area less the scrollbar and the horizontal message padding.
        /// </summary>
        private VirtualTextboxLayoutCalculator calculator = new VirtualTextboxLayoutCalculator();
        /// <summary>
        /// Messages in arrival order. An index into this list is the index used by selection, the
        /// scrollbar and the layout cache. Additions are made while holding its SyncRoot lock.
        /// </summary>
        private List<Message> messages = new List<Message>();
        /// <summary>
        /// Value is the index of the message placed at the bottom of the bottom-up layout. Maximum
        /// is kept at Count - 1, or 0 when the list is empty.
        /// </summary>
        private VerticalScrollBar uxScrollbar = new VerticalScrollBar();
        /// <summary>
        /// Index that the arrow and page keys move from. -1 means unset, and UpdateUI then points
        /// it at the last message.
        /// </summary>
        private int mostRecentlySelectedIndex = -1;
        /// <summary>
        /// Fixed end of a Shift range. Single selection sets it and SelectRange leaves it alone, so
        /// repeated Shift moves grow or shrink the range from the same message.
        /// </summary>
        private int selectionAnchorIndex = -1;
        /// <summary>
        /// Colors are looked up by the color indices of messages and phrases. Index 0 is the
        /// default text color, which ForeColor reads and writes.
        /// </summary>
        private ColorCollection colors = new ColorCollection();

        /// <summary>
        /// AddMessage and AddMessages write to it from any thread and ProcessQueue drains it; every
        /// access holds a lock on the queue object itself.
        /// </summary>
        private Queue<Message> messagesToProcess = new Queue<Message>();
        /// <summary>
        /// Kept in step with each message's Selected flag; every selection method clears the flag
        /// on messages it removes from this list.
        /// </summary>
        private List<Message> selectedMessages = new List<Message>();
        /// <summary>
        /// Layout cache keyed by message index, holding the DisplayedMessage objects from the last
        /// layout pass. GetDisplayedMessageHeight also takes heights from it.
        /// </summary>
        private Dictionary<int, DisplayedMessage> displayedMessagesCache = new Dictionary<int, DisplayedMessage>();
        /// <summary>
        /// Starts true so the first call to GetDisplayedMessages builds a layout;
        /// Scrollbar_Scrolled sets it again and each rebuild clears it.
        /// </summary>
        private bool hasScrolledSinceCaching = true;

        public VirtualTextDisplay()
        {
            this.InitializeComponent();

            // OnPaint redraws every visible message on each paint, so double buffering keeps the
            // control from flickering.
            this.DoubleBuffered = true;
            this.BackColor = SystemColors.Window;

            // In right-to-left layout the scrollbar sits on the left; OnRightToLeftChanged repeats
            // this choice when the setting changes.
            this.uxScrollbar.Dock = (this.RightToLeft == RightToLeft.Yes ? DockStyle.Left : DockStyle.Right);
            this.Controls.Add(this.uxScrollbar);

            // Colors are resolved at paint time, so a repaint is all a color change needs.
            this.colors.ColorChanged += new EventHandler<EventArgs<int>>(Colors_ColorChanged);

            // Set up the layout calculator textbox.
            this.calculator.BorderStyle = BorderStyle.None;
            this.calculator.Multiline = true;
            this.calculator.ScrollBars = ScrollBars.None;
            // The calculator's width decides where text wraps. It is the control width less the
            // scrollbar and the 6 pixels of horizontal message padding; for example, 300 wide with
            // a 17-pixel scrollbar gives 277. OnResize repeats this calculation.
            this.calculator.Size = new Size(this.Width - this.uxScrollbar.Width - Message.Padding.Horizontal, this.Height - Message.Padding.Vertical);
            // Measured line heights are multiples of the calculator's font height, so it must use
            // the same font the control paints with.
            this.calculator.Font = this.Font;

            // Set up uxScrollbar.
            this.uxScrollbar.HideWhenNotNeeded = false;
            this.uxScrollbar.CaptureInputKeys = false;
            // One scrollbar step moves the view by one message, not by pixels.
            this.uxScrollbar.LargeChange = 1;
            // An empty list still gets Maximum 0, so the scrollbar range stays valid.
            this.uxScrollbar.Maximum = Math.Max(this.messages.Count - 1, 0);
            this.uxScrollbar.Minimum = 0;
            // Scrolling marks the layout cache stale through this handler; without it the view
            // would keep the old layout.
            this.uxScrollbar.Scrolled += new ScrollEventHandler(Scrollbar_Scrolled);

            // Setup up the UpdateUI delegate.
            this.updateUIHandler = new UpdateUIHandler(UpdateUI);

            // Setup up the timer.
            this.processingTimer = new System.Timers.Timer(250);
            // The handler runs off the UI thread, so ProcessQueue uses Invoke to change the list
            // and refresh the view.
            this.processingTimer.Elapsed += new ElapsedEventHandler(ProcessingTimer_Elapsed);
            // The timer starts at once. Messages queued before the window handle exists are still
            // drained, and ProcessQueue then adds them to the list directly.
            this.processingTimer.Start();
        }

        /// <summary>
        /// Raised by every selection change, including the ClearSelection that Clear performs.
        /// </summary>
        public event EventHandler SelectionChanged;
        /// <summary>
        /// Raised only from UpdateUI, and only when the message count changes the scrollbar
        /// maximum.
        /// </summary>
        public event EventHandler ContentChanged;
        /// <summary>
        /// The argument is the Tag of the activated message, coming from a double-click or the
        /// Return key.
        /// </summary>
        public event EventHandler<EventArgs<object>> ItemActivated;

        public ColorCollection Colors
        {
            get
            {
                return this.colors;
            }
        }

        /// <summary>
        /// AsReadOnly wraps the live selection list rather than copying it, so what the caller sees
        /// follows later selection changes.
        /// </summary>
        public IEnumerable<Message> SelectedMessages
        {
            get
            {
                return this.selectedMessages.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns a snapshot taken under the same lock ProcessQueue holds while adding, so a
        /// caller on another thread gets a consistent list that does not include later additions.
        /// </summary>
        public IEnumerable<Message> Messages
        {
            get
            {
                List<Message> clonedList;

                lock (((ICollection)this.messages).SyncRoot)
                {
                    clonedList = new List<Message>(this.messages);
                }

                return clonedList.AsReadOnly();
            }
        }

        public int SelectedMessageCount
        {
            get
            {
                return this.selectedMessages.Count;
            }
        }

        /// <summary>
        /// Counts only messages already drained from the queue; messages still waiting for the
        /// timer are not included.
        /// </summary>
        public int MessageCount
        {
            get
            {
                return this.messages.Count;
            }
        }

        /// <summary>
        /// Read by layout, hit-testing and painting. The setter only stores the value.
        /// </summary>
        public int WhitespaceBetweenMessages
        {
            get
            {
                return this.spaceBetweenMessages;
            }

            set
            {
                this.spaceBetweenMessages = value;
            }
        }

        /// <summary>
        /// ForeColor is stored as color index 0, so setting it goes through the collection and,
        /// when the value changes, raises ColorChanged and repaints.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return this.colors.DefaultTextColor;
            }

            set
            {
                this.colors.DefaultTextColor = value;
            }
        }

        /// <summary>
        /// ScrollTo receives int.MaxValue as a request for the far end of the range, so the newest
        /// message becomes the bottom one.
        /// </summary>
        public void ScrollToEnd()
        {
            this.uxScrollbar.ScrollTo(int.MaxValue);
        }

        /// <summary>
        /// Only queues the message. It appears after the next timer tick drains the queue. It may
        /// be called from any thread because the queue lock orders it with ProcessQueue.
        /// </summary>
        public void AddMessage(Message message)
        {
            lock (this.messagesToProcess)
            {
                this.messagesToProcess.Enqueue(message);
            }
        }

        /// <summary>
        /// The whole array is enqueued under one lock, so the batch stays in order and a drain
        /// cannot take only part of it.
        /// </summary>
        public void AddMessages(Message[] messages)
        {
            lock (this.messagesToProcess)
            {
                foreach (Message message in messages)
                {
                    this.messagesToProcess.Enqueue(message);
                }
            }
        }

        public void Clear()
        {
            // Hides any open tooltip, which may be showing the text of a message that is about to
            // be removed.
            if (this.toolTip != null && this.toolTip.IsShowing)
            {
                this.toolTip.HideToolTip();
            }

            // Selection is cleared first so the Selected flags of the old messages are reset and
            // SelectionChanged fires before the list empties.
            this.ClearSelection();
            this.messages.Clear();
            // The cache is keyed by index and would otherwise point at removed messages.
            this.ResetDisplayedMessagesCache();
            // Passing false sets the scrollbar maximum back to 0 and repaints without scrolling.
            this.UpdateUI(false);
        }

        public void ClearSelection()
        {
            foreach (Message message in this.selectedMessages)
            {
                message.Selected = false;
            }

            this.selectedMessages.Clear();
            // Both indices go back to -1, so the next UpdateUI points them at the last message.
            this.mostRecentlySelectedIndex = -1;
            this.selectionAnchorIndex = -1;

            this.OnSelectionChanged();
            this.Invalidate();
        }

        /// <summary>
        /// The anchor and most recent index are left unchanged, so a following Shift key still
        /// builds its range from the old anchor.
        /// </summary>
        public void SelectAll()
        {
            this.selectedMessages.Clear();
            this.selectedMessages.AddRange(this.messages);

            foreach (Message message in this.selectedMessages)
            {
                message.Selected = true;
            }

            this.OnSelectionChanged();
            this.Invalidate();
        }

        /// <summary>
        /// ProcessQueue calls this on the UI thread with true after each batch, and Clear calls it
        /// with false.
        /// </summary>
        public void UpdateUI(bool scrollToEnd)
        {
            // If nothing has been selected yet, keyboard navigation starts from the newest
            // message. With an empty list this leaves the index at -1.
            if (this.selectionAnchorIndex == -1)
            {
                this.selectionAnchorIndex = this.messages.Count - 1;
            }

            if (this.mostRecentlySelectedIndex == -1)
            {
                this.mostRecentlySelectedIndex = this.messages.Count - 1;
            }

            // Comparing first means ContentChanged fires only when the range actually changes.
            // Counts of 0 and 1 both give Maximum 0, so adding the very first message does not
            // raise it.
            if (this.uxScrollbar.Maximum != Math.Max(this.messages.Count - 1, 0))
            {
                this.uxScrollbar.Maximum = Math.Max(this.messages.Count - 1, 0);
                this.OnContentChanged();
            }

            if (scrollToEnd)
            {
                this.ScrollToEnd();
            }

            this.Invalidate();
        }

        /// <summary>
        /// Only a flag. OnPaint checks it, and nothing is redrawn until ResumePainting.
        /// </summary>
        public void SuspendPainting()
        {
            this.suspendPainting = true;
        }

        public void ResumePainting()
        {
            this.suspendPainting = false;
            this.Invalidate();
        }

        /// <summary>
        /// Plain keys move the selection and the view; Ctrl moves only the view; Shift extends a
        /// range from the anchor. Each handled key returns true so it is not passed on as dialog
        /// navigation.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Space or Ctrl+Space toggles the message at the scrollbar value, which is the bottom
            // message, without clearing the rest of the selection.
            if (keyData == Keys.Space || keyData == (Keys.Space | Keys.Control))
            {
                this.Select(this.uxScrollbar.Value, false);

                return true;
            }
            else if (keyData == Keys.Home)
            {
                // Select clamps the index and moves the anchor. If the view is already at the top,
                // no scroll happens and only a repaint is requested.
                this.Select(0, true);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    this.uxScrollbar.ScrollTo(0);
                }
                else
                {
                    this.Invalidate();
                }

                return true;
            }
            else if (keyData == (Keys.Control | Keys.Home))
            {
                // Ctrl+Home scrolls to the first message and leaves the selection unchanged.
                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    this.uxScrollbar.ScrollTo(0);
                }

                return true;
            }
            else if (keyData == (Keys.Shift | Keys.Home))
            {
                // Shift+Home selects every message from the anchor down to index 0, inclusive.
                this.SelectRange(0);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    this.uxScrollbar.ScrollTo(0);
                }

                return true;
            }
            else if (keyData == Keys.End)
            {
                // With an empty list this passes -1, and Select returns early because the list is
                // empty.
                this.Select(this.messages.Count - 1, true);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    this.uxScrollbar.ScrollTo(int.MaxValue);
                }
                else
                {
                    this.Invalidate();
                }

                return true;
            }
            else if (keyData == (Keys.Control | Keys.End))
            {
                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    this.uxScrollbar.ScrollTo(int.MaxValue);
                }

                return true;
            }
            else if (keyData == (Keys.Shift | Keys.End))
            {
                this.SelectRange(this.messages.Count - 1);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    this.uxScrollbar.ScrollTo(int.MaxValue);
                }

                return true;
            }
            else if (keyData == Keys.Up)
            {
                // Moves one above the most recent selection. At index 0 this gives -1: Select
                // clamps it to 0, while ScrollTo receives -1 only when the view can still scroll
                // up.
                int previousMessageIndex = this.mostRecentlySelectedIndex - 1;
                this.Select(previousMessageIndex, true);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    // Scrolls so that the newly selected message becomes the bottom message of the
                    // view.
                    this.uxScrollbar.ScrollTo(previousMessageIndex);
                }
                else
                {
                    this.Invalidate();
                }

                return true;
            }
            else if (keyData == (Keys.Control | Keys.Up))
            {
                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    // Moves the view one message up without touching the selection.
                    this.uxScrollbar.Scroll(-1);
                }

                return true;
            }
            else if (keyData == (Keys.Shift | Keys.Up))
            {
                int previousMessageIndex = this.mostRecentlySelectedIndex - 1;
                // Extends or shrinks the Shift range by one message, keeping the anchor fixed.
                this.SelectRange(previousMessageIndex);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    this.uxScrollbar.ScrollTo(previousMessageIndex);
                }

                return true;
            }
            else if (keyData == Keys.Down)
            {
                // Same as Up but one message down. Select clamps an index past the end to the last
                // message.
                int nextMessageIndex = this.mostRecentlySelectedIndex + 1;
                this.Select(nextMessageIndex, true);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    this.uxScrollbar.ScrollTo(nextMessageIndex);
                }
                else
                {
                    this.Invalidate();
                }

                return true;
            }
            else if (keyData == (Keys.Control | Keys.Down))
            {
                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    // Moves the view one message down without touching the selection.
                    this.uxScrollbar.Scroll(1);
                }

                return true;
            }
            else if (keyData == (Keys.Shift | Keys.Down))
            {
                int nextMessageIndex = this.mostRecentlySelectedIndex + 1;
                this.SelectRange(nextMessageIndex);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    this.uxScrollbar.ScrollTo(nextMessageIndex);
                }

                return true;
            }
            else if (keyData == Keys.PageUp)
            {
                // A page is a fixed 10 messages, whatever their heights; Math.Max keeps the result
                // at 0 or above. For example, a most recent index of 4 gives 0.
                int nextMessageIndex = Math.Max(this.mostRecentlySelectedIndex - 10, 0);
                this.Select(nextMessageIndex, true);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    this.uxScrollbar.ScrollTo(nextMessageIndex);
                }
                else
                {
                    this.Invalidate();
                }

                return true;
            }
            else if (keyData == (Keys.Control | Keys.PageUp))
            {
                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    // Moves only the view, 10 messages up.
                    this.uxScrollbar.Scroll(-10);
                }

                return true;
            }
            else if (keyData == (Keys.Shift | Keys.PageUp))
            {
                // This value is not clamped here; SelectRange clamps a negative end to 0.
                int nextMessageIndex = this.mostRecentlySelectedIndex - 10;
                this.SelectRange(nextMessageIndex);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Up))
                {
                    this.uxScrollbar.ScrollTo(nextMessageIndex);
                }

                return true;
            }
            else if (keyData == Keys.PageDown)
            {
                // The upper bound here is Count, one past the last index, and Select clamps it.
                // With 50 messages and a most recent index of 45: Min(55, 50) is 50, and message
                // 49 is selected.
                int nextMessageIndex = Math.Min(this.mostRecentlySelectedIndex + 10, this.messages.Count);
                this.Select(nextMessageIndex, true);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    this.uxScrollbar.ScrollTo(nextMessageIndex);
                }
                else
                {
                    this.Invalidate();
                }

                return true;
            }
            else if (keyData == (Keys.Control | Keys.PageDown))
            {
                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    // Moves only the view, 10 messages down.
                    this.uxScrollbar.Scroll(+10);
                }

                return true;
            }
            else if (keyData == (Keys.Shift | Keys.PageDown))
            {
                // SelectRange clamps an end past the list to the last message.
                int nextMessageIndex = this.mostRecentlySelectedIndex + 10;
                this.SelectRange(nextMessageIndex);

                if (this.uxScrollbar.CanScroll(ScrollDirection.Down))
                {
                    this.uxScrollbar.ScrollTo(nextMessageIndex);
                }

                return true;
            }
            else if (keyData == Keys.Return)
            {
                // Return activates the most recent selection, but only when someone is listening
                // to ItemActivated.
                if (this.ItemActivated != null && this.mostRecentlySelectedIndex != -1)
                {
                    try
                    {
                        // Only messages in the current layout cache can be found. For any other
                        // index the dictionary indexer throws, the empty catch swallows it, and
                        // the key goes on to the base handler.
                        DisplayedMessage message = this.displayedMessagesCache[this.mostRecentlySelectedIndex];

                        if (message != null)
                        {
                            // Raises the same tag-carrying event as a double-click, then reports
                            // the key as handled.
                            this.ItemActivated(this, new EventArgs<object>(message.Message.Tag));

                            return true;
                        }
                    }
                    catch { }
                }
            }

            // Keys not matched above keep their default dialog behaviour.
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // If we are supposed to scroll bc the scrollbar is enabled, then
            // let's scroll.  Otherwise, ignore it.
            if (this.uxScrollbar.Enabled == true)
            {
                // Scrolls only when there is room in the wheel's direction: a negative Delta moves
                // down toward Maximum, a positive one moves up toward 0.
                if (e.Delta < 0 && this.uxScrollbar.Value < this.uxScrollbar.Maximum || e.Delta > 0 && this.uxScrollbar.Value > 0)
                {
                    // Converts the wheel delta into notches. A Delta of 240 with the usual 120 per
                    // notch gives 2, so Scroll(-2) moves up two messages. A delta smaller than one
                    // notch divides to 0.
                    int numberOfLines = e.Delta / SystemInformation.MouseWheelScrollDelta;
                    // The sign is flipped because a positive wheel delta means up, while scrolling
                    // toward lower indices is negative. The event is then marked handled.
                    this.uxScrollbar.Scroll(-1 * numberOfLines);
                    ((HandledMouseEventArgs)e).Handled = true;
                }
                else
                {
                    base.OnMouseWheel(e);
                }
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            DisplayedMessage previousHotMessage = this.hotMessage;
            // With no messages there is nothing to hit-test, so any hover is dropped.
            if (this.messages.Count > 0)
            {
                this.hotMessage = this.GetDisplayedMessageAtPoint(e.Location);
            }
            else
            {
                this.hotMessage = null;
            }

            // Repaints happen only when the hovered message changes. Because cached layout objects
            // are reused between scrolls, staying over the same message compares equal.
            if (previousHotMessage != this.hotMessage)
            {
                // x is the 3-pixel strip where the hover and current-item bars are drawn: the left
                // edge, or the last 3 pixels in right-to-left layout.
                int x = this.RightToLeft == RightToLeft.No ? 0 : this.Width - 3;

                if (previousHotMessage != null)
                {
                    // Invalidates only that strip for the old and new message. The extra pixel
                    // covers the 1-pixel growth OnPaint adds to indicator heights.
                    this.Invalidate(new Rectangle(x, previousHotMessage.Y, 3, previousHotMessage.Bounds.Height + 1));
                }

                if (this.hotMessage != null)
                {
                    this.Invalidate(new Rectangle(x, this.hotMessage.Y, 3, this.hotMessage.Bounds.Height + 1));
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Any click hides an open tooltip before the selection changes.
            if (this.toolTip != null && this.toolTip.IsShowing)
            {
                this.toolTip.HideToolTip();
            }

            if (messages.Count > 0)
            {
                DisplayedMessage message = GetDisplayedMessageAtPoint(e.Location);

                if (message != null)
                {
                    // Shift is checked before Control, so Shift+Ctrl+click builds a range.
                    // Ctrl-click toggles one message, and a plain click selects that message
                    // alone.
                    if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        SelectRange(message.Index);
                    }
                    else if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        Select(message.Index, false);
                    }
                    else
                    {
                        Select(message.Index, true);
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Only activates the message under the pointer. Clicks outside every message do
            // nothing.
            if (this.ItemActivated != null)
            {
                DisplayedMessage message = this.GetDisplayedMessageAtPoint(e.Location);

                if (message != null)
                {
                    this.ItemActivated(this, new EventArgs<object>(message.Message.Tag));
                }
            }

            base.OnMouseDoubleClick(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (this.toolTip != null)
            {
                // The tooltip's maximum width follows the control width. EnsureToolTipIsCreated
                // sets the same value at creation.
                this.toolTip.ToolTipMaxWidth = this.Width;
            }

            // Heights depend on the wrap width, so cached heights and positions stop being valid
            // when the size changes.
            this.ResetDisplayedMessagesCache();
            // Same formula as in the constructor: control width less the scrollbar and horizontal
            // padding, height less vertical padding.
            this.calculator.Size = new Size(this.Width - this.uxScrollbar.Width - Message.Padding.Horizontal, this.Height - Message.Padding.Vertical);

            this.Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Heights are line counts times the font height, so a font change makes every cached
            // height stale.
            this.ResetDisplayedMessagesCache();
            this.calculator.Font = this.Font;

            this.Invalidate();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            foreach (Message message in this.messages)
            {
                // The backwards-character flag depends on the reading direction, so it is
                // recomputed for every message already in the list.
                message.HasBackwardsCharacters = Message.DoesTextHaveBackwardsCharacters(message.Text, this.RightToLeft == RightToLeft.Yes);
            }

            // The scrollbar moves to the side the constructor would choose for the new direction.
            this.uxScrollbar.Dock = (this.RightToLeft == RightToLeft.Yes ? DockStyle.Left : DockStyle.Right);
            this.ResetDisplayedMessagesCache();
            // The calculator's own direction handler then remeasures its text origin, which
            // painting depends on.
            this.calculator.RightToLeft = this.RightToLeft;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Nothing is drawn for an empty list or while painting is suspended; the base paint
            // has already filled the background.
            if (this.messages.Count > 0 && !this.suspendPainting)
            {
                bool useTopDownLayout;
                // This may rebuild the layout if the view has scrolled, or else reuse the cached
                // objects with their stored positions.
                foreach (DisplayedMessage displayedMessage in this.GetDisplayedMessages(out useTopDownLayout))
                {
                    bool selected = displayedMessage.Message.Selected;
                    // The current message is the one at the scrollbar value, which is the bottom
                    // message in bottom-up layout.
                    bool currentMessage = displayedMessage.Index == this.uxScrollbar.Value;

                    // The message reads its line breaks and character positions from the
                    // calculator, so the calculator must hold this message's text before Paint is
                    // called.
                    this.calculator.Text = displayedMessage.Message.Text;
                    // Left edge of the text column. In right-to-left layout the column is placed
                    // against the right side, inset by the left padding.
                    int x = (this.calculator.RightToLeft == RightToLeft.Yes ? this.Width - this.calculator.Width - VirtualTextDisplay.Message.Padding.Left : VirtualTextDisplay.Message.Padding.Left);
                    Rectangle messageRectangle = new Rectangle(x, displayedMessage.Bounds.Y, this.calculator.Width, displayedMessage.Bounds.Height);
                    // With a gap of 1 or more the indicator grows 1 pixel into the gap; with no
                    // gap it starts 1 pixel lower instead. For example, Y 40 and height 30 covers
                    // 40 to 71 when the gap is 1 or more, and 41 to 71 when it is 0.
                    int y = messageRectangle.Y + (this.WhitespaceBetweenMessages >= 1 ? 0 : 1);
                    int height = messageRectangle.Height + (this.WhitespaceBetweenMessages >= 1 ? 1 : 0);

                    // The current-item bar only appears while the scrollbar is enabled.
                    if (currentMessage && this.uxScrollbar.Enabled)
                    {
                        // Draw current item indicator.
                        using (SolidBrush brush = new SolidBrush(Color.FromArgb(191, 191, 191)))
                        {
                            int indicatorWidth = 3;
                            // top holds the horizontal position of the bar: 0, or the last 3
                            // pixels of the control in right-to-left layout.
                            int top = this.calculator.RightToLeft == RightToLeft.Yes ? this.Width - indicatorWidth : 0;

                            e.Graphics.FillRectangle(brush,
                                top,
                                y,
                                indicatorWidth,
                                height);
                        }
                    }

                    // Drawn after the current-item bar, so the darker hover bar covers it on the
                    // same message.
                    if (this.hotMessage == displayedMessage)
                    {
                        // Draw hover indicator.
                        using (SolidBrush brush = new SolidBrush(Color.Gray))
                        {
                            int indicatorWidth = 3;
                            int top = this.calculator.RightToLeft == RightToLeft.Yes ? this.Width - indicatorWidth : 0;

                            e.Graphics.FillRectangle(brush,
                                top,
                                y,
                                indicatorWidth,
                                height);
                        }
                    }

                    // The selection fill spans the text column plus one pixel on each side. It is
                    // drawn before the message paints its text, so the text appears on top of the
                    // highlight.
                    if (selected)
                    {
                        // Draw selection indicator.
                        using (SolidBrush brush = new SolidBrush(SystemColors.Highlight))
                        {
                            e.Graphics.FillRectangle(brush,
                                messageRectangle.X - 1,
                                y,
                                messageRectangle.Width + 2,
                                height);
                        }
                    }

                    ((IMessageInternal)displayedMessage.Message).Paint(
                        e.Graphics,
                        this.calculator,
                        displayedMessage.Bounds.Y,
                        selected,
                        this.colors);
                }

                // Repaints the top and bottom padding strips with the window color, covering any
                // text that reached into them. With the declared padding of 0 at top and bottom,
                // neither branch runs.
                if (Message.Padding.Top > 0)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, 0, 0, this.Width, Message.Padding.Top);
                }

                if (Message.Padding.Bottom > 0)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, 0, this.Height - Message.Padding.Bottom, this.Width, Message.Padding.Bottom);
                }
            }
        }

        protected virtual void OnSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnContentChanged()
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clamps an index into the list. With 50 messages, -3 becomes 0 and 60 becomes 49. On an
        /// empty list it returns -1, so each caller checks Count first.
        /// </summary>
        private int MakeIndexValid(int index)
        {
            if (index < 0)
            {
                return 0;
            }
            else if (index >= this.messages.Count)
            {
                return this.messages.Count - 1;
            }
            else
            {
                return index;
            }
        }

        /// <summary>
        /// findFunction turns the tag into a predicate. The first matching message is selected on
        /// its own and scrolled to the bottom of the view. If nothing matches, nothing changes.
        /// </summary>
        public void SelectByTag(string tag, Func<string, Predicate<Message>> findFunction)
        {
            int i = this.messages.FindIndex(findFunction.Invoke(tag));

            if (i != -1)
            {
                this.Select(i, true);
                this.uxScrollbar.ScrollTo(i);
            }
        }

        private void Select(int index, bool exclusive)
        {
            if (this.messages.Count == 0)
            {
                return;
            }

            // Keyboard handlers pass indices such as -1 or Count, and this call brings them into
            // range.
            index = this.MakeIndexValid(index);

            Message message = this.messages[index];

            // Exclusive selection first clears the flags and list, so only the target can end up
            // selected.
            if (exclusive)
            {
                foreach (Message m in this.selectedMessages)
                {
                    m.Selected = false;
                }

                this.selectedMessages.Clear();
            }

            // An already selected message stays selected under exclusive selection but is toggled
            // off otherwise. For example, Ctrl-clicking selected message 7 deselects it, yet 7
            // still becomes the anchor.
            if (message.Selected)
            {
                if (!exclusive)
                {
                    this.selectedMessages.Remove(message);
                    message.Selected = false;
                }
            }
            else
            {
                this.selectedMessages.Add(message);
                message.Selected = true;
            }

            // Both indices move to the target even when it was toggled off, so the next Shift
            // range starts here.
            this.selectionAnchorIndex = index;
            this.mostRecentlySelectedIndex = this.selectionAnchorIndex;

            this.OnSelectionChanged();
            this.Invalidate();
        }

        private void SelectRange(int index)
        {
            // Uses the stored anchor as the other end. An anchor of -1 is clamped to 0.
            this.SelectRange(this.selectionAnchorIndex, index);
        }

        private void SelectRange(int startIndex, int endIndex)
        {
            if (this.messages.Count == 0)
            {
                return;
            }

            startIndex = this.MakeIndexValid(startIndex);
            endIndex = this.MakeIndexValid(endIndex);

            foreach (Message m in this.selectedMessages)
            {
                m.Selected = false;
            }

            this.selectedMessages.Clear();
            // Stores the moving end before any swap, so the next Shift+arrow continues from the
            // end the user moved.
            this.mostRecentlySelectedIndex = endIndex;

            if (startIndex == endIndex)
            {
                this.selectedMessages.Add(this.messages[startIndex]);
                this.messages[startIndex].Selected = true;
            }
            else
            {
                // The ends are swapped so the loop runs upward. With anchor 8 and end 5, messages
                // 5 through 8 are selected and the most recent index is 5.
                if (startIndex > endIndex)
                {
                    int swapMe = endIndex;
                    endIndex = startIndex;
                    startIndex = swapMe;
                }

                for (int i = startIndex; i <= endIndex; ++i)
                {
                    this.selectedMessages.Add(this.messages[i]);
                    this.messages[i].Selected = true;
                }
            }

            this.OnSelectionChanged();
            this.Invalidate();
        }

        private DisplayedMessage GetDisplayedMessageAtPoint(Point p)
        {
            foreach (DisplayedMessage message in this.GetDisplayedMessages())
            {
                // Each hit box is extended into the gaps: half the spacing above (rounded down)
                // and the rest below. With spacing 5 that is 2 pixels above and 3 below, so a
                // click in a gap still finds a message.
                if (new Rectangle(message.Bounds.X, message.Bounds.Y - this.WhitespaceBetweenMessages / 2, message.Bounds.Width, message.Bounds.Height + this.WhitespaceBetweenMessages).Contains(p))
                {
                    return message;
                }
            }

            return null;
        }

        /// <summary>
        /// For callers that do not need the layout direction.
        /// </summary>
        private IList<DisplayedMessage> GetDisplayedMessages()
        {
            bool layoutIsTopDown;
            return this.GetDisplayedMessages(out layoutIsTopDown);
        }

        private IList<DisplayedMessage> GetDisplayedMessages(out bool layoutIsTopDown)
        {
            List<DisplayedMessage> displayedMessages = new List<DisplayedMessage>();

            // A new layout is built after a scroll or a cache reset; otherwise the cached objects
            // are returned unchanged.
            if (this.hasScrolledSinceCaching || this.displayedMessagesCache.Count == 0)
            {
                layoutIsTopDown = false;

                // In right-to-left layout the scrollbar is on the left, so the column starts after
                // it plus the right padding.
                int x = (this.RightToLeft == RightToLeft.Yes ? Message.Padding.Right + this.uxScrollbar.Width : Message.Padding.Left);
                int width = this.calculator.Width;
                int remainingHeight = this.calculator.Height;
                int i;

                // Walks upward from the bottom message, stopping once the height is used up or the
                // first message has been placed.
                for (i = this.uxScrollbar.Value; remainingHeight > 0 && i >= 0 && this.messages.Count > 0; --i)
                {
                    Message message = this.messages[i];
                    int messageHeight = this.GetDisplayedMessageHeight(i);
                    // True when this message reaches or passes the top edge, meaning part of it
                    // may be cut off.
                    bool messageIsPartiallyVisible = (remainingHeight > 0) && (remainingHeight - messageHeight <= 0);

                    remainingHeight = remainingHeight - messageHeight;

                    // Only the bottom message (the first one placed) can trigger this case. If it
                    // alone is taller than the view, it is pinned to the top with remainingHeight
                    // 0 and gets a tooltip for its full text.
                    bool toolTipsEnabledForMessage = remainingHeight <= 0 && displayedMessages.Count == 0;

                    if (toolTipsEnabledForMessage)
                    {
                        toolTipsEnabledForMessage = true;
                        remainingHeight = 0;
                    }

                    // The newest message is raised by half a font height plus twice the gap. With
                    // height 200, font 16 and gap 4, extraSpace is 16: a 32-pixel message ends at
                    // 168, then moves up to Y 152, leaving 16 pixels free below it.
                    if (!toolTipsEnabledForMessage && i == this.messages.Count - 1)
                    {
                        int extraSpace = (this.Font.Height / 2) + (this.spaceBetweenMessages * 2);

                        if (remainingHeight > extraSpace)
                        {
                            remainingHeight -= extraSpace;
                        }
                        else if (remainingHeight > 0)
                        {
                            remainingHeight = 0;
                        }
                    }
                    else if (!toolTipsEnabledForMessage)
                    {
                        // The gap is subtracted when it fits or when messages have already been
                        // placed. Otherwise the remaining space is set to 0 so the loop ends with
                        // this message at the top.
                        if (remainingHeight - this.spaceBetweenMessages >= 0 || displayedMessages.Count > 0)
                        {
                            remainingHeight -= this.spaceBetweenMessages;
                        }
                        else if (remainingHeight > 0)
                        {
                            remainingHeight = 0;
                        }
                    }

                    // Partly visible messages also get tooltips, since their text may be cut off.
                    toolTipsEnabledForMessage |= messageIsPartiallyVisible;

                    if (toolTipsEnabledForMessage)
                    {
                        // The tooltip object is only created once some message actually needs it.
                        this.EnsureToolTipIsCreated();
                    }

                    // A reused object keeps its X, width and height from when it was cached; only
                    // its Y and tooltip flag are updated.
                    if (this.displayedMessagesCache.ContainsKey(i))
                    {
                        DisplayedMessage displayedMessage = this.displayedMessagesCache[i];
                        displayedMessage.Y = remainingHeight + Message.Padding.Top;
                        displayedMessage.ShowToolTip = toolTipsEnabledForMessage;

                        displayedMessages.Add(displayedMessage);
                    }
                    else
                    {
                        DisplayedMessage displayedMessage = new DisplayedMessage(i, message, new Rectangle(x, remainingHeight + Message.Padding.Top, width, messageHeight), toolTipsEnabledForMessage);
                        displayedMessages.Add(displayedMessage);
                    }
                }

                // Not all of the screen is filled. Draw top-down.
                if (remainingHeight > 0)
                {
                    // Top-down mode is entered when the walk ran out of messages with space left
                    // over. The bottom-up placement is discarded and the layout restarts from
                    // index 0, half a gap from the top.
                    layoutIsTopDown = true;
                    displayedMessages.Clear();
                    remainingHeight = this.WhitespaceBetweenMessages / 2;
                    i = 0;

                    while (remainingHeight < this.calculator.Height && i < this.messages.Count)
                    {
                        Message message = this.messages[i];
                        int messageHeight = this.GetDisplayedMessageHeight(i);
                        // A message whose bottom reaches the view's bottom edge may be cut off, so
                        // it gets a tooltip.
                        bool showToolTips = remainingHeight + messageHeight >= this.calculator.Height;

                        if (this.displayedMessagesCache.ContainsKey(i))
                        {
                            DisplayedMessage displayedMessage = this.displayedMessagesCache[i];
                            displayedMessage.Y = remainingHeight + Message.Padding.Top;
                            displayedMessage.ShowToolTip = showToolTips;

                            displayedMessages.Add(displayedMessage);
                        }
                        else
                        {
                            DisplayedMessage displayedMessage = new DisplayedMessage(i, message, new Rectangle(x, remainingHeight + Message.Padding.Top, width, messageHeight), showToolTips);
                            displayedMessages.Add(displayedMessage);
                        }

                        // Advances by the message height plus one gap. The loop stops once the
                        // next message would start below the view.
                        remainingHeight += messageHeight;
                        remainingHeight += this.spaceBetweenMessages;
                        i += 1;
                    }
                }

                // The cache is replaced with exactly this pass, so messages that scrolled out of
                // view are dropped.
                this.displayedMessagesCache.Clear();

                foreach (DisplayedMessage displayedMessage in displayedMessages)
                {
                    this.displayedMessagesCache.Add(displayedMessage.Index, displayedMessage);
                }

                this.layoutWasTopDownWhenCached = layoutIsTopDown;
                this.hasScrolledSinceCaching = false;
            }
            else
            {
                // On a cache hit the stored objects are returned as they are, in the dictionary's
                // enumeration order, with the Y values from the last rebuild.
                displayedMessages.AddRange(this.displayedMessagesCache.Values);
                layoutIsTopDown = this.layoutWasTopDownWhenCached;
            }

            return displayedMessages;
        }

        private int GetDisplayedMessageHeight(int index)
        {
            int height = 0;

            // A cached height avoids loading the text into the calculator again.
            if (this.displayedMessagesCache.ContainsKey(index))
            {
                height = this.displayedMessagesCache[index].Bounds.Height;
            }
            else
            {
                Message message = this.messages[index];
                // Measuring overwrites the calculator's Text. OnPaint reloads it before each
                // message paints.
                this.calculator.Text = message.Text;
                height = ((IMessageInternal)message).GetHeight(this.calculator);
            }

            return height;
        }

        private void Scrollbar_Scrolled(object sender, ScrollEventArgs e)
        {
            // Marks the layout stale so the next paint or hit-test rebuilds it for the new
            // position.
            this.hasScrolledSinceCaching = true;

            if (this.toolTip != null && this.toolTip.IsShowing)
            {
                this.toolTip.HideToolTip();
            }

            if (this.messages.Count > 0)
            {
                // The message under the cursor changes when the content moves, so the hover target
                // is found again. This rebuilds the layout immediately.
                this.hotMessage = this.GetDisplayedMessageAtPoint(this.PointToClient(Control.MousePosition));
            }
            else
            {
                this.hotMessage = null;
            }

            this.Invalidate();
        }

        private void Colors_ColorChanged(object sender, EventArgs<int> e)
        {
            this.Invalidate();
        }

        private void ProcessingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a pool thread. Count is read without the lock only as a quick check;
            // ProcessQueue takes the lock before reading the contents.
            if (this.messagesToProcess.Count > 0 && this.processingQueue == false)
            {
                this.ProcessQueue();
            }
        }

        private void ProcessQueue()
        {
            // CompareExchange sets the gate from 0 to 1 only when it is idle. A tick that arrives
            // during a drain sees 1 and does nothing.
            if (Interlocked.CompareExchange(ref this.processingQueueLock, 1, 0) == 0)
            {
                try
                {
                    this.processingQueue = true;

                    Message[] queuedMessages;
                    // The queue is copied and emptied under its lock, so producers calling
                    // AddMessage wait only for the copy.
                    lock (this.messagesToProcess)
                    {
                        queuedMessages = new Message[this.messagesToProcess.Count];
                        this.messagesToProcess.CopyTo(queuedMessages, 0);
                        this.messagesToProcess.Clear();
                    }

                    foreach (Message message in queuedMessages)
                    {
                        // The direction check runs here on the pool thread, before the messages
                        // reach the list.
                        if (message.HasBeenCheckedForBackwardsCharacters == false)
                        {
                            message.HasBackwardsCharacters = Message.DoesTextHaveBackwardsCharacters(message.Text, this.RightToLeft == RightToLeft.Yes);
                        }
                    }

                    if (this.IsHandleCreated)
                    {
                        // Invoke blocks until the UI thread has added the batch under the list
                        // lock, so the UpdateUI call below sees the new count.
                        this.Invoke((MethodInvoker)delegate
                        {
                            lock (((ICollection)this.messages).SyncRoot)
                            {
                                this.messages.AddRange(queuedMessages);
                            }
                        });
                    }
                    else
                    {
                        // Without a window handle there is no UI thread to send work to, so the
                        // batch is added here directly.
                        lock (((ICollection)this.messages).SyncRoot)
                        {
                            this.messages.AddRange(queuedMessages);
                        }
                    }

                    if (this.IsHandleCreated)
                    {
                        // Scrolls to the newest message after every batch. Without a handle this
                        // is skipped, and the scrollbar catches up on a later UpdateUI.
                        this.Invoke(this.updateUIHandler, true);
                    }
                }
                finally
                {
                    // Runs even when Invoke throws, so the gate always returns from 1 to 0 and
                    // later ticks can drain again.
                    this.processingQueue = false;
                    Interlocked.Decrement(ref this.processingQueueLock);
                }
            }
        }

        /// <summary>
        /// Also makes GetDisplayedMessages rebuild, because the rebuild condition checks for an
        /// empty cache.
        /// </summary>
        private void ResetDisplayedMessagesCache()
        {
            this.displayedMessagesCache.Clear();
        }

        private void ToolTip_ShowingToolTip(object sender, ToolTipEx.ShowingToolTipEventArgs e)
        {
            // Cancelled by default. The tooltip shows only when the pointer is over a message that
            // layout marked as clipped, and then it shows that message's full text.
            e.Cancel = true;

            if (this.messages.Count > 0)
            {
                foreach (DisplayedMessage message in this.GetDisplayedMessages())
                {
                    if (message.ShowToolTip)
                    {
                        if (message.Bounds.Contains(e.Position))
                        {
                            e.ToolTipText = message.Message.Text;
                            e.MouseMoveBounds = message.Bounds;
                            e.Cancel = false;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Created once and reused. Its width follows the control from then on through OnResize.
        /// </summary>
        private void EnsureToolTipIsCreated()
        {
            if (this.toolTip == null)
            {
                this.toolTip = new ToolTipEx(this);
                this.toolTip.InitialDelay = 600;
                this.toolTip.ToolTipMaxWidth = this.Width;
                this.toolTip.ShowDurationMultiplier = 80;
                this.toolTip.ShowingToolTip += new EventHandler<ToolTipEx.ShowingToolTipEventArgs>(ToolTip_ShowingToolTip);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is stopped before it is released, so no further ticks start a drain on a
            // disposed control.
            if (disposing && this.processingTimer != null)
            {
                this.processingTimer.Stop();
                this.processingTimer.Dispose();
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        /// <summary>
        /// A colored span of a message's text: characters from Start up to but not including End.
        /// </summary>
        public class Phrase
        {
            private int start;
            private int length;
            private int colorIndex;

            public Phrase(int start, int length, int colorIndex)
            {
                this.start = start;
                this.length = length;
                this.colorIndex = colorIndex;
            }

            public int Start
            {
                get
                {
                    return this.start;
                }

                set
                {
                    this.start = value;
                }
            }

            public int Length
            {
                get
                {
                    return this.length;
                }

                set
                {
                    this.length = value;
                }
            }

            /// <summary>
            /// End is exclusive. Start 4 with Length 3 gives End 7, covering characters 4, 5 and 6.
            /// </summary>
            public int End
            {
                get
                {
                    return this.start + this.length;
                }
            }

            /// <summary>
            /// Fixed at construction, while Start and Length can still be set. Setting them after
            /// the phrase is added does not re-sort or re-check it.
            /// </summary>
            public int ColorIndex
            {
                get
                {
                    return this.colorIndex;
                }
            }

            public override string ToString()
            {
                return string.Format("Phrase: {0} to {1}, {2}", this.Start, this.End, this.ColorIndex);
            }
        }

        /// <summary>
        /// A message whose text can carry non-overlapping colored phrases, kept sorted by start.
        /// </summary>
        public class PhrasedMessage : Message
        {
            private List<Phrase> phrases;

            public PhrasedMessage(string text) : base(text)
            {
            }

            public PhrasedMessage(string text, byte textColorIndex) : base(text, textColorIndex)
            {
            }

            public PhrasedMessage(string text, byte textColorIndex, MessageState state) : base(text, textColorIndex, state)
            {
            }

            public PhrasedMessage(string text, byte textColorIndex, MessageState state, object tag) : base(text, textColorIndex, state, tag)
            {
            }

            /// <summary>
            /// The list is created on first access. The base class instead returns a shared empty
            /// list.
            /// </summary>
            protected override IList<Phrase> Phrases
            {
                get
                {
                    if (this.phrases == null)
                    {
                        this.phrases = new List<Phrase>();
                    }

                    return phrases;
                }
            }

            public void AddPhrase(int startIndex, int length, int colorIndex)
            {
                this.AddPhrase(new Phrase(startIndex, length, colorIndex));
            }

            /// <summary>
            /// Invalid phrases are dropped without notice and the reason is discarded.
            /// IsPhraseValid reads Phrases, which creates the list before Add uses the field.
            /// </summary>
            public void AddPhrase(Phrase phrase)
            {
                string reason;

                if (this.IsPhraseValid(phrase, out reason))
                {
                    this.phrases.Add(phrase);
                    // GetLineSegments trims the previous segment on a line when it meets the next
                    // phrase, which relies on phrases being ordered by Start.
                    this.phrases.Sort(this);
                }
            }

            /// <summary>
            /// Each phrase is checked against the phrases accepted so far, including earlier ones
            /// from this call. Sorting happens once at the end.
            /// </summary>
            public void AddPhrases(IEnumerable<Phrase> phrases)
            {
                foreach (Phrase phrase in phrases)
                {
                    string reason;

                    if (this.IsPhraseValid(phrase, out reason))
                    {
                        this.phrases.Add(phrase);
                    }
                }

                // With an empty input the list may never have been created, so this check avoids
                // sorting a null list.
                if (this.phrases != null)
                {
                    this.phrases.Sort(this);
                }
            }
        }

        /// <summary>
        /// A message knows how to measure and paint itself, given a calculator that already holds
        /// its text. It also orders phrases by their start, for Sort.
        /// </summary>
        public class Message : IComparer<Phrase>, IMessageInternal
        {
            /// <summary>
            /// Left 4, right 2, top and bottom 0. The control uses these values for the text
            /// column, calculator size and padding strips.
            /// </summary>
            private static readonly Padding padding = new Padding(4, 0, 2, 0);

            private byte textColorIndex;
            private MessageState state;
            private string text = string.Empty;
            private object tag;

            /// <summary>
            /// Shared by every message that has no phrases of its own, so nothing may add to it.
            /// </summary>
            private static List<Phrase> emptyPhraseList = new List<Phrase>();

            public Message(string text)
            {
                this.text = text;
            }

            public Message(string text, byte textColorIndex) : this(text)
            {
                this.textColorIndex = textColorIndex;
            }

            public Message(string text, byte textColorIndex, MessageState state) : this(text, textColorIndex)
            {
                this.state = state;
            }

            public Message(string text, byte textColorIndex, MessageState state, object tag) : this(text, textColorIndex, state)
            {
                this.tag = tag;
            }

            public static Padding Padding
            {
                get
                {
                    return Message.padding;
                }
            }

            public string Text
            {
                get
                {
                    return this.text;
                }
            }

            public byte TextColorIndex
            {
                get
                {
                    return this.textColorIndex;
                }

                set
                {
                    this.textColorIndex = value;
                }
            }

            public object Tag
            {
                get
                {
                    return this.tag;
                }
            }

            /// <summary>
            /// Stored as one bit in the state byte, next to the direction flags.
            /// </summary>
            public bool Selected
            {
                get
                {
                    return (this.state & MessageState.Selected) == MessageState.Selected;
                }

                set
                {
                    if (value == true)
                    {
                        this.state |= MessageState.Selected;
                    }
                    else
                    {
                        this.state &= ~MessageState.Selected;
                    }
                }
            }

            public bool HasBackwardsCharacters
            {
                get
                {
                    return (this.state & MessageState.HasBackwardsCharacters) == MessageState.HasBackwardsCharacters;
                }

                set
                {
                    if (value == true)
                    {
                        this.state |= MessageState.HasBackwardsCharacters;
                    }
                    else
                    {
                        this.state &= ~MessageState.HasBackwardsCharacters;
                    }
                }
            }

            public bool HasBeenCheckedForBackwardsCharacters
            {
                get
                {
                    return (this.state & MessageState.HasBeenCheckedForBackwardsCharacters) == MessageState.HasBeenCheckedForBackwardsCharacters;
                }

                set
                {
                    if (value == true)
                    {
                        this.state |= MessageState.HasBeenCheckedForBackwardsCharacters;
                    }
                    else
                    {
                        this.state &= ~MessageState.HasBeenCheckedForBackwardsCharacters;
                    }
                }
            }

            protected virtual IList<Phrase> Phrases
            {
                get
                {
                    return emptyPhraseList;
                }
            }

            /// <summary>
            /// True means the text's direction does not match the requested one. Such messages
            /// ignore their phrases and are drawn as one plain segment per line.
            /// </summary>
            public static bool DoesTextHaveBackwardsCharacters(string text, bool rtl)
            {
                return !StringExtensions.HasCorrectRightToLeftness(text, rtl);
            }

            /// <summary>
            /// The height is the line count times the font height. Three wrapped lines in a
            /// 15-pixel font give 45.
            /// </summary>
            int IMessageInternal.GetHeight(IVirtualTextboxLayoutCalculator calculator)
            {
                int lines = 0;
                List<LineSegment>[] lineSegments = this.GetLineSegments(calculator);

                foreach (List<LineSegment> lineSegmentList in lineSegments)
                {
                    lines += 1;
                }

                return lines * calculator.Font.Height;
            }

            /// <summary>
            /// Draws line by line from initialY and returns the y just below the last line. Each
            /// line's segments are drawn as single-line text at positions measured by the
            /// calculator.
            /// </summary>
            int IMessageInternal.Paint(Graphics g, IVirtualTextboxLayoutCalculator calculator, int initialY, bool selected, ColorCollection colors)
            {
                List<LineSegment>[] lineSegments = this.GetLineSegments(calculator);
                int y = initialY;

                for (int lineNumber = 0; lineNumber < lineSegments.Length; ++lineNumber)
                {
                    foreach (LineSegment lineSegment in lineSegments[lineNumber])
                    {
                        // A segment with no phrase is the whole line in the message's own color.
                        // Its phrase start is one past the line end, so the length below covers
                        // the full line.
                        if (lineSegment.LengthOfPhrase == 0)
                        {
                            // For a line covering characters 10 to 19, this gives 20 - 10 = 10
                            // characters.
                            int lengthOfSubstring = lineSegment.StartIndexOfPhrase - lineSegment.StartIndexOfSegment;
                            // A trailing CR LF pair is not drawn. If characters 18 and 19 are CR
                            // and LF, the length drops from 10 to 8.
                            lengthOfSubstring -= EndsWithNewLine(this.Text, lengthOfSubstring, lineSegment.StartIndexOfPhrase) ? 2 : 0;
                            string substring = this.Text.Substring(lineSegment.StartIndexOfSegment, lengthOfSubstring);
                            Rectangle rectangle;

                            if (calculator.RightToLeft == RightToLeft.No)
                            {
                                // Left-to-right text starts at the calculator's text origin and
                                // may run to its width.
                                rectangle = new Rectangle(calculator.TextX, y, calculator.Width - calculator.TextX, calculator.Font.Height);
                            }
                            else
                            {
                                // In right-to-left layout the text starts after the system
                                // scrollbar width plus the right padding, and TextX serves as the
                                // width.
                                int verticalScrollBarWidth = SystemInformation.VerticalScrollBarWidth + Padding.Right;
                                rectangle = new Rectangle(verticalScrollBarWidth, y, calculator.TextX, calculator.Font.Height);
                            }

                            // The selected variant of the color is used when the message is
                            // highlighted.
                            Color color = colors[this.TextColorIndex, selected];
                            TextRenderer.DrawText(g, substring, calculator.Font, rectangle, color, calculator.Flags);
                        }
                        else
                        {
                            // Positions come from the calculator holding this message's text. The
                            // end position is that of the first character after the phrase.
                            Point startIndexPointOfPhrase = calculator.GetPositionFromCharIndex(lineSegment.StartIndexOfPhrase);
                            Point endIndexPointOfPhrase = calculator.GetPositionFromCharIndex(lineSegment.EndIndexOfPhrase);

                            // The part of the line before the phrase, drawn in the message's own
                            // color and ending where the phrase starts.
                            if (lineSegment.DrawPrePhraseSegment)
                            {
                                int lengthOfSubstring = lineSegment.StartIndexOfPhrase - lineSegment.StartIndexOfSegment;
                                string substring = this.Text.Substring(lineSegment.StartIndexOfSegment, lengthOfSubstring);
                                Rectangle rectangle;

                                if (calculator.RightToLeft == RightToLeft.No)
                                {
                                    rectangle = new Rectangle(calculator.TextX, y, startIndexPointOfPhrase.X - calculator.TextX, calculator.Font.Height);
                                }
                                else
                                {
                                    int verticalScrollBarWidth = SystemInformation.VerticalScrollBarWidth + Padding.Right;
                                    rectangle = new Rectangle(verticalScrollBarWidth + startIndexPointOfPhrase.X, y, calculator.TextX - (startIndexPointOfPhrase.X - Padding.Left), calculator.Font.Height);
                                }

                                Color color = colors[this.TextColorIndex, selected];
                                TextRenderer.DrawText(g, substring, calculator.Font, rectangle, color, calculator.Flags);
                            }

                            if (lineSegment.LengthOfPhrase > 0)
                            {
                                int lengthOfSubstring = lineSegment.LengthOfPhrase;
                                // A phrase that runs to a CR LF line end has those two characters
                                // removed before drawing.
                                lengthOfSubstring -= EndsWithNewLine(this.Text, lengthOfSubstring, lineSegment.EndIndexOfPhrase) ? 2 : 0;
                                string substring = this.Text.Substring(lineSegment.StartIndexOfPhrase, lengthOfSubstring);
                                Rectangle rectangle;

                                if (calculator.RightToLeft == RightToLeft.No)
                                {
                                    // Each piece gets its own rectangle from the measured
                                    // positions, plus the left padding, so the colored text lines
                                    // up with the surrounding text.
                                    rectangle = new Rectangle(startIndexPointOfPhrase.X + Padding.Left, y, endIndexPointOfPhrase.X - startIndexPointOfPhrase.X, calculator.Font.Height);
                                }
                                else
                                {
                                    int verticalScrollBarWidth = SystemInformation.VerticalScrollBarWidth + Padding.Right;
                                    // In right-to-left text the phrase's end lies to the left of
                                    // its start, so the rectangle runs from the end position to
                                    // the start position.
                                    rectangle = new Rectangle(verticalScrollBarWidth + endIndexPointOfPhrase.X, y, startIndexPointOfPhrase.X - endIndexPointOfPhrase.X, calculator.Font.Height);
                                }

                                // Only the phrase itself uses the phrase's color index.
                                Color color = colors[lineSegment.ColorIndex, selected];
                                TextRenderer.DrawText(g, substring, calculator.Font, rectangle, color, calculator.Flags);
                            }

                            if (lineSegment.DrawPostPhraseSegment)
                            {
                                // The segment end is inclusive and the phrase end exclusive. A
                                // segment ending at 9 after a phrase ending at 8 gives 9 - 8 + 1 =
                                // 2 characters.
                                int lengthOfSubstring = lineSegment.EndIndexOfSegment - lineSegment.EndIndexOfPhrase + 1;
                                lengthOfSubstring -= EndsWithNewLine(this.Text, lengthOfSubstring, lineSegment.EndIndexOfSegment + 1) ? 2 : 0;
                                string substring = this.Text.Substring(lineSegment.EndIndexOfPhrase, lengthOfSubstring);
                                Rectangle rectangle;

                                if (calculator.RightToLeft == RightToLeft.No)
                                {
                                    rectangle = new Rectangle(endIndexPointOfPhrase.X + Padding.Left, y, calculator.Width - endIndexPointOfPhrase.X, calculator.Font.Height);
                                }
                                else
                                {
                                    int verticalScrollBarWidth = SystemInformation.VerticalScrollBarWidth + Padding.Right;
                                    rectangle = new Rectangle(verticalScrollBarWidth, y, endIndexPointOfPhrase.X, calculator.Font.Height);
                                }

                                Color color = colors[this.TextColorIndex, selected];
                                TextRenderer.DrawText(g, substring, calculator.Font, rectangle, color, calculator.Flags);
                            }
                        }
                    }

                    // Every line advances y by one font height, matching what GetHeight counted.
                    y += calculator.Font.Height;
                }

                return y;
            }

            /// <summary>
            /// endIndexOfSubstring is exclusive, so the two characters just before it are checked
            /// for CR then LF. Substrings shorter than 2 never match.
            /// </summary>
            private static bool EndsWithNewLine(string text, int substringLength, int endIndexOfSubstring)
            {
                return text.Length >= 2 && substringLength >= 2 && text[endIndexOfSubstring - 2] == '\r' && text[endIndexOfSubstring - 1] == '\n';
            }

            /// <summary>
            /// Orders phrases by their start position only. Sorting with this comparer keeps
            /// phrases in the order line segmentation expects.
            /// </summary>
            int IComparer<Phrase>.Compare(Phrase x, Phrase y)
            {
                return x.Start.CompareTo(y.Start);
            }

            public override string ToString()
            {
                return string.Format("{0} ({1} phrases)", this.Text, this.Phrases.Count);
            }

            /// <summary>
            /// A phrase is rejected if it reaches outside the text, is empty, or shares any
            /// character with an existing phrase. Against an existing 4 to 8: 6 to 10 fails at its
            /// start, 2 to 5 at its end, 2 to 10 by enclosing it, while 8 to 12 passes because End
            /// is exclusive.
            /// </summary>
            protected bool IsPhraseValid(Phrase phrase, out string reason)
            {
                if (phrase.Start < 0 || phrase.End > this.Text.Length)
                {
                    reason = "Phrase extends beyond the bounds of the text.";

                    return false;
                }

                if (phrase.Length == 0)
                {
                    reason = "Phrase is empty.";

                    return false;
                }

                foreach (Phrase otherPhrase in this.Phrases)
                {
                    if (phrase.Start >= otherPhrase.Start && phrase.Start < otherPhrase.End)
                    {
                        reason = "Beginning of phrase intersects with an existing phrase.";

                        return false;
                    }
                    else if (phrase.End > otherPhrase.Start && phrase.End <= otherPhrase.End)
                    {
                        reason = "End of phrase intersects with an existing phrase.";

                        return false;
                    }
                    else if (phrase.Start <= otherPhrase.Start && phrase.End >= otherPhrase.End)
                    {
                        reason = "Phrase starts before, and ends after, an existing phrase.";

                        return false;
                    }
                }

                reason = string.Empty;

                return true;
            }

            /// <summary>
            /// Returns the index of the last character on a line. For the final line, or any line
            /// after it, that is the last character of the text; otherwise it is one before the
            /// first character of the next line.
            /// </summary>
            private int GetLastCharIndexOfLine(IVirtualTextboxLayoutCalculator calculator, int line)
            {
                int lastLine = calculator.GetLineFromCharIndex(this.Text.Length - 1);

                if (line >= lastLine)
                {
                    return this.Text.Length - 1;
                }

                return calculator.GetFirstCharIndexFromLine(line + 1) - 1;
            }

            /// <summary>
            /// Splits each wrapped line into segments, each holding optional plain text, then a
            /// phrase, then plain text after it. The result has exactly one entry per line, and
            /// each entry holds at least one segment.
            /// </summary>
            private List<LineSegment>[] GetLineSegments(IVirtualTextboxLayoutCalculator calculator)
            {
                int lines = calculator.GetLineFromCharIndex(this.Text.Length) + 1;
                List<LineSegment>[] lineSegments = new List<LineSegment>[lines];

                for (int lineNumber = 0; lineNumber < lines; ++lineNumber)
                {
                    int firstCharIndex = calculator.GetFirstCharIndexFromLine(lineNumber);
                    // The last character of each line is one before the next line's start; for the
                    // final line it is the last character of the text. In that example the values
                    // are 9, 19 and 24.
                    int lastCharIndex = lineNumber < lines - 1 ? calculator.GetFirstCharIndexFromLine(lineNumber + 1) - 1 : this.Text.Length - 1;
                    lineSegments[lineNumber] = new List<LineSegment>();

                    // Text whose direction does not match skips phrase handling and gets a single
                    // plain segment per line.
                    if (!this.HasBackwardsCharacters)
                    {
                        foreach (Phrase phrase in this.Phrases)
                        {
                            int phraseStartLine = calculator.GetLineFromCharIndex(phrase.Start);
                            int phraseEndLine = calculator.GetLineFromCharIndex(phrase.End);

                            // The phrase starts and ends on this line.
                            if (phraseStartLine == lineNumber && phraseEndLine == lineNumber)
                            {
                                if (lineSegments[lineNumber].Count > 0)
                                {
                                    lineSegments[lineNumber][lineSegments[lineNumber].Count - 1].EndIndexOfSegment = phrase.Start - 1;
                                    lineSegments[lineNumber].Add(new LineSegment(lineNumber, phrase.Start, phrase.Start, phrase.Length, phrase.ColorIndex, lastCharIndex));
                                }
                                else
                                {
                                    lineSegments[lineNumber].Add(new LineSegment(lineNumber, firstCharIndex, phrase.Start, phrase.Length, phrase.ColorIndex, lastCharIndex));
                                }
                            }

                            // The phrase starts on this line, but passes to another line.
                            else if (phraseStartLine == lineNumber)
                            {
                                // A phrase that wraps colors everything from its start to the end
                                // of this line.
                                if (lineSegments[lineNumber].Count > 0)
                                {
                                    lineSegments[lineNumber][lineSegments[lineNumber].Count - 1].EndIndexOfSegment = phrase.Start - 1;
                                    lineSegments[lineNumber].Add(new LineSegment(lineNumber, phrase.Start, phrase.Start, lastCharIndex - phrase.Start + 1, phrase.ColorIndex, lastCharIndex));
                                }
                                else
                                {
                                    lineSegments[lineNumber].Add(new LineSegment(lineNumber, firstCharIndex, phrase.Start, lastCharIndex - phrase.Start + 1, phrase.ColorIndex, lastCharIndex));
                                }
                            }

                            // Phrase starts sometime before this line.
                            else if (phraseEndLine == lineNumber)
                            {
                                // Continuing phrases are added only to a line that has no segment
                                // yet, so a phrase that both ends and starts on one line does not
                                // add two segments starting at the line's first character.
                                if (!(lineSegments[lineNumber].Count > 0))
                                {
                                    lineSegments[lineNumber].Add(new LineSegment(lineNumber, firstCharIndex, firstCharIndex, phrase.End - firstCharIndex, phrase.ColorIndex, lastCharIndex));
                                }
                            }

                            // This phrase continues down onto this line.
                            else if (phraseStartLine < lineNumber && phraseEndLine > lineNumber)
                            {
                                // A line fully inside a wrapped phrase is colored from its first
                                // to its last character.
                                if (!(lineSegments[lineNumber].Count > 0))
                                {
                                    lineSegments[lineNumber].Add(new LineSegment(lineNumber, firstCharIndex, firstCharIndex, lastCharIndex - firstCharIndex + 1, phrase.ColorIndex, lastCharIndex));
                                }
                            }
                        }
                    }

                    // A line with no phrase gets one plain segment whose phrase start is one past
                    // the line end.
                    if (lineSegments[lineNumber].Count == 0)
                    {
                        lineSegments[lineNumber].Add(new LineSegment(lineNumber, firstCharIndex, lastCharIndex + 1, 0, this.TextColorIndex, lastCharIndex));
                    }
                }

                return lineSegments;
            }
        }

        /// <summary>
        /// Index 0 is always present, holding the default text color. Out-of-range lookups fall
        /// back to it, and ColorChanged reports the index of each changed entry.
        /// </summary>
        public class ColorCollection
        {
            public const byte DefaultTextColorIndex = 0;

            private List<Color> colors = new List<Color>();

            public ColorCollection()
            {
                this.colors.Add(SystemColors.WindowText);
            }

            public ColorCollection(Color defaultText)
            {
                this.colors.Add(defaultText);
            }

            public event EventHandler<EventArgs<int>> ColorChanged;

            public Color DefaultTextColor
            {
                get
                {
                    return this[0];
                }

                set
                {
                    this[0] = value;
                }
            }

            /// <summary>
            /// The setter raises ColorChanged only when the value actually changes. An index
            /// outside the list throws, as the List indexer does.
            /// </summary>
            public Color this[int index]
            {
                get
                {
                    return this[index, false];
                }

                set
                {
                    if (this.colors[index] != value)
                    {
                        this.colors[index] = value;
                        this.OnColorChanged(index);
                    }
                }
            }

            /// <summary>
            /// An invalid index falls back to index 0. The selected form converts the color so it
            /// stays readable on the highlight color.
            /// </summary>
            public Color this[int index, bool selected]
            {
                get
                {
                    if (index < 0 || index >= this.colors.Count)
                    {
                        index = 0;
                    }

                    if (selected)
                    {
                        return this.ConvertColorForSelection(this.colors[index]);
                    }

                    return this.colors[index];
                }
            }

            public int IndexOf(Color color)
            {
                return this.colors.IndexOf(color);
            }

            /// <summary>
            /// A color already in the list is not added again, unless it sits at index 0 or 1, in
            /// which case another copy is appended. The return value is IndexOf, which finds the
            /// first match.
            /// </summary>
            public int Add(Color color)
            {
                if (!this.colors.Contains(color) || this.colors.IndexOf(color) < 2)
                {
                    this.colors.Add(color);
                }

                return this.colors.IndexOf(color);
            }

            protected virtual void OnColorChanged(int index)
            {
                if (this.ColorChanged != null)
                {
                    this.ColorChanged(this, new EventArgs<int>(index));
                }
            }

            /// <summary>
            /// The window text color becomes the highlight text color. Other colors are kept if
            /// DrawingUtil finds enough contrast against the highlight; otherwise their RGB is
            /// inverted, so (200, 50, 50) becomes (55, 205, 205) with full alpha.
            /// </summary>
            private Color ConvertColorForSelection(Color color)
            {
                if (color.R == SystemColors.WindowText.R && color.G == SystemColors.WindowText.G && color.B == SystemColors.WindowText.B)
                {
                    return SystemColors.HighlightText;
                }

                if (DrawingUtil.HasSufficientContrast(color, SystemColors.Highlight))
                {
                    return color;
                }

                return Color.FromArgb(255 - color.R, 255 - color.G, 255 - color.B);
            }
        }

        /// <summary>
        /// Bit flags packed into one byte. Each boolean property of Message sets or clears exactly
        /// one of these bits.
        /// </summary>
        [Flags]
        public enum MessageState : byte
        {
            Default = (byte)0,
            Selected = (byte)1,
            HasBackwardsCharacters = (byte)2,
            HasBeenCheckedForBackwardsCharacters = (byte)4,
            Copyable = (byte)8,
            WhitespaceAfter = (byte)16,
            /// <summary>The name the output views give HasBackwardsCharacters (right-to-left text).</summary>
            RightToLeft = HasBackwardsCharacters
        }


        /// <summary>
        /// A piece of one line: characters StartIndexOfSegment through EndIndexOfSegment,
        /// inclusive, containing a phrase that runs from StartIndexOfPhrase up to but not including
        /// EndIndexOfPhrase.
        /// </summary>
        protected class LineSegment
        {
            private int lineNumber;
            private int startIndexOfSegment;
            private int endIndexOfSegment;
            private int startIndexOfPhrase;
            private int lengthOfPhrase;
            private int colorIndexOfPhrase;

            public LineSegment(int lineNumber, int startIndexOfSegment, int startIndexOfPhrase, int lengthOfPhrase, int colorIndexOfPhrase, int endIndexOfSegment)
            {
                this.lineNumber = lineNumber;
                this.startIndexOfSegment = startIndexOfSegment;
                this.endIndexOfSegment = endIndexOfSegment;
                this.startIndexOfPhrase = startIndexOfPhrase;
                this.lengthOfPhrase = lengthOfPhrase;
                this.colorIndexOfPhrase = colorIndexOfPhrase;
            }

            public int LineNumber
            {
                get
                {
                    return this.lineNumber;
                }
            }

            public int StartIndexOfSegment
            {
                get
                {
                    return this.startIndexOfSegment;
                }

                set
                {
                    this.startIndexOfSegment = value;
                }
            }

            /// <summary>
            /// Settable because GetLineSegments shortens a segment when the next phrase on the same
            /// line starts.
            /// </summary>
            public int EndIndexOfSegment
            {
                get
                {
                    return this.endIndexOfSegment;
                }

                set
                {
                    this.endIndexOfSegment = value;
                }
            }

            public int StartIndexOfPhrase
            {
                get
                {
                    return this.startIndexOfPhrase;
                }
            }

            public int LengthOfPhrase
            {
                get
                {
                    return this.lengthOfPhrase;
                }
            }

            public int EndIndexOfPhrase
            {
                get
                {
                    return this.StartIndexOfPhrase + this.LengthOfPhrase;
                }
            }

            public int ColorIndex
            {
                get
                {
                    return this.colorIndexOfPhrase;
                }
            }

            /// <summary>
            /// True when plain text lies between the segment start and the phrase start.
            /// </summary>
            public bool DrawPrePhraseSegment
            {
                get
                {
                    return this.StartIndexOfPhrase - this.StartIndexOfSegment > 0;
                }
            }

            /// <summary>
            /// True when characters remain after the phrase. A segment ending at 9 with a phrase
            /// ending at 10 gives 9 - 10 + 1 = 0, so nothing is drawn after it.
            /// </summary>
            public bool DrawPostPhraseSegment
            {
                get
                {
                    return this.EndIndexOfSegment - this.EndIndexOfPhrase + 1 > 0;
                }
            }

            public override string ToString()
            {
                return string.Format("Line Segment on {0}, for phrase {1} to {2} ({3})", this.LineNumber, this.StartIndexOfPhrase, this.EndIndexOfPhrase, this.ColorIndex);
            }
        }

        /// <summary>
        /// Implemented explicitly by Message, so code has to cast to this interface to measure or
        /// paint a message, as the control does.
        /// </summary>
        protected interface IMessageInternal
        {
            int GetHeight(IVirtualTextboxLayoutCalculator calculator);
            int Paint(Graphics g, IVirtualTextboxLayoutCalculator calculator, int initialY, bool selected, ColorCollection colors);
        }

        /// <summary>
        /// Matches UpdateUI so it can be passed to Invoke with the scroll flag.
        /// </summary>
        private delegate void UpdateUIHandler(bool scrollToEnd);

        /// <summary>
        /// The layout facts Message needs to place text, so measuring and painting go through this
        /// interface rather than a concrete text box type.
        /// </summary>
        protected interface IVirtualTextboxLayoutCalculator
        {
            Font Font
            {
                get;
            }

            TextFormatFlags Flags
            {
                get;
            }

            RightToLeft RightToLeft
            {
                get;
            }

            int Width
            {
                get;
            }

            int TextX
            {
                get;
            }

            int GetLineFromCharIndex(int index);
            int GetFirstCharIndexFromLine(int line);
            Point GetPositionFromCharIndex(int index);
        }

        /// <summary>
        /// The control's hidden layout box. It adds the text origin and draw flags that Message
        /// uses to position text like the box's own rendering.
        /// </summary>
        protected class VirtualTextboxLayoutCalculator : SelneDorBox, IVirtualTextboxLayoutCalculator
        {
            // By default, the bounds of the rendered text are slightly different
            // than what you expect. TextX is the value we choose that makes the
            // rendered text bounds what we expect. It's specific to the RightToLeft
            // value.
            private int baseTextX;

            /// <summary>
            /// Each segment is drawn as one unclipped line without prefix handling or extra
            /// padding, since wrapping was already decided by the layout.
            /// </summary>
            private TextFormatFlags flags = TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;

            public VirtualTextboxLayoutCalculator()
            {
                this.UpdateTextX();
            }

            /// <summary>
            /// Right-to-left adds right alignment and right-to-left reading order to the shared
            /// flags.
            /// </summary>
            public TextFormatFlags Flags
            {
                get
                {
                    if (this.RightToLeft == RightToLeft.No)
                    {
                        return this.flags;
                    }
                    else
                    {
                        return this.flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                    }
                }
            }

            /// <summary>
            /// Shifts the measured origin by the left padding: outward for left-to-right, inward
            /// for right-to-left.
            /// </summary>
            public int TextX
            {
                get
                {
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        return this.baseTextX - VirtualTextDisplay.Message.Padding.Left;
                    }
                    else
                    {
                        return this.baseTextX + VirtualTextDisplay.Message.Padding.Left;
                    }
                }
            }

            protected override void OnRightToLeftChanged(EventArgs e)
            {
                base.OnRightToLeftChanged(e);
                this.UpdateTextX();
            }

            protected override void OnFontChanged(EventArgs e)
            {
                base.OnFontChanged(e);
                this.UpdateTextX();
            }

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);

                // In right-to-left layout the first character's position depends on the width, so
                // it is measured again after a resize.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    this.UpdateTextX();
                }
            }

            /// <summary>
            /// Measures where a single character is placed, using a right-to-left letter or a Latin
            /// letter to match the direction, then puts the caller's text back.
            /// </summary>
            private void UpdateTextX()
            {
                string text = this.Text;
                this.Text = (this.RightToLeft == RightToLeft.Yes) ? "ح" : "a";
                this.baseTextX = this.GetPositionFromCharIndex(0).X;
                this.Text = text;
            }

            /// <summary>
            /// The interface members are implemented explicitly and map onto the base class's
            /// members.
            /// </summary>
            int IVirtualTextboxLayoutCalculator.Width
            {
                get
                {
                    return base.Width;
                }
            }

            int IVirtualTextboxLayoutCalculator.GetFirstCharIndexFromLine(int line)
            {
                return base.GetFirstCharIndexFromLine(line);
            }
        }

        /// <summary>
        /// One message's place in the current layout: its list index, bounds in control
        /// coordinates, and whether it may show a tooltip.
        /// </summary>
        private class DisplayedMessage
        {
            private Message message;
            private bool showToolTip;
            /// <summary>
            /// -1 until the constructor sets the real list index.
            /// </summary>
            private int index = -1;
            private Rectangle bounds = Rectangle.Empty;

            public DisplayedMessage(int index, Message message, Rectangle bounds, bool showToolTip)
            {
                this.index = index;
                this.message = message;
                this.bounds = bounds;
                this.showToolTip = showToolTip;
            }

            public Message Message
            {
                get
                {
                    return this.message;
                }
            }

            public int Index
            {
                get
                {
                    return this.index;
                }
            }

            public Rectangle Bounds
            {
                get
                {
                    return this.bounds;
                }
            }

            /// <summary>
            /// Bounds is a struct field, so setting Y changes the stored rectangle. Reused cache
            /// entries only have their Y updated this way.
            /// </summary>
            public int Y
            {
                get
                {
                    return this.bounds.Y;
                }

                set
                {
                    this.bounds.Y = value;
                }
            }

            public bool ShowToolTip
            {
                get
                {
                    return this.showToolTip;
                }

                set
                {
                    this.showToolTip = value;
                }
            }

            public override string ToString()
            {
                return string.Format("{0}, {1}, y={2})", this.message.Text, this.Message.Selected, this.bounds.Y);
            }
        }
    }
}
