using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Obnevio.UI
{
	/// <summary>
	///		Represents a <see cref="RichTextBox" /> that can optionally
	///		display a Right-To-Left internal context menu.
	/// </summary>
	public class LfRichTextBox : RichTextBox, ComponentModel.ISupportEditMenu, ComponentModel.IContextMenuHandler
	{

		#region Private Members

		/// <summary>
		///		Determines whether <see cref="InternalContextMenu" /> is used.
		/// </summary>
		private bool useInternalContextMenu;

		/// <summary>
		///		The default internal context menu.
		/// </summary>
		private static RtlContextMenu uxContextMenu;

		/// <summary>
		///		A "Undo" menu item used for the <see cref="InternalContextMenu" />.
		/// </summary>
		private static ToolStripMenuItem uxUndo;

		/// <summary>
		///		A "Redo" menu item used for the <see cref="InternalContextMenu" />.
		/// </summary>
		private static ToolStripMenuItem uxRedo;

		/// <summary>
		///		A <see cref="ToolStripSeparator" /> item used for the <see cref="InternalContextMenu" />,
		///		within the Undo block.
		/// </summary>
		private static ToolStripSeparator uxSeparatorForUndo;

		/// <summary>
		///		A "Cut" menu item used for the <see cref="InternalContextMenu" />.
		/// </summary>
		private static ToolStripMenuItem uxCut;

		/// <summary>
		///		A "Copy" menu item used for the <see cref="InternalContextMenu" />.
		/// </summary>
		private static ToolStripMenuItem uxCopy;

		/// <summary>
		///		A "Paste" menu item used for the <see cref="InternalContextMenu" />.
		/// </summary>
		private static ToolStripMenuItem uxPaste;

		/// <summary>
		///		A "Delete" menu item used for the <see cref="InternalContextMenu" />.
		/// </summary>
		private static ToolStripMenuItem uxDelete;

		/// <summary>
		///		A <see cref="ToolStripSeparator" /> item used for the <see cref="InternalContextMenu" />,
		///		within the Select All block.
		/// </summary>
		private static ToolStripSeparator uxSeparatorForSelectAll;

		/// <summary>
		///		A "Select All" menu item used for the <see cref="InternalContextMenu" />.
		/// </summary>
		private static ToolStripMenuItem uxSelectAll;

		/// <summary>
		///		The dummy context menu presented by <see cref="ContextMenuStrip" /> under
		///		certain cases. Used for the internal context menu property.
		/// </summary>
		private static ContextMenuStrip dummyContextMenu;

		/// <summary>
		///		A collection of the default context menu items.
		/// </summary>
		private static ReadOnlyCollection<ToolStripItem> defaultContextMenuItems;

		/// <summary>
		///		Determines whether multiline text box text was inserted by changing the Text property of the textbox.
		///		Inspired from bug as described in thread: http://objectmix.com/dotnet/168878-textbox-undo.html
		/// </summary>
		private bool textWasInserted;

		/// <summary>
		///		Toggles if its set to true when Text property is being set.
		///		<seealso cref="textWasInserted"/>
		/// </summary>
		private bool textPropertyIsBeingSet;

		/// <summary>
		///		The previous text value before textWasInserted.
		///		<seealso cref="textWasInserted"/>
		/// </summary>
		private string previousText = string.Empty;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LfRichTextBox">LFRichTextBox</see> class.
		/// </summary>
		public LfRichTextBox()
		{
			UseInternalContextMenu = true;
		}

		#endregion

		/// <summary>
		///		Gets or sets the current text in the text box.
		/// </summary>
		/// <returns>
		///		The text displayed in the control.
		/// </returns>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Assigning the text already shown does nothing, so it records no undo step and
				// keeps the earlier previousText.
				if (base.Text != value)
				{
					// The flag must be set before base.Text is assigned, because OnTextChanged
					// runs during that assignment and would otherwise clear textWasInserted at
					// once.
					textPropertyIsBeingSet = true;
					// Captured before the assignment overwrites it; this is the value Undo
					// restores.
					previousText = base.Text;
					textWasInserted = true;
					base.Text = value;
					// Cleared afterwards so that later edits by the user reach OnTextChanged and
					// reset textWasInserted.
					textPropertyIsBeingSet = false;
				}
			}
		}

		#region Public Properties

		/// <summary>
		///		Gets or sets a value indicating whether the the default internal context menu is used.
		/// </summary>
		/// <value>
		///		<c>true</c> if the internal context menu is used;
		///		otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(true)]
		public bool UseInternalContextMenu
		{
			get
			{
				return useInternalContextMenu;
			}

			set
			{
				if (useInternalContextMenu != value)
				{
					useInternalContextMenu = value;

					if (useInternalContextMenu == true)
					{
						// The dummy strip occupies ContextMenuStrip so the box shows no built-in
						// menu. Its Opening is always cancelled, and the shared menu is shown from
						// OnMouseUp instead.
						ContextMenuStrip = DummyContextMenu;
					}
					else
					{
						// With no strip assigned, the box's default right-click behavior applies
						// again.
						ContextMenuStrip = null;
					}
				}
			}
		}


		/// <summary>
		///		Gets the default Right-To-Left context menu.
		/// </summary>
		/// <value>
		///		An <see cref="RtlContextMenu" /> that represents a Right-To-Left context menu.
		/// </value>
		[DefaultValue(null)]
		public static RtlContextMenu InternalContextMenu
		{
			get
			{
				// Built lazily once and shared by every instance. Each box claims it by setting
				// Context before showing it, and the static handlers forward to that box.
				if (uxContextMenu == null)
				{
					// Create default context menu.
					uxContextMenu = new RtlContextMenu();

					// The handlers are static because the menu outlives any single box; they find
					// the current owner through Context.
					uxContextMenu.Opening += ContextMenuStrip_Opening;
					uxContextMenu.ItemClicked += ContextMenuStrip_ItemClicked;

					// ToBitmap produces a separate bitmap, so the icon can be disposed once the
					// item is built.
					using (Icon undoIcon = new Icon(Obnevio.Properties.Resources.UndoIcon, new Size(16, 16)))
					{
						uxUndo = new ToolStripMenuItem(Obnevio.Properties.Resources.Undo, undoIcon.ToBitmap());
					}

					using (Icon redoIcon = new Icon(Obnevio.Properties.Resources.RedoIcon, new Size(16, 16)))
					{
						uxRedo = new ToolStripMenuItem(Obnevio.Properties.Resources.Redo, redoIcon.ToBitmap());
					}

					uxSeparatorForUndo = new ToolStripSeparator();

					using (Icon cutIcon = new Icon(Obnevio.Properties.Resources.CutIcon, new Size(16, 16)))
					{
						uxCut = new ToolStripMenuItem(Obnevio.Properties.Resources.Cut, cutIcon.ToBitmap());
					}

					using (Icon copyIcon = new Icon(Obnevio.Properties.Resources.CopyIcon, new Size(16, 16)))
					{
						uxCopy = new ToolStripMenuItem(Obnevio.Properties.Resources.Copy, copyIcon.ToBitmap());
					}

					using (Icon pasteIcon = new Icon(Obnevio.Properties.Resources.PasteIcon, new Size(16, 16)))
					{
						uxPaste = new ToolStripMenuItem(Obnevio.Properties.Resources.Paste, pasteIcon.ToBitmap());
					}

					using (Icon deleteIcon = new Icon(Obnevio.Properties.Resources.DeleteIcon, new Size(16, 16)))
					{
						uxDelete = new ToolStripMenuItem(Obnevio.Properties.Resources.Delete, deleteIcon.ToBitmap());
					}

					uxSeparatorForSelectAll = new ToolStripSeparator();

					// No icon for select all (that I can find) so no image is placed.
					uxSelectAll = new ToolStripMenuItem(Obnevio.Properties.Resources.SelectAll);

					// This order sets the layout: undo block, separator, clipboard block,
					// separator, select all.
					uxContextMenu.Items.Add(uxUndo);
					uxContextMenu.Items.Add(uxRedo);
					uxContextMenu.Items.Add(uxSeparatorForUndo);
					uxContextMenu.Items.Add(uxCut);
					uxContextMenu.Items.Add(uxCopy);
					uxContextMenu.Items.Add(uxPaste);
					uxContextMenu.Items.Add(uxDelete);
					uxContextMenu.Items.Add(uxSeparatorForSelectAll);
					uxContextMenu.Items.Add(uxSelectAll);

					// Holds the same items in the same order as the menu, for derived classes to
					// reference.
					defaultContextMenuItems = new ReadOnlyCollection<ToolStripItem>(new ToolStripItem[]
					{
						uxUndo,
						uxRedo,
						uxSeparatorForUndo,
						uxCut,
						uxCopy,
						uxPaste,
						uxDelete,
						uxSeparatorForSelectAll,
						uxSelectAll
					});
				}

				return uxContextMenu;
			}
		}

		/// <summary>
		/// Gets the default context menu items was set.
		/// </summary>
		/// <value>The default LfRichTextBox context menu items.</value>
		protected static ReadOnlyCollection<ToolStripItem> DefaultContextMenuItems
		{
			get
			{
				// Null until InternalContextMenu has been read for the first time.
				return defaultContextMenuItems;
			}
		}

		/// <summary>
		///		Gets a value indicating whether icons should be show on the default context menu.
		/// </summary>
		/// <value>
		///		<c>true</c> if icons should be shown on the default context menu; otherwise, <c>false</c>
		/// </value>
		protected virtual bool ShowIconsOnInternalContextMenu
		{
			get { return false; }
		}


		/// <summary>
		///		Gets the dummy context menu presented by <see cref="ContextMenuStrip" /> under
		///		certain cases.
		/// </summary>
		/// <value>
		///		A dummy context menu that has no items and is never opened.
		/// </value>
		[Browsable(false)]
		private static ContextMenuStrip DummyContextMenu
		{
			get
			{
				if (dummyContextMenu == null)
				{
					dummyContextMenu = new ContextMenuStrip();
					dummyContextMenu.Opening += DummyContextMenu_Opening;
				}

				return dummyContextMenu;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns a value stating if control can undo the last operation.
		/// </summary>
		/// <returns>true to indicate that the undo operation could be performed, otherwise false.</returns>
		public virtual bool CanUndo()
		{
			// True after the Text setter has replaced the text, even when the native buffer has
			// nothing to undo.
			return (!ReadOnly && textWasInserted) || base.CanUndo;
		}

		/// <summary>
		/// Returns a value stating if control can redo the last undone operation.
		/// </summary>
		/// <returns>true to indicate that the redo operation could be performed, otherwise false.</returns>
		public new bool CanRedo()
		{
			// Redo is blocked in a read-only box even when the native buffer holds a redo step.
			return !ReadOnly && base.CanRedo;
		}

		/// <summary>
		/// Returns a value stating if the current selection can be cut to the clipboard.
		/// </summary>
		/// <returns>true to indicate that the selection could be cut to the clipboard, otherwise false.</returns>
		public bool CanCut()
		{
			// Cut needs a non-empty selection and an editable box.
			return !ReadOnly && !string.IsNullOrEmpty(SelectedText);
		}

		/// <summary>
		/// Returns a value stating if the current selection can be copied to the clipboard.
		/// </summary>
		/// <returns>true to indicate that the selection could be copied to the clipboard, otherwise false.</returns>
		public bool CanCopy()
		{
			return !string.IsNullOrEmpty(SelectedText);
		}

		/// <summary>
		/// Returns a value stating if the current selection can be replaced with the contents of the clipboard.
		/// </summary>
		/// <returns>true to indicate that the selection could be replaced with the contents of the clipboard, otherwise false.</returns>
		public bool CanPaste()
		{
			// Only text on the clipboard enables Paste; other clipboard formats leave it disabled.
			return !ReadOnly && Clipboard.ContainsText();
		}

		/// <summary>
		/// Returns a value stating if the current selection can be removed.
		/// </summary>
		/// <returns>true to indicate that the current selection could be removed, otherwise false.</returns>
		public bool CanDelete()
		{
			// With nothing selected, deleting removes the character after the caret, which exists
			// only when the caret is before the end. For example, with text "abc" and the caret at
			// 3, this returns false.
			if (SelectionLength == 0)
			{
				return !ReadOnly && SelectionStart < Text.Length;
			}
			else
			{
				// With a selection, deleting has the same requirements as Cut except for the
				// clipboard.
				return CanCut();
			}
		}

		/// <summary>
		/// Returns a value stating if the select all operation could be performed on the contents of the control.
		/// </summary>
		/// <returns>true to indicate that the select all operation could be performed, otherwise false.</returns>
		public bool CanSelectAll()
		{
			// False only when all the text is already selected. Empty text with the caret at 0
			// also gives false.
			return SelectionStart != 0 || SelectionLength != Text.Length;
		}

		/// <summary>
		///    Undoes the last edit operation in the textbox.
		/// </summary>
		public new void Undo()
		{
			// A pending code-set replacement takes priority over the native undo buffer.
			if (!ReadOnly && textWasInserted)
			{
				// Goes through the Text setter, which stores the replaced text as previousText and
				// sets textWasInserted again. A second Undo therefore swaps the two texts back.
				Text = previousText;
				SelectAll();
			}
			else if (base.CanUndo)
			{
				base.Undo();
			}
		}

		/// <summary>
		/// Redo the last operation undone.
		/// </summary>
		public new void Redo()
		{
			base.Redo();
		}

		/// <summary>
		///     Delete the selected text
		/// </summary>
		public void Delete()
		{
			// With nothing selected, one character after the caret is selected so that the message
			// below removes it.
			if (SelectionLength == 0)
			{
				SelectionLength = 1;
			}
			WinAPI.SendMessage(Handle, (int)0x0303, (IntPtr)0, (IntPtr)0);
		}

		/// <summary>
		///		Performs a specified edit menu event.
		/// </summary>
		/// <param name="sender">The object in which the event occurred.</param>
		/// <param name="e">>The event defined in <c>e</c> that occurred.</param>
		public virtual void HandleMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ContextMenuStrip contextMenuStrip = sender as ContextMenuStrip;

			if (contextMenuStrip != null)
			{
				// Visibility is set again on every opening, because OnUnknownItemOpening may have
				// hidden items and the same items are shared by every box.
				foreach (ToolStripItem item in contextMenuStrip.Items)
				{
					if (item == uxUndo)
					{
						item.Visible = true;
						item.Enabled = CanUndo();
					}
					else if (item == uxRedo)
					{
						item.Visible = true;
						item.Enabled = CanRedo();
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
						item.Visible = true;
						item.Enabled = CanSelectAll();
					}
					else
					{
						// Items a derived class adds to the shared menu are hidden and disabled
						// unless an override handles them.
						OnUnknownItemOpening(item);

					}
				}
			}
		}

		/// <summary>
		///		Performs a specified edit menu event.
		/// </summary>
		/// <param name="sender">The object in which the event occurred.</param>
		/// <param name="e">>The event defined in <c>e</c> that occurred.</param>
		public virtual void HandleMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == uxUndo)
			{
				Undo();
			}
			else if (e.ClickedItem == uxRedo)
			{
				Redo();
			}
			else if (e.ClickedItem == uxCut)
			{
				Cut();
			}
			else if (e.ClickedItem == uxCopy)
			{
				Copy();
			}
			else if (e.ClickedItem == uxPaste)
			{
				Paste();
			}
			else if (e.ClickedItem == uxDelete)
			{
				Delete();
			}
			else if (e.ClickedItem == uxSelectAll)
			{
				SelectAll();
			}
			else if (e.ClickedItem != uxSeparatorForUndo && e.ClickedItem != uxSeparatorForSelectAll)
			{
				OnUnknownItemClicked(e.ClickedItem);
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		///		Invoked when the specified item in the Rtl context-menu needs to be
		///		enabled/disabled, or made visible/invisible.
		/// </summary>
		/// <param name="item">The context-menu item that is currently being opened.</param>
		protected virtual void OnUnknownItemOpening(ToolStripItem item)
		{
			// Hiding is the default so items added for one kind of box stay out of sight in other
			// boxes.
			item.Enabled = false;
			item.Visible = false;
		}

		/// <summary>
		///		Invoked when the specified item in the Rtl context-menu was clicked
		///		by the user.
		/// </summary>
		/// <param name="item">The context-menu item that was clicked.</param>
		protected virtual void OnUnknownItemClicked(ToolStripItem item)
		{
		}

		/// <summary>
		///		Invoked when the <see cref="InternalContextMenu" /> must be shown
		///		at the specified <see cref="Point" />.
		/// </summary>
		/// <param name="location">The location to show the context menu at.</param>
		protected virtual void OnShowCustomContextMenu(System.Drawing.Point location)
		{
			// Must be set before Show, because the Opening handler reads Context to decide which
			// box enables the items.
			InternalContextMenu.Context = this;
			// Derived classes choose the image margin per box, since the menu itself is shared.
			InternalContextMenu.ShowImageMargin = ShowIconsOnInternalContextMenu;
			InternalContextMenu.Show(this, location);
		}

		/// <summary>
		///		Raises the <see cref="Control.MouseUp" /> event.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// The menu opens on mouse up rather than mouse down, and only while the internal menu
			// is in use.
			if (e.Button == MouseButtons.Right && UseInternalContextMenu == true)
			{
				// Focus moves to this box first, so keyboard commands after the menu closes act on
				// it.
				Focus();
				// The menu is placed at the mouse position in client coordinates of this box.
				OnShowCustomContextMenu(e.Location);
			}
		}

		/// <summary>
		///		Raises the <see cref="RichTextBox.TextChanged" /> event.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			if (!textPropertyIsBeingSet)
			{
				// Any change not made through the Text setter (typing, paste, cut) drops the
				// code-set undo step, so Undo falls back to the native undo buffer.
				textWasInserted = false;
			}
		}

		/// <summary>
		///		Processes the keys of the RichTextBox.
		/// </summary>
		/// <param name="msg">The message to process.</param>
		/// <param name="keyData">The key data to process.</param>
		/// <returns>True if the message was processed; otherwise, false.</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+Z is handled here so that it reaches this class's Undo, which also covers text
			// replaced through the Text property. Ctrl+A and Ctrl+Y are handled here too.
			if (keyData == (Keys.Control | Keys.A))
			{
				SelectAll();
				return true;
			}
			else if (keyData == (Keys.Control | Keys.Z))
			{
				Undo();
				return true;
			}
			else if (keyData == (Keys.Control | Keys.Y))
			{
				Redo();
				return true;
			}
			else
			{
				// All other keys keep their default handling.
				return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		/// <summary>
		///		Processes keyboard input filtered by the IsInputKey method.
		/// </summary>
		/// <param name="keyData">The key data to process.</param>
		/// <returns>True if the message was processed; otherwise, false.</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Apps && UseInternalContextMenu)
			{
				// The Apps key has no pointer position, so the menu opens at the center of the
				// box.
				OnShowCustomContextMenu(new Point(Width / 2, Height / 2));
			}

			// The key is still passed on after the menu is shown.
			return base.ProcessDialogKey(keyData);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		///		Invoked when the <see cref="ContextMenuStrip" /> (used internally) is opening.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">
		///		A <see cref="CancelEventArgs" /> that contains the event data.
		/// </param>
		private static void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Without a handler as Context, the menu is cancelled rather than shown with stale
			// item states.
			if (InternalContextMenu.Context is ComponentModel.IContextMenuHandler)
			{
				((ComponentModel.IContextMenuHandler)InternalContextMenu.Context).HandleMenuOpening(sender, e);
			}
			else
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		///		Invoked when the a <see cref="ToolStripItem"/> has been clicked on the <see cref="ContextMenuStrip"/>.
		/// </summary>
		/// <param name="sender">The the object that raised the event.</param>
		/// <param name="e">
		///		A <see cref="ToolStripItemClickedEventArgs" /> that contains the event data.
		/// </param>
		private static void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Clicks go to whichever box last set Context.
			if (InternalContextMenu.Context is ComponentModel.IContextMenuHandler)
			{
				((ComponentModel.IContextMenuHandler)InternalContextMenu.Context).HandleMenuItemClicked(sender, e);
			}
		}


		/// <summary>
		///		Invoked when the <see cref="DummyContextMenu" /> is opening.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">
		///		A <see cref="CancelEventArgs" /> that contains the event data.
		/// </param>
		private static void DummyContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Always cancelled; this strip exists only to occupy ContextMenuStrip.
			e.Cancel = true;
		}

		#endregion

		#region ISupportEditMenu Members

		/// <summary>
		/// Moves the current selection in a text box to the Clipboard.
		/// </summary>
		void ComponentModel.ISupportEditMenu.Cut()
		{
			Cut();
		}

		/// <summary>
		/// Copies the current selection in the rich text box to the Clipboard.
		/// </summary>
		void ComponentModel.ISupportEditMenu.Copy()
		{
			Copy();
		}

		/// <summary>
		/// Replaces the current selection in the rich text box with the contents of the Clipboard.
		/// </summary>
		void ComponentModel.ISupportEditMenu.Paste()
		{
			Paste();
		}

		/// <summary>
		/// Selects all text in the control.
		/// </summary>
		void ComponentModel.ISupportEditMenu.SelectAll()
		{
			SelectAll();
		}

		#endregion
	}
}
