/*
 * Holds the LfDbParameter objects of one command in insertion order, found by position or by name
 * with ordinal, case-insensitive matching. Add keeps names unique: it returns the index of an
 * existing parameter with the same name instead of adding a second one. The commandText
 * constructor scans SQL text for :name bind variables with a small state machine. It adds an
 * untyped, null-valued parameter for each distinct name, then fixes the capacity to that count.
 * The int constructor sets an explicit capacity, and -1 means unlimited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Obnevio.RepositoryAccess.Data
{
    public sealed class LfDbParameterCollection : DbParameterCollection
    {
        /// <summary>
        /// -1 means unlimited; any other value is the maximum count, checked by Add, AddRange and
        /// Insert.
        /// </summary>
        private int size;

        internal LfDbParameterCollection()
            : this(-1)
        {
        }

        public LfDbParameterCollection(string commandText)
            : this()
        {
            // Null or empty text returns early with size still -1, so the collection stays
            // growable.
            if (String.IsNullOrEmpty(commandText))
                return;
            // Parsing runs while size is still -1, so it has no limit. Afterwards the capacity is
            // frozen at the number found. For example, text using :a, :b and :A gives two
            // parameters and Capacity 2, and any further new name then throws.
            ParseBindVariables(commandText);
            size = list.Count;
        }

        private List<LfDbParameter> list = new List<LfDbParameter>();

        internal LfDbParameterCollection(int size)
        {
            this.size = size;
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public int Capacity
        {
            get
            {
                return size;
            }
        }

        public override bool IsFixedSize
        {
            get
            {
                return (size != -1);
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override bool IsSynchronized
        {
            get
            {
                return true;
            }
        }

        public override object SyncRoot
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The setter replaces a slot directly, with no check of name uniqueness or capacity.
        /// </summary>
        public LfDbParameter this[int index]
        {
            get
            {
                return list[index];
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                list[index] = value;
            }
        }

        /// <summary>
        /// An unknown name throws ArgumentOutOfRangeException instead of returning null.
        /// </summary>
        public LfDbParameter this[string parameterName]
        {
            get
            {
                int index = IndexOf(parameterName);

                if (index == -1)
                {
                    throw new ArgumentOutOfRangeException("parameterName");
                }

                return this[index];
            }
            set
            {
                int index = IndexOf(parameterName);

                if (index == -1)
                {
                    throw new ArgumentOutOfRangeException("parameterName");
                }

                this[index] = value;
            }
        }

        /// <summary>
        /// Value is assigned before LfDbType. The value's runtime type is therefore checked against
        /// the new parameter's initial declared type, not against type, which is applied
        /// afterwards.
        /// </summary>
        public int Add(string parameterName, LfDbType type, object parameterValue)
        {
            LfDbParameter p = new LfDbParameter(parameterName);
            p.Value = parameterValue;
            p.LfDbType = type;
            return Add(p);
        }

        /// <summary>
        /// The capacity check runs before the duplicate lookup, so on a full collection even a name
        /// that is already present throws. It returns the new index, or the index of the existing
        /// parameter with the same name.
        /// </summary>
        public int Add(LfDbParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (IsFixedSize && (Count + 1) > size)
            {
                throw new InvalidOperationException("Collection is full.");
            }

            int i = IndexOf(parameter);
            if (i == -1)
            {
                list.Add(parameter);
                return (this.Count - 1);
            }

            return i;
        }

        /// <summary>
        /// Same rules as the typed overload; a value that is not an LfDbParameter fails the cast
        /// with InvalidCastException.
        /// </summary>
        public override int Add(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (IsFixedSize && (Count + 1) > size)
            {
                throw new InvalidOperationException("Collection is full.");
            }

            LfDbParameter p = (LfDbParameter)value;

            int i = IndexOf(p);
            if (i == -1)
            {
                list.Add(p);
                return (this.Count - 1);
            }

            return i;
        }

        /// <summary>
        /// The capacity test counts every element of values, including names already present, and
        /// runs before anything is added. Each element then goes through Add, which still skips
        /// duplicate names. A cast failure partway through leaves the earlier elements added.
        /// </summary>
        public override void AddRange(Array values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            if (IsFixedSize && (Count + values.Length > size))
            {
                throw new InvalidOperationException("Collection is full.");
            }

            foreach (LfDbParameter i in values)
            {
                Add(i);
            }
        }

        public override void Clear()
        {
            list.Clear();
        }

        /// <summary>
        /// Matches by ParameterName, not by reference, so a different object with the same name
        /// counts as contained.
        /// </summary>
        public override bool Contains(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            LfDbParameter p = (LfDbParameter)value;

            return (IndexOf(p.ParameterName) == -1) ? false : true;
        }

        public override bool Contains(String value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return (IndexOf(value) == -1) ? false : true;
        }

        /// <summary>
        /// All arguments are validated before anything is written, so a failed call leaves the
        /// array untouched.
        /// </summary>
        public override void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Index must be non-negative");
            }

            if (array.Rank != 1)
            {
                throw new ArgumentException("array must be one-dimensional", "array");
            }

            if (array.Length < (index + list.Count))
            {
                throw new ArgumentException("The number of elements in the source collection is greater than the space available in the destination array.");
            }

            for (int i = 0, j = index, c = list.Count; i < c; i++, j++)
            {
                array.SetValue(list[i], j);
            }
        }

        public void CopyTo(LfDbParameter[] array)
        {
            list.CopyTo(array);
        }

        public void CopyTo(LfDbParameter[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public void CopyTo(int index, LfDbParameter[] array, int arrayIndex, int count)
        {
            list.CopyTo(index, array, arrayIndex, count);
        }

        public override IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        protected override System.Data.Common.DbParameter GetParameter(int index)
        {
            return list[index];
        }

        protected override System.Data.Common.DbParameter GetParameter(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index == -1)
            {
                throw new ArgumentOutOfRangeException("parameterName");
            }

            return list[index];
        }

        /// <summary>
        /// Looks up by the parameter's name; the object itself need not be in the list.
        /// </summary>
        public override int IndexOf(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            LfDbParameter p = (LfDbParameter)value;

            return IndexOf(p.ParameterName);
        }

        /// <summary>
        /// Linear scan that returns the first ordinal, case-insensitive match or -1, so "ID" finds
        /// a parameter named "id".
        /// </summary>
        public override int IndexOf(string parameterName)
        {
            if (parameterName == null)
            {
                throw new ArgumentNullException("parameterName");
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (String.Equals(list[i].ParameterName, parameterName, StringComparison.OrdinalIgnoreCase))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Checks only the capacity; unlike Add it does not look for an existing name, so a
        /// duplicate can be inserted.
        /// </summary>
        public override void Insert(int index, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (IsFixedSize && (Count + 1) > size)
            {
                throw new InvalidOperationException("Collection is full.");
            }

            LfDbParameter p = (LfDbParameter)value;
            list.Insert(index, p);
        }

        /// <summary>
        /// Removes by name and throws if no parameter has that name.
        /// </summary>
        public override void Remove(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            LfDbParameter p = (LfDbParameter)value;
            int index = IndexOf(p.ParameterName);

            if (index == -1)
            {
                throw new ArgumentOutOfRangeException("value");
            }

            RemoveAt(index);
        }

        /// <summary>
        /// Uses the list's equality, which matches this exact instance because LfDbParameter does
        /// not override Equals. It returns false instead of throwing when the instance is absent.
        /// </summary>
        public bool Remove(LfDbParameter item)
        {
            return list.Remove(item);
        }

        public override void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            if (parameterName == null)
            {
                throw new ArgumentNullException("parameterName");
            }

            int index = IndexOf(parameterName);

            if (index == -1)
            {
                throw new ArgumentOutOfRangeException("parameterName");
            }

            RemoveAt(index);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any DbParameter that is not an LfDbParameter.
        /// </summary>
        protected override void SetParameter(int index, System.Data.Common.DbParameter value)
        {
            LfDbParameter p = (LfDbParameter)(object)value;
            this[index] = p;
        }

        protected override void SetParameter(string parameterName, System.Data.Common.DbParameter value)
        {
            int index = IndexOf(parameterName);
            if (index == -1)
            {
                throw new ArgumentOutOfRangeException("parameterName");
            }

            LfDbParameter p = (LfDbParameter)(object)value;
            this[index] = p;
        }

        /// <summary>
        /// Scanner states; each Possible... state waits for one more character to decide between
        /// two readings.
        /// </summary>
        private enum ParseState
        {
            None,
            PossibleVariables,
            Variables,
            QuotedSegment,
            IdentifierSegment,
            PartialQuotedSegment,
            PossibleVariablesEnd,
            QuotedString,
            PossibleQuotedStringEnd,
            LiteralString,
            PossibleLiternalStringEnd,
            PossibleComment,
            Comment,
            PossibleCommentEnd,
        }

        /// <summary>
        /// Walks the text once. Each state either consumes the character (break, then i++) or hands
        /// it on unread to the next state (continue). Names are stored without the leading colon,
        /// and a dotted name such as :s.p becomes one parameter "s.p".
        /// </summary>
        private void ParseBindVariables(string commandText)
        {
            char[] charList = commandText.ToCharArray();
            int variableStart = -1;

            int i = 0;
            ParseState ps = ParseState.None;

            while (i < charList.Length)
            {
                switch (ps)
                {
                    // Quotes and '/' enter skip states, so colons inside string literals, quoted
                    // identifiers and block comments are never read as variables.
                    case ParseState.None:
                        if (charList[i] == ':')
                            ps = ParseState.PossibleVariables;
                        else if (charList[i] == '"')
                            ps = ParseState.QuotedString;
                        else if (charList[i] == '\'')
                            ps = ParseState.LiteralString;
                        else if (charList[i] == '/')
                            ps = ParseState.PossibleComment;
                        break;
                    case ParseState.LiteralString:
                        if (charList[i] == '\'')
                            ps = ParseState.PossibleLiternalStringEnd;
                        break;
                    // A doubled quote ('') stays inside the literal. Any other character ends the
                    // literal and is consumed here.
                    case ParseState.PossibleLiternalStringEnd:
                        ps = charList[i] == '\'' ? ParseState.LiteralString : ParseState.None;
                        break;
                    case ParseState.QuotedString:
                        if (charList[i] == '"')
                            ps = ParseState.PossibleQuotedStringEnd;
                        break;
                    case ParseState.PossibleQuotedStringEnd:
                        ps = charList[i] == '"' ? ParseState.QuotedString : ParseState.None;
                        break;
                    // Anything other than '*' returns to None without advancing, so the character
                    // is read again there; "/:x" still finds x.
                    case ParseState.PossibleComment:
                        if (charList[i] == '*')
                        {
                            ps = ParseState.Comment;
                            break;
                        }
                        ps = ParseState.None;
                        continue;
                    case ParseState.Comment:
                        if (charList[i] == '*')
                            ps = ParseState.PossibleCommentEnd;
                        break;
                    case ParseState.PossibleCommentEnd:
                        ps = charList[i] == '/' ? ParseState.None : ParseState.Comment;
                        break;
                    // A name must start with a letter, an underscore or a double quote. In "::int"
                    // the second colon fails this test and is consumed, so the cast yields no
                    // parameter.
                    case ParseState.PossibleVariables:
                        if (Char.IsLetter(charList[i]) || charList[i] == '_' || charList[i] == '"')
                        {
                            ps = ParseState.Variables;
                            continue;
                        }
                        else
                        {
                            variableStart = -1;
                            ps = ParseState.None;
                        }
                        break;
                    case ParseState.Variables:
                        // variableStart is set only at the first segment and kept across dots, so
                        // the stored name covers every segment.
                        if (variableStart < 0)
                        {
                            variableStart = i;
                        }
                        if (charList[i] == '"')
                        {
                            ps = ParseState.QuotedSegment;
                            break;
                        }
                        else
                        {
                            ps = ParseState.IdentifierSegment;
                            continue;
                        }
                    // Letters, digits and underscores extend the segment; the first other
                    // character is handed on unread.
                    case ParseState.IdentifierSegment:
                        if (Char.IsLetterOrDigit(charList[i]) || charList[i] == '_')
                        {
                            ps = ParseState.IdentifierSegment;
                            break;
                        }
                        else
                        {
                            ps = ParseState.PossibleVariablesEnd;
                            continue;
                        }
                    // A doubled "" inside a quoted segment returns to QuotedSegment and does not
                    // end it.
                    case ParseState.QuotedSegment:
                        if (charList[i] == '"')
                        {
                            ps = ParseState.PartialQuotedSegment;
                        }
                        break;
                    case ParseState.PartialQuotedSegment:
                        if (charList[i] != '"')
                        {
                            ps = ParseState.PossibleVariablesEnd;
                            continue;
                        }
                        ps = ParseState.QuotedSegment;
                        break;
                    // A dot starts another segment. Any other character ends the name and is
                    // handed back to None unread, so ":a:b" yields both a and b.
                    case ParseState.PossibleVariablesEnd:
                        if (charList[i] == '.')
                        {
                            ps = ParseState.PossibleVariables;
                        }
                        else
                        {
                            // For "x = :p1 and", variableStart points at 'p' and i at the
                            // following space, giving the name "p1".
                            Add(commandText.Substring(variableStart, i - variableStart), LfDbType.Unknown, null);
                            ps = ParseState.None;
                            variableStart = -1;
                            continue;
                        }
                        break;
                }
                i++;
            }
            // Text that ends inside a name, such as "where id = :id", still adds "id" here.
            if (variableStart >= 0)
            {
                Add(commandText.Substring(variableStart, charList.Length - variableStart), LfDbType.Unknown, null);
            }
        }
    }
}
