using System;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// Represents an engine that supports searching and replacing on sources.
    /// </summary>
    public abstract class Engine<T> : IFindReplaceEngine<T>
    {
        #region IFindReplaceEngine<T> Members

        /// <summary>
        /// Occurs when AvailableScopes has changed.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<T[]>> AvailableScopesChanged;

        /// <summary>
        /// Performs a find.
        /// </summary>
        public FindResultsCollection PerformFind(string findExpression, T scope, FindOptions options, string summary)
        {
            // Resolves the scope to its sources first, so the derived class alone decides what a
            // scope covers. The sources overload then does the actual search.
            return this.PerformFind(findExpression, GetSourcesForScope(scope), options, summary);
        }

        /// <summary>
        /// Performs a replace.
        /// </summary>
        public ReplaceResultsCollection PerformReplace(string findExpression, T scope, FindOptions options, string replaceExpression)
        {
            // Same order as the find: the scope becomes sources before the replace runs against
            // them.
            return this.PerformReplace(findExpression, GetSourcesForScope(scope), options, replaceExpression);
        }

        #endregion IFindReplaceEngine<T> Members

        /// <summary>
        /// Gets the sources for the scope.
        /// </summary>
        public abstract FindReplaceSource[] GetSourcesForScope(T scope);

        /// <summary>
        /// Performs a find.
        /// </summary>
        public abstract FindResultsCollection PerformFind(string findExpression, FindReplaceSource[] sources, FindOptions options, string summary);

        /// <summary>
        /// Performs a replace.
        /// </summary>
        public abstract ReplaceResultsCollection PerformReplace(string findExpression, FindReplaceSource[] sources, FindOptions options, string replaceExpression);

        /// <summary>
        /// Gets the regex symbols supported.
        /// </summary>
        public abstract InsertionSymbol[] SupportedRegexSymbols { get; }

        /// <summary>
        /// Gets the wildcard symbols supported.
        /// </summary>
        public abstract InsertionSymbol[] SupportedWildcardSymbols { get; }

        /// <summary>
        /// Gets the available scopes for the engine.
        /// </summary>
        /// <value>The available scopes.</value>
        public abstract T[] AvailableScopes { get; }

        /// <summary>
        /// Raises the <see cref="AvailableScopesChanged"/> event.
        /// </summary>
        protected virtual void OnAvailableScopesChanged()
        {
            // With no handlers attached, the event field is null. The arguments carry
            // AvailableScopes as it reads at the moment of raising, so derived classes should call
            // this after their scopes have changed.
            if (AvailableScopesChanged != null)
                AvailableScopesChanged(this, new Obnevio.EventArgs<T[]>(this.AvailableScopes));
        }
    }

    /// <summary>
    /// Represents the options for a find.
    /// </summary>
    public class FindOptions
    {
        #region Data Members

        /// <summary>
        /// Assigned only in the constructor, so an instance never changes after it is built.
        /// </summary>
        bool matchCase, matchWholeWord, searchUp, useWildcards, useRegularExpressions;
        string extensionFilter;

        #endregion Data Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FindOptions"/> class.
        /// </summary>
        /// <param name="matchCase"><b>true</b> if the search should be case sensitive, <b>false</b> if not.</param>
        /// <param name="matchWholeWord"><b>true</b> if the entire word must match when searching, <b>false</b> if not.</param>
        /// <param name="searchUp"><b>true</b> if the search is up, <b>false</b> if not.</param>
        /// <param name="useWildcards"><b>true</b> if the search should use wildcards, <b>false</b> if not.</param>
        /// <param name="useRegularExpressions"><b>true</b> if the search should use regular expressions, <b>false</b> if not.</param>
        /// <exception cref="System.InvalidOperationException"><b>useWildcards</b> and <b>useRegularExpressions</b> cannot both be <b>true</b>.</exception>
        public FindOptions(bool matchCase, bool matchWholeWord, bool searchUp, bool useWildcards, bool useRegularExpressions, string extensionFilter)
        {
            // Wildcards and regular expressions exclude each other. Checking here means no
            // instance can ever hold both.
            if (useWildcards && useRegularExpressions)
                throw new System.InvalidOperationException("Cannot use both wildcards and regular expressions.");

            this.matchCase = matchCase;
            this.matchWholeWord = matchWholeWord;
            this.searchUp = searchUp;
            this.useWildcards = useWildcards;
            this.useRegularExpressions = useRegularExpressions;
            // Stored as given, without checks. FindOptionsControl passes an empty string when its
            // all-files entry is selected.
            this.extensionFilter = extensionFilter;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the search is case sensitive.
        /// </summary>
        public bool MatchCase
        {
            get { return this.matchCase; }
        }

        /// <summary>
        /// Gets a value indicating whether the entire word must match during the search.
        /// </summary>
        public bool MatchWholeWord
        {
            get { return this.matchWholeWord; }
        }

        /// <summary>
        /// Gets a value indicating whether the search is going up.
        /// </summary>
        public bool SearchUp
        {
            get { return this.searchUp; }
        }

        /// <summary>
        /// Gets a value indicating whether the search should use wildcards.
        /// </summary>
        public bool UseWildcards
        {
            get { return this.useWildcards; }
        }

        /// <summary>
        /// Gets a value indicating whether to use regular expressions.
        /// </summary>
        public bool UseRegularExpressions
        {
            get { return this.useRegularExpressions; }
        }

        /// <summary>
        /// May be null or empty, since nothing here validates it.
        /// </summary>
        public string ExtensionFilter
        {
            get { return this.extensionFilter; }
        }

        #endregion Public Properties
    }
}
