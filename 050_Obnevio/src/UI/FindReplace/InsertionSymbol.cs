namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// One symbol the user can insert into a find or replace pattern, with text, caret offset and
    /// how it combines with existing content.
    /// </summary>
    public class InsertionSymbol
    {
        private int key;
        private string description;
        private string value;
        private string category;
        private int insertIndex;
        private string displayValue;
        private InsertionSymbol.ContentHandling handling;

        /// <summary>
        /// <see cref="InsertionSymbol(int, string, string, string, int, string, ContentHandling)"/>
        /// </summary>
        public InsertionSymbol(int key, string description, string category, string value, int insertIndex)
            : this(key, description, category, value, insertIndex, null, ContentHandling.Replace)
        {
        }

        /// <summary>
        /// <see cref="InsertionSymbol(int, string, string, string, int, string, ContentHandling)"/>
        /// </summary>
        public InsertionSymbol(int key, string description, string category, string value, int insertIndex, string displayValue)
            : this(key, description, category, value, insertIndex, displayValue, ContentHandling.Replace)
        {
        }

        /// <summary>
        /// <see cref="InsertionSymbol(int, string, string, string, int, string, ContentHandling)"/>
        /// </summary>
        public InsertionSymbol(int key, string description, string category, string value, int insertIndex, InsertionSymbol.ContentHandling handling)
            : this(key, description, category, value, insertIndex, null, handling)
        {
        }

        /// <summary>
        /// <para>Constructs a new InsertionSymbol.</para>
        /// </summary>
        /// <param name="key">Unique to the actual symbol within the collection</param>
        /// <param name="description">User-friendly description</param>
        /// <param name="category">User-friendly category</param>
        /// <param name="value">Actual symbol insertion. Will replace the existing text entirely</param>
        /// <param name="insertIndex">Where the caret should be moved IF InsertionSymbol.Value is to be inserted into the document</param>
        /// <param name="displayValue">An alternate way to display the value vs. the actual value</param>
        /// <param name="handling">How the symbol should respond to being inserted somewhere with content</param>
        public InsertionSymbol(int key, string description, string category, string value, int insertIndex, string displayValue, ContentHandling handling)
        {
            this.key = key;
            this.description = description;
            this.category = category;
            this.value = value;
            this.insertIndex = insertIndex;
            this.displayValue = displayValue;
            this.handling = handling;
        }

        public int Key
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return key;
            }
        }

        public string Display
        {
            get
            {
                // Two spaces separate the shown symbol from its description. DisplayValue, when
                // set, replaces Value here only, e.g. "[ ]" is shown while "[]" is inserted.
                return string.Format("{0}  {1}", string.IsNullOrEmpty(this.displayValue) ? this.value : this.displayValue, this.description);
            }
        }


        public string Description
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.description;
            }
        }

        public string Category
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.category;
            }
        }

        public string Value
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.value;
            }
        }

        public int InsertIndex
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.insertIndex;
            }
        }

        public ContentHandling Handling
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.handling;
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return this.Display;
        }

        public enum ContentHandling
        {
            /// <summary>
            /// <para>If the replace expression needs to use the current match as a value,
            /// the match is surrounded by parentheses and placed within the value.</para><para>Value will be treated as (Match)Value</para>
            /// <para>Example: "(ABC|DEF)" will become "(ABC|DEF)(Value)"</para>
            /// </summary>
            GroupAndAppend = 0,

            /// <summary>
            /// <para>Nothing of the current match is considered</para>
            /// <para>Value will be treated as Value</para>
            /// <para>Example: "ABC" will become "Value"</para>
            /// </summary>
            Replace = 1,

            /// <summary>
            /// <para>The current match is encapsulated in the inserted value</para>
            /// <para>Example: "ABC" with value "(Ed)Value(Count)" will become "(Ed)ABC(Count)"</para>
            /// </summary>
            Enwrap = 2,

            /// <summary>
            /// <para>The value is appended to the current match. The regex expression will
            /// be build thusly:</para>
            /// <para>Regex = Match + Value</para>
            /// <para>Example: "ABC" with value "{2}" will become "ABC{2}"</para>
            /// </summary>
            Append = 3,

            /// <summary>
            /// <para>The value is before the current match. The regex expression will be built thusly:</para>
            /// <para>Regex = Value + Match</para>
            /// <para>The value will be placed before the group with parenthesis, if both Prepend and Group occur.</para>
            /// <para>The placement of the group parenthesis will always be after the first index of the document that
            /// is not an inserted value.</para>
            /// <para>As this is a rather dynamic ContentHandling option that deviates from the typical expectation,
            /// it is recommended that you allow your users to make any corrections prior to doing a replacement.</para>
            /// <para>Example: "ABC" with value of "Z(" will become "Z(ABC)"</para>
            /// </summary>
            Prepend = 4
        }
    }
}
