/*
 * Implements a text box whose selected text can be dragged out to other drop targets, and which
 * accepts dropped strings at a character position marked by a vertical line. Dragging out is a
 * chain of steps. WndProc sends left-button presses to MyMouseDown. When the press lands on the
 * selection, MyMouseDown keeps the selection and arms dragRect. OnMouseMove starts DoDragDrop once
 * the mouse leaves that rectangle, and afterwards removes the source text if the result was a
 * move. Dropping in runs through OnDragEnter, OnDragOver, OnDragLeave and OnDragDrop, which share
 * isDragging, dragIndex, textExtent and onlyAllowCopyDrag, and all of them reset that state when
 * the drag ends. A caption is painted centred over the box while its text is empty.
 */
namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Reflection;

    /// <summary>
    /// A TextBox component that allows you to drag from the textbox and drop into the textbox.
    /// </summary>
    [NotLocalizable]
    public class DragDropTextBox : SelneDorBox
    {
        /// <summary>
        /// Pending-drag rectangle around the button-down point. Rectangle.Empty means no drag is
        /// armed; MyMouseDown sets it, and OnMouseMove, OnMouseUp and OnDragDrop clear it.
        /// </summary>
        private Rectangle dragRect;
        /// <summary>
        /// True between an accepted OnDragEnter and the following OnDragLeave, OnDragDrop or
        /// OnMouseUp; OnDragOver does nothing while it is false.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Character index where dropped text will be inserted; a value equal to Text.Length means
        /// the text is appended at the end.
        /// </summary>
        private int dragIndex;
        private bool dragAtEnd;
        private bool drawDragMarker;
        private string captionText;
        private Color captionTextColor;
        /// <summary>
        /// Pixel width of each line of Text, rebuilt on every accepted OnDragEnter; OnDragOver
        /// reads the last entry to tell whether the mouse is past the end of the text.
        /// </summary>
        private List<int> textExtent = new List<int>();
        /// <summary>
        /// Set in OnDragEnter when the incoming data is detected as coming from an OLE converter;
        /// while true, OnDragOver will not switch the effect to Move.
        /// </summary>
        private bool onlyAllowCopyDrag;
        private bool copyDragFromOleObjects = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropTextBox" /> class.
        /// </summary>
        public DragDropTextBox()
        {
            // Without AllowDrop the drag-and-drop overrides below are never called.
            this.AllowDrop = true;
            this.dragRect = Rectangle.Empty;
            this.isDragging = false;
            this.drawDragMarker = true;
            this.captionTextColor = SystemColors.InactiveCaptionText;
            // Double buffering reduces flicker from the Invalidate calls made while the drop
            // marker moves.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Occurs when a mouse drag operation begins.
        /// </summary>
        public event DragDropTextBoxEventHandler DragBegin;

        /// <summary>
        /// Occurs after a drag is finalized.
        /// </summary>
        public event DragDropTextBoxEventHandler DragEnd;

        /// <summary>
        /// Gets or sets the caption text which is displayed before text is entered.
        /// </summary>
        /// <value>
        /// The caption text shown for blank.
        /// </value>
        [DefaultValue("")]
        [Category("DragDropTextBox")]
        public string CaptionText
        {
            get { return this.captionText; }
            // Refresh repaints at once, so a new caption shows immediately on an empty box.
            set { this.captionText = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [only copy drag drop from OLE].
        /// </summary>
        /// <value>
        /// <c>true</c> if [only copy drag drop from OLE]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        [Category("DragDropTextBox")]
        public bool OnlyCopyDragDropFromOle
        {
            get { return this.copyDragFromOleObjects; }
            set { this.copyDragFromOleObjects = value; }
        }

        /// <summary>
        /// Gets or sets the color of the <see cref="CaptionText"/>
        /// </summary>
        /// <value>
        /// The caption text color.
        /// </value>
        [DefaultValue(typeof(Color), "InactiveCaptionText")]
        [Category("DragDropTextBox")]
        public Color CaptionTextColor
        {
            get { return this.captionTextColor; }
            // No repaint is requested here, so a new colour appears at the next paint.
            set { this.captionTextColor = value; }
        }

        [Browsable(false)]
        public bool IsDragging
        {
            get { return this.isDragging; }
        }

        [Browsable(false)]
        public int DragIndex
        {
            get { return this.dragIndex; }
        }

        [Browsable(false)]
        public bool DragAtEnd
        {
            get { return this.dragAtEnd; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [draw drag mark].
        /// </summary>
        /// <value>
        /// <c>true</c> if [draw drag mark]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        [Category("DragDropTextBox")]
        public bool DrawDragMark
        {
            get { return this.drawDragMarker; }
            set { this.drawDragMarker = value; }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        protected override void WndProc(ref Message m)
        {
            // WM.SETCURSOR and WM.LBUTTONDOWN are handled here instead of by the base; MyMouseDown
            // still forwards the press to the base when it is not starting a drag.
            switch (m.Msg)
            {
                case WM.SETCURSOR:
                    this.MySetCursor();
                    break;

                case WM.LBUTTONDOWN:
                    this.MyMouseDown(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }

            // The caption is drawn after base handling of WM.PAINT, so it lies on top of the box's
            // own painting. It is drawn only while CaptionText is non-empty and IsTextBoxEmpty
            // returns true.
            if (m.Msg == WM.PAINT && !string.IsNullOrEmpty(this.captionText) && this.IsTextBoxEmpty() == true)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    this.OnDrawCaptionText(g);
                }
            }
        }

        /// <summary>
        /// Shows an arrow over the selected text to signal that it can be dragged, and the usual
        /// I-beam everywhere else.
        /// </summary>
        protected void MySetCursor()
        {
            if (this.IsMouseOverSelectedText())
                Cursor.Current = Cursors.Arrow;
            else
                Cursor.Current = Cursors.IBeam;
        }

        /// <summary>
        /// Arms a possible drag when the button goes down on the current selection; every other
        /// press goes straight to the base for normal caret handling.
        /// </summary>
        protected void MyMouseDown(ref Message m)
        {
            if (this.SelectionLength <= 0)
            {
                base.WndProc(ref m);
                return;
            }
            if (!this.IsMouseOverSelectedText())
            {
                base.WndProc(ref m);
                return;
            }

            // The rectangle is SystemInformation.DragSize centred on the click position from
            // LParam. With a 4 by 4 drag size and a click at (100, 20), it spans (98, 18) to (102,
            // 22).
            Size dragSize = SystemInformation.DragSize;
            this.dragRect = new Rectangle(new Point(WM.LOWORD(m.LParam) - dragSize.Width / 2,
                                                    WM.HIWORD(m.LParam) - dragSize.Height / 2), dragSize);
            // If the current mouse position lies inside the rectangle, the rectangle is cleared
            // and the press gets default handling. Otherwise the press never reaches the base, so
            // the selection stays and the armed rectangle waits for OnMouseMove.
            if (dragRect.Contains(Control.MousePosition))
            {
                dragRect = Rectangle.Empty;
                base.WndProc(ref m);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A drag starts only once the mouse moves out of the armed rectangle; small movements
            // inside it fall through to normal handling.
            if (dragRect != Rectangle.Empty && !dragRect.Contains(e.X, e.Y))
            {
                DragDropTextBoxDragEventArgs args = new DragDropTextBoxDragEventArgs();
                args.AllowedEffects = DragDropEffects.Copy | DragDropEffects.Move;
                args.Data = this.SelectedText;
                // Selection and text are saved before DoDragDrop, because dropping into this same
                // box changes both.
                int oldSelectionStart = this.SelectionStart;
                int oldSelectionLength = this.SelectionLength;
                string oldText = this.Text;
                // DragBegin handlers may replace args.Data or args.AllowedEffects before they are
                // handed to DoDragDrop.
                NotifyDragBegin(args);
                DragDropEffects resultDrop = this.DoDragDrop(args.Data, args.AllowedEffects);
                // The same args object is reused for DragEnd: Handled is reset, and AllowedEffects
                // now carries the actual result of the drop.
                args.Handled = false;
                args.AllowedEffects = resultDrop;
                NotfiyDragEnd(args);

                // The source text is removed only for an unhandled Move; a handler that sets
                // Handled in DragEnd takes over that removal.
                if (!args.Handled && resultDrop == DragDropEffects.Move)
                {
                    // The current selection is read before Text is reassigned below, because
                    // reassigning Text resets it.
                    int selectionStart = this.SelectionStart;
                    int selectionLength = this.SelectionLength;
                    // The text differs from oldText only when the drop landed in this box.
                    if (string.Equals(oldText, this.Text) == false)
                    {
                        base.SuspendPreviousValueUpdate(true, oldText);
                    }

                    // Adjust the oldSelectionStart if the text was shorter before, then remove the text
                    oldSelectionStart = this.Text.IndexOf(this.SelectedText, oldSelectionStart);

                    // Example, drop after the source: "abc def" with "abc" at 0 dropped at the end
                    // becomes "abc defabc", with the selection at 7. IndexOf("abc", 0) finds 0,
                    // and Remove leaves " defabc".
                    this.Text = this.Text.Remove(oldSelectionStart, oldSelectionLength);

                    base.SuspendPreviousValueUpdate(false, null);

                    // The selection shifts left by its own length only when the inserted text lies
                    // after the removed range. In the example above, 7 becomes 4, which still
                    // selects "abc". For a drop before the source, such as "def" from 4 dropped at
                    // 0, IndexOf finds 7 and the selection at 0 is unchanged.
                    if (selectionStart > oldSelectionStart)
                    {
                        selectionStart = selectionStart - selectionLength;
                    }

                    this.SelectionStart = selectionStart;
                    this.SelectionLength = selectionLength;
                }

                // The pending drag is cleared and base.OnMouseMove is skipped for the move that
                // started the drag.
                dragRect = Rectangle.Empty;
                return;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // A release inside the armed rectangle means the press was a plain click on the
            // selection. Because MyMouseDown swallowed that press, the caret is placed here at the
            // clicked character, which collapses the selection.
            if (dragRect != Rectangle.Empty && dragRect.Contains(mevent.X, mevent.Y))
            {
                this.Select(this.GetCharIndexFromPosition(new Point(mevent.X, mevent.Y)), 0);
            }
            dragRect = Rectangle.Empty;
            this.isDragging = false;
            this.dragIndex = 0;
            base.OnMouseUp(mevent);
        }

        /// <summary>
        /// Accepts only data for which IsDataValid returns true, and only when the box is not
        /// ReadOnly; anything else gets DragDropEffects.None.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            //// check that the dragevent received is of type string
            if (IsDataValid(drgevent.Data) && !this.ReadOnly)
            {
                drgevent.Effect = drgevent.AllowedEffect;
                this.onlyAllowCopyDrag = false;
                
                // The OLE check runs only when OnlyCopyDragDropFromOle is true and the source
                // allows Copy.
                if (this.copyDragFromOleObjects && (drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                {
                    // WPF will be sending an object of typeDataObjectWrapData.DataObject.
                    // This unfortunately will behave just like drgevent.Data.GetData, however if there wasn't a real data object then it will throw a cast exception instead.
                    try
                    {
                        Type dataObjectType = drgevent.Data.GetType();

                        // The data object's type and its private field are matched by name through
                        // reflection. When innerData holds an object whose type is named
                        // OleConverter, the effect is forced to Copy and later Move requests are
                        // refused.
                        if (dataObjectType.Name == "DataObject")
                        {
                            FieldInfo field = dataObjectType.GetField("innerData", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance);
                            if (field != null)
                            {
                                Object value = field.GetValue(drgevent.Data);
                                if (value != null && value.GetType().Name == "OleConverter")
                                {
                                    drgevent.Effect = DragDropEffects.Copy;
                                    this.onlyAllowCopyDrag = true;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // swallow the exception, don't really want to set onlyAllowCopyDrag = true till we know for sure it's true
                    }
                }

                // Setting isDragging enables the marker and effect logic in OnDragOver.
                this.isDragging = true;

                using (Graphics g = this.CreateGraphics())
                {
                    this.textExtent.Clear();
                    // Each line's width is measured with the control font and stored for the
                    // end-of-text test in OnDragOver.
                    for (int i = 0; i < this.Lines.Length; i++)
                    {
                        Size extent = TextRenderer.MeasureText(this.Lines[i], this.Font);
                        this.textExtent.Add(extent.Width);
                    }
                }

                this.dragAtEnd = false;

                Point pt = Control.MousePosition;
                pt = this.PointToClient(pt);
                // The starting insert index comes from the mouse position at entry, so a drop with
                // no following OnDragOver still has a target.
                this.dragIndex = this.GetCharIndexFromPosition(pt);
            }

            else
            {
                drgevent.Effect = DragDropEffects.None;
            }

            base.OnDragEnter(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Runs only after OnDragEnter has accepted the data.
            if (this.IsDragging == true)
            {
                // If you're dragging within the Highlighted text we want to show the "no" symbol
                if ((this.SelectionLength > 0) && this.IsMouseOverSelectedText())
                {
                    // Over the selection the effect is None, and Invalidate erases any marker
                    // drawn earlier.
                    this.Invalidate();
                    drgevent.Effect = DragDropEffects.None;
                    return;
                }

                // When both Move and Copy are allowed, holding Ctrl chooses Copy, and otherwise
                // Move is chosen unless onlyAllowCopyDrag is set; in that case the effect is left
                // as it already is. When only one of them is allowed, that effect is used as
                // given.
                if ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move && (drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                {
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        drgevent.Effect = DragDropEffects.Copy;
                    }
                    else if (this.onlyAllowCopyDrag == false)
                    {
                        drgevent.Effect = DragDropEffects.Move;
                    }
                }
                else
                {
                    drgevent.Effect = drgevent.AllowedEffect;
                }

                Point pt = Control.MousePosition;
                pt = this.PointToClient(pt);
                int oldDragIndex = this.dragIndex;
                this.dragIndex = this.GetCharIndexFromPosition(pt);

                // if the mouse is at the end of the text, use the end marker instead
                if (this.dragIndex == this.Text.Length - 1 && pt.X > this.textExtent[this.textExtent.Count - 1])
                {
                    this.dragIndex = this.Text.Length;
                }

                if (this.DrawDragMark == true)
                {
                    // Invalidating when the index changes lets the next paint clear the marker
                    // drawn for the old position.
                    if (oldDragIndex != this.dragIndex)
                    {
                        this.Invalidate();
                    }

                    using (Graphics g = this.CreateGraphics())
                    {
                        Point ptLocation;
                        // For an inner index the marker sits at that character's left edge. At the
                        // end it sits at the last character's position plus that character's
                        // measured width minus 5 pixels, and the Text.Length check skips that
                        // adjustment for empty text.
                        if (this.dragIndex != this.Text.Length)
                        {
                            ptLocation = this.GetPositionFromCharIndex(this.dragIndex);
                        }

                        else
                        {
                            ptLocation = this.GetPositionFromCharIndex(this.dragIndex - 1);
                            if (this.Text.Length > 0)
                            {
                                Size extent = TextRenderer.MeasureText(this.Text[this.dragIndex - 1].ToString(), this.Font);
                                ptLocation.X += extent.Width - 5;
                            }
                        }
                        // The marker is a black vertical line one font height tall, drawn straight
                        // onto the control rather than during paint.
                        g.DrawLine(Pens.Black, ptLocation.X, ptLocation.Y, ptLocation.X, ptLocation.Y + this.Font.Height);
                    }
                }
            }

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Clears all drag-in state and invalidates so the marker disappears once the drag leaves
        /// the box.
        /// </summary>
        protected override void OnDragLeave(System.EventArgs e)
        {
            this.onlyAllowCopyDrag = false;
            this.isDragging = false;
            this.dragIndex = 0;
            this.Invalidate();
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // Clears any armed outgoing drag, because a drop into this box can finish inside the
            // DoDragDrop call started by OnMouseMove.
            this.dragRect = Rectangle.Empty;

            // check that the dragevent received is of type string

            if (IsDataValid(drgevent.Data))
            {
                // Inserts at the index from the last DragOver, or from OnDragEnter if none came.
                this.InsertDragText(GetData(drgevent.Data), this.dragIndex);
            }

            // State is reset after the insert whether or not the data was usable.
            this.Invalidate();
            this.onlyAllowCopyDrag = false;
            this.isDragging = false;
            this.dragIndex = 0;
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Inserts the dropped string p at dragIndex and leaves it selected. OnMouseMove depends on
        /// that selection, finding the moved copy through SelectedText.
        /// </summary>
        protected virtual void InsertDragText(string p, int dragIndex)
        {
            // Focus is taken first so the following Select calls act on this box.
            this.Focus();
            //// refocus on the form as error/debug messages take window focus..
            if (dragIndex != this.Text.Length)
            {
                // be sure the Select is not suspended because of string compare checks.
                this.Select(dragIndex, 0);
                // Replacing an empty selection inserts p at dragIndex without retyping the rest of
                // the text.
                this.SelectedText = p;
            }
            else
            {
                // At the end index, p is appended by rebuilding Text.
                this.Text = this.Text + p;
            }

            this.Select();
            // Selects the inserted range, so from index 4 with p of length 3, characters 4 to 6
            // end up selected.
            this.Select(dragIndex, p.Length);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A is caught here and selects all text; returning true marks the key as handled.
            if (keyData == (Keys.A | Keys.Control))
            {
                this.SelectAll();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Raises DragBegin with the args that OnMouseMove then passes to DoDragDrop.
        /// </summary>
        protected virtual void NotifyDragBegin(DragDropTextBoxDragEventArgs args)
        {
            if (this.DragBegin != null)
            {
                this.DragBegin(this, args);
            }
        }

        /// <summary>
        /// Raises DragEnd once DoDragDrop has returned; a handler sets args.Handled to stop
        /// OnMouseMove from removing the moved text.
        /// </summary>
        protected virtual void NotfiyDragEnd(DragDropTextBoxDragEventArgs args)
        {
            if (this.DragEnd != null)
            {
                this.DragEnd(this, args);
            }
        }

        /// <summary>
        /// Tells whether the mouse is over the current selection. It is false when nothing is
        /// selected or the box lacks focus.
        /// </summary>
        protected bool IsMouseOverSelectedText()
        {
            if ((this.SelectionLength > 0) && this.Focused)
            {
                Point pt = new Point(Control.MousePosition.X, Control.MousePosition.Y);
                pt = this.PointToClient(pt);
                int mouseOverCharIndex = this.GetCharIndexFromPosition(pt);

                // Check if the mouse is above the last charater extent and a selection is made.  If so just exit since text
                // needs to be highlighted
                if (mouseOverCharIndex == this.Text.Length - 1)
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        SizeF size = g.MeasureString(this.Text, this.Font);

                        if (pt.X > this.Left + size.Width)
                        {
                            return false;
                        }
                    }
                }

                // The range test includes the index just past the selection, so for start 2 and
                // length 3, indices 2 through 5 pass.
                if (mouseOverCharIndex < this.SelectionStart || mouseOverCharIndex > this.SelectionStart + this.SelectionLength)
                    return false;

                Point charPoint = this.GetPositionFromCharIndex(mouseOverCharIndex);

                // At the first selected index, the mouse must be at or right of that character's
                // left edge minus one pixel; any later index in range counts as over the
                // selection.
                return ((mouseOverCharIndex > this.SelectionStart) || (pt.X >= charPoint.X - 1));
            }

            return false;
        }

        /// <summary>
        /// Derived classes can accept other formats by overriding this. OnDragDrop calls GetData
        /// only after this returns true, so the two overrides must agree.
        /// </summary>
        protected virtual bool IsDataValid(IDataObject data)
        {
            return data.GetDataPresent(typeof(string));
        }

        protected virtual string GetData(IDataObject data)
        {
            return (string)data.GetData(typeof(string));
        }

        protected virtual void OnDrawCaptionText(System.Drawing.Graphics g)
        {
            SizeF captionSize = g.MeasureString(this.captionText, this.Font);
            // Centres the caption. For a 200-pixel-wide box and an 80-pixel caption, startX is 100
            // - 40 = 60. Width / 2 is integer division, so a 201-pixel box also gives 100.
            float startX = this.Width / 2 - captionSize.Width / 2f;
            float startY = this.Height / 2 - captionSize.Height / 2f;

            using (System.Drawing.Brush brush = new SolidBrush(this.captionTextColor))
            {
                g.DrawString(this.captionText, this.Font, brush, startX, startY);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Repaints as soon as the text becomes empty, so the caption appears without waiting
            // for another paint.
            if (string.IsNullOrEmpty(this.Text) && !string.IsNullOrEmpty(this.captionText))
            {
                this.Refresh();
            }

            base.OnTextChanged(e);
        }

        /// <summary>
        /// Derived classes can override this to change when the caption is shown.
        /// </summary>
        protected virtual bool IsTextBoxEmpty()
        {
            return string.IsNullOrEmpty(this.Text);
        }

        /// <summary>
        /// Class containing event arguments for drag operation
        /// </summary>
        public class DragDropTextBoxDragEventArgs : System.EventArgs
        {
            private DragDropEffects allowedEffects;
            private string text;
            private bool handled;

            /// <summary>
            /// Gets or sets drag drop effects allowed
            /// </summary>
            public DragDropEffects AllowedEffects
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return allowedEffects; }
                [System.Diagnostics.DebuggerStepThrough]
                set { allowedEffects = value; }
            }

            /// <summary>
            /// Gets or sets the drag data being dropped
            /// </summary>
            public string Data
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return text; }

                [System.Diagnostics.DebuggerStepThrough]
                set { text = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether operation is handled by the event receiver
            /// </summary>
            public bool Handled
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return handled; }
                [System.Diagnostics.DebuggerStepThrough]
                set { handled = value; }
            }
        }

        /// <summary>
        /// Method delegate for implementing drag operation notifications
        /// </summary>
        /// <param name="e">Event arguments</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances")]
        public delegate void DragDropTextBoxEventHandler(object source, DragDropTextBoxDragEventArgs e);
    }
}
