using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
	/*\
		DragDropTextBox - a text box that can act as drag/drop source and target.
	\*/
	public class DragDropTextBox : SelneDorBox
	{
		private Rectangle dragRect;
		private bool isDragging;
		private int dragIndex;
		private bool dragAtEnd;
		private List<int> textExtent = new List<int>(); // width of each line;
		private bool drawDragMarker;
		private string captionText;
		private Color captionTextColor;
		private bool copyDragFromOleObjects = true;
		private bool onlyAllowCopyDrag;

		// constructor;
		public DragDropTextBox()
		{
			this.AllowDrop = true;
			this.dragRect = Rectangle.Empty;
			this.isDragging = false;
			this.drawDragMarker = true;
			this.captionTextColor = SystemColors.InactiveCaptionText;

			// enable double buffering to redraw caption text during dragging (PAV-244);
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		#region public properties;

		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Category("DragDropTextBox")]
		public string CaptionText
		{
			get { return captionText; }
			set
			{
				captionText = value;
				Refresh();
			}
		}

		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("DragDropTextBox")]
		public bool OnlyCopyDragDropFromOle
		{
			get { return copyDragFromOleObjects; }
			set { copyDragFromOleObjects = value; }
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "InactiveCaptionText")]
		[System.ComponentModel.Category("DragDropTextBox")]
		public Color CaptionTextColor
		{
			get { return captionTextColor; }
			set { captionTextColor = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsDragging
		{
			get { return isDragging; }
		}

		[System.ComponentModel.Browsable(false)]
		public int DragIndex
		{
			get { return dragIndex; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool DragAtEnd
		{
			get { return dragAtEnd; }
		}

		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("DragDropTextBox")]
		public bool DrawDragMark
		{
			get { return drawDragMarker; }
			set { drawDragMarker = value; }
		}
		#endregion;

		// events;
		public event DragDropTextBoxEventHandler DragBegin;
		public event DragDropTextBoxEventHandler DragEnd;

		#region overriddens;

		[System.Diagnostics.DebuggerStepThrough]
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM.SETCURSOR:
					MySetCursor();
					break;

				case WM.LBUTTONDOWN:
					MyMouseDown(ref m);
					break;

				default:
					base.WndProc(ref m);
					break;
			}
			//special case when height is > 25 (PAV-244);
			if (m.Msg == WM.PAINT && !string.IsNullOrEmpty(captionText) && this.IsTextBoxEmpty())
			{
				using (Graphics g = this.CreateGraphics())
					OnDrawCaptionText(g);
			}
		}

		protected void MySetCursor()
		{
			if (IsMouseOverSelectedText())
				Cursor.Current = Cursors.Arrow;
			else
				Cursor.Current = Cursors.IBeam; //the default;
		}

		protected void MyMouseDown(ref Message m)
		{
			// With no selection, or a press outside it, the message goes to the base handler so
			// normal caret placement and selection still happen.
			if (SelectionLength <= 0 || !IsMouseOverSelectedText())
			{
				base.WndProc(ref m);
				return;
			}
			// drag may has started;
			// record rectangle to test if drag has really begun;
			Size size = SystemInformation.DragSize;
			// The click point from LParam is client-relative; the rectangle is centred on it and
			// sized by the system drag threshold, so a drag only starts once the mouse leaves it.
			Point location = new Point(WM.LOWORD(m.LParam) - size.Width / 2, WM.HIWORD(m.LParam) - size.Height / 2);
			this.dragRect = new Rectangle(location, size);

			// Control.MousePosition is in screen coordinates while dragRect is client-relative, so
			// this test compares different spaces; when it holds, the press is passed on as a
			// normal click.
			if (dragRect.Contains(Control.MousePosition))
			{
				dragRect = Rectangle.Empty;
				base.WndProc(ref m);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// if mouse is in drag rectangle and button is down - begin drag operation;
			if (this.dragRect != Rectangle.Empty && !dragRect.Contains(e.X, e.Y))
			{
				DragDropTextBoxDragEventArgs ddargs = new DragDropTextBoxDragEventArgs();
				ddargs.AllowedEffects = DragDropEffects.Copy | DragDropEffects.Move;
				ddargs.Data = this.SelectedText;

				//record original location/text for MOVE operation;
				int sstart = this.SelectionStart;
				int slen = this.SelectionLength;
				string otext = Text;
				NotifyDragBegin(ddargs);
				// DoDragDrop blocks until the drop completes and returns the effect the target
				// chose.
				DragDropEffects dde = this.DoDragDrop(ddargs.Data, ddargs.AllowedEffects);
				ddargs.Handled = false;
				// AllowedEffects is reused to carry the final effect to DragEnd subscribers;
				// Handled is reset so a subscriber can claim the move cleanup.
				ddargs.AllowedEffects = dde;
				NotfiyDragEnd(ddargs); //ddargs may have been changed by subscriber;
				if (!ddargs.Handled && dde == DragDropEffects.Move)
				{
					int newstart = SelectionStart;
					int newlen = SelectionLength;
					// When the drop landed in this same box the text has already changed, so the
					// pre-drag text is handed over as the previous value while the source range is
					// removed.
					if (!string.Equals(otext, Text))
						SuspendPreviousValueUpdate(true, otext);
					// The dropped copy may sit before the original range, so the search starts at
					// the old selection start to find the original occurrence to remove.
					sstart = Text.IndexOf(this.SelectedText, sstart);
					this.Text = Text.Remove(sstart, slen);
					SuspendPreviousValueUpdate(false, null);
					// If the dropped text lay after the removed range, its start shifts left by
					// the removed length; this uses the new selection length, which equals the
					// removed length for a move.
					if (newstart > sstart)
						newstart -= newlen;
					this.SelectionStart = newstart;
					this.SelectionLength = newlen;
				}
				this.dragRect = Rectangle.Empty;
			}
			else
				base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			// if initial drag-rect points to empty rect - mouse up did not
			// occur inside dragrect - so clear it;
			if (this.dragRect != Rectangle.Empty && dragRect.Contains(mevent.X, mevent.Y))
			{
				// this case covers:
				// 1) initial mouseDown has hit text, for which IsMouseOverSelectedText() returned false;
				// 2) the text was dragged out (datastring has been sent to drop place).
				// Cannot call select in onMouseUp. Because MouseUp will cause base.MouseUp
				// and baseMouseUp will check whether mouse is moving, in this case, mouse is not
				// considered as moving so the selection will not be cleared;
				this.Select(GetCharIndexFromPosition(new Point(mevent.X, mevent.Y)), 0);
			}
			this.dragRect = Rectangle.Empty;
			this.isDragging = false;
			this.dragIndex = 0;
			base.OnMouseUp(mevent);
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			if (IsDataValid(drgevent.Data) && !ReadOnly)
			{
				// initially allow everything;
				drgevent.Effect = drgevent.AllowedEffect;
				// Reset on every enter so a copy-only restriction from an earlier outside drag
				// does not stick.
				onlyAllowCopyDrag = false; //reset so can be set in following checking;

				if (copyDragFromOleObjects)
				{
					if ((drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
					{
						//if drag occurs outside application, data is ole type, copy only.
						//If inside application, data is original type.
						try
						{
							Type dataType = drgevent.Data.GetType();
							// Reflection on the non-public innerData field distinguishes drops
							// from other processes (wrapped in OleConverter) from in-process
							// drops; any failure leaves all allowed effects in place.
							if (dataType.Name == "DataObject")
							{
								//if innerdata is of type of 'ole converter',
								//it indicates data originates from outside application;
								FieldInfo fld = dataType.GetField("innerData",
									BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);
								if (fld != null)
								{
									object innerData = fld.GetValue(drgevent.Data);
									if (innerData != null && innerData.GetType().Name == "OleConverter")
									{
										drgevent.Effect = DragDropEffects.Copy;
										onlyAllowCopyDrag = true;
									}
								}
							}
						}
						catch
						{
							// ignore errors and exceptions;
						}
					}
				}

				isDragging = true;
				using (Graphics g = this.CreateGraphics())
				{
					// calculate the width of each line of text.
					// this will be used for the calculation
					// of drop position;
					textExtent.Clear();
					// One width per line; OnDragOver reads only the last entry to detect a pointer
					// past the end of the text.
					for (int i = 0; i < this.Lines.Length; i++)
					{
						Size lineSize = TextRenderer.MeasureText(this.Lines[i], this.Font);
						textExtent.Add(lineSize.Width);
					}
				}

				dragAtEnd = false;

				Point mousePos = Control.MousePosition;
				mousePos = this.PointToClient(mousePos);
				dragIndex = GetCharIndexFromPosition(mousePos);
			}
			else
				// data is not the type that will be used,
				// disable drag operation;
				drgevent.Effect = DragDropEffects.None;

			base.OnDragEnter(drgevent);
		}

		/**
		 * handles the drag.
		 * user is allowed to move text inside a dragdrop textbox, i.e. "select text and then move" operation is supported.
		 * This function first check the "Move" effect is wanted, if yes, use "Ctrl+drag" for copy, otherwise just move.
		 * Then calculate a index for position - where text will be inserted;
		 * Based on index, find pos (x,y) of corresponding char and draw a mark "|" before that char;
		 * 
		 * After this function, will be "OnDrop";
		**/
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			if (isDragging)
			{
				//test if drop location/where we stopped the drag is inside
				//selected text. If so, ignore;
				if (SelectionLength > 0 && IsMouseOverSelectedText())
				{
					this.Invalidate(); // remove remaining marker;
					drgevent.Effect = DragDropEffects.None;
					return;
				}
				else
				{
					// check if move is wanted;
					if ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move &&
						(drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
					{
						// With both effects offered, Ctrl forces Copy; otherwise Move, unless the
						// source is outside the application, where Effect keeps the Copy set on
						// enter.
						if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
							drgevent.Effect = DragDropEffects.Copy;
						else if (!onlyAllowCopyDrag)
							drgevent.Effect = DragDropEffects.Move;
					}
					else
						drgevent.Effect = drgevent.AllowedEffect;

					// caclulate charindex of char that is near to mouse position
					Point mousePos = Control.MousePosition;
					mousePos = this.PointToClient(mousePos);
					int tmpIndex = dragIndex;
					dragIndex = GetCharIndexFromPosition(mousePos);
					// if pointer was near the end of text (below last line)
					// GetCharIndex... gives the position of last char in last line.
					// correct position;
					if (dragIndex == Text.Length - 1 && mousePos.X > textExtent[textExtent.Count - 1])
						dragIndex = Text.Length;

					if (DrawDragMark)
					{
						if (tmpIndex != dragIndex)
							this.Invalidate(); // remove last marker;

						using (Graphics gr = this.CreateGraphics())
						{
							Point dragPos;
							if (dragIndex != Text.Length)
								dragPos = GetPositionFromCharIndex(dragIndex);
							else
							{
								// There is no position for index Text.Length, so the marker is
								// placed at the last character and shifted right by its width
								// minus 5 pixels.
								dragPos = GetPositionFromCharIndex(dragIndex - 1);
								if (Text.Length > 0)
								{
									Size charSize = TextRenderer.MeasureText(Text[dragIndex - 1].ToString(), this.Font);
									dragPos.X += (charSize.Width - 5);
								}
							}
							// draw "|" at index position;
							gr.DrawLine(Pens.Black, dragPos.X, dragPos.Y, dragPos.X, dragPos.Y + this.Font.Height);
						}
					}
				}
			}
			base.OnDragOver(drgevent);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			onlyAllowCopyDrag = false;
			isDragging = false;
			dragIndex = 0;

			// remove remaining cursor;
			Invalidate();
			base.OnDragLeave(e);
		}

		/**
		 * This function handles the actual text insertion/drop;
		 * data/previous selected text is inserted at drag index position;
		 * The text index handling is handled for "Move", i.e substract selection start
		 * and length if required;
		 * 
		 * After this function - DragEnd;
		**/
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			dragRect = Rectangle.Empty;
			if (IsDataValid(drgevent.Data))
				InsertDragText(GetData(drgevent.Data), dragIndex);

			this.Invalidate();
			onlyAllowCopyDrag = false;
			isDragging = false;
			dragIndex = 0;

			base.OnDragDrop(drgevent);
		}

		protected virtual void InsertDragText(string p, int dragIndex)
		{
			// focus and scroll.
			Focus();
			// Appending at the end avoids selecting at Text.Length; any other index replaces an
			// empty selection there.
			if (dragIndex != Text.Length)
			{
				// insert string at current position (move case) or at specified
				// position (copy case);
				Select(dragIndex, 0); // get start position;
				SelectedText = p;
			}
			else
				Text = Text + p;

			// what should be selected afterwards;
			Select();
			// Selects the inserted text, e.g. dropping "abc" at index 4 selects 4 to 7.
			Select(dragIndex, p.Length);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Ctrl + A = Select All;
			if (keyData == (Keys.A | Keys.Control))
			{
				SelectAll();
				return true;
			}

			return base.ProcessDialogKey(keyData);
		}
		#endregion;

		#region NotifyDragBegin/-EndFunctions;
		protected virtual void NotifyDragBegin(DragDropTextBoxDragEventArgs args)
		{
			if (DragBegin != null)
				DragBegin(this, args);
		}

		protected virtual void NotfiyDragEnd(DragDropTextBoxDragEventArgs args)
		{
			if (DragEnd != null)
				DragEnd(this, args);
		}
		#endregion;

		#region help functions;
		protected bool IsMouseOverSelectedText()
		{
			if (this.SelectionLength > 0 && this.Focused)
            {
				Point mouse = new Point(Control.MousePosition.X, Control.MousePosition.Y);
				mouse = this.PointToClient(mouse); // mouse position relative to text area;
				// first, try to get index of character at position "mouse" - which may fail
				// dependent on where mouse is (e.g. below or after last line);

				int charIndex = this.GetCharIndexFromPosition(mouse);
				// The last-character index is also returned for points past the end of the text,
				// so the measured text width decides whether the mouse is really over it.
				if (charIndex == this.Text.Length - 1)
				{
					// test if it is in text-range - which is sometimes not the case for
					// last returned value;
					using (Graphics g = this.CreateGraphics())
					{
						SizeF size = g.MeasureString(this.Text, this.Font);
						// Control.Left is in the parent's coordinates while mouse is
						// client-relative, so this bound is offset by the control's position.
						if (mouse.X > this.Left + size.Width)
							return false; // mouse is too much at the right-hand side;
					}
				}

				// is _position_ (treat as index) in selected range? If mouse is below the whole
				// text - charIndex is last Char and selectionstart for text area;
				if (charIndex < this.SelectionStart || charIndex > this.SelectionStart + this.SelectionLength)
					return false;

				// if selectionstart (index) is at the position of charIndex and the real
				// mouse position is left from 'real' character start, the char before will be
				// taken into account. Eliminate this special case;
				Point pos = this.GetPositionFromCharIndex(charIndex);
				// Excludes the case where the pointer sits left of the selection's first character
				// but resolves to its index.
				return !(charIndex == this.SelectionStart && mouse.X < pos.X - 1);
            }
            return false;
		}

		protected virtual bool IsDataValid(IDataObject data)
		{
			// base implementation allows only string(?) dataformat;
			return data.GetDataPresent(typeof(string));
		}

		protected virtual string GetData(IDataObject data)
		{
			// returns the string to drop;
			// base implementation returns string data; should be overridden, if
			// something like filenames or file content should be dropped;
			return (string)data.GetData(typeof(string));
		}

		// used to draw text specified by caption property in the textbox.
		// Textbox might be bigger than one line so center caption in y direction;
		protected virtual void OnDrawCaptionText(Graphics g)
		{
			SizeF textSize = g.MeasureString(this.captionText, this.Font);
			// Integer division on Width and Height before subtracting halves the size in whole
			// pixels; e.g. width 101 gives 50, not 50.5.
			float left = this.Width / 2 - textSize.Width / 2.0f;
			float top = this.Height / 2 - textSize.Height / 2.0f;

			using (Brush textBrush = new SolidBrush(this.captionTextColor))
				g.DrawString(this.captionText, this.Font, textBrush, left, top);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// The native box does not repaint the caption when text becomes empty, so a full
			// refresh is forced.
			if (string.IsNullOrEmpty(Text))
				if (!string.IsNullOrEmpty(captionText))
					this.Refresh();
			base.OnTextChanged(e);

		}

		//PAV-244
		protected virtual bool IsTextBoxEmpty()
		{
			return string.IsNullOrEmpty(this.Text);
		}
		#endregion; // help functions;

		#region helper classes;

		public class DragDropTextBoxDragEventArgs : EventArgs
		{
			private DragDropEffects allowedEffects;
			private string text;
			private bool handled;

			public DragDropEffects AllowedEffects
			{
				[System.Diagnostics.DebuggerStepThrough]
				get { return allowedEffects; }
				[System.Diagnostics.DebuggerStepThrough]
				set { allowedEffects = value; }
			}

			public string Data
			{
				[System.Diagnostics.DebuggerStepThrough]
				get { return text; }
				[System.Diagnostics.DebuggerStepThrough]
				set { text = value; }
			}

			public bool Handled
			{
				[System.Diagnostics.DebuggerStepThrough]
				get { return handled; }
				[System.Diagnostics.DebuggerStepThrough]
				set { handled = value; }
			}
		}

		#endregion; // helper classes;

		// delegate for drag events;
		public delegate void DragDropTextBoxEventHandler(object source, DragDropTextBoxDragEventArgs e);
	}
}
