using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// Represents a source of text that can be searched.
    /// </summary>
    public class FindReplaceSource
    {
        /// <summary>
        /// The unique key.
        /// </summary>
        private string key;
        /// <summary>
        /// The display text.
        /// </summary>
        private string display;
        /// <summary>
        /// The path to the source.
        /// </summary>
        private string path;
        /// <summary>
        /// The text content.
        /// </summary>
        private string content;
        /// <summary>
        /// Offset used to calculate the index of each found result relative to its source.
        /// </summary>
        private int contentOffset;
        /// <summary>
        /// Cached list of the results.
        /// </summary>
        private SortedList<int, FindResult> results;

        /// <summary>
        /// Initializes a new instance of the FindReplaceSource class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="display">The display.</param>
        /// <param name="path">The path.</param>
        /// <param name="content">The content.</param>
        public FindReplaceSource(string key, string display, string path, string content)
        {
            // Results are keyed by Index, so Results always comes back in ascending index order;
            // GetNextResult and FirstResult/LastResult rely on that order.
            this.results = new SortedList<int,FindResult>();
            this.key = key;
            this.display = display;
            this.path = path;
            this.content = content;
        }

        /// <summary>
        /// Initializes a new instance of the FindReplaceSource class
        /// with a content offset.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="display">The display.</param>
        /// <param name="path">The path.</param>
        /// <param name="content">The content.</param>
        /// <param name="contentOffset">The content offset.</param>
        public FindReplaceSource(string key, string display, string path, string content, int contentOffset) : this(key, display, path, content)
        {
            // The offset defaults to zero when the shorter constructor is used, meaning indices
            // are taken as relative to the start of the content.
            this.contentOffset = contentOffset;
        }

        /// <summary>
        /// Adds the specified result.
        /// </summary>
        /// <param name="result">The result.</param>
        public void Add(FindResult result)
        {
            // SortedList.Add throws ArgumentException if a result with the same Index is already
            // present, so two results may never share a start index within one source.
            results.Add(result.Index, result);
        }

        /// <summary>
        /// Gets the unique key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// Gets the display.
        /// </summary>
        /// <value>
        /// The display.
        /// </value>
        public string Name
        {
            get { return display; }
        }

        /// <summary>
        /// Gets the path to the source.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Gets the text content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public string Content
        {
            get { return content; }
        }

        /// <summary>
        /// Gets the content offset.
        /// </summary>
        /// <value>
        /// The content offset.
        /// </value>
        /// <remarks>
        /// Since each source may not contain all of a document's content,
        /// the offset is used to calculate the index of each found result.
        /// </remarks>
        public int ContentOffset
        {
            get { return contentOffset; }
        }

        /// <summary>
        /// Gets the list of found results in this source.
        /// </summary>
        /// <value>
        /// The results.
        /// </value>
        public IList<FindResult> Results
        {
            // Values is a live view of the sorted list, so results added later appear in it.
            // Changing a result's Index after adding it does not move its key or re-sort the list.
            get { return results.Values; }
        }
    }
}
