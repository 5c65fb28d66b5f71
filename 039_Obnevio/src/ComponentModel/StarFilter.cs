using System;
using System.Collections.Generic;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Class used to determine if the filter words passed in by the user are contained within the name of a resource.
    /// </summary>
    public class StarFilter
    {
        /// <summary>
        /// A text matches if any one entry in startsWith, endsWith, contains or equals matches it.
        /// </summary>
        readonly List<string> startsWith = new List<string>();
        readonly List<string> endsWith = new List<string>();
        readonly List<string> contains = new List<string>();
        readonly List<string> equals = new List<string>();
        /// <summary>
        /// When this list is non-empty, every sub-filter must match the text, and the four lists
        /// above are not consulted.
        /// </summary>
        readonly List<StarFilter> subFilters = new List<StarFilter>();
        private string filter;
        private string filterSeparator;
        private bool isStarFilter;
        private bool evaluateEqualAsContains;
        private bool allowSubStarFilters;

        /// <summary>
        /// Initializes a new instance of the <see cref="StarFilter"/> class.
        /// </summary>
        /// <remarks>
        /// Uses the default separator of ';' for StarFilter.
        /// </remarks>
        /// <param name="filter">The string of words used to filter the name of a resource.</param>
        public StarFilter(string filter) : this(filter, ";") { }

        /// <summary>
        /// Initializes a new instance of the <see cref="StarFilter"/> class.
        /// </summary>
        /// <param name="filter">The string of words used to filter the name of a resource.</param>
        /// <param name="filterSeparator">A string specifying what separates different portions of a filter.</param>
        public StarFilter(string filter, string filterSeparator)
        {
            this.filterSeparator = filterSeparator;
            this.filter = filter;
            CreateFilterParts();
        }

        public bool EvaluateEqualAsContains
        {
            get { return this.evaluateEqualAsContains; }
            set { this.evaluateEqualAsContains = value; }
        }

        public bool AllowSubStarFilters
        {
            get { return this.allowSubStarFilters; }
            set
            {
                this.allowSubStarFilters = value;
                this.startsWith.Clear();
                this.endsWith.Clear();
                this.contains.Clear();
                this.equals.Clear();
                this.subFilters.Clear();
                this.isStarFilter = false;
                CreateFilterParts();
            }
        }

        /// <summary>
        /// Determines if the given string matches with this <see cref="StarFilter"/>.
        /// </summary>
        /// <param name="text">The string that is being evaluated to determine if it matches the filter.</param>
        /// <returns>True if the given string meets the criteria specified by the filter.</returns>
        public bool MatchesFilter(string text)
        {
            // Sub-filters are combined with AND and stop at the first one that fails.
            if (this.subFilters.Count > 0)
            {
                bool shouldInclude = true;
                foreach (StarFilter starFilter in this.subFilters)
                {
                    // The sub-filter constructors take no such setting, so the parent's setting is
                    // copied to each sub-filter on every call.
                    starFilter.EvaluateEqualAsContains = this.EvaluateEqualAsContains;
                    if (!(shouldInclude = (shouldInclude && starFilter.MatchesFilter(text))))
                        break;
                }
                return shouldInclude;
            }

            // Null or empty text never matches, even with a filter made only of stars.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // If the filter is just stars, then automatically accept the name
            if (this.isStarFilter)
            {
                return true;
            }

            // case insensitive comparison
            string lowerCaseText = text.ToLowerInvariant();

            // A part without stars must equal the whole text, ignoring case. With
            // EvaluateEqualAsContains set, it only has to occur somewhere in the text.
            foreach (string equal in this.equals)
            {
                if (!this.evaluateEqualAsContains)
                {
                    if (text.Equals(equal, StringComparison.OrdinalIgnoreCase))
                        return true;
                    continue;
                }

                string lowerCaseEquals = equal.ToLowerInvariant();
                if (lowerCaseText.Contains(lowerCaseEquals)) // case insensitive comparison
                    return true;
            }

            foreach (string start in this.startsWith)
            {
                if (text.StartsWith(start, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            foreach (string end in this.endsWith)
            {
                if (text.EndsWith(end, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            // Entries in contains are lowercased when the filter is parsed, so they are compared
            // against the lowercased text.
            foreach (string part in this.contains)
            {
                if (lowerCaseText.Contains(part)) // already lower case, not going to do again
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Private method that parses the filter string.  Is excecuted only once per <see cref="StarFilter"/> instance.
        /// </summary>
        private void CreateFilterParts()
        {
            // With no filter, all lists stay empty and MatchesFilter returns false for every text.
            if (string.IsNullOrEmpty(this.filter))
            {
                return;
            }

            // Fill the lists based of the filter string
            if (string.IsNullOrEmpty(this.filterSeparator))
            {
                // With no separator, the whole filter becomes one contains entry, and any stars in
                // it are taken literally.
                this.contains.Add(this.filter);
                return;
            }

            // For example, "*.doc;report*" gives an endsWith entry ".doc" and a startsWith entry
            // "report".
            string[] filters = this.filter.Split(new string[] { this.filterSeparator }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string wholePart in filters)
            {
                bool startsWithStar = false;
                bool endsWithStar = false;

                var part = wholePart;
                // Repeated stars are stripped one at a time, so "**abc*" and "*abc*" parse the
                // same way.
                while (part.StartsWith("*"))
                {
                    startsWithStar = true;
                    int count = part.IndexOf("*") + 1;
                    part = part.Substring(count, part.Length - count);
                }

                while (part.EndsWith("*"))
                {
                    endsWithStar = true;
                    int endIndex = part.LastIndexOf("*");
                    part = part.Substring(0, endIndex);
                }

                if ((part.Contains("*")) && (this.allowSubStarFilters))
                {
                    // For example, "ab*cd*ef" with no outer stars gives the sub-filters "ab*",
                    // "*cd*" and "*ef", and all three must match.
                    string[] subStarParts = part.Split(new string[] { "*" }, StringSplitOptions.RemoveEmptyEntries);
                    int subStarPartCount = subStarParts.Length;
                    if (subStarPartCount > 1)
                    {
                        //First portion of text
                        if (!startsWithStar)
                        {
                            subFilters.Add(new StarFilter(string.Format("{0}*", subStarParts[0])));
                        }
                        else
                        {
                            subFilters.Add(new StarFilter(string.Format("*{0}*", subStarParts[0])));
                        }

                        if (subStarPartCount > 2)
                        {
                            for (int i = 1; i < subStarPartCount - 1; i++)
                            {
                                subFilters.Add(new StarFilter(string.Format("*{0}*", subStarParts[i])));
                            }

                        }

                        //Last portion of text
                        if (!endsWithStar)
                        {
                            subFilters.Add(new StarFilter(string.Format("*{0}", subStarParts[subStarPartCount - 1])));
                        }
                        else
                        {
                            subFilters.Add(new StarFilter(string.Format("*{0}*", subStarParts[subStarPartCount - 1])));
                        }
                    }
                    string[] subParts = part.Split(new string[] { "*" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string subPart in subParts)
                    {
                        new StarFilter(subPart);
                    }

                }
                else
                {
                    // This is set anew for each part, so a part that is all stars (such as "*" or
                    // "**") sets it to true.
                    this.isStarFilter = string.IsNullOrEmpty(wholePart.Replace("*", string.Empty));
                    // Stars at both ends go to contains, a trailing star goes to startsWith, and a
                    // leading star goes to endsWith. A part with no star is stored unchanged in
                    // equals.
                    if (startsWithStar && endsWithStar)
                        this.contains.Add(part.ToLowerInvariant());
                    else if (endsWithStar)
                        this.startsWith.Add(part);
                    else if (startsWithStar)
                        this.endsWith.Add(part);
                    else
                        this.equals.Add(wholePart);
                }
            }
        }
    }
}
