/*
 * Text box that checks the metadata tokens found by its base class against token lists supplied by
 * ResolveTokens handlers. The Tokens and CustomTokenNames getters raise ResolveTokens. While
 * CacheTokens is true, they keep both returned arrays in shared fields, so later reads skip the
 * event until ResetTokenCache clears them. OnValidateToken, called by the base for each parsed
 * token, reads those getters to decide whether the token is valid.
 */
namespace Obnevio.Metadata.UI
{
    using System;
    using System.ComponentModel;
    using System.Security;
    using System.Windows.Forms;

    public class TokenTextBox : TokenTextBoxBase
    {
        #region events

        /// <summary>
        /// Raised by OnResolveTokens whenever a token list is needed and not cached; handlers fill
        /// Tokens and CustomTokens on the event args.
        /// </summary>
        public event EventHandler<Obnevio.Metadata.ResolveTokensEventArgs> ResolveTokens;

        #endregion events

        #region properties

        /// <summary>
        /// When false, every read of Tokens or CustomTokenNames raises ResolveTokens again and
        /// nothing is stored.
        /// </summary>
        private bool cacheTokens = true;
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool CacheTokens
        {
            get { return this.cacheTokens; }
            set { this.cacheTokens = value; }
        }

        private string[] tokenCache;
        private string[] customTokenCache;
        [Browsable(false)]
        public virtual string[] Tokens
        {
            get
            {
                // Either getter fills both caches, so once one of them runs with caching on, the
                // other returns its cached array without raising the event.
                if ((this.tokenCache == null) || this.cacheTokens == false)
                {
                    Obnevio.Metadata.ResolveTokensEventArgs e = new Obnevio.Metadata.ResolveTokensEventArgs();
                    OnResolveTokens(e);

                    if (this.cacheTokens)
                    {
                        // Null lists become empty arrays so the cache is non-null and the event is
                        // not raised again for handlers that supplied nothing; with caching off, a
                        // null from the handler is returned as is.
                        if (e.Tokens == null)
                            e.Tokens = new string[] { };
                        if (e.CustomTokens == null)
                            e.CustomTokens = new string[] { };
                        this.tokenCache = e.Tokens;
                        this.customTokenCache = e.CustomTokens;
                    }
                    return e.Tokens;
                }
                else
                    return this.tokenCache;
            }
        }

        public virtual string[] CustomTokenNames
        {
            get
            {
                if ((this.customTokenCache == null) || this.cacheTokens == false)
                {
                    Obnevio.Metadata.ResolveTokensEventArgs e = new Obnevio.Metadata.ResolveTokensEventArgs();
                    OnResolveTokens(e);

                    if (this.cacheTokens)
                    {
                        if (e.Tokens == null)
                            e.Tokens = new string[] { };
                        if (e.CustomTokens == null)
                            e.CustomTokens = new string[] { };
                        this.tokenCache = e.Tokens;
                        this.customTokenCache = e.CustomTokens;
                    }
                    return e.CustomTokens;
                }
                else
                    return this.customTokenCache;
            }
        }

        private Obnevio.Metadata.Token.TokenResolver tokenResolver;
        public Obnevio.Metadata.Token.TokenResolver TokenResolver
        {
            get
            {
                if (this.tokenResolver == null)
                    this.tokenResolver = new Obnevio.Metadata.Token.TokenResolver();
                return this.tokenResolver;
            }
            set { this.tokenResolver = value; }
        }

        #endregion properties

        #region other members

        public TokenTextBox()
        {
        }

        /// <summary>
        /// Clearing both fields makes the next read of either list raise ResolveTokens again.
        /// </summary>
        public void ResetTokenCache()
        {
            this.tokenCache = null;
            this.customTokenCache = null;
        }

        protected virtual void OnResolveTokens(Obnevio.Metadata.ResolveTokensEventArgs e)
        {
            // With no handlers the args keep their defaults, so with caching on both lists come
            // back as empty arrays.
            if (this.ResolveTokens != null)
                this.ResolveTokens(this, e);
        }

        protected override void OnValidateToken(Obnevio.Metadata.ValidateTokenEventArgs e)
        {
            // The base call raises ValidateToken; any IsValid a handler sets there is overwritten
            // by the checks below.
            base.OnValidateToken(e);

            // syntactically incorrect tokens are marked as invalid
            if (e.Token.HasError == true)
            {
                e.IsValid = false;
                return;
            }
            e.IsValid = false;

            // custom tokens are valid when their name is one of the known custom token names
            if (e.Token.IsCustomToken)
            {
                // Custom token names are matched against the token's CustomTokenName with an
                // invariant-culture, case-insensitive comparison; the first match accepts the
                // token.
                string[] customTokens = this.CustomTokenNames;
                if (customTokens != null)
                {
                    foreach (string customToken in customTokens)
                    {
                        if (String.Equals(customToken, e.Token.CustomTokenName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            e.IsValid = true;
                            return;
                        }
                    }
                }
            }

            // test the token name against the internal token cache (tokens are non-case-sensitive, so we use
            // String.Equals)
            if (this.Tokens != null && e.Token != null)
            {
                // Each non-empty key is compared ordinally, ignoring case, with the token's
                // DisplayText; the loop stops at the first match.
                foreach (string key in this.Tokens)
                {
                    if (key != null && key.Length > 0)
                        e.IsValid |= key.Equals(e.Token.DisplayText, StringComparison.OrdinalIgnoreCase);

                    if (e.IsValid)
                        break;
                }

                if (!e.IsValid)
                {
                    // A token whose TokenName is Parent, in any casing, is accepted even when no
                    // key matched.
                    if (String.Equals(e.Token.TokenName, "Parent", StringComparison.OrdinalIgnoreCase) == true)
                        e.IsValid = true;
                }
            }
        }

        /// <summary>
        /// EndIndex is inclusive: for Text "ab{x}cd" with StartIndex 2 and EndIndex 4, prefix is
        /// "ab" and suffix is Substring(5, 2), "cd"; the replacement text is then selected.
        /// </summary>
        private void ReplaceToken(Obnevio.Metadata.Token.TokenParserMatch token, string replacementText)
        {
            string prefix = this.Text.Substring(0, token.StartIndex);
            string suffix = this.Text.Substring(token.EndIndex + 1, this.Text.Length - token.EndIndex - 1);
            this.Text = prefix + replacementText + suffix;
            this.SelectionStart = token.StartIndex;
            this.SelectionLength = replacementText.Length;
        }

        #endregion other members
    }
}
