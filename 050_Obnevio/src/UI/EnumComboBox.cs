using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a <see cref="ComboBoxEx"/> which displays the values of an enum.
    /// The drop-down list will be sorted according to each enum value's 
    /// <see cref="SortableAttribute.Rank"/> and the combo box will not allow text editing.
    /// </summary>
    public class EnumComboBox : ComboBoxEx, IComparer<object>
    {
        /// <summary>
        /// Represents a value, display pair for an enum value.
        /// </summary>
        public class EnumDisplay<T> : Display<T>
        {
            // Cache of sorted enum values assigned during the first request for the static property SortedValues
            private static List<T> sortedValues; 

            /// <summary>
            /// Initializes a new instance of the <see cref="EnumDisplay"/> class.
            /// </summary>
            public EnumDisplay () : base (default(T)) { }
            
            /// <summary>
            /// Initializes a new instance of the <see cref="EnumDisplay"/> class with its 
            /// specified display and value.
            /// </summary>
            public EnumDisplay (string display, T value)
                : base (value, display) { }

            /// <summary>
            /// Initializes a new instance of the <see cref="EnumDisplay"/> class with its 
            /// specified display and value.
            /// </summary>
            public EnumDisplay (string display, object value)
                : base ((T) value, display) { }

            /// <summary>
            /// Sorted order of all T values. It is computed once per closed type T, because the
            /// static field belongs to each generic instantiation, and then reused. A value without
            /// a SortableAttribute takes its 1-based position in Enum.GetValues order as its rank.
            /// A rank that is already taken is bumped up until it is free. Example: A has rank 2
            /// from its attribute, and B at position 2 has no attribute; 2 is taken, so B gets 3.
            /// </summary>
            public static ReadOnlyCollection<T> SortedValues
            {
                get
                {
                    if (sortedValues == null)
                    {
                        // Add rank
                        int virtualRank = 1;

                        sortedValues = new List<T>();

                        // Put enums in an ordered sorted list by rank
                        SortedList<int, T> orderedValues = new SortedList<int, T>();
                        foreach (T enumKey in Enum.GetValues(typeof(T)))
                        {
                            // The position counter advances for every value, whether it has an
                            // attribute or not.
                            int rank = virtualRank++;

                            // Look for the rank attribute
                            SortableAttribute[] attributes = AttributeHelper.GetEnumValueAttributes<SortableAttribute>(typeof(T), enumKey);
                            if (attributes != null && attributes.Length > 0)
                            {
                                rank = attributes[0].Rank;
                            }

                            // Make sure there are no duplicates
                            while (orderedValues.ContainsKey(rank))
                            {
                                rank++;
                            }
                            orderedValues.Add(rank, enumKey);
                        }
                        // SortedList keeps its keys ascending, so Values come out in rank order.
                        sortedValues.AddRange(orderedValues.Values);
                    }

                    // Read-only wrapper over the cache, so callers cannot reorder it.
                    return sortedValues.AsReadOnly();
                }
            }

            public override int CompareTo(object obj)
            {
                if (obj is EnumDisplay<T>)
                {
                    ReadOnlyCollection<T> sortedValues = SortedValues;

                    // For an enum T a comparison with null is always false, so the null branches
                    // apply only when T is a reference or nullable type.
                    T value = this.Value;
                    T tmpValue = ((EnumDisplay<T>)obj).Value;

                    //Put null first, then compare in index of sortedValues
                    if (value == null && tmpValue == null)
                    {
                        return 0;
                    }
                    else if (value == null)
                    {
                        return -1;
                    }
                    else if (tmpValue == null)
                    {
                        return 1;
                    }
                    else
                    {
                        // Items are ordered by their position in SortedValues, not by numeric
                        // value. A value absent from it gets index -1 and sorts first.
                        return sortedValues.IndexOf(value).CompareTo(sortedValues.IndexOf(tmpValue));
                    }
                }
                else
                {
                    throw new NotSupportedException("Can only compare objects of type EnumDisplay<T>.");
                }
            }
            
        }

        private Type enumType;
        private Type itemType;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumComboBox"/> class.
        /// </summary>
        public EnumComboBox()
        {
            // DropDownList keeps the user from typing free text.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Gets or sets the enum type to display.
        /// </summary>
        [Browsable(false)]
        public Type EnumType
        {
            get { return this.enumType; }
            set
            {
                if (this.enumType != value)
                {
                    this.enumType = value;
                    // itemType is set before the reload because OnDelayLoadData creates items of
                    // this type. A null value that differs from the current type makes
                    // MakeGenericType throw ArgumentNullException. A non-enum type is accepted
                    // here but loads no items.
                    this.itemType = typeof(EnumDisplay<>).MakeGenericType(this.enumType);

                    this.IsDataLoaded = false;
                    this.UpdateList();
                }
            }
        }

        [Browsable(false)]
        public Type ItemType
        {
            get { return this.itemType; }
        }

        /// <summary>
        /// Sets the value of this <see cref="EnumComboBox"/> to the given value of the enum.
        /// </summary>
        public void SetValue<T> (T value) where T : IComparable
        {
            foreach (object item in this.Items)
            {
                // Only items built for exactly this T match. Calling with a different T, for
                // example the underlying int, clears the selection.
                if ((item is EnumDisplay<T>))
                {
                    T tmpValue = ((EnumDisplay<T>)item).Value;
                    if ((tmpValue == null && value == null) || (tmpValue != null && tmpValue.CompareTo(value) == 0))
                    {
                        this.SelectedItem = item;
                        return;
                    }
                }
            }

            this.SelectedItem = null;
        }

        /// <summary>
        /// Gets the currently selected enum value in this <see cref="EnumComboBox"/>.
        /// </summary>
        public T GetValue<T>()
        {
            if (this.SelectedItem is EnumDisplay<T>)
            {
                return ((EnumDisplay<T>)this.SelectedItem).Value;
            }
            else
            {
                // For an enum this is its zero value, which cannot be told apart from a real
                // selection of that value.
                return default(T);
            }
        }

        /// <summary>
        /// Compares two items. Returns a value indicating their relative sort order. 
        /// If x is null and y is not null, the comparison returns -1 indicating x 
        /// is sorted before y. If both are null, the comparison returns 0 indicating 
        /// they are sorted equally. Otherwise, the comparison returns value based
        /// on x's CompareTo method.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x is IComparable)
            {
                // Used by items.Sort. Every item is an EnumDisplay, so the order comes from its
                // CompareTo, which means by rank.
                return ((IComparable)x).CompareTo(y);
            }
            else if (y is IComparable)
            {
                return -((IComparable)y).CompareTo(x);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        protected override void OnDelayLoadData(DelayLoadEventArgs e)
        {
            base.OnDelayLoadData(e);

            if (this.enumType != null && this.enumType.IsEnum)
            {
                // Loading proceeds only for enum types; for any other type it is cancelled and no
                // items are added.
                e.Cancel = false;

                List<object> items = new List<object>();
                foreach (object enumValue in Enum.GetValues(this.enumType))
                {
                    BrowsableAttribute[] attributes = AttributeHelper.GetEnumValueAttributes<BrowsableAttribute>(enumValue);

                    // Values marked Browsable(false) are left out of the list but still take part
                    // in ranking.
                    bool browsable = true;
                    if (attributes.Length > 0)
                    {
                        browsable = attributes[0].Browsable;
                    }

                    if (browsable)
                    {
                        items.Add(Activator.CreateInstance (this.itemType, this.GetEnumDisplay(enumValue), enumValue));
                    }
                }
                // Sorted before adding, so the drop-down shows rank order.
                items.Sort(this);
                e.AddRange(items);
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Gets the user friendly string to represent the given enum value
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        protected virtual string GetEnumDisplay (object enumValue)
        {
            return AttributeHelper.GetEnumDisplayName (enumValue);
        }
    }
}
