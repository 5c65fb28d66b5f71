/*
 * Hosts a vertical list of MultivaluedItem child controls and exposes their values as a string
 * array through Values. Each item wraps a control from CreateValueControl, and the order of
 * Controls is the list order. UpdateLayout stacks the items with fixed spacing and sets each
 * item's tab order and move flags. When AutomaticallyAddNewRow is on, CheckForDefaultItem keeps an
 * empty entry row at the end, and Values leaves that row out. Items are reordered by MoveUp,
 * MoveDown or a drag from StartDragMove to EndDragMove, and OnPaint draws the drop line while a
 * drag is running. Value controls that implement IValueControl report commits, edits and keys
 * back, which drive validation, new-row creation and Enter navigation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.UI
{
  /// <summary>
  /// A control for entering a list of values. Values can be added, deleted and reordered.
  /// You can set the type of value used (eg. text or numbers) by overriding CreateValueControl
  /// </summary>
  public class MultivaluedControl : RtlUserControl
  {
    #region IValueControl
    /// <summary>
    /// A value control must implement this for the container to receive its commits, edits and
    /// keys. A control that does not implement it is still hosted, but no handlers are attached to
    /// it.
    /// </summary>
    public interface IValueControl
    {
      event EventHandler<ChangedEventArgs<string>> ValueCommitted;
      event EventHandler ValueModified;
      event KeyEventHandler KeyPressed;
      string Value { get; set; }
      /// <summary>
      /// CreateNewItem sets this to the owning item and Delete clears it. ValueControl_KeyPressed
      /// uses it to find the item's index.
      /// </summary>
      MultivaluedItem Parent { get; set; }
    }
    #endregion

    #region Constants

    /// <summary>
    /// Vertical gap in pixels between neighbouring items, used by both GetSuggestedHeight and
    /// UpdateLayout.
    /// </summary>
    private const int ItemSpacing = 4;

    #endregion

    #region Fields

    private bool allowReordering = true;
    /// <summary>
    /// True while the Values setter rebuilds the list. It stops layout in UpdateLayout, ItemRemoved
    /// in Delete and row creation in CheckForDefaultItem, so that a single layout runs at the end.
    /// </summary>
    private bool loadingValues;
    /// <summary>
    /// Set only between StartDragMove and EndDragMove, and tested by IsDragMoveInProgress.
    /// </summary>
    private MultivaluedItem draggedItem;
    private bool readOnly;
    private bool leaveSpaceForHiddenDeleteButton;
    private bool hasControlLeftMargin = true;
    private bool automaticallyAddNewRow = true;
    private bool autoSizeHeight = false;
    /// <summary>
    /// Height seen at the last resize, reported as the old value in HeightChanged.
    /// </summary>
    private int previousHeight;
    private IContainer components;
    private ContextMenuStrip uxValidationMenu;
    private ToolStripMenuItem uxValidationMenuItem;
    #endregion

    #region Events

    public event EventHandler ItemAdded;
    public event EventHandler ItemRemoved;
    public event EventHandler ItemsReordered;
    public event EventHandler ItemTextChanged;
    public event EventHandler<ChangedEventArgs<string>> ItemValueChanged;
    public event EventHandler<ChangedEventArgs<int>> HeightChanged;

    #endregion

    #region Constructors

    public MultivaluedControl()
    {
      InitializeComponent();
      DoubleBuffered = true;
    }

    #endregion

    #region Properties

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string[] Values
    {
      get
      {
        List<string> result = new List<string>();
        for (int i = 0; i < Controls.Count; i++)
        {
          MultivaluedItem item = (MultivaluedItem)Controls[i];
          // Only the last item is skipped, and only when it still holds a default value while auto
          // new rows are on. For example, items "a", "b", "" give {"a","b"}, but an empty item in
          // the middle is returned as "".
          if (!AutomaticallyAddNewRow || i != Controls.Count - 1 || !IsItemValueDefault(item))
          {
            result.Add(item.Value);
          }
        }
        return result.ToArray();

      }
      set
      {
        loadingValues = true;
        SuspendLayout();
        // The items are copied into an ArrayList because Delete removes them from Controls during
        // the loop.
        foreach (MultivaluedItem item in new ArrayList(Controls))
        {
          // Because loadingValues is set, Delete here does no layout and raises no ItemRemoved.
          Delete(item);
        }
        if (value != null && value.Length > 0)
        {
          foreach (string s in value)
          {
            // CreateNewItem raises no ItemAdded, so loading values fires no add events.
            CreateNewItem(s);
          }
        }

        if (AutomaticallyAddNewRow)
        {
          // When read-only, a blank row is added only if there are no values, so the control is
          // not left empty. An editable control always gets the trailing entry row.
          if (!ReadOnly || value == null || value.Length == 0)
          {
            CreateNewItem(string.Empty);
          }
        }
        loadingValues = false;
        // Runs the deferred layout now that loadingValues is cleared.
        UpdateLayout();
        ResumeLayout(true);
      }
    }

    public bool ReadOnly
    {
      get
      {
        return readOnly;
      }
      set
      {
        if (readOnly != value)
        {
          readOnly = value;
          foreach (object control in Controls)
          {
            ((MultivaluedItem)control).ReadOnly = readOnly;
          }
          if (!readOnly)
          {
            // Switching to editable restores the trailing empty row if the last item holds a
            // value.
            CheckForDefaultItem();
          }
          else
          {
            // Switching to read-only removes the trailing new row, unless it is the only item.
            if (Controls.Count > 1)
            {
              MultivaluedItem item = (MultivaluedItem)Controls[Controls.Count - 1];
              if (item.IsNewRow)
              {
                Delete(item);
              }
            }
          }
        }
      }
    }

    public bool AllowReordering
    {
      get
      {
        return allowReordering;
      }
      set
      {
        if (allowReordering != value)
        {
          allowReordering = value;
          foreach (object control in Controls)
          {
            ((MultivaluedItem)control).AllowReordering = value;
          }
        }
      }
    }

    public bool LeaveSpaceForHiddenDeleteButton
    {
      get
      {
        return leaveSpaceForHiddenDeleteButton;
      }
      set
      {
        if (leaveSpaceForHiddenDeleteButton != value)
        {
          leaveSpaceForHiddenDeleteButton = value;
          foreach (object control in Controls)
          {
            ((MultivaluedItem)control).LeaveSpaceForHiddenDeleteButton = value;
          }
        }
      }
    }

    public bool HasControlLeftMargin
    {
      get
      {
        return hasControlLeftMargin;
      }
      set
      {
        if (hasControlLeftMargin != value)
        {
          hasControlLeftMargin = value;
          foreach (object control in Controls)
          {
            ((MultivaluedItem)control).HasControlLeftMargin = value;
          }
        }
      }
    }

    public bool AutoSizeHeight
    {
      get { return autoSizeHeight; }
      set
      {
        if (autoSizeHeight != value)
        {
          autoSizeHeight = value;
          // Lays out again so that Height follows the content straight away.
          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// When true, Enter on the last item jumps to the first and Shift+Enter on the first jumps to
    /// the last. When false, those keys are left unhandled at the ends.
    /// </summary>
    public bool WrapEnterKeyNavigation { get; set; }

    public MultivaluedItem FirstItem
    {
      get
      {
        if (Controls.Count > 0)
        {
          return (MultivaluedItem)Controls[0];
        }
        else
        {
          return null;
        }
      }
    }

    public MultivaluedItem LastItem
    {
      get
      {
        if (Controls.Count > 0)
        {
          return (MultivaluedItem)Controls[Controls.Count - 1];
        }
        else
        {
          return null;
        }
      }
    }

    public bool AutomaticallyAddNewRow
    {
      get { return automaticallyAddNewRow; }
      set
      {
        if (automaticallyAddNewRow != value)
        {
          automaticallyAddNewRow = value;
          if (automaticallyAddNewRow)
          {
            // Turning the option on appends an empty row if the last item holds a value.
            CheckForDefaultItem();
          }
          else
          {
            // Turning it off removes the last item if it is empty, even when it is the only item.
            if (Controls.Count > 0)
            {
              MultivaluedItem lastItem = (MultivaluedItem)Controls[Controls.Count - 1];
              if (IsItemValueDefault(lastItem))
              {
                Delete(lastItem);
              }
            }
          }
        }
      }
    }

    #endregion

    #region Public Methods

    public void MoveDown(MultivaluedItem item)
    {
      int index = Controls.IndexOf(item);
      // Only the end of the list is checked here. If a value ends up last, CheckForDefaultItem
      // then appends a fresh empty row.
      if (index < Controls.Count - 1)
      {
        // The hook runs while Controls still holds the old order.
        OnBeforeItemMoved(item, index + 1);
        // SetChildIndex changes the position in Controls, and that position is what Values and
        // UpdateLayout read.
        Controls.SetChildIndex(item, index + 1);
        UpdateLayout();
        OnItemsReordered();
        CheckForDefaultItem();
      }
    }

    public void MoveUp(MultivaluedItem item)
    {
      int index = Controls.IndexOf(item);
      if (index > 0)
      {
        OnBeforeItemMoved(item, index - 1);
        Controls.SetChildIndex(item, index - 1);
        UpdateLayout();
        OnItemsReordered();
        CheckForDefaultItem();
      }
    }

    /// <summary>
    /// Adds up the item heights plus the spacing between them, without the top margin that
    /// UpdateLayout adds. For example, three 20-pixel items give 20*3 + 4*2 = 68.
    /// </summary>
    public virtual int GetSuggestedHeight()
    {
      int result = 0;
      for (int i = 0; i < Controls.Count; ++i)
      {
        MultivaluedItem item = (MultivaluedItem)Controls[i];
        result += item.Height;

        if (i < Controls.Count - 1)
        {
          result += ItemSpacing;
        }
      }
      return result;
    }

    public virtual void AddNew(string value)
    {
      // Unlike CreateNewItem alone, this raises ItemAdded.
      MultivaluedItem item = CreateNewItem(value);
      OnItemAdded(item);
      UpdateLayout();
    }

    public virtual void Delete(MultivaluedItem item)
    {
      OnBeforeItemRemoved(item);

      // Focus moves to the next item, or to the previous one if this item is last. This happens
      // before the item is removed and disposed.
      MultivaluedItem next = GetNextItem(item, false, false);
      if (next == null)
      {
        next = GetNextItem(item, false, true);
      }
      SelectItem(next);

      // The handlers are detached so that the disposed item's value control no longer calls back
      // into this control.
      item.MouseMove -= new MouseEventHandler(Item_MouseMove);
      if (item.ValueControl is IValueControl)
      {
        ((IValueControl)item.ValueControl).ValueCommitted -= new EventHandler<ChangedEventArgs<string>>(ValueControl_ValueCommitted);
        ((IValueControl)item.ValueControl).ValueModified -= new EventHandler(ValueControl_ValueModified);
        ((IValueControl)item.ValueControl).KeyPressed -= new KeyEventHandler(ValueControl_KeyPressed);
        ((IValueControl)item.ValueControl).Parent = null;
      }
      Controls.Remove(item);
      item.Dispose();

      // During a Values reload, layout is deferred and ItemRemoved is not raised.
      if (!loadingValues)
      {
        UpdateLayout();
        OnItemRemoved();
      }
    }

    public void ShowError(MultivaluedItem item, Rectangle errorButtonBounds)
    {
      uxValidationMenuItem.Text = item.ValidationError;
      // In left-to-right layout the menu opens under the button's left edge, and in right-to-left
      // layout under its right edge. The coordinates are relative to the item.
      int posX = (RightToLeft == RightToLeft.No) ? errorButtonBounds.Left : errorButtonBounds.Right;
      int posY = errorButtonBounds.Bottom;
      uxValidationMenu.Show(item, posX, posY);
    }

    public bool IsDragMoveInProgress()
    {
      return (draggedItem != null);
    }

    public void StartDragMove(MultivaluedItem item)
    {
      draggedItem = item;
      Invalidate();
    }

    public void EndDragMove(Point point, bool cancel)
    {
      // A cancelled drag, or a drop above or below the control, leaves the order unchanged.
      if (!cancel && point.Y > 0 && point.Y < this.Height)
      {
        int newIndex = GetDropIndex(point.Y);
        int currentIndex = Controls.IndexOf(draggedItem);
        if (newIndex >= 0 && newIndex != currentIndex)
        {
          // GetDropIndex returns a gap index, meaning "insert before item i". A drop into the gap
          // just below the dragged item (newIndex == currentIndex + 1) is its current position.
          if (!(currentIndex <= newIndex && currentIndex == newIndex - 1))
          {
            // Taking the item out shifts the later items up by one, so the target shrinks by one.
            // For example, an item at 1 dropped in gap 4 ends at index 3.
            if (currentIndex < newIndex)
            {
              newIndex--;
            }
            OnBeforeItemMoved(draggedItem, newIndex);
            Controls.SetChildIndex(draggedItem, newIndex);
            UpdateLayout();
            OnItemsReordered();
            CheckForDefaultItem();
          }
        }
      }
      // The drag state is cleared whether or not anything moved, and the repaint removes the drop
      // line.
      draggedItem = null;
      Invalidate();
    }

    public virtual void SelectNextItem(MultivaluedItem origin, bool wrap, bool previous)
    {
      MultivaluedItem next = GetNextItem(origin, wrap, previous);
      SelectItem(next);
    }

    /// <summary>
    /// Returns null at either end unless wrap is set. For example, with 3 items and origin at index
    /// 2 going forward, wrap gives index 0 and no wrap gives null.
    /// </summary>
    public virtual MultivaluedItem GetNextItem(MultivaluedItem origin, bool wrap, bool previous)
    {
      int currentIndex = Controls.IndexOf(origin);
      int count = Controls.Count;

      int nextIndex = -1;
      if (previous)
      {
        if (currentIndex == 0)
        {
          if (wrap)
          {
            nextIndex = count - 1;
          }
        }
        else
        {
          nextIndex = currentIndex - 1;
        }
      }
      else
      {
        if (currentIndex == count - 1)
        {
          if (wrap)
          {
            nextIndex = 0;
          }
        }
        else
        {
          nextIndex = currentIndex + 1;
        }
      }

      if (nextIndex != -1)
      {
        return (MultivaluedItem)Controls[nextIndex];
      }

      return null;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Focus goes to the value control, not to the item. A null item is ignored, so callers can
    /// pass a GetNextItem result directly.
    /// </summary>
    protected virtual void SelectItem(MultivaluedItem item)
    {
      if (item != null)
      {
        item.ValueControl.Focus();
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // While dragging, the control repaints so the drop line follows the cursor.
      if (IsDragMoveInProgress())
      {
        Invalidate();
      }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      if (IsDragMoveInProgress())
      {
        Invalidate();
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      if (IsDragMoveInProgress())
      {
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (IsDragMoveInProgress())
      {
        // Paint has no mouse arguments, so the screen cursor position is converted to client
        // coordinates.
        Point point = PointToClient(Cursor.Position);
        int index = GetDropIndex(point.Y);
        if (index >= 0)
        {
          if (index < Controls.Count)
          {
            // The line is drawn 3 pixels above the target item's top. This is why UpdateLayout
            // leaves a 3-pixel top margin when reordering is allowed.
            e.Graphics.FillRectangle(Brushes.DarkGray, new Rectangle(0, Controls[index].Top - 3, Width, 2));
          }
          else if (index == Controls.Count)
          {
            // An index equal to Count means after the last item, so the line is drawn just below
            // that item's bottom.
            e.Graphics.FillRectangle(Brushes.DarkGray, new Rectangle(0, Controls[index - 1].Bottom + 1, Width, 2));
          }
        }
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // HeightChanged is raised only when the height actually changes. Width changes are ignored.
      if (previousHeight != Height)
      {
        OnHeightChanged();
        previousHeight = Height;
      }
    }

    protected virtual void OnHeightChanged()
    {
      if (HeightChanged != null)
      {
        // previousHeight still holds the old height, because OnResize updates it only after this
        // call.
        HeightChanged(this, new ChangedEventArgs<int>(previousHeight, Height));
      }
    }

    /// <summary>
    /// Create and return a new control which allows the user to enter a value.
    /// Must return IValueControl
    /// </summary>
    protected virtual Control CreateValueControl()
    {
      // The base returns null, and CreateNewItem reads the returned control's Height, so derived
      // classes supply the real control here.
      return null;
    }

    /// <summary>
    /// Create and return a new MultivaluedItem object.
    /// Derived from MultivaluedItem
    /// </summary>
    protected virtual MultivaluedItem CreateMultivaluedItem()
    {
      return new MultivaluedItem();
    }

    protected virtual MultivaluedItem CreateNewItem(string value)
    {
      MultivaluedItem item = CreateMultivaluedItem();
      item.ValueControl = CreateValueControl();
      item.Value = value;

      // The container's current settings are copied so that new items match the existing ones.
      item.ReadOnly = ReadOnly;
      item.AllowReordering = AllowReordering;
      item.LeaveSpaceForHiddenDeleteButton = LeaveSpaceForHiddenDeleteButton;
      item.HasControlLeftMargin = HasControlLeftMargin;
      item.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
      // The item takes the full client width, and its left and right anchors keep it stretched
      // when the control resizes.
      item.Width = ClientSize.Width;
      item.Height = item.ValueControl.Height;

      item.MouseMove += Item_MouseMove;
      // Only IValueControl implementations get a parent link and handlers.
      if (item.ValueControl is IValueControl)
      {
        ((IValueControl)item.ValueControl).Parent = item;
        ((IValueControl)item.ValueControl).ValueCommitted += new EventHandler<ChangedEventArgs<string>>(ValueControl_ValueCommitted);
        ((IValueControl)item.ValueControl).ValueModified += new EventHandler(ValueControl_ValueModified);
        ((IValueControl)item.ValueControl).KeyPressed += new KeyEventHandler(ValueControl_KeyPressed);
      }

      // Controls.Add appends the item, so it becomes the last item in the list.
      Controls.Add(item);
      // Validation runs once at creation, so the item's error state matches its starting value.
      Validate(item);
      UpdateLayout();
      return item;
    }

    /// <summary>
    /// The base clears the error. Overrides set ValidationError, which ShowError displays.
    /// </summary>
    protected virtual void Validate(MultivaluedItem item)
    {
      item.ValidationError = string.Empty;
    }

    /// <summary>
    /// Empty hook, called before the reorder by MoveUp, MoveDown and EndDragMove.
    /// </summary>
    protected virtual void OnBeforeItemMoved(MultivaluedItem item, int proposedIndex)
    {
    }

    protected virtual void OnItemsReordered()
    {
      if (ItemsReordered != null)
      {
        ItemsReordered(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Item-aware hook that forwards to the parameterless event raiser.
    /// </summary>
    protected virtual void OnItemAdded(MultivaluedItem item)
    {
      OnItemAdded();
    }

    protected virtual void OnItemAdded()
    {
      if (ItemAdded != null)
      {
        ItemAdded(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called at the start of Delete, while the item is still in Controls. This includes Values
    /// reloads and Dispose.
    /// </summary>
    protected virtual void OnBeforeItemRemoved(MultivaluedItem item)
    {
    }

    protected virtual void OnItemRemoved()
    {
      if (ItemRemoved != null)
      {
        ItemRemoved(this, EventArgs.Empty);
      }
    }

    protected virtual void OnItemValueChanged(object sender, ChangedEventArgs<string> e)
    {
      if (ItemValueChanged != null)
      {
        ItemValueChanged(sender, e);
      }
    }

    protected virtual void OnItemTextChanged(object sender, EventArgs e)
    {
      if (ItemTextChanged != null)
      {
        ItemTextChanged(sender, e);
      }
    }

    /// <summary>
    /// Returns the gap index from 0 to Count where a dropped item would go, splitting at each
    /// item's vertical midpoint, or -1. For example, items at tops 3 and 27 with height 20 have
    /// midpoints 13 and 37. Then y=10 gives 0, y=20 gives 1, and y=40 gives 2, or -1 if the last
    /// item is the new row.
    /// </summary>
    protected int GetDropIndex(int y)
    {
      int prev = -1;
      // The extra pass covers the gap after the last item.
      for (int i = 0; i <= Controls.Count; i++) // note the <=
      {
        if (i < Controls.Count)
        {
          int next = Controls[i].Top + Controls[i].Height / 2;
          if (y > prev && y <= next)
          {
            prev = next;
            return i;
          }
          prev = next;
        }
        else if (y > prev && !((MultivaluedItem)Controls[i - 1]).IsNewRow)
        {
          return i;
        }
      }
      return -1;
    }

    protected void UpdateLayout()
    {
      if (!loadingValues)
      {
        // A trailing empty item counts as the entry row only when auto new rows are on.
        bool hasDefaultLastItem = false;
        if (Controls.Count > 0 && AutomaticallyAddNewRow)
        {
          hasDefaultLastItem = IsItemValueDefault((MultivaluedItem)Controls[Controls.Count - 1]);
        }

        // The 3-pixel top margin, used when reordering is allowed, makes room for the drop line
        // that OnPaint draws 3 pixels above the first item.
        int sumY = AllowReordering ? 3 : 0;
        // Item Top values are in scrolled client coordinates, so the current scroll value is
        // subtracted.
        int scrollOffset = (VerticalScroll.Visible) ? VerticalScroll.Value : 0;
        Dictionary<Control, int> topValues = new Dictionary<Control, int>();

        for (int i = 0; i < Controls.Count; i++)
        {
          MultivaluedItem item = (MultivaluedItem)Controls[i];
          topValues[item] = sumY - scrollOffset;
          item.TabIndex = i;

          item.CanMoveUp = (i > 0);
          // With an entry row present, the last real value sits at Count-2 and cannot move down
          // past it. For example, with 4 items including the entry row, indices 0 and 1 can move
          // down and index 2 cannot.
          item.CanMoveDown = (i < Controls.Count - ((hasDefaultLastItem) ? 2 : 1));
          sumY += item.Height;

          if (i < Controls.Count - 1)
          {
            sumY += ItemSpacing;
            item.IsNewRow = false;
          }
          else
          {
            item.IsNewRow = hasDefaultLastItem;
            item.CanMoveUp = hasDefaultLastItem || (!AutomaticallyAddNewRow && (i > 0));
          }
        }

        // When the content is shorter than the control, items are placed before AutoSizeHeight
        // shrinks it. Otherwise the height changes first and the items are placed afterwards.
        bool changedScroll = Height > sumY;
        if (changedScroll)
        {
          SuspendLayout();
          for (int i = 0; i < Controls.Count; i++)
          {
            MultivaluedItem item = (MultivaluedItem)Controls[i];
            item.Top = topValues[item];
          }
          ResumeLayout(true);
        }
        if (AutoSizeHeight)
        {
          // sumY includes the top margin but no bottom margin.
          Height = sumY;
        }

        if (!changedScroll)
        {
          SuspendLayout();
          for (int i = 0; i < Controls.Count; i++)
          {
            MultivaluedItem item = (MultivaluedItem)Controls[i];
            item.Top = topValues[item];
          }
          ResumeLayout(true);
        }
      }
    }

    /// <summary>
    /// Null and empty both count as default. Derived classes override this when their values have
    /// another default.
    /// </summary>
    protected virtual bool IsItemValueDefault(MultivaluedItem item)
    {
      return string.IsNullOrEmpty(item.Value);
    }

    protected void CheckForDefaultItem()
    {
      // Does nothing during a reload, when read-only, when auto new rows are off, or when the list
      // is empty.
      if (Controls.Count > 0 && !loadingValues && !ReadOnly && AutomaticallyAddNewRow)
      {
        MultivaluedItem lastItem = (MultivaluedItem)Controls[Controls.Count - 1];
        if (!IsItemValueDefault(lastItem))
        {
          // Unlike the reload path, this raises ItemAdded and scrolls the new row into view.
          MultivaluedItem newItem = CreateNewItem(string.Empty);
          OnItemAdded(newItem);
          ScrollControlIntoView(newItem);
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null) components.Dispose();
        draggedItem = null;
        // Each item is deleted, which detaches its handlers and disposes it. Since loadingValues
        // is not set, layout runs and ItemRemoved is raised for each item.
        foreach (MultivaluedItem item in new ArrayList(Controls))
        {
          Delete(item);
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Private Methods

    private void Item_MouseMove(object sender, MouseEventArgs e)
    {
      if (IsDragMoveInProgress())
      {
        Invalidate();
      }
    }

    private void ValueControl_ValueCommitted(object sender, ChangedEventArgs<string> e)
    {
      // The change event is raised before validation. Because handlers may dispose the control, it
      // is checked before its Parent is used.
      OnItemValueChanged(sender, e);
      if (!((Control)sender).IsDisposed)
      {
        // This is the WinForms Parent, which for a hosted value control is its MultivaluedItem.
        Control parent = ((Control)sender).Parent;
        if (parent != null)
        {
          Validate((MultivaluedItem)parent);
        }
      }
    }

    private void ValueControl_ValueModified(object sender, EventArgs e)
    {
      // Typing into the entry row gives it a value, so a fresh empty row is appended at once.
      CheckForDefaultItem();
      OnItemTextChanged(sender, e);
    }

    private void ValueControl_KeyPressed(object sender, KeyEventArgs e)
    {
      if (!e.Handled)
      {
        MultivaluedItem current = ((IValueControl)sender).Parent;
        int index = Controls.IndexOf(current);
        int count = Controls.Count;

        if (e.KeyData == Keys.Enter)
        {
          // Enter moves forward. Wrapping happens only with WrapEnterKeyNavigation, since
          // otherwise the last item is excluded. For example, with 3 items, index 2 and wrapping
          // off, the key is left unhandled.
          if (WrapEnterKeyNavigation || index < count - 1)
          {
            MultivaluedItem next = GetNextItem(current, true, false);
            SelectItem(next);
            e.Handled = true;
          }
          else
          {
            // Leaving Handled false lets other handlers process the key.
            e.Handled = false;
          }
        }
        else if (e.KeyData == (Keys.Shift | Keys.Enter))
        {
          if (WrapEnterKeyNavigation || index > 0)
          {
            MultivaluedItem previous = GetNextItem(current, true, true);
            SelectItem(previous);
            e.Handled = true;
          }
          else
          {
            e.Handled = false;
          }
        }
      }
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Sets up the single-item context menu that ShowError fills with the validation message, and
    /// turns on AutoScroll, whose scroll offset UpdateLayout subtracts when placing items.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      uxValidationMenu = new ThemedContextMenuStrip(components);
      uxValidationMenuItem = new ToolStripMenuItem();
      uxValidationMenu.SuspendLayout();
      SuspendLayout();
      // 
      // uxValidationMenu
      // 
      uxValidationMenu.Items.AddRange(new ToolStripItem[] { uxValidationMenuItem });
      uxValidationMenu.Name = "uxValidationMenu";
      uxValidationMenu.ShowImageMargin = false;
      uxValidationMenu.Size = new Size(137, 48);
      // 
      // uxValidationMenuItem
      // 
      uxValidationMenuItem.Name = "uxValidationMenuItem";
      uxValidationMenuItem.Size = new Size(161, 22);
      uxValidationMenuItem.Text = "[error goes here]";
      // 
      // MultivaluedControl
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      AutoScroll = true;
      Name = "MultivaluedControl";
      Size = new Size(278, 118);
      uxValidationMenu.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion
  }
}
