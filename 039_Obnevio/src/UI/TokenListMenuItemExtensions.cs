using System;
using System.Collections.Generic;

namespace Obnevio.UI
{
    /// <summary>
    /// Arranging token menu items.
    /// </summary>
    public static class TokenListMenuItemExtensions
    {
        /// <summary>
        /// Splits the items, sorted by their text, into groups of at most maxPerGroup each, keyed
        /// by the first letters of their first and last items ("A - F"; one letter when they share it).
        /// </summary>
        public static IEnumerable<KeyValuePair<string, List<ControlWithTokens.TokenListMenuItem>>> CategorizeAlphabetically(
            this List<ControlWithTokens.TokenListMenuItem> items, int maxPerGroup)
        {
            List<ControlWithTokens.TokenListMenuItem> sorted = new List<ControlWithTokens.TokenListMenuItem>(items);
            sorted.Sort((x, y) => string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase));
            int size = Math.Max(1, maxPerGroup);
            for (int start = 0; start < sorted.Count; start += size)
            {
                List<ControlWithTokens.TokenListMenuItem> group = sorted.GetRange(start, Math.Min(size, sorted.Count - start));
                string first = FirstLetter(group[0]);
                string last = FirstLetter(group[group.Count - 1]);
                string key = string.Equals(first, last, StringComparison.CurrentCultureIgnoreCase) ? first : first + " - " + last;
                yield return new KeyValuePair<string, List<ControlWithTokens.TokenListMenuItem>>(key, group);
            }
        }

        private static string FirstLetter(ControlWithTokens.TokenListMenuItem item)
        {
            string text = item.ToString();
            return string.IsNullOrEmpty(text) ? string.Empty : text.Substring(0, 1).ToUpperInvariant();
        }
    }
}
