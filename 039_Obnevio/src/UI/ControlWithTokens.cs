using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    public class ControlWithTokens : RtlUserControl, ICustomRtl, ICustomSelectionFocus
    {
        public delegate void TokenSelectedHandler(object sender, StringArgs args);

        public event TokenSelectedHandler TokenSelected;
        public event System.ComponentModel.CancelEventHandler ShowingMenu;
        public event EventHandler ShowTokenListChanged;
        public event ToolStripDropDownClosedEventHandler TokenMenuClosed;
        /// <summary>
        /// Static, so one value is shared by every instance.
        /// </summary>
        private static string tokenString;
        public static string TokenString { [System.Diagnostics.DebuggerStepThrough] get { return tokenString; } [System.Diagnostics.DebuggerStepThrough] set { tokenString = value; } }

        private EventHandler handler;
        private int spacing = 6;
        private bool showTokenList;        
        private List<string> tokenList;
        private List<TokenListMenuItem> menuTokenList = new List<TokenListMenuItem>();

        private Control inputControl;

        private ContextMenuStrip oldContextMenuStrip;

        private ContextMenu oldContextMenu;

        private bool readOnly;

        private readonly System.Windows.Forms.ToolTip validationToolTip = new System.Windows.Forms.ToolTip();

        public ControlWithTokens()
            : base()
        {
            InitializeComponent();
            this.showTokenList = true;
            this.DoubleBuffered = true;
            // One delegate instance is used for every hooked item and for unhooking them again.
            this.handler = new EventHandler(HandleItemClicked);
            this.uxShowTokenMenu.GotFocus += new EventHandler(HandleTokenButtonGotFocus);
            this.uxShowTokenMenu.LostFocus += new EventHandler(HandleTokenButtonLostFocus);
        }

        private bool showTokenDialogItem;
        private ReadOnlyCollection<TokenListMenuItem> allTokens;
        private string validationError;

        /// <summary>
        /// Raised when a token of the menu is clicked; a handler that sets Handled takes it.
        /// </summary>
        public event EventHandler<HandledEventArgs<TokenListMenuItem>> TokenClicked;

        /// <summary>
        /// Raised by the menu's token dialog item.
        /// </summary>
        public event HandledEventHandler ShowTokenDialog;

        /// <summary>
        /// Raised when the token dialog item is clicked and no ShowTokenDialog handler shows a
        /// dialog of its own, before the default token dialog opens; handlers may change the
        /// tokens it offers.
        /// </summary>
        public event EventHandler<DefaultTokenDialogEventArgs> BeforeShowDefaultTokenDialog;

        /// <summary>
        /// Raised by the default token dialog for a token of the input that none of its tokens
        /// is; a handler that sets Value makes the dialog offer that token too.
        /// </summary>
        public event EventHandler<RequestEventArgs<TokenListMenuItem, TokenParserMatch>> UnknownToken;

        /// <summary>
        /// Raised before the token menu is built; a handler that sets Value gives the tokens of
        /// the menu.
        /// </summary>
        public event EventHandler<RequestEventArgs<TokenListMenuItem[]>> GetAvailableTokens;

        /// <summary>
        /// The disabled item the token menu shows when it has no tokens; none when empty.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(null)]
        public string NoTokensAvailableMessage { get; set; }

        /// <summary>
        /// The tokens of the menu.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<TokenListMenuItem> Tokens
        {
            get { return this.menuTokenList.AsReadOnly(); }
            set { this.menuTokenList = value == null ? new List<TokenListMenuItem>() : new List<TokenListMenuItem>(value); }
        }

        /// <summary>
        /// All tokens, for the token dialog.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<TokenListMenuItem> AllTokens
        {
            get { return this.allTokens; }
            set { this.allTokens = value; }
        }

        /// <summary>
        /// Whether the menu ends with an item that opens the token dialog.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowTokenDialogItem
        {
            get { return this.showTokenDialogItem; }
            set { this.showTokenDialogItem = value; }
        }

        /// <summary>
        /// Whether the menu's own items (the token dialog item) come first, above the tokens,
        /// rather than last.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowSpecialTokensAtTop { get; set; }

        /// <summary>
        /// Whether the token button is shown.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowTokenButton
        {
            get { return this.ShowTokenList; }
            set { this.ShowTokenList = value; }
        }

        /// <summary>
        /// Raised when the token button is shown or hidden (the same as ShowTokenListChanged).
        /// </summary>
        public event EventHandler ShowTokenButtonChanged
        {
            add { this.ShowTokenListChanged += value; }
            remove { this.ShowTokenListChanged -= value; }
        }

        /// <summary>
        /// Whether the tokens a GetAvailableTokens handler gives are kept, so it is asked only
        /// once.
        /// </summary>
        [DefaultValue(false)]
        public bool CacheTokens
        {
            get { return this.cacheTokens; }
            set
            {
                this.cacheTokens = value;
                // Turning caching off drops the kept tokens, so the next menu asks for them again.
                if (!value)
                    this.tokensCached = false;
            }
        }

        private bool cacheTokens;
        private bool tokensCached;

        [Browsable(false)]
        public Button TokenButton
        {
            get { return this.uxShowTokenMenu; }
        }

        /// <summary>
        /// The validation message shown as the tool tip of the input; empty when valid.
        /// </summary>
        [DefaultValue("")]
        public string ValidationError
        {
            get { return this.validationError ?? string.Empty; }
            set
            {
                this.validationError = value;
                if (this.inputControl != null)
                    this.validationToolTip.SetToolTip(this.inputControl, string.IsNullOrEmpty(value) ? null : value);
            }
        }

        /// <summary>
        /// Several validation messages; they are shown one a line.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<string> ValidationErrors
        {
            get { return string.IsNullOrEmpty(this.validationError) ? null : this.validationError.Split('\n'); }
            set { this.ValidationError = value == null ? string.Empty : string.Join("\n", value); }
        }

        /// <summary>
        /// Whether the validation message is a warning rather than an error.
        /// </summary>
        [DefaultValue(false)]
        public bool IsValidationWarning { get; set; }

        /// <summary>
        /// How the input control is sized to the width; it always fills the width beside the
        /// token button.
        /// </summary>
        [DefaultValue(FlowPanel.AutoResize.GrowAndShrink)]
        public FlowPanel.AutoResize ResizeControlsToFitHorizontally { get; set; } = FlowPanel.AutoResize.GrowAndShrink;

        /// <summary>
        /// Whether the input comes before the token button in tab order (it always does).
        /// </summary>
        [DefaultValue(true)]
        public bool ArrangeByTabOrder { get; set; } = true;

        /// <summary>
        /// Whether the height follows the input control (it always does).
        /// </summary>
        [DefaultValue(true)]
        public bool AutoSizeHeight { get; set; } = true;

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
                // Hiding the button also lets the input take the full width on the Refresh that
                // follows.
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
                if (this.inputControl != value)
                {
                    // The old input's Resize is unhooked and it is removed before the new one is
                    // attached. This way only the current input drives this control's height.
                    this.SuspendLayout();
                    if (this.inputControl != null)
                    {
                        this.inputControl.Resize -= new EventHandler(InputControl_Resize);
                        this.Controls.Remove(this.inputControl);
                    }
                    this.inputControl = value;
                    if (this.inputControl != null)
                    {
                        this.InitializeInputControl();
                        // The control is as tall as the taller of input and button. A 17-pixel
                        // input with a 20-pixel button gives 20.
                        this.Height = Math.Max(this.inputControl.Height, this.uxShowTokenMenu.Height);
                        this.inputControl.Resize += new EventHandler(InputControl_Resize);
                        this.Controls.Add(this.inputControl);
                    }
                    this.ResumeLayout();
                }
                // Runs even when the same input is reassigned, so layout is recomputed either way.
                this.Refresh();
            }
        }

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
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    // A TextBox becomes read-only but stays enabled. Any other input is disabled
                    // outright. The setting affects only the input present at that moment; an
                    // input assigned later keeps its own state.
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
        /// Returning false keeps the framework from mirroring child positions. CalculateLayout
        /// places the button and input for each direction itself.
        /// </summary>
        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }

        public static void InsertTokenIntoControl(IInsertToken customInsert, string token, string tokenBeginChar, string tokenEndChar)
        {
            ControlWithTokens.InsertTokenIntoControl(customInsert, token, tokenBeginChar, tokenEndChar, true);
        }

        /// <summary>
        /// Null delimiters count as empty. The token is wrapped by CreateToken first and the begin
        /// and end characters go outside that. Nothing is inserted unless customInsert is non-null
        /// and HandleTokenInsert is true.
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
                token = TokenParser.CreateToken(token);

            token = tokenBeginChar + token + tokenEndChar;

            if (customInsert != null && customInsert.HandleTokenInsert)
            {
                customInsert.InsertToken(token);
            }
        }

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
                token = TokenParser.CreateToken(token);

            token = tokenBeginChar + token + tokenEndChar;

            // A box that handles insertion itself gets the finished token and the text is left
            // alone.
            IInsertToken customInsert = box as IInsertToken;
            if (customInsert != null && customInsert.HandleTokenInsert)
            {
                customInsert.InsertToken(token);
                return;
            }
            // Replaces the selection and places the caret after the token. Text "abcdef" with
            // SelectionStart 2 and SelectionLength 2 becomes "ab" + token + "ef", with the caret
            // at 2 + token length.
            string sBegin = box.Text.Substring(0, box.SelectionStart);
            string sEnd = box.Text.Substring(box.SelectionStart + box.SelectionLength);
            box.Text = sBegin + token + sEnd;
            box.SelectionStart = sBegin.Length + token.Length;
            box.Select();
        }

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
                token = TokenParser.CreateToken(token);

            token = tokenStartChar + token + tokenEndChar;

            IInsertToken customInsert = box as IInsertToken;
            if (customInsert != null && customInsert.HandleTokenInsert)
            {
                customInsert.InsertToken(token);
                return;
            }
            // Guards the Substring calls below against a null Text.
            if (box.Text == null)
            {
                box.Text = string.Empty;
            }
            // A DropDownList box has no editable text, so the token is not inserted there.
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
        /// Layout is recomputed before every repaint, so a Refresh also repositions the button and
        /// input.
        /// </summary>
        public override void Refresh()
        {
            this.CalculateLayout();
            base.Refresh();
        }

        /// <summary>
        /// Coming from behind, as in reverse tab order, focus lands on the button, which follows
        /// the input. Otherwise focus lands on the input. Without a visible token list the input is
        /// always chosen. A target that manages its own focus receives fromBack unchanged.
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
        /// The Apps key goes through the same path as a click, including ShowingMenu cancellation.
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
            // The button's anchor follows the direction. CalculateLayout then sets the actual
            // positions.
            this.uxShowTokenMenu.Anchor = (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes) ? (AnchorStyles.Right | AnchorStyles.Top) : (AnchorStyles.Left | AnchorStyles.Top);
            this.CalculateLayout();
        }

        protected virtual void InitializeInputControl()
        {
            this.inputControl.Location = new System.Drawing.Point(0, 0);
            // TabIndex 0 ahead of the button's 1 puts the input first in tab order.
            this.inputControl.TabIndex = 0;
            this.inputControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        }

        /// <summary>
        /// Whether an input shorter than the token button is centred against it; otherwise the
        /// input's top is its own margin.
        /// </summary>
        [DefaultValue(true)]
        public bool UseCustomMarginsOnInputControl { get; set; } = true;

        protected void CalculateLayout()
        {
            if (this.ShowTokenList)
            {
                if (this.RightToLeft == System.Windows.Forms.RightToLeft.No)
                {
                    // Left-to-right puts the button flush with the right edge. 128 - 20 = 108, the
                    // same as the designer location.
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
                    // In right-to-left mode the button sits at 0, so the input starts after it. A
                    // 20-pixel button plus 6 spacing puts the input at Left 26.
                    this.inputControl.Left = this.ShowTokenList ? this.uxShowTokenMenu.Right + this.spacing : 0;
                }
                if (!this.UseCustomMarginsOnInputControl)
                {
                    // The input keeps the top its own margin gives.
                    if (this.inputControl.Top != this.inputControl.Margin.Top)
                        this.inputControl.Top = this.inputControl.Margin.Top;
                }
                else if (this.inputControl.Height < uxShowTokenMenu.Height)
                {
                    // Centres a shorter input against the button, rounding up. For example, a
                    // 20-pixel button and a 17-pixel input give Top = ceil(3 / 2.0) = 2. An input
                    // at least as tall as the button keeps its Top.
                    int top = (int)Math.Ceiling((uxShowTokenMenu.Height - this.inputControl.Height) / 2.0);
                    if (this.inputControl.Top != top)
                        this.inputControl.Top = top;
                }
                if (this.ShowTokenList)
                {
                    // The input fills whatever the button and spacing leave. At the designer size
                    // this is 128 - (20 + 6) = 102. Assigning only on change avoids another input
                    // Resize, which sets this control's Height and runs layout again.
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
        /// Handlers move from the previous ContextMenu to the new one. Only items present at
        /// assignment are hooked; items added later raise nothing until the menu is reassigned.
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

            // Remembered so the next change can detach exactly the handlers attached here.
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

        protected virtual void UnsubscribeContextMenu(MenuItem item)
        {
            // Only leaves get the handler. An item with children opens a submenu rather than
            // naming a token.
            if (item.MenuItems.Count == 0)
            {
                item.Click -= this.handler;
            }

            foreach (MenuItem menuItem in item.MenuItems)
            {
                this.UnsubscribeContextMenu(menuItem);
            }
        }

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
        /// Same detach-then-attach order as the classic ContextMenu path, for ContextMenuStrip.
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
        /// A ToolStripMenuItem is hooked only when it has no dropdown items, and its children are
        /// walked. Any other strip item, such as a button, is always hooked.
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

        protected void HandleTokenButtonClicked(object sender, EventArgs e)
        {
            RtlContextMenu cm = this.ContextMenuStrip as RtlContextMenu;
            
            // Any ShowingMenu subscriber can set Cancel to stop the menu. In that case focus is
            // not moved to the input either.
            CancelEventArgs cEA = new CancelEventArgs();
            cEA.Cancel = false;
            if (ShowingMenu != null)
                ShowingMenu(this, cEA);
            if (cEA.Cancel == true)
                return;

            // A fresh menu is built on every click only when no ContextMenuStrip is assigned. A
            // non-empty TokenList takes precedence over MenuTokenList. An empty or null TokenList
            // falls back to the nested list. An assigned RtlContextMenu strip is shown as is,
            // without rebuilding.
            if (cm == null && this.ContextMenuStrip == null)
            {
                cm = new RtlContextMenu();
                cm.Closed += new ToolStripDropDownClosedEventHandler(Menu_Closed);
                if (this.TokenList == null || this.TokenList.Count == 0)
                {
                    this.OnGetAvailableTokens();
                    if (this.MenuTokenList != null)
                    {
                        BuildTokenMenuList(cm);
                    }
                }
                else
                {
                    foreach (string name in this.TokenList)
                    {
                        // These items have no Tag, so the displayed name itself is the token
                        // reported.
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
                // The dropdown opens just below the button (y = button height). In right-to-left
                // mode it is offered the button's right edge (x = width) instead of its left.
                int x = this.uxShowTokenMenu.RightToLeft == RightToLeft.Yes ? this.uxShowTokenMenu.Width : 0;
                this.ContextMenuStrip.RightToLeft = this.RightToLeft;
                this.ContextMenuStrip.Show(uxShowTokenMenu, new Point(x, this.uxShowTokenMenu.Height));
            }

            // Show does not wait for a choice, so the input gets focus back while the menu is
            // open, whether or not an item is picked.
            if (this.InputControl != null)
            {
                this.InputControl.Select();
            }
        }

        /// <summary>
        /// Asks the GetAvailableTokens handlers for the tokens; an answer replaces the tokens of
        /// the menu.
        /// </summary>
        protected virtual void OnGetAvailableTokens()
        {
            if (this.GetAvailableTokens != null && !(this.CacheTokens && this.tokensCached))
            {
                RequestEventArgs<TokenListMenuItem[]> args = new RequestEventArgs<TokenListMenuItem[]>();
                this.GetAvailableTokens(this, args);
                if (args.Handled)
                {
                    this.menuTokenList = args.Value == null ? new List<TokenListMenuItem>() : new List<TokenListMenuItem>(args.Value);
                    this.tokensCached = true;
                }
            }
        }


        protected virtual void BuildTokenMenuList(ContextMenuStrip menu)
        {
            this.BuildTokenItems(menu);
            if (menu.Items.Count == 0 && !string.IsNullOrEmpty(this.NoTokensAvailableMessage))
                menu.Items.Add(new ToolStripMenuItem(this.NoTokensAvailableMessage) { Enabled = false });
            if (this.showTokenDialogItem)
            {
                // At the top the item comes first and the separator after it; else the reverse.
                int index = this.ShowSpecialTokensAtTop ? 0 : menu.Items.Count;
                if (menu.Items.Count > 0)
                    menu.Items.Insert(index, new ToolStripSeparator());
                menu.Items.Insert(this.ShowSpecialTokensAtTop ? 0 : menu.Items.Count, new ToolStripMenuItem(Obnevio.Resource.TokenDialogMenuItem, null, new EventHandler(this.HandleTokenDialogItemClicked)));
            }
        }

        private void HandleTokenDialogItemClicked(object sender, EventArgs e)
        {
            HandledEventArgs args = new HandledEventArgs(false);
            if (this.ShowTokenDialog != null)
                this.ShowTokenDialog(this, args);
            if (!args.Handled)
                this.ShowDefaultTokenDialog();
        }

        /// <summary>
        /// Shows all tokens (or those of the menu) in a tree; the token chosen is reported as a
        /// token clicked in the menu is. Delay-loaded items load their tokens when opened.
        /// </summary>
        protected virtual void ShowDefaultTokenDialog()
        {
            this.OnGetAvailableTokens();
            List<TokenListMenuItem> tokens = new List<TokenListMenuItem>(this.allTokens ?? this.menuTokenList.AsReadOnly());
            if (this.InputControl != null)
            {
                foreach (TokenParserMatch match in TokenParser.RetrieveTokens(this.InputControl.Text))
                {
                    if (FindToken(tokens, match.TokenName) != null || this.UnknownToken == null)
                        continue;
                    RequestEventArgs<TokenListMenuItem, TokenParserMatch> unknown = new RequestEventArgs<TokenListMenuItem, TokenParserMatch>(null, match);
                    this.UnknownToken(this, unknown);
                    if (unknown.Value != null)
                        tokens.Add(unknown.Value);
                }
            }
            if (this.BeforeShowDefaultTokenDialog != null)
                this.BeforeShowDefaultTokenDialog(this, new DefaultTokenDialogEventArgs(tokens));

            using (Form dialog = new Form())
            using (TreeView tree = new TreeView())
            {
                dialog.Text = Obnevio.Resource.TokenDialogMenuItem.Replace("&", string.Empty).TrimEnd('.');
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.Size = new Size(350, 450);
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.RightToLeft = this.RightToLeft;
                dialog.RightToLeftLayout = this.RightToLeftLayout;
                tree.Dock = DockStyle.Fill;
                tree.HideSelection = false;
                AddTokenNodes(tree.Nodes, tokens);
                tree.BeforeExpand += delegate (object s, TreeViewCancelEventArgs args)
                {
                    TokenListMenuItem item = args.Node.Tag as TokenListMenuItem;
                    if (item != null && item.IsDelayLoaded && args.Node.Nodes.Count == 1 && args.Node.Nodes[0].Tag == null)
                    {
                        args.Node.Nodes.Clear();
                        AddTokenNodes(args.Node.Nodes, item.InvokeCallback() ?? new List<TokenListMenuItem>());
                    }
                };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                tree.NodeMouseDoubleClick += delegate (object s, TreeNodeMouseClickEventArgs args)
                {
                    if (args.Node.Nodes.Count == 0)
                        dialog.DialogResult = DialogResult.OK;
                };
                dialog.Controls.Add(tree);
                dialog.Controls.Add(buttons);

                TokenListMenuItem chosen = null;
                if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK && tree.SelectedNode != null)
                    chosen = tree.SelectedNode.Tag as TokenListMenuItem;
                if (chosen != null && chosen.SubMenu == null && !chosen.IsDelayLoaded)
                    this.ChooseToken(chosen);
            }
        }

        private static void AddTokenNodes(TreeNodeCollection nodes, List<TokenListMenuItem> tokens)
        {
            foreach (TokenListMenuItem token in tokens)
            {
                TreeNode node = nodes.Add(token.ToString());
                node.Tag = token;
                node.ImageKey = token.ImageKey;
                node.SelectedImageKey = token.ImageKey;
                if (token.SubMenu != null)
                    AddTokenNodes(node.Nodes, token.SubMenu);
                else if (token.IsDelayLoaded)
                    node.Nodes.Add(string.Empty);
            }
        }

        /// <summary>
        /// The token among the items (sub-menus included, delay-loaded items left unopened) whose
        /// value is the token name; null when none is.
        /// </summary>
        private static TokenListMenuItem FindToken(List<TokenListMenuItem> tokens, string tokenName)
        {
            foreach (TokenListMenuItem token in tokens)
            {
                if (token.Value != null && string.Equals(token.Value.ToString(), tokenName, StringComparison.OrdinalIgnoreCase))
                    return token;
                TokenListMenuItem found = token.SubMenu == null ? null : FindToken(token.SubMenu, tokenName);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void BuildTokenItems(ContextMenuStrip menu)
        {
            foreach (TokenListMenuItem item in this.menuTokenList)
            {
                if (item.SubMenu == null)
                {
                    // Leaf items carry Value in Tag. A click reports Tag.ToString(), or the item
                    // text when Value is null. Parent items get no click handler, so only leaves
                    // raise TokenSelected.
                    ToolStripMenuItem cm = new ToolStripMenuItem(item.Display, null, handler);
                    cm.Tag = item;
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

        protected ToolStripMenuItem[] BuildSubMenu(List<TokenListMenuItem> list, EventHandler handler)
        {
            // Sized to the list, and every branch fills exactly one slot, so no entry stays null.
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

        protected void HandleItemClicked(object sender, EventArgs e)
        {
            // Both menu kinds share one handler. A sender matches at most one of the two casts.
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

        /// <summary>
        /// Tag wins over Text, so the shown label and the reported token can differ.
        /// </summary>
        protected void HandleMenuStripItemClicked(ToolStripItem toolstripItem)
        {
            TokenListMenuItem token = toolstripItem.Tag as TokenListMenuItem;
            if (token != null)
            {
                this.ChooseToken(token);
                return;
            }
            if (toolstripItem.Tag != null)
                this.OnTokenSelected(toolstripItem.Tag.ToString());
            else
                this.OnTokenSelected(toolstripItem.Text);
        }

        private void ChooseToken(TokenListMenuItem token)
        {
            // A TokenClicked handler may take the token itself; otherwise it is reported as
            // its text, wrapped as a token when the item asks for the token syntax.
            HandledEventArgs<TokenListMenuItem> args = new HandledEventArgs<TokenListMenuItem>(token);
            if (this.TokenClicked != null)
                this.TokenClicked(this, args);
            if (!args.Handled)
            {
                string value = token.Value == null ? token.Display : token.Value.ToString();
                this.OnTokenSelected(token.IncludeTokenSyntax ? TokenParser.CreateToken(value) : value);
            }
        }

        protected void HandleMenuItemClicked(MenuItem item)
        {
            if (item.Tag != null)
                this.OnTokenSelected(item.Tag.ToString());
            else
                this.OnTokenSelected(item.Text);
        }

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

        protected virtual void OnTokenButtonGotFocus(object sender, EventArgs e)
        {
        }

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
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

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
            this.uxShowTokenMenu.AccessibleName = Obnevio.Resource.Tokens;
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
        /// A control that names the text box tokens are inserted into.
        /// </summary>
        public interface ISpecifyTextBoxTarget
        {
            SelneDorBox TextBox { get; }
        }

        /// <summary>
        /// Asks for the tokens of a delay-loaded menu item (UserData); the handler sets Value to
        /// them, or null when they could not be loaded.
        /// </summary>
        /// <summary>
        /// The tokens the default token dialog is about to offer; handlers may add or remove some.
        /// </summary>
        public class DefaultTokenDialogEventArgs : EventArgs
        {
            public DefaultTokenDialogEventArgs(List<TokenListMenuItem> allTokens)
            {
                this.AllTokens = allTokens;
            }

            public List<TokenListMenuItem> AllTokens { get; private set; }
        }

        /// <summary>
        /// A menu item whose sub-tokens are loaded by Callback only when it is opened.
        /// </summary>
        public class DelayLoadedTokenListMenuItem : TokenListMenuItem
        {
            public Func<List<TokenListMenuItem>> Callback
            {
                get { return this.DelayLoadCallback; }
                set { this.DelayLoadCallback = value; }
            }
        }

        public class ResolveDelayLoadedTokenEventArgs : RequestEventArgs<List<TokenListMenuItem>>
        {
            public ResolveDelayLoadedTokenEventArgs(TokenListMenuItem item)
                : base(null, item)
            {
            }

            public new TokenListMenuItem UserData
            {
                get { return (TokenListMenuItem)base.UserData; }
            }
        }

        [Serializable]
        public class TokenListMenuItem
        {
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

            /// <summary>
            /// An item with an invariant name beside its display text, such as a group of tokens.
            /// </summary>
            public TokenListMenuItem(string display, object value, string name)
                : this(display, value)
            {
                this.Name = name;
            }

            /// <summary>
            /// The invariant name of the item; null when it has none.
            /// </summary>
            public string Name { get; set; }

            public TokenListMenuItem(string display, object value, bool isMultivalued)
                : this(display, value)
            {
                this.IsMultivalued = isMultivalued;
            }

            /// <summary>
            /// An item whose value is inserted wrapped as a token, or as it is.
            /// </summary>
            public TokenListMenuItem(string display, object value, bool isMultivalued, bool includeTokenSyntax)
                : this(display, value, isMultivalued)
            {
                this.IncludeTokenSyntax = includeTokenSyntax;
            }

            /// <summary>
            /// A menu item whose sub-tokens are loaded only when it is opened, by this callback.
            /// </summary>
            public TokenListMenuItem(string display, Func<List<TokenListMenuItem>> delayLoadCallback)
                : this(display, (object)null)
            {
                this.DelayLoadCallback = delayLoadCallback;
            }

            /// <summary>
            /// Whether the token holds a list of values.
            /// </summary>
            public bool IsMultivalued { get; set; }

            /// <summary>
            /// The key of the image shown beside the item in the token dialog; null for none.
            /// </summary>
            public string ImageKey { get; set; }

            /// <summary>
            /// Whether the value is inserted wrapped as a token (%(value)) rather than as it is.
            /// </summary>
            public bool IncludeTokenSyntax { get; set; }

            /// <summary>
            /// Loads the sub-tokens of a delay-loaded item; null for an ordinary item.
            /// </summary>
            [field: NonSerialized]
            public Func<List<TokenListMenuItem>> DelayLoadCallback { get; set; }

            public bool IsDelayLoaded
            {
                get { return this.DelayLoadCallback != null; }
            }

            /// <summary>
            /// Runs the delay-load callback and returns the tokens it loads.
            /// </summary>
            public List<TokenListMenuItem> InvokeCallback()
            {
                return this.DelayLoadCallback == null ? null : this.DelayLoadCallback();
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
            /// Display is preferred. It falls back to the value's text, then to the type name when
            /// both are missing or empty.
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
