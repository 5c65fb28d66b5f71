using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obnevio;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents an RtlUserControl with a text box below a Regular Expressions button.
    /// </summary>
    [Obsolete("Use Obnevio.UI.ControlWithRegularExpressions instead.", true)]
	public class EditboxWithRegularExpressions : RtlUserControl
	{
		/// <summary>
		/// The one handler shared by every leaf menu item; item_Click tells the items apart only by
		/// their Tag.
		/// </summary>
		private EventHandler m_Handler;
		private bool m_UseDelimiters;
		private RtlContextMenu menu;
		private System.ComponentModel.IContainer components;
		private SelneDorBox uxValueTextBox;
		private System.Windows.Forms.Button btnRegExp;
        /// <summary>
        /// Top-level menu groups, in the order they appear in the menu.
        /// </summary>
        private List<RegexListMenuItem> m_MenuRegexList = new List<RegexListMenuItem> ();
        /// <summary>
        /// Maps a menu item's id, carried in its Tag, to the text inserted. The ids given to menu
        /// items in the constructor must match these keys. A label is only display text; the
        /// inserted text always comes from this map.
        /// </summary>
        private Dictionary<int, string> m_RegularExpressions = new Dictionary<int,string> ();

        /// <summary>
        /// Occurs when text is changed by the user, but not when it is 
        /// changed programmatically.
        /// </summary>
        [Browsable (true)]
        public event EventHandler TextChanged;

		public EditboxWithRegularExpressions ()
		{
			// Initialize component objects
			InitializeComponent ();

			m_Handler = new EventHandler (item_Click);
			m_UseDelimiters = true;

            InitializeRegExpMap ();

			#region Regex menu item initializiation

            RegexListMenuItem characterClasses, 
                quantifiers,
                charEscapes,
                metaCharacters,
                alternations;

            // A null value marks a group. It gets a submenu and no Tag, so clicking it inserts
            // nothing.
            characterClasses = new RegexListMenuItem(Resource.RegExpCharacterClasses, null);
			List<RegexListMenuItem> characterClassesList = new List<RegexListMenuItem>();
			characterClassesList.Add (new RegexListMenuItem (string.Format (".\t{0}", Resource.RegExpCharClasses1), 1));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("[]\t{0}", Resource.RegExpCharClasses2), 2));   
			characterClassesList.Add (new RegexListMenuItem (string.Format ("[^]\t{0}", Resource.RegExpCharClasses3), 3));  
			characterClassesList.Add (new RegexListMenuItem (string.Format ("-\t{0}", Resource.RegExpCharClasses4), 4));
			// Doubled braces are string.Format escapes, so the label starts with \p{} followed by
			// the tab and the description.
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\p{{}}\t{0}", Resource.RegExpCharClasses5), 5));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\P{{}}\t{0}", Resource.RegExpCharClasses6), 6));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\w\t{0}", Resource.RegExpCharClasses7), 7));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\W\t{0}", Resource.RegExpCharClasses8), 8));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\s\t{0}", Resource.RegExpCharClasses9), 9));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\S\t{0}", Resource.RegExpCharClasses10), 10));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\d\t{0}", Resource.RegExpCharClasses11), 11));
			characterClassesList.Add (new RegexListMenuItem (string.Format ("\\D\t{0}", Resource.RegExpCharClasses12), 12));
			characterClasses.SubMenu = characterClassesList;
			
			quantifiers = new RegexListMenuItem(Resource.RegExpQuantifiers, null);
            List<RegexListMenuItem> quantifiersList = new List<RegexListMenuItem>();
            quantifiersList.Add(new RegexListMenuItem(string.Format("*\t{0}", Resource.RegExpQuantifiers1), 13));
            quantifiersList.Add(new RegexListMenuItem(string.Format("+\t{0}", Resource.RegExpQuantifiers2), 14));
            quantifiersList.Add(new RegexListMenuItem(string.Format("?\t{0}", Resource.RegExpQuantifiers3), 15));
            // Doubled braces again escape Format, giving the label {n}.
            quantifiersList.Add(new RegexListMenuItem(string.Format("{{n}}\t{0}", Resource.RegExpQuantifiers4), 16));
            quantifiersList.Add(new RegexListMenuItem(string.Format("{{n,}}\t{0}", Resource.RegExpQuantifiers5), 17));
            quantifiersList.Add(new RegexListMenuItem(string.Format("{{n,m}}\t{0}", Resource.RegExpQuantifiers6), 18));

            quantifiers.SubMenu = quantifiersList;

			charEscapes = new RegexListMenuItem(Resource.RegExpCharEscapes, null);
			List<RegexListMenuItem> charEscapesList = new List<RegexListMenuItem>();
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\a\t{0}", Resource.RegExpCharEscapes1), 19));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\b\t{0}", Resource.RegExpMetacharacters6), 20));
            charEscapesList.Add(new RegexListMenuItem(string.Format("\\t\t{0}", Resource.RegExpCharEscapes3), 21));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\v\t{0}", Resource.RegExpCharEscapes4), 22));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\f\t{0}", Resource.RegExpCharEscapes5), 23));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\n\t{0}", Resource.RegExpCharEscapes6), 24));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\e\t{0}", Resource.RegExpCharEscapes7), 25));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\040\t{0}", Resource.RegExpCharEscapes8), 26));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\x20\t{0}", Resource.RegExpCharEscapes9), 27));
			charEscapesList.Add(new RegexListMenuItem(string.Format("\\c\t{0}", Resource.RegExpCharEscapes10), 28));
			charEscapes.SubMenu = charEscapesList;

			metaCharacters = new RegexListMenuItem(Resource.RegExpMetacharacters, null);
			List<RegexListMenuItem> metaCharactersList = new List<RegexListMenuItem>();
			metaCharactersList.Add(new RegexListMenuItem(string.Format("^\t{0}", Resource.RegExpMetacharacters1), 29));
			metaCharactersList.Add(new RegexListMenuItem(string.Format("$\t{0}", Resource.RegExpMetacharacters2), 30));
			metaCharactersList.Add(new RegexListMenuItem(string.Format("\\A\t{0}", Resource.RegExpMetacharacters3), 31));
			metaCharactersList.Add(new RegexListMenuItem(string.Format("\\Z\t{0}", Resource.RegExpMetacharacters4), 32));
			metaCharactersList.Add(new RegexListMenuItem(string.Format("\\G\t{0}", Resource.RegExpMetacharacters5), 33));
            metaCharacters.SubMenu = metaCharactersList; 

			alternations = new RegexListMenuItem(Resource.RegExpAlternations, null);
			List<RegexListMenuItem> alternationsList = new List<RegexListMenuItem>();
			alternationsList.Add(new RegexListMenuItem(string.Format("|\t{0}", Resource.RegExpAlternations1), 34));		
            alternations.SubMenu = alternationsList;

			// The add order here is the top-level menu order.
			m_MenuRegexList.Add(characterClasses);
			m_MenuRegexList.Add(quantifiers);
			m_MenuRegexList.Add(charEscapes);
			m_MenuRegexList.Add(metaCharacters);
			m_MenuRegexList.Add(alternations);

            #endregion
        }

        /// <summary>
        /// Keys must be unique, because Dictionary.Add throws ArgumentException on a duplicate and
        /// would fail the constructor. The ids run from 1 to 34 without gaps.
        /// </summary>
        private void InitializeRegExpMap()
        {
            this.m_RegularExpressions.Add(1, ".");
            this.m_RegularExpressions.Add(2, "[]");
            this.m_RegularExpressions.Add(3, "[^]");
            this.m_RegularExpressions.Add(4, "-");
            this.m_RegularExpressions.Add(5, @"\p{}");
            this.m_RegularExpressions.Add(6, @"\P{}");
            this.m_RegularExpressions.Add(7, @"\w");
            this.m_RegularExpressions.Add(8, @"\W");
            this.m_RegularExpressions.Add(9, @"\s");
            this.m_RegularExpressions.Add(10, @"\S");
            this.m_RegularExpressions.Add(11, @"\d");
            this.m_RegularExpressions.Add(12, @"\D");
            this.m_RegularExpressions.Add(13, @"*");
            this.m_RegularExpressions.Add(14, @"+");
            this.m_RegularExpressions.Add(15, @"?");
            this.m_RegularExpressions.Add(16, @"{n}");
            this.m_RegularExpressions.Add(17, @"{n,}");
            this.m_RegularExpressions.Add(18, @"{n,m}");
            this.m_RegularExpressions.Add(19, @"\a");
            this.m_RegularExpressions.Add(20, @"\b");
            this.m_RegularExpressions.Add(21, @"\t");
            this.m_RegularExpressions.Add(22, @"\v");
            this.m_RegularExpressions.Add(23, @"\f");
            this.m_RegularExpressions.Add(24, @"\n");
            this.m_RegularExpressions.Add(25, @"\e");
            this.m_RegularExpressions.Add(26, @"\000");
            this.m_RegularExpressions.Add(27, @"\x00");
            this.m_RegularExpressions.Add(28, @"\c");
            this.m_RegularExpressions.Add(29, @"^");
            this.m_RegularExpressions.Add(30, @"$");
            this.m_RegularExpressions.Add(31, @"\A");
            this.m_RegularExpressions.Add(32, @"\Z");
            this.m_RegularExpressions.Add(33, @"\G");
            this.m_RegularExpressions.Add(34, @"|");
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="EditboxWithRegularExpressions"/> 
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; 
        ///  false to release only unmanaged resources.</param>
        /// <remarks>If disposing equals true, the method is called directly or indirectly by a 
        /// user's code. Managed and unmanaged resources can be disposed.<br></br><br>If 
        /// disposing equals false, the method has been called by the runtime from inside the 
        /// finalizer and you should not reference other objects. Only unmanaged resources 
        /// can be disposed.</br></remarks>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The menu is created lazily and is not registered in components, so it is
                // disposed here. Setting it to null lets a later click build a new one.
                if (menu != null)
                {
                    menu.Dispose();
                    menu = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the current text in the control.
        /// </summary>
        public override string Text
        {
            // Forwards to the inner text box. Setting it raises the inner TextChanged, which this
            // control forwards as well.
            get { return this.uxValueTextBox.Text; }
            set { this.uxValueTextBox.Text = value; }
        }

		/// <summary>
		/// Gets or sets a value indicating whether a regular expression include portion of 
		/// a regular expression string and allow users to put their regular expression into the
		/// the area within the correct delimiters and flags.
		/// </summary>
		public bool UseDelimiters
		{
			get { return this.m_UseDelimiters; }
			set { this.m_UseDelimiters = value; }
		}

		/// <summary>
		/// Clears the undo information and removes all text from the text box.
		/// </summary>
		public void Clear()
		{
			this.uxValueTextBox.Clear();
		}

		/// <summary>
		/// Selects all of the text in the text box.
		/// </summary>
		public void SelectAll()
		{
			this.uxValueTextBox.SelectAll();
		}

		/// <summary>
		/// Handles regular expression menu button click event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRegExp_Click(object sender, EventArgs e)
		{
			// The menu is built on the first click and then reused, so changes to m_MenuRegexList
			// after that point are not shown.
			if (this.menu == null)
			{
				this.menu = new RtlContextMenu();
				this.BuildRegexMenuList(this.menu);
			}

            if (this.menu != null)
            {
                menu.Show(this.btnRegExp);
            }
		}

		/// <summary>
		/// Builds the regular expression menu list
		/// </summary>
		/// <param name="menu"></param>
		private void BuildRegexMenuList (ContextMenuStrip menu)
		{
            // Only entries without a SubMenu get the handler and a Tag; entries with a submenu are
            // only containers.
            foreach (RegexListMenuItem rlmi in this.m_MenuRegexList)
            {
                if (rlmi.SubMenu == null)
                {
                    // Tag carries the id that item_Click looks up in m_RegularExpressions.
                    ToolStripMenuItem item = new ToolStripMenuItem(rlmi.Display, null, this.m_Handler);
                    item.Tag = rlmi.Value;
                    menu.Items.Add(item);
                }
                else
                {
                    string display = rlmi.Display;
                    ToolStripMenuItem subItem = new ToolStripMenuItem(display, null, this.BuildSubMenu(rlmi.SubMenu, this.m_Handler));
                    menu.Items.Add(subItem);
                }
            }
		}

		/// <summary>
		/// Builds menu<br></br>
		/// Could be a sub menu item or a simple menu item
		/// </summary>
		/// <param name="list">List of menu items and their values</param>
		/// <param name="handler">Event handler to be called when menu item is clicked</param>
		/// <returns></returns>
		private ToolStripMenuItem[] BuildSubMenu (List<RegexListMenuItem> list, EventHandler handler)
		{
			// Recursive, so groups may nest to any depth. The array is sized to list.Count and
			// each branch fills exactly one slot, so no entry stays null. An empty list yields an
			// empty submenu.
			ToolStripMenuItem[] items = new ToolStripMenuItem[list.Count];
            int index = 0;
			foreach (RegexListMenuItem rlmi in list)
			{
                if (rlmi.SubMenu == null)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(rlmi.Display, null, handler);
                    item.Tag = rlmi.Value;
                    items[index++] = item;
                }
                else
                {
                    string display = rlmi.Display;
                    ToolStripMenuItem subItem = new ToolStripMenuItem(display, null, this.BuildSubMenu(rlmi.SubMenu, handler));
                    items[index++] = subItem;
                }
			}
			return items;
		}

		/// <summary>
		/// Handles whenever the text in the editbox has changed..<br></br>
		/// Is used to fire an event back to the UI
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void uxValueTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Every inner change is forwarded, including those from the Text setter and from
			// item_Click. The sender passed on is the inner text box, not this control.
			if (this.TextChanged != null)
			{
				this.TextChanged(sender, e);
			}
		}

		/// <summary>
		/// Occurs when the item is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void item_Click (object sender, System.EventArgs e)
		{
			// Get Data
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			// Group items carry no Tag and are skipped. Tag is unboxed as int, so a leaf whose
			// Value is not an int throws InvalidCastException.
			if (menuItem != null && menuItem.Tag != null)
			{
				// We keep track of where to put the cursor after the appropriate regex is inserted
				int cursorGoTo = 0;

				string regexToInsert;
                // An id missing from the map is ignored and the text is left unchanged.
                if (this.m_RegularExpressions.TryGetValue((int)menuItem.Tag, out regexToInsert))
                {
                    string value = this.uxValueTextBox.Text;

                    // We assume that the delimiters are incorrectly written if they're not included, and don't care about them
                    if (this.m_UseDelimiters)
                    {
                        // Find the end delimiter for sure, insert before the end
                        int foundIndexEnd = value.LastIndexOf(TokenParser.TokenDelimiterEnd);
                        if (foundIndexEnd != -1)
                        {
                            // Search for the begin delimiter in case it exists
                            int foundIndexBegin = value.LastIndexOf(TokenParser.RegExpEndDelimiter);
                            // Taken only when the regex end delimiter sits directly before the
                            // last token end delimiter, which means the token already holds a
                            // regex section.
                            if (foundIndexBegin != -1 && foundIndexBegin == foundIndexEnd - TokenParser.RegExpEndDelimiter.Length)
                            {
                                // Begin delimiter was found, so that spot is where we will insert, overwriting the end delimiter
                                value = value.Insert(foundIndexBegin, regexToInsert);
                                // String.Insert removes nothing. The piece goes in just before the
                                // regex end delimiter, which shifts right. Caret example: with the
                                // delimiter at 20, inserting "[]" gives 20 + 2 - 1 = 21, between
                                // the brackets.
                                cursorGoTo = foundIndexBegin + regexToInsert.Length - 1;
                            }
                            else
                            {
                                // Begin delimiter wasn't found, so add both delimiters around the regex, and insert before the end delimiter
                                StringBuilder regexWithDelimiters = new StringBuilder();
                                regexWithDelimiters.Append(TokenParser.RegExpBeginDelimiter);
                                regexWithDelimiters.Append(regexToInsert);
                                regexWithDelimiters.Append(TokenParser.RegExpEndDelimiter);
                                // Inserted before the token end delimiter, so the new section
                                // stays inside the token.
                                value = value.Insert(foundIndexEnd, regexWithDelimiters.ToString());
                                // The caret lands before the last character of the piece, counted
                                // past the begin delimiter.
                                cursorGoTo = foundIndexEnd + TokenParser.RegExpBeginDelimiter.Length + regexToInsert.Length - 1;
                            }
                        }
                        else
                        {
                            // With no token end delimiter, the last regex end delimiter anywhere
                            // in the text becomes the insertion point.
                            int foundIndexBegin = value.LastIndexOf(TokenParser.RegExpEndDelimiter);
                            if (foundIndexBegin != -1)
                            {
                                // Begin delimiter was found, put the regex before the begin delimiter
                                value = value.Insert(foundIndexBegin, regexToInsert);
                                cursorGoTo = foundIndexBegin + regexToInsert.Length - 1;
                            }
                            else
                            {
                                // Begin delimiter wasn't found, so add both delimiters around the regex
                                value += TokenParser.RegExpBeginDelimiter;
                                value += regexToInsert;
                                value += TokenParser.RegExpEndDelimiter;
                                cursorGoTo = TokenParser.RegExpBeginDelimiter.Length + regexToInsert.Length - 1;
                            }
                        }
                    }
                    else
                    {
                        // We don't care about the <<>> delimiters, inserted at the cursor location
                        value = value.Insert (this.uxValueTextBox.SelectionStart, regexToInsert);
                        // SelectionStart is read before Text is reassigned below, because
                        // assigning Text can move the caret. Example: with the caret at 3,
                        // inserting "{n}" puts it at 3 + 3 - 1 = 5, just before "}". A
                        // one-character piece such as "." leaves the caret before it.
                        cursorGoTo = this.uxValueTextBox.SelectionStart + regexToInsert.Length - 1;
                    }

                    // Assigning Text raises TextChanged for the whole new value. The selection is
                    // set after Focus and with zero length, so the caret sits at cursorGoTo with
                    // nothing selected.
                    this.uxValueTextBox.Text = value;
                    this.uxValueTextBox.Focus();
                    this.uxValueTextBox.SelectionStart = cursorGoTo;
                    this.uxValueTextBox.SelectionLength = 0;
                }
			}
		}

		/// <summary>
		/// Creates the controls.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditboxWithRegularExpressions));
			this.uxValueTextBox = new SelneDorBox();
			this.btnRegExp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// uxValueTextBox
			// 
			resources.ApplyResources(this.uxValueTextBox, "uxValueTextBox");
			this.uxValueTextBox.Name = "uxValueTextBox";
			this.uxValueTextBox.TextChanged += new System.EventHandler(this.uxValueTextBox_TextChanged);
			// 
			// btnRegExp
			// 
			resources.ApplyResources(this.btnRegExp, "btnRegExp");
			this.btnRegExp.Name = "btnRegExp";
			this.btnRegExp.UseVisualStyleBackColor = true;
			this.btnRegExp.Click += new System.EventHandler(this.btnRegExp_Click);
			// 
			// EditboxWithRegularExpressions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnRegExp);
			this.Controls.Add(this.uxValueTextBox);
			this.Name = "EditboxWithRegularExpressions";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        /// <summary>
        /// Menu entry made of a label plus either a Value or a SubMenu. A Value marks a leaf, and
        /// it must be an int id for item_Click; a SubMenu marks a group.
        /// </summary>
        [Serializable]
        public class RegexListMenuItem
        {
            object m_Value;
            string m_Display;
            List<RegexListMenuItem> m_SubMenu;

            public RegexListMenuItem() { }

            public RegexListMenuItem(string display, object value)
            {
                m_Value = value;
                m_Display = display;
            }

            public object Value { [DebuggerStepThrough] get => m_Value; [DebuggerStepThrough] set => m_Value = value; }
            public string Display { [DebuggerStepThrough] get => m_Display; [DebuggerStepThrough] set => m_Display = value; }

            public override string ToString()
            {
                // Falls back from Display to the text of Value and then to the type name, so an
                // entry with an empty label still shows something.
                return string.IsNullOrEmpty(this.Display) ? (this.Value != null ? this.Value.ToString() : base.ToString()) : this.Display;
            }

            public List<RegexListMenuItem> SubMenu { get => m_SubMenu; set => m_SubMenu = value; }
        }
    }
}
