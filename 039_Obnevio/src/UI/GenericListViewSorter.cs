namespace Obnevio.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    /// <summary>
    /// GenericListViewSorter
    /// </summary>
    public class GenericListViewSorter : IComparer
    {
        private IComparer innerComparer;
        private ListView listView;

        /// <summary>
        /// The set drops a repeated column, so equal primary and secondary columns compare one
        /// column only.
        /// </summary>
        private HashSet<int> columns = new HashSet<int>();
        private int multiplier = 1;
        private bool sortByTagThenText = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericListViewSorter"/> class.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <param name="primaryColumn">The primary column.</param>
        /// <param name="secondaryColumn">The secondary column.</param>
        public GenericListViewSorter(ListView listView, int primaryColumn, int secondaryColumn)
        {
            this.listView = listView;

            // Asking for the same column twice toggles the direction and writes it back to
            // listView.Sorting. Different columns keep the list's current direction without
            // changing it.
            if (primaryColumn == secondaryColumn)
            {
                // If previously sorted ascending or not sorted, switch to sorted descending. Otherwise switch back to ascending.
                // Sorting == none
                if (listView.Sorting != SortOrder.Descending)
                {
                    this.multiplier = -1;
                    listView.Sorting = SortOrder.Descending;
                }
                else if (listView.Sorting == SortOrder.Descending)
                {
                    this.multiplier = 1;
                    listView.Sorting = SortOrder.Ascending;
                }
            }
            else if (listView.Sorting != SortOrder.Descending)
            {
                this.multiplier = 1;
            }
            else
            {
                this.multiplier = -1;
            }

            this.columns.Add(primaryColumn);
            this.columns.Add(secondaryColumn);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericListViewSorter"/> class.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <param name="innerComparer">The inner comparer.</param>
        /// <param name="primaryColumn">The primary column.</param>
        /// <param name="secondaryColumn">The secondary column.</param>
        public GenericListViewSorter(ListView listView, IComparer innerComparer, int primaryColumn, int secondaryColumn)
            : this(listView, primaryColumn, secondaryColumn)
        {
                this.innerComparer = innerComparer;
        }

        public bool SortByTagThenText
        {
            get { return this.sortByTagThenText; }
            set { this.sortByTagThenText = value; }
        }

        public IComparer InnerComparer
        {
            get { return this.innerComparer; }
            set { this.innerComparer = value; }
        }

        /// <summary>
        /// Standard IComparer implementation. If the InnerComparer 
        /// is set, this will will honor that, else it will use its generic 
        /// comparison scheme.
        /// </summary>
        /// <param name="x">The first object.</param>
        /// <param name="y">The second object.</param>
        /// <returns>A number indicating whether x or y is greatest.</returns>
        public int Compare(object x, object y)
        {
            ListViewItem listViewItemX = (ListViewItem)x;
            ListViewItem listViewItemY = (ListViewItem)y;

            // An inner comparer replaces everything below, including the column list and the
            // direction multiplier.
            if (this.InnerComparer != null)
            {
                return this.innerComparer.Compare(listViewItemX, listViewItemY);
            }

            bool isSorted = false;
            foreach (int column in this.columns)
            {
                // Set before the range check, so items whose columns are all out of range compare
                // equal rather than by item text.
                isSorted = true;
                if (column < 0 || column >= listViewItemX.SubItems.Count || column >= listViewItemY.SubItems.Count)
                {
                    continue;
                }

                var xItemText = (ListViewItem.ListViewSubItem)listViewItemX.SubItems[column];
                var yItemText = (ListViewItem.ListViewSubItem)listViewItemY.SubItems[column];
                var xComparableTag = xItemText.Tag as System.IComparable;
                var yComparableTag = yItemText.Tag as System.IComparable;

                string x1 = xItemText.Text;
                string y1 = yItemText.Text;

                int result = 0;

                // Tags decide only when both are IComparable and differ. Otherwise the text is
                // compared.
                if (this.SortByTagThenText)
                {
                    if (xComparableTag != null && yComparableTag != null)
                    {
                        result = xComparableTag.CompareTo(yComparableTag);
                        if (result != 0)
                        {
                            return this.multiplier * result;
                        }
                    }
                }

                result = this.InnerCompare(x1, y1);

                if (result != 0)
                {
                    return this.multiplier * result;
                }
            }

            if (isSorted)
            {
                return 0;
            }

            return this.multiplier * string.Compare(listViewItemX.Text, listViewItemY.Text);
        }

        /// <summary>
        /// Standard IComparer.Compare implementation.
        /// </summary>
        /// <param name="textX">The text X.</param>
        /// <param name="textY">The text Y.</param>
        /// <returns>A number indicating whether x or y is greatest.</returns>
        protected virtual int InnerCompare(string textX, string textY)
        {
            // Dates are tried before numbers, both parsed with the current culture. "10" and "9"
            // compare as 10 > 9, not as strings.
            DateTime dtX, dtY;
            bool isDateTimeX = DateTime.TryParse(textX, out dtX);
            bool isDateTimeY = DateTime.TryParse(textY, out dtY);

            if (isDateTimeX && isDateTimeY)
            {
                return DateTime.Compare(dtX, dtY);
            }

            decimal dcX, dcY;
            bool isDecimalX = decimal.TryParse(textX, out dcX);
            bool isDecimalY = decimal.TryParse(textY, out dcY);

            if (isDecimalX && isDecimalY)
            {
                return decimal.Compare(dcX, dcY);
            }

            // A parseable value sorts before an unparseable one, so "5" versus "abc" gives -1. The
            // caller's multiplier reverses this when descending.
            bool isSorted = isDateTimeX || isDateTimeY || isDecimalX || isDecimalY;
            if (isSorted)
            {
                if (isDateTimeX || (isDecimalX && !isDateTimeY))
                {
                    return -1;
                }
                else if (isDateTimeY || isDecimalY)
                {
                    return 1;
                }
            }

            return string.Compare(textX, textY);
        }
    }
}
