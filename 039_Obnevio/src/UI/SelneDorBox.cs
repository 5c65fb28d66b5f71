/*
 * Extends the text box with a custom edit menu, a one-step undo for text set in code, a tooltip
 * for text too wide for the box, keyboard shortcuts and Ctrl+Backspace word deletion. One context
 * menu, one tooltip and one timer are static and shared by every instance. Opening the menu sets
 * its Context to the current box, and the static Opening and ItemClicked handlers pass the work to
 * that box's HandleMenuOpening and HandleMenuItemClicked. Changes to text, size or flags run
 * UpdateWhetherToolTipIsNeeded, which sets needsToolTip; mouse entry then starts the timer with
 * Timer.Tag naming the box, and the tick shows that box's tooltip.
 */
using Obnevio.ComponentModel;
using Obnevio.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Obnevio.UI
{
	/// <summary>
	/// A TextBox control that implements IContextMenuHandler
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1039:ListsAreStronglyTyped", Justification = "Due to implementation of read only collection.")]
	public class SelneDorBox : TextBox, ISupportEditMenu, IContextMenuHandler, IReadOnly
	{
		#region Public Events

		/// <summary>
		/// Event sent when the control receives a copy message.
		/// </summary>
        public event EventHandler CopyEvent;

		//Event raised if the ProcessCmdKey method is called. Allows callers to force whether the
		//key was handled or not. If the key was handled, the event handler  MUST call 'args.Handle()'.
        public event EventHandler<HandledEventArgs<Keys>> ProcessCmdKeyEvent;

		//Event raised if the ProcessDialogKey method is called. Allows callers to force whether the
		//key was handled or not. If the key was handled, the event handler  MUST call 'args.Handle()'.
        public event EventHandler<HandledEventArgs<Keys>> ProcessDialogKeyEvent;

		#endregion Public Events

		#region Public Constants

		/// <summary>
		/// Applied in the constructor; callers can still assign a different MaxLength afterwards.
		/// </summary>
		public const int DefaultMaxLength = 7000;

		#endregion Public Constants

		#region Private Fields (static)

		/// <summary>
		/// These statics are shared by every SelneDorBox. One tooltip and one timer serve all
		/// instances, and Timer.Tag records which box the pending tick belongs to.
		/// </summary>
		private static ToolTip uxToolTip = null;
		private static bool enableToolTipsForLongText = true;
		/// <summary>
		/// True from the menu's Opening until its Closed event. Timer_Tick checks it so that no
		/// tooltip appears over an open menu.
		/// </summary>
		private static bool showingContextMenu = false;
		private static Timer timer = null;

		#endregion Private Fields (static)

		#region Public Events (static)

		/// <summary>
		/// Each box subscribes in its constructor and unsubscribes in Dispose, so this static event
		/// references every live box.
		/// </summary>
		private static event EventHandler EnableToolTipsForLongTextChanged;

		#endregion Public Events (static)

		#region Public Properties (static)

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.EnableToolTipsForLongText"]/*'/>
		public static bool EnableToolTipsForLongText
		{
			get
			{
				return enableToolTipsForLongText;
			}
			set
			{
				if (enableToolTipsForLongText != value)
				{
					enableToolTipsForLongText = value;

					// Raised with a null sender; each subscribed box re-measures its own text in
					// response.
					if (EnableToolTipsForLongTextChanged != null)
					{
						EnableToolTipsForLongTextChanged(null, EventArgs.Empty);
					}
				}
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.InternalContextMenu"]/*'/>
		public static RtlContextMenu InternalContextMenu
		{
			get
			{
				// Built on first read and then reused by all boxes. DefaultContextMenuItems stays
				// null until this getter has run once.
				if (uxContextMenu == null)
				{
					uxContextMenu = new RtlContextMenu();
					uxContextMenu.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
					uxContextMenu.Closed += new ToolStripDropDownClosedEventHandler(ContextMenuStrip_Closed);
					uxContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);

					// Each icon is resized to 16x16 only to make a bitmap, and is disposed right
					// after; the menu item keeps the bitmap. Select All gets no image.
					using (Icon glyphIcon = new Icon(Resources.UndoIcon, 16, 16))
					{
						uxUndo = new ToolStripMenuItem(Resources.Undo, glyphIcon.ToBitmap());
					}
					using (Icon glyphIcon = new Icon(Resources.RedoIcon, 16, 16))
					{
						uxRedo = new ToolStripMenuItem(Resources.Redo, glyphIcon.ToBitmap());
					}
					uxSeparatorForUndo = new ToolStripSeparator();
					using (Icon glyphIcon = new Icon(Resources.CutIcon, 16, 16))
					{
						uxCut = new ToolStripMenuItem(Resources.Cut, glyphIcon.ToBitmap());
					}
					using (Icon glyphIcon = new Icon(Resources.CopyIcon, 16, 16))
					{
						uxCopy = new ToolStripMenuItem(Resources.Copy, glyphIcon.ToBitmap());
					}
					using (Icon glyphIcon = new Icon(Resources.PasteIcon, 16, 16))
					{
						uxPaste = new ToolStripMenuItem(Resources.Paste, glyphIcon.ToBitmap());
					}
					using (Icon glyphIcon = new Icon(Resources.DeleteIcon, 16, 16))
					{
						uxDelete = new ToolStripMenuItem(Resources.Delete, glyphIcon.ToBitmap());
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
					// Holds the same nine items in the same order as the menu, so subclasses can
					// tell the built-in items from ones they add.
					defaultContextMenuItems = new ReadOnlyCollection<ToolStripItem>(new System.Collections.Generic.List<ToolStripItem>(new ToolStripItem[] { uxUndo, uxRedo, uxSeparatorForUndo, uxCut, uxCopy, uxPaste, uxDelete, uxSeparatorForSelectAll, uxSelectAll }));
				}

				return uxContextMenu;
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.ShowingContextMenu"]/*'/>
		public static bool ShowingContextMenu
		{
			get
			{
				return showingContextMenu;
			}

			// Only the static menu handlers change this flag.
			private set
			{
				showingContextMenu = value;
			}
		}

		#endregion Public Properties (static)

		#region  Private Fields (static)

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

		#endregion  Private Fields (static)

		#region Protected Properties (static)

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.DefaultContextMenuItems"]/*'/>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		protected static ReadOnlyCollection<ToolStripItem> DefaultContextMenuItems
		{
			get
			{
				return defaultContextMenuItems;
			}
		}

		#endregion Protected Properties (static)

		#region Protected Static Fields

		private static ReadOnlyCollection<ToolStripItem> defaultContextMenuItems;

		#endregion Protected Static Fields

		#region  Private Fields

		/// <summary>
		/// The text in place before the last Text set made in code, which Undo restores. It is
		/// empty until the first such set.
		/// </summary>
		private string previousText = string.Empty;
		private bool useInternalContextMenu;
		private bool showToolTipForLongText = true;
		/// <summary>
		/// True after a set through Text, until the user edits. While it is true, Undo restores
		/// previousText instead of using the native undo.
		/// </summary>
		private bool textWasInserted;
		/// <summary>
		/// Guards the span in which base.Text raises OnTextChanged, so that call does not clear
		/// textWasInserted.
		/// </summary>
		private bool textPropertyIsBeingSet;
		private bool needsToolTip;
		private bool suspendPreviousValueUpdate;
		/// <summary>
		/// Client point of the mouse when a tooltip was last shown. It is null after the mouse
		/// leaves, which keeps OnMouseMove from restarting the timer.
		/// </summary>
		private Point? lastToolTipLocation;
		private bool enableKeyboardShortcuts = true;
		#endregion Private Fields

		#region Public Constructors

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.#ctor"]/*'/>
		public SelneDorBox()
			: base()
		{
			// The field starts false, so this assignment counts as a change and attaches the dummy
			// menu that blocks the native one.
			UseInternalContextMenu = true;
			MaxLength = DefaultMaxLength;
			EnableToolTipsForLongTextChanged += new EventHandler(SelneDorBox_EnableToolTipsForLongTextChanged);
		}

		#endregion Public Constructors

		#region Public Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.ShowToolTipForLongText"]/*'/>
		[DefaultValue(true)]
		public bool ShowToolTipForLongText
		{
			get
			{
				return showToolTipForLongText;
			}
			set
			{
				if (showToolTipForLongText != value)
				{
					showToolTipForLongText = value;
					// Re-evaluates at once, so turning the flag off also hides a visible tooltip.
					UpdateWhetherToolTipIsNeeded();
				}
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.Text"]/*'/>
		[Localizable(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Assigning the current text does nothing, leaving previousText and the undo state
				// unchanged.
				if (base.Text != value)
				{
					textPropertyIsBeingSet = true;

					// While SuspendPreviousValueUpdate is on, the saved previousText is kept
					// instead. Example: setting Text from 'abc' to 'xyz' saves 'abc'. Undo then
					// sets 'abc' back through this setter, which saves 'xyz', so a second Undo
					// returns to 'xyz'.
					if (!this.suspendPreviousValueUpdate && !string.Equals(Text, value))
					{
						previousText = base.Text;
					}

					// Marks the change as made in code. The guard flag above keeps OnTextChanged,
					// raised inside base.Text, from clearing it.
					textWasInserted = true;
					base.Text = value;
					textPropertyIsBeingSet = false;
				}
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.UseInternalContextMenu"]/*'/>
		[DefaultValue(true)]
		[Category("Behavior")]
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

					if (useInternalContextMenu)
					{
						// A non-null ContextMenuStrip replaces the native text box menu, and this
						// dummy cancels its own opening. Only the internal menu shown from
						// OnMouseUp appears.
						ContextMenuStrip = DummyContextMenu;
					}
					else
					{
						// With no strip, the native menu of the text box is used and OnMouseUp
						// shows nothing.
						ContextMenuStrip = null;
					}
				}
			}
		}

		#endregion Public Properties

		#region Protected Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.ShowIconsOnInternalContextMenu"]/*'/>
		protected virtual bool ShowIconsOnInternalContextMenu
		{
			// False leaves ShowImageMargin off, so the 16x16 pictures built for the menu items are
			// not drawn unless a subclass returns true.
			get { return false; }
		}

		#endregion Protected Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.EnableKeyboardShortcuts"]/*'/>
		[DefaultValue(true)]
		public bool EnableKeyboardShortcuts
		{
			get
			{
				return enableKeyboardShortcuts;
			}
			set
			{
				// Checked only in ProcessCmdKey. Ctrl+Backspace in OnKeyDown and the Apps key
				// ignore it.
				enableKeyboardShortcuts = value;
			}
		}


		#region Public Methods

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.SuspendPreviousValueUpdate(System.Boolean,System.String)"]/*'/>
		protected virtual void SuspendPreviousValueUpdate(bool suspend, string previousText)
		{
			// While suspended, the Text setter leaves previousText alone, so Undo returns to the
			// value given here. Resuming keeps whatever previousText currently holds.
			this.suspendPreviousValueUpdate = suspend;

			if (suspend)
			{
				this.previousText = previousText;
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.SetText(System.String)"]/*'/>
		protected virtual void SetText(string text)
		{
			// Virtual hook through which InsertText and Undo change the text. It goes through the
			// Text setter, so the change can be undone.
			Text = text;
		}
		#endregion Public Methods

		#region Protected Properties (static)


		#endregion Private Methods



		#region Private Properties

		//Note that this property cannot be called by the constructor because calls will cause a
		//handle to be created. This is a problem when UI classes are deserialized from server on
		//a background thread.
		private static ToolTip ToolTip
		{
			get
			{
				// Created once. Its right-to-left setting comes from the first open form at that
				// moment; later changes to that form are not followed.
				if (uxToolTip == null)
				{
					bool rtl = false;

					if (Application.OpenForms.Count > 0)
					{
						rtl = Application.OpenForms[0].RightToLeft == RightToLeft.Yes;
					}

					uxToolTip = new ToolTip(rtl);
				}

				return uxToolTip;
			}
		}

		//The dummy context menu is set so that this class can handle its own context menu.
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Obnevio.UI.SelneDorBox+DummyContextMenu", Justification = "This is a operation that is called to check if the context menu exists.")]
		[Browsable(false)]
		private static ContextMenuStrip DummyContextMenu
		{
			get
			{
				if (dummyContextMenu == null)
				{
					dummyContextMenu = new ContextMenuStrip();
					// The only handler cancels every opening, so this menu never appears.
					dummyContextMenu.Opening += new CancelEventHandler(DummyContextMenu_Opening);
				}

				return dummyContextMenu;
			}
		}

		private static Timer Timer
		{
			get
			{
				if (timer == null)
				{
					timer = new Timer();
					// A 750 ms delay between the mouse entering a box and its tooltip showing.
					// Each tick stops the timer, so it fires once per start.
					timer.Interval = 750;
					timer.Tick += new EventHandler(Timer_Tick);
				}

				return timer;
			}
		}

		#endregion Private Properties

		#region Public Methods

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.InsertText(System.String,System.Int32,System.Int32)"]/*'/>
		public void InsertText(string text, int index, int lengthToReplace)
		{
			// Null or empty text changes nothing. A negative index means the end of the text, and
			// a negative length means zero; an index or index plus length beyond Text.Length makes
			// Substring throw. Example: for 'hello world', InsertText('there', 6, 5) gives before
			// 'hello ' and after '', the text 'hello there', and the caret at 11.
			if (!string.IsNullOrEmpty(text))
			{
				index = (index < 0) ? Text.Length : index;
				lengthToReplace = Math.Max(0, lengthToReplace);
				string before = Text.Substring(0, index);
				string after = Text.Substring(index + lengthToReplace);
				SetText(before + text + after);

				// Puts the caret just after the inserted text.
				SelectionStart = before.Length + text.Length;
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.InsertText(System.String)"]/*'/>
		/// <summary>
		/// The plain box keeps no cache of the tokens in its text: there is nothing to clear.
		/// </summary>
		public void ResetTokenCache()
		{
		}

		/// <summary>
		/// Has the text's handlers check the text again (such as its tokens against changed fields).
		/// </summary>
		public void ReparseTokens()
		{
			// Raising OnTextChanged also re-runs the tooltip check. Outside a Text set it clears
			// textWasInserted, so a pending Undo then falls back to the native one.
			OnTextChanged(EventArgs.Empty);
		}

		public void InsertText(string text)
		{
			// Replaces the current selection, or inserts at the caret when nothing is selected.
			InsertText(text, SelectionStart, SelectionLength);
		}

		#endregion

		#region ISupportEditMenu Members

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.CanUndo"]/*'/>
		public virtual bool CanUndo()
		{
			// A Text set made in code counts as undoable even when the native undo buffer is
			// empty.
			return (!ReadOnly && textWasInserted) || base.CanUndo;
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.CanRedo"]/*'/>
		public bool CanRedo()
		{
			// Same test as CanUndo, because Redo calls Undo and the code-set case toggles between
			// two texts.
			return CanUndo();
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.CanCut"]/*'/>
		public bool CanCut()
		{
			return !ReadOnly && !string.IsNullOrEmpty(SelectedText);
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.CanCopy"]/*'/>
		public bool CanCopy()
		{
			return !string.IsNullOrEmpty(SelectedText);
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.CanPaste"]/*'/>
		public bool CanPaste()
		{
			return !ReadOnly && Clipboard.ContainsText();
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.CanDelete"]/*'/>
		public bool CanDelete()
		{
			if (SelectionLength == 0)
			{
				// With no selection, Delete removes the character after the caret, so there must
				// be one.
				return !ReadOnly && (SelectionStart < Text.Length);
			}
			else
			{
				return CanCut();
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.CanSelectAll"]/*'/>
		public bool CanSelectAll()
		{
			// False only when the whole text is already selected. This includes empty text (start
			// 0, length 0).
			return SelectionStart != 0 || SelectionLength != Text.Length;
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.Undo"]/*'/>
		public void Undo()
		{
			if (!ReadOnly)
			{
				// The code-set undo takes precedence, and the restored text is then selected in
				// full.
				if (textWasInserted)
				{
					SetText(previousText);
					SelectAll();
				}
				else if (base.CanUndo)
				{
					base.Undo();
				}
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.Redo"]/*'/>
		public void Redo()
		{
			Undo();
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.Delete"]/*'/>
		public void Delete()
		{
			if (SelectionLength == 0)
			{
				// An empty selection is widened to the next character. WM_CLEAR removes the
				// selection, so this acts like the Delete key.
				SelectionLength = 1;
			}

			WinAPI.SendMessage(Handle, WinAPI.WM_CLEAR, (IntPtr)0, (IntPtr)0);
		}

		#endregion

		#region IContextMenuHandler Members

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.HandleMenuOpening(System.Object,System.ComponentModel.CancelEventArgs)"]/*'/>
		public virtual void HandleMenuOpening(object sender, CancelEventArgs e)
		{
			// Only a ContextMenuStrip sender has its items updated; other senders are ignored.
			ContextMenuStrip theContextMenu = sender as ContextMenuStrip;

			if (theContextMenu != null)
			{
				foreach (ToolStripItem item in theContextMenu.Items)
				{
					if (item == uxUndo)
					{
						item.Visible = true;
						item.Enabled = CanUndo();
					}
					else if (item == uxRedo)
					{
						// Redo is never shown on this menu, though its enabled state is still
						// kept.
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
					else if (item == uxSelectAll)
					{
						item.Visible = true;
						item.Enabled = CanSelectAll();
					}
					else if (item == uxSeparatorForUndo)
					{
						item.Visible = true;
						item.Enabled = CanSelectAll();
					}
					else
					{
						// Items other than the nine built-in ones are left to
						// OnUnknownItemOpening.
						OnUnknownItemOpening(item);
					}
				}
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.HandleMenuItemClicked(System.Object,System.Windows.Forms.ToolStripItemClickedEventArgs)"]/*'/>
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
				// Separators are ignored. Any other item goes to OnUnknownItemClicked, which does
				// nothing by default.
				OnUnknownItemClicked(e.ClickedItem);
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnUnknownItemOpening(System.Windows.Forms.ToolStripItem)"]/*'/>
		protected virtual void OnUnknownItemOpening(ToolStripItem item)
		{
			// The menu is static and shared, so items a subclass adds would otherwise appear for
			// every box. Hiding unknown items by default keeps them off boxes that do not override
			// this.
			item.Enabled = false;
			item.Visible = false;
		}

		/// <summary>
		/// Overridden so that Return is not an input key for single-line text boxes that do not accept returns
		/// </summary>
		/// <param name="keyData">data about key pressed</param>
		/// <returns></returns>
		protected override bool IsInputKey(Keys keyData)
		{
			// Returning false lets Return go to the form's dialog-key handling, such as an accept
			// button, instead of being taken by the text box.
			if (!AcceptsReturn && !Multiline && keyData == Keys.Return)
			{
				return false;
			}

			return base.IsInputKey(keyData);
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnUnknownItemClicked(System.Windows.Forms.ToolStripItem)"]/*'/>
		protected virtual void OnUnknownItemClicked(ToolStripItem item)
		{
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnShowCustomContextMenu(System.Drawing.Point)"]/*'/>
		protected virtual void OnShowCustomContextMenu(Point location)
		{
			// Context must be set before Show because the static Opening and ItemClicked handlers
			// read it to find which box to serve.
			InternalContextMenu.Context = this;
			InternalContextMenu.ShowImageMargin = ShowIconsOnInternalContextMenu;
			InternalContextMenu.Show(this, location);
		}

		#endregion

		#region Protected Methods

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnMouseUp(System.Windows.Forms.MouseEventArgs)"]/*'/>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// Acts on the right button only when some menu is in use. With the internal menu off
			// and no strip, nothing is shown here.
			if (e.Button == MouseButtons.Right && (UseInternalContextMenu || ContextMenuStrip != null))
			{
				// Focus comes first so the menu commands act on this box and its selection.
				Focus();

				if (UseInternalContextMenu)
				{
					OnShowCustomContextMenu(e.Location);
				}
				else
				{
					// The assigned strip is shown by hand at the click point.
					ContextMenuStrip.Show(this, e.Location);
				}
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnMouseEnter(System.EventArgs)"]/*'/>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);

			if (needsToolTip)
			{
				// Claims the shared timer for this box and restarts the 750 ms wait from zero.
				Timer.Tag = this;
				Timer.Stop();
				Timer.Start();
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnMouseMove(System.Windows.Forms.MouseEventArgs)"]/*'/>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Restarts only when no wait is pending, after a tooltip has already been shown, and
			// once the mouse has moved away from where it was shown.
			if (needsToolTip && !Timer.Enabled && lastToolTipLocation.HasValue && lastToolTipLocation.Value != e.Location)
			{
				Timer.Tag = this;
				Timer.Start();
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnMouseLeave(System.EventArgs)"]/*'/>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			// Cleared so that moves during a later visit do not restart the timer before
			// OnMouseEnter does.
			lastToolTipLocation = null;

			if (needsToolTip)
			{
				// Stops the shared timer, cancelling any pending tick, and hides this box's
				// tooltip.
				Timer.Stop();
				ToolTip.Hide(this);
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnTextChanged(System.EventArgs)"]/*'/>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			// Changes not made through the Text setter, such as typing, end the code-set undo, so
			// Undo goes back to the native buffer.
			if (!textPropertyIsBeingSet)
			{
				textWasInserted = false;
			}

			UpdateWhetherToolTipIsNeeded();
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.ProcessCmdKey(System.Windows.Forms.Message@,System.Windows.Forms.Keys)"]/*'/>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Handlers run before any built-in shortcut and can claim the key by setting Handled;
			// the box then does nothing more with it.
			if (ProcessCmdKeyEvent != null)
			{
				HandledEventArgs<Keys> e = new HandledEventArgs<Keys>(keyData, false);
				ProcessCmdKeyEvent(this, e);
				if (e.Handled)
				{
					return true;
				}
			}

			// Each of these shortcuts returns true even when its action is not allowed. For
			// example, Ctrl+V on a read-only box is swallowed rather than passed to the base
			// class.
			if (enableKeyboardShortcuts)
			{
				if (keyData == (Keys.Control | Keys.A))
				{
					SelectAll();
					return true;
				}

				if (keyData == (Keys.Control | Keys.Z))
				{
					Undo();
					return true;
				}

				// Ctrl+Y runs Redo, which is Undo.
				if (keyData == (Keys.Control | Keys.Y))
				{
					Redo();
					return true;
				}

				if (keyData == (Keys.Control | Keys.X))
				{
					if (CanCut())
					{
						Cut();
					}
					return true;
				}

				if (keyData == (Keys.Control | Keys.C))
				{
					if (CanCopy())
					{
						Copy();
					}
					return true;
				}

				if (keyData == (Keys.Control | Keys.V))
				{
					if (CanPaste())
					{
						Paste();
					}
					return true;
				}

				// Delete goes through CanDelete and then the one-character widening in Delete.
				if (keyData == Keys.Delete)
				{
					if (CanDelete())
					{
						Delete();
					}
					return true;
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Suppressing the key press keeps the Ctrl+Backspace character out of the text;
			// DeleteLastWord removes the word instead.
			if (e.KeyCode == Keys.Back && e.Control)
			{
				e.SuppressKeyPress = true;
				DeleteLastWord(e);
				e.Handled = true;
				return;
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.ProcessDialogKey(System.Windows.Forms.Keys)"]/*'/>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (ProcessDialogKeyEvent != null)
			{
				HandledEventArgs<Keys> e = new HandledEventArgs<Keys>(keyData, false);
				ProcessDialogKeyEvent(this, e);
				if (e.Handled)
				{
					return true;
				}
			}

			// The Apps key opens the internal menu at the middle of the box, and the key still
			// goes on to the base class.
			if (keyData == Keys.Apps && UseInternalContextMenu)
			{
				OnShowCustomContextMenu(new Point(Width / 2, Height / 2));
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.OnResize(System.EventArgs)"]/*'/>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			UpdateWhetherToolTipIsNeeded();
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.Dispose(System.Boolean)"]/*'/>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Removes the static subscription so the shared event no longer references or calls
			// this box. Removing with a new delegate works because delegates with the same target
			// and method compare equal.
			EnableToolTipsForLongTextChanged -= new EventHandler(SelneDorBox_EnableToolTipsForLongTextChanged);
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.ShowToolTip"]/*'/>
		protected virtual void ShowToolTip()
		{
			// The tooltip anchors below the box at its left edge, or at its right edge when
			// RightToLeft is anything other than No. It stays up for 10000 ms.
			int x = (RightToLeft == RightToLeft.No) ? 0 : Width;
			int y = Height;
			Point loc = Obnevio.UI.ToolTip.GetToolTipLocation(this, new Point(x, y), Text, null, SelneDorBox.ToolTip.MaxWidth, false);
			SelneDorBox.ToolTip.Show(Text, this, loc, 10000);
			// Records where the mouse was, so OnMouseMove can tell a later move away from this
			// point.
			lastToolTipLocation = PointToClient(Control.MousePosition);
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.UpdateWhetherToolTipIsNeeded"]/*'/>
		protected virtual void UpdateWhetherToolTipIsNeeded()
		{
			bool newNeedsToolTip = false;
			bool hadToolTip = needsToolTip;

			// Only single-line boxes are checked, and only while both the global and the per-box
			// switches are on; otherwise no tooltip is needed.
			if (EnableToolTipsForLongText && ShowToolTipForLongText && !Multiline)
			{
				TextFormatFlags flags = TextFormatFlags.NoPadding
					| TextFormatFlags.NoPrefix | (Multiline ? 0 : TextFormatFlags.SingleLine);
				// Measured with no size limit, so the full single-line width comes back. Example:
				// text 250 pixels wide in a box 200 pixels wide needs a tooltip.
				Size textSize = TextRenderer.MeasureText(Text, Font, new Size(int.MaxValue, int.MaxValue), flags);

				if (textSize.Width > Width)
				{
					newNeedsToolTip = true;
				}
			}

			needsToolTip = newNeedsToolTip;

			// A visible tooltip is hidden when the text now fits or tooltips have been switched
			// off.
			if (hadToolTip && !needsToolTip)
			{
				SelneDorBox.ToolTip.Hide(this);
			}
		}

        #endregion Protected Methods


        #region Private Methods (static)

        private static void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // A Context that is not an IContextMenuHandler cancels the opening.
            if (InternalContextMenu.Context is IContextMenuHandler)
            {
                SelneDorBox textBox = InternalContextMenu.Context as SelneDorBox;

                if (textBox != null)
                {
                    // The box's tooltip is hidden and ShowingContextMenu is set before the box
                    // updates the items.
                    ToolTip.Hide(textBox);
                }

                ShowingContextMenu = true;
                ((IContextMenuHandler)InternalContextMenu.Context).HandleMenuOpening(sender, e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        private static void ContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ShowingContextMenu = false;
        }

        private static void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Clicks are passed to the box that opened the menu, through the Context set in
            // OnShowCustomContextMenu.
            if (InternalContextMenu.Context is IContextMenuHandler)
            {
                ((IContextMenuHandler)InternalContextMenu.Context).HandleMenuItemClicked(sender, e);
            }
        }

        private static void DummyContextMenu_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        private static void Timer_Tick(object sender, EventArgs e)
        {
            // Stopped first, so each start gives a single tick.
            Timer.Stop();
            // Tag names the last box that started the timer; only that box can show a tooltip.
            SelneDorBox textBox = Timer.Tag as SelneDorBox;

            // We don't show tool tips for very long text because it will almost certainly last into 
            // the next visit to this function and hide the tool tip prematurely.
            if (textBox != null && textBox.needsToolTip && !ShowingContextMenu && textBox.Text.Length < 500)
            {
                textBox.ShowToolTip();
            }
        }
        #endregion Private Methods (static)

        #region Private Methods


        private void SelneDorBox_EnableToolTipsForLongTextChanged(object sender, EventArgs e)
        {
            UpdateWhetherToolTipIsNeeded();
        }

        #endregion Private Methods

        #region Protected Methods

        /// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.WndProc(System.Windows.Forms.Message@)"]/*'/>
        protected override void WndProc(ref Message m)
        {
            // Raised before the base class handles the WM_COPY message.
            if (m.Msg == WinAPI.WM_COPY)
            {
                if (CopyEvent != null)
                {
                    CopyEvent(this, EventArgs.Empty);
                }
            }

            base.WndProc(ref m);
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="SelneDorBox.DeleteLastWord(System.Windows.Forms.KeyEventArgs)"]/*'/>
        protected virtual void DeleteLastWord(KeyEventArgs e)
        {
            // Any exception here goes to ExceptionHandler.DiagnosticException instead of reaching
            // the key handler.
            try
            {
                int selectStart = SelectionStart;
                string strWord = Text;
                int charCount = Text.Length;
                int selectLen = SelectionLength;
                int num_index = 0;
                int cursor_position = selectStart;
                bool start = false;
                bool? character = null;
                // A selection is simply deleted, with no word search.
                if (selectLen > 0)
                {
                    if (CanDelete()) { Delete(); }
                    return;
                }
                // Moves to the character just before the caret.
                if (selectStart == charCount)
                    selectStart = charCount - 1;
                else
                {
                    if (selectStart > 0)
                        selectStart--;
                }
                // There is nothing to delete when the caret is at the start or the text is empty.
                if ((selectStart == 0 && selectLen == 0) || String.IsNullOrEmpty(Text))
                    return;
                // Walks left from the character before the caret, counting characters in
                // num_index. Whitespace or punctuation met before any word character is skipped
                // when it is of the same kind as the first character. The first such character
                // after the word stops the walk, one place to the right of it. The loop stops at
                // index 0 without examining it.
                while (selectStart > 0 && selectStart <= charCount)
                {
                    char c = strWord[selectStart];
                    num_index++;
                    bool isWs = Char.IsWhiteSpace(c);
                    bool isPc = Char.IsPunctuation(c);
                    if (isWs || isPc)
                    {
                        if (num_index == 1)
                        {
                            // Records whether the run started with whitespace (true) or
                            // punctuation (false).
                            character = isWs;
                        }
                        if (!start)
                        {
                            if ((isWs && character != false) || (isPc && character != true))
                            {
                                selectStart--;
                                continue;
                            }
                        }
                        if (num_index > 1)
                        {
                            selectStart++;
                            num_index--;
                        }
                        break;
                    }
                    else
                    {
                        // After a single punctuation character, a word character ends the walk, so
                        // only the punctuation is removed. Example: 'ab,' with the caret at 3
                        // removes just the comma.
                        if (character == false && num_index == 2)
                        {
                            selectStart++;
                            num_index--;
                            break;
                        }
                        selectStart--;
                        start = true;
                    }
                }
                if (Text.Length != 0)
                {
                    // Trims the length so the selection ends at the original caret. Example: for
                    // 'foo bar' with the caret at 7, the walk goes from 6 down to the space at 3,
                    // then steps back to 4 with num_index 3. Since 4 + 0 + 4 = 8 exceeds 7,
                    // num_index becomes 2, and Select(4, 3) removes 'bar'.
                    if ((selectStart + selectLen + (num_index + 1)) > cursor_position)
                    {
                        num_index = num_index - (selectStart + selectLen + (num_index + 1) - cursor_position);
                    }
                    Select(selectStart, (selectLen + (num_index + 1)));
                    if (CanDelete()) { Delete(); }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DiagnosticException(ex);
            }
            return;
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="ISupportEditMenu.Cut"]/*'/>
        void ISupportEditMenu.Cut()
        {
            // The explicit interface members pass straight to the text box's own Cut, Copy, Paste
            // and SelectAll.
            this.Cut();
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="ISupportEditMenu.Copy"]/*'/>
        void ISupportEditMenu.Copy()
        {
            this.Copy();
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="ISupportEditMenu.Paste"]/*'/>
        void ISupportEditMenu.Paste()
        {
            this.Paste();
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="ISupportEditMenu.SelectAll"]/*'/>
        void ISupportEditMenu.SelectAll()
        {
            this.SelectAll();
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="IReadOnly.ReadOnly"]/*'/>
        bool IReadOnly.ReadOnly
        {
            get
            {
                // Maps the interface flag onto the text box's ReadOnly, which the Can checks and
                // Undo read.
                return this.ReadOnly;
            }
            set
            {
                this.ReadOnly = value;
            }
        }        
        #endregion Protected Methods
    }
}
