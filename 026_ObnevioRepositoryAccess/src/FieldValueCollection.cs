using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Xml;
using Newtonsoft.Json;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a collection of Repository field values and their corresponding field names.
    /// </summary>
    [Serializable()]
    [JsonConverter(typeof(UploadFileFieldValueCollectionSerializer))]
    public class FieldValueCollection : ICollection<KeyValuePair<string, object>>, ICollection
    {
        #region constants

        enum ParseState
        {
            None,
            FieldValue,
            TemplateFields
        } ;

        #endregion

        #region fields

        private string template;
        /// <summary>
        /// Lookups by name ignore case under ordinal rules. The list keeps insertion order for
        /// positional access, and each entry's Index is its position in this list.
        /// </summary>
        private Dictionary<string, FieldValueEntry> fieldValueMap = new Dictionary<string, FieldValueEntry>(StringComparer.OrdinalIgnoreCase);
        private List<FieldValueEntry> fieldValueList = new List<FieldValueEntry>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FieldValueCollection class.
        /// </summary>
        public FieldValueCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FieldValueCollection class by copying another FieldValueCollection object
        /// </summary>
        public FieldValueCollection(FieldValueCollection toBeCopied)
        {
            if (toBeCopied == null)
            {
                throw new ArgumentNullException("toBeCopied");  
            }

            // Each entry is cloned, so the copy shares no arrays or row-number lists with the
            // source. Indexes are reassigned from the copy's own list order.
            foreach (var fieldValueEntryToBeCopied in toBeCopied.fieldValueList)
            {
                FieldValueEntry fieldValueEntryCopy = fieldValueEntryToBeCopied.Clone();
                fieldValueMap[fieldValueEntryCopy.Name] = fieldValueEntryCopy;
                this.fieldValueList.Add(fieldValueEntryCopy);
                fieldValueEntryCopy.Index = this.fieldValueList.Count - 1;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// This method is not supported in .NET Framework. Converts a FieldValueCollection to a JSON string.
        /// </summary>
        /// <param name="propertyNamePairs">A dictionary mapping field name and template names</param>
        /// <param name="session">Repository Access Session</param>
        /// <returns>The converted JSON string.</returns>
        /// <exception cref="NotSupportedException">This is not supported in .NET Framework.</exception>
        public string ToJson(Dictionary<string, string> propertyNamePairs, ISession session)
        {
            throw new NotSupportedException("This method is only supported in NET Standard");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of fields in this collection.
        /// </summary>
        public int Count
        {
            get
            {
                return fieldValueMap.Count;
            }
        }

        /// <summary>
        /// Gets the field names.
        /// </summary>
        public System.Collections.Generic.ICollection<string> FieldNames
        {
            get
            {
                return fieldValueMap.Keys;
            }
        }


        /// <summary>
        /// Gets the template name assigned to this collection
        /// </summary>
        public String TemplateName
        {
            get
            {
                return template;
            }
        }

        /// <summary>
        /// Gets or sets a field value associated with the specified field name.
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns>Returns the field value object if the specified field name exists in the collection.
        /// Value type field will be boxed when returned. Returns null if the specified field name does not exist.</returns>
        public object this[string fieldName]
        {
            get
            {
                if (String.IsNullOrEmpty(fieldName))
                {
                    throw new ArgumentNullException("fieldName");
                }
                FieldValueEntry fieldValueEntry;
                // A null result can mean either that the field is missing or that it holds null.
                // TryGetValue tells the two apart.
                if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
                {
                    return fieldValueEntry.FieldValue;
                }
                return null;
            }
            set
            {
                if (String.IsNullOrEmpty(fieldName))
                {
                    throw new ArgumentNullException("fieldName");
                }
                VerifyFieldValueRank(value);
                FieldValueEntry fieldValueEntry;
                // The setter only adds a new field when the name is unknown. Otherwise it replaces
                // the value and keeps the field's position and flags.
                if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
                {
                    fieldValueEntry.FieldValue = value;
                }
                else
                {
                    Add(fieldName, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the field at the specified position in the collection.
        /// </summary>
        /// <param name="position">The zero-based position of the field value to get. </param>
        /// <exception cref="ArgumentOutOfRangeException">position is less than 0 or greater than or equal to the number of fields in the collection.</exception>
        /// <returns>The field value at the specified position. Value type field will be boxed when returned</returns>
        public object this[int position]
        {
            get
            {
                if (position < 0 || position >= this.fieldValueList.Count)
                {
                    throw new ArgumentOutOfRangeException("position");
                }
                return this.fieldValueList[position].FieldValue;
            }
            set
            {
                if (position < 0 || position >= this.fieldValueList.Count)
                {
                    throw new ArgumentOutOfRangeException("position");
                }
                VerifyFieldValueRank(value);
                this.fieldValueList[position].FieldValue = value;
            }
        }

        /// <summary>
        /// Gets the row numbers of a field value specified by its position
        /// </summary>
        /// <param name="fieldPos">The position of the field</param>
        /// <returns>A list of row numbers. Returns an empty list if the specified field is a not multi-value field.</returns>
        public List<int> GetFieldRowNumbers(int fieldPos)
        {
            if (fieldPos < 0 || fieldPos >= this.fieldValueList.Count)
            {
                throw new ArgumentOutOfRangeException("fieldPos");
            }
            return this.fieldValueList[fieldPos].RowNums;
        }

        /// <summary>
        /// Sets the row numbers of a field value specified by its index
        /// </summary>
        /// <param name="fieldPos">The index of the field</param>
        /// <param name="newRowNums">The new row numbers</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the field is out of bounds.</exception>
        public void SetFieldRowNumbers(int fieldPos, List<int> newRowNums)
        {
            if (fieldPos < 0 || fieldPos >= this.fieldValueList.Count)
            {
                throw new ArgumentOutOfRangeException("fieldPos");
            }
            // Row numbers are replaced only for array-valued fields, and the list passed in is
            // copied. Scalars keep their single row [0].
            if (this.fieldValueList[fieldPos].fieldValue is Array)
            {
                this.fieldValueList[fieldPos].RowNums = new List<int>(newRowNums);
            }
        }

        /// <summary>
        /// Gets the row numbers of a field value specified by its name
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns>A list of row numbers. Returns an empty list if the specified field is a not multi-value field.</returns>
        public List<int> GetFieldRowNumbers(string fieldName)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                return fieldValueEntry.RowNums;
            }
            // Unlike the positional overload, an unknown name returns null rather than throwing.
            return null;
        }

        /// <summary>
        /// Sets the row numbers of a field value specified by its name
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <param name="newRowNums">The new row numbers</param>
        /// <exception cref="ArgumentNullException">Thrown if the field is not found.</exception>
        public void SetFieldRowNumbers(string fieldName, List<int> newRowNums)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            // An unknown name or a non-array field is silently ignored.
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry) && fieldValueEntry.fieldValue is Array)
            {
                fieldValueEntry.RowNums = new List<int>(newRowNums);
            }
        }

        /// <summary>
        /// Gets the group id of a field value by its position
        /// </summary>
        /// <param name="fieldPos">The position of the field</param>
        /// <exception cref="ArgumentOutOfRangeException">fieldPos is out of range</exception>
        /// <returns>The field's group id</returns>
        public int GetFieldGroupId(int fieldPos)
        {
            if (fieldPos < 0 || fieldPos >= this.fieldValueList.Count)
            {
                throw new ArgumentOutOfRangeException("fieldPos");
            }
            return this.fieldValueList[fieldPos].GroupId;
        }

        /// <summary>
        /// Gets the group id of a field value by its name
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <exception cref="ArgumentNullException">Thrown if the field is not found.</exception>
        /// <returns>The field's group id</returns>
        public int GetFieldGroupId(string fieldName)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                return fieldValueEntry.GroupId;
            }
            // An unknown name gives group id 0, the same as a field that is in no group.
            return 0;
        }

        /// <summary>
        /// Gets the highest row number of the fields that belong to a specified group
        /// </summary>
        /// <param name="groupId">The group id</param>
        /// <returns>The highest row number</returns>
        public int GetHighestRowNum(int groupId)
        {

            // If no field belongs to the group, or all of its rows are 0, the result is 0.
            int highest = 0;
            foreach (var fieldValueEntry in this.fieldValueList)
            {
                if (fieldValueEntry.GroupId == groupId)
                {
                    foreach (int rowNum in fieldValueEntry.RowNums)
                    {
                        if (rowNum > highest)
                        {
                            highest = rowNum;
                        }
                    }
                }
            }

            return highest;
        }

        /// <summary>
        /// Get the local flags of a field value by its position
        /// </summary>
        /// <param name="fieldPos">The position of the field</param>
        /// <returns>The local flags</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the field is out of range.</exception>
        public int GetLocalFlags(int fieldPos)
        {
            if (fieldPos < 0 || fieldPos >= this.fieldValueList.Count)
            {
                throw new ArgumentOutOfRangeException("fieldPos");
            }
            return this.fieldValueList[fieldPos].LocalFlags;
        }

        /// <summary>
        /// Get the local flags of a field value by its name
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns>The local flags</returns>
        /// <exception cref="ArgumentNullException">Thrown if the field is not found</exception>
        public int GetLocalFlags(string fieldName)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                return fieldValueEntry.LocalFlags;
            }
            // An unknown name gives 0, which cannot be told apart from a field with no flags set.
            return 0;
        }

        /// <summary>
        /// Adds a field value to the list. If a field with the specified name exists in the list, its value will be overwritten with the new value.
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <param name="value">The field value to add.</param>
        /// <exception cref="ArgumentNullException">fieldName is null</exception>
        public void Add(String fieldName, Object value)
        {
            Add(fieldName, value, true);
        }

        /// <summary>
        /// Adds a field value to the list. If a field with the specified name exists in the list, its value and isIndependent flag will be overwritten with the new values.
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <param name="value">The field value to add.</param>
        /// <param name="isIndependent">Whether this field is independent of its template or not</param>
        /// <exception cref="ArgumentNullException">fieldName is null</exception>
        public void Add(String fieldName, Object value, Boolean isIndependent)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            // Multi-dimensional arrays are rejected before anything is stored, so a failed call
            // leaves the collection unchanged.
            VerifyFieldValueRank(value);
            // An existing field keeps its position, but its value and independence flag are
            // overwritten. The name lookup is case-insensitive, so "Title" and
            // "TITLE" are the same field.
            if (!this.fieldValueMap.ContainsKey(fieldName))
            {
                var fieldValueEntry = new FieldValueEntry
                {
                    FieldType = null,
                    Index = this.fieldValueList.Count,
                    IsIndependent = isIndependent,
                    Name = fieldName
                };
                fieldValueEntry.FieldValue = value;
                this.fieldValueList.Add(fieldValueEntry);
                this.fieldValueMap[fieldName] = fieldValueEntry;
            }
            else
            {
                var existingEntry = this.fieldValueMap[fieldName];
                existingEntry.FieldValue = value;
                existingEntry.IsIndependent = isIndependent;
            }
        }

        /// <summary>
        /// Appends a list of values to a field.
        /// If the field does not exist, a new field with the specified name will be added with the specified list of values.
        /// If the field exists, the values will be added to it.
        /// </summary>
        /// <param name="fieldName">The name of the field that its value will be appended.</param>
        /// <param name="value">The value to append.</param>
        /// <exception cref="ArgumentNullException">fieldName or value is null</exception>
        public void AppendValues(String fieldName, Object[] value)
        {

            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // An empty append is a no-op, even when the field does not exist. No empty field is
            // created.
            if (value.Length == 0)
            {
                return;
            }
            VerifyFieldValueRank(value);
            FieldValueEntry fieldValueEntry;
            if (!fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                fieldValueEntry = new FieldValueEntry
                {
                    Index = fieldValueList.Count,
                    Name = fieldName,
                    FieldValue = value,
                    IsIndependent = true,
                    FieldType = null
                };
                fieldValueMap[fieldName] = fieldValueEntry;
                fieldValueList.Add(fieldValueEntry);
                return;
            }

            // Appending builds a new array instead of changing the stored one in place. A caller
            // still holding the old array therefore does not see it grow.
            object currValue = fieldValueEntry.FieldValue;
            if (currValue is Array)
            {
                //Make a copy of the array. Otherwise if the caller
                //was holding the existing values in the field obtained from
                //the collection's index operator, those values would be changed by this method.
                Object[] oldVal = (Object[])currValue;

                int originalLen = oldVal.Length;
                Array.Resize(ref oldVal, originalLen + value.Length);
                Array.Copy(value, 0, oldVal, originalLen, value.Length);

                // The row numbers are copied before FieldValue is reassigned, because the setter
                // resets them to zeros when the length changes. For example, values [a,b] with
                // rows [1,2] plus [c] become [a,b,c] with rows [1,2,0].
                var newRowNums = new List<int>(fieldValueEntry.RowNums);
                fieldValueEntry.FieldValue = oldVal;
                //row nums mush match the number of values in the field,
                //since existing field may not have any row num tagged, fix it here.
                if (newRowNums.Count <= oldVal.Length)
                {
                    newRowNums.AddRange(Enumerable.Repeat(0, oldVal.Length - newRowNums.Count));
                }
                fieldValueEntry.RowNums = newRowNums;

            }
            else if (currValue != null)
            {

                // A scalar becomes the first element of a new array, with the appended values
                // after it. Here the setter gives every row the number 0.
                object[] vals = new object[value.Length + 1];
                vals[0] = fieldValueEntry.FieldValue;
                Array.Copy(value, 0, vals, 1, value.Length);
                fieldValueEntry.FieldValue = vals;
            }
            else
            {
                // For a null current value, the appended array becomes the whole value. Its row
                // numbers are all zeros.
                fieldValueEntry.FieldValue = value.Clone();
            }

        }

        /// <summary>
        /// Removes all fields
        /// </summary>
        public void Clear()
        {
            fieldValueList.Clear();
            fieldValueMap.Clear();
        }

        /// <summary>
        /// Removes the field value with the specified field name.
        /// </summary>
        /// <param name="fieldName">The name of the field that will be removed.</param>
        /// <returns>Returns true if the field value is successfully removed.</returns>
        public bool Remove(String fieldName)
        {

            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            bool ret = false;
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                // The Index stored in the entry is used to find its position in the list. Every
                // later entry is then renumbered so that Index keeps matching its list position.
                ret = (fieldValueMap.Remove(fieldName));

                //adjust the indexes of the fields that come after this field
                int fieldIndex = fieldValueEntry.Index;
                // The list is only changed if the stored Index is within range. An out-of-range
                // Index leaves the list as it is, even though the map entry has already been
                // removed.
                if (fieldIndex >= 0 && fieldIndex < this.fieldValueList.Count)
                {
                    fieldValueList.RemoveAt(fieldIndex);

                    int i = fieldIndex;
                    while (i < this.fieldValueList.Count)
                    {
                        this.fieldValueList[i].Index = i;
                        i++;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Check whether this collection contains the specified field
        /// </summary>
        /// <param name="fieldName">The name of the field to check</param>
        /// <returns>Returns true if the field is found. Returns false otherwise.</returns>
        public bool ContainsField(String fieldName)
        {

            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            return fieldValueMap.ContainsKey(fieldName);
        }

        /// <summary>
        /// Check whether the specified field is multi-value
        /// </summary>
        /// <param name="fieldName">The name of the field to check</param>
        /// <exception cref="ArgumentNullException">fieldName is null</exception>
        /// <exception cref="KeyNotFoundException">the specified field is not found</exception>
        /// <returns>Returns true if the field is multi-value. Returns false if it is a single value field.</returns>
        public bool IsMultiValue(string fieldName)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            // An unknown name throws KeyNotFoundException from the map indexer. A byte[] blob also
            // counts as multi-value here.
            return fieldValueMap[fieldName].FieldValue is Array;
        }

        /// <summary>
        /// Returns the positon where the specified field is stored in this collection.
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns>The position of the field. -1 is returned if the field is not found.</returns>
        /// <exception cref="ArgumentNullException">fieldName is null or is an empty string.</exception>
        public int PositionOfField(String fieldName)
        {
            bool isIndependent;
            return PositionOfField(fieldName, out isIndependent);
        }

        /// <summary>
        /// Returns the positon where the specified field is stored in this collection.
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <param name="isIndependent">Whether this field is independent or not</param>
        /// <returns>The position of the field. -1 is returned if the field is not found.</returns>
        /// <exception cref="ArgumentNullException">fieldName is null or is an empty string.</exception>
        public int PositionOfField(String fieldName, out bool isIndependent)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                isIndependent = fieldValueEntry.IsIndependent;
                return fieldValueEntry.Index;
            }
            isIndependent = false;
            return -1;
        }

        /// <summary>
        /// Gets the name of the field at the specified position in the collection.
        /// </summary>
        /// <param name="fieldPosition">The zero-based position of the field to get. </param>
        /// <returns>The field name at the specified position.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="fieldPosition"/> is less than 0 or greater than or equal to the number of fields in the collection.</exception>
        public string PositionToName(int fieldPosition)
        {
            if (fieldPosition < 0 || fieldPosition >= this.fieldValueList.Count)
            {
                throw new ArgumentOutOfRangeException("fieldPosition");
            }
            return this.fieldValueList[fieldPosition].Name;
        }

        /// <summary>
        /// Check whether the specified field is independent (meaning it does not belong to a field template)
        /// </summary>
        /// <param name="fieldName">The name of the field to check</param>
        /// <returns>Returns true if the field is independent. Returns false if the field belongs to a field template.</returns>
        /// <exception cref="ArgumentNullException">fieldName is null or is an empty string.</exception>
        /// <exception cref="KeyNotFoundException">the specified field is not found</exception>
        public bool IsIndependent(string fieldName)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            return fieldValueMap[fieldName].IsIndependent;
        }

        /// <summary>
        /// Gets the field type of the specified Field.
        /// </summary>
        /// <param name="fieldName">The name of the field to obtain the name from.</param>
        /// <returns>Returns a nullable FieldType object or null if the specified field does not exist. Returns null if the field type is not available.</returns>
        public FieldType? GetFieldType(String fieldName)
        {
            return GetFieldType(fieldName, null);
        }

        /// <summary>
        /// Gets the field type of the specified Field.
        /// </summary>
        ///<param name="fieldName">The name of the field to obtain the name from.</param>
        ///<param name="session">The Session object to use.</param>
        ///<exception cref="ObnevioRepositoryAccessException"> if the server did not return the expected field type for the field.</exception>
        ///<exception cref="DocumentServiceException">Thrown when there was a generic failure.</exception>
        ///<exception cref="RepositoryException">Thrown when there was a generic failure.</exception>
        ///<returns>Returns a nullable FieldType object or null if the specified field does not exist.</returns>
        public FieldType? GetFieldType(String fieldName, ISession session)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                // The type is fetched from the server only when it is unknown and a session is
                // given. It is then cached on the entry, so later calls do not fetch it again.
                if (fieldValueEntry.FieldType == null && session != null)
                {
                    FieldInfo fieldInfo = Field.GetInfo(fieldName, session);
                    fieldValueEntry.FieldType = fieldInfo.FieldType;
                }
                return fieldValueEntry.FieldType;
            }
            return null;
        }

        /// <summary>
        /// Attempts to get the field value associated with the specified field name from this collection.
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <param name="value">The containing the value associated with the specified field name, if the field name is found; otherwise null. Value type field will be boxed when returned.</param>
        /// <returns>return true if the collection contains a field with the specified name, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">fieldName is null or empty string</exception>
        public bool TryGetValue(String fieldName, out Object value)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            FieldValueEntry fieldValueEntry;
            if (fieldValueMap.TryGetValue(fieldName, out fieldValueEntry))
            {
                value = fieldValueEntry.FieldValue;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection of field name/value pair
        /// </summary>
        /// <returns>Returns an enumerator that iterates through the collection of field name/value pair</returns>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion

        #region ICollection<KeyValuePair<string,object>> Members

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }

        void ICollection<KeyValuePair<string, object>>.Clear()
        {
            Clear();
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return fieldValueMap.ContainsKey(item.Key);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
        }

        int ICollection<KeyValuePair<string, object>>.Count
        {
            get { return this.Count; }
        }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return Remove(item.Key);
        }

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the FieldValueCollection to the specified array
        /// </summary>
        /// <param name="array">The traget array</param>
        /// <param name="index">The index position in the destination <paramref name="array"/>
        /// to start copying to at.</param>
        /// <exception cref="ArgumentNullException">array is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">array is invalid</exception>
        /// <exception cref="ArgumentException">array is too small to Hold the field values.</exception>
        public void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // The start index must point inside the array, and the remaining space must hold every
            // field. Entries are written in list order.
            if (index < 0 || index >= array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            if ((array.Length - index) < this.Count)
            {
                throw new ArgumentException("Array is too small");
            }

            for (int i = 0; i < this.Count; ++i)
            {
                FieldValueEntry fieldValueEntry = this.fieldValueList[i];
                var fieldValuePair = new KeyValuePair<string, object>(fieldValueEntry.Name, fieldValueEntry.FieldValue);
                array.SetValue(fieldValuePair, index++);
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the FieldValueCollection is synchronized (thread safe).
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the FieldValueCollection.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        public object SyncRoot
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Creates a FieldValueCollection object from an XmlReader positioned
        /// at the LFProps element
        /// </summary>
        /// <param name="reader">The XmlReader object to read from</param>
        /// <returns>The parsed result.</returns>
        internal static FieldValueCollection CreateFromXml(XmlReader reader)
        {           
            // This parser is a small state machine driven by element names. Values from LF:propval
            // or LF:v elements are gathered into temporary lists until the closing LF:prop. At
            // that point they become a single entry. A lone value is stored as a scalar and two or
            // more as an object[].
            FieldValueCollection coll = new FieldValueCollection();
            ParseState state = ParseState.None;
            string currentFieldName = null;
            FieldType currentFieldType = FieldType.String;
            var tempLFValues = new List<string>();
            var tempRowNums = new List<int>();
            var templateFields = new List<string>();
            var templateFieldGroupids = new List<int>();
            var templateFieldLocalFlags = new List<int>();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "LF:lfprops":
                            state = ParseState.FieldValue;
                            break;
                        case "LF:prop":
                            currentFieldName = reader.GetAttribute("name");
                            // A prop element counts as a template member only if it is
                            // self-closing and appears after LF:psetex. A prop that carries values
                            // never lands in templateFields.
                            if (reader.IsEmptyElement && state == ParseState.TemplateFields)
                            {
                                string groupId = reader.GetAttribute("groupid");
                                int groupIdInt = 0;
                                // A missing or empty groupid or localflags attribute is treated as
                                // 0. A non-numeric value makes XmlConvert throw a FormatException.
                                if (groupId != null && groupId != string.Empty)
                                {
                                    groupIdInt = XmlConvert.ToInt32(groupId);
                                }

                                string localFlags = reader.GetAttribute("localflags");
                                int localFlagsInt = 0;
                                if (localFlags != null && localFlags != string.Empty)
                                {
                                    localFlagsInt = XmlConvert.ToInt32(localFlags);
                                }

                                templateFields.Add(currentFieldName);
                                templateFieldGroupids.Add(groupIdInt);
                                templateFieldLocalFlags.Add(localFlagsInt);
                            }
                            break;
                        case "LF:proptype":
                            // ReadString consumes the element's text and moves the reader forward,
                            // so the matching end element is never seen by the EndElement branch.
                            currentFieldType = Field.ParseType(reader.ReadString());
                            break;
                        case "LF:propval":
                            {
                                //single-valued field from normal entry/fieldinfo procedure calls.
                                string rownum = reader.GetAttribute("rownum");
                                int rownumInt = 0;
                                if (rownum != null && rownum != string.Empty)
                                {
                                    rownumInt = XmlConvert.ToInt32(rownum);
                                }

                                tempLFValues.Add(reader.ReadString());
                                tempRowNums.Add(rownumInt);
                                break;
                            }
                        case "LF:v":
                            {
                                //Multivalued field, which does not have rownum if the field is not in a field group..
                                string rownum = reader.GetAttribute("rownum");
                                int rownumInt = 0;
                                if (rownum != null && rownum != string.Empty)
                                {
                                    rownumInt = XmlConvert.ToInt32(rownum);
                                }

                                tempLFValues.Add(reader.ReadString());
                                tempRowNums.Add(rownumInt);
                                break;
                            }
                        case "LF:pset":
                            {
                                coll.template = reader.GetAttribute("name");
                                break;
                            }
                        case "LF:psetex":
                            {
                                /*
						        * <lf:psetex>
						        * <lf:prop name="test_single_text"/>
						        * <lf:prop name="test_single_dec"/>
						        * <lf:prop name="test_single_date"/>
						        * <lf:prop name="test_multi_str"/>
						        * </lf:psetex>
						        */

                                state = ParseState.TemplateFields;
                                break;
                            }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        case "LF:lfprops":
                            {
                                state = ParseState.None;
                                break;
                            }
                        case "LF:prop":
                            {
                                if (String.IsNullOrEmpty(currentFieldName))
                                {
                                    break;
                                }
                                // A value is only added while inside LF:lfprops, and only if at
                                // least one value was read. A prop with no values, or one inside
                                // psetex, adds no entry.
                                if (state == ParseState.FieldValue && tempLFValues.Count > 0)
                                {
                                    object[] fieldValues = new object[tempLFValues.Count];
                                    for (int i = 0; i < fieldValues.Length; ++i)
                                    {
                                        object newValue;
                                        // A single value that does not parse as the declared type
                                        // rejects the whole reply. No partial entry is added.
                                        if (FieldInfo.TryParseValue(tempLFValues[i], currentFieldType, out newValue))
                                        {
                                            fieldValues[i] = newValue;
                                        }
                                        else
                                        {
                                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                                        }
                                    }

                                    var fieldValueEntry = new FieldValueEntry()
                                    {
                                        FieldType = currentFieldType,
                                        IsIndependent = true,
                                        Name = currentFieldName
                                    };
                                    // For example, one LF:propval "x" is stored as the string "x"
                                    // with RowNums [0]. Three LF:v elements with rownums 1, 2 and
                                    // 3 are stored as an object[3] with RowNums [1,2,3].
                                    fieldValueEntry.FieldValue = fieldValues.Length == 1 ? fieldValues[0] : fieldValues;
                                    // The row numbers are copied because tempRowNums is cleared
                                    // and reused for the next field. This line overrides the zeros
                                    // the setter may have filled in just before.
                                    fieldValueEntry.RowNums = new List<int>(tempRowNums);
                                    coll.InternalAdd(fieldValueEntry);
                                }

                                //reset field states
                                currentFieldName = null;
                                currentFieldType = FieldType.String;
                                tempLFValues.Clear();
                                tempRowNums.Clear();
                                break;
                            }
                    }
                }
            }

            //mark template fields
            coll.SetFieldsIsIndependentFlag(templateFields, false);
            coll.SetFieldsGroupid(templateFields, templateFieldGroupids);
            coll.SetFieldsLocalFlags(templateFields, templateFieldLocalFlags);

            return coll;
        }

        /// <summary>
        /// Set the group ids
        /// </summary>
        /// <param name="templateFields">List of template field names</param>
        /// <param name="templateFieldGroupids">List of template field group ids</param>
        /// <exception cref="ArgumentNullException">Thrown if templateFields or templateFieldGroupids is null.</exception>
        internal void SetFieldsGroupid(List<string> templateFields, List<int> templateFieldGroupids)
        {
            if (templateFields == null)
            {
                throw new ArgumentNullException("templateFields");
            }
            if (templateFieldGroupids == null)
            {
                throw new ArgumentNullException("templateFieldGroupids");
            }
            if (templateFields.Count != templateFieldGroupids.Count)
            {
                throw new ArgumentException("count not same");
            }
            for (int i = 0; i < templateFields.Count; i++)
            {
                FieldValueEntry fieldValue;
                if (fieldValueMap.TryGetValue(templateFields[i], out fieldValue))
                {
                    fieldValue.GroupId = templateFieldGroupids[i];
                }
            }
        }

        /// <summary>
        /// Set the local flags
        /// </summary>
        /// <param name="templateFields">List of template field names</param>
        /// <param name="templateFieldLocalFlags">List of template field local flags</param>
        /// <exception cref="ArgumentNullException">Thrown if templateFields or templateFieldLocalFlags is null.</exception>
        internal void SetFieldsLocalFlags(List<string> templateFields, List<int> templateFieldLocalFlags)
        {
            if (templateFields == null)
            {
                throw new ArgumentNullException("templateFields");
            }
            if (templateFieldLocalFlags == null)
            {
                throw new ArgumentNullException("templateFieldLocalFlags");
            }
            if (templateFields.Count != templateFieldLocalFlags.Count)
            {
                throw new ArgumentException("count not same");
            }
            for (int i = 0; i < templateFields.Count; i++)
            {
                FieldValueEntry fieldValue;
                if (fieldValueMap.TryGetValue(templateFields[i], out fieldValue))
                {
                    fieldValue.LocalFlags = templateFieldLocalFlags[i];
                }
            }
        }

        internal void SetFieldsIsIndependentFlag(IEnumerable<string> templateFields, bool areIndependent)
        {
            if (templateFields == null)
            {
                throw new ArgumentNullException("templateFields");
            }
            foreach (string fieldName in templateFields)
            {
                FieldValueEntry fieldValue;
                if (fieldValueMap.TryGetValue(fieldName, out fieldValue))
                {
                    fieldValue.IsIndependent = areIndependent;
                }
            }
        }

        internal void ToXml(XmlWriter writer)
        {
            // The output follows the map's enumeration order rather than the positional order.
            // Each field becomes one element in the fields namespace.
            foreach (var fieldNameValuePair in fieldValueMap)
            {
                string fieldName = fieldNameValuePair.Key;
                object fieldValue = fieldNameValuePair.Value.FieldValue;
                if (fieldValue is IList)
                {
                    var fieldValueList = (IList)fieldValue;
                    //check for byte array (blob field type), which is also an Array.
                    if (fieldValueList.Count > 0 && !(fieldValueList[0] is Byte))
                    {
                        // Each value element carries its own rownum attribute, so the two counts
                        // must line up. An array of 3 values with 2 row numbers throws instead of
                        // writing partial output.
                        if (fieldValueList.Count != fieldNameValuePair.Value.RowNums.Count)
                        {
                            throw new InvalidOperationException("The length of 'RowNums' doesn't match the number of values in the field ");
                        }

                        writer.WriteStartElement(XmlUtil.ToWebDavName(fieldName), "http://obnevio.com/namespaces/cr/fields/");
                        for (int i = 0; i < fieldValueList.Count; ++i)
                        {
                            //write the multi-values of a field
		                    object innerFieldVal = fieldValueList[i];
		                    writer.WriteStartElement("v", "http://obnevio.com/namespaces/cr/");
		                    writer.WriteAttributeString("rownum", fieldNameValuePair.Value.RowNums[i].ToString());
		                    writer.WriteString(Field.ValueToString(innerFieldVal));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteElementString(XmlUtil.ToWebDavName(fieldName), "http://obnevio.com/namespaces/cr/fields/", Field.ValueToString(fieldValue));
                    }
                }
                else
                {
                    // the field is not a multi-valued field, so simply add it.
		            writer.WriteElementString(XmlUtil.ToWebDavName(fieldName), "http://obnevio.com/namespaces/cr/fields/", Field.ValueToString(fieldValue));
                }
            }
        }

        #endregion

        #region private methods

        private object PrepareFieldValueForToJson(object fieldValue, FieldType? fieldType)
        {
            // Values pass through unchanged unless the type is known. Blobs are sent as Base64
            // with no line breaks, and TimeOfDay values are sent in their string form.
            if (fieldValue == null || !fieldType.HasValue) { return fieldValue; }

            switch (fieldType.Value)
            {
                case FieldType.Blob:
                    {
                        return Convert.ToBase64String((byte[])fieldValue, Base64FormattingOptions.None);
                    }
                case FieldType.Time:
                    {
                        return fieldValue is Obnevio.RepositoryAccess.Common.TimeOfDay ? ((Obnevio.RepositoryAccess.Common.TimeOfDay)fieldValue).ToString() : fieldValue;
                    }
                default:
                    {
                        return fieldValue;
                    }
            }
        }

        /// <summary>
        /// If the name already exists, the map entry is replaced but the old one stays in the list.
        /// Callers are expected to pass distinct names.
        /// </summary>
        private void InternalAdd(FieldValueEntry entry)
        {
            fieldValueMap[entry.Name] = entry;
            entry.Index = this.fieldValueList.Count;
            this.fieldValueList.Add(entry);
        }

        /// <summary>
        /// Only one-dimensional arrays are allowed, because values and row numbers are matched by a
        /// single index.
        /// </summary>
        private void VerifyFieldValueRank(object value)
        {
            if (value is Array &&
                ((Array)value).Rank != 1)
            {
                throw new ArgumentException("Field value arrays must be one dimensional.", "value");
            }
        }

        #endregion

        #region Nested types

        public struct Enumerator : IEnumerator<KeyValuePair<string, object>>
        {
            private FieldValueCollection fieldValues;
            private IEnumerator<KeyValuePair<string, FieldValueEntry>> internalEnumerator;
            internal Enumerator(FieldValueCollection fieldValues)
            {
                this.fieldValues = fieldValues;
                // Enumeration follows the map, not the positional list. The order may therefore
                // differ from the order used by the integer indexer.
                this.internalEnumerator = fieldValues.fieldValueMap.GetEnumerator();
            }
            #region IEnumerator<KeyValuePair<string, object>> Members

            public KeyValuePair<string, object> Current
            {
                get
                {
                    KeyValuePair<String, FieldValueEntry> fieldValueEntry = this.internalEnumerator.Current;
                    return new KeyValuePair<string, object>(fieldValueEntry.Key, fieldValueEntry.Value.FieldValue);
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                if (internalEnumerator != null)
                {
                    internalEnumerator.Dispose();
                    internalEnumerator = null;
                }
                this.fieldValues = null;
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return internalEnumerator.MoveNext();
            }

            public void Reset()
            {
                internalEnumerator.Reset();
            }

            #endregion
        }

        internal class DiffedFieldValueCollection : FieldValueCollection
        {
            #region Fields

            private List<FieldValueEntry> serverFields;
            private bool diffed;

            #endregion

            #region Constructors

            internal DiffedFieldValueCollection(FieldValueCollection modifiedCollection, FieldValueCollection serverCollection)
                : base(modifiedCollection)
            {
                // Only the list is copied, and its entries are still shared with the server
                // collection. Removing an entry from this list later does not affect the server
                // collection.
                this.serverFields = new List<FieldValueEntry>(serverCollection.fieldValueList);
            }

            #endregion

            #region Properties

            internal bool IsModified
            {
                get
                {
                    // This is true if at least one field is to be written or one is to be removed.
                    // It is only meaningful after CalculateDiff, because before that it simply
                    // reflects whether either collection has any fields.
                    return this.fieldValueList.Count > 0 || this.serverFields.Count > 0;
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// The diff runs at most once per instance. Afterwards, fieldValueList and
            /// fieldValueMap keep only fields that are new or whose values or row numbers differ
            /// from the server copy. serverFields keeps only fields that exist on the server but
            /// not in the modified collection, which are the ones to remove. For example, modified
            /// {A=1, B=2} against server {A=1, C=3} leaves modified {B} and server {C}.
            /// </summary>
            internal void CalculateDiff(bool hasSameTemplate, bool keepOldFieldValues)
            {
                if (this.diffed)
                {
                    return;
                }

                // If the template changes and old values are not kept, template-bound server
                // fields are dropped from the removal candidates. They are therefore never written
                // out as removed fields.
                if (!hasSameTemplate && !keepOldFieldValues)
                {
                    // IsIndependent is false only for fields the server listed as template
                    // members.
                    serverFields.RemoveAll(IsNotIndependent);
                }

                // Both lists are sorted with the same ordinal case-insensitive comparison as the
                // map's key comparer. This lets a single merge-style walk pair up fields with
                // equal names.
                this.fieldValueList.Sort(CompareDataField);
                this.serverFields.Sort(CompareDataField);
                int moddedPointer = 0;
                int serverPointer = 0;
                while (moddedPointer < this.fieldValueList.Count && serverPointer < this.serverFields.Count)
                {
                    FieldValueEntry moddedID = this.fieldValueList[moddedPointer];
                    FieldValueEntry serverID = this.serverFields[serverPointer];
                    int comparison = CompareDataField(moddedID, serverID);
                    if (comparison == 0)
                    {
                        // A matched server field is always taken out of the removal list, whether
                        // or not its value changed. The server pointer does not move, because
                        // removing the entry brings the next one to that position.
                        serverFields.RemoveAt(serverPointer);
                        if (AreFieldValuesEqual(moddedID.FieldValue, serverID.FieldValue)
                            && moddedID.RowNums.SequenceEqual(serverID.RowNums))
                        {
                            // An unchanged field is dropped from both the list and the map. The
                            // modified pointer stays put for the same reason as above.
                            this.fieldValueList.RemoveAt(moddedPointer);
                            this.fieldValueMap.Remove(moddedID.Name);
                        }
                        else
                        {
                            moddedPointer++;
                        }
                    }
                    else if (comparison < 0)
                    {
                        moddedPointer++;
                    }
                    else
                    {
                        serverPointer++;
                    }
                }
                this.diffed = true;
            }

            internal void RemovedToXml(XmlWriter writer)
            {
                foreach (FieldValueEntry fieldValue in serverFields)
                {
                    writer.WriteElementString("F", XmlUtil.ToWebDavName(fieldValue.Name), "http://obnevio.com/namespaces/cr/fields/", string.Empty);
                }
            }

            #endregion

            #region Static methods

            /// <summary>
            /// Two arrays are equal if their lengths match and each pair of elements satisfies
            /// ValueEquals. An array compared with a non-array falls through to ValueEquals, which
            /// returns false unless both are the same instance.
            /// </summary>
            private static bool AreFieldValuesEqual(object value1, object value2)
            {
                Array arrValue1 = value1 as Array;
                Array arrValue2 = value2 as Array;
                if (arrValue1 != null && arrValue2 != null)
                {
                    if (arrValue1.Length != arrValue2.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < arrValue1.Length; ++i)
                    {
                        object val1 = arrValue1.GetValue(i);
                        object val2 = arrValue2.GetValue(i);

                        if (!ValueEquals(val1, val2))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    return ValueEquals(value1, value2);
                }
            }

            /// <summary>
            /// Values of different runtime types are never equal. For example, a boxed int 1 and a
            /// boxed long 1 compare unequal. Strings are compared by ordinal, case-sensitive
            /// equality. Other value types use Equals. byte[] blobs are compared element by
            /// element. Any other reference type is equal only if it is the same instance.
            /// </summary>
            private static bool ValueEquals(object value1, object value2)
            {
                if (value1 == null && value2 == null)
                {
                    return true;
                }
                if (value1 != null && value2 == null ||
                    value1 == null && value2 != null)
                {
                    return false;
                }
                var str1 = value1 as string;
                var str2 = value2 as string;
                if (str1 != null && str2 != null)
                {
                    return string.Equals(str1, str2);
                }

                if (value1 == value2)
                {
                    return true;
                }
                
                Type type1 = value1.GetType();
                Type type2 = value2.GetType();
                bool canCompare = type1 == type2;

                if (canCompare)
                {
                    if (type1.IsValueType)
                    {
                        return value1.Equals(value2);
                    }
                    else if (value1 is byte[])
                    {
                        byte[] blob1 = (byte[])value1;
                        byte[] blob2 = (byte[])value2;
                        if (blob1.Length != blob2.Length)
                        {
                            return false;
                        }
                        for (int i = 0; i < blob1.Length; ++i)
                        {
                            if (blob1[i] != blob2[i])
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }

            private static int CompareDataField(FieldValueEntry left, FieldValueEntry right)
            {
                return string.Compare(left.Name, right.Name, StringComparison.OrdinalIgnoreCase);
            }

            private static bool IsNotIndependent(FieldValueEntry fieldValueEntry)
            {
                return !fieldValueEntry.IsIndependent;
            }

            #endregion
        }

        protected class FieldValueEntry : ICloneable
        {
            #region Fields

            internal object fieldValue = null;

            #endregion

            #region Constructors

            public FieldValueEntry()
            {
            }

            #endregion

            #region Properties

            public bool IsIndependent { get; set; }

            public string Name { get; set; }
            public FieldType? FieldType { get; set; }
            public int Index { get; set; }

            /// <summary>
            /// FieldValueEntry.FieldValue:
            /// 1. has to be copied 
            /// 2. needs to take care of isarray cases.
            /// If the value is a list, its items are copied into a new object[].
            /// </summary>
            public object FieldValue
            {
                get
                {
                    return fieldValue;
                }
                // Lists are copied here, so a caller's array or list never becomes the stored
                // value. Later changes the caller makes to its own copy do not reach the
                // collection. Any IList that is not an Array, such as a List<object>, is turned
                // into a new object[].
                set
                {
                    bool isByteArray = false;
                    if (value is IList)
                    {
                        //field type blob as an Array too. So we need special care.
                        if (value is Byte[])
                        {
                            isByteArray = true;
                        }
                        if (isByteArray || value is Array)
                        {
                            this.fieldValue = ((Array)value).Clone();
                        }
                        else
                        {
                            this.fieldValue = new object[((IList)value).Count];
                            ((IList)value).CopyTo((Array)this.fieldValue, 0);
                        }
                    }
                    else
                    {
                        this.fieldValue = value;
                    }
                    // After the value is stored, RowNums is made to match it. An array keeps its
                    // current row numbers only if the count already equals the length. Otherwise
                    // they are reset to zeros. For example, a 3-element array with RowNums [1,2]
                    // ends up with [0,0,0]. A scalar or a byte[] blob always gets the single row
                    // [0]. A null value leaves RowNums as it is, apart from creating an empty list
                    // if there was none.
                    if (this.RowNums == null)
                    {
                        this.RowNums = new List<int>();
                    }
                    if (this.fieldValue != null)
                    {
                        if (!isByteArray && this.fieldValue.GetType().IsArray)
                        {
                            //check whether need to re-create the row num collection.
                            if (((Array)this.fieldValue).Length != this.RowNums.Count)
                            {
                                this.RowNums.Clear();
                                this.RowNums.AddRange(Enumerable.Repeat(0, ((Array)this.fieldValue).Length));
                            }
                        }
                        else
                        {
                            //not an array, so clear all rows
                            this.RowNums = new List<int>();
                            this.RowNums.Add(0);
                        }
                    }
                }
            }

            /// <summary>
            /// The group id of this field
            /// </summary>
            public int GroupId { get; internal set; }

            /// <summary>
            /// The local flags of this field
            /// </summary>
            public int LocalFlags { get; internal set; }

            /// <summary>
            /// The row numbers of this field
            /// </summary>
            public List<int> RowNums { get; set; }

            #endregion

            #region Methods

            /// <summary>
            /// FieldValue may be an object[] or string[] or some value type.
            /// All of those would return ok with Array.Clone, but 
            /// 1. the ICloneable object doesn't encapsulate that required knowledge and 
            /// 2. RowNums.Clone is shallow copy.
            /// </summary>
            /// <returns></returns>
            public FieldValueEntry Clone()
            {
                var clone = (FieldValueEntry)MemberwiseClone();
                // The row numbers are copied before FieldValue is reassigned. MemberwiseClone
                // leaves the clone sharing the source's RowNums list. The setter may clear and
                // refill that list if its count differs from the array length, which would then
                // corrupt the source entry as well.
                var rowNums = new List<int>(this.RowNums);
                if (clone.FieldValue is Array)
                {
                    // This goes through the FieldValue setter, so the array is cloned once here
                    // and once more inside the setter. Either way, the clone never shares its
                    // value array with the source.
                    clone.FieldValue = ((Array)clone.FieldValue).Clone();
                }
                // This replaces the list that is still shared with the source with the independent
                // copy taken above.
                clone.RowNums = rowNums;
                return clone;
            }

            object ICloneable.Clone()
            {
                return Clone();
            }

            public override string ToString()
            {
                return this.Name;
            }

            #endregion
        }
        #endregion
    }
}
