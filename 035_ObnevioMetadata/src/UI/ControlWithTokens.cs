/*
 * Pairs one hosted input control with a small button that opens a menu of tokens, and raises
 * TokenSelected with the chosen token's string. The menu comes from an assigned ContextMenuStrip
 * if there is one, or else is built on each click from the TokenList strings or, when that is null
 * or empty, from the MenuTokenList tree. Clicks from legacy MenuItem and ToolStripItem leaves all
 * go through one shared handler, which prefers an item's Tag over its text. CalculateLayout runs
 * on load, resize, refresh and right-to-left changes, and splits the width between the input and
 * the button. Static helpers splice a token, optionally delimited and wrapped in begin and end
 * strings, into a TextBox or ComboBox at the caret, or pass it to an IInsertToken implementation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// The button sits on the right edge in left-to-right layout and on the left edge in
    /// right-to-left layout, and the input control fills the remaining width.
    /// </summary>
    public class ControlWithTokens : RtlUserControl, ICustomRtl, ICustomSelectionFocus
    {
        /// <summary>
        /// The StringArgs carry the token string, which is the clicked item's Tag.ToString() when a
        /// Tag is set and its text otherwise.
        /// </summary>
        public delegate void TokenSelectedHandler(object sender, StringArgs args);

        public event TokenSelectedHandler TokenSelected;
        /// <summary>
        /// A handler that sets Cancel stops the menu from being shown, and the input control is
        /// then not selected either.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler ShowingMenu;
        public event EventHandler ShowTokenListChanged;
        /// <summary>
        /// Raised only for menus this control builds itself; an assigned ContextMenuStrip never
        /// gets the Closed subscription.
        /// </summary>
        public event ToolStripDropDownClosedEventHandler TokenMenuClosed;
        /// <summary>
        /// Static, so one value is shared by every instance in the process.
        /// </summary>
        private static string tokenString;
        public static string TokenString { [System.Diagnostics.DebuggerStepThrough] get { return tokenString; } [System.Diagnostics.DebuggerStepThrough] set { tokenString = value; } }

        /// <summary>
        /// Created once in the constructor, so every subscription and unsubscription on menu items
        /// uses the same HandleItemClicked delegate.
        /// </summary>
        private EventHandler handler;
        /// <summary>
        /// Gap in pixels between the input control and the button, taken out of the input's width
        /// only while the token list is shown.
        /// </summary>
        private int spacing = 6;
        private bool showTokenList;        
        /// <summary>
        /// Null until it is assigned; when it is null or empty, the menu is built from
        /// MenuTokenList instead.
        /// </summary>
        private List<string> tokenList;
        /// <summary>
        /// Starts as an empty list, so an unset tree gives an empty menu rather than a null.
        /// </summary>
        private List<TokenListMenuItem> menuTokenList = new List<TokenListMenuItem>();

        private Control inputControl;

        /// <summary>
        /// Remembers the strip that was last wired up, so its items can be unhooked when
        /// ContextMenuStrip is replaced.
        /// </summary>
        private ContextMenuStrip oldContextMenuStrip;

        /// <summary>
        /// Same role as oldContextMenuStrip, but for the legacy ContextMenu.
        /// </summary>
        private ContextMenu oldContextMenu;

        private bool readOnly;

        /// <summary>
        /// The constructor writes the showTokenList field directly, so neither Refresh nor
        /// ShowTokenListChanged runs during construction.
        /// </summary>
        public ControlWithTokens()
            : base()
        {
            InitializeComponent();
            this.showTokenList = true;
            this.DoubleBuffered = true;
            this.handler = new EventHandler(HandleItemClicked);
            this.uxShowTokenMenu.GotFocus += new EventHandler(HandleTokenButtonGotFocus);
            this.uxShowTokenMenu.LostFocus += new EventHandler(HandleTokenButtonLostFocus);
        }

        [DisplayName("Show Token List")]
        [Category("Tokens")]
        [Description("Show the token list.")]
        [DefaultValue(true)]
        public bool ShowTokenList
        {
            get
            {
                return this.showTokenList;
            }
            set
            {
                // Only a real change hides or shows the button, re-lays out through Refresh, and
                // raises ShowTokenListChanged.
                if (this.showTokenList != value)
                {
                    this.showTokenList = value;
                    this.uxShowTokenMenu.Visible = value;
                    this.Refresh();
                    this.OnShowTokenListChanged();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<string> TokenList
        {
            get
            {
                return this.tokenList;
            }
            set
            {
                this.tokenList = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<TokenListMenuItem> MenuTokenList
        {
            get
            {
                return this.menuTokenList;
            }
            set
            {
                this.menuTokenList = value;
            }
        }

        [DisplayName("Input Control")]
        [Category("Control")]
        [Description("Control to display inside.")]
        [DefaultValue(false)]
        public Control InputControl
        {
            get
            {
                return inputControl;
            }

            set
            {
                // Swapping controls first detaches the old control's Resize handler and removes it
                // from Controls, so it stops driving this control's height.
                if (this.inputControl != value)
                {
                    this.SuspendLayout();
                    if (this.inputControl != null)
                    {
                        this.inputControl.Resize -= new EventHandler(InputControl_Resize);
                        this.Controls.Remove(this.inputControl);
                    }
                    this.inputControl = value;
                    if (this.inputControl != null)
                    {
                        // The new control is positioned and anchored before it is added, and the
                        // height becomes the larger of the two; for example, an input 23 high and
                        // a button 20 high give 23.
                        this.InitializeInputControl();
                        this.Height = Math.Max(this.inputControl.Height, this.uxShowTokenMenu.Height);
                        this.inputControl.Resize += new EventHandler(InputControl_Resize);
                        this.Controls.Add(this.inputControl);
                    }
                    this.ResumeLayout();
                }
                // Runs even when the same control is assigned again, so the layout is always
                // recalculated.
                this.Refresh();
            }
        }

        /// <summary>
        /// Keeps this control at least as tall as both children whenever the hosted control changes
        /// size.
        /// </summary>
        private void InputControl_Resize(object sender, EventArgs e)
        {
            this.Height = Math.Max(this.inputControl.Height, this.uxShowTokenMenu.Height);
        }

        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }

            set
            {
                // A TextBox stays enabled and only becomes ReadOnly, so its text can still be
                // selected; any other control is disabled. The button is disabled in both cases.
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    if (this.InputControl is TextBox)
                    {
                        ((TextBox)this.InputControl).ReadOnly = this.readOnly;
                    }
                    else if (this.InputControl != null)
                    {
                        this.InputControl.Enabled = !readOnly;
                    }
                    this.uxShowTokenMenu.Enabled = !readOnly;
                }
            }
        }

        /// <summary>
        /// Returning false turns off automatic mirroring; right-to-left placement is done by hand
        /// in CalculateLayout and OnRightToLeftLayoutChanged.
        /// </summary>
        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Delimits the token by default.
        /// </summary>
        public static void InsertTokenIntoControl(IInsertToken customInsert, string token, string tokenBeginChar, string tokenEndChar)
        {
            ControlWithTokens.InsertTokenIntoControl(customInsert, token, tokenBeginChar, tokenEndChar, true);
        }

        /// <summary>
        /// Null begin and end strings count as empty. Only an IInsertToken that reports
        /// HandleTokenInsert receives the result; in every other case, including a null
        /// customInsert, nothing happens.
        /// </summary>
        public static void InsertTokenIntoControl(IInsertToken customInsert, string token, string tokenBeginChar, string tokenEndChar, bool delimitToken)
        {
            if (tokenBeginChar == null)
            {
                tokenBeginChar = string.Empty;
            }
            if (tokenEndChar == null)
            {
                tokenEndChar = string.Empty;
            }

            if (delimitToken)
                token = Token.TokenParser.CreateToken(token, null, null, null, false, null, true);

            // For example, with begin "[" and end "]", the token becomes "[" + token + "]", where
            // the token is the CreateToken result if delimitToken was true.
            token = tokenBeginChar + token + tokenEndChar;

            if (customInsert != null && customInsert.HandleTokenInsert)
            {
                customInsert.InsertToken(token);
            }
        }

        /// <summary>
        /// Delimits the token by default.
        /// </summary>
        public static void InsertTokenIntoTextBox(TextBox box, string token, string tokenBeginChar, string tokenEndChar)
        {
            ControlWithTokens.InsertTokenIntoTextBox(box, token, tokenBeginChar, tokenEndChar, true);
        }

        public static void InsertTokenIntoTextBox(TextBox box, string token, string tokenBeginChar, string tokenEndChar, bool delimitToken)
        {
            if (tokenBeginChar == null)
            {
                tokenBeginChar = string.Empty;
            }
            if (tokenEndChar == null)
            {
                tokenEndChar = string.Empty;
            }

            if (delimitToken)
                token = Token.TokenParser.CreateToken(token, null, null, null, false, null, true);

            token = tokenBeginChar + token + tokenEndChar;

            // A TextBox subclass that implements IInsertToken and sets HandleTokenInsert does its
            // own insertion, and the default splice is skipped.
            IInsertToken customInsert = box as IInsertToken;
            if (customInsert != null && customInsert.HandleTokenInsert)
            {
                customInsert.InsertToken(token);
                return;
            }
            // Replaces the current selection with the token. For example, with Text "abcdef",
            // SelectionStart 2, SelectionLength 2 and token "X", the result is "abXef" and the
            // caret lands at 3, just after the token.
            string sBegin = box.Text.Substring(0, box.SelectionStart);
            string sEnd = box.Text.Substring(box.SelectionStart + box.SelectionLength);
            box.Text = sBegin + token + sEnd;
            box.SelectionStart = sBegin.Length + token.Length;
            // Gives focus back to the box after the Text assignment.
            box.Select();
        }

        /// <summary>
        /// Delimits the token by default.
        /// </summary>
        public static void InsertTokenIntoComboBox(ComboBox box, string token, string tokenStartChar, string tokenEndChar)
        {
            ControlWithTokens.InsertTokenIntoComboBox(box, token, tokenStartChar, tokenEndChar, true);
        }

        public static void InsertTokenIntoComboBox(ComboBox box, string token, string tokenStartChar, string tokenEndChar, bool delimitToken)
        {
            if (tokenStartChar == null)
            {
                tokenStartChar = string.Empty;
            }
            if (tokenEndChar == null)
            {
                tokenEndChar = string.Empty;
            }

            if (delimitToken)
                token = Token.TokenParser.CreateToken(token, null, null, null, false, null, true);

            token = tokenStartChar + token + tokenEndChar;

            IInsertToken customInsert = box as IInsertToken;
            if (customInsert != null && customInsert.HandleTokenInsert)
            {
                customInsert.InsertToken(token);
                return;
            }
            // Makes sure the Substring calls below have a string to work on.
            if (box.Text == null)
            {
                box.Text = string.Empty;
            }
            // A DropDownList combo has no editable text, so for that style the token is silently
            // dropped.
            if (box.DropDownStyle == ComboBoxStyle.Simple || box.DropDownStyle == ComboBoxStyle.DropDown)
            {
                string sBegin = box.Text.Substring(0, box.SelectionStart);
                string sEnd = box.Text.Substring(box.SelectionStart + box.SelectionLength);
                box.Text = sBegin + token + sEnd;
                box.SelectionStart = sBegin.Length + token.Length;
                box.Select();
            }
        }

        /// <summary>
        /// Recalculates the layout before every repaint, so a refresh always reflects the current
        /// size and visibility of the button.
        /// </summary>
        public override void Refresh()
        {
            this.CalculateLayout();
            base.Refresh();
        }

        /// <summary>
        /// The target is the button when there is no input control, and the input when the token
        /// list is hidden; otherwise fromBack selects the button and forward entry selects the
        /// input. A target that implements ICustomSelectionFocus gets the call passed on, with the
        /// same fromBack flag.
        /// </summary>
        public void SetSelectionFocus(bool fromBack)
        {
            Control focusControl = null;
            if (this.InputControl == null)
            {
                focusControl = this.uxShowTokenMenu;
            }
            else
            {
                if (!this.ShowTokenList)
                {
                    //If no token list then always focus the input control
                    focusControl = this.InputControl;
                }
                else
                {
                    if (fromBack)
                        focusControl = this.uxShowTokenMenu;
                    else
                        focusControl = this.InputControl;
                }
            }

            if (focusControl is ICustomSelectionFocus)
                ((ICustomSelectionFocus)focusControl).SetSelectionFocus(fromBack);
            else
                focusControl.Focus();
        }

        protected override void OnLoad(EventArgs e)
        {
            this.CalculateLayout();
            base.OnLoad(e);
        }

        /// <summary>
        /// The Apps (context menu) key opens the token menu as if the button were clicked, and is
        /// reported as handled so the base class does not process it.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Apps)
            {
                this.uxShowTokenMenu.PerformClick();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnResize(EventArgs e)
        {
            this.CalculateLayout();
            base.OnResize(e);
        }

        protected override void OnRightToLeftLayoutChanged()
        {
            base.OnRightToLeftLayoutChanged();
            // Anchors the button to the side it is placed on, so it stays on that edge when the
            // control is resized.
            this.uxShowTokenMenu.Anchor = (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes) ? (AnchorStyles.Right | AnchorStyles.Top) : (AnchorStyles.Left | AnchorStyles.Top);
            this.CalculateLayout();
        }

        /// <summary>
        /// Virtual so subclasses can place the control differently. The left, right and top anchors
        /// make it stretch with this control's width.
        /// </summary>
        protected virtual void InitializeInputControl()
        {
            this.inputControl.Location = new System.Drawing.Point(0, 0);
            this.inputControl.TabIndex = 0;
            this.inputControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        }

        /// <summary>
        /// Example with Width 128, a button 20 wide and spacing 6: in left-to-right layout the
        /// button is at Left 108 and the input at 0 with width 102; in right-to-left layout the
        /// button is at 0 and the input at 26 with width 102. With the list hidden, the input is at
        /// 0 with width 128 and the button is left where it is.
        /// </summary>
        protected void CalculateLayout()
        {
            if (this.ShowTokenList)
            {
                if (this.RightToLeft == System.Windows.Forms.RightToLeft.No)
                {
                    this.uxShowTokenMenu.Left = this.Width - this.uxShowTokenMenu.Width;
                }
                else
                {
                    this.uxShowTokenMenu.Left = 0;
                }
            }
            if (this.inputControl != null)
            {
                if (this.RightToLeft == System.Windows.Forms.RightToLeft.No)
                {
                    this.inputControl.Left = 0;
                }
                else
                {
                    this.inputControl.Left = this.ShowTokenList ? this.uxShowTokenMenu.Right + this.spacing : 0;
                }
                // A shorter input is centered vertically against the button, rounding up; for
                // example, heights 13 and 20 give a top of ceil(7 / 2.0) = 4. A taller input keeps
                // its current Top.
                if (this.inputControl.Height < uxShowTokenMenu.Height)
                {
                    int top = (int)Math.Ceiling((uxShowTokenMenu.Height - this.inputControl.Height) / 2.0);
                    if (this.inputControl.Top != top)
                        this.inputControl.Top = top;
                }
                if (this.ShowTokenList)
                {
                    if (this.inputControl.Width != this.Width - (this.uxShowTokenMenu.Width + this.spacing))
                    {
                        this.inputControl.Width = this.Width - (this.uxShowTokenMenu.Width + this.spacing);
                    }
                }
                else
                {
                    if (this.inputControl.Width != this.Width)
                    {
                        this.inputControl.Width = this.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the previous menu before hooking the new one, so replacing the menu never leaves
        /// the handler attached to items that are no longer in use.
        /// </summary>
        protected override void OnContextMenuChanged(EventArgs e)
        {
            if (oldContextMenu != null)
            {
                foreach (MenuItem menuItem in this.oldContextMenu.MenuItems)
                {
                    this.UnsubscribeContextMenu(menuItem);
                }
            }

            oldContextMenu = this.ContextMenu;

            if (this.ContextMenu != null)
            {
                foreach (MenuItem menuItem in this.ContextMenu.MenuItems)
                {
                    this.SubscribeContextMenu(menuItem);
                }
            }

            base.OnContextMenuChanged(e);
        }

        /// <summary>
        /// Recursive; only leaf items, with no children, ever carry the handler, matching
        /// SubscribeContextMenu.
        /// </summary>
        protected virtual void UnsubscribeContextMenu(MenuItem item)
        {
            if (item.MenuItems.Count == 0)
            {
                item.Click -= this.handler;
            }

            foreach (MenuItem menuItem in item.MenuItems)
            {
                this.UnsubscribeContextMenu(menuItem);
            }
        }

        /// <summary>
        /// Only leaves get the click handler; parent items just open their submenus. The recursion
        /// covers every nesting depth.
        /// </summary>
        protected virtual void SubscribeContextMenu(MenuItem item)
        {
            if (item.MenuItems.Count == 0)
            {
                item.Click += this.handler;
            }

            foreach (MenuItem menuItem in item.MenuItems)
            {
                this.SubscribeContextMenu(menuItem);
            }
        }

        /// <summary>
        /// Same detach-then-attach sequence as OnContextMenuChanged, applied to ToolStrip items.
        /// </summary>
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            if (this.oldContextMenuStrip != null)
            {
                foreach (ToolStripItem stripItem in this.oldContextMenuStrip.Items)
                {
                    this.UnsubscribeContextMenuStrip(stripItem);
                }
            }

            this.oldContextMenuStrip = this.ContextMenuStrip;

            if (this.ContextMenuStrip != null)
            {
                foreach (ToolStripItem stripItem in this.ContextMenuStrip.Items)
                {
                    this.SubscribeContextMenuStrip(stripItem);
                }
            }

            base.OnContextMenuStripChanged(e);
        }

        /// <summary>
        /// A ToolStripMenuItem gets the handler only when it has no drop-down items; any other
        /// ToolStripItem, such as a button or text box, always gets it.
        /// </summary>
        protected virtual void SubscribeContextMenuStrip(ToolStripItem item)
        {
            ToolStripMenuItem stripMenuItem = item as ToolStripMenuItem;
            if (stripMenuItem != null)
            {
                if (stripMenuItem.DropDownItems.Count == 0)
                {
                    item.Click += this.handler;
                }

                foreach (ToolStripItem menuItem in stripMenuItem.DropDownItems)
                {
                    this.SubscribeContextMenuStrip(menuItem);
                }
            }
            else
            {
                item.Click += this.handler;
            }
        }

        /// <summary>
        /// Mirrors SubscribeContextMenuStrip item for item, so the handler comes off exactly the
        /// items it was put on.
        /// </summary>
        protected virtual void UnsubscribeContextMenuStrip(ToolStripItem item)
        {
            ToolStripMenuItem stripMenuItem = item as ToolStripMenuItem;
            if (stripMenuItem != null)
            {
                if (stripMenuItem.DropDownItems.Count == 0)
                {
                    item.Click -= this.handler;
                }

                foreach (ToolStripItem menuItem in stripMenuItem.DropDownItems)
                {
                    this.UnsubscribeContextMenuStrip(menuItem);
                }
            }
            else
            {
                item.Click -= this.handler;
            }
        }

        /// <summary>
        /// cm is non-null only when the assigned strip is an RtlContextMenu. With no strip assigned
        /// at all, a new menu is built on every click and is never stored in ContextMenuStrip.
        /// </summary>
        protected void HandleTokenButtonClicked(object sender, EventArgs e)
        {
            RtlContextMenu cm = this.ContextMenuStrip as RtlContextMenu;
            
            CancelEventArgs cEA = new CancelEventArgs();
            cEA.Cancel = false;
            if (ShowingMenu != null)
                ShowingMenu(this, cEA);
            if (cEA.Cancel == true)
                return;

            if (cm == null && this.ContextMenuStrip == null)
            {
                cm = new RtlContextMenu();
                cm.Closed += new ToolStripDropDownClosedEventHandler(Menu_Closed);
                // TokenList takes priority; MenuTokenList is used only when TokenList is null or
                // empty.
                if (this.TokenList == null || this.TokenList.Count == 0)
                {
                    if (this.MenuTokenList != null)
                    {
                        BuildTokenMenuList(cm);
                    }
                }
                else
                {
                    foreach (string name in this.TokenList)
                    {
                        // These items have no Tag, so the token reported is the item's text.
                        ToolStripMenuItem item = new ToolStripMenuItem(name);
                        item.Click += this.handler;
                        cm.Items.Add(item);
                    }
                }
            }

            if (cm != null)
            {
                ((Control)cm).RightToLeft = this.RightToLeft;
                cm.Show(uxShowTokenMenu);
            }
            else if (this.ContextMenuStrip != null)
            {
                // The menu opens under the button's bottom edge, at the button's right corner when
                // the button is right-to-left; for example, a 20x20 button gives (20, 20), or (0,
                // 20) otherwise.
                int x = this.uxShowTokenMenu.RightToLeft == RightToLeft.Yes ? this.uxShowTokenMenu.Width : 0;
                this.ContextMenuStrip.RightToLeft = this.RightToLeft;
                this.ContextMenuStrip.Show(uxShowTokenMenu, new Point(x, this.uxShowTokenMenu.Height));
            }

            // Selects the input control after the menu opens, so a chosen token can go into it.
            if (this.InputControl != null)
            {
                this.InputControl.Select();
            }
        }

        /// <summary>
        /// A leaf keeps its Value in Tag and, through the constructor, is wired to the shared
        /// handler. Branch items get no click handler, so only leaves raise TokenSelected. A leaf
        /// whose Value is null reports its Display text instead.
        /// </summary>
        protected virtual void BuildTokenMenuList(ContextMenuStrip menu)
        {
            foreach (TokenListMenuItem item in this.menuTokenList)
            {
                if (item.SubMenu == null)
                {
                    ToolStripMenuItem cm = new ToolStripMenuItem(item.Display, null, handler);
                    cm.Tag = item.Value;
                    menu.Items.Add(cm);
                }
                else
                {
                    ToolStripMenuItem[] subMenu = null;
                    string display = item.Display;
                    subMenu = BuildSubMenu(item.SubMenu, handler);
                    ToolStripMenuItem cm = new ToolStripMenuItem(display, null, subMenu);
                    menu.Items.Add(cm);
                }
            }
        }

        /// <summary>
        /// Fills an array sized to the list in the same order, recursing for nested branches. A
        /// SubMenu that is non-null but empty gives a branch with no children.
        /// </summary>
        protected ToolStripMenuItem[] BuildSubMenu(List<TokenListMenuItem> list, EventHandler handler)
        {
            ToolStripMenuItem[] subMenu = new ToolStripMenuItem[list.Count];
            int i = 0;
            foreach (TokenListMenuItem item in list)
            {
                if (item.SubMenu == null)
                {
                    ToolStripMenuItem cm = new ToolStripMenuItem(item.Display, null, this.handler);
                    cm.Tag = item.Value;
                    subMenu[i++] = cm;
                }
                else
                {
                    ToolStripMenuItem[] csubMenu = null;
                    string display = item.Display;
                    csubMenu = BuildSubMenu(item.SubMenu, this.handler);
                    ToolStripMenuItem cm = new ToolStripMenuItem(display, null, csubMenu);
                    subMenu[i++] = cm;
                }
            }
            return subMenu;
        }

        /// <summary>
        /// Handles both kinds of menu item; each one funnels into OnTokenSelected with its Tag
        /// string, or its text when there is no Tag.
        /// </summary>
        protected void HandleItemClicked(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                this.HandleMenuItemClicked(item);
            }
            ToolStripItem toolstripItem = sender as ToolStripItem;
            if (toolstripItem != null)
            {
                this.HandleMenuStripItemClicked(toolstripItem);
            }
        }

        protected void HandleMenuStripItemClicked(ToolStripItem toolstripItem)
        {
            if (toolstripItem.Tag != null)
                this.OnTokenSelected(toolstripItem.Tag.ToString());
            else
                this.OnTokenSelected(toolstripItem.Text);
        }

        protected void HandleMenuItemClicked(MenuItem item)
        {
            if (item.Tag != null)
                this.OnTokenSelected(item.Tag.ToString());
            else
                this.OnTokenSelected(item.Text);
        }

        /// <summary>
        /// Applies the same Tag-or-Text rule but raises TokenSelected directly, so an override of
        /// OnTokenSelected is not involved.
        /// </summary>
        protected void MenuItemSelected(MenuItem item)
        {
            if (this.TokenSelected != null)
            {
                if (item.Tag != null)
                    this.TokenSelected(this, new StringArgs(item.Tag.ToString()));
                else
                    this.TokenSelected(this, new StringArgs(item.Text));
            }
        }

        /// <summary>
        /// Every click on a hooked menu item ends up here; subclasses can override it to change
        /// what is reported.
        /// </summary>
        protected virtual void OnTokenSelected(string text)
        {
            if (this.TokenSelected != null)
            {
                this.TokenSelected(this, new StringArgs(text));
            }
        }

        protected void HandleTokenButtonGotFocus(object sender, EventArgs e)
        {
            OnTokenButtonGotFocus(sender, e);
        }

        protected void HandleTokenButtonLostFocus(object sender, EventArgs e)
        {
            OnTokenButtonLostFocus(sender, e);
        }

        /// <summary>
        /// Empty hook called whenever the button gains focus; subclasses can override it.
        /// </summary>
        protected virtual void OnTokenButtonGotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Empty hook called whenever the button loses focus; subclasses can override it.
        /// </summary>
        protected virtual void OnTokenButtonLostFocus(object sender, EventArgs e)
        {
        }

        protected virtual void OnShowTokenListChanged()
        {
            if (this.ShowTokenListChanged != null)
            {
                this.ShowTokenListChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnTokenMenuClosed(ToolStripDropDownClosedEventArgs e)
        {
            if (TokenMenuClosed != null)
            {
                TokenMenuClosed(this, e);
            }
        }

        /// <summary>
        /// Passes the close event on only for menus built in HandleTokenButtonClicked.
        /// </summary>
        private void Menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            OnTokenMenuClosed(e);
        }

        #region Windows Designer Generated Code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxShowTokenMenu;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when disposing is true; the base
            // class always runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 20x20 button starts at x 108 in a 128-wide control, flush with the right edge, and
        /// is anchored top-right to stay there.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxShowTokenMenu = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxShowTokenMenu
            // 
            this.uxShowTokenMenu.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.uxShowTokenMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.25F);
            this.uxShowTokenMenu.Location = new System.Drawing.Point(108, 0);
            this.uxShowTokenMenu.Name = "uxShowTokenMenu";
            this.uxShowTokenMenu.Size = new System.Drawing.Size(20, 20);
            this.uxShowTokenMenu.TabIndex = 1;
            this.uxShowTokenMenu.Text = ">";
            this.uxShowTokenMenu.AccessibleName = Obnevio.Metadata.UI.Properties.Resources.Tokens;
            this.uxShowTokenMenu.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.uxShowTokenMenu.UseVisualStyleBackColor = true;
            this.uxShowTokenMenu.Click += new System.EventHandler(this.HandleTokenButtonClicked);
            // 
            // ControlWithTokens
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxShowTokenMenu);
            this.DoubleBuffered = true;
            this.Name = "ControlWithTokens";
            this.Size = new System.Drawing.Size(128, 20);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// One node of the token menu tree: a null SubMenu makes it a leaf that reports Value, and
        /// a non-null SubMenu makes it a branch.
        /// </summary>
        [Serializable]
        public class TokenListMenuItem
        {
            /// <summary>
            /// Any object can be stored here; its ToString() becomes the token that is reported.
            /// </summary>
            private object tokenValue;
            private string displayValue;
            private List<TokenListMenuItem> subMenu;

            public TokenListMenuItem()
            {
            }

            public TokenListMenuItem(string display, object value)
            {
                this.tokenValue = value;
                this.displayValue = display;
            }

            public object Value
            {
                [System.Diagnostics.DebuggerStepThrough]
                get
                {
                    return this.tokenValue;
                }
                [System.Diagnostics.DebuggerStepThrough]
                set
                {
                    this.tokenValue = value;
                }
            }

            public string Display
            {
                [System.Diagnostics.DebuggerStepThrough]
                get
                {
                    return this.displayValue;
                }
                [System.Diagnostics.DebuggerStepThrough]
                set
                {
                    this.displayValue = value;
                }
            }

            public List<TokenListMenuItem> SubMenu
            {
                get
                {
                    return this.subMenu;
                }
                set
                {
                    this.subMenu = value;
                }
            }

            /// <summary>
            /// Returns Display when it is non-empty, otherwise Value's text, and otherwise the base
            /// type name.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrEmpty(this.displayValue))
                {
                    return this.displayValue;
                }
                else if (this.tokenValue != null)
                {
                    return this.tokenValue.ToString();
                }

                return base.ToString();
            }
        }
    }
}
