using System;
using System.Collections.Generic;
using Obnevio.Collections;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// Represents the results of a find operation.
    /// </summary>
    public class FindResultsCollection : IEnumerable<FindReplaceSource>, IComparer<FindReplaceSource>
    {
        /// <summary>
        /// Summary text for the Find operation.
        /// </summary>
        private string findSummary;
        /// <summary>
        /// Summary text for the Results of the find operation.
        /// </summary>
        private string resultsSummary;
        /// <summary>
        /// Contains the <see cref="FindReplaceSource"/> objects that represent
        /// each document in which a result is found.
        /// </summary>
        private List<FindReplaceSource> results = new List<FindReplaceSource>();
        /// <summary>
        /// The number of files searched in the find opertation.
        /// </summary>
        private int filesSearchedCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindResultsCollection"/> class.
        /// </summary>
        public FindResultsCollection()
        {
        }

        /// <summary>
        /// Adds the specified results to the collection.
        /// </summary>
        /// <param name="source">The results.</param>
        public void Add(FindReplaceSource source)
        {
            results.Add(source);
            // The whole list is re-sorted by Path on every Add, so sources are always in path
            // order. GetNextResult and FirstResult/LastResult depend on that ordering to step
            // across documents.
            results.Sort(this);
        }

        /// <summary>
        /// Returns the <see cref="FindReplaceSource"/> of the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// The <see cref="FindReplaceSource"/> object or null
        /// if no source for the specified key was found.
        /// </returns>
        public FindReplaceSource GetSourceByKey(string key)
        {
            foreach(FindReplaceSource i in results)
            {
                // Keys are compared by ordinal string equality, and the first source with a
                // matching key wins if keys repeat.
                if (i.Key == key)
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the first result.
        /// </summary>
        /// <value>
        /// The first result.
        /// </value>
        /// <remarks>
        /// Since a collection contains all of the results and each respective source,
        /// returns a pair that represents the source and its value respectively.
        /// </remarks>
        public Pair<FindReplaceSource, FindResult> FirstResult
        {
            get
            {
                if (results.Count > 0)
                {
                    // Sources with no results are skipped, so this returns the first result of the
                    // first non-empty source in path order. If no source holds a result it returns
                    // null.
                    foreach (FindReplaceSource i in results)
                    {
                        if (i.Results.Count > 0)
                        {
                            return new Pair<FindReplaceSource, FindResult>(i, i.Results[0]);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the last result.
        /// </summary>
        /// <value>
        /// The last result.
        /// </value>
        /// <remarks>
        /// Since a collection contains all of the results and each respective source,
        /// returns a pair that represents the source and its value respectively.
        /// </remarks>
        public Pair<FindReplaceSource, FindResult> LastResult
        {
            get 
            {
                if (results.Count > 0)
                {
                    // The reverse walk runs on a copy so the sorted order of the collection itself
                    // stays unchanged.
                    List<FindReplaceSource> reverse = new List<FindReplaceSource>(results);
                    reverse.Reverse();
                    foreach (FindReplaceSource i in reverse)
                    {
                        if (i.Results.Count > 0)
                        {
                            return new Pair<FindReplaceSource, FindResult>(i, i.Results[i.Results.Count - 1]);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the count of results.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        /// <remarks>
        /// The sum of the counts specified by each result in each source.
        /// </remarks>
        public int ResultsCount
        {
            get
            {
                int count = 0;
                foreach (FindReplaceSource i in results)
                {
                    // This sums over every source on each call, so the cost grows with the number
                    // of sources.
                    count += i.Results.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Gets the source count.
        /// </summary>
        /// <value>
        /// The source count.
        /// </value>
        public int SourceCount
        {
            get
            {
                return results.Count;
            }
        }

        /// <summary>
        /// Gets or sets the find summary.
        /// </summary>
        /// <value>
        /// The find summary.
        /// </value>
        public string FindSummary
        {
            get 
            {
                // A null or empty stored summary falls back to the resource default, so setting an
                // empty string cannot blank the row.
                if (string.IsNullOrEmpty(findSummary))
                {
                    return Resource.FindSummaryDefault;
                }
                return findSummary; 
            }
            set { findSummary = value; }
        }

        /// <summary>
        /// Gets or sets the results summary.
        /// </summary>
        /// <value>
        /// The results summary.
        /// </value>
        public string ResultsSummary
        {
            get 
            {
                if (string.IsNullOrEmpty(resultsSummary))
                {
                    // When no explicit summary is set, the text is rebuilt on every read from the
                    // live counts. For example, 12 results in 3 sources out of 40 files searched
                    // fills format arguments 0, 1 and 2 with 12, 3 and 40.
                    return string.Format(Resource.FindResultsSummaryFormat, ResultsCount, SourceCount, FilesSearchedCount);
                }
                return resultsSummary;
            }
            set { resultsSummary = value; }
        }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the files searched count.
        /// </summary>
        /// <value>
        /// The files searched count.
        /// </value>
        public int FilesSearchedCount
        {
            get { return filesSearchedCount; }
            set { filesSearchedCount = value; }
        }

        public IEnumerator<FindReplaceSource> GetEnumerator()
        {
            return results.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        int IComparer<FindReplaceSource>.Compare(FindReplaceSource first, FindReplaceSource second)
        {
            // This is a culture-sensitive comparison on Path and throws if the first path is null.
            // GetNextResult uses the same CompareTo, so the two orderings agree.
            return first.Path.CompareTo(second.Path);
        }
    }
}
