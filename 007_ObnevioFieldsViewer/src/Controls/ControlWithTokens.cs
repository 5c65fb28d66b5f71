using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Controls.Interfaces;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Base control used for controls used for searching/indexing.
    /// This class contains a control to display inside, as well as the two buttons
    /// for selecting tokens and calendar item. 
    /// </summary>
    internal partial class ControlWithTokens : FlowLayoutPanel, ICustomSelectionFocus
    {
        #region Nested Types

        /// <summary>
        /// Menu entry for MenuTokenList. SubMenu null means a selectable token; non-null means a
        /// nested menu.
        /// </summary>
        [Serializable]
        internal class TokenListMenuItem
        {
            private object tokenValue;
            private string displayValue;
            private List<TokenListMenuItem> subMenu;

            public TokenListMenuItem()
            { }

            public TokenListMenuItem(string display, object value, bool isMultivalued)
            {
                tokenValue = value;
                displayValue = display;
                IsMultivalued = isMultivalued;
            }

            public object Value
            {
                get { return tokenValue; }
                set { tokenValue = value; }
            }

            public string Display
            {
                get { return displayValue; }
                set { displayValue = value; }
            }

            /// <summary>
            /// Set only through the three-argument constructor; the parameterless constructor
            /// leaves it false.
            /// </summary>
            public bool IsMultivalued { get; private set; }

            public List<TokenListMenuItem> SubMenu
            {
                get { return subMenu; }
                set { subMenu = value; }
            }

            public override string ToString()
            {
                // Falls back from the display text to the value and then to the type name, so an
                // entry always has some label.
                if (!string.IsNullOrEmpty(displayValue))
                    return displayValue;
                else if (tokenValue != null)
                    return tokenValue.ToString();
                return base.ToString();
            }
        }

        public delegate void TokenSelectedHandler(object sender, StringArgs args);

        #endregion
        
        #region Constructor

        /// <summary>
        /// Construct a default control with tokens.
        /// </summary>
        public ControlWithTokens()
        { }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a token is selected.
        /// </summary>
        public event ControlWithTokens.TokenSelectedHandler TokenSelected;

        /// <summary>
        /// Occurs before the token menu is shown.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler ShowingMenu;

        /// <summary>
        /// Occurs when the value of the ShowTokenList property changes.
        /// </summary>
        public event EventHandler ShowTokenListChanged;

        /// <summary>
        /// Occurs when a token drop down closes.
        /// </summary>
        public event ToolStripDropDownClosedEventHandler TokenMenuClosed;

        #endregion
        
        #region Static Properties

        /// <summary>
        /// Created lazily and held in a static field, so one calendar is shared by every
        /// ControlWithTokens. DateSelected reflects whichever control showed it last.
        /// </summary>
        protected static ToolStripCalendar CalendarMenuItem
        {
            get
            {
                if (calendarMenuItem == null) {
                    calendarMenuItem = new ToolStripCalendar();
                }
                return calendarMenuItem;
            }
        }

        protected static ContextMenuStrip CalendarMenu
        {
            get
            {
                if (calendarMenu == null) {
                    calendarMenu = new ContextMenuStrip();
                    calendarMenu.ShowImageMargin = false;
                    calendarMenu.Items.Add(CalendarMenuItem);
                }
                return calendarMenu;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Insert a token (with delimiters) into a text box.
        /// </summary>
        /// <param name="box">The text box to insert the token into.</param>
        /// <param name="token">The token string.</param>
        /// <param name="tokenEndChar">The token end delimiter.</param>
        /// <param name="tokenBeginChar">The token begin delimiter.</param>
        public static void InsertTokenIntoTextBox(TextBox box, string token,
            string tokenBeginChar, string tokenEndChar)
        {
            InsertTokenIntoTextBox(box, token, tokenBeginChar, tokenEndChar, true);
        }

        /// <summary>
        /// Insert a token (with delimiters) into a text box.
        /// </summary>
        /// <param name="box">The text box to insert the token into.</param>
        /// <param name="token">The token string.</param>
        /// <param name="tokenEndChar">The token end delimiter.</param>
        /// <param name="tokenBeginChar">The token begin delimiter.</param>
        /// <param name="delimitToken">If the token should be delimited (that is, if it contains a space, it should be tokenized as a single object)</param>
        public static void InsertTokenIntoTextBox(TextBox box, string token, string tokenBeginChar,
            string tokenEndChar, bool delimitToken)
        {
            // Null delimiters count as empty, so the token is inserted without them.
            if (tokenBeginChar == null) {
                tokenBeginChar = string.Empty;
            }
            if (tokenEndChar == null) {
                tokenEndChar = string.Empty;
            }
            if (delimitToken) {
                token = TokenParser.CreateToken(token, null, null, null, false, null, true);
            }
            token = tokenBeginChar + token + tokenEndChar;
            // A box implementing IInsertToken with HandleTokenInsert set does its own insertion,
            // and the splicing below is skipped.
            IInsertToken insertToken = box as IInsertToken;
            if (insertToken != null && insertToken.HandleTokenInsert) {
                insertToken.InsertToken(token);
            }
            else {
                // Replaces the current selection with the token and puts the caret right after it.
                // For example, text "abcdef" with SelectionStart 2 and SelectionLength 2, plus
                // token "X" delimited by "[" and "]" (without delimiting), becomes "ab[X]ef" with
                // the caret at 5.
                string front = box.Text.Substring(0, box.SelectionStart);
                string back = box.Text.Substring(box.SelectionStart + box.SelectionLength);
                box.Text = front + token + back;
                box.SelectionStart = front.Length + token.Length;
                box.Select();
            }
        }

        /// <summary>
        /// Insert a token into combo box.
        /// </summary>
        /// <param name="box">The combo box to insert the token into.</param>
        /// <param name="token">The token string.</param>
        /// <param name="tokenStartChar">The token begin delimiter.</param>
        /// <param name="tokenEndChar">The token end delimiter.</param>
        public static void InsertTokenIntoComboBox(ComboBox box, string token, string tokenStartChar,
            string tokenEndChar)
        {
            InsertTokenIntoComboBox(box, token, tokenStartChar, tokenEndChar, true);
        }

        /// <summary>
        /// Insert a token into combo box.
        /// </summary>
        /// <param name="box">The combo box to insert the token into.</param>
        /// <param name="token">The token string.</param>
        /// <param name="tokenStartChar">The token begin delimiter.</param>
        /// <param name="tokenEndChar">The token end delimiter.</param>
        /// <param name="delimitToken">If the token should be delimited (that is, if it contains a space, it should be tokenized as a single object)</param>
        public static void InsertTokenIntoComboBox(ComboBox box, string token,
            string tokenStartChar, string tokenEndChar, bool delimitToken)
        {
            if (tokenStartChar == null) {
                tokenStartChar = string.Empty;
            }
            if (tokenEndChar == null) {
                tokenEndChar = string.Empty;
            }
            if (delimitToken) {
                token = TokenParser.CreateToken(token, null, null, null, false, null, true);
            }
            token = tokenStartChar + token + tokenEndChar;
            IInsertToken insertToken = box as IInsertToken;
            if (insertToken != null && insertToken.HandleTokenInsert) {
                insertToken.InsertToken(token);
            }
            else {
                // Guard so that Substring below always has a string to work on.
                if (box.Text == null) {
                    box.Text = string.Empty;
                }
                // Only editable styles take typed text. With DropDownList the token is dropped and
                // the box stays unchanged.
                if (box.DropDownStyle == ComboBoxStyle.Simple || box.DropDownStyle == ComboBoxStyle.DropDown) {
                    string front = box.Text.Substring(0, box.SelectionStart);
                    string back = box.Text.Substring(box.SelectionStart + box.SelectionLength);
                    box.Text = front + token + back;
                    box.SelectionStart = front.Length + token.Length;
                    box.Select();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static token string.
        /// </summary>
        public static string TokenString { get; set; }

        /// <summary>
        /// Get/Set the show token list properties.
        /// </summary>
        [DisplayName("Show Token List")]
        [Category("Tokens")]
        [Description("Show the token list.")]
        [DefaultValue(false)]
        public bool ShowTokenList
        {
            get { return showTokenList; }
            set
            {
                // Visibility is pushed only when the button exists. Initialize applies the stored
                // value later otherwise. The change event fires even before the button exists.
                if (showTokenList != value) {
                    showTokenList = value;
                    if (tokenBtn != null) {
                        tokenBtn.Visible = value;
                        Refresh();
                    }
                    OnShowTokenListChanged();
                }
            }
        }

        /// <summary>
        /// Get/Set the show calendar properties
        /// </summary>
        public bool ShowCalendar
        {
            get { return showCalendar; }
            set
            {
                if (showCalendar != value) {
                    showCalendar = value;
                    if (uxShowCalendar != null) {
                        uxShowCalendar.Visible = value;
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets property for whether or not to include date and time in the output.
        /// </summary>
        public bool ShowTime { get; set; }

        /// <summary>
        /// Get/Set the show token list dialog properties.
        /// </summary>
        [DisplayName("Token Dialog Item")]
        [Category("Tokens")]
        [Description("Include the 'show token dialog item.")]
        [DefaultValue(false)]
        public bool ShowTokenDialogItem
        {
            get { return showTokenDialogItem; }
            set
            {
                if (showTokenDialogItem != value) {
                    showTokenDialogItem = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Get/Set the TokenList with which to construct the menu items.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<string> TokenList
        {
            get { return tokenList; }
            set { tokenList = value; }
        }

        
        /// <summary>
        /// Get/Set the TokenList.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<TokenListMenuItem> MenuTokenList
        {
            get { return menuTokenList; }
            set { menuTokenList = value; }
        }

        /// <summary>
        /// Get/Set the control displayed inside the container.
        /// </summary>
        [DisplayName("Input Control")]
        [Category("Control")]
        [Description("Control to display inside.")]
        [DefaultValue(false)]
        public Control InputControl
        {
            get { return inputControl; }
            set
            {
                // Initialize runs only on a change to a non-null control; setting null just clears
                // the reference.
                if (inputControl != value) {
                    inputControl = value;
                    if (inputControl != null) {
                        InitializeInputControl();
                    }
                }
            }
        }

		public bool ReadOnly {
			get { return readOnly; }
			set	{
				if (readOnly != value) {
					readOnly = value;
					// A TextBox is made read-only, so its text stays selectable; any other input
					// control is disabled entirely.
					TextBox inputTextBox = InputControl as TextBox;
					if (inputTextBox != null) {
						inputTextBox.ReadOnly = readOnly;
					}
					else if (InputControl != null) {
						InputControl.Enabled = !readOnly;
					}
					if (tokenBtn != null) {
						tokenBtn.Enabled = !readOnly;
					}
					if (uxShowCalendar != null) {
						uxShowCalendar.Enabled = !readOnly;
					}
				}
			}
		}

        public AutoScaleMode AutoScaleMode
		{
			get;
			set;
		}
		#endregion

		#region ICustomSelection Members

		public void SetSelectionFocus(bool fromBack)
		{
			Control control = null;
			// fromBack means focus arrives by reverse tabbing, so it lands on the last element:
			// the token button when it is shown, otherwise the input control.
			if (InputControl == null)
				control = tokenBtn;
			else if (!ShowTokenList)
				control = InputControl;
			else if (fromBack == true)
				control = tokenBtn;
			else
				control = InputControl;

			if (control is ICustomSelectionFocus)
				((ICustomSelectionFocus)control).SetSelectionFocus(fromBack);
			else
				control.Focus();
		}

		#endregion

		#region Overriden Methods

		/// <summary>
		/// The Apps (context menu) key opens the token menu. Returning true consumes the key so no
		/// other handler sees it.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Apps)
			{
				tokenBtn.PerformClick();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Initialize the input control to be displayed inside the container.
		/// </summary>
		protected virtual void InitializeInputControl()
		{
			Initialize();
		}

        protected override void OnContextMenuChanged(EventArgs e)
        {
            // Unsubscribes the replaced menu before storing the new one, so a menu no longer
            // attached stops raising TokenSelected through this control.
            if (oldContextMenu != null) {
                foreach (MenuItem item in oldContextMenu.MenuItems) {
                    UnsubscribeContextMenu(item);
                }
            }
            oldContextMenu = ContextMenu;
            if (ContextMenu != null) {
                foreach (MenuItem item in ContextMenu.MenuItems) {
                    SubscribeContextMenu(item);
                }
            }
            base.OnContextMenuChanged(e);
        }

        protected virtual void UnsubscribeContextMenu(MenuItem item)
        {
            // Only leaf items get the handler, so clicking an item that merely opens a submenu
            // raises no token.
            if (item.MenuItems.Count == 0) {
                item.Click -= handler;
            }
            foreach (MenuItem i in item.MenuItems) {
                UnsubscribeContextMenu(i);
            }
        }

        protected virtual void SubscribeContextMenu(MenuItem item)
        {
            if (item.MenuItems.Count == 0) {
                item.Click += handler;
            }
            foreach (MenuItem i in item.MenuItems) {
                SubscribeContextMenu(i);
            }
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            if (oldContextMenuStrip != null) {
                foreach (ToolStripItem item in oldContextMenuStrip.Items) {
                    UnsubscribeContextMenuStrip(item);
                }
            }
            oldContextMenuStrip = ContextMenuStrip;
            if (ContextMenuStrip != null) {
                foreach (ToolStripItem item in ContextMenuStrip.Items) {
                    SubscribeContextMenuStrip(item);
                }
            }
            base.OnContextMenuStripChanged(e);
        }

        protected virtual void SubscribeContextMenuStrip(ToolStripItem item)
        {
            ToolStripMenuItem toolStripMenuItem = item as ToolStripMenuItem;
            if (toolStripMenuItem != null) {
                if (toolStripMenuItem.DropDownItems.Count == 0) {
                    item.Click += handler;
                }
                foreach (ToolStripItem i in toolStripMenuItem.DropDownItems) {
                    SubscribeContextMenuStrip(i);
                }
            }
            else {
                // Items that are not ToolStripMenuItems have no dropdown, so they are always
                // treated as leaves.
                item.Click += handler;
            }
        }

        protected virtual void UnsubscribeContextMenuStrip(ToolStripItem item)
        {
            ToolStripMenuItem toolStripMenuItem = item as ToolStripMenuItem;
            if (toolStripMenuItem != null) {
                if (toolStripMenuItem.DropDownItems.Count == 0) {
                    item.Click -= handler;
                }
                foreach (ToolStripItem i in toolStripMenuItem.DropDownItems) {
                    UnsubscribeContextMenuStrip(i);
                }
            }
            else {
                item.Click -= handler;
            }
        }

        /// <summary>
        /// Handle the token button being clicked.
        /// </summary>
        /// <param name="sender">The button being clicked.</param>
        /// <param name="e">Event arguments.</param>
        protected void HandleTokenButtonClicked(object sender, EventArgs e)
        {
            RtlContextMenu rtlMenu = ContextMenuStrip as RtlContextMenu;
            // Handlers of ShowingMenu can set Cancel to stop the menu from being shown.
            CancelEventArgs ce = new CancelEventArgs();
            ce.Cancel = false;
            if (ShowingMenu != null) {
                ShowingMenu(this, ce);
            }
            if (ce.Cancel) {
                return;
            }
            // A fresh menu is built on every click only when no ContextMenuStrip is assigned. A
            // non-empty TokenList takes precedence over MenuTokenList.
            if (rtlMenu == null && ContextMenuStrip == null) {
                rtlMenu = new RtlContextMenu();
                // TokenMenuClosed is raised only for generated menus; an assigned ContextMenuStrip
                // does not get this handler.
                rtlMenu.Closed += new ToolStripDropDownClosedEventHandler(Menu_Closed);
                if (TokenList == null || TokenList.Count == 0) {
                    if (MenuTokenList != null) {
                        BuildTokenMenuList(rtlMenu);
                    }
                }
                else {
                    foreach (string token in TokenList) {
                        ToolStripMenuItem menu = new ToolStripMenuItem(token);
                        menu.Click += new EventHandler(handler);
                        rtlMenu.Items.Add(menu);
                    }
                    // This dialog item is a new instance, not tokenDialogMenuItem. A click on it
                    // therefore takes the Tag path in HandleMenuStripItemClicked and raises
                    // TokenSelected with the Tag string.
                    if (showTokenDialogItem) {
                        rtlMenu.Items.Add(new ToolStripSeparator());
                        ToolStripMenuItem menu = new ToolStripMenuItem(Properties.Resources.TokenDialogToken, null, new EventHandler(handler));
                        menu.Tag = Properties.Resources.TokenDialogMenuItem;
                        rtlMenu.Items.Add(menu);
                    }
                }
            }
            if (rtlMenu != null) {
                rtlMenu.RightToLeft = RightToLeft;
                rtlMenu.Show(tokenBtn);
                foreach (ToolStripItem tsmi in rtlMenu.Items) {
                    tsmi.Padding = new Padding(0, 3, 0, 3);
                }
            }
            else if (ContextMenuStrip != null) {
                // In right-to-left layout the menu is anchored at the button's right edge, so it
                // opens under the button on the mirrored side.
                int x = tokenBtn.RightToLeft == RightToLeft.Yes ? tokenBtn.Width : 0;
                ContextMenuStrip.RightToLeft = RightToLeft;
                ContextMenuStrip.Show(tokenBtn, new System.Drawing.Point(x, tokenBtn.Height));
                foreach (ToolStripItem tsmi in ContextMenuStrip.Items) {
                    tsmi.Padding = new Padding(0, 3, 0, 3);
                }
            }
            // Gives focus back to the input control so a selected token lands there.
            if (InputControl != null) {
                InputControl.Select();
            }
        }

        protected virtual void BuildTokenMenuList(ContextMenuStrip menu)
        {
            if (ShowTokenDialogItem) {
                // These two items are shared instances. Adding them to a new menu moves them out
                // of any menu built earlier, because a ToolStripItem has only one owner.
                menu.Items.Add(tokenDialogMenuItem);
                menu.Items.Add(tokenDialogSeparator);
            }
            foreach (TokenListMenuItem item in menuTokenList) {
                // A null SubMenu marks a leaf that carries a token in Tag. A non-null SubMenu,
                // even an empty one, becomes a parent with no click handler.
                if (item.SubMenu == null) {
                    ToolStripMenuItem tokenItem = new ToolStripMenuItem(item.Display, null, new EventHandler(handler));
                    tokenItem.Tag = item.Value;
                    menu.Items.Add(tokenItem);
                }
                else {
                    string subMenuLabel = item.Display;
                    ToolStripMenuItem subMenuItem;
                    ToolStripMenuItem[] subMenu = BuildSubMenu(item.SubMenu, new EventHandler(this.handler));
                    subMenuItem = new ToolStripMenuItem(subMenuLabel, null, subMenu);
                    menu.Items.Add(subMenuItem);
                }
            }
        }

        /// <summary>
        /// Given a list of token list menu items, build a list of tool strip items.
        /// </summary>
        /// <param name="list">The list to get the items from.</param>
        /// <param name="handler">The event handler of the submenus.</param>
        /// <returns>A list of sub menu ToolStripMenuItems.</returns>
        protected ToolStripMenuItem[] BuildSubMenu(List<TokenListMenuItem> list, EventHandler handler)
        {
            // One slot per list entry, and every entry fills exactly one slot, so the array is
            // always full. Recursion depth equals the nesting depth of SubMenu lists.
            ToolStripMenuItem[] subMenu = new ToolStripMenuItem[list.Count];
            int x = 0;
            foreach (TokenListMenuItem item in list) {
                if (item.SubMenu == null) {
                    ToolStripMenuItem menu = new ToolStripMenuItem(item.Display, null, this.handler);
                    menu.Tag = item.Value;
                    subMenu[x++] = menu;
                }
                else {
                    string subMenuLabel = item.Display;
                    ToolStripMenuItem subMenuItem;
                    ToolStripMenuItem[] subsubMenu = BuildSubMenu(item.SubMenu, this.handler);
                    subMenuItem = new ToolStripMenuItem(subMenuLabel, null, subsubMenu);
                    subMenu[x++] = subMenuItem;
                }
            }
            return subMenu;
        }

        /// <summary>
        /// Handle when an item in menu gets clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void HandleItemClicked(object sender, EventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null) {
                HandleMenuItemClicked(menuItem);
            }
            var toolStripItem = sender as ToolStripItem;
            if (toolStripItem != null) {
                HandleMenuStripItemClicked(toolStripItem);
            }
        }

        protected void HandleMenuStripItemClicked(ToolStripItem toolstripItem)
        {
            // Dialog result: a ComboBox gets it appended as a new item and selected, while other
            // controls have their Text replaced. The base OnShowTokenDialog returns an empty
            // string, so without an override the text is cleared.
            if (toolstripItem == this.tokenDialogMenuItem) {
                string token = this.OnShowTokenDialog(InputControl.Text);
                ComboBox box = InputControl as ComboBox;
                if (box != null) {
                    box.Items.Add(token);
                    box.SelectedIndex = box.Items.Count - 1;
                }
                else {
                    InputControl.Text = token;
                }
            }
            else if (toolstripItem.Tag != null) {
                OnTokenSelected(toolstripItem.Tag.ToString());
            }
            else {
                OnTokenSelected(toolstripItem.Text);
            }
        }

        protected void HandleMenuItemClicked(MenuItem item)
        {
            if (item.Tag != null) {
                OnTokenSelected(item.Tag.ToString());
            }
            else {
                OnTokenSelected(item.Text);
            }
        }

        /// <summary>
        /// Handle when an item in menu gets selected.
        /// </summary>
        /// <param name="item">The selected menu item.</param>
        protected void MenuItemSelected(MenuItem item)
        {
            if (TokenSelected != null) {
                if (item.Tag != null) {
                    TokenSelected(this, new StringArgs(item.Tag.ToString()));
                }
                else {
                    TokenSelected(this, new StringArgs(item.Text));
                }
            }
        }
        
        /// <summary>
        /// Called when an item is selected.
        /// </summary>
        /// <param name="text">Text of item selected.</param>
        protected virtual void OnTokenSelected(string text)
        {
            if (TokenSelected != null) {
                TokenSelected(this, new StringArgs(text));
            }
        }

        /// <summary>
        /// Called when the token dialog menu item is clicked.
        /// </summary>
        /// <param name="text">Current value of the input control.</param>
        /// <returns>The new value for the input control.</returns>
        protected virtual string OnShowTokenDialog(string text)
        {
            return string.Empty;
        }

        /// <summary>
        /// Called to show the token editor.
        /// </summary>
        /// <param name="text">Current value of the input control.</param>
        /// <returns>The new value for the input control.</returns>
        protected virtual string OnShowTokenEditor(string text)
        {
            return string.Empty;
        }

        /// <summary>
        /// Handle the got focus event of the token button.
        /// </summary>
        /// <param name="sender">The button that got focus.</param>
        /// <param name="e">Event arguments.</param>
        protected void HandleTokenButtonGotFocus(object sender, EventArgs e)
        {
            OnTokenButtonGotFocus(sender, e);
        }

        /// <summary>
        /// Handle the lost focus event of the token button.
        /// </summary>
        /// <param name="sender">The button that lost focus.</param>
        /// <param name="e">Event arguments</param>
        protected void HandleTokenButtonLostFocus(object sender, EventArgs e)
        {
            OnTokenButtonLostFocus(sender, e);
        }

        /// <summary>
        /// Called when the token button gets focus.
        /// </summary>
        /// <param name="sender">The object that got focus.</param>
        /// <param name="e">Event arguments</param>
        protected virtual void OnTokenButtonGotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called when the token button loses focus.
        /// </summary>
        /// <param name="sender">The object that lost focus.</param>
        /// <param name="e">Event arguments</param>
        protected virtual void OnTokenButtonLostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called when the ShowTokenList property changes.
        /// </summary>
        protected virtual void OnShowTokenListChanged()
        {
            if (ShowTokenListChanged != null) {
                ShowTokenListChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when the token menu closes.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnTokenMenuClosed(ToolStripDropDownClosedEventArgs e)
        {
            if (TokenMenuClosed != null) {
                TokenMenuClosed(this, e);
            }
        }

        private void Menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            OnTokenMenuClosed(e);
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Initialize the control.
        /// </summary>
        private void Initialize()
        {
            // inputControl must be set before InitializeComponent, because InitializeComponent
            // adds it to Controls. With left-to-right flow and no wrapping, the order is input,
            // then calendar button, then token button.
            inputControl.Location = new System.Drawing.Point(0, 0);
            inputControl.TabIndex = 0;
            inputControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            InitializeComponent();
            // The buttons exist only from this point on. Earlier calls to the ShowTokenList,
            // ShowCalendar and ReadOnly setters only stored flags, so the stored values are
            // applied here.
            tokenBtn.Visible = ShowTokenList;
            tokenBtn.Enabled = !ReadOnly;
            uxShowCalendar.Visible = ShowCalendar;
            uxShowCalendar.Enabled = !ReadOnly;
            DoubleBuffered = true;
            // Every menu click, whether from a generated menu or an assigned
            // ContextMenu/ContextMenuStrip, is routed through this single delegate.
            handler = new EventHandler(HandleItemClicked);
            tokenBtn.GotFocus += new EventHandler(this.HandleTokenButtonGotFocus);
            tokenBtn.LostFocus += new EventHandler(this.HandleTokenButtonLostFocus);
            tokenDialogSeparator = new ToolStripSeparator();
            tokenDialogMenuItem = new ToolStripMenuItem(Properties.Resources.TokenDialogMenuItem, null, handler);
        }

        /// <summary>
        /// Handle the click event of the uxShowCalendar button.
        /// </summary>
        /// <param name="sender">The button that was clicked.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void HandleCalendarButtonClicked(object sender, EventArgs e)
        {
            DateTime selectedDate = DateTime.Today;
            // Requires InputControl to be an LfMaskedField; any other control type throws
            // InvalidCastException here. An empty or unparsable field value falls back to today.
            string dateText = Convert.ToString(((LfMaskedField)InputControl).FieldValue);
            if (string.IsNullOrEmpty(dateText)
                || !DateTime.TryParse(dateText, CultureInfo.CurrentCulture,
                    DateTimeStyles.AssumeLocal, out selectedDate)) {
                selectedDate = DateTime.Today;
            }
            CalendarMenuItem.Calendar.SetDate(selectedDate);
            // Subscribed on every open and removed in HandleCalendarMenu_Closed, so only the
            // control that opened the shared menu handles the close.
            CalendarMenu.Closed += new ToolStripDropDownClosedEventHandler(HandleCalendarMenu_Closed);
            CalendarMenu.Show(uxShowCalendar, RightToLeft == RightToLeft.No ? 0 : uxShowCalendar.Width, uxShowCalendar.Height);
        }

        /// <summary>
        /// The calendar menu is static and shared, so this handler unsubscribes first; otherwise
        /// every control that ever opened the calendar would write the date on later closes. Focus
        /// returns to the input control even when no date was picked.
        /// </summary>
        private void HandleCalendarMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            CalendarMenu.Closed -= new ToolStripDropDownClosedEventHandler(HandleCalendarMenu_Closed);
            if (CalendarMenuItem.DateSelected.HasValue) {
                DateTime selectedDate = CalendarMenuItem.DateSelected.Value;
                // Parsing and formatting both use the current culture, so a value written here
                // parses back to the same day on the next open. The time part is appended only
                // when ShowTime is set.
                string format = ShowTime
                    ? DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.LongTimePattern
                    : DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                ((LfMaskedField)InputControl).FieldValue = selectedDate.ToString(format);
            }
            SetSelectionFocus(false);
        }
        #endregion
    }
}
