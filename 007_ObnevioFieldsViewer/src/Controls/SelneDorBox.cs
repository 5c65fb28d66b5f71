namespace Obnevio.FieldsViewer.Controls
{
  using System;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Drawing;
  using System.Security.Permissions;
  using System.Windows.Forms;
  using Obnevio.FieldsViewer.Controls.Interfaces;
  using Obnevio.FieldsViewer.Properties;

  /// <summary>
  /// Custom TextBox class for module.
  /// </summary>
  internal class SelneDorBox : TextBox, ISupportEditMenu, IContextMenuHandler
  {
    #region Member variables

    /// <summary>
    /// Whether to use the internal context menu.
    /// </summary>
    private bool useInternalContextMenu;

    #endregion

    #region Static member variables

    /// <summary>
    /// Internal context menu.  Available through the InternalContextMenu property.
    /// </summary>
    private static RtlContextMenu uxContextMenu;

    /// <summary>
    /// Undo.
    /// </summary>
    private static ToolStripMenuItem uxUndo;

    /// <summary>
    /// Separator.
    /// </summary>
    private static ToolStripSeparator uxSeparatorForUndo;

    /// <summary>
    /// Cut.
    /// </summary>
    private static ToolStripMenuItem uxCut;

    /// <summary>
    /// Copy.
    /// </summary>
    private static ToolStripMenuItem uxCopy;

    /// <summary>
    /// Paste.
    /// </summary>
    private static ToolStripMenuItem uxPaste;

    /// <summary>
    /// Delete.
    /// </summary>
    private static ToolStripMenuItem uxDelete;

    /// <summary>
    /// Separator.
    /// </summary>
    private static ToolStripSeparator uxSeparatorForSelectAll;

    /// <summary>
    /// Select All.
    /// </summary>
    private static ToolStripMenuItem uxSelectAll;

    /// <summary>
    /// A dummy ContextMenuStrip to assign to derived classes to override their
    /// context menu behavior.
    /// </summary>
    private static ContextMenuStrip dummyContextMenu;

    /// <summary>
    /// Default context menu items.
    /// </summary>
    private static ReadOnlyCollection<ToolStripItem> defaultContextMenuItems;

    #endregion

    #region Member fields

    /// <summary>
    /// Remember whether the text property has been set in an
    /// undoable action.
    /// </summary>
    private bool textWasInserted;

    /// <summary>
    /// Indicate whether we are currently setting the text property.
    /// </summary>
    private bool textPropertyIsBeingSet;

    /// <summary>
    /// Remember the previous value of the Text property.
    /// </summary>
    private string previousText = string.Empty;

    /// <summary>
    /// Whether or not to disable keyboard shortcuts.
    /// </summary>
    private bool enableKeyboardShortcuts = true;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the SelneDorBox class.
    /// </summary>
    public SelneDorBox()
    {
      // The field starts false, so this assigns the dummy menu. Because that menu cancels its own
      // opening, the native TextBox menu never shows, and a right-click shows the shared internal
      // menu instead.
      this.UseInternalContextMenu = true;
    }

    #endregion

    #region Public overridden properties

    /// <summary>
    /// Gets or sets the text value of the control.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Text is the correct name for this property.")]
    public override string Text
    {
      get
      {
        return base.Text;
      }

      set
      {
        // Only real changes are recorded, so assigning the same text keeps the earlier undo state.
        if (base.Text != value)
        {
          // The flag is raised before base.Text is assigned because that assignment raises
          // TextChanged. There the flag stops the insert marker from being cleared.
          this.textPropertyIsBeingSet = true;
          this.previousText = base.Text;
          this.textWasInserted = true;
          base.Text = value;
          this.textPropertyIsBeingSet = false;
        }
      }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets a value indicating whether the control should use its own context menu.
    /// </summary>
    [DefaultValue(true)]
    public bool UseInternalContextMenu
    {
      get
      {
        return this.useInternalContextMenu;
      }

      set
      {
        if (this.useInternalContextMenu != value)
        {
          this.useInternalContextMenu = value;
          if (this.useInternalContextMenu)
          {
            this.ContextMenuStrip = DummyContextMenu;
          }
          else
          {
            this.ContextMenuStrip = null;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether keyboard shortcuts should be processed.
    /// </summary>
    [DefaultValue(true)]
    public bool EnableKeyboardShortcuts
    {
      get
      {
        return this.enableKeyboardShortcuts;
      }

      set
      {
        this.enableKeyboardShortcuts = value;
      }
    }

    /// <summary>
    /// Gets the context menu to be used when editing text with this control.
    /// </summary>
    [DefaultValue(null)]
    public static RtlContextMenu InternalContextMenu
    {
      get
      {
        // The menu is built once and shared by every instance. Context is set to the owning
        // control before each show so the static handlers can route to it.
        if (uxContextMenu == null)
        {
          uxContextMenu = new RtlContextMenu();
          uxContextMenu.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
          uxContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);

          // ToBitmap makes a separate bitmap, so the icon can be disposed right away.
          using (Icon icon = new Icon(Resources.UndoIcon, new Size(16, 16)))
          {
            uxUndo = new ToolStripMenuItem(Resources.Undo, icon.ToBitmap());
          }

          uxSeparatorForUndo = new ToolStripSeparator();

          using (Icon icon = new Icon(Resources.CutIcon, new Size(16, 16)))
          {
            uxCut = new ToolStripMenuItem(Resources.Cut, icon.ToBitmap());
          }

          using (Icon icon = new Icon(Resources.CopyIcon, new Size(16, 16)))
          {
            uxCopy = new ToolStripMenuItem(Resources.Copy, icon.ToBitmap());
          }

          using (Icon icon = new Icon(Resources.PasteIcon, new Size(16, 16)))
          {
            uxPaste = new ToolStripMenuItem(Resources.Paste, icon.ToBitmap());
          }

          using (Icon icon = new Icon(Resources.DeleteIcon, new Size(16, 16)))
          {
            uxDelete = new ToolStripMenuItem(Resources.Delete1, icon.ToBitmap());
          }

          uxSeparatorForSelectAll = new ToolStripSeparator();
          uxSelectAll = new ToolStripMenuItem(Resources.SelectAll);

          uxContextMenu.Items.Add(uxUndo);
          uxContextMenu.Items.Add(uxSeparatorForUndo);
          uxContextMenu.Items.Add(uxCut);
          uxContextMenu.Items.Add(uxCopy);
          uxContextMenu.Items.Add(uxPaste);
          uxContextMenu.Items.Add(uxDelete);
          uxContextMenu.Items.Add(uxSeparatorForSelectAll);
          uxContextMenu.Items.Add(uxSelectAll);

          // DefaultContextMenuItems returns null until this getter has run once.
          defaultContextMenuItems = new ReadOnlyCollection<ToolStripItem>(new System.Collections.Generic.List<ToolStripItem>() {
            uxUndo, uxSeparatorForUndo, uxCut, uxCopy, uxPaste, uxDelete, uxSeparatorForSelectAll, uxSelectAll });
        }

        foreach (ToolStripItem item in uxContextMenu.Items)
        {
          // Applied on every read, so items added later by derived controls get the same spacing.
          item.Padding = new Padding(0, 3, 0, 3);
        }

        return uxContextMenu;
      }
    }

    /// <summary>
    /// Gets the default context menu items from the internal menu.
    /// </summary>
    protected static ReadOnlyCollection<ToolStripItem> DefaultContextMenuItems
    {
      get
      {
        return defaultContextMenuItems;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the image margin should be displayed on all items of the internal context menu.
    /// </summary>
    protected virtual bool ShowIconsOnInternalContextMenu
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets the dummy context menu strip.
    /// </summary>
    [Browsable(false)]
    private static ContextMenuStrip DummyContextMenu
    {
      get
      {
        if (dummyContextMenu == null)
        {
          // Its Opening handler always cancels, so this menu never appears.
          dummyContextMenu = new ContextMenuStrip();
          dummyContextMenu.Opening += new CancelEventHandler(DummyContextMenu_Opening);
        }

        return dummyContextMenu;
      }
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Check if undo is supported.
    /// </summary>
    /// <returns>True if it is.</returns>
    public virtual bool CanUndo()
    {
      // True after a change made from code, even when the native TextBox has nothing to undo.
      return (!this.ReadOnly && this.textWasInserted) || base.CanUndo;
    }

    /// <summary>
    /// Check if redo is supported.
    /// </summary>
    /// <returns>True if it is.</returns>
    public bool CanRedo()
    {
      return false;
    }

    /// <summary>
    /// Check if cut is supported.
    /// </summary>
    /// <returns>True if it is.</returns>
    public bool CanCut()
    {
      return !this.ReadOnly && !string.IsNullOrEmpty(this.SelectedText);
    }

    /// <summary>
    /// Check if copy is supported.
    /// </summary>
    /// <returns>True if it is.</returns>
    public bool CanCopy()
    {
      return !string.IsNullOrEmpty(this.SelectedText);
    }

    /// <summary>
    /// Check if paste is supported.
    /// </summary>
    /// <returns>True if it is.</returns>
    public bool CanPaste()
    {
      return !this.ReadOnly && Clipboard.ContainsText();
    }

    /// <summary>
    /// Check if delete is supported.
    /// </summary>
    /// <returns>True if it is.</returns>
    public bool CanDelete()
    {
      if (this.SelectionLength == 0)
      {
        // With no selection, Delete removes the character after the caret, so one must exist.
        return !this.ReadOnly && this.SelectionStart < this.Text.Length;
      }
      else
      {
        return this.CanCut();
      }
    }

    /// <summary>
    /// Check if select all is supported.
    /// </summary>
    /// <returns>True if it is.</returns>
    public bool CanSelectAll()
    {
      // False only when the whole text is already selected. That includes an empty box with the
      // caret at 0.
      return this.SelectionStart != 0 || this.SelectionLength != this.Text.Length;
    }

    /// <summary>
    /// Perform an undo operation if possible.
    /// </summary>
    public void Undo()
    {
      // Assigning previousText goes through the Text setter, which stores the current text as
      // previousText, so a second Undo swaps back. For example, if code changes "a" to "b", Undo
      // gives "a" and Undo again gives "b".
      if (!this.ReadOnly && this.textWasInserted)
      {
        // For some odd reason, a TextBox does not support Undo for
        // text that was insered from code.  We handle the undo operation
        // splicing in the text before it was changed.
        this.Text = this.previousText;
        this.SelectAll();
      }
      else if (base.CanUndo)
      {
        base.Undo();
      }
    }

    /// <summary>
    /// Perform a redo operation.
    /// </summary>
    public void Redo()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Perform a delete operation.
    /// </summary>
    public void Delete()
    {
      if (this.SelectionLength == 0)
      {
        // WM_CLEAR removes only the selection, so the one character after the caret is selected
        // first.
        this.SelectionLength = 1;
      }

      WinAPI.SendMessage(this.Handle, WinAPI.WM_CLEAR, IntPtr.Zero, IntPtr.Zero);
    }
    #endregion

    #region Public virtual methods

    /// <summary>
    /// Handles the ContextMenuStrip.Opening event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A CancelEventArgs that contains the event data.</param>
    public virtual void HandleMenuOpening(object sender, CancelEventArgs e)
    {
      ContextMenuStrip menuStrip = sender as ContextMenuStrip;

      if (menuStrip != null)
      {
        // The menu is shared, so the state of every known item is reset for this control on each
        // opening.
        foreach (ToolStripItem item in menuStrip.Items)
        {
          if (item == uxUndo)
          {
            item.Visible = true;
            item.Enabled = this.CanUndo();
          }
          else if (item == uxCut)
          {
            item.Visible = true;
            item.Enabled = this.CanCut();
          }
          else if (item == uxCopy)
          {
            item.Visible = true;
            item.Enabled = this.CanCopy();
          }
          else if (item == uxPaste)
          {
            item.Visible = true;
            item.Enabled = this.CanPaste();
          }
          else if (item == uxDelete)
          {
            item.Visible = true;
            item.Enabled = this.CanDelete();
          }
          else if (item == uxSeparatorForSelectAll)
          {
            item.Visible = true;
            item.Enabled = true;
          }
          else if (item == uxSelectAll || item == uxSeparatorForUndo)
          {
            item.Visible = true;
            item.Enabled = this.CanSelectAll();
          }
          else
          {
            // Items added by derived controls go through this hook, and by default it hides them.
            this.OnUnknownItemOpening(item);
          }
        }
      }
    }

    /// <summary>
    /// Perform a custom paste operation.
    /// </summary>
    public virtual void HandlePaste()
    {
      this.Paste();
    }

    /// <summary>
    /// Handles the ContextMenuStrip.ItemClicked event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A ToolStripItemClickedEventArgs that contains the event data.</param>
    public virtual void HandleMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (e.ClickedItem == uxUndo)
      {
        this.Undo();
      }
      else if (e.ClickedItem == uxCut)
      {
        this.Cut();
      }
      else if (e.ClickedItem == uxCopy)
      {
        this.Copy();
      }
      else if (e.ClickedItem == uxPaste)
      {
        this.HandlePaste();
      }
      else if (e.ClickedItem == uxDelete)
      {
        this.Delete();
      }
      else if (e.ClickedItem == uxSelectAll)
      {
        this.SelectAll();
      }
      else if (e.ClickedItem != uxSeparatorForUndo && e.ClickedItem != uxSeparatorForSelectAll)
      {
        this.OnUnknownItemClicked(e.ClickedItem);
      }
    }
    #endregion

    #region Protected virtual methods

    /// <summary>
    /// Perform standard prep on unknown context menu items.
    /// </summary>
    /// <param name="item">The item to prep.</param>
    protected virtual void OnUnknownItemOpening(ToolStripItem item)
    {
      // Hide everything we don't know about.
      item.Enabled = false;
      item.Visible = false;
    }

    /// <summary>
    /// Handle a click on an unknown context menu item.
    /// </summary>
    /// <param name="item">The item that was clicked.</param>
    protected virtual void OnUnknownItemClicked(ToolStripItem item)
    {
    }

    /// <summary>
    /// Shows the custom context menu at the specified location.
    /// </summary>
    /// <param name="location">The location to show the context menu.</param>
    protected virtual void OnShowCustomContextMenu(Point location)
    {
      // Context must be set before Show so the static Opening and ItemClicked handlers reach this
      // control.
      InternalContextMenu.Context = this;
      InternalContextMenu.ShowImageMargin = this.ShowIconsOnInternalContextMenu;
      InternalContextMenu.Show(this, location);
    }
    #endregion

    #region Protected overridden methods

    /// <summary>
    /// Raises the MouseUp event.
    /// </summary>
    /// <param name="e">A MouseEventArgs that contains the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (e.Button == MouseButtons.Right && this.UseInternalContextMenu)
      {
        // Focus moves first so the edit commands act on this control's selection.
        this.Focus();
        this.OnShowCustomContextMenu(e.Location);
      }
    }

    /// <summary>
    /// Raises the TextChanged event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);

      // Changes not made through the Text setter, such as typing, end the code-side undo and hand
      // back to the native one.
      if (!this.textPropertyIsBeingSet)
      {
        this.textWasInserted = false;
      }
    }

      /// <summary>
      /// Processes a command key.
      /// </summary>
      /// <param name="msg">Windows message.</param>
      /// <param name="keyData">Key data.</param>
      /// <returns>True if the key was processed.</returns>
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Each handled shortcut returns true even when its action is unavailable, so the native
      // control never acts on it.
      if (this.enableKeyboardShortcuts)
      {
        if (keyData == (Keys.A | Keys.Control))
        {
          this.SelectAll();
          return true;
        }

        if (keyData == (Keys.Z | Keys.Control) || keyData == (Keys.Y | Keys.Control))
        {
          this.Undo();
          return true;
        }

        if (keyData == (Keys.Y | Keys.Control))
        {
          this.Redo();
          return true;
        }

        if (keyData == (Keys.X | Keys.Control))
        {
          if (this.CanCut())
          {
            this.Cut();
          }

          return true;
        }

        if (keyData == (Keys.C | Keys.Control))
        {
          if (this.CanCopy())
          {
            this.Copy();
          }

          return true;
        }

        // Paste goes through the virtual HandlePaste so derived controls can check the clipboard
        // text first.
        if (keyData == (Keys.V | Keys.Control))
        {
          if (this.CanPaste())
          {
            this.HandlePaste();
          }

          return true;
        }

        if (keyData == Keys.Delete)
        {
          if (this.CanDelete())
          {
            this.Delete();
          }

          return true;
        }
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Processes a dialog key.
    /// </summary>
    /// <param name="keyData">Key data.</param>
    /// <returns>True if the key was processed.</returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      if (keyData == Keys.Apps && this.UseInternalContextMenu)
      {
        // The Apps key opens the menu at the control's centre, and the key is still passed on.
        this.OnShowCustomContextMenu(new Point(this.Width / 2, this.Height / 2));
      }

      return base.ProcessDialogKey(keyData);
    }
    #endregion

    #region Private static methods

    /// <summary>
    /// Redirects opening work to the owning control since the
    /// menu strip is static and does not have any knowledge of its parent.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A CancelEventArgs that contains the event data.</param>
    private static void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
      // Without a handler as Context, the menu stays closed.
      if (InternalContextMenu.Context is IContextMenuHandler)
      {
        ((IContextMenuHandler)InternalContextMenu.Context).HandleMenuOpening(sender, e);
      }
      else
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Redirects click handling to the owning control since the
    /// menu strip is static and does not have any knowledge of its parent.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A ToolStripItemClickedEventArgs that contains the event data.</param>
    private static void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (InternalContextMenu.Context is IContextMenuHandler)
      {
        ((IContextMenuHandler)InternalContextMenu.Context).HandleMenuItemClicked(sender, e);
      }
    }

    /// <summary>
    /// Dummy context menu does nothing.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A System.ComponentModel.CancelEventArgs that contains the event data.</param>
    private static void DummyContextMenu_Opening(object sender, CancelEventArgs e)
    {
      // Cancelling keeps any menu from appearing for controls that use the internal menu.
      e.Cancel = true;
    }
    #endregion

    #region ISupportEditMenu members

    /// <summary>
    /// Performs a cut operation.
    /// </summary>
    void ISupportEditMenu.Cut()
    {
      this.Cut();
    }

    /// <summary>
    /// Performs a copy operation.
    /// </summary>
    void ISupportEditMenu.Copy()
    {
      this.Copy();
    }

    /// <summary>
    /// Performs a paste operation.
    /// </summary>
    void ISupportEditMenu.Paste()
    {
      this.Paste();
    }

    /// <summary>
    /// Performs a select all operation.
    /// </summary>
    void ISupportEditMenu.SelectAll()
    {
      this.SelectAll();
    }
    #endregion
  }
}
