/*
 * A WinForms panel that collects a find expression, an optional replacement, a scope and search
 * options, and passes each button click to an IFindReplaceRequestHandler. Two toolstrip buttons
 * switch between find and replace mode; each switch shows or hides the replace-only controls and
 * re-stacks the layout. Edits to the text boxes, the scope or the options raise a shared
 * HasChanged flag, which the consumer clears; clearing it also clears the options control's own
 * flag. Scope values are wrapped in cached Display<T> items so a selection can survive
 * repopulation. A symbols button opens a lazily built regex or wildcard menu whose items insert
 * text around the find box's selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using System.Drawing.Drawing2D;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// A control that allows the user to search a particular scope for a string
    /// </summary>
    public class FindReplaceControl : BackendUserControl, ICustomSelectionFocus, INotifyOnFocusChanges
    {
        /// <summary>
        /// Receives the button requests; while it is null, every action button click does nothing.
        /// </summary>
        private IFindReplaceRequestHandler actionHandler;
        /// <summary>
        /// Source arrays for the symbol menus; they are read only when a menu is first built.
        /// </summary>
        private InsertionSymbol[] regexSymbols;
        private InsertionSymbol[] wildcardSymbols;
        /// <summary>
        /// Built on first use by GetSymbolsContextMenu and then reused; SetSymbols disposes and
        /// nulls both menus so they are rebuilt from the new arrays.
        /// </summary>
        private ContextMenuStrip regexMenu;
        private ContextMenuStrip wildcardMenu;
        /// <summary>
        /// Starts true so the first search after construction is treated as a new search.
        /// </summary>
        private bool hasChanged = true;
        /// <summary>
        /// True only while SetScopes repopulates the combo box, so the selection events it causes
        /// do not raise HasChanged on their own.
        /// </summary>
        private bool updatingScope;
        private System.ComponentModel.IContainer components;
        private RtlPanel uxContainer;
        private FindOptionsControl uxFindOptions;
        private System.Windows.Forms.Button uxFindNext;
        private System.Windows.Forms.ComboBox uxScope;
        private System.Windows.Forms.Label uxScopeLabel;
        private SelneDorBox uxReplaceWith;
        private System.Windows.Forms.Label uxReplaceLabel;
        private SelneDorBox uxFindWhat;
        private System.Windows.Forms.Button uxFindTokens;
        private System.Windows.Forms.Label uxFindLabel;
        private System.Windows.Forms.Button uxReplaceAll;
        private System.Windows.Forms.Button uxReplace;
        private System.Windows.Forms.Button uxBookmarkAll;
        private System.Windows.Forms.Button uxFindAll;
        private FindReplaceToolStrip uxToolStrip;
        private System.Windows.Forms.ToolStripButton uxFindMode;
        private System.Windows.Forms.ToolStripButton uxReplaceMode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private RtlGroupBox uxReplaceOptions;
        private System.Windows.Forms.CheckBox uxOpenBeforeReplace;        
        /// <summary>
        /// Maps each scope value to its Display&lt;T&gt; wrapper, keyed by the value for every T.
        /// Reusing one wrapper per value lets SetScopes find the previous selection by reference in
        /// the new item list.
        /// </summary>
        private Dictionary<object, object> scopesCache = new Dictionary<object, object>();

        /// <summary>
        /// Constructs a new FindReplaceControl
        /// </summary>
        public FindReplaceControl()
            : base("Find Replace")
        {
            // Runs first because every following line uses controls it creates.
            this.InitializeComponent();
            this.uxToolStrip.Visible = true;
            this.uxToolStrip.Renderer = new FindReplaceRenderer();

            // Option edits feed this control's HasChanged flag, and option height changes re-stack
            // the controls below.
            this.uxFindOptions.HasChangedChanged += new EventHandler(this.uxFindOptions_HasChangedChanged);
            this.uxFindOptions.HeightChanged += new EventHandler(this.uxFindOptions_HeightChanged);

            // clear the minimum size
            this.uxFindOptions.MinimumSize = Size.Empty;
            // Keeps the options control as wide as the scope combo box.
            this.uxScope.Resize += new EventHandler(this.uxScope_Resize);
            // The designer leaves replace mode checked; this checks uxFindMode, whose handler
            // unchecks replace mode and runs OnModeChanged, so the control opens in find mode with
            // the replace controls hidden and the layout stacked.
            this.IsReplacing = false;
            // This scaled bitmap is owned by the control and is disposed in Dispose.
            this.uxFindTokens.Image = new Bitmap(Resource.Regex, new Size(12, 12));
            // ToBitmap returns a new Bitmap, so the icon can be disposed once the image is set.
            using (Icon findIcon = new Icon(Resource.Find, 16, 16))
            {
                this.uxFindMode.Image = findIcon.ToBitmap();
            }
            using (Icon replaceIcon = new Icon(Resource.Replace, 16, 16))
            {
                this.uxReplaceMode.Image = replaceIcon.ToBitmap();
            }
        }

        /// <summary>
        /// Sets up the control to allow insertion of regular expression and wildcard symbols.
        /// If null is passed in for either expression the insertion is disabled.
        /// </summary>
        /// <param name="regexSymbols">an array of symbols supported for regular expressions</param>
        /// <param name="wildcardSymbols">an array of symbols supported for wildcards</param>
        public void SetSymbols(InsertionSymbol[] regexSymbols, InsertionSymbol[] wildcardSymbols)
        {
            // Only the arrays change here; the menus are regenerated lazily the next time the
            // symbols button is clicked.
            this.regexSymbols = regexSymbols;
            this.wildcardSymbols = wildcardSymbols;
            if (this.regexMenu != null)
            {
                this.regexMenu.Dispose();
                this.regexMenu = null;
            }
            if (this.wildcardMenu != null)
            {
                this.wildcardMenu.Dispose();
                this.wildcardMenu = null;
            }
        }

        /// <summary>
        /// Sets up the allowed find scopes
        /// </summary>
        /// <param name="scopes"></param>
        /// <typeparam name="T"></typeparam>
        public void SetScopes<T>(T[] scopes)
        {
            // Clear, AddRange and the selection below all raise SelectedIndexChanged; with this
            // flag set the handler leaves HasChanged alone and this method decides it explicitly.
            this.updatingScope = true;
            // Captured before Items.Clear, which drops the current selection.
            Display<T> selectedItem = this.uxScope.SelectedItem as Display<T>;
            Display<T>[] displayScopes = new Display<T>[scopes.Length];
            for (int i = 0; i < scopes.Length; i++)
            {
                // A wrapper is created only the first time a value is seen; later calls reuse the
                // same instance.
                if (!this.scopesCache.ContainsKey(scopes[i]))
                {
                    string name = EnumAttribute.GetDisplayName(scopes[i]);
                    displayScopes[i] = new Display<T>(scopes[i], name);
                    this.scopesCache.Add(scopes[i], displayScopes[i]);
                }
                // Both branches read the wrapper back from the cache, so the array always holds
                // the cached instance.
                displayScopes[i] = (Display<T>)this.scopesCache[scopes[i]];
            }
            this.uxScope.Items.Clear();
            this.uxScope.Items.AddRange(displayScopes);
            // Restores the old selection when its wrapper is still listed, leaving HasChanged as
            // it was. Example: with B selected, new scopes [B, C] keep B, while new scopes [C]
            // select C and raise HasChanged. An empty array clears the selection and raises
            // HasChanged.
            if (selectedItem != null && this.uxScope.Items.Contains(selectedItem))
            {
                this.uxScope.SelectedItem = selectedItem;
            }
            else if (scopes.Length > 0)
            {
                this.uxScope.SelectedIndex = 0;
                this.HasChanged = true;
            }
            else
            {
                this.uxScope.SelectedItem = null;
                this.HasChanged = true;
            }
            // Cleared before the hook runs, so scope changes made inside OnScopesSet count as user
            // changes.
            this.updatingScope = false;
            this.OnScopesSet();
        }

        /// <summary>
        /// Gets the find scope
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetScope<T>()
        {
            // Returns default(T) when nothing is selected or when the selected item was added for
            // a different T.
            Display<T> selectedItem = this.uxScope.SelectedItem as Display<T>;
            return selectedItem != null ? selectedItem.Value : default(T);
        }

        /// <summary>
        /// Gets or sets the request handler that consumes this control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFindReplaceRequestHandler ActionHandler
        {
            get { return actionHandler; }
            set { actionHandler = value; }
        }

        /// <summary>
        /// Gets or sets the find options
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FindOptions FindOptions
        {
            get { return this.uxFindOptions.FindOptions; }
            set { this.uxFindOptions.FindOptions = value; }
        }

        /// <summary>
        /// Gets or sets whether sources should be opened prior to replacement
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool OpenSourcesBeforeReplace
        {
            get { return this.uxOpenBeforeReplace.Checked; }
            set { this.uxOpenBeforeReplace.Checked = value; }
        }

        /// <summary>
        /// Sets the extension filters a user can search for
        /// </summary>
        /// <param name="filters"></param>
        public void SetExtensionFilters(Display<string>[] filters)
        {
            this.uxFindOptions.SetExtensionFilters(filters);
        }

        /// <summary>
        /// Gets or sets the expression the user's looking for
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FindExpression
        {
            get { return this.uxFindWhat.Text; }
            set { this.uxFindWhat.Text = value; }
        }

        /// <summary>
        /// Gets or sets the replacement the user wants to insert
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReplaceExpression
        {
            get { return this.uxReplaceWith.Text; }
            set { this.uxReplaceWith.Text = value; }
        }

        /// <summary>
        /// Gets or sets whether we're in find or replace mode
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsReplacing
        {
            get { return this.uxReplaceMode.Checked; }
            set
            {
                if (value)
                {
                    this.uxReplaceMode.Checked = true;
                }
                else
                {
                    this.uxFindMode.Checked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether we've had container changes
        /// </summary>
        /// <remarks>Normally we can use FindOptions.HasChanged to determine
        /// whether to reset or not, but when only the scope has changed we need
        /// some extra help knowing when the searcher should reset</remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasChanged
        {
            get { return this.hasChanged; }
            set
            {
                // Only clearing is passed to the options control; setting true leaves that
                // control's flag as it is. The null check covers calls made before the options
                // control exists.
                this.hasChanged = value;
                if (!this.hasChanged && this.uxFindOptions != null)
                {
                    this.uxFindOptions.HasChanged = false;
                }
            }
        }

        /// <summary>
        /// Gets a summary of the current search
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Summary
        {
            get
            {
                // Each optional part is formatted through the same option format, or left empty
                // when it does not apply. The scope part is the selected item's display text in
                // lower case.
                FindOptions options = this.FindOptions;
                string matchCaseString = options.MatchCase ?
                    string.Format(Resource.FindSummaryFormat_Option, Resource.FindResultsSummary_MatchCase) : string.Empty;
                string matchWholeWordString = options.MatchWholeWord ?
                    string.Format(Resource.FindSummaryFormat_Option, Resource.FindResultsSummary_WholeWord) : string.Empty;
                string scope = (this.uxScope.SelectedItem != null) ?
                    string.Format(Resource.FindSummaryFormat_Option, this.uxScope.SelectedItem.ToString().ToLower()) : string.Empty;
                string extension = !string.IsNullOrEmpty(options.ExtensionFilter) ?
                    string.Format(Resource.FindSummaryFormat_Option, options.ExtensionFilter) : string.Empty;
                // Format arguments in order: find expression, match case, whole word, scope,
                // extension filter.
                return string.Format(Resource.FindSummaryFormat, FindExpression, matchCaseString, matchWholeWordString, scope, extension);
            }
        }

        #region Private Event Handlers

        /// <summary>
        /// Both mode buttons use CheckOnClick; each handler acts only when its button becomes
        /// checked and then unchecks the other. The other button's resulting CheckedChanged fails
        /// the Checked test, so the two handlers do not call each other in a loop.
        /// </summary>
        private void uxFindMode_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxFindMode.Checked)
            {
                this.uxReplaceMode.Checked = false;
                this.OnModeChanged();
            }
        }

        private void uxReplaceMode_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxReplaceMode.Checked)
            {
                this.uxFindMode.Checked = false;
                this.OnModeChanged();
            }
        }

        /// <summary>
        /// Visibility is set before UpdateLayout, which positions controls according to the current
        /// mode.
        /// </summary>
        private void OnModeChanged()
        {
            this.uxReplaceLabel.Visible = this.uxReplaceMode.Checked;
            this.uxReplaceWith.Visible = this.uxReplaceMode.Checked;
            this.uxFindAll.Visible = this.uxFindMode.Checked;
            this.uxBookmarkAll.Visible = this.uxFindMode.Checked;
            this.uxReplace.Visible = this.uxReplaceMode.Checked;
            this.uxReplaceAll.Visible = this.uxReplaceMode.Checked;
            this.uxReplaceOptions.Visible = this.uxReplaceMode.Checked;
            this.UpdateLayout();
        }

        private void uxFindNext_Click(object sender, EventArgs e)
        {
            // Each action handler forwards a click only when a request handler is set.
            if (this.actionHandler != null) this.actionHandler.OnFindNext();
        }

        private void uxFindAll_Click(object sender, EventArgs e)
        {
            if (this.actionHandler != null) this.actionHandler.OnFindAll();
        }

        private void uxBookmarkAll_Click(object sender, EventArgs e)
        {
            if (this.actionHandler != null) this.actionHandler.OnBookmarkAll();
        }

        private void uxReplace_Click(object sender, EventArgs e)
        {
            if (this.actionHandler != null) this.actionHandler.OnReplace();
        }

        private void uxReplaceAll_Click(object sender, EventArgs e)
        {
            if (this.actionHandler != null) this.actionHandler.OnReplaceAll();
        }

        /// <summary>
        /// Called when the user changes the find scope
        /// </summary>
        protected virtual void OnScopeChanged()
        {
        }

        /// <summary>
        /// Called when a new set of find scopes is set
        /// </summary>
        protected virtual void OnScopesSet()
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Indicates whether the control should correctly handle right-to-left layout
        /// </summary>
        protected override bool RightToLeftAutoLayout
        {
            // Always reports false, so this control opts out of automatic right-to-left mirroring.
            get { return false; }
        }

        /// <summary>
        /// Called when the right-to-left nature of layout changes
        /// </summary>
        protected override void OnRightToLeftLayoutChanged()
        {
            // Only menus that already exist are updated here; menus built later take the current
            // RightToLeft value in GenerateContextMenu.
            base.OnRightToLeftLayoutChanged();
            if (this.regexMenu != null)
            {
                this.regexMenu.RightToLeft = this.RightToLeft;
            }
            if (this.wildcardMenu != null)
            {
                this.wildcardMenu.RightToLeft = this.RightToLeft;
            }
        }

        /// <summary>
        /// Dispose the control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                // The symbols button image is created in the constructor and not tracked by
                // components, so it is detached and disposed here.
                if (this.uxFindTokens.Image != null)
                {
                    Image image = this.uxFindTokens.Image;
                    this.uxFindTokens.Image = null;
                    image.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the FindOptionsControl
        /// </summary>
        protected FindOptionsControl FindOptionsControl
        {
            get { return this.uxFindOptions; }
        }

        #endregion

        #region Symbol Insertion

        private void uxFindTokens_Click(object sender, EventArgs e)
        {
            ContextMenuStrip menu = this.GetSymbolsContextMenu();
            // In left-to-right layout the menu is anchored at the button's bottom-left corner (x =
            // 0); otherwise it is anchored at the bottom-right corner (x = button width).
            int left = this.RightToLeft == RightToLeft.No ? 0 : this.uxFindTokens.Width;
            menu.Show(this.uxFindTokens, new Point(left, this.uxFindTokens.Height), ToolStripDropDownDirection.BelowRight);
        }

        private ContextMenuStrip GetSymbolsContextMenu()
        {
            FindOptions options = this.uxFindOptions.FindOptions;
            // Regex is checked before wildcards, so the regex menu wins when both are on.
            if (options.UseRegularExpressions)
            {
                if (this.regexMenu == null)
                {
                    this.regexMenu = this.GenerateContextMenu(this.regexSymbols);
                }
                return this.regexMenu;
            }
            else if (options.UseWildcards)
            {
                if (this.wildcardMenu == null)
                {
                    this.wildcardMenu = this.GenerateContextMenu(this.wildcardSymbols);
                }
                return this.wildcardMenu;
            }
            else
            {
                // Reached when neither mode is on; uxFindOptions_UseRegexOrWildcardChanged
                // disables the symbols button in that state.
                throw new InvalidOperationException();
            }
        }

        private ContextMenuStrip GenerateContextMenu(InsertionSymbol[] symbols)
        {
            // Takes the control's current RightToLeft value when the menu is built.
            ContextMenuStrip menu = new ThemedContextMenuStrip();
            menu.RightToLeft = this.RightToLeft;
            // Top-level clicks and submenu clicks both go to Menu_ItemClicked; submenu clicks
            // arrive through DropDownItemClicked on the category item.
            menu.ItemClicked += new ToolStripItemClickedEventHandler(this.Menu_ItemClicked);
            Dictionary<string, ToolStripMenuItem> items = new Dictionary<string, ToolStripMenuItem>();
            foreach (InsertionSymbol symbol in symbols)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(symbol.Display);
                item.Tag = symbol;
                // Symbols with a category go into one submenu per category, created the first time
                // that category appears, so submenus keep first-appearance order. Symbols with a
                // null or empty category go at the top level.
                if (symbol.Category != null && symbol.Category.Length > 0)
                {
                    if (!items.ContainsKey(symbol.Category))
                    {
                        ToolStripMenuItem categoryItem = new ToolStripMenuItem(symbol.Category);
                        items.Add(symbol.Category, categoryItem);
                        categoryItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.Menu_ItemClicked);
                        menu.Items.Add(categoryItem);
                    }
                    items[symbol.Category].DropDownItems.Add(item);
                }
                else
                {
                    menu.Items.Add(item);
                }
            }
            return menu;
        }

        private void Menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Category items carry no Tag, so clicking a category header gives null and is
            // ignored.
            InsertionSymbol symbol = (InsertionSymbol)e.ClickedItem.Tag;
            if (symbol != null)
            {
                int start = this.uxFindWhat.SelectionStart;
                int length = this.uxFindWhat.SelectionLength;
                string selection = this.uxFindWhat.SelectedText;
                // The find text is split into three parts: text before the selection, the selected
                // text, and text after it; the selection is replaced by the built string.
                string beforeSelection = this.uxFindWhat.Text.Substring(0, this.uxFindWhat.SelectionStart);
                string afterSelection = this.uxFindWhat.Text.Substring(this.uxFindWhat.SelectionStart + this.uxFindWhat.SelectionLength, this.uxFindWhat.Text.Length - (this.uxFindWhat.SelectionStart + this.uxFindWhat.SelectionLength));
                string symbolToInsert = symbol.Value;
                // Default caret position is InsertIndex characters into the inserted symbol; the
                // cases below move it when the selection comes before the symbol.
                int end = start + symbol.InsertIndex;
                switch (symbol.Handling)
                {
                    case InsertionSymbol.ContentHandling.Enwrap:
                        // The selection goes inside the symbol. Example: Value "[]", InsertIndex
                        // 1, selection "ab" gives "[ab]", with the caret at start + 1, just before
                        // "ab".
                        symbolToInsert = symbol.Value.Insert(symbol.InsertIndex, selection);
                        break;
                    case InsertionSymbol.ContentHandling.GroupAndAppend:
                        // With no selection, selection is empty, so the symbol is inserted alone
                        // and the default caret applies. Otherwise the selection is grouped:
                        // selection "ab" with Value "*" gives "(ab)*", and the caret goes to start
                        // + 5, after the inserted text.
                        if (length == 0)
                        {
                            symbolToInsert = selection + symbol.Value;
                        }
                        else
                        {
                            symbolToInsert = string.Format("({0}){1}", selection, symbol.Value);
                            end = start + symbolToInsert.Length;
                        }
                        break;
                    case InsertionSymbol.ContentHandling.Append:
                        symbolToInsert = selection + symbol.Value;
                        // The caret skips the selection and lands InsertIndex into the symbol.
                        // Example: "ab" + "{}" with InsertIndex 1 puts the caret at start + 3,
                        // between the braces.
                        end = start + selection.Length + symbol.InsertIndex;
                        break;
                    case InsertionSymbol.ContentHandling.Prepend:
                        symbolToInsert = symbol.Value + selection;
                        break;
                    default:
                        // Unknown handling inserts the symbol in place of the selection.
                        break;
                }
                // Setting Text raises TextChanged, which marks HasChanged and refreshes button
                // enablement.
                this.uxFindWhat.Text = beforeSelection + symbolToInsert + afterSelection;
                this.uxFindWhat.SelectionStart = end;
                this.uxFindWhat.Focus();
            }
        }

        private void uxFindOptions_UseRegexOrWildcardChanged(object sender, EventArgs e)
        {
            // Enables the symbols button only when GetSymbolsContextMenu has a menu to return, so
            // that method's exception is not reached from a click.
            this.uxFindTokens.Enabled = this.uxFindOptions.FindOptions.UseRegularExpressions || this.uxFindOptions.FindOptions.UseWildcards;
        }

        #endregion

        #region Private Event Handlers

        private void uxFindWhat_TextChanged(object sender, EventArgs e)
        {
            // All five action buttons follow whether the expression is empty, including those
            // hidden in the current mode, so they are already correct after a mode switch.
            this.HasChanged = true;
            bool hasFindExpression = !string.IsNullOrEmpty(this.uxFindWhat.Text);
            this.uxFindNext.Enabled = hasFindExpression;
            this.uxFindAll.Enabled = hasFindExpression;
            this.uxBookmarkAll.Enabled = hasFindExpression;
            this.uxReplace.Enabled = hasFindExpression;
            this.uxReplaceAll.Enabled = hasFindExpression;
        }

        private void uxReplaceWith_TextChanged(object sender, EventArgs e)
        {
            this.HasChanged = true;
        }

        private void uxScope_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The OnScopeChanged hook runs on every index change, including those made inside
            // SetScopes.
            if (!this.updatingScope)
            {
                this.HasChanged = true;
            }
            this.OnScopeChanged();
        }

        private void uxFindOptions_HasChangedChanged(object sender, EventArgs e)
        {
            // Only a rise is passed on; the options control clearing its own flag does not clear
            // this one.
            if (this.uxFindOptions.HasChanged)
            {
                this.HasChanged = true;
            }
        }

        private void uxFindOptions_HeightChanged(object sender, EventArgs e)
        {
            this.UpdateLayout();
        }

        /// <summary>
        /// Called by the associated form to handle a custom selection focus
        /// </summary>
        /// <param name="fromBack">Whether we're coming from behind or from in front of the window</param>
        public void SetSelectionFocus(bool fromBack)
        {
            // Entering forward focuses the find box with its text selected; entering backward
            // focuses the last button of the current mode, Replace All or Bookmark All.
            if (!fromBack)
            {
                this.uxFindWhat.SelectAll();
                this.uxFindWhat.Focus();
            }
            else
            {
                if (this.IsReplacing)
                {
                    this.uxReplaceAll.Focus();
                }
                else
                {
                    this.uxBookmarkAll.Focus();
                }
            }
        }

        /// <summary>
        /// Performs full focus operatings when the client window has been activated
        /// </summary>
        public virtual void OnGotFocus()
        {
        }

        /// <summary>
        /// Performs full focus operations when the client window has been deactivated
        /// </summary>
        public virtual void OnLostFocus()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Stacks the controls top to bottom, each top being the previous bottom plus both
        /// controls' margins. In find mode the scope label follows the find box and the hidden
        /// replace box is skipped.
        /// </summary>
        private void UpdateLayout()
        {
            if (!this.IsReplacing)
            {
                this.uxScopeLabel.Top = this.uxFindWhat.Bottom + this.uxFindWhat.Margin.Bottom + this.uxScopeLabel.Margin.Top;
            }
            else
            {
                this.uxScopeLabel.Top = this.uxReplaceWith.Bottom + this.uxReplaceWith.Margin.Bottom + this.uxScopeLabel.Margin.Top;
            }
            this.uxScope.Top = this.uxScopeLabel.Bottom + this.uxScopeLabel.Margin.Bottom + this.uxScope.Margin.Top;
            this.uxFindOptions.Top = this.uxScope.Bottom + this.uxScope.Margin.Bottom + this.uxFindOptions.Margin.Top;
            // The replace options box is positioned in both modes; it only affects the button row
            // in replace mode.
            this.uxReplaceOptions.Top = this.uxFindOptions.Bottom + this.uxFindOptions.Margin.Bottom + this.uxReplaceOptions.Margin.Top;
            if (!this.IsReplacing)
            {
                this.uxFindNext.Top = this.uxFindOptions.Bottom + this.uxFindOptions.Margin.Bottom + this.uxFindNext.Margin.Top;
            }
            else
            {
                this.uxFindNext.Top = this.uxReplaceOptions.Bottom + this.uxReplaceOptions.Margin.Bottom + this.uxFindNext.Margin.Top;
            }
            // Find All and Replace share the Find Next row, and Bookmark All and Replace All share
            // the row below it.
            this.uxFindAll.Top = this.uxFindNext.Top;
            this.uxReplace.Top = this.uxFindNext.Top;
            this.uxBookmarkAll.Top = this.uxFindAll.Bottom + this.uxFindAll.Margin.Bottom + this.uxBookmarkAll.Margin.Top;
            this.uxReplaceAll.Top = this.uxReplace.Bottom + this.uxReplace.Margin.Bottom + this.uxReplaceAll.Margin.Top;
            // Height always comes from Replace All, even when it is hidden. Example: row top 200,
            // button height 23, margins 3 gives second-row top 200 + 23 + 3 + 3 = 229 and
            // container height 229 + 23 + 3 = 255.
            this.uxContainer.Height = this.uxReplaceAll.Bottom + this.uxReplaceAll.Margin.Bottom;
        }

        private void uxScope_Resize(object sender, EventArgs e)
        {
            // Keeps the options control the same width as the scope box whenever the scope box is
            // resized.
            this.uxFindOptions.Width = this.uxScope.Width;
        }

        #endregion

        #region Helper Classes

        private class FindReplaceRenderer : ToolStripProfessionalRenderer
        {
            public FindReplaceRenderer()
            {
                // Draws square corners instead of the professional renderer's rounded ones.
                this.RoundedEdges = false;
            }

            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                // Paints a vertical gradient from ControlLightLight at the top to ControlDark at
                // the bottom.
                using (LinearGradientBrush brush = new LinearGradientBrush(e.AffectedBounds, SystemColors.ControlLightLight, SystemColors.ControlDark, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                // Draws a single line along the bottom edge in place of the default border.
                e.Graphics.DrawLine(SystemPens.Control, e.AffectedBounds.Left, e.AffectedBounds.Bottom, e.AffectedBounds.Right, e.AffectedBounds.Bottom);
            }
        }

        private class FindReplaceToolStrip : ThemedToolStrip
        {
            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                const int WM_MOUSEACTIVATE = 0x0021;
                // WM_MOUSEACTIVATE result 2 (MA_ACTIVATEANDEAT) is changed to 1 (MA_ACTIVATE), so
                // a click that activates an inactive window also reaches the toolstrip button
                // instead of being discarded.
                if (m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)2)
                {
                    m.Result = (IntPtr)1;
                }
            }
        }

        #endregion

        #region Auto-Generated 

        /// <summary>
        /// Designer layout and wiring. Replace mode starts checked and Open Before Replace starts
        /// checked; the constructor switches to find mode afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindReplaceControl));
            this.uxContainer = new Obnevio.UI.RtlPanel();
            this.uxFindOptions = new Obnevio.UI.FindReplace.FindOptionsControl();
            this.uxFindNext = new System.Windows.Forms.Button();
            this.uxScope = new System.Windows.Forms.ComboBox();
            this.uxScopeLabel = new System.Windows.Forms.Label();
            this.uxReplaceWith = new SelneDorBox();
            this.uxReplaceLabel = new System.Windows.Forms.Label();
            this.uxFindWhat = new SelneDorBox();
            this.uxFindTokens = new System.Windows.Forms.Button();
            this.uxFindLabel = new System.Windows.Forms.Label();
            this.uxReplaceAll = new System.Windows.Forms.Button();
            this.uxReplace = new System.Windows.Forms.Button();
            this.uxBookmarkAll = new System.Windows.Forms.Button();
            this.uxFindAll = new System.Windows.Forms.Button();
            this.uxReplaceOptions = new Obnevio.UI.RtlGroupBox();
            this.uxOpenBeforeReplace = new System.Windows.Forms.CheckBox();
            this.uxToolStrip = new Obnevio.UI.FindReplace.FindReplaceControl.FindReplaceToolStrip();
            this.uxFindMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxReplaceMode = new System.Windows.Forms.ToolStripButton();
            this.uxContainer.SuspendLayout();
            this.uxReplaceOptions.SuspendLayout();
            this.uxToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxContainer
            // 
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.Controls.Add(this.uxFindOptions);
            this.uxContainer.Controls.Add(this.uxFindNext);
            this.uxContainer.Controls.Add(this.uxScope);
            this.uxContainer.Controls.Add(this.uxScopeLabel);
            this.uxContainer.Controls.Add(this.uxReplaceWith);
            this.uxContainer.Controls.Add(this.uxReplaceLabel);
            this.uxContainer.Controls.Add(this.uxFindWhat);
            this.uxContainer.Controls.Add(this.uxFindTokens);
            this.uxContainer.Controls.Add(this.uxFindLabel);
            this.uxContainer.Controls.Add(this.uxReplaceAll);
            this.uxContainer.Controls.Add(this.uxReplace);
            this.uxContainer.Controls.Add(this.uxBookmarkAll);
            this.uxContainer.Controls.Add(this.uxFindAll);
            this.uxContainer.Controls.Add(this.uxReplaceOptions);
            this.uxContainer.Name = "uxContainer";
            this.uxContainer.RightToLeftLayout = false;
            // 
            // uxFindOptions
            // 
            resources.ApplyResources(this.uxFindOptions, "uxFindOptions");
            this.uxFindOptions.HasChanged = true;
            this.uxFindOptions.Name = "uxFindOptions";
            this.uxFindOptions.RightToLeftLayout = false;
            this.uxFindOptions.ShowExtensionFilter = true;
            this.uxFindOptions.UseRegexOrWildcardChanged += new System.EventHandler(this.uxFindOptions_UseRegexOrWildcardChanged);
            // 
            // uxFindNext
            // 
            resources.ApplyResources(this.uxFindNext, "uxFindNext");
            this.uxFindNext.AutoEllipsis = true;
            this.uxFindNext.Name = "uxFindNext";
            this.uxFindNext.UseVisualStyleBackColor = true;
            this.uxFindNext.Click += new System.EventHandler(this.uxFindNext_Click);
            // 
            // uxScope
            // 
            resources.ApplyResources(this.uxScope, "uxScope");
            this.uxScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxScope.FormattingEnabled = true;
            this.uxScope.Name = "uxScope";
            this.uxScope.SelectedIndexChanged += new System.EventHandler(this.uxScope_SelectedIndexChanged);
            // 
            // uxScopeLabel
            // 
            resources.ApplyResources(this.uxScopeLabel, "uxScopeLabel");
            this.uxScopeLabel.Name = "uxScopeLabel";
            // 
            // uxReplaceWith
            // 
            resources.ApplyResources(this.uxReplaceWith, "uxReplaceWith");
            this.uxReplaceWith.Name = "uxReplaceWith";
            this.uxReplaceWith.UseInternalContextMenu = true;
            this.uxReplaceWith.TextChanged += new System.EventHandler(this.uxReplaceWith_TextChanged);
            // 
            // uxReplaceLabel
            // 
            resources.ApplyResources(this.uxReplaceLabel, "uxReplaceLabel");
            this.uxReplaceLabel.Name = "uxReplaceLabel";
            // 
            // uxFindWhat
            // 
            resources.ApplyResources(this.uxFindWhat, "uxFindWhat");
            this.uxFindWhat.Name = "uxFindWhat";
            this.uxFindWhat.UseInternalContextMenu = true;
            this.uxFindWhat.TextChanged += new System.EventHandler(this.uxFindWhat_TextChanged);
            // 
            // uxFindTokens
            // 
            resources.ApplyResources(this.uxFindTokens, "uxFindTokens");
            this.uxFindTokens.Name = "uxFindTokens";
            this.uxFindTokens.UseVisualStyleBackColor = true;
            this.uxFindTokens.Click += new System.EventHandler(this.uxFindTokens_Click);
            // 
            // uxFindLabel
            // 
            resources.ApplyResources(this.uxFindLabel, "uxFindLabel");
            this.uxFindLabel.Name = "uxFindLabel";
            // 
            // uxReplaceAll
            // 
            resources.ApplyResources(this.uxReplaceAll, "uxReplaceAll");
            this.uxReplaceAll.Name = "uxReplaceAll";
            this.uxReplaceAll.UseVisualStyleBackColor = true;
            this.uxReplaceAll.Click += new System.EventHandler(this.uxReplaceAll_Click);
            // 
            // uxReplace
            // 
            resources.ApplyResources(this.uxReplace, "uxReplace");
            this.uxReplace.AutoEllipsis = true;
            this.uxReplace.Name = "uxReplace";
            this.uxReplace.UseVisualStyleBackColor = true;
            this.uxReplace.Click += new System.EventHandler(this.uxReplace_Click);
            // 
            // uxBookmarkAll
            // 
            resources.ApplyResources(this.uxBookmarkAll, "uxBookmarkAll");
            this.uxBookmarkAll.Name = "uxBookmarkAll";
            this.uxBookmarkAll.UseVisualStyleBackColor = true;
            this.uxBookmarkAll.Click += new System.EventHandler(this.uxBookmarkAll_Click);
            // 
            // uxFindAll
            // 
            resources.ApplyResources(this.uxFindAll, "uxFindAll");
            this.uxFindAll.AutoEllipsis = true;
            this.uxFindAll.Name = "uxFindAll";
            this.uxFindAll.UseVisualStyleBackColor = true;
            this.uxFindAll.Click += new System.EventHandler(this.uxFindAll_Click);
            // 
            // uxReplaceOptions
            // 
            resources.ApplyResources(this.uxReplaceOptions, "uxReplaceOptions");
            this.uxReplaceOptions.Controls.Add(this.uxOpenBeforeReplace);
            this.uxReplaceOptions.Name = "uxReplaceOptions";
            this.uxReplaceOptions.RightToLeftLayout = false;
            this.uxReplaceOptions.TabStop = false;
            // 
            // uxOpenBeforeReplace
            // 
            resources.ApplyResources(this.uxOpenBeforeReplace, "uxOpenBeforeReplace");
            this.uxOpenBeforeReplace.AutoEllipsis = true;
            this.uxOpenBeforeReplace.Checked = true;
            this.uxOpenBeforeReplace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxOpenBeforeReplace.Name = "uxOpenBeforeReplace";
            this.uxOpenBeforeReplace.UseVisualStyleBackColor = true;
            // 
            // uxToolStrip
            // 
            this.uxToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.uxToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxFindMode,
            this.toolStripSeparator1,
            this.uxReplaceMode});
            resources.ApplyResources(this.uxToolStrip, "uxToolStrip");
            this.uxToolStrip.Name = "uxToolStrip";
            this.uxToolStrip.ShowItemToolTips = false;
            // 
            // uxFindMode
            // 
            this.uxFindMode.CheckOnClick = true;
            resources.ApplyResources(this.uxFindMode, "uxFindMode");
            this.uxFindMode.Margin = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.uxFindMode.Name = "uxFindMode";
            this.uxFindMode.CheckedChanged += new System.EventHandler(this.uxFindMode_CheckedChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // uxReplaceMode
            // 
            this.uxReplaceMode.Checked = true;
            this.uxReplaceMode.CheckOnClick = true;
            this.uxReplaceMode.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.uxReplaceMode, "uxReplaceMode");
            this.uxReplaceMode.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.uxReplaceMode.Name = "uxReplaceMode";
            this.uxReplaceMode.CheckedChanged += new System.EventHandler(this.uxReplaceMode_CheckedChanged);
            // 
            // FindReplaceControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxToolStrip);
            this.Controls.Add(this.uxContainer);
            this.DoubleBuffered = true;
            this.Name = "FindReplaceControl";
            this.uxContainer.ResumeLayout(false);
            this.uxContainer.PerformLayout();
            this.uxReplaceOptions.ResumeLayout(false);
            this.uxToolStrip.ResumeLayout(false);
            this.uxToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
