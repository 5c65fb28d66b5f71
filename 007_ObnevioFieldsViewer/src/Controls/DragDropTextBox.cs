using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
  /// <summary>   Object used to represent a DragDropTextBox. </summary>

  internal class DragDropTextBox : SelneDorBox
  {
    /// <summary>   Event data for the drag begin and drag end events. </summary>

    internal class DragDropTextBoxDragEventArgs : EventArgs
    {
      DragDropEffects allowedEffects;
      string text;
      bool handled;

      /// <summary>   Gets or sets the allowed effects. </summary>
      ///
      /// <value> The allowed effects. </value>

      public DragDropEffects AllowedEffects
      {
        get { return allowedEffects; }
        set { allowedEffects = value; }
      }

      /// <summary>   Gets or sets the data. </summary>
      ///
      /// <value> The data. </value>

      public string Data
      {
        get { return text; }
        set { text = value; }
      }

      /// <summary>   Gets or sets the handled. </summary>
      ///
      /// <value> The handled. </value>

      public bool Handled
      {
        get { return handled; }
        set { handled = value; }
      }
    }

    /// <summary>   Handler for the drag begin and drag end events. </summary>

    public delegate void DragDropTextBoxEventHandler(object source, DragDropTextBoxDragEventArgs e);

    private const int WM_SETCURSOR = 0x0020;

    // The Rectangle in which a drag operation is to be initiated
    private Rectangle dragRect;

    // This control has the ability to drag and drop the contents of the
    // textbox itself to a new location within the textbox.  One problem 
    // that occurs when doing this is that the drag-drop will generally
    // occur "inside" of the dragRect, meaning that when the site tries
    // to drop, the dragRect is still set and the drop is denied.  We
    // set the isDragging flag while a drag-drop operation is active, so
    // that we only allow getting drops while an operation is going on.
    private bool isDragging;
    /// <summary>
    /// Holds the measured pixel width of each line, filled when a drag enters; the drag-over code
    /// reads the last entry to decide whether the pointer is past the end of the text.
    /// </summary>
    private List<int> textExtent = new List<int>();

    //
    // Drag-drop info for painting of drag-point
    //
    private int dragIndex;      //	the char index at which the text is to be dropped if a drop occurs
    private bool dragAtEnd;     //	is the drop to happen at the end?
    private bool drawDragMarker;        //	should the control draw the dragpoint marker or not?

    private string captionText;
    private Color captionTextColor;

    // Indicates that we can only perform Copy drags, not Move drags.
    // This is set when the dragged data comes from an OLE object, which
    // must not be deleted by a move.
    bool onlyAllowCopyDrag;
    /// <summary>
    /// Defaults to true, so drops from OLE sources are checked and limited to Copy unless a user of
    /// the control turns this off.
    /// </summary>
    bool copyDragFromOleObjects = true;

    /// <summary>   Default constructor. </summary>

    public DragDropTextBox()
    {
      AllowDrop = true;
      dragRect = Rectangle.Empty;
      isDragging = false;
      drawDragMarker = true;
      captionTextColor = SystemColors.InactiveCaptionText;
      // Double buffering with all painting in WM_PAINT reduces flicker when the drag marker and
      // the caption are drawn over the text.
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    /// <summary>   Gets or sets the DragBegin event. </summary>
    ///
    /// <value> The DragBegin event. </value>

    public event DragDropTextBoxEventHandler DragBegin;

    /// <summary>   Gets or sets the DragEnd event. </summary>
    ///
    /// <value> The DragEnd event. </value>

    public event DragDropTextBoxEventHandler DragEnd;

    /// <summary>   Gets or sets the caption text. </summary>
    ///
    /// <value> The caption text. </value>

    [DefaultValue("")]
    public string CaptionText
    {
      get { return captionText; }
      set
      {
        captionText = value;
        Refresh();
      }
    }

    /// <summary>   Gets or sets the Copy drag drop from Ole. </summary>
    ///
    /// <value> The Copy drag drop from Ole. </value>

    public bool OnlyCopyDragDropFromOle { get { return copyDragFromOleObjects; } set { copyDragFromOleObjects = value; } }

    /// <summary>   Gets or sets the color of the caption text. </summary>
    ///
    /// <value> The color of the caption text. </value>

    [DefaultValue(typeof(Color), "InactiveCaptionText")]
    public Color CaptionTextColor
    {
      get { return captionTextColor; }
      set
      {
        captionTextColor = value;
      }
    }

    /// <summary>   Gets or sets a value indicating whether the dragging. </summary>
    ///
    /// <value> True if dragging, false if not. </value>

    [Browsable(false)]
    public bool IsDragging
    {
      get { return isDragging; }
    }

    /// <summary>   Gets or sets the drag index. </summary>
    ///
    /// <value> The drag index. </value>

    [Browsable(false)]
    public int DragIndex
    {
      get { return dragIndex; }
    }

    /// <summary>   Gets or sets a value indicating whether the drag at end. </summary>
    ///
    /// <value> True if the drag at end, false if not. </value>

    [Browsable(false)]
    public bool DragAtEnd
    {
      get { return dragAtEnd; }
    }

    /// <summary>   Gets or sets the drag mark indicator. </summary>
    ///
    /// <value> The drag mark indicator. </value>

    [DefaultValue(true)]
    public bool DrawDragMark
    {
      get { return drawDragMarker; }
      set
      {
        drawDragMarker = value;
      }
    }


    /// <summary>   Window procedure. </summary>
    ///
    /// <param name="m"> [in,out] The Message to process. </param>

    protected override void WndProc(ref Message m)
    {
      switch (m.Msg)
      {
        // Handling WM_SETCURSOR here without calling the base keeps the default handler from
        // setting the I-beam again, so the arrow shown over selected text stays visible.
        case WM_SETCURSOR:
          MySetCursor();
          break;
        // The left button-down message is taken over before the base sees it; otherwise the base
        // would collapse the selection before a drag could start.
        case WinAPI.WM_LBUTTONDOWN:
          MyMouseDown(ref m);
          break;
        default:
          base.WndProc(ref m);
          break;
      }

      // The caption is drawn after the base has painted, so it sits on top of the empty text box.
      // It is drawn only when there is a caption and no text.
      if ((m.Msg == WinAPI.WM_PAINT) && (!string.IsNullOrEmpty(captionText)) && IsTextBoxEmpty())
      {
        // if the TextBox is empty, we paint the caption text
        using (Graphics g = CreateGraphics())
        {
          OnDrawCaptionText(g);
        }
      }
    }

    /// <summary>   Sets the cursor. </summary>

    protected void MySetCursor()
    {
      // An arrow over the selection shows that the text can be dragged; everywhere else the normal
      // text cursor is used.
      if (IsMouseOverSelectedText())
      {
        Cursor.Current = Cursors.Arrow;
      }
      else
      {
        Cursor.Current = Cursors.IBeam;
      }
    }

    /// <summary>   Executes the enabled changed action. </summary>
    ///
    /// <param name="e"> Event data. </param>

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
    }

    /// <summary>   Left mouse click event. </summary>
    ///
    /// <param name="m"> [in,out] The Message to process. </param>

    protected void MyMouseDown(ref Message m)
    {
      // A press on selected text is held back from the base so that the selection survives if the
      // user goes on to drag it.
      if ((SelectionLength > 0) && (IsMouseOverSelectedText()))
      {
        // set up a drag rect centered on the current position
        Size size = SystemInformation.DragSize;
        // LOWORD and HIWORD of LParam are the click position in client coordinates. The drag
        // rectangle is SystemInformation.DragSize centred on that point.
        dragRect = new Rectangle(new Point(WinAPI.LOWORD(m.LParam) - (size.Width / 2),
            WinAPI.HIWORD(m.LParam) - (size.Height / 2)), size);
        // Control.MousePosition is in screen coordinates, while dragRect is in client coordinates.
        // When the two happen to overlap, the drag setup is dropped and the click goes to the base
        // as a normal click.
        if (dragRect.Contains(Control.MousePosition))
        {
          dragRect = Rectangle.Empty;
          base.WndProc(ref m);
        }
      }
      else
      {
        base.WndProc(ref m);
      }
    }

    /// <summary>   Executes the mouse move action. </summary>
    ///
    /// <param name="e"> Mouse event information. </param>

    protected override void OnMouseMove(MouseEventArgs e)
    {
      // A drag starts only after a press on the selection, when the pointer leaves the rectangle
      // built on mouse-down. Before that point, moves go to the base.
      if ((dragRect != Rectangle.Empty) && !dragRect.Contains(e.X, e.Y))
      {
        // The mouse left the drag rect, so the user is dragging the selected text.
        // Get our data and set the drop effects allowed for this textbox.
        DragDropTextBoxDragEventArgs args = new DragDropTextBoxDragEventArgs();
        args.AllowedEffects = DragDropEffects.Copy | DragDropEffects.Move;
        args.Data = SelectedText;

        // remember the current selection and notify the listeners that we're
        // beginning a drag-drop in case they need to do something.
        int oldselstart = SelectionStart;
        int oldsellen = SelectionLength;
        // The start and length are taken before DoDragDrop, because a drop inside this box changes
        // the text and the selection.
        int removeStart = oldselstart;
        int removeLen = oldsellen;
        string removeText = SelectedText;

        // Listeners may change args.Data or args.AllowedEffects here, and the values they leave
        // are the ones passed to DoDragDrop.
        NotifyDragBegin(args);


        // We need to know what action we should perform if the drop resulted
        // in a "move" (as opposed to a copy or link operation).
        DragDropEffects result = DoDragDrop(args.Data, args.AllowedEffects);

        // The same args object is reused for DragEnd: Handled is reset and AllowedEffects now
        // holds the effect the drop target actually used.
        args.Handled = false;
        args.AllowedEffects = result;
        NotfiyDragEnd(args);


        // DoDragDrop is finished, so remove the text if it was moved and
        // the listeners did not handle it.
        if ((!args.Handled) && (result == DragDropEffects.Move))
        {
          // the text was moved to another location, so we no longer need
          // it here and need to remove it from our text.
          int newselstart = SelectionStart;
          int newsellength = SelectionLength;

          // After a drop inside this box the old start may have shifted, so the moved text is
          // searched for from the old start onward.
          removeStart = Text.IndexOf(removeText, removeStart);
          Text = Text.Remove(removeStart, removeLen);
          // When the new selection lies after the removed block, it moves left by the removed
          // length.
          if (newselstart > removeStart)
          {
            // if the selection is after this text, we need to adjust where it is because
            // of the changes we made
            newselstart -= removeLen;
          }

          // refresh the current selection as it will have changed from when we started.
          SelectionStart = newselstart;
          SelectionLength = newsellength;
        }

        // set our flags to idle so we don't accidentally get events
        dragRect = Rectangle.Empty;
      }
      else
      {
        base.OnMouseMove(e);
      }
    }

    /// <summary>   Executes the mouse up action. </summary>
    ///
    /// <param name="mevent"> Mouse event information. </param>

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
      // The press was held back from the base on mouse-down. When the pointer is released still
      // inside the drag rectangle, that click is carried out here by placing the caret at the
      // pointer.
      if ((dragRect != Rectangle.Empty) && dragRect.Contains(mevent.X, mevent.Y))
      {
        // The mouse was released without dragging, so place the caret
        // at the clicked position.
        Select(GetCharIndexFromPosition(new Point(mevent.X, mevent.Y)), 0);
      }

      // All drag state is cleared on every button release, whether or not a drag took place.
      dragRect = Rectangle.Empty;
      isDragging = false;
      dragIndex = 0;

      base.OnMouseUp(mevent);
    }

    /// <summary>   Executes the drag enter action. </summary>
    ///
    /// <param name="drgevent"> Drag event information. </param>

    protected override void OnDragEnter(DragEventArgs drgevent)
    {
      // See if the data type being dragged is one we can accept so that
      // we can set the effects value.  Only allow it if the target textbox
      // is not read-only
      if (IsDataValid(drgevent.Data) && !ReadOnly)
      {
        drgevent.Effect = drgevent.AllowedEffect;
        onlyAllowCopyDrag = false;

        // Is the data from an OLE source?  External applications that create OLE
        // objects usually do so either as Embedded or Link, and users can't move
        // embedded objects, so we ensure that the drag-drop effect is Copy and not
        // Move.  Otherwise, the user could accidentally destroy an OLE object.
        if (copyDragFromOleObjects && (drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
        {
          try
          {
            // OleObject drags in .NET set innerData here upon executing GetData().  We check that here
            Type dataType = drgevent.Data.GetType();

            // The type name and the private innerData field are looked up by reflection. If either
            // is missing, the effect stays at its default, and any exception is ignored so that
            // the drop still proceeds.
            if (dataType.Name == "DataObject")
            {
              // get the innerData member and see if it's an OleConverter,
              // in which case we won't allow a move
              FieldInfo fi = dataType.GetField("innerData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
              if (fi != null)
              {
                object inner = fi.GetValue(drgevent.Data);
                if ((inner != null) && (inner.GetType().Name == "OleConverter"))
                {
                  drgevent.Effect = DragDropEffects.Copy;        // don't delete external OLE objects
                  onlyAllowCopyDrag = true;
                }
              }
            }
          }
          catch
          {
          }
        }
        // This flag is what lets OnDragOver draw the marker and choose effects; OnDragLeave,
        // OnDragDrop and mouse-up clear it again.
        isDragging = true;

        // get the length of each line in the textbox and keep them in the
        // int list so that we can do our dragpoint calculations.
        using (Graphics g = CreateGraphics())
        {
          textExtent.Clear();
          // Each line is measured once when the drag enters, rather than on every drag-over event.
          for (int i = 0; i < Lines.Length; i++)
          {
            Size sz = TextRenderer.MeasureText(Lines[i], this.Font);
            textExtent.Add(sz.Width);
          }
        }

        // reset the drag position bools.
        dragAtEnd = false;

        // get the character position in the textbox at which the drop will occur
        Point position = Control.MousePosition;
        position = this.PointToClient(position);
        // The drop index starts at the pointer's position on entry, so a drop made without any
        // drag-over still has a valid index.
        dragIndex = this.GetCharIndexFromPosition(position);
      }
      else
      {
        drgevent.Effect = DragDropEffects.None;
      }
      base.OnDragEnter(drgevent);
    }

    /// <summary>   Executes the drag over action. </summary>
    ///
    /// <param name="drgevent"> Drag event information. </param>

    protected override void OnDragOver(DragEventArgs drgevent)
    {
      if (IsDragging)
      {
        // don't allow a drop onto the selected text
        if (SelectionLength > 0 && IsMouseOverSelectedText())
        {
          Invalidate();
          drgevent.Effect = DragDropEffects.None;
          return;
        }

        // setup drag effects
        if ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move && (drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
        {
          // When both effects are allowed, Move is the default and holding Ctrl chooses Copy. For
          // OLE sources Move is never set, so the effect stays as OnDragEnter left it.
          if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
          {
            drgevent.Effect = DragDropEffects.Copy;
          }
          else if (!onlyAllowCopyDrag)
          {
            drgevent.Effect = DragDropEffects.Move;
          }
        }
        else
        {
          drgevent.Effect = drgevent.AllowedEffect;
        }

        Point position = Control.MousePosition;
        position = this.PointToClient(position);
        int previousDragIndex = dragIndex;
        dragIndex = this.GetCharIndexFromPosition(position);

        // GetCharIndexFromPosition never returns an index past the last character, so a pointer
        // to the right of the last line's width is treated as the end of the text.
        if (dragIndex == Text.Length - 1)
        {
          if (position.X > textExtent[textExtent.Count - 1])
          {
            dragIndex = Text.Length;
          }
        }

        if (DrawDragMark)
        {
          if (previousDragIndex != dragIndex)
          {
            Invalidate();      // redraw if we are at a different drop index
          }

          using (Graphics g = CreateGraphics())
          {
            Point dragpoint;

            // Below the end of the text, the marker goes at the left edge of the character at the
            // drop index. At the end, it goes after the last character: that character's position
            // plus its width minus 5 pixels.
            if (dragIndex != Text.Length)
            {
              // draw the marker where the user will drop into the textbox (1 point to the left 
              // of the index char.  
              dragpoint = GetPositionFromCharIndex(dragIndex);
            }
            else
            {
              // we got the last character, or are partially inside the last character's boundary.
              dragpoint = GetPositionFromCharIndex(dragIndex - 1);
              if (Text.Length > 0)
              {
                Size sz = TextRenderer.MeasureText(Text[dragIndex - 1].ToString(), this.Font);
                dragpoint.X += sz.Width - 5;
              }
            }

            // draw the drag-drop point here
            g.DrawLine(Pens.Black, dragpoint.X, dragpoint.Y, dragpoint.X, dragpoint.Y + Font.Height);
          }
        }
      }

      base.OnDragOver(drgevent);
    }

    /// <summary>   Executes the drag leave action. </summary>
    ///
    /// <param name="e"> Event data. </param>

    protected override void OnDragLeave(EventArgs e)
    {
      onlyAllowCopyDrag = false;
      isDragging = false;
      dragIndex = 0;
      Invalidate();
      base.OnDragLeave(e);
    }

    /// <summary>   Executes the drag drop action. </summary>
    ///
    /// <param name="drgevent"> Drag event information. </param>

    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      dragRect = Rectangle.Empty;

      // Data for which IsDataValid returns false is not inserted, but the drag state is still
      // cleared below.
      if (IsDataValid(drgevent.Data))
      {
        // we get here when the drop is finished.  First, insert
        // our text
        InsertDragText(GetData(drgevent.Data), dragIndex);
      }

      Invalidate();
      onlyAllowCopyDrag = false;
      isDragging = false;
      dragIndex = 0;
      base.OnDragDrop(drgevent);
    }

    /// <summary>   Inserts the drag text. </summary>
    ///
    /// <param name="p">        The p. </param>
    /// <param name="dragIndex"> The drag index. </param>

    protected virtual void InsertDragText(string p, int dragIndex)
    {
      Focus();
      // Dropping at the end appends to Text; any other index inserts at that position by replacing
      // an empty selection there.
      if (dragIndex != Text.Length)
      {
        // dropping text before the end replaces an empty
        // selection at the drop index
        Select(dragIndex, 0);
        SelectedText = p;
      }
      else
      {
        Text += p;
      }

      Select();

      // set up the selection to point at the inserted text
      Select(dragIndex, p.Length);
    }

    #region custom methods
    /// <summary>   Processes the dialog key. </summary>
    ///
    /// <param name="keyData"> Information describing the key. </param>
    ///
    /// <returns>   True if it succeeds, false if it fails. </returns>

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Ctrl+A is handled here because the base text box does not always select all text on this
      // key.
      if (keyData == (Keys.A | Keys.Control))
      {
        SelectAll();
        return true;
      }
      return base.ProcessDialogKey(keyData);
    }

    /// <summary>   Notify drag begin. </summary>
    ///
    /// <param name="args"> The arguments. </param>

    protected virtual void NotifyDragBegin(DragDropTextBoxDragEventArgs args)
    {
      if (DragBegin != null)
      {
        DragBegin(this, args);
      }
    }

    /// <summary>   Notfiy drag end. </summary>
    ///
    /// <param name="args"> The arguments. </param>

    protected virtual void NotfiyDragEnd(DragDropTextBoxDragEventArgs args)
    {
      if (DragEnd != null)
      {
        DragEnd(this, args);
      }
    }


    /// <summary>   Query if the mouse is over selected text. </summary>
    ///
    /// <returns>   True if mouse over selected text, false if not. </returns>

    protected bool IsMouseOverSelectedText()
    {
      // this function checks to see if a mouse click is over
      // existing selected text.  It returns false if there isn't any
      // existing selected text.
      if (SelectionLength > 0 && Focused)
      {
        Point position = new Point(Control.MousePosition.X, Control.MousePosition.Y);
        position = this.PointToClient(position);
        int index = GetCharIndexFromPosition(position);

        // When the index is the last character, the whole text is measured to check whether the
        // pointer is actually past the end. The comparison adds this.Left, which is the control's
        // position within its parent, not a client coordinate.
        if (index == Text.Length - 1)
        {
          // The mouse may be past the end of the text while the index
          // still points at the last character.
          using (Graphics g = this.CreateGraphics())
          {
            SizeF size = g.MeasureString(Text, this.Font);
            if (position.X > this.Left + size.Width)
            {
              return false;
            }
          }
        }

        // The select point is outside the selected area
        if (index < SelectionStart || index > (SelectionStart + SelectionLength))
        {
          return false;
        }
        else
        {
          // The character rectangles are not exact, so the mouse may hit the
          // first selected character while it is just left of it.
          // If the index is at the start position and the position's X is less than the start position's X, 
          // then we assume this position is not located in the selection range.

          Point selStart = GetPositionFromCharIndex(index);
          // An index equal to the selection start counts as inside only if the pointer is no more
          // than 1 pixel to the left of that character.
          return index > SelectionStart || position.X >= selStart.X - 1;
        }
      }
      return false;
    }
    #endregion

    /// <summary>   Query if 'data' is data valid. </summary>
    ///
    /// <param name="data"> The data. </param>
    ///
    /// <returns>   True if data valid, false if not. </returns>

    protected virtual bool IsDataValid(IDataObject data)
    {
      return data.GetDataPresent(typeof(string));

    }

    /// <summary>   Gets a data. </summary>
    ///
    /// <param name="data"> The data. </param>
    ///
    /// <returns>   The data. </returns>

    protected virtual string GetData(IDataObject data)
    {
      return (string)data.GetData(typeof(string));
    }

    /// <summary>   Executes the draw caption text action. </summary>
    ///
    /// <param name="g"> A Graphics to process. </param>

    protected virtual void OnDrawCaptionText(Graphics g)
    {
      SizeF size = g.MeasureString(captionText, this.Font);
      // The caption is centred using the control's full Width and Height, not the client area.
      float xpos = (this.Width / 2) - (size.Width / 2);
      float ypos = (this.Height / 2) - (size.Height / 2);

      using (Brush b = new SolidBrush(captionTextColor))
      {
        g.DrawString(captionText, this.Font, b, xpos, ypos);
      }
    }

    /// <summary>   Executes the text changed action. </summary>
    ///
    /// <param name="e"> Event data. </param>

    protected override void OnTextChanged(EventArgs e)
    {
      // Emptying the text forces an immediate repaint, so the caption shows up at once.
      if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(captionText))
      {
        Refresh();
      }
      base.OnTextChanged(e);
    }

    /// <summary> Query if the text box is empty. </summary>
    ///
    /// <returns>   True if the text box is empty, false if not. </returns>

    protected virtual bool IsTextBoxEmpty()
    {
      return string.IsNullOrEmpty(Text);
    }
  }
}
