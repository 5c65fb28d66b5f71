using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Collections;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// Acts as an intermediary for handling Find and Replace operations within a Backend.
    /// </summary>
    public abstract class FindReplaceManager<T> : IFindReplaceManager<T>, IFindReplaceRequestHandler
    {
        private FindReplaceControl findControl;
        private FindResultsControl resultsControl;
        private IFindReplaceEngine<T> engine;
        private FindResultsCollection cachedResults;
        private Pair<FindReplaceSource, FindResult> startingResult;
        private bool contentHasChangedSinceFind = false;
        private bool doingFind = false;
        private Pair<FindReplaceSource, FindResult> prevResult;

        /// <summary>
        /// Performs the GoTo operation on the specified result of the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="result">The result.</param>
        protected abstract void GoToResult(FindReplaceSource source, FindResult result);

        /// <summary>
        /// Bookmarks all of the specified results.
        /// </summary>
        /// <param name="results">The results.</param>
        protected abstract void BookmarkAll(FindResultsCollection results);

        /// <summary>
        /// Gets the path of the current source active in the backend.
        /// </summary>
        /// <value>
        /// The path of the current source active in the backend.
        /// </value>
        protected abstract string CurrentSourcePath { get; }

        /// <summary>
        /// Gets the current index.
        /// </summary>
        /// <value>
        /// The current index.
        /// </value>
        protected abstract int CurrentIndex { get; }

        /// <summary>
        /// Gets the length of the current selection in the backend's current source.
        /// </summary>
        /// <value>The length of the current selection in the backend.</value>
        protected abstract int CurrentSelectionLength { get; }

        /// <summary>
        /// Creates the specified find replace engine.
        /// </summary>
        /// <returns>A new <see cref="IFindReplaceEngine{T}"/> for the backend's scope.</returns>
        protected abstract IFindReplaceEngine<T> CreateEngine();

        /// <summary>
        /// Creates the find control.
        /// </summary>
        /// <returns></returns>
        protected abstract FindReplaceControl CreateFindControl();

        /// <summary>
        /// Creates the results control.
        /// </summary>
        /// <returns></returns>
        protected abstract FindResultsControl CreateResultsControl();

        /// <summary>
        /// Replaces the text of the specified result with the specified replacement text.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="result">The result.</param>
        /// <param name="replaceText">The replacement text.</param>
        protected abstract void DoTextReplacement(FindReplaceSource source, FindResult result, string replaceText);

        /// <summary>
        /// Initializes a new instance of the <see cref="FindReplaceManager{T}"/> class.
        /// </summary>
        public FindReplaceManager()
        {
            // These are virtual calls made from the base constructor, so overrides run before the
            // derived class's own constructor body and fields.
            engine = CreateEngine();
            if (engine != null)
            {
                engine.AvailableScopesChanged += new EventHandler<EventArgs<T[]>>(Engine_AvailableScopesChanged);
            }
            findControl = CreateFindControl();
            resultsControl = CreateResultsControl();
        }

        /// <summary>
        /// Gets the find control.
        /// </summary>
        /// <value>The find control.</value>
        public FindReplaceControl FindControl
        {
            get { return findControl; }
        }

        /// <summary>
        /// Gets the results control.
        /// </summary>
        /// <value>The results control.</value>
        public FindResultsControl ResultsControl
        {
            get { return resultsControl; }
        }

        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <value>The engine.</value>
        public IFindReplaceEngine<T> Engine
        {
            get { return engine; }
        }

        /// <summary>
        /// Gets the next result.
        /// </summary>
        /// <returns>A <see cref="Pair{FindReplaceSource, FindResult}"/> represeting the next source and result.</returns>
        private Pair<FindReplaceSource, FindResult> GetNextResult()
        {
            Pair<FindReplaceSource, FindResult> nextResult = null;
            bool searchUp = findControl.FindOptions.SearchUp;

            // get the current source path and index
            string currentSourcePath = CurrentSourcePath;
            int currentIndex = CurrentIndex;
            int currentSelectionLength = CurrentSelectionLength;

            // This copies the path-sorted sources and reverses them when searching upward, so the
            // loop always walks in the search direction.
            List<FindReplaceSource> searchSources = new List<FindReplaceSource>(cachedResults);
            if (searchUp)
            {
                searchSources.Reverse();
            }
            if (!string.IsNullOrEmpty(currentSourcePath) && currentIndex >= 0)  //If there is an active document and selection index
            {
                foreach (FindReplaceSource source in searchSources)
                {
                    // The culture-sensitive path comparison must match FindResultsCollection's
                    // ordering, or sources would be skipped or revisited.
                    int compare = source.Path.CompareTo(currentSourcePath);
                    if (!searchUp && (compare >= 0) || searchUp && (compare <= 0)) //we want to search downward from the current doc
                    {
                        if (compare == 0) //if this is the current doc, some additional cahecks
                        {
                            // copy the results of this source and iterate them
                            List<FindResult> results = new List<FindResult>(source.Results);
                            if (searchUp)
                            {
                                results.Reverse();
                            }
                            foreach (FindResult result in results)
                            {
                                // Going down, a match starting at the caret counts. Going up, the
                                // match must start before the selection start, taken as caret
                                // minus selection length, so the currently selected match is not
                                // found again.
                                if ((!searchUp && result.Index >= currentIndex) || (searchUp && result.Index < currentIndex - currentSelectionLength)) //if we want the result before or after the match index, dependinugn on direction
                                {
                                    nextResult = new Pair<FindReplaceSource, FindResult>(source, result);
                                    break;
                                }
                            }
                        }
                        else if (source.Results.Count > 0) //if this is not the currently open doc, just take the next/previous
                        {
                            if (!searchUp)
                            {
                                nextResult = new Pair<FindReplaceSource, FindResult>(source, source.Results[0]);
                            }
                            else
                            {
                                nextResult = new Pair<FindReplaceSource, FindResult>(source, source.Results[source.Results.Count - 1]);
                            }
                        }

                        if (nextResult != null)
                        {
                            break; //we're done
                        }
                    }
                }
            }
            // When nothing lies past the caret, the search wraps to the first result, or the last
            // when searching upward.
            if (nextResult == null && cachedResults.ResultsCount > 0) //if we couldn't find the next result below the selection and there are results somewhere...
            {
                if (!searchUp)
                {
                    nextResult = cachedResults.FirstResult;
                }
                else
                {
                    nextResult = cachedResults.LastResult;
                }

                // Wrapping back into the same document means its end or start was passed.
                if (nextResult.First.Path == currentSourcePath) //if this is still the current doc, we must have passed the end of source
                {
                    OnPassedEndOfSource();
                }
            }
            return nextResult;
        }

        /// <summary>
        /// Performs the find.
        /// </summary>
        /// <returns></returns>
        private FindResultsCollection DoFind()
        {
            T scope = findControl.GetScope<T>();
            FindResultsCollection results = engine.PerformFind(findControl.FindExpression, scope, findControl.FindOptions, findControl.Summary);
            cachedResults = results;
            // The find control is marked clean so FindNext keeps reusing this cache until the
            // options or expression change.
            findControl.HasChanged = false;
            return results;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the content being searched has changed, perhaps because something other
        /// than find and replace has changed it.
        /// </summary>
        public bool ContentHasChanged
        {
            get { return contentHasChangedSinceFind; }
            set 
            {
                // We're doing something in the backend as part of the search, so 
                // it's OK for the content to have 'changed', so we don't want to set this flag to true
                if (!value || !doingFind)
                {
                    contentHasChangedSinceFind = value;
                }
            }
        }

        /// <summary>
        /// Finds the next result.
        /// </summary>
        /// <returns>A <see cref="Pair{FindReplaceSource, FindResult}"/> representing the next source and result.</returns>
        protected virtual Pair<FindReplaceSource, FindResult> FindNext()
        {
            if (findControl.HasChanged || ContentHasChanged)
            {
                // A fresh search resets startingResult, so wrap-around detection starts counting
                // again from the next match.
                cachedResults = DoFind();
                ContentHasChanged = false;
                startingResult = null;
            }
            if (!string.IsNullOrEmpty(cachedResults.ErrorMessage))
            {
                resultsControl.ReportResults(cachedResults);
                // The error is shown in the results panel first, then raised to the caller.
                throw new Exception(cachedResults.ErrorMessage);
            }
            Pair<FindReplaceSource, FindResult> nextResult = GetNextResult();
            if (nextResult != null)
            {
                if (startingResult == null)
                {
                    startingResult = nextResult;
                }
                else if (startingResult.First == nextResult.First && startingResult.Second == nextResult.Second)
                {
                    OnPassedFindStart();
                }
                // The flag marks the jump to the result as part of the find, so ContentHasChanged
                // and ResetReplaceResult ignore the change it makes.
                doingFind = true;
                GoToResult(nextResult.First, nextResult.Second);
                doingFind = false;
                prevResult = nextResult;
            }
            else
            {
                OnTextNotFound();
            }
            return nextResult;
        }

        /// <summary>
        /// Finds all results.
        /// </summary>
        /// <returns>The results of the find operation.</returns>
        protected virtual FindResultsCollection FindAll()
        {
            FindResultsCollection results = DoFind();
            resultsControl.ReportResults(results);
            return results;
        }

        /// <summary>
        /// Bookmarks all results.
        /// </summary>
        protected virtual void BookmarkAll()
        {
            FindResultsCollection results = DoFind();
            BookmarkAll(results);
        }

        protected void ResetReplaceResult()
        {
            // Changes made by the find itself keep the pending replace target. Any other change
            // clears it, so a later Replace does not write to a position that may be stale.
            if (!doingFind)
            {
                prevResult = null;
            }
        }

        /// <summary>
        /// Replaces the next result.
        /// </summary>
        protected virtual void Replace()
        {
            if (prevResult != null)
            {
                FindReplaceSource source = prevResult.First;
                FindResult result = prevResult.Second;
                string replaceText = FindControl.ReplaceExpression;

                // This replaces the match found by the last FindNext, not whatever is currently
                // selected.
                DoTextReplacement(source, result, replaceText);

                // Update all the indocies of the results in the doc.
                int indexDiff = replaceText.Length - result.Length;
                foreach (FindResult r in source.Results)
                {
                    if (r != result && r.Index >= result.Index + result.Length)
                    {
                        r.Index += indexDiff;
                    }
                }
            }
            // FindNext always runs afterwards, so the first Replace with nothing pending only
            // finds the next match and replaces nothing.
            FindNext();
        }

        /// <summary>
        /// Replaces all results.
        /// </summary>
        /// <returns>The results of the operation.</returns>
        protected virtual ReplaceResultsCollection ReplaceAll()
        {
            T scope = findControl.GetScope<T>();
            // This goes straight to the engine. It does not update cachedResults or the results
            // panel.
            return engine.PerformReplace(findControl.FindExpression, scope, findControl.FindOptions, findControl.ReplaceExpression);
        }

        /// <summary>
        /// Handles the AvailableScopesChanged event of the Engine control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Engine_AvailableScopesChanged(object sender, Obnevio.EventArgs<T[]> e)
        {
            OnAvailableScopesChanged(e.Value);
        }

        /// <summary>
        /// Called when [available scopes changed].
        /// </summary>
        protected virtual void OnAvailableScopesChanged(T[] scopes)
        {
            findControl.SetScopes<T>(scopes);
        }

        /// <summary>
        /// Called when [passed end of source].
        /// </summary>
        protected virtual void OnPassedEndOfSource()
        {
        }

        /// <summary>
        /// Called when [passed find start].
        /// </summary>
        protected virtual void OnPassedFindStart()
        {
        }

        /// <summary>
        /// Called when [text not found].
        /// </summary>
        protected virtual void OnTextNotFound()
        {
        }

        #region IFindReplaceRequestHandler Members

        void IFindReplaceRequestHandler.OnFindNext()
        {
            FindNext();
        }

        void IFindReplaceRequestHandler.OnFindAll()
        {
            FindAll();
        }

        void IFindReplaceRequestHandler.OnBookmarkAll()
        {
            BookmarkAll();
        }

        void IFindReplaceRequestHandler.OnReplace()
        {
            Replace();
        }

        void IFindReplaceRequestHandler.OnReplaceAll()
        {
            ReplaceAll();
        }
        #endregion
    }

}
