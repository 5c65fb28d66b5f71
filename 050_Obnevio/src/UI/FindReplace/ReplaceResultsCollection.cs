/*
 * Holds the outcome of a replace run, keyed by source: the rewritten content and the number of
 * replacements for each. Looking up an unknown source gives null content and a count of zero.
 * ResultsCount adds up the counts of all sources, and enumeration yields the sources.
 */
namespace Obnevio.UI.FindReplace
{
    public class ReplaceResultsCollection : System.Collections.Generic.IEnumerable<FindReplaceSource>
    {
        private System.Collections.Generic.Dictionary<FindReplaceSource, string> results = new System.Collections.Generic.Dictionary<FindReplaceSource, string>();
        private System.Collections.Generic.Dictionary<FindReplaceSource, int> replacementCounts = new System.Collections.Generic.Dictionary<FindReplaceSource, int>();
        public void Add(FindReplaceSource source, string newContent, int replacements)
        {
            // Adding a source equal to one already present throws from the first dictionary before
            // the count is stored. Keys are compared by FindReplaceSource's own equality.
            this.results.Add(source, newContent);
            this.replacementCounts.Add(source, replacements);
        }

        public string GetContentWithReplacement(FindReplaceSource source)
        {
            if (!this.results.ContainsKey(source))
            {
                return null;
            }
            return this.results[source];
        }

        public int GetCount(FindReplaceSource source)
        {
            if (!this.replacementCounts.ContainsKey(source))
            {
                return 0;
            }
            return this.replacementCounts[source];
        }

        /// <summary>
        /// Example: two sources with 3 and 0 replacements give 3. With no sources, the total is 0.
        /// </summary>
        public int ResultsCount
        {
            get
            {
                int count = 0;
                foreach (int replacements in this.replacementCounts.Values)
                {
                    count += replacements;
                }
                return count;
            }
        }

        #region IEnumerable Members

        public System.Collections.Generic.IEnumerator<FindReplaceSource> GetEnumerator()
        {
            return this.results.Keys.GetEnumerator();
        }

        #endregion IEnumerable Members

        #region IEnumerable Members

        /// <summary>
        /// The non-generic enumerator hands off to the generic one, so both yield the same sources.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion IEnumerable Members
    }
}
