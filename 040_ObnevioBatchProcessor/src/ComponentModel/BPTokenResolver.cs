using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides a method to parse incoming strings for tokens and to replace the tokens with values.
    /// </summary>
    [ComVisible(true)]
    [Guid("622FA40B-7697-4E98-8DA0-8140937539FC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BPObjects10.BPTokenResolver.1")]
    public class BPTokenResolver : TokenResolver, Interop.BPINTERFACES10Lib.IBPTokenResolver
    {
        /// <summary>
        /// A single zero-length array shared by every resolver and handed out through EmptyArray;
        /// having no elements, it cannot be altered through that reference.
        /// </summary>
        private static object[] emptyArray = new object[0];
        /// <summary>
        /// Process-wide fallback for unknown tokens, shared by every resolver. It is consulted only
        /// when the instance callback is unset or returns false.
        /// </summary>
        private static StandardTokenValueCallback defaultUnknownTokenCallback;
        /// <summary>
        /// Each constructor copies this default into the instance. Changing it later affects only
        /// resolvers created afterwards.
        /// </summary>
        private static bool globalCanRunRegex = true;
        /// <summary>
        /// Keys are always stored upper-cased invariantly by AddStandardToken, so lookups must pass
        /// an upper-cased name to match.
        /// </summary>
        private Dictionary<string, StandardTokenValueCallback> standardTokens = new Dictionary<string, StandardTokenValueCallback>();

        private StandardTokenValueCallback unknownTokenCallback;
        private CustomTokenValueCallback customTokenCallback;
        private CustomResolveTokenValueCallback customShouldResolveTokenCallback;

        /// <summary>
        /// Token manager interface
        /// </summary>
        private Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager;

        /// <summary>
        /// Token dictionary
        /// </summary>
        private TokenDictionary tokenDictionary;

        /// <summary>
        /// Throw on parse errors flag
        /// </summary>
        private bool throwOnParseErrors;

        /// <summary>
        /// Throw on parse warnings flag
        /// </summary>
        private bool throwOnParseWarnings;

        /// <summary>
        /// Custom user data
        /// </summary>
        private object userData;

        /// <summary>
        /// Run regex flag
        /// </summary>
        private bool canRunRegex;

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class.
        /// </summary>
        public BPTokenResolver()
        {
            // Registers the four built-in tokens. All of them share GetStandardTokenValue, which
            // picks the value by comparing the name.
            this.AddStandardToken(Resources.DateTimeToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.TimeToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.DateToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.ComputerToken, new StandardTokenValueCallback(this.GetStandardTokenValue));

            // Snapshot of the static default. Later changes to DefaultCanRunRegEx do not reach
            // this instance.
            this.canRunRegex = globalCanRunRegex;
            this.ConvertStringNewLinesToSpaces = false;
        }

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class with the specified token manager interface.
        /// </summary>
        /// <param name="tokenManager">Instance of the BP token manager interface.</param>
        public BPTokenResolver(Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager)
            : this()
        {
            this.tokenManager = tokenManager;
        }

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class with the specified token dictionary.
        /// </summary>
        /// <param name="tokenDictionary">Instance of the dictionary tokens.</param>
        public BPTokenResolver(TokenDictionary tokenDictionary)
            : this()
        {
            this.tokenDictionary = tokenDictionary;
        }

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class with the specified tokens.
        /// </summary>
        /// <param name="tokens">Collection of custom tokens.</param>
        public BPTokenResolver(IDictionary<string, string> tokens)
            : base(tokens)
        {
            // This constructor chains to base(tokens) instead of this(), so it repeats the
            // built-in registration and defaults of the parameterless constructor. Keep the three
            // copies in step.
            this.AddStandardToken(Resources.DateTimeToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.TimeToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.DateToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.ComputerToken, new StandardTokenValueCallback(this.GetStandardTokenValue));

            this.canRunRegex = globalCanRunRegex;
            this.ConvertStringNewLinesToSpaces = false;
        }

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class with the specified object tokens.
        /// </summary>
        /// <param name="tokens">Collection of custom tokens.</param>
        public BPTokenResolver(IDictionary<string, object> tokens)
            : base(tokens)
        {
            this.AddStandardToken(Resources.DateTimeToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.TimeToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.DateToken, new StandardTokenValueCallback(this.GetStandardTokenValue));
            this.AddStandardToken(Resources.ComputerToken, new StandardTokenValueCallback(this.GetStandardTokenValue));

            this.canRunRegex = globalCanRunRegex;
            this.ConvertStringNewLinesToSpaces = false;
        }

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class with the specified custom token culback.
        /// </summary>
        /// <param name="customTokenCallback">Delegate used to handle resolving a custom token value.</param>
        public BPTokenResolver(CustomTokenValueCallback customTokenCallback)
            : this()
        {
            this.customTokenCallback = customTokenCallback;
        }

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class with the specified collection of standard tokens.
        /// </summary>
        /// <param name="standardTokens">Collection of standard tokens with delegates to resolve the standard tokens.</param>
        public BPTokenResolver(IEnumerable<string> standardTokens)
            : this()
        {
            // A null sequence is rejected before any token is added.
            if (standardTokens == null)
            {
                throw ER.NewArgumentNullException(nameof(standardTokens));
            }

            foreach (string token in standardTokens)
            {
                // Names other than the four built-ins are recognised as tokens, but
                // GetStandardTokenValue returns false for them. ResolveTokenValue then moves on to
                // the next source.
                this.AddStandardToken(token, new StandardTokenValueCallback(this.GetStandardTokenValue));
            }
        }

        /// <summary>
        /// Initializes a new instance of the BPTokenResolver class with the specified standard token callback.
        /// </summary>
        /// <param name="standardTokens">Dictionary of tokens and callbacks.</param>
        public BPTokenResolver(IDictionary<string, StandardTokenValueCallback> standardTokens)
            : this()
        {
            if (standardTokens == null)
            {
                throw ER.NewArgumentNullException(nameof(standardTokens));
            }

            foreach (KeyValuePair<string, StandardTokenValueCallback> standardToken in standardTokens)
            {
                // Entries are upper-cased on insert, so a later name that differs only in case
                // replaces an earlier one, including a built-in.
                this.AddStandardToken(standardToken.Key, standardToken.Value);
            }
        }

        public static object[] EmptyArray => emptyArray;

        /// <summary>
        /// Gets or sets the value stating if regular exceptions can be run or not.
        /// </summary>
        public static bool DefaultCanRunRegEx
        {
            get
            {
                return globalCanRunRegex;
            }

            set
            {
                // Only resolvers constructed after this assignment pick up the new value.
                globalCanRunRegex = value;
            }
        }

        /// <summary>
        /// Gets or sets the global delegate to handle replacing the token value for unknown tokens.
        /// </summary>
        public static StandardTokenValueCallback DefaultUnknownTokenCallback
        {
            get
            {
                return defaultUnknownTokenCallback;
            }

            set
            {
                // Static and shared across all instances. Setting it changes unknown-token
                // handling for every resolver whose own callback is unset or declines.
                defaultUnknownTokenCallback = value;
            }
        }

        /// <summary>
        /// Gets or sets the delegate to handle replacing the token value for unknown tokens.
        /// </summary>
        public StandardTokenValueCallback UnknownTokenCallback
        {
            get
            {
                return this.unknownTokenCallback;
            }

            set
            {
                this.unknownTokenCallback = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom user data.
        /// </summary>
        public object UserData
        {
            get
            {
                return this.userData;
            }

            set
            {
                this.userData = value;
            }
        }

        /// <summary>
        /// Gets or sets the value stating if regular exceptions can be run or not.
        /// </summary>
        public bool CanRunRegEx
        {
            get
            {
                return this.canRunRegex;
            }

            set
            {
                this.canRunRegex = value;
            }
        }

        /// <summary>
        /// Gets or sets the value stating if errors should be thrown when resolving tokens.
        /// </summary>
        public bool ThrowOnParseErrors
        {
            get
            {
                return this.throwOnParseErrors;
            }

            set
            {
                this.throwOnParseErrors = value;
            }
        }

        /// <summary>
        /// Gets or sets if warnings should be thrown when resolving tokens.
        /// </summary>
        public bool ThrowOnParseWarnings
        {
            get
            {
                return this.throwOnParseWarnings;
            }

            set
            {
                this.throwOnParseWarnings = value;
            }
        }

        /// <summary>
        /// Gets or sets the delegate used to handle resolving a custom token value.
        /// </summary>
        public CustomTokenValueCallback CustomTokenCallback
        {
            get
            {
                return this.customTokenCallback;
            }

            set
            {
                this.customTokenCallback = value;
            }
        }

        /// <summary>
        /// Gets or sets the delegate used to handle resolving a custom token value.
        /// </summary>
        public CustomResolveTokenValueCallback CustomShouldResolveTokenCallback
        {
            get
            {
                return this.customShouldResolveTokenCallback;
            }

            set
            {
                this.customShouldResolveTokenCallback = value;
            }
        }

        /// <summary>
        /// Gets a collection of standard tokens and delegates to resolve standards tokens.
        /// </summary>
        protected ICollection<string> StandardTokens
        {
            get
            {
                // These are the upper-cased forms produced by AddStandardToken.
                return this.standardTokens.Keys;
            }
        }

        /// <summary>
        /// Determines if a given string is a token.
        /// </summary>
        /// <param name="tokenName">The name of the string to check for being a token.</param>
        /// <returns>True if the string is determined to be a token; otherwise, false.</returns>
        public bool IsToken(string tokenName)
        {
            // A null name throws here. The null match passed on means the parse error and warning
            // checks in ShouldResolveToken are skipped.
            string invariantTokenName = tokenName.ToUpperInvariant();
            return this.ShouldResolveToken(null, invariantTokenName);
        }

        /// <summary>
        /// Resolves tokens in the string with a token manager.
        /// </summary>
        /// <param name="tokenManager">Instance of a token manager.</param>
        /// <param name="input">String to parse for tokens</param>
        /// <returns>Resolved string</returns>
        string Interop.BPINTERFACES10Lib.IBPTokenResolver.ResolveTokens(Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager, string input)
        {
            // The manager passed in replaces any stored one and stays set for later calls on this
            // instance.
            this.tokenManager = tokenManager;
            return this.ResolveTokens(input);
        }

        /// <summary>
        /// Resolves tokens to an array with a token manager.
        /// </summary>
        /// <param name="tokenManager">Instance of a token manager.</param>
        /// <param name="input">String to parse for tokens</param>
        /// <returns>Resolved array</returns>
        public string[] ResolveTokensToArray(Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager, string input)
        {
            this.tokenManager = tokenManager;
            return this.ResolveTokensToArray(input);
        }
        
        /// <summary>
        /// Determines if a token should be resolved.
        /// </summary>
        /// <param name="tokenName">The name of the token in question.</param>
        /// <returns>True if the token is a standard token; otherwise, false.</returns>
        protected override bool ShouldResolveToken(TokenParserMatch match, string invariantTokenName)
        {
            bool shouldResolve = false;
            // When the custom callback returns true, its out value is the answer and no other
            // source is asked. When it returns false, the default checks below run instead.
            if (this.customShouldResolveTokenCallback != null && this.customShouldResolveTokenCallback(match, invariantTokenName, this.userData, out shouldResolve))
            {
                // Parse problems are still raised when the callback decides. Only the first
                // exception that CreateParseErrors builds is thrown.
                if (match != null && ((match.HasError && this.ThrowOnParseErrors) || (match.HasWarning && this.ThrowOnParseWarnings)))
                {
                    throw TokenParserMatch.CreateParseErrors(match)[0];
                }

                return shouldResolve;
            }
            else
            {
                if (match != null && ((match.HasError && this.ThrowOnParseErrors) || (match.HasWarning && this.ThrowOnParseWarnings)))
                {
                    throw TokenParserMatch.CreateParseErrors(match)[0];
                }

                // Only one external source is consulted: a token manager wins over a dictionary
                // when both are set. The base check runs first and short-circuits the rest.
                if (this.tokenManager != null)
                {
                    shouldResolve = base.ShouldResolveToken(match, invariantTokenName) ||
                                    this.tokenManager.IsToken(invariantTokenName) ||
                                    this.IsStandardToken(invariantTokenName);
                }
                else if (this.tokenDictionary != null)
                {
                    shouldResolve = base.ShouldResolveToken(match, invariantTokenName) ||
                                    this.tokenDictionary.ContainsToken(invariantTokenName) ||
                                    this.IsStandardToken(invariantTokenName);
                }
                else
                {
                    shouldResolve = base.ShouldResolveToken(match, invariantTokenName) || this.IsStandardToken(invariantTokenName);
                }

                return shouldResolve;
            }
        }

        /// <summary>
        /// Add a standard token to the resolver.
        /// </summary>
        /// <param name="tokenName">Name of the token.</param>
        /// <param name="valueCallback">Delegate used to resolve the token value.</param>
        protected virtual void AddStandardToken(string tokenName, StandardTokenValueCallback valueCallback)
        {
            // Names are normalised to upper-case invariant. The indexer overwrites an existing
            // entry instead of throwing on a duplicate, and a null name throws.
            this.standardTokens[tokenName.ToUpperInvariant()] = valueCallback;
        }

        /// <summary>
        /// Determines if a token name is a standard token.
        /// </summary>
        /// <param name="invariantTokenName">The name of the token in question.</param>
        /// <returns>True if the token is a standard token; otherwise, false.</returns>
        protected virtual bool IsStandardToken(string invariantTokenName)
        {
            // The name must already be upper-cased; a mixed-case name will not match.
            return this.standardTokens.ContainsKey(invariantTokenName);
        }

        /// <summary>
        /// Convert the token value for a specified token match.
        /// </summary>
        /// <param name="match">The parser match in question.</param>
        /// <param name="invariantTokenName">The token name to convert.</param>
        /// <param name="resolvedValues">The collection of resolved token values.</param>
        /// <returns>True if a token value was resolved; otherwise, false.</returns>
        protected override bool ResolveTokenValue(TokenParserMatch match, string invariantTokenName, out string[] resolvedValues)
        {
            object tokenValue = null;
            // Sources are tried in a fixed order: custom callback (custom tokens only), standard
            // token, token manager, dictionary, then base. The first that succeeds wins.
            if (match.IsCustomToken &&
                this.customTokenCallback != null &&
                this.customTokenCallback(match, invariantTokenName, this.userData, out tokenValue))
            {
                resolvedValues = this.ConvertTokenValue(match, tokenValue, TokenResolverOptions.Default);
                return true;
            }
            else if (this.IsStandardToken(invariantTokenName) && this.standardTokens[invariantTokenName](invariantTokenName, this.userData, out tokenValue))
            {
                resolvedValues = this.ConvertTokenValue(match, tokenValue, TokenResolverOptions.Default);
                return true;
            }
            else if (this.tokenManager != null)
            {
                // The manager is queried with match.TokenName as written, not the upper-cased
                // name. This branch always returns true, so the base resolver is never reached
                // while a manager is set.
                Interop.BPINTERFACES10Lib.IBPToken token = this.tokenManager.GetToken(match.TokenName);
                // Boolean-typed manager tokens are converted with
                // TokenResolverOptions.FromBool; all others use None.
                resolvedValues = this.ConvertTokenValue(match, token.TokenValueEx, token.DataType == Interop.BPINTERFACES10Lib.BPTokenDataType.bpTokenDataTypeBoolean ? TokenResolverOptions.FromBool : TokenResolverOptions.Default);
                return true;
            }
            else if (this.tokenDictionary != null)
            {
                object value = null;
                Interop.BPINTERFACES10Lib.BPTokenDataType dataType = this.tokenDictionary.GetDataType(invariantTokenName);
                bool isBooleanDataType = false;
                // A name missing from the dictionary leaves value null. It is still converted and
                // reported as resolved.
                if (this.tokenDictionary.ContainsToken(invariantTokenName))
                {
                    value = this.tokenDictionary[invariantTokenName];
                    isBooleanDataType = this.tokenDictionary.GetDataType(invariantTokenName) == Interop.BPINTERFACES10Lib.BPTokenDataType.bpTokenDataTypeBoolean;
                }

                // This branch always returns true as well, so with a dictionary set the base
                // resolver is never reached from here.
                resolvedValues = this.ConvertTokenValue(match, value, isBooleanDataType ? TokenResolverOptions.FromBool : TokenResolverOptions.Default);
                return true;
            }
            else
            {
                return base.ResolveTokenValue(match, invariantTokenName, out resolvedValues);
            }
        }

        /// <summary>
        /// Gets the resolved value of a standard token.
        /// </summary>
        /// <param name="invariantTokenName">The name of the standard token in question.</param>
        /// <param name="userData">UserData</param>
        /// <param name="tokenValue">Returned token value.</param>
        /// <returns>True if succeeded; otherwise, false.</returns>
        protected virtual bool GetStandardTokenValue(string invariantTokenName, object userData, out object tokenValue)
        {
            // Comparisons ignore case, so this works whether or not the caller upper-cased the
            // name. Date and time values are local time, formatted with the current thread
            // culture.
            if (string.Compare(invariantTokenName, Resources.DateToken, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tokenValue = DateTime.Now.ToShortDateString();
            }
            else if (string.Compare(invariantTokenName, Resources.TimeToken, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tokenValue = DateTime.Now.ToLongTimeString();
            }
            else if (string.Compare(invariantTokenName, Resources.DateTimeToken, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tokenValue = DateTime.Now.ToString();
            }
            else if (string.Compare(invariantTokenName, Resources.ComputerToken, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tokenValue = System.Environment.MachineName;
            }
            else
            {
                // Returning false lets ResolveTokenValue fall through to the token manager,
                // dictionary or base.
                tokenValue = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that regular expressions are allowed to run, if so run base method otherwise return value sent.
        /// </summary>
        /// <param name="match">Instance of the token parse match.</param>
        /// <param name="returnValue">Origional value.</param>
        /// <returns>The string that results from running the regular expression on the token value.</returns>
        protected override string RunRegularExpressionOnTokenValue(TokenParserMatch match, string returnValue)
        {
            // When regex is disabled, the value is returned unchanged and any expression attached
            // to the match is ignored.
            if (this.canRunRegex)
            {
                return base.RunRegularExpressionOnTokenValue(match, returnValue);
            }
            else
            {
                return returnValue;
            }
        }

        /// <summary>
        /// Convert an unresolved token using unknow token delegates.
        /// </summary>
        /// <param name="match">The parser match in question.</param>
        /// <param name="invariantTokenName">The token name to convert.</param>
        /// <param name="resolvedValues">The output collection of resolved token values.</param>
        /// <returns>True if a token value was resolved; otherwise, false.</returns>
        protected override bool ConvertUnresolvedToken(TokenParserMatch match, string invariantTokenName, out string[] resolvedValues)
        {
            object tokenValue = null;
            // Unknown-token callbacks get the first chance; base handling runs only if they
            // decline.
            if (this.OnUnknownToken(invariantTokenName, out tokenValue))
            {
                resolvedValues = this.ConvertTokenValue(match, tokenValue, TokenResolverOptions.Default);
                return true;
            }
            else
            {
                return base.ConvertUnresolvedToken(match, invariantTokenName, out resolvedValues);
            }
        }

        /// <summary>
        /// Gets the resolved value for an unknown token.
        /// </summary>
        /// <param name="invariantTokenName">Name of the token.</param>
        /// <param name="resolvedValue">Returned resolved token value.</param>
        /// <returns>True if the callbacks could resolved the token; otherwise, false.</returns>
        protected virtual bool OnUnknownToken(string invariantTokenName, out object resolvedValue)
        {
            // The instance callback is asked first. If it returns false, the static default is
            // asked next and its output replaces whatever the instance callback set.
            if (this.unknownTokenCallback != null &&
                this.unknownTokenCallback.Invoke(invariantTokenName, this.userData, out resolvedValue))
            {
                return true;
            }
            else if (defaultUnknownTokenCallback != null)
            {
                // The default callback's result and value are returned as they are.
                return defaultUnknownTokenCallback.Invoke(invariantTokenName, this.userData, out resolvedValue);
            }
            else
            {
                resolvedValue = null;
                return false;
            }
        }
    }
}
