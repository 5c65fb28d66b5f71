/*
 * Holds extracted template field values keyed by field name, each field an array of values. The
 * constructor copies the given dictionary. Where a row-number array of matching length exists for
 * a field, it places that field's values at their row positions. After construction the store acts
 * as a plain mutable dictionary: the public members and the explicit IDictionary and ICollection
 * members all forward to one inner dictionary. Setting a field to null through the indexer removes
 * it.
 */
namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    using Metadata.Services;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Specifies and implements a value store for extract template field.
    /// </summary>
    public sealed class FieldValueStore : IFieldValueStore, IDictionary<string, object[]>
    {
        /// <summary>
        /// Single backing store; every public and explicit interface member reads or writes this
        /// dictionary.
        /// </summary>
        Dictionary<string, object[]> internalStore = new Dictionary<string, object[]>();

        Dictionary<string, int[]> internalRowNumbers = new Dictionary<string, int[]>();

        /// <inheritdoc />
        public FieldValueStore(IDictionary<string, object[]> fieldValues, IDictionary<string, int[]> rowNumbers)
        {
            // A null source leaves the store empty.
            if (fieldValues != null)
            {
                foreach (KeyValuePair<string, object[]> fieldPair in fieldValues)
                {
                    // A null value array is stored as is, so the key counts in FieldCount and
                    // ContainsField while the indexer returns null for it.
                    if (fieldPair.Value != null)
                    {
                        // Reordering needs a row array that exists, is not null and has as many
                        // entries as there are values. Otherwise the values go to the unsorted Add
                        // below in their given order.
                        if ((rowNumbers != null) && (rowNumbers.ContainsKey(fieldPair.Key)))
                        {
                            var rows = rowNumbers[fieldPair.Key];
                            if (rows != null)
                            {
                                if (rows.Length == fieldPair.Value.Length)
                                { // sort the field values by the row numbers
                                    var vals = new List<object>();
                                    // Highest row placed so far; rows of zero or below are
                                    // appended after it.
                                    int maxRowIndex = 0;
                                    for (int index = 0; index < rows.Length; index++)
                                    {
                                        var rowNumber = rows[index];
                                        // A row of zero or below goes right after the highest placed
                                        // row. Gaps are filled with null. Example: rows {3, 0, 1}
                                        // with values {a, b, c} give {c, null, a, b}. A later
                                        // value for the same row replaces the earlier one.
                                        if (rowNumber <= 0)
                                        {
                                            rowNumber = maxRowIndex + 1;
                                        }
                                        // Pads with nulls up to the target row, so rows are
                                        // 1-based. For example, rows {0, 0, 2} with values {a, b,
                                        // c} place a at 1 and b at 2, then c replaces b, giving
                                        // {a, c}.
                                        while (vals.Count < rowNumber)
                                        {
                                            vals.Add(null);
                                        }

                                        vals[rowNumber - 1] = fieldPair.Value[index];
                                        maxRowIndex = System.Math.Max(maxRowIndex, rowNumber);
                                    }

                                    // continue skips the unsorted Add below, so each key is added
                                    // once.
                                    this.internalStore.Add(fieldPair.Key, vals.ToArray());
                                    continue;
                                }
                            }                            
                        }

                        // Reached when the row array is null, missing or of a different length:
                        // values are kept in their given order.
                        this.internalStore.Add(fieldPair.Key, fieldPair.Value); 
                    }
                    else
                    {
                        this.internalStore.Add(fieldPair.Key, fieldPair.Value);
                    }
                }
            }
        }

        /// <inheritDoc />
        public bool ContainsField(string fieldName)
        {
            return this.internalStore.ContainsKey(fieldName);
        }

        /// <inheritDoc />
        public int FieldCount
        {
            // Counts entries holding a null array as well.
            get { return this.internalStore.Count; }
        }

        /// <inheritDoc />
        public object[] this[string fieldName]
        {
            set
            {
                // Null through the indexer removes the field instead of storing null, unlike the
                // constructor and the explicit Add methods.
                if (value == null)
                {
                    this.internalStore.Remove(fieldName);
                }
                else
                {
                    this.internalStore[fieldName] = value;
                }
            }
            get
            {
                // An absent field and a stored null both give null.
                if (this.ContainsField(fieldName))
                {
                    return this.internalStore[fieldName];
                }

                return null;

            }
        }

        /// <inheritDoc />
        public bool TryGetValue(string fieldName, out object[] value)
        {
            return this.internalStore.TryGetValue(fieldName, out value);
        }

        /// <summary>
        /// Live key view of the store, which changes as fields are set or removed.
        /// </summary>
        public Dictionary<string, object[]>.KeyCollection FieldNames
        {
            get { return this.internalStore.Keys; }
        }

        /// <inheritDoc />
        public void Clear()
        {
            this.internalStore.Clear();
        }

        /// <summary>
        /// Dictionary.Add throws on an existing key; the indexer overwrites instead.
        /// </summary>
        void IDictionary<string, object[]>.Add(string key, object[] value)
        {
           internalStore.Add(key, value);
        }

        bool IDictionary<string, object[]>.ContainsKey(string key)
        {
            return internalStore.ContainsKey(key);
        }

        ICollection<string> IDictionary<string, object[]>.Keys
        {
            get { return internalStore.Keys; }
        }

        bool IDictionary<string, object[]>.Remove(string key)
        {
           return internalStore.Remove(key);
        }

        bool IDictionary<string, object[]>.TryGetValue(string key, out object[] value)
        {
            return internalStore.TryGetValue(key, out value);
        }

        ICollection<object[]> IDictionary<string, object[]>.Values
        {
            get { return internalStore.Values; }
        }

        object[] IDictionary<string, object[]>.this[string key]
        {
            set
            {
                // Routes through the public indexer, so a null value removes the key here too.
                this[key] = value;
            }
            get
            {
                return this[key];
            }
        }

        /// <summary>
        /// Goes through the inner dictionary's collection interface, so a pair with a null value is
        /// stored rather than removed.
        /// </summary>
        void ICollection<KeyValuePair<string, object[]>>.Add(KeyValuePair<string, object[]> item)
        {
            ((ICollection<KeyValuePair<string, object[]>>)internalStore).Add(item);
        }

        void ICollection<KeyValuePair<string, object[]>>.Clear()
        {
            internalStore.Clear();
        }

        bool ICollection<KeyValuePair<string, object[]>>.Contains(KeyValuePair<string, object[]> item)
        {
            return ((ICollection<KeyValuePair<string, object[]>>)internalStore).Contains(item);
        }

        void ICollection<KeyValuePair<string, object[]>>.CopyTo(KeyValuePair<string, object[]>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object[]>>)internalStore).CopyTo(array, arrayIndex);
        }

        int ICollection<KeyValuePair<string, object[]>>.Count
        {
            get { return internalStore.Count; }
        }

        bool ICollection<KeyValuePair<string, object[]>>.IsReadOnly
        {
            // Writable from every interface view.
            get { return false; }
        }

        bool ICollection<KeyValuePair<string, object[]>>.Remove(KeyValuePair<string, object[]> item)
        {
            return ((ICollection<KeyValuePair<string, object[]>>)internalStore).Remove(item);
        }

        IEnumerator<KeyValuePair<string, object[]>> IEnumerable<KeyValuePair<string, object[]>>.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string, object[]>>)internalStore).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Yields boxed KeyValuePair items from the inner dictionary.
            return internalStore.GetEnumerator();
        }
     }
}
