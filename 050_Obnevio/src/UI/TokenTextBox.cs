/*
 * Extends a token text box with a shared context menu that lists parse warnings and errors for the
 * token match stored in the menu's Tag. For invalid tokens the menu offers fuzzy-matched
 * replacements; for valid ones it offers go-to-definition and a token editor. Known tokens come
 * from the ResolveTokens event and can be cached; validation, suggestions and the editor all read
 * them through Tokens, CustomTokens and GetAllTokens. HandleMenuOpening rebuilds the menu before
 * each show. OnUnknownItemClicked sends clicks to CorrectToken or UpdateToken, which splice new
 * text into Text and then raise notification events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.Collections;

namespace Obnevio.UI
{
    public class TokenTextBox : TokenTextBoxBase
    {
        /// <summary>
        /// Raised through CorrectingToken before a suggestion replaces a token; a handler that sets
        /// Cancel to true stops CorrectToken from changing Text or raising TokenCorrected.
        /// </summary>
        public class CorrectingTokenEventArgs : TokenCorrectedEventArgs
        {
            private bool cancel;

            public bool Cancel
            {
                get { return cancel; }
                set { cancel = value; }
            }

            public CorrectingTokenEventArgs(TokenParserMatch token, TokenListMenuItem replacementToken) : base(token, replacementToken)
            {
            }
        }

        /// <summary>
        /// Carries the original match and the chosen replacement item; raised as TokenCorrected
        /// after CorrectToken has spliced the new token into Text.
        /// </summary>
        public class TokenCorrectedEventArgs : EventArgs
        {
            private TokenParserMatch token;
            private TokenListMenuItem replacementToken;

            public TokenParserMatch Token
            {
                get { return token; }
            }

            public TokenListMenuItem ReplacementToken
            {
                get { return replacementToken; }
            }

            public TokenCorrectedEventArgs(TokenParserMatch token, TokenListMenuItem replacementToken)
            {
                this.token = token;
                this.replacementToken = replacementToken;
            }
        }

        /// <summary>
        /// Raised as TokenUpdated after UpdateToken has replaced the matched span with
        /// NewTokenText, whether that text came from the editor dialog or from a ShowTokenEditor
        /// handler.
        /// </summary>
        public class TokenUpdatedEventArgs : EventArgs
        {
            private TokenParserMatch token;
            private string newTokenText;

            public TokenParserMatch Token
            {
                get { return token; }
            }

            public string NewTokenText
            {
                get { return newTokenText; }
            }

            public TokenUpdatedEventArgs(TokenParserMatch token, string newTokenText)
            {
                this.token = token;
                this.newTokenText = newTokenText;
            }
        }

        /// <summary>
        /// Filled by ResolveTokens handlers. Either list may stay null; when caching is on, the
        /// Tokens and CustomTokens getters swap a null for an empty array before storing it.
        /// </summary>
        public class ResolveTokensEventArgs : EventArgs
        {
            private IEnumerable<TokenListMenuItem> tokens;
            public IEnumerable<TokenListMenuItem> Tokens
            {
                get { return tokens; }
                set { tokens = value; }
            }

            private IEnumerable<TokenListMenuItem> customTokens;
            public IEnumerable<TokenListMenuItem> CustomTokens
            {
                get { return customTokens; }
                set { customTokens = value; }
            }

            public ResolveTokensEventArgs()
            {
            }
        }

        /// <summary>
        /// The default value passed to the base is the match's delimited full token name, and the
        /// user data is the match itself. A handler that marks the request handled supplies the new
        /// token text through Value.
        /// </summary>
        public class OnShowTokenEditorEventArgs : RequestEventArgs<string, TokenParserMatch>
        {
            public OnShowTokenEditorEventArgs(string name, string defaultValue, TokenParserMatch userData)
                : base(defaultValue, userData)
            {
                TokenName = name;
            }

            bool isMultivalued = true;

            public bool IsMultivalued
            {
                get { return isMultivalued; }
                set { isMultivalued = value; }
            }

            public string TokenName { get; set; }
        }

        public event EventHandler<ResolveTokensEventArgs> ResolveTokens;
        public event EventHandler<EventArgs<TokenParserMatch>> GoToDefinition;
        /// <summary>
        /// BeforeShowTokenEditor can cancel before the menu closes. ShowTokenEditor lets a handler
        /// supply the text instead of the built-in dialog. AfterShowTokenEditor is raised on every
        /// path past the cancel check, before any update.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenEditor;
        public event EventHandler<OnShowTokenEditorEventArgs> ShowTokenEditor;
        public event EventHandler AfterShowTokenEditor;

        /// <summary>
        /// CorrectingToken is raised before a suggestion is applied and can cancel it;
        /// TokenCorrected is raised after the splice.
        /// </summary>
        public event EventHandler<TokenCorrectedEventArgs> TokenCorrected;
        public event EventHandler<CorrectingTokenEventArgs> CorrectingToken;
        public event EventHandler<TokenUpdatedEventArgs> TokenUpdated;

        /// <summary>
        /// Bitmaps shared by all instances, created on first use by ErrorImage and WarningImage.
        /// </summary>
        private static Image errorImage;
        private static Image warningImage;

        /// <summary>
        /// When true, one ResolveTokens call fills both caches, and later reads reuse them until
        /// ResetTokenCache; when false, every read of Tokens or CustomTokens raises the event
        /// again.
        /// </summary>
        [DefaultValue(true)]
        [Category("TokenTextBox")]
        public bool CacheTokens
        {
            get { return cacheTokens; }
            set
            {
                cacheTokens = value;
            }
        }

        /// <summary>
        /// Controls the visibility of the token editor item, which HandleMenuOpening shows only for
        /// tokens that pass validation.
        /// </summary>
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public bool SupportsTokenEditor
        {
            get { return supportsTokenEditor; }
            set { supportsTokenEditor = value; }
        }

        /// <summary>
        /// Controls the go-to-definition item for valid tokens; the separator above the definition
        /// and editor items shows when either of them is supported.
        /// </summary>
        [DefaultValue(true)]
        [Category("TokenTextBox")]
        public bool SupportsGoToDefinition
        {
            get { return supportsGoToDefinition; }
            set { supportsGoToDefinition = value; }
        }

        /// <summary>
        /// A null or empty value makes the menu fall back to the resource text for the editor item.
        /// </summary>
        [SRDefaultValue("ShowTokenEditor")]
        [Category("TokenTextBox"), Localizable(true)]
        public string ShowTokenEditorText
        {
            get { return showTokenEditorText; }
            set { showTokenEditorText = value; }
        }

        /// <summary>
        /// Gets the tokens to show in token menus.
        /// </summary>
        [Browsable(false)]
        public virtual IEnumerable<TokenListMenuItem> Tokens
        {
            // Resolves when nothing is cached or caching is off. With caching on, a handler that
            // leaves Tokens null still yields an empty array, so the cache becomes non-null and
            // the event is not raised again until ResetTokenCache; with caching off, the result
            // may be null.
            get
            {
                if (tokenCache == null || !CacheTokens)
                {
                    ResolveTokensEventArgs e = new ResolveTokensEventArgs();
                    OnResolveTokens(e);
                    if (CacheTokens)
                    {
                        if (e.Tokens == null)
                        {
                            e.Tokens = new TokenListMenuItem[0];
                        }

                        if (e.CustomTokens == null)
                        {
                            e.CustomTokens = new TokenListMenuItem[0];
                        }

                        tokenCache = e.Tokens;
                        customTokenCache = e.CustomTokens;
                    }

                    return e.Tokens;
                }
                else
                {
                    return tokenCache;
                }
            }
        }

        /// <summary>
        /// Gets the custom tokens to show in token menus.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IEnumerable<TokenListMenuItem> CustomTokens
        {
            // Mirrors Tokens: whichever getter resolves first fills both caches, so reading Tokens
            // and then CustomTokens raises ResolveTokens once when caching is on.
            get
            {
                if (customTokenCache == null || !CacheTokens)
                {
                    ResolveTokensEventArgs e = new ResolveTokensEventArgs();
                    OnResolveTokens(e);

                    if (CacheTokens)
                    {
                        if (e.Tokens == null)
                        {
                            e.Tokens = new TokenListMenuItem[0];
                        }

                        if (e.CustomTokens == null)
                        {
                            e.CustomTokens = new TokenListMenuItem[0];
                        }

                        tokenCache = e.Tokens;
                        customTokenCache = e.CustomTokens;
                    }

                    return e.CustomTokens;
                }
                else
                {
                    return customTokenCache;
                }
            }
        }

        private TokenResolver tokenResolver;

        /// <summary>
        /// Gets or sets the token resolver. Should be set before tokens are resolved.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TokenResolver TokenResolver
        {
            // A resolver is created on first read if none was set; the editor dialog receives this
            // instance.
            get
            {
                if (tokenResolver == null)
                {
                    tokenResolver = new TokenResolver();
                }

                return tokenResolver;
            }
            set
            {
                tokenResolver = value;
            }
        }

        /// <summary>
        /// Lets HandleMenuOpening tell the five shared token items apart from the per-opening items
        /// it has to remove.
        /// </summary>
        protected static ReadOnlyCollection<ToolStripItem> DefaultTokenTextBoxMenuItems
        {
            get
            {
                return defaultTokenTextBoxMenuItems;
            }
        }

        /// <summary>
        /// Shared by every instance because they live in SelneDorBox's static menu; click handling
        /// compares items against these fields by reference.
        /// </summary>
        static ToolStripMenuItem uxGoToDefinition, uxShowTokenEditor, uxNoSuggestions;
        static ToolStripSeparator uxSeparator, uxSeparatorForWarningOrError;
        static ReadOnlyCollection<ToolStripItem> defaultTokenTextBoxMenuItems;
        private bool supportsTokenEditor = true;
        private bool supportsGoToDefinition = true;

        private string showTokenEditorText;
        /// <summary>
        /// Suggestion items added in the latest menu opening; cleared on each opening and used to
        /// recognise a suggestion click.
        /// </summary>
        private List<ToolStripItem> suggestionItems = new List<ToolStripItem>();

        /// <summary>
        /// Converts the icon to a 16 by 16 bitmap once and keeps it for all instances; the icon
        /// itself is disposed right after conversion.
        /// </summary>
        private static Image ErrorImage
        {
            get
            {
                if (errorImage == null)
                {
                    using (Icon i = new Icon(Resource.MessageBoxError, new Size(16, 16)))
                    {
                        errorImage = i.ToBitmap();
                    }
                }

                return errorImage;
            }
        }

        /// <summary>
        /// Same lazy scheme as ErrorImage, used for parse messages flagged as warnings.
        /// </summary>
        private static Image WarningImage
        {
            get
            {
                if (warningImage == null)
                {
                    using (Icon i = new Icon(Resource.MessageBoxWarning, new Size(16, 16)))
                    {
                        warningImage = i.ToBitmap();
                    }
                }

                return warningImage;
            }
        }

        /// <summary>
        /// Null means not yet resolved; ResetTokenCache sets both back to null.
        /// </summary>
        private IEnumerable<TokenListMenuItem> tokenCache;
        private IEnumerable<TokenListMenuItem> customTokenCache;
        private bool cacheTokens = true;

        /// <summary>
        /// Runs once per type, so the items are added to the shared menu a single time. The
        /// warning/error separator goes first, which keeps inserted message items above it; the
        /// rest go after the base's items.
        /// </summary>
        static TokenTextBox()
        {
            uxSeparatorForWarningOrError = new ToolStripSeparator();
            uxSeparator = new ToolStripSeparator();
            uxNoSuggestions = new ToolStripMenuItem(Resource.NoSuggestions);

            uxGoToDefinition = new ToolStripMenuItem(Resource.GoToDefinition);
            uxShowTokenEditor = new ToolStripMenuItem(Resource.ShowTokenEditor);

            SelneDorBox.InternalContextMenu.Items.Insert(0, uxSeparatorForWarningOrError);
            SelneDorBox.InternalContextMenu.Items.Add(uxSeparator);
            SelneDorBox.InternalContextMenu.Items.Add(uxNoSuggestions);
            SelneDorBox.InternalContextMenu.Items.Add(uxGoToDefinition);
            SelneDorBox.InternalContextMenu.Items.Add(uxShowTokenEditor);

            defaultTokenTextBoxMenuItems = new ReadOnlyCollection<ToolStripItem>(new List<ToolStripItem>() { uxSeparatorForWarningOrError, uxSeparator, uxNoSuggestions, uxGoToDefinition, uxShowTokenEditor });

            uxNoSuggestions.Enabled = false;
        }

        public TokenTextBox() : base()
        {
        }

        /// <summary>
        /// Forces the next read of Tokens or CustomTokens to raise ResolveTokens again, for example
        /// after the set of tokens changes.
        /// </summary>
        public void ResetTokenCache()
        {
            tokenCache = null;
            customTokenCache = null;
        }

        /// <summary>
        /// Rebuilds the shared menu before it shows. Any item not in either default list is left
        /// over from an earlier opening, so it is removed and disposed, while the token items are
        /// reset to visible and enabled. A valid token gets its warnings at the top plus the
        /// definition and editor items; an invalid one hides everything and shows its errors and
        /// fuzzy suggestions instead.
        /// </summary>
        public override void HandleMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            const bool showImages = true;

            base.HandleMenuOpening(sender, e);

            ContextMenuStrip menu = SelneDorBox.InternalContextMenu;
            // When the Tag holds anything else or nothing, token is null and the last branch hides
            // the token items.
            TokenParserMatch token = menu.Tag is TokenParserMatchEx ? ((TokenParserMatchEx)menu.Tag).Match : null;
            List<ToolStripItem> remove = new List<ToolStripItem>();

            foreach (ToolStripItem item in menu.Items)
            {
                if (!SelneDorBox.DefaultContextMenuItems.Contains(item) && !DefaultTokenTextBoxMenuItems.Contains(item))
                {
                    remove.Add(item);
                }
                else if (DefaultTokenTextBoxMenuItems.Contains(item))
                {
                    item.Visible = true;
                    item.Enabled = true;
                }
            }

            // Items are removed in a second pass so the menu's collection is not changed while the
            // first loop enumerates it.
            foreach (ToolStripItem item in remove)
            {
                menu.Items.Remove(item);
                item.Dispose();
            }

            suggestionItems.Clear();

            if (token != null && !DisableFeatures)
            {
                if (IsTokenValid(token))
                {
                    // Messages are inserted at indices 0 to n-1, ahead of the separator placed
                    // first by the static constructor, so two warnings give: warning, warning,
                    // separator, then the base items.
                    if (token.HasWarning)
                    {
                        ToolStripMenuItem[] warningItems = CreateErrorItems(token);
                        for (int i = 0; i < warningItems.Length; ++i)
                        {
                            menu.Items.Insert(i, warningItems[i]);
                        }
                        menu.ShowImageMargin = true;
                    }
                    else
                    {
                        // Without warnings, the separator that the first loop made visible is
                        // hidden again.
                        uxSeparatorForWarningOrError.Visible = false;
                        menu.ShowImageMargin = false;
                    }

                    uxNoSuggestions.Visible = false;
                    uxSeparator.Visible = SupportsGoToDefinition || SupportsTokenEditor;
                    uxGoToDefinition.Visible = SupportsGoToDefinition;
                    uxShowTokenEditor.Visible = SupportsTokenEditor;
                    uxShowTokenEditor.Text = string.IsNullOrEmpty(ShowTokenEditorText) ? Resource.ShowTokenEditor : ShowTokenEditorText;
                }
                else
                {
                    // Hides every item, base ones included, so only error messages, suggestions
                    // and the no-suggestions label can show.
                    foreach (ToolStripItem item in menu.Items)
                    {
                        item.Visible = false;
                    }

                    if (token.HasError)
                    {
                        ToolStripMenuItem[] errorItems = CreateErrorItems(token);

                        // Add error messages
                        for (int i = 0; i < errorItems.Length; ++i)
                        {
                            menu.Items.Insert(i, errorItems[i]);
                            // showImages is a constant true, so this turns the margin on for the
                            // error icons.
                            menu.ShowImageMargin |= showImages;
                        }

                        uxSeparatorForWarningOrError.Visible = true;
                    }
                    else
                    {
                        menu.ShowImageMargin = false;
                    }

                    // Only the regular token tree is searched here, flattened to leaf items.
                    IEnumerable<TokenListMenuItem> tokens = GetAllTokens();

                    if (tokens != null)
                    {
                        // Perform the fuzzy search on the text to be corrected
                        List<Display<TokenListMenuItem>> tokenDisplayList = new List<Display<TokenListMenuItem>>();
                        foreach (TokenListMenuItem tokenToProcess in tokens)
                        {
                            string displayString = tokenToProcess.Value != null ? tokenToProcess.Value.ToString() : tokenToProcess.Display;
                            tokenDisplayList.Add(new Display<TokenListMenuItem>(tokenToProcess, displayString));
                        }
                        // Each item is searched by its value's string form, or by its display text
                        // when the value is null.
                        Display<TokenListMenuItem>[] displaysReturned = RegExUtility.FuzzySearch<TokenListMenuItem>(token.DisplayText, tokenDisplayList.ToArray());

                        foreach (Display<TokenListMenuItem> displayToInclude in displaysReturned)
                        {
                            // The label is the item's value, or its display text when it has
                            // none, as in the search above.
                            ToolStripMenuItem item = new ToolStripMenuItem(displayToInclude.Value.Value != null ? (string)displayToInclude.Value.Value : displayToInclude.Value.Display);
                            item.Tag = displayToInclude.Value;
                            suggestionItems.Add(item);
                            menu.Items.Add(item);
                        }

                        // The label shows only when the search found nothing.
                        uxNoSuggestions.Visible = displaysReturned.Length == 0;
                    }
                    else
                    {
                        uxNoSuggestions.Visible = true;
                    }
                }
            }
            else
            {
                // No match in the Tag, or features disabled: the token items are hidden, and the
                // base items stay as the first loop left them.
                uxSeparatorForWarningOrError.Visible = false;
                uxNoSuggestions.Visible = false;
                uxSeparator.Visible = false;
                uxGoToDefinition.Visible = false;
                uxShowTokenEditor.Visible = false;
            }
        }

        /// <summary>
        /// Gets all tokens from the Tokens and CustomTokens collection resolved on the event. This performs a recursive search
        /// to find all sub menus.
        /// </summary>
        protected virtual IEnumerable<TokenListMenuItem> GetAllTokens(bool customTokens = false)
        {
            // Walks the tree with a stack: each popped list is enumerated fully, its leaves are
            // added and its submenus pushed, so submenu items themselves are never returned. A top
            // level of A, M1 holding x, B, M2 holding y yields A, B, y, x, because M2 is pushed
            // last and popped first. Only one tree is searched: the custom tokens when
            // customTokens is true, otherwise the regular ones.
            List<TokenListMenuItem> tokenItems = new List<TokenListMenuItem>();
            Stack<IEnumerable<TokenListMenuItem>> recursiveMenuItemSearch = new Stack<IEnumerable<TokenListMenuItem>>();
            if (customTokens && this.CustomTokens != null)
            {
                recursiveMenuItemSearch.Push(this.CustomTokens);
            }
            else if (!customTokens && this.Tokens != null)
            {
                recursiveMenuItemSearch.Push(this.Tokens);
            }

            while (recursiveMenuItemSearch.Count > 0)
            {
                foreach (TokenListMenuItem tokenItem in recursiveMenuItemSearch.Pop())
                {
                    if (tokenItem.SubMenu != null)
                    {
                        recursiveMenuItemSearch.Push(tokenItem.SubMenu);
                    }
                    else
                    {
                        tokenItems.Add(tokenItem);
                    }
                }
            }

            return tokenItems;
        }

        protected virtual void OnResolveTokens(ResolveTokensEventArgs e)
        {
            // Handlers fill e; with no subscribers, both lists stay null.
            if (ResolveTokens != null)
            {
                ResolveTokens(this, e);
            }
        }

        protected virtual void OnGoToDefinition(EventArgs<TokenParserMatch> e)
        {
            if (GoToDefinition != null)
            {
                GoToDefinition(this, e);
            }
        }

        protected virtual void OnBeforeShowTokenEditor(CancelEventArgs e)
        {
            if (BeforeShowTokenEditor != null)
            {
                BeforeShowTokenEditor(this, e);
            }
        }

        protected virtual void OnShowTokenEditor(OnShowTokenEditorEventArgs e)
        {
            if (ShowTokenEditor != null)
            {
                ShowTokenEditor(this, e);
            }
        }

        protected virtual void OnAfterShowTokenEditor()
        {
            if (AfterShowTokenEditor != null)
            {
                AfterShowTokenEditor(this, EventArgs.Empty);
            }
        }

        protected virtual void OnTokenCorrected(TokenCorrectedEventArgs e)
        {
            if (TokenCorrected != null)
            {
                TokenCorrected(this, e);
            }
        }

        protected virtual void OnCorrectingToken(CorrectingTokenEventArgs e)
        {
            if (CorrectingToken != null)
            {
                CorrectingToken(this, e);
            }
        }

        protected virtual void OnTokenUpdated(TokenUpdatedEventArgs e)
        {
            if (TokenUpdated != null)
            {
                TokenUpdated(this, e);
            }
        }

        /// <summary>
        /// Gets the tokenlistmenuitem from tokenname. Returns null if the token doesnt exist.
        /// </summary>
        protected virtual TokenListMenuItem GetTokenFromName(string tokenName, bool isCustomToken = false)
        {
            // Matches only items whose value is a non-empty string, ignoring case. For a custom
            // name, the custom tree is searched first and the regular tree after it; a null or
            // empty name yields null at once.
            if (!string.IsNullOrEmpty(tokenName) & isCustomToken)
            {
                foreach (TokenListMenuItem tokenItem in GetAllTokens(true))
                {
                    string tokenValue = tokenItem.Value as string;
                    if (!string.IsNullOrEmpty(tokenValue) && tokenValue.Equals(tokenName, StringComparison.OrdinalIgnoreCase))
                    {
                        return tokenItem;
                    }
                }
            }
            if (!string.IsNullOrEmpty(tokenName))
            {
                foreach (TokenListMenuItem tokenItem in GetAllTokens())
                {
                    string tokenValue = tokenItem.Value as string;
                    if (!string.IsNullOrEmpty(tokenValue) && tokenValue.Equals(tokenName, StringComparison.OrdinalIgnoreCase))
                    {
                        return tokenItem;
                    }
                }
            }

            return null;
        }

        protected override void OnValidateToken(TokenTextBoxBase.ValidateTokenEventArgs e)
        {
            // Another handler has already decided, so neither the lookup nor the base call runs.
            if (e.Handled)
            {
                return;
            }

            // A missing or unparseable token is invalid without any lookup and without calling the
            // base.
            if (e.Token == null || e.Token.HasError)
            {
                e.IsValid = false;
                return;
            }

            e.IsValid = false;
            // Custom tokens are found by their custom name, and failing that, by their display
            // text among the regular tokens.
            if (e.Token.IsCustomToken)
            {
                if (GetTokenFromName(e.Token.CustomTokenName, true) != null)
                {
                    e.IsValid = true;
                    return;
                }
                else if (GetTokenFromName(e.Token.DisplayText, false) != null)
                {
                    e.IsValid = true;
                }
            }
            else
            {
                if (GetTokenFromName(e.Token.DisplayText, false) != null)
                {
                    e.IsValid = true;
                }
            }

            // A token named Parent is accepted in any casing, even when no item lists it.
            if (!e.IsValid && string.Equals(e.Token.TokenName, "Parent", StringComparison.OrdinalIgnoreCase))
            {
                e.IsValid = true;
            }

            // The base receives the IsValid computed above.
            base.OnValidateToken(e);
        }

        protected override void OnShowCustomContextMenu(Point location)
        {
            // The Tag holds the match set for this opening; a null match leaves the location
            // unchanged.
            TokenParserMatchEx match = SelneDorBox.InternalContextMenu.Tag as TokenParserMatchEx;
            location = GetContextMenuLocation(location, match);
            base.OnShowCustomContextMenu(location);
        }

        protected Point GetContextMenuLocation(Point location, TokenParserMatchEx token)
        {
            if (token != null && !DisableFeatures)
            {
                // Is the token multi-line?
                int startLine = GetLineFromCharIndex(token.StartIndex);
                int endLine = GetLineFromCharIndex(token.EndIndex);

                // Position the menu below the beginning of the token
                int charIndexToUse = startLine == endLine ?
                    token.StartIndex :
                    GetFirstCharIndexFromLine(endLine);

                Point charPoint = GetPositionFromCharIndex(charIndexToUse);

                // Add a factor to the positioning
                int yFactor = Multiline ? 1 : 3;
                return new Point(location.X, charPoint.Y + Font.Height + yFactor);
            }
            else
            {
                return location;
            }
        }

        protected override void OnUnknownItemOpening(ToolStripItem item)
        {
        }

        protected override void OnUnknownItemClicked(ToolStripItem item)
        {
            // Handles clicks on the items this class owns; items are compared by reference with
            // the shared fields and with the suggestion list.
            if (!DisableFeatures)
            {
                TokenParserMatchEx match = SelneDorBox.InternalContextMenu.Tag as TokenParserMatchEx;

                if (item == uxGoToDefinition)
                {
                    OnGoToDefinition(new EventArgs<TokenParserMatch>(match.Match));
                }
                else if (item == uxShowTokenEditor)
                {
                    // A handler that cancels here stops before the menu closes, so the menu stays
                    // open and nothing is updated.
                    CancelEventArgs ev = new CancelEventArgs(false);
                    OnBeforeShowTokenEditor(ev);

                    if (ev.Cancel)
                    {
                        return;
                    }

                    ((ContextMenuStrip)item.Owner).Close();

                    // A handler can take over: if it marks the request handled, its Value replaces
                    // the token and the built-in dialog is skipped.
                    OnShowTokenEditorEventArgs e = new OnShowTokenEditorEventArgs(match.Match.TokenName, match.Match.DelimitedFullTokenName, match.Match);
                    OnShowTokenEditor(e);

                    if (!e.Handled)
                    {
                        TokenListMenuItem selectedToken = null;
                        // Searches only the top-level items, with a case-sensitive string compare;
                        // when nothing matches, the dialog opens as multivalued.
                        foreach (TokenListMenuItem menuItem in Tokens)
                        {
                            if (menuItem.Value != null && menuItem.Value.ToString() == match.Match.TokenName)
                            {
                                selectedToken = menuItem;
                                break;
                            }
                        }
                        using (TokenEditorDialog t = new TokenEditorDialog(TokenResolver, selectedToken != null ? selectedToken.IsMultivalued : true))
                        {
                            t.SetTokens(Tokens, CustomTokens);
                            t.TokenValue = match.Match.DelimitedFullTokenName;
                            t.ReadOnly = ReadOnly;

                            // AfterShowTokenEditor is raised before UpdateToken on OK and also on
                            // cancel, so subscribers see it whether or not Text changes.
                            if (t.ShowDialogRtl(this) == DialogResult.OK)
                            {
                                OnAfterShowTokenEditor();
                                UpdateToken(match, t.TokenValue);
                            }
                            else
                            {
                                OnAfterShowTokenEditor();
                            }
                        }
                    }
                    else
                    {
                        OnAfterShowTokenEditor();
                        UpdateToken(match, e.Value);
                    }
                }
                else if (suggestionItems.Contains(item))
                {
                    ((ContextMenuStrip)item.Owner).Close();
                    // The item's Tag is the TokenListMenuItem stored when the suggestion was
                    // built.
                    CorrectToken(match, (TokenListMenuItem)item.Tag);
                }
            }
        }

        /// <summary>
        /// Builds one menu item per parse error or warning of the match, labelled with the
        /// exception message. An exception whose Data holds IsWarning as true gets the warning
        /// image; any other gets the error image. The same routine serves warnings of valid tokens
        /// and errors of invalid ones.
        /// </summary>
        private static ToolStripMenuItem[] CreateErrorItems(TokenParserMatch token)
        {
            Exception[] errors = TokenParserMatch.CreateParseErrors(token);
            ToolStripMenuItem[] toReturn = new ToolStripMenuItem[errors.Length];

            for (int i = 0; i < errors.Length; ++i)
            {
                Exception ex = errors[i];
                Image image = ex.Data.Contains("IsWarning") && (bool)ex.Data["IsWarning"] ? WarningImage : ErrorImage;
                toReturn[i] = new ToolStripMenuItem(ex.Message, image);
            }

            return toReturn;
        }

        /// <summary>
        /// Splices a suggestion into Text in place of the matched span. StartIndex and EndIndex are
        /// both inclusive: for Text abXYZcd with StartIndex 2 and EndIndex 4, start is ab and end
        /// is cd.
        /// </summary>
        private void CorrectToken(TokenParserMatchEx token, TokenListMenuItem replacementToken)
        {
            CorrectingTokenEventArgs e = new CorrectingTokenEventArgs(token.Match, replacementToken);
            OnCorrectingToken(e);

            if (!e.Cancel)
            {
                string start = Text.Substring(0, token.StartIndex);
                string end = Text.Substring(token.EndIndex + 1, Text.Length - token.EndIndex - 1);

                // The regex, index, format, function and binding parts of the old match are
                // carried into the new token, so only the name changes.
                string regExPattern = token.Match.IsRegExp ? token.Match.RegExpText : null;
                string index = token.Match.IsIndexed ? token.Match.IndexText : null;
                string format = token.Match.IsFormatted ? token.Match.FormatText : null;
                string function = token.Match.IsFunction ? token.Match.FunctionText : null;
                string bindingText = token.Match.HasBinding ? token.Match.BindingText : null;
                string mid = TokenParser.CreateToken(replacementToken.Value != null ? (string)replacementToken.Value : replacementToken.Display, regExPattern, index, format, bindingText, true, System.Globalization.CultureInfo.CurrentUICulture, false, function, true);

                // Replace the token
                Text = start + mid + end;
                // The new token ends up selected.
                SelectionStart = token.StartIndex;
                SelectionLength = mid != null ? mid.Length : 0;

                OnTokenCorrected(new TokenCorrectedEventArgs(token.Match, replacementToken));
            }
        }

        private void UpdateToken(TokenParserMatchEx token, string newText)
        {
            // Same inclusive splice as CorrectToken, but with text supplied by the editor or a
            // handler and no cancel step; newText must not be null, because its Length sets the
            // selection.
            string start = Text.Substring(0, token.StartIndex);
            string end = Text.Substring(token.EndIndex + 1, Text.Length - token.EndIndex - 1);

            // Replace the token
            Text = start + newText + end;
            SelectionStart = token.StartIndex;
            SelectionLength = newText.Length;

            OnTokenUpdated(new TokenUpdatedEventArgs(token.Match, newText));
        }
    }
}
