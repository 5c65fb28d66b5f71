/*
 * A combo box that can replace the native right-click menu with one edit menu built once and
 * shared by every instance. Right mouse-up or the Apps key records the showing control as the
 * menu's Context and opens the menu. Static Opening and ItemClicked handlers pass each event to
 * that Context through IContextMenuHandler. The per-instance handlers enable items from the
 * current selection and the clipboard, and run edit actions by sending clipboard window messages
 * to the control's handle. Key events let subscribers claim keys before the built-in Ctrl+A and
 * Apps handling runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Properties;

namespace Obnevio.UI
{
	[NotLocalizable]
	public class LfComboBox : ComboBox, ISupportEditMenu, IContextMenuHandler
	{
		/// <summary>
		/// These menu fields are static, so all instances share one menu and one set of items;
		/// which control an event is for is known only from the menu's Context.
		/// </summary>
		private static RtlContextMenu uxContextMenu;

		private static ToolStripMenuItem uxUndo;

		private static ToolStripMenuItem uxRedo;

		private static ToolStripSeparator uxSeparatorForUndo;

		private static ToolStripMenuItem uxCut;

		private static ToolStripMenuItem uxCopy;

		private static ToolStripMenuItem uxPaste;

		private static ToolStripMenuItem uxDelete;

		private static ToolStripSeparator uxSeparatorForSelectAll;

		private static ToolStripMenuItem uxSelectAll;

		private static ContextMenuStrip dummyContextMenu;

		/// <summary>
		/// Holds the nine built-in items in menu order, so subclasses can tell them apart from
		/// items they add.
		/// </summary>
		private static ReadOnlyCollection<ToolStripItem> defaultContextMenuItems;

		private bool useInternalContextMenu;

		private int internalSelectedStart;

		private int internalSelectedLength;

		[DefaultValue(false)]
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
					// When enabled, the control gets the dummy menu, whose opening is always
					// cancelled, so no other menu appears; the internal menu is opened by
					// OnMouseUp and ProcessDialogKey instead.
					useInternalContextMenu = value;
					if (useInternalContextMenu)
					{
						ContextMenuStrip = DummyContextMenu;
					}
					else
					{
						ContextMenuStrip = null;
					}
				}
			}
		}

		[Obsolete("Use the UseInternalContextMenu property.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseRtlContextMenu
		{
			get
			{
				return UseInternalContextMenu;
			}
			set
			{
				UseInternalContextMenu = value;
			}
		}

		[Obsolete("Use the UseInternalContextMenu property.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseCustomContextMenu
		{
			get
			{
				// Inverse of UseInternalContextMenu: true here means the internal menu is off.
				return !UseInternalContextMenu;
			}
			set
			{
				UseInternalContextMenu = !value;
			}
		}

		[DefaultValue(null)]
		public static RtlContextMenu InternalContextMenu
		{
			get
			{
				// Built lazily on first access, so the handlers are attached exactly once for the
				// whole process.
				if (uxContextMenu == null)
				{
					uxContextMenu = new RtlContextMenu();
					uxContextMenu.Opening += ContextMenuStrip_Opening;
					uxContextMenu.ItemClicked += ContextMenuStrip_ItemClicked;
					// Each icon is loaded at 16x16 and turned into a bitmap; the using block
					// disposes the icon once the bitmap is made.
					using (Icon icon = new Icon(Resources.UndoIcon, new Size(16, 16)))
					{
						uxUndo = new ToolStripMenuItem(Resources.Undo, icon.ToBitmap());
					}
					using (Icon icon2 = new Icon(Resources.RedoIcon, new Size(16, 16)))
					{
						uxRedo = new ToolStripMenuItem(Resources.Redo, icon2.ToBitmap());
					}
					uxSeparatorForUndo = new ToolStripSeparator();
					using (Icon icon3 = new Icon(Resources.CutIcon, new Size(16, 16)))
					{
						uxCut = new ToolStripMenuItem(Resources.Cut, icon3.ToBitmap());
					}
					using (Icon icon4 = new Icon(Resources.CopyIcon, new Size(16, 16)))
					{
						uxCopy = new ToolStripMenuItem(Resources.Copy, icon4.ToBitmap());
					}
					using (Icon icon5 = new Icon(Resources.PasteIcon, new Size(16, 16)))
					{
						uxPaste = new ToolStripMenuItem(Resources.Paste, icon5.ToBitmap());
					}
					using (Icon icon6 = new Icon(Resources.DeleteIcon, new Size(16, 16)))
					{
						uxDelete = new ToolStripMenuItem(Resources.Delete, icon6.ToBitmap());
					}
					uxSeparatorForSelectAll = new ToolStripSeparator();
					uxSelectAll = new ToolStripMenuItem(Resources.SelectAll);
					uxContextMenu.Items.Add(uxUndo);
					uxContextMenu.Items.Add(uxRedo);
					uxContextMenu.Items.Add(uxSeparatorForUndo);
					uxContextMenu.Items.Add(uxCut);
					uxContextMenu.Items.Add(uxCopy);
					uxContextMenu.Items.Add(uxPaste);
					uxContextMenu.Items.Add(uxDelete);
					uxContextMenu.Items.Add(uxSeparatorForSelectAll);
					uxContextMenu.Items.Add(uxSelectAll);
					defaultContextMenuItems = new ReadOnlyCollection<ToolStripItem>(new List<ToolStripItem>
					{
						uxUndo, uxRedo, uxSeparatorForUndo, uxCut, uxCopy, uxPaste, uxDelete, uxSeparatorForSelectAll, uxSelectAll
					});
				}
				return uxContextMenu;
			}
		}

		protected static ReadOnlyCollection<ToolStripItem> DefaultContextMenuItems => defaultContextMenuItems;

		/// <summary>
		/// False by default, so OnShowCustomContextMenu hides the image margin and the item icons
		/// with it.
		/// </summary>
		protected virtual bool ShowIconsOnInternalContextMenu => false;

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

		/// <summary>
		/// Subscribers see each key first and can set Handled to stop the built-in processing.
		/// </summary>
		public event EventHandler<HandledEventArgs<Keys>> ProcessCmdKeyEvent;

		public event EventHandler<HandledEventArgs<Keys>> ProcessDialogKeyEvent;

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			internalSelectedStart = SelectionStart;
			internalSelectedLength = SelectionLength;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			internalSelectedStart = SelectionStart;
			internalSelectedLength = SelectionLength;
			if (e.Button == MouseButtons.Right && UseInternalContextMenu)
			{
				OnShowCustomContextMenu(e.Location);
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// Only an editable drop-down whose suggestion list is open is affected. The text is
			// saved and written back around closing the list, and the caret is put at the end, so
			// typing continues after the last character.
			if (base.DropDownStyle == ComboBoxStyle.DropDown && base.DroppedDown && (base.AutoCompleteMode == AutoCompleteMode.Suggest || base.AutoCompleteMode == AutoCompleteMode.SuggestAppend))
			{
				string text = Text;
				base.DroppedDown = false;
				Text = text;
				Select(Text.Length, 0);
			}
		}

		public virtual void HandleMenuOpening(object sender, CancelEventArgs e)
		{
			if (sender is ContextMenuStrip)
			{
				foreach (ToolStripItem item in ((ContextMenuStrip)sender).Items)
				{
					// Items are matched by reference to the static built-in items. Any other item
					// goes to OnUnknownItemOpening, which hides it unless a subclass overrides it.
					if (item == uxUndo)
					{
						item.Visible = true;
						item.Enabled = CanUndo();
					}
					else if (item == uxRedo)
					{
						// Redo is always hidden here, whatever CanRedo returns.
						item.Visible = false;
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
						OnUnknownItemOpening(item);
					}
				}
			}
		}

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

		protected virtual void OnUnknownItemOpening(ToolStripItem item)
		{
			item.Enabled = false;
			item.Visible = false;
		}

		protected virtual void OnUnknownItemClicked(ToolStripItem item)
		{
		}

		protected virtual void OnShowCustomContextMenu(Point location)
		{
			// Context must be set before Show, because the static Opening handler reads it to find
			// which control handles the menu.
			InternalContextMenu.Context = this;
			InternalContextMenu.ShowImageMargin = ShowIconsOnInternalContextMenu;
			InternalContextMenu.Show(this, location);
		}

		private static void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// If Context is not a handler, the opening is cancelled and the menu stays closed.
			if (InternalContextMenu.Context is IContextMenuHandler)
			{
				((IContextMenuHandler)InternalContextMenu.Context).HandleMenuOpening(sender, e);
			}
			else
			{
				e.Cancel = true;
			}
		}

		private static void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (InternalContextMenu.Context is IContextMenuHandler)
			{
				((IContextMenuHandler)InternalContextMenu.Context).HandleMenuItemClicked(sender, e);
			}
		}

		private static void DummyContextMenu_Opening(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (ProcessCmdKeyEvent != null)
			{
				// Handled starts false, so if no subscriber sets it, processing falls through to
				// the checks below.
				HandledEventArgs<Keys> handledEventArgs = new HandledEventArgs<Keys>(keyData, handled: false);
				ProcessCmdKeyEvent(this, handledEventArgs);
				if (handledEventArgs.Handled)
				{
					return true;
				}
			}
			// Ctrl+A is handled here and returns true, so the base class never sees it.
			if (keyData == (Keys.Control | Keys.A))
			{
				SelectAll();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (ProcessDialogKeyEvent != null)
			{
				HandledEventArgs<Keys> handledEventArgs = new HandledEventArgs<Keys>(keyData, handled: false);
				ProcessDialogKeyEvent(this, handledEventArgs);
				if (handledEventArgs.Handled)
				{
					return true;
				}
			}
			if (keyData == Keys.Apps && UseInternalContextMenu)
			{
				// The menu opens at the control's centre; for a 120x24 box that is (60, 12). The
				// key is still passed to the base afterwards.
				OnShowCustomContextMenu(new Point(base.Width / 2, base.Height / 2));
			}
			return base.ProcessDialogKey(keyData);
		}

		public bool CanUndo()
		{
			return false;
		}

		public bool CanRedo()
		{
			return false;
		}

		public bool CanCut()
		{
			return !string.IsNullOrEmpty(SelectedText);
		}

		public bool CanCopy()
		{
			return !string.IsNullOrEmpty(SelectedText);
		}

		public bool CanPaste()
		{
			return Clipboard.ContainsText();
		}

		public bool CanDelete()
		{
			// With no selection, delete acts on the character after the caret. For "abc" with the
			// caret at 3 there is none, so this returns false.
			if (SelectionLength == 0)
			{
				return SelectionStart < Text.Length;
			}
			return CanCut();
		}

		public bool CanSelectAll()
		{
			// False only when the whole text is already selected. For "abc", start 0 with length 3
			// returns false, while length 2 returns true.
			if (SelectionStart != 0)
			{
				return true;
			}
			return SelectionLength != Text.Length;
		}

		public void Undo()
		{
			// CanUndo and CanRedo always return false, so the menu disables these items and these
			// throwing methods are not reached from it.
			throw ER.NewNotSupportedException();
		}

		public void Redo()
		{
			throw ER.NewNotSupportedException();
		}

		public void Cut()
		{
			// Cut, Copy and Paste send the standard edit messages to the control's own window
			// handle and leave the clipboard work to the native control.
			WinAPI.SendMessage(Handle, WM.CUT, IntPtr.Zero, IntPtr.Zero);
		}

		public void Copy()
		{
			WinAPI.SendMessage(Handle, WM.COPY, IntPtr.Zero, IntPtr.Zero);
		}

		public void Paste()
		{
			WinAPI.SendMessage(Handle, WM.PASTE, IntPtr.Zero, IntPtr.Zero);
		}

		public void Delete()
		{
			// An empty selection is widened to the one character after the caret, matching
			// CanDelete. With "abc" and the caret at 1, "b" is removed.
			if (SelectionLength == 0)
			{
				SelectionLength = 1;
			}
			WinAPI.SendMessage(Handle, WM.CLEAR, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the combo box's own SelectAll.
		/// </summary>
		void ISupportEditMenu.SelectAll()
		{
			SelectAll();
		}
	}
}
