/*
 * Runs find and replace over sets of text sources using .NET regular expressions. Handlers of two
 * events supply the available scopes and the sources in each scope. PerformFind and PerformReplace
 * both go through PerformFindInternal first. That step turns plain-text, wildcard or regex input
 * into one pattern, can limit it to whole words, derives the regex options, and drops sources
 * outside the extension filter. Find records each match as a FindResult on its source and keeps
 * the sources that have hits. Replace produces new content and a match count for each source. The
 * lists of symbols offered for insertion are built once and then cached.
 */
using System;

namespace Obnevio.UI.FindReplace
{
    public class RegexEngine<T> : Engine<T>
    {
        private InsertionSymbol[] supportedRegexSymbols;
        private InsertionSymbol[] supportedWildcardSymbols;
        public event EventHandler<ResolveAvailableScopesEventArgs> ResolveAvailableScopes;
        public event EventHandler<ResolveScopeEventArgs> ResolveScope;

        public RegexEngine() : base()
        {
        }

        /// <summary>
        /// The sources come entirely from ResolveScope handlers, so with no handler attached the
        /// result is null.
        /// </summary>
        public sealed override FindReplaceSource[] GetSourcesForScope(T scope)
        {
            return this.OnResolveScope(scope);
        }

        /// <summary>
        /// Wildcards take precedence over the regex flag. Plain text is escaped so that characters
        /// such as '.' match literally. The whole-word wrapper is added only after this, so it is
        /// always applied to regex syntax.
        /// </summary>
        private void PerformFindInternal(ref string findExpression, FindOptions options, FindReplaceSource[] rawSources, out FindReplaceSource[] sources, out System.Text.RegularExpressions.RegexOptions regexOptions)
        {
            regexOptions = this.TranslateOptions(options);
            if (options.UseWildcards)
            {
                findExpression = this.TranslateWildcardsToRegex(findExpression);
            }
            else if (!options.UseRegularExpressions)
            {
                findExpression = System.Text.RegularExpressions.Regex.Escape(findExpression);
            }
            if (options.MatchWholeWord)
            {
                // The search text becomes group 1 so PerformFind reports only the word, not a
                // trailing newline. Example: "cat" becomes "\b(cat)(?=\b|\n|\r)".
                findExpression = string.Format("\\b({0})(?=\\b|\\n|\\r)", findExpression);
            }

            // ExtensionFilter is a semicolon-separated list such as ".cs;.txt". Entries are
            // compared case-sensitively with Path.GetExtension output, so they need the leading
            // dot. An empty filter, or one made only of separators, leaves the list empty and lets
            // every source through.
            System.Collections.Generic.List<string> extensions = new System.Collections.Generic.List<string>();
            if (options.ExtensionFilter != null)
            {
                extensions.AddRange(options.ExtensionFilter.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
            System.Collections.Generic.List<FindReplaceSource> findReplaceSources = new System.Collections.Generic.List<FindReplaceSource>();
            foreach (FindReplaceSource source in rawSources)
            {
                if (extensions.Count > 0 && !extensions.Contains(System.IO.Path.GetExtension(source.Path)))
                {
                    continue;
                }
                findReplaceSources.Add(source);
            }
            sources = findReplaceSources.ToArray();
        }

        public sealed override FindResultsCollection PerformFind(string findExpression, FindReplaceSource[] rawSources, FindOptions options, string summary)
        {
            FindResultsCollection results = new FindResultsCollection();
            results.FindSummary = summary;
            // This counts every raw source, including those the extension filter removes later.
            results.FilesSearchedCount = rawSources.Length;

            System.Text.RegularExpressions.RegexOptions regexOptions;
            FindReplaceSource[] sources;
            string unmodifiedFindExpression = findExpression;
            // Any exception raised while building the pattern or filtering is reported through
            // ErrorMessage rather than thrown, and an empty result set is returned.
            try
            {
                this.PerformFindInternal(ref findExpression, options, rawSources, out sources, out regexOptions);
            }
            catch (Exception ex)
            {
                results.ErrorMessage = ex.Message;
                return results;
            }
            foreach (FindReplaceSource source in sources)
            {
                try
                {
                    // match the regex to the source
                    System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(source.Content.Replace(Environment.NewLine, "\n"), findExpression, regexOptions);

                    // loop through matches and create find result for each
                    System.Text.RegularExpressions.Group matchGroup;
                    foreach (System.Text.RegularExpressions.Match match in matches)
                    {
                        // When the pattern has capture groups, group 1 is reported instead of the
                        // whole match. With MatchWholeWord that group is the word itself. Example:
                        // matching "cat" as a whole word in "a cat\n" reports "cat" at index 2
                        // with length 3.
                        matchGroup = match.Groups.Count > 1 ? match.Groups[1] : match.Groups[0];
                        source.Add(new FindResult(source.Key, matchGroup.Value, source.ContentOffset + matchGroup.Index, matchGroup.Length));
                    }
                    // Sources with no matches are left out of the collection.
                    if (source.Results.Count > 0)
                    {
                        results.Add(source);
                    }
                }
                catch (Exception ex)
                {
                    string exceptionMessage = ex.Message;
                    // The regex parser's message is cut to the text after its last hyphen. For
                    // example, parsing "a(" - Not enough )'s. becomes Not enough )'s.
                    if (exceptionMessage.StartsWith("parsing") && exceptionMessage.Contains("-"))
                    {
                        exceptionMessage = exceptionMessage.Substring(exceptionMessage.LastIndexOf('-') + 1).Trim();
                    }
                    // The error shows the expression as the user typed it, before any escaping,
                    // wildcard translation or whole-word wrapping.
                    results.ErrorMessage = string.Format(Obnevio.Resource.FindResultsSummary_InvalidRegex, unmodifiedFindExpression, exceptionMessage);
                    // The loop stops at the first error. Sources added to the results before it
                    // are kept.
                    break;
                }
            }

            return results;
        }

        public sealed override ReplaceResultsCollection PerformReplace(string findExpression, FindReplaceSource[] rawSources, FindOptions options, string replaceExpression)
        {
            ReplaceResultsCollection results = new ReplaceResultsCollection();
            System.Text.RegularExpressions.RegexOptions regexOptions;
            FindReplaceSource[] sources;
            // Unlike PerformFind, this call is not wrapped, so failures while building the pattern
            // reach the caller.
            this.PerformFindInternal(ref findExpression, options, rawSources, out sources, out regexOptions);

            foreach (FindReplaceSource source in sources)
            {
                // The pattern runs twice on each source, once to count and once to replace, both
                // on the raw content without newline collapsing. Every filtered source is added,
                // even with zero matches, in which case its new content equals the old.
                int count = System.Text.RegularExpressions.Regex.Matches(source.Content, findExpression, regexOptions).Count;
                string newContent = System.Text.RegularExpressions.Regex.Replace(source.Content, findExpression, replaceExpression, regexOptions);
                results.Add(source, newContent, count);
            }

            return results;
        }

        public sealed override InsertionSymbol[] SupportedRegexSymbols
        {
            get
            {
                // The list is built on first access and reused afterwards. The wildcard list below
                // follows the same pattern.
                if (this.supportedRegexSymbols == null)
                {
                    supportedRegexSymbols = this.GetRegexSymbols().ToArray();
                }
                return this.supportedRegexSymbols;
            }
        }

        public sealed override InsertionSymbol[] SupportedWildcardSymbols
        {
            get
            {
                if (this.supportedWildcardSymbols == null)
                {
                    supportedWildcardSymbols = this.GetWildcardSymbols().ToArray();
                }
                return this.supportedWildcardSymbols;
            }
        }

        /// <summary>
        /// <para>Turns relevant options into a regex-friendly format (IgnoreCase or Singleline)</para>
        /// </summary>
        protected System.Text.RegularExpressions.RegexOptions TranslateOptions(FindOptions options)
        {
            // Singleline is always set, so '.' and the '.*' made from the wildcard '*' also match
            // across line breaks. IgnoreCase is added unless MatchCase is set.
            System.Text.RegularExpressions.RegexOptions regexOptions = System.Text.RegularExpressions.RegexOptions.Singleline;
            if (!options.MatchCase)
            {
                regexOptions |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            }
            return regexOptions;
        }

        /// <summary>
        /// <para>Translates typical wildcards to an equivalent regular expression</para>
        /// </summary>
        protected string TranslateWildcardsToRegex(string findExpression)
        {
            // Backslashes are doubled first so that a backslash in wildcard text stays literal.
            System.Text.StringBuilder builder = new System.Text.StringBuilder(findExpression.Replace("\\", "\\\\"));
            if (findExpression.Contains("*"))
            {
                // Example: "a*b?#" becomes "a.*b?#", then "a.*b.#", then "a.*b.\d". The '#' step
                // comes after the backslash doubling, so the '\d' it inserts keeps its single
                // backslash.
                this.ReplaceWildcard(builder, "*", ".*");
            }
            if (findExpression.Contains("[!"))
            {
                // A negated wildcard class becomes a regex negated class, so "[!abc]" becomes
                // "[^abc]".
                this.ReplaceWildcard(builder, "[!", "[^");
            }
            if (findExpression.Contains("?"))
            {
                this.ReplaceWildcard(builder, "?", ".");
            }
            if (findExpression.Contains("#"))
            {
                this.ReplaceWildcard(builder, "#", "\\d");
            }

            return builder.ToString();
        }

        /// <summary>
        /// <para>Replaces a wildcard with a regular expression replacement.</para>
        /// <para>The values of pattern and replacement match the progression of GetWildcardSymbols()</para>
        /// </summary>
        protected virtual void ReplaceWildcard(System.Text.StringBuilder findExpression, string pattern, string replacement)
        {
            // Every occurrence is replaced in place. Overrides can change how each wildcard maps
            // to regex.
            findExpression.Replace(pattern, replacement);
        }

        protected virtual FindReplaceSource[] OnResolveScope(T scope)
        {
            // Handlers fill in args.Sources. With no handler, or one that sets nothing, the result
            // is null. With several handlers, the last value set wins.
            ResolveScopeEventArgs args = new ResolveScopeEventArgs(scope);
            if (ResolveScope != null)
            {
                ResolveScope(this, args);
            }
            return args.Sources;
        }

        public override T[] AvailableScopes
        {
            get
            {
                // Nothing is cached here, so each read raises ResolveAvailableScopes again.
                return this.OnResolveAvailableScopes();
            }
        }

        protected virtual T[] OnResolveAvailableScopes()
        {
            ResolveAvailableScopesEventArgs args = new ResolveAvailableScopesEventArgs();
            if (ResolveAvailableScopes != null)
            {
                ResolveAvailableScopes(this, args);
            }
            // As with scopes, the result is null unless a handler sets AvailableScopes.
            return args.AvailableScopes;
        }

        /// <summary>
        /// InsertIndex is the caret position inside the inserted text. For example, "[^]" with
        /// index 2 puts the caret between '^' and ']', and its display value "[^ ]" shows the gap.
        /// Entries are listed in display order, not key order.
        /// </summary>
        protected System.Collections.Generic.List<InsertionSymbol> GetRegexSymbols()
        {
            return new System.Collections.Generic.List<InsertionSymbol>()
			{new InsertionSymbol(1, Obnevio.Resource.RegExpCharClasses1, Obnevio.Resource.RegExpCharacterClasses, ".", 1), new InsertionSymbol(2, Obnevio.Resource.RegExpCharClasses2, Obnevio.Resource.RegExpCharacterClasses, "[]", 1, "[ ]", InsertionSymbol.ContentHandling.Enwrap), new InsertionSymbol(35, Obnevio.Resource.RegExGroupingConstructs1, Obnevio.Resource.RegExpCharacterClasses, "()", 1, "( )", InsertionSymbol.ContentHandling.Enwrap), new InsertionSymbol(3, Obnevio.Resource.RegExpCharClasses3, Obnevio.Resource.RegExpCharacterClasses, "[^]", 2, "[^ ]", InsertionSymbol.ContentHandling.Enwrap), new InsertionSymbol(4, Obnevio.Resource.RegExpCharClasses4, Obnevio.Resource.RegExpCharacterClasses, "-", 1), new InsertionSymbol(5, Obnevio.Resource.RegExpCharClasses5, Obnevio.Resource.RegExpCharacterClasses, "\\p{}", 3, InsertionSymbol.ContentHandling.Enwrap), new InsertionSymbol(6, Obnevio.Resource.RegExpCharClasses6, Obnevio.Resource.RegExpCharacterClasses, "\\P{}", 3, InsertionSymbol.ContentHandling.Enwrap), new InsertionSymbol(7, Obnevio.Resource.RegExpCharClasses7, Obnevio.Resource.RegExpCharacterClasses, "\\w", 2), new InsertionSymbol(8, Obnevio.Resource.RegExpCharClasses8, Obnevio.Resource.RegExpCharacterClasses, "\\W", 2), new InsertionSymbol(9, Obnevio.Resource.RegExpCharClasses9, Obnevio.Resource.RegExpCharacterClasses, "\\s", 2), new InsertionSymbol(10, Obnevio.Resource.RegExpCharClasses10, Obnevio.Resource.RegExpCharacterClasses, "\\S", 2), new InsertionSymbol(11, Obnevio.Resource.RegExpCharClasses11, Obnevio.Resource.RegExpCharacterClasses, "\\d", 2), new InsertionSymbol(12, Obnevio.Resource.RegExpCharClasses12, Obnevio.Resource.RegExpCharacterClasses, "\\D", 2), new InsertionSymbol(13, Obnevio.Resource.RegExpQuantifiers1, Obnevio.Resource.RegExpQuantifiers, "*", 1, InsertionSymbol.ContentHandling.GroupAndAppend), new InsertionSymbol(14, Obnevio.Resource.RegExpQuantifiers2, Obnevio.Resource.RegExpQuantifiers, "+", 1, InsertionSymbol.ContentHandling.GroupAndAppend), new InsertionSymbol(15, Obnevio.Resource.RegExpQuantifiers3, Obnevio.Resource.RegExpQuantifiers, "?", 1, InsertionSymbol.ContentHandling.GroupAndAppend), new InsertionSymbol(16, Obnevio.Resource.RegExpQuantifiers4, Obnevio.Resource.RegExpQuantifiers, "{n}", 2, InsertionSymbol.ContentHandling.Append), new InsertionSymbol(17, Obnevio.Resource.RegExpQuantifiers5, Obnevio.Resource.RegExpQuantifiers, "{n,}", 2, InsertionSymbol.ContentHandling.Append), new InsertionSymbol(18, Obnevio.Resource.RegExpQuantifiers6, Obnevio.Resource.RegExpQuantifiers, "{n,m}", 4, InsertionSymbol.ContentHandling.Append), new InsertionSymbol(19, Obnevio.Resource.RegExpCharEscapes1, Obnevio.Resource.RegExpCharEscapes, "\\a", 2), new InsertionSymbol(20, Obnevio.Resource.RegExpMetacharacters6, Obnevio.Resource.RegExpCharEscapes, "\\b", 2), new InsertionSymbol(21, Obnevio.Resource.RegExpCharEscapes3, Obnevio.Resource.RegExpCharEscapes, "\\t", 2), new InsertionSymbol(22, Obnevio.Resource.RegExpCharEscapes4, Obnevio.Resource.RegExpCharEscapes, "\\v", 2), new InsertionSymbol(23, Obnevio.Resource.RegExpCharEscapes5, Obnevio.Resource.RegExpCharEscapes, "\\f", 2), new InsertionSymbol(24, Obnevio.Resource.RegExpCharEscapes6, Obnevio.Resource.RegExpCharEscapes, "\\n", 2), new InsertionSymbol(25, Obnevio.Resource.RegExpCharEscapes7, Obnevio.Resource.RegExpCharEscapes, "\\e", 2), new InsertionSymbol(26, Obnevio.Resource.RegExpCharEscapes8, Obnevio.Resource.RegExpCharEscapes, "\\000", 4), new InsertionSymbol(27, Obnevio.Resource.RegExpCharEscapes9, Obnevio.Resource.RegExpCharEscapes, "\\x00", 4), new InsertionSymbol(28, Obnevio.Resource.RegExpCharEscapes10, Obnevio.Resource.RegExpCharEscapes, "\\c", 2), new InsertionSymbol(29, Obnevio.Resource.RegExpMetacharacters1, Obnevio.Resource.RegExpMetacharacters, "^", 1), new InsertionSymbol(30, Obnevio.Resource.RegExpMetacharacters2, Obnevio.Resource.RegExpMetacharacters, "$", 1), new InsertionSymbol(31, Obnevio.Resource.RegExpMetacharacters3, Obnevio.Resource.RegExpMetacharacters, "\\A", 2), new InsertionSymbol(32, Obnevio.Resource.RegExpMetacharacters4, Obnevio.Resource.RegExpMetacharacters, "\\Z", 2), new InsertionSymbol(33, Obnevio.Resource.RegExpMetacharacters5, Obnevio.Resource.RegExpMetacharacters, "\\G", 2), new InsertionSymbol(33, Obnevio.Resource.RegExpAlternations1, Obnevio.Resource.RegExpAlternations, "|", 1)};
        }

        /// <summary>
        /// Wildcard symbols have no category. Their values are the forms TranslateWildcardsToRegex
        /// recognises, and "[]" passes through unchanged as a regex character class.
        /// </summary>
        protected System.Collections.Generic.List<InsertionSymbol> GetWildcardSymbols()
        {
            return new System.Collections.Generic.List<InsertionSymbol>()
			{new InsertionSymbol(1, Obnevio.Resource.WildcardCharacters1, null, "*", 1, InsertionSymbol.ContentHandling.GroupAndAppend), new InsertionSymbol(2, Obnevio.Resource.WildcardCharacters2, null, "?", 1), new InsertionSymbol(3, Obnevio.Resource.WildcardCharacters3, null, "#", 1), new InsertionSymbol(4, Obnevio.Resource.WildcardCharacters4, null, "[]", 1, "[ ]", InsertionSymbol.ContentHandling.Enwrap), new InsertionSymbol(5, Obnevio.Resource.WildcardCharacters5, null, "[!]", 2, "[! ]", InsertionSymbol.ContentHandling.Enwrap)};
        }
        /// <summary>
        /// Used by ResolveScope handlers, which read Scope and set Sources. The engine then returns
        /// Sources as is.
        /// </summary>
        public class ResolveScopeEventArgs : EventArgs
        {
            private T scope;
            private FindReplaceSource[] sources;
            public ResolveScopeEventArgs(T scope)
            {
                this.scope = scope;
            }
            public T Scope
            {
                get
                {
                    return this.scope;
                }
            }
            public FindReplaceSource[] Sources
            {
                get
                {
                    return this.sources;
                }
                set
                {
                    this.sources = value;
                }
            }
        }
        /// <summary>
        /// Used by ResolveAvailableScopes handlers, which set AvailableScopes. It stays null if no
        /// handler sets it.
        /// </summary>
        public class ResolveAvailableScopesEventArgs : EventArgs
        {
            private T[] availableScopes;
            public ResolveAvailableScopesEventArgs()
            {

            }
            public T[] AvailableScopes
            {
                get
                {
                    return availableScopes;
                }
                set
                {
                    this.availableScopes = value;
                }
            }
        }
    }
}
