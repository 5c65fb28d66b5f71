using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Properties;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Represents a SelneDorBox with a several built in commands for working with tokens
    /// </summary>
    internal class TokenTextBox : TokenTextBoxBase
    {
        #region Fields (11) 

        // The error image for bad tokens
        private static Image errorImage;

        // The warning image for bad tokens
        private static Image warningImage;

        // The "Go to Definition" menu item
        private static ToolStripMenuItem uxGoToDefinition;

        // The "Show Token Editor" menu item
        private static ToolStripMenuItem uxShowTokenEditor;

        // "no suggestions" menu item
        private static ToolStripMenuItem uxNoSuggestions;

        // The separator above "show token editor" and "go to definition" menu items
        private static ToolStripSeparator uxSeparator;

        // The separator below warning or error menu items
        private static ToolStripSeparator uxSeparatorForWarningOrError;

        // The default menu items for the token text box
        private static readonly ReadOnlyCollection<ToolStripItem> defaultTokenTextBoxMenuItems;

        // The text to put on the "Show Token Editor" menu item         
        private string showTokenDialogText;
        private string[] tokenCache;
        private string[] customTokenCache;
        private bool cacheTokens;

        // The suggestion menu items added the last time the menu was opened
        private List<ToolStripItem> suggestionItems = new List<ToolStripItem>();

        #endregion Fields 

        #region Constructors (1) 
        /// <summary>
        /// Runs once for all instances: the menu items are static and are added to the shared
        /// InternalContextMenu, so every TokenTextBox shows and toggles the same item objects. The
        /// warning/error separator goes in at index 0 so that error items inserted later at indexes
        /// 0..n-1 always sit above it.
        /// </summary>
        static TokenTextBox()
        {
            // Create menu items
            uxSeparatorForWarningOrError = new ToolStripSeparator();
            uxSeparator = new ToolStripSeparator();
            uxNoSuggestions = new ToolStripMenuItem(Resources.NoSuggestions);
            uxGoToDefinition = new ToolStripMenuItem(Resources.GoToDefinition);
            uxShowTokenEditor = new ToolStripMenuItem(Resources.ShowTokenEditor);

            // Add items to menu
            InternalContextMenu.Items.Insert(0, uxSeparatorForWarningOrError);
            InternalContextMenu.Items.Add(uxSeparator);
            InternalContextMenu.Items.Add(uxNoSuggestions);
            InternalContextMenu.Items.Add(uxGoToDefinition);
            InternalContextMenu.Items.Add(uxShowTokenEditor);

            // Set up the default menu items
            defaultTokenTextBoxMenuItems = new ReadOnlyCollection<ToolStripItem>(new List<ToolStripItem>() { uxSeparatorForWarningOrError, uxSeparator, uxNoSuggestions, uxGoToDefinition, uxShowTokenEditor });

            // Turn off various menu items
            uxNoSuggestions.Enabled = false;
        }


        public TokenTextBox()
            : base()
        {
        }

        #endregion Constructors 

        #region Methods (8) 

        /// <summary>
        /// Resolves the tokens which are supported in this textbox
        /// </summary>
        protected virtual void OnResolveTokens(ResolveTokensEventArgs e)
        {
            if (ResolveTokens != null)
            {
                ResolveTokens(this, e);
            }//if
        }

        /// <summary>
        /// Handles the go to definition event
        /// </summary>
        protected virtual void OnGoToDefinition(EventArgs<TokenParserMatch> e)
        {
            if (GoToDefinition != null)
            {
                GoToDefinition(this, e);
            }//if
        }

        /// <summary>
        /// Handles the token editor event
        /// </summary>
        protected virtual void OnShowTokenEditor(HandledEventArgs<TokenParserMatch> e)
        {
            if (ShowTokenEditor != null)
            {
                ShowTokenEditor(this, e);
            }//if
        }

        /// <summary>
        /// A token is valid only if it parses without error and its name is known. Custom tokens
        /// are compared to CustomTokenNames with InvariantCultureIgnoreCase. Other tokens compare
        /// DisplayText to Tokens with OrdinalIgnoreCase, so for example "[name]" matches "[Name]".
        /// </summary>
        protected override void OnValidateToken(ValidateTokenEventArgs e)
        {
            base.OnValidateToken(e);
            if (e.Token.HasError)
            {
                // Tokens cannot have errors
                e.IsValid = false;
            }//if
            else
            {
                // Validate that the token is one of the registered tokens

                // The token is invalid by default
                e.IsValid = false;

                // Custom tokens are validated against the custom tokens provided by the ResolveTokens event

                if (e.Token.IsCustomToken)
                {
                    // Reading CustomTokenNames may raise ResolveTokens when the cache is empty or
                    // caching is off.
                    string[] customTokens = CustomTokenNames;
                    if (customTokens != null)
                    {
                        for (int i = 0; i < customTokens.Length; i++)
                        {
                            if (String.Equals(customTokens[i], e.Token.CustomTokenName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                e.IsValid = true;
                                return;
                            }//if
                        }//for
                    }//if
                }//if

                // A custom token that is not found among the custom names falls through to this
                // check, so a custom token can still pass by matching a regular token.
                String[] tokens = this.Tokens;

                if ((tokens != null) && (e.Token != null))
                {
                    if (null != tokens)
                    {
                        foreach (String t in tokens)
                        {
                            // Null or empty entries in the token list are skipped instead of
                            // matched.
                            if (!String.IsNullOrEmpty(t))
                            {
                                e.IsValid |= t.Equals(e.Token.DisplayText, StringComparison.OrdinalIgnoreCase);
                            }//if

                            if (e.IsValid)
                            {
                                break;
                            }//if
                        }//foreach
                    }//if

                    // A token named "Parent" is accepted even when it is absent from the token
                    // list, as long as the list itself is not null.
                    if (!e.IsValid && String.Equals(e.Token.TokenName, "Parent", StringComparison.OrdinalIgnoreCase))
                    {
                        e.IsValid = true;
                    }//if
                }//if
            }//else                                       
        }

        protected static ReadOnlyCollection<ToolStripItem> DefaultTokenTextBoxMenuItems
        {
            get
            {
                return defaultTokenTextBoxMenuItems;
            }
        }

        /// <summary>
        /// Shows the token context menu corrected for tokens
        /// </summary>
        /// <param name="location"></param>
        protected override void OnShowCustomContextMenu(System.Drawing.Point location)
        {
            // When there is a token under the cursor, the menu is shown at the token
            TokenParserMatch token = SelneDorBox.InternalContextMenu.Tag as TokenParserMatch;
            if (null != token)
            {
                if (false == DisableFeatures)
                {
                    location = GetContextMenuLocation(token.StartIndex, token.EndIndex);
                }
            }//if

            base.OnShowCustomContextMenu(location);
        }

        protected override void OnUnknownItemOpening(ToolStripItem item)
        {
        }

        /// <summary>
        /// Detects the token and shows menu items appropriate to the token
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void HandleMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool showErrorImageMargin = true;

            // The base must run first because it sets menu.Tag to the current token, which is read
            // just below.
            base.HandleMenuOpening(sender, e);

            ContextMenuStrip menu = InternalContextMenu;
            TokenParserMatch token = menu.Tag as TokenParserMatch;

            // Here we will remove the items from the previous time the context menu was openeed
            List<ToolStripItem> previouslyAddedItems = new List<ToolStripItem>();
            foreach (ToolStripItem o in menu.Items)
            {
                if ((false == DefaultContextMenuItems.Contains(o)) && (false == DefaultTokenTextBoxMenuItems.Contains(o)))
                {
                    previouslyAddedItems.Add(o);
                }//if
                else if (DefaultTokenTextBoxMenuItems.Contains(o))
                {
                    // Make sure the hidden items become visible again
                    o.Visible = true;
                    o.Enabled = true;
                }
            }//foreach

            foreach (ToolStripItem o in previouslyAddedItems)
            {
                menu.Items.Remove(o);
                o.Dispose();
            }//foreach

            // Clear suggestion items
            suggestionItems.Clear();


            // We know there is a token under the cursor (or selected)
            if ((null != token) && (false == DisableFeatures))
            {
                // A valid token can still carry warnings. These are listed at the top, but the
                // go-to and editor commands stay available.
                if (IsTokenValid(token))
                {
                    if (token.HasWarning)
                    {
                        ToolStripMenuItem[] items = CreateErrorItems(token);
                        for (int i = 0; i < items.Length; i++)
                        {
                            // Inserting at index i keeps the messages in parse order and places
                            // them above the separator that was put at index 0.
                            menu.Items.Insert(i, items[i]);
                        }//for
                        menu.ShowImageMargin = true;
                    }//if
                    else
                    {
                        uxSeparatorForWarningOrError.Visible = false;
                        menu.ShowImageMargin = false;
                    }//else

                    // We don't need the no suggestions menu item when this is a valid token
                    uxNoSuggestions.Visible = false;

                    // Other menu items need to be displayed when the token is valid because they don't make sense for invalid tokens
                    uxSeparator.Visible = this.SupportsGoToDefinition || this.SupportsTokenDialog;
                    uxGoToDefinition.Visible = this.SupportsGoToDefinition;
                    uxShowTokenEditor.Visible = this.SupportsTokenDialog;
                    uxShowTokenEditor.Text = String.IsNullOrEmpty(this.ShowTokenDialogText) ? Resources.ShowTokenEditor : this.ShowTokenDialogText;
                }//if
                else
                {
                    // Hide normal items since they are not valid for invalid tokens
                    foreach (object o in menu.Items)
                    {
                        ((ToolStripItem)o).Visible = false;
                    }//foreach

                    if (token.HasError)
                    {
                        ToolStripMenuItem[] items = CreateErrorItems(token);
                        for (int i = 0; i < items.Length; i++)
                        {
                            menu.Items.Insert(i, items[i]);
                            menu.ShowImageMargin |= showErrorImageMargin;
                        }//for

                        // This shows a menu seperator under the items
                        uxSeparatorForWarningOrError.Visible = true;
                    }//if
                    else
                    {
                        menu.ShowImageMargin = false;
                    }//else

                    // Perform a fuzzy search to generate any suggestions for the entered token
                    String[] matches = RegExUtility.FuzzySearch(token.DisplayText, Tokens);

                    // Now add the suggestions to the menu
                    foreach (String match in matches)
                    {
                        // These items are tracked in suggestionItems so that OnUnknownItemClicked
                        // can tell a suggestion apart from the other items. They are disposed the
                        // next time the menu opens.
                        ToolStripMenuItem m = new ToolStripMenuItem(match);
                        suggestionItems.Add(m);
                        menu.Items.Add(m);
                    }//foreach

                    // Display "No Suggestions" if there are no suggestions
                    uxNoSuggestions.Visible = matches.Length == 0;
                }//else
            }//if
            else
            {
                // We know the user is not selecting a problem token
                uxSeparatorForWarningOrError.Visible = false;


                // We don't need the no suggestions menu item when there is no token
                uxNoSuggestions.Visible = false;

                // Other menu items need to hide when there is no token because they don't make sense without one
                uxSeparator.Visible = false;
                uxGoToDefinition.Visible = false;
                uxShowTokenEditor.Visible = false;
            }//else                                    
        }

        /// <summary>
        /// Called when the user has clicked a menu item
        /// </summary>
        /// <param name="item"></param>
        protected override void OnUnknownItemClicked(ToolStripItem item)
        {
            if (false == DisableFeatures)
            {
                TokenParserMatch token = InternalContextMenu.Tag as TokenParserMatch;

                if (item == uxGoToDefinition)
                {
                    OnGoToDefinition(new EventArgs<TokenParserMatch>(token));
                }//if
                else if (item == uxShowTokenEditor)
                {
                    // The handler may replace eventArgs.Value. Whatever token it leaves there is
                    // written back over the token's text range in its delimited full form.
                    HandledEventArgs<TokenParserMatch> eventArgs = new HandledEventArgs<TokenParserMatch>(token);
                    OnShowTokenEditor(eventArgs);
                    ReplaceToken(token, eventArgs.Value.DelimitedFullTokenName);
                }//else if
                else if (suggestionItems.Contains(item))
                {
                    // Create a new token - This will process the format, index, and regexp values for a valid token
                    string token2 = TokenParser.CreateToken(item.Text, token.IsRegExp ? token.RegExpText : null, token.IsIndexed ? token.IndexText : null, token.IsFormatted ? token.FormatText : null, true, System.Globalization.CultureInfo.CurrentUICulture, false);

                    ReplaceToken(token, token2);
                }
            }//if
        }

        // Replaces the target token with the given replacement token

        private void ReplaceToken(TokenParserMatch token, string replacementText)
        {
            // EndIndex is inclusive. For Text "ab[X]cd" with StartIndex 2 and EndIndex 4, pre is
            // "ab" and post is "cd", and only "[X]" is replaced.
            string pre = this.Text.Substring(0, token.StartIndex);
            string post = this.Text.Substring(token.EndIndex + 1, (this.Text.Length - token.EndIndex - 1));

            this.Text = pre + replacementText + post;

            // The replacement is left selected so that the new token is highlighted; its length
            // may differ from the old one.
            this.SelectionStart = token.StartIndex;
            this.SelectionLength = replacementText.Length;
        }

        #endregion Methods 

        #region Events (1) 

        /// <summary>
        /// Provides data for the ResolveTokens event
        /// </summary>
        internal class ResolveTokensEventArgs : EventArgs
        {
            private string[] tokens;
            private string[] customTokens;

            public string[] Tokens
            {
                get { return tokens; }
                set { tokens = value; }
            }

            public string[] CustomTokens
            {
                get { return customTokens; }
                set { customTokens = value; }
            }

            /// <summary>
            /// Walks the menu tree recursively and collects leaf entries only; items with a SubMenu
            /// contribute their children, not themselves. A string Value takes precedence over the
            /// Display text. A null menu yields an empty array.
            /// </summary>
            public string[] GetTokensFromMenu(List<ControlWithTokens.TokenListMenuItem> tokenMenu)
            {
                List<string> tokens = new List<string>();

                if (tokenMenu != null)
                {
                    foreach (ControlWithTokens.TokenListMenuItem item in tokenMenu)
                    {
                        if (item.SubMenu != null)
                        {
                            // Get the tokens for this submenu
                            tokens.AddRange(GetTokensFromMenu(item.SubMenu));
                        }//if
                        else if (item.Value is string)
                        {
                            tokens.Add((string)item.Value);
                        }//else if
                        else
                        {
                            tokens.Add(item.Display);
                        }//else
                    }//foreach
                }//if

                return tokens.ToArray();
            }//method
        }

        #endregion Events 

        #region Properties (5) 

        /// <summary>
        /// Whether to cache the Token list
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("Behavior")]
        public bool CacheTokens
        {
            get { return cacheTokens; }
            set { cacheTokens = value; }
        }//property

        // Turns the "Show Token Dialog" menu on or off
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("Behavior")]
        public bool SupportsTokenDialog { get; set; } = true;

        // Turn the go to definition menu on or off
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("Behavior")]
        public bool SupportsGoToDefinition { get; set; } = true;

        // The text of the "Show Token Editor" menu item
        [System.ComponentModel.DefaultValue("ShowTokenDialog")]
        [System.ComponentModel.Category("Appearance")]
        public string ShowTokenDialogText
        {
            get { return showTokenDialogText; }
            set { showTokenDialogText = value; }
        }//property

        // The valid tokens

        [System.ComponentModel.Browsable(false)]
        public virtual string[] Tokens
        {
            get
            {
                // Cache field access
                string[] cached = tokenCache;

                // A cache miss, or caching turned off, raises ResolveTokens on every access.
                // Validation reads this once per token, so turning caching off means one event per
                // check.
                if ((null == cached) || (cacheTokens == false))
                {
                    ResolveTokensEventArgs tokenArgs = new ResolveTokensEventArgs();

                    // Generates the list of available tokens
                    OnResolveTokens(tokenArgs);

                    // Cache the tokens if tracking is enabled, otherwise the tokens will be reloaded every time
                    if (cacheTokens)
                    {
                        // Null results are stored as empty arrays so that the cache is non-null
                        // afterwards and the event is not raised again. With caching off, the raw
                        // result, possibly null, is returned instead, which is why callers check
                        // for null.
                        if (tokenArgs.Tokens == null)
                        {
                            tokenArgs.Tokens = new string[] { };
                        }

                        if (tokenArgs.CustomTokens == null)
                        {
                            tokenArgs.CustomTokens = new string[] { };
                        }

                        // One event fills both caches, so a later read of CustomTokenNames is
                        // served without raising ResolveTokens again.
                        tokenCache = tokenArgs.Tokens;
                        customTokenCache = tokenArgs.CustomTokens;
                    }//if

                    return tokenArgs.Tokens;
                }
                else
                {
                    return cached;
                }//else                
            }
        }//property

        // The valid custom token names
        public virtual string[] CustomTokenNames
        {
            get
            {
                // Cache field access
                string[] cached = customTokenCache;

                // Mirrors Tokens: either getter fills both caches from a single ResolveTokens
                // call.
                if ((null == cached) || (cacheTokens == false))
                {
                    ResolveTokensEventArgs tokenArgs = new ResolveTokensEventArgs();

                    // Generates the list of available tokens
                    OnResolveTokens(tokenArgs);

                    // Cache the tokens if tracking is enabled, otherwise the tokens will be reloaded every time
                    if (cacheTokens)
                    {
                        if (tokenArgs.Tokens == null)
                        {
                            tokenArgs.Tokens = new string[] { };
                        }

                        if (tokenArgs.CustomTokens == null)
                        {
                            tokenArgs.CustomTokens = new string[] { };
                        }

                        tokenCache = tokenArgs.Tokens;
                        customTokenCache = tokenArgs.CustomTokens;
                    }//if

                    return tokenArgs.CustomTokens;
                }
                else
                {
                    return cached;
                }//else 

            }



        }

        private TokenResolver tokenResolver;
        public TokenResolver TokenResolver
        {
            get
            {
                // Created lazily on first read. Assigning null makes the next read build a fresh
                // TokenResolver.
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


        #endregion Properties 

        #region Properties.Static (2) 

        private static Image ErrorImage
        {
            get
            {
                if (errorImage == null)
                {
                    // The bitmap is created once and shared by all instances and error items. The
                    // icon is disposed right after conversion because only the bitmap is kept.
                    using (Icon i = new Icon(Resources.MessageBoxError, new Size(16, 16)))
                    {
                        errorImage = i.ToBitmap();
                    }//using
                }//if

                return errorImage;
            }//get
        }

        private static Image WarningImage
        {
            get
            {
                if (warningImage == null)
                {
                    using (Icon i = new Icon(Resources.MessageBoxWarning, new Size(16, 16)))
                    {
                        warningImage = i.ToBitmap();
                    }//using
                }//if

                return warningImage;
            }//get
        }

        /// <summary>
        /// Builds one menu item per parse exception, in order. An exception whose Data has no
        /// "IsWarning" entry is shown with the error image. If the token has no parse errors, the
        /// array is empty and nothing is inserted.
        /// </summary>
        private static ToolStripMenuItem[] CreateErrorItems(TokenParserMatch token)
        {
            // Add the parsing exception messages
            Exception[] exceptions = TokenParserMatch.CreateParseErrors(token);
            ToolStripMenuItem[] items = new ToolStripMenuItem[exceptions.Length];
            for (int i = 0; i < exceptions.Length; i++)
            {
                Exception ex = exceptions[i];

                // The "IsWarning" entry, when present, is cast to bool, so it must hold a bool
                // value.
                bool isWarning = (ex.Data.Contains("IsWarning")) ? (bool)ex.Data["IsWarning"] : false;
                Image image = isWarning ? WarningImage : ErrorImage;

                ToolStripMenuItem error = new ToolStripMenuItem(ex.Message, image);
                items[i] = error;
            }//for

            return items;
        }

        #endregion Properties.Static 

        #region Delegates and Events (3) 

        /// <summary>
        /// The method that will handle the ResolveTokens event
        /// </summary>
        public event EventHandler<ResolveTokensEventArgs> ResolveTokens;

        /// <summary>
        /// The method that will handle the GoToDefinition event
        /// </summary>
        public event EventHandler<EventArgs<TokenParserMatch>> GoToDefinition;

        /// <summary>
        /// The method that will handle the ShowTokenEditor event
        /// </summary>
        public event EventHandler<HandledEventArgs<TokenParserMatch>> ShowTokenEditor;

        #endregion Delegates and Events 

        /// <summary>
        /// Destroys the token cache, forcing the tokens to be regenerated
        /// </summary>
        public void ResetTokenCache()
        {
            // Both caches are cleared together, so the next read of either Tokens or
            // CustomTokenNames raises ResolveTokens and refills both.
            tokenCache = null;
            customTokenCache = null;
        }
    }
}
