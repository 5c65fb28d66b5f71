using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Metadata.Properties;

namespace Obnevio.Metadata.UI
{
  #region SelneDorBox

  /// <summary>
  /// Text box used in the Obnevio Controls library.
  /// </summary>
  public class SelneDorBox : TextBox, ISupportEditMenu, IContextMenuHandler
  {
    #region Bitmaps

    /// <summary>
    /// Shared by every instance and built once in the static constructor, so menus never own or
    /// dispose these bitmaps.
    /// </summary>
    static Bitmap UndoBitmap;
    static Bitmap CutBitmap;
    static Bitmap CopyBitmap;
    static Bitmap PasteBitmap;
    static Bitmap DeleteBitmap;

    #endregion

    #region Menu Items

    /// <summary>
    /// Built lazily by InternalContextMenu; these items stay null until that getter first runs.
    /// </summary>
    RtlContextMenu uxContextMenu;
    ToolStripMenuItem uxUndo;
    ToolStripSeparator uxSeparatorForUndo;
    ToolStripMenuItem uxCut;
    ToolStripMenuItem uxCopy;
    ToolStripMenuItem uxPaste;
    ToolStripMenuItem uxDelete;
    ToolStripSeparator uxSeparatorForSelectAll;
    ToolStripMenuItem uxSelectAll;

    /// <summary>
    /// Stays null until InternalContextMenu has been read once, so DefaultContextMenuItems returns
    /// null before then.
    /// </summary>
    ReadOnlyCollection<ToolStripItem> defaultContextMenuItems;

    #endregion

    #region Fields

    /// <summary>
    /// Sending this message to the native edit control deletes the current selection, the same as
    /// the Delete key.
    /// </summary>
    const int WM_CLEAR = 0x0303;

    bool useInternalContextMenu;
    [Browsable(false)]
    ContextMenuStrip DummyContextMenu
    {
      get
      {
        // Created on first use and kept, so Opening is hooked up only once.
        if (dummyContextMenu == null)
        {
          dummyContextMenu = new ContextMenuStrip();
          // This menu always cancels its own opening, so assigning it to ContextMenuStrip keeps
          // the standard Windows edit menu from appearing.
          dummyContextMenu.Opening += new System.ComponentModel.CancelEventHandler(DummyContextMenu_Opening);
        }
        return dummyContextMenu;
      }
    }
    ContextMenuStrip dummyContextMenu;
    
    /// <summary>
    /// True while the last change came through the Text setter, which base.CanUndo does not track;
    /// OnTextChanged clears it on any other edit.
    /// </summary>
    bool textWasInserted;  //Undo flag
    /// <summary>
    /// Lets OnTextChanged tell a setter change from typing, so textWasInserted survives the
    /// setter's own TextChanged.
    /// </summary>
    bool textPropertyIsBeingSet;
    /// <summary>
    /// While true, the Text setter leaves previousText as it stands.
    /// </summary>
    bool suspendPreviousValueUpdate;
    string previousText = string.Empty;

    #endregion

    #region Construction

    /// <summary>
    /// Converts each icon resource to a 16 by 16 bitmap; the Icon is disposed once its bitmap has
    /// been copied out.
    /// </summary>
    static SelneDorBox()
    {
      using (Icon UndoIcon = new Icon(Resources.UndoIcon, new Size(16, 16)))
      {
        UndoBitmap = UndoIcon.ToBitmap();
      }

      using (Icon CutIcon = new Icon(Resources.CutIcon, new Size(16, 16)))
      {
        CutBitmap = CutIcon.ToBitmap();
      }

      using (Icon CopyIcon = new Icon(Resources.CopyIcon, new Size(16, 16)))
      {
        CopyBitmap = CopyIcon.ToBitmap();
      }

      using (Icon PasteIcon = new Icon(Resources.PasteIcon, new Size(16, 16)))
      {
        PasteBitmap = PasteIcon.ToBitmap();
      }

      using (Icon DeleteIcon = new Icon(Resources.DeleteIcon, new Size(16, 16)))
      {
        DeleteBitmap = DeleteIcon.ToBitmap();
      }
    }

    /// <summary>
    /// Initializes a new instance of SelneDorBox.
    /// </summary>
    public SelneDorBox()
    {
      // Goes through the setter, so the dummy menu is installed from construction on, matching
      // the attribute's default of true.
      UseInternalContextMenu = true;
    }

    void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Context is held weakly; once its target is collected, or if it is not a handler, the menu
      // is cancelled instead of opening empty.
      IContextMenuHandler handler = InternalContextMenu.Context as IContextMenuHandler;
      if (handler == null)
      {
        e.Cancel = true;
        return;
      }
      handler.HandleMenuOpening(sender, e);
    }

    void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // With no live handler the click is dropped without raising anything.
      IContextMenuHandler handler = InternalContextMenu.Context as IContextMenuHandler;
      if (handler == null)
        return;
      handler.HandleMenuItemClicked(sender, e);
    }

    void DummyContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      e.Cancel = true;
    }

    #endregion

    #region Internal Menus

    /// <summary>
    /// An example of a right to left aware context menu.
    /// </summary>
    [DefaultValue((string)null)]
    protected RtlContextMenu InternalContextMenu
    {
      get
      {
        if (uxContextMenu == null)
        {
          // The menu, its items and the read-only list are built together, so item identity checks
          // in the handlers compare against these same instances.
          uxContextMenu = new RtlContextMenu();
          uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
          uxContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);

          uxUndo = new ToolStripMenuItem(Resources.Undo, UndoBitmap);
          uxSeparatorForUndo = new ToolStripSeparator();
          uxCut = new ToolStripMenuItem(Resources.Cut, CutBitmap);
          uxCopy = new ToolStripMenuItem(Resources.Copy, CopyBitmap);
          uxPaste = new ToolStripMenuItem(Resources.Paste, PasteBitmap);
          uxDelete = new ToolStripMenuItem(Resources.Delete, DeleteBitmap);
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


          // A separate read-only snapshot, so callers can see the default items without changing
          // the list itself.
          defaultContextMenuItems = new List<ToolStripItem>
                                    {
                                      uxUndo,
                                      uxSeparatorForUndo,
                                      uxCut,
                                      uxCopy,
                                      uxPaste,
                                      uxDelete,
                                      uxSeparatorForSelectAll,
                                      uxSelectAll                                      
                                    }.AsReadOnly();
        }

        return uxContextMenu;
      }
    }

    /// <summary>
    /// A collection of the default context menu items added to InternalContextMenu.
    /// The collection is Read-Only.  Use this to add, insert, reorder and remove
    /// the default menu items.
    /// </summary>
    protected ReadOnlyCollection<ToolStripItem> DefaultContextMenuItems
    {
      get { return defaultContextMenuItems; }
    }

    /// <summary>
    /// Gets or sets whether the <see cref="SelneDorBox"/> will show Icons on <see cref="InternalContextMenu"/>.
    /// </summary>
    protected virtual bool ShowIconsOnInternalContextMenu
    {
      get { return false; }
    }

    #endregion

    #region Virtual Events that will be called
    /// <summary>
    /// If the custom context menu is opened with an unknown item, then
    /// this event will be raised.
    /// </summary>
    /// <param name="item"></param>
    protected virtual void OnUnknownItemOpening(ToolStripItem item)
    {
      // Unknown items are hidden and disabled by default; override to keep items that a subclass
      // added.
      item.Enabled = false;
      item.Visible = false;
    }

    /// <summary>
    /// If the custom context menu is clicked with an unknown item, then
    /// this event will be raised.
    /// </summary>
    /// <param name="item"></param>
    protected virtual void OnUnknownItemClicked(ToolStripItem item)
    {
    }

    /// <summary>
    /// Raised when the mouse is released over the Field, and the <see cref="SelneDorBox.UseInternalContextMenu"/>
    /// property is true.
    /// </summary>
    /// <param name="location">The location where the mouse was clicked.</param>
    /// <remarks>The default behavior will show the context menu.</remarks>
    protected virtual void OnShowCustomContextMenu(Point location)
    {
      // Context must be set before Show, because the Opening handler reads it to find who enables
      // the items.
      InternalContextMenu.Context = this;
      InternalContextMenu.ShowImageMargin = ShowIconsOnInternalContextMenu;
      InternalContextMenu.Show(this, location);
    }

    /// <summary>
    /// Stops the <see cref="PreviousValue"/> from being updated.
    /// </summary>
    /// <param name="suspend">Whether to suspend or resume updating the <see cref="PreviousValue"/></param>
    /// <param name="previousText">The value transitioning from. If sent the previous value will not be updated until suspended
    /// or resumed.</param>
    protected virtual void SuspendPreviousValueUpdate(bool suspend, string previousText)
    {
      // Resuming does not touch previousText; only a suspend call stores the passed value.
      suspendPreviousValueUpdate = suspend;
      if(suspend)
        this.previousText = previousText;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets whether the <see cref="SelneDorBox"/> will use <see cref="InternalContextMenu"/>.
    /// </summary>
    [DefaultValue(true)]
    public bool UseInternalContextMenu
    {
      get { return useInternalContextMenu; }
      set
      {
        // Changing ContextMenuStrip only when the value really changes keeps a user-assigned menu
        // intact on repeated sets.
        if (useInternalContextMenu != value)
        {
          useInternalContextMenu = value;
          if (useInternalContextMenu)
          { //HACK: Prevent Windows Context Menu
            ContextMenuStrip = DummyContextMenu;
          }
          else
            ContextMenuStrip = null;
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the <see cref="SelneDorBox"/> will use keyboard shortcuts.
    /// </summary>
    [DefaultValue(true)]
    public bool EnableKeyboardShortcuts
    {
      get { return enableKeyboardShortcuts; }
      set
      {
        enableKeyboardShortcuts = value;
      }
    }
    bool enableKeyboardShortcuts = true;

    /// <summary>
    /// Gets or sets the text associated with this control.
    /// </summary>
    public override string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        // Equal text is a no-op: no undo snapshot and no TextChanged.
        if (base.Text != value)
        {
          // Raised before base.Text is set, because the base setter raises TextChanged
          // synchronously and OnTextChanged must still see it.
          textPropertyIsBeingSet = true;
          if (!suspendPreviousValueUpdate
           && !string.Equals(Text, value))
            previousText = base.Text;
          // The native undo buffer does not record programmatic text, so Undo restores
          // previousText itself.
          textWasInserted = true;
          base.Text = value;
          textPropertyIsBeingSet = false;
        }
      }
    }

    #endregion

    #region Override

    /// <summary>
    /// Raises the <see cref="Control.MouseUp"/> event.
    /// </summary>
    /// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Button == MouseButtons.Right 
       && UseInternalContextMenu)
      {
        // Focus first, so the selection used by the menu's enable checks belongs to this box.
        Focus();
        OnShowCustomContextMenu(e.Location);
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.TextChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      // Any change not made by the setter, typing for example, gives undo back to the native
      // buffer.
      if (!textPropertyIsBeingSet)
      {
        textWasInserted = false;
      }
    }

    /// <summary>
    /// Processes a command key.
    /// </summary>
    /// <param name="msg">A <see cref="Message"/>, passed by reference, that represents the Win32 
    /// message to process.</param>
    /// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
    /// <returns></returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Ctrl+Z and Ctrl+Y both run Undo, because Redo calls Undo.
      if (EnableKeyboardShortcuts)
      {
        if (keyData == (Keys.A | Keys.Control))
        {
          SelectAll();
          return true;
        }
        if (keyData == (Keys.Z | Keys.Control))
        {
          Undo();
          return true;
        }
        if (keyData == (Keys.Y | Keys.Control))
        {
          Redo();
          return true;
        }
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Handles key combinations to provide custom behavior.
    /// </summary>
    /// <param name="keyData">A <see cref="Keys"/> containing the key combinations.</param>
    /// <returns>Returns <c>true</c> if successful, <c>false</c> otherwise.</returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      // The Apps key shows the menu at the centre of the control, since there is no mouse
      // position.
      if (keyData == Keys.Apps && UseInternalContextMenu)
      {
        OnShowCustomContextMenu(new Point(Width / 2, Height / 2));
      }
      else if ((keyData == (Keys.Return | Keys.Shift)) && this.Multiline)
      {
        //shift + enter       created a carriage return and line feed
        string txtBefore = this.Text.Substring(0, this.SelectionStart);
        // Replaces the selection with CRLF. For example, with text "abcd", start 1 and length 2,
        // the result is "a\r\nd" and the caret lands at 3, just after the break.
        string txtAfter = this.Text.Substring(this.SelectionStart + this.SelectionLength);

        // Set through Text, so a line break typed this way becomes an undo point that goes back to
        // the text before the break.
        Text = txtBefore + "\r\n" + txtAfter;
        this.SelectionStart = Text.Length - txtAfter.Length;
        return true;
      }
      else if (keyData == Keys.Return && this.Multiline)
      {
        //enter       created a carriage return and line feed
        string txtBefore = this.Text.Substring(0, this.SelectionStart);
        string txtAfter = this.Text.Substring(this.SelectionStart + this.SelectionLength);

        Text = txtBefore + "\r\n" + txtAfter;
        this.SelectionStart = Text.Length - txtAfter.Length;
        return true;
      }

      return base.ProcessDialogKey(keyData);
    }
    #endregion
    
    #region ICanExecuteMenu Members

    /// <summary>
    /// Determines if the last action can be undone.
    /// </summary>
    /// <returns><see langword="true"/> if the last action can be undone otherwise <see langword="false"/>.</returns>
    public virtual bool CanUndo()
    {
      // CanRedo is always false, even though Ctrl+Y is handled.
      return (!ReadOnly && textWasInserted) || base.CanUndo;
    }

    /// <summary>
    /// Determines if the last action can be redone.
    /// </summary>
    /// <returns><see langword="true"/> if the last action can be redone otherwise <see langword="false"/>.</returns>
    public bool CanRedo()
    {
      return false;
    }

    /// <summary>
    /// Determines if the text can be cut to the clipboard.
    /// </summary>
    /// <returns></returns>
    public bool CanCut()
    {
      return !ReadOnly && !string.IsNullOrEmpty(SelectedText);
    }

    /// <summary>
    /// Determines if the text can be copied to the clipboard.
    /// </summary>
    /// <returns></returns>
    public bool CanCopy()
    {
      return !string.IsNullOrEmpty(SelectedText);
    }

    /// <summary>
    /// Determines if the text on the clipboard can be inserted into the control.
    /// </summary>
    /// <returns></returns>
    public bool CanPaste()
    {
      return !ReadOnly && Clipboard.ContainsText();
    }

    /// <summary>
    /// Determines if the text can be deleted.
    /// </summary>
    /// <returns></returns>
    public bool CanDelete()
    {
      // With no selection, Delete removes the single character after the caret, so it needs one to
      // exist.
      return SelectionLength == 0 ? !ReadOnly && SelectionStart < Text.Length : CanCut();
    }

    /// <summary>
    /// Determines if all the text in the field can be selected.
    /// </summary>
    /// <returns></returns>
    public bool CanSelectAll()
    {
      // False only when everything is already selected; empty text with the caret at 0 also counts
      // as all selected.
      return SelectionStart != 0 || SelectionLength != Text.Length;
    }



    /// <summary>
    /// Undoes the last action.
    /// </summary>
    public void Undo()
    {
      if (!ReadOnly && textWasInserted)
      {
        //Undo  
        Text = previousText;
        // Selects the restored text so the user can see what came back.
        SelectAll();
      }
      else if (base.CanUndo)
      {
        base.Undo();
      }
    }

    /// <summary>
    /// Redoes the last action.
    /// </summary>
    public void Redo()
    {
      Undo();
    }

    /// <summary>
    /// Deletes all selected text.
    /// </summary>
    public void Delete()
    {
      //If nothing is selected then we need to select something to delete.
      if (SelectionLength == 0)
        SelectionLength = 1;

      //This is the correct method of deleting text (Same as pressing delete key).
      WinAPI.SendMessage(Handle, WM_CLEAR, IntPtr.Zero, IntPtr.Zero);
    }

    #endregion

    #region ICustomContextMenuHandler Members

    /// <summary>
    /// Handles the menu opening event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public virtual void HandleMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      ContextMenuStrip menu = sender as ContextMenuStrip;
      if (menu == null)
        return;

      // Walks the live item list, so any item a subclass added goes through OnUnknownItemOpening.
      foreach (ToolStripItem item in menu.Items)
      {
          if (item == uxUndo)
          {
              item.Visible = true;
              item.Enabled = CanUndo();
          }
          else if (item == uxCut)
          {
              item.Visible = true;
              item.Enabled = CanCut();
          }
          else if (item == uxCopy)
          {
              item.Visible = true;
              item.Enabled = CanCopy();
          }
          else if (item == uxPaste)
          {
              item.Visible = true;
              item.Enabled = CanPaste();
          }
          else if (item == uxDelete)
          {
              item.Visible = true;
              item.Enabled = CanDelete();
          }
          else if (item == uxSeparatorForSelectAll)
          {
              item.Visible = true;
              item.Enabled = true;
          }
          else if (item == uxSelectAll || item == uxSeparatorForUndo)
          {
              // The undo separator follows the Select All state, not the Undo state.
              item.Visible = true;
              item.Enabled = CanSelectAll();
          }
          else
          {
              OnUnknownItemOpening(item);
          }
        }
    }



    /// <summary>
    /// Handles the menu items being clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public virtual void HandleMenuItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
    {
      // Separators never reach OnUnknownItemClicked; every other unmatched item does.
      if (e.ClickedItem == uxUndo)
        Undo();
      else if (e.ClickedItem == uxCut)
        Cut();
      else if (e.ClickedItem == uxCopy)
        Copy();
      else if (e.ClickedItem == uxPaste)
        Paste();
      else if (e.ClickedItem == uxDelete)
        Delete();
      else if (e.ClickedItem == uxSelectAll)
        SelectAll();
      else if (e.ClickedItem != uxSeparatorForUndo
            && e.ClickedItem != uxSeparatorForSelectAll)  //Pass so others can take advantage of this method.
        OnUnknownItemClicked(e.ClickedItem);     
    }

    #endregion

    #region ISupportEditMenu Members

    /// <summary>
    /// Explicit implementations forward to TextBoxBase so the edit-menu interface runs the same
    /// clipboard behaviour as the control.
    /// </summary>
    void ISupportEditMenu.Cut()
    {
      Cut();
    }

    void ISupportEditMenu.Copy()
    {
      Copy();
    }

    void ISupportEditMenu.Paste()
    {
      Paste();
    }

    void ISupportEditMenu.SelectAll()
    {
      SelectAll();
    }

    #endregion
  }

  #endregion
}
