using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Obnevio.FieldsViewer.Properties;
using System.Diagnostics;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// An input control with a button that inserts regular expression elements and an optional test feature.
    /// </summary>
    internal class ControlWithRegularExpressions : RtlUserControl
    {
        /// <summary>
        /// Pixel gap between the input and the regex button in both directions. Setting it through
        /// TextBoxButtonSpacing lays the control out again.
        /// </summary>
        private int spacing = 6;

        [Serializable]
        internal class RegexListMenuItem
        {
            private Object m_Value;
            private String m_Display;
            private List<RegexListMenuItem> m_SubMenu;

            public RegexListMenuItem()
            {
            }

            public RegexListMenuItem(String display, Object value)
            {
                this.m_Value = value;
                this.m_Display = display;
            }

            /// <summary>
            /// Get or set the value corresponding to this control.
            /// </summary>
            public Object Value
            {
                [DebuggerStepThrough]
                get { return this.m_Value; }
                [DebuggerStepThrough]
                set { this.m_Value = value; }
            }

            /// <summary>
            /// Get or set the display string for this control.
            /// </summary>
            public String Display
            {
                [DebuggerStepThrough]
                get { return this.m_Display; }
                [DebuggerStepThrough]
                set { this.m_Display = value; }
            }

            /// <summary>
            /// Menu text falls back from Display to Value to the type name. An empty Display counts
            /// as missing.
            /// </summary>
            public override string ToString()
            {
                if (!String.IsNullOrEmpty(this.m_Display))
                {
                    return m_Display;
                }
                if (this.m_Value != null)
                {
                    return m_Value.ToString();
                }
                else
                {
                    return base.ToString();
                }
            }

            /// <summary>
            /// Get or set the subMenu items for this control.
            /// </summary>
            /// 
            public List<RegexListMenuItem> SubMenu
            {
                get { return this.m_SubMenu; }
                set { this.m_SubMenu = value; }
            }
        }

        private List<RegexListMenuItem> m_MenuRegexList = new List<RegexListMenuItem>( );
        private System.Windows.Forms.Control m_inputControl;
        private Dictionary<int, String> m_RegularExpressions = new Dictionary<int, string>();
        private Dictionary<int, int> insertionPoints = new Dictionary<int, int>();
        private EventHandler m_Handler;
        private bool m_UseDelimiters;
        private RtlContextMenu menu;
        private bool showRegexTest = false;
        private bool displayAllMatches = false;
        private bool displayReallyAllMatches = false;
        private bool displayMultiValuedMatches = false;
        private bool caseSensitive = true;
        private Button btnRegExp;
        private Button btnTest;
        /// <summary>
        /// Static, so the resource is scaled to 12×12 once and the same image is shared by every
        /// instance.
        /// </summary>
        private static Image RegExpImage = new Bitmap(Resources.Regex, new Size(12, 12));
        private bool showMatchGroupsInTestResult = false;
        private bool readOnly = false;
        private TextBox lblTestResults;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Default C-tor
        /// </summary>
        public ControlWithRegularExpressions()
        {
            InitializeComponent();
            // One delegate instance is stored so every leaf menu item shares item_Click.
            m_Handler = item_Click;
            this.m_UseDelimiters = true;
            // Starts disabled because there is no text to test yet.
            this.btnTest.Enabled = false;
            this.btnRegExp.Image = RegExpImage;
            InitializeRegExpMap();

            // Each leaf's value is its int key into m_RegularExpressions and insertionPoints; the
            // label text is display only. Keys need not follow menu order, for example 35 sits
            // third in this list.
            RegexListMenuItem CharacterClass = new RegexListMenuItem(Resources.RegExpCharacterClasses, null);
            {
                List<RegexListMenuItem> cc = new List<RegexListMenuItem>();
                cc.Add(new RegexListMenuItem(".  " + Resources.RegExpCharClasses1, 1));
                cc.Add(new RegexListMenuItem("[]  " + Resources.RegExpCharClasses2, 2));
                cc.Add(new RegexListMenuItem("()  " + Resources.RegExpCharClasses35, 35));
                cc.Add(new RegexListMenuItem("[^]  " + Resources.RegExpCharClasses3, 3));
                cc.Add(new RegexListMenuItem("-  " + Resources.RegExpCharClasses4, 4));
                cc.Add(new RegexListMenuItem(@"\p{}  " + Resources.RegExpCharClasses5, 5));
                cc.Add(new RegexListMenuItem(@"\P{}  " + Resources.RegExpCharClasses6, 6));
                cc.Add(new RegexListMenuItem(@"\w  " + Resources.RegExpCharClasses7, 7));
                cc.Add(new RegexListMenuItem(@"\W  " + Resources.RegExpCharClasses8, 8));
                cc.Add(new RegexListMenuItem(@"\s  " + Resources.RegExpCharClasses9, 9));
                cc.Add(new RegexListMenuItem(@"\S  " + Resources.RegExpCharClasses10, 10));
                cc.Add(new RegexListMenuItem(@"\d  " + Resources.RegExpCharClasses11, 11));
                cc.Add(new RegexListMenuItem(@"\D  " + Resources.RegExpCharClasses12, 12));
                CharacterClass.SubMenu = cc;
            }

            RegexListMenuItem Quantifiers = new RegexListMenuItem(Resources.RegExpQuantifiers, null);
            {
                List<RegexListMenuItem> qq = new List<RegexListMenuItem>();
                qq.Add(new RegexListMenuItem("*  " + Resources.RegExpQuantifiers1, 13));
                qq.Add(new RegexListMenuItem("+  " + Resources.RegExpQuantifiers2, 14));
                qq.Add(new RegexListMenuItem("?  " + Resources.RegExpQuantifiers3, 15));
                qq.Add(new RegexListMenuItem("{n}  " + Resources.RegExpQuantifiers4, 16));
                qq.Add(new RegexListMenuItem("{n,}  " + Resources.RegExpQuantifiers5, 17));
                qq.Add(new RegexListMenuItem("{n,m}  " + Resources.RegExpQuantifiers6, 18));
                
                Quantifiers.SubMenu = qq;
            }

            RegexListMenuItem CharacterEscapes = new RegexListMenuItem(Resources.RegExpCharEscapes, null);
            {
                List<RegexListMenuItem> ee = new List<RegexListMenuItem>();
                ee.Add(new RegexListMenuItem(@"\a  " + Resources.RegExpCharEscapes1, 19));
                ee.Add(new RegexListMenuItem(@"\b  " + Resources.RegExpCharEscapes2, 20));
                ee.Add(new RegexListMenuItem(@"\t  " + Resources.RegExpCharEscapes3, 21));
                ee.Add(new RegexListMenuItem(@"\v  " + Resources.RegExpCharEscapes4, 22));
                ee.Add(new RegexListMenuItem(@"\f  " + Resources.RegExpCharEscapes5, 23));
                ee.Add(new RegexListMenuItem(@"\n  " + Resources.RegExpCharEscapes6, 24));
                ee.Add(new RegexListMenuItem(@"\e  " + Resources.RegExpCharEscapes7, 25));
                ee.Add(new RegexListMenuItem(@"\040  " + Resources.RegExpCharEscapes8, 26));
                ee.Add(new RegexListMenuItem(@"\x20  " + Resources.RegExpCharEscapes9, 27));
                ee.Add(new RegexListMenuItem(@"\c  " + Resources.RegExpCharEscapes10, 28));

                CharacterEscapes.SubMenu = ee;
            }

            RegexListMenuItem Metacharacters = new RegexListMenuItem(Resources.RegExpMetacharacters, null);
            {
                List<RegexListMenuItem> mm = new List<RegexListMenuItem>();
                mm.Add(new RegexListMenuItem(@"^  " + Resources.RegExpMetacharacters1, 29));
                mm.Add(new RegexListMenuItem(@"$  " + Resources.RegExpMetacharacters2, 30));
                mm.Add(new RegexListMenuItem(@"\A  " + Resources.RegExpMetacharacters3, 31));
                mm.Add(new RegexListMenuItem(@"\Z  " + Resources.RegExpMetacharacters4, 32));
                mm.Add(new RegexListMenuItem(@"\G  " + Resources.RegExpMetacharacters5, 33));

                Metacharacters.SubMenu = mm;
            }

            
            RegexListMenuItem Alternations = new RegexListMenuItem(Resources.RegExpAlternations, null);
            {
                List<RegexListMenuItem> alt = new List<RegexListMenuItem>();
                alt.Add(new RegexListMenuItem(@"|  " + Resources.RegExpAlternations1, 34));

                Alternations.SubMenu = alt;
            }

            this.m_MenuRegexList.Add(CharacterClass);
            this.m_MenuRegexList.Add(Quantifiers);
            this.m_MenuRegexList.Add(CharacterEscapes);
            this.m_MenuRegexList.Add(Metacharacters);
            this.m_MenuRegexList.Add(Alternations);
            
        }

        /// <summary>
        /// The event generated when the input text has changed.
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// Indicates whether the Test button, the Regex Test toolbar and the Test Results text box are shown in this control.
        /// </summary>
        public bool ShowRegexTest
        {
            set
            {
                // The field is set before DoLayout because DoLayout reads ShowRegexTest to decide
                // whether to place the test row.
                if (this.showRegexTest != value)
                {
                    this.showRegexTest = value;
                    DoLayout();
                    this.btnTest.Visible = this.showRegexTest;
                    this.lblTestResults.Visible = this.showRegexTest;
                    
                }
            }

            get
            {
                return this.showRegexTest;
            }
        }

        /// <summary>
        /// When the "regex test" is performed on multi-valued fields, this option controls whether 
        /// all of the matches are displayed. If false, only the first match is displayed. If true, all matches are displayed.
        /// </summary>
        /// <remarks>
        /// The final string value of the test results is separated by a system-delimited newline.
        /// </remarks>
        public bool RegexTestDisplaysAllGroups
        {
            set
            {
                this.displayAllMatches = value;
            }

            get
            {
                return this.displayAllMatches;
            }
        }

        /// <summary>
        /// Indicates whether the right side Regular Expression button is enabled.
        /// </summary>
        /// 
        public bool EnableRegexButton
        {
            set
            {
                this.btnRegExp.Enabled = value;
            }
            get
            {
                return this.btnRegExp.Enabled;
            }
        }

        /// <summary>
        /// Indicates if RegexTest will display all sub-matches defined in all matches. RegexTestDisplaysAllGroups supercedes this property.
        /// </summary>
        /// 
        public bool RegexTestDisplaysAllMatches
        {
            set
            {
                this.displayReallyAllMatches = value;
            }
            get
            {
                return this.displayReallyAllMatches;
            }
        }

        /// <summary>
        /// Indicates if RegexTest will extract multivalued results for a given sub-match.
        /// </summary>
        /// 
        public bool RegexTestDisplaysMultiValued
        {
            set
            {
                this.displayMultiValuedMatches = value;
            }
            get
            {
                return this.displayMultiValuedMatches;
            }
        }

        /// <summary>
        /// Indicates if the regular expression pattern will be case
        /// sensitive or not when the user runs a test of this control.
        /// </summary>
        ///
        public bool RegexTestIsCaseSensitive
        {
            set
            {
                this.caseSensitive = value;
            }

            get
            {
                return this.caseSensitive;
            }
        }

        /// <summary>
        /// Access to the buddy control.
        /// </summary>
        public System.Windows.Forms.Control InputControl
        {
            set
            {
                if (!ReferenceEquals(this.m_inputControl, value))
                {
                    // remove previous from this control
                    if (this.m_inputControl != null)
                    {
                        // The old control is detached and its handlers removed before the reference
                        // changes, so it no longer toggles btnTest or raises TextChanged. A new delegate for the same
                        // method compares equal, so the removal matches the earlier subscription.
                        this.Controls.Remove(this.m_inputControl);
                        this.m_inputControl.TextChanged -= new EventHandler(m_inputControl_TextChanged);
                        this.m_inputControl.TextChanged -= new EventHandler(uxValueTextBox_TextChanged);
                    }

                    // set new reference
                    this.m_inputControl = value;

                    // adds to control collection
                    if (this.m_inputControl != null)
                    {
                        // Anchored on both sides so the input stretches with the control between
                        // layouts.
                        this.m_inputControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                        this.m_inputControl.TextChanged += new EventHandler(m_inputControl_TextChanged);
                        this.m_inputControl.TextChanged += new EventHandler(uxValueTextBox_TextChanged);
                        this.Controls.Add(this.m_inputControl);
                    }

                    // Update the layout
                    this.Refresh();
                }
            }
            get
            {
                return this.m_inputControl;
            }
        }

        /// <summary>
        /// Return or set the amount of space, in pixels, between the text box and regular expression button.
        /// </summary>
        public int TextBoxButtonSpacing
        {
            get { return this.spacing; }
            set { this.spacing = value; DoLayout(); }
        }

        /// <summary>
        /// When the Regular Expression is tested, ie. when the regexp F(o+)bar is applied to the value
        /// "Foobar" the match groups will be part of the output. In this case that means that the
        /// match of the expression will be Fo. Whereas without match groups enabled, the output will be Foobar.
        /// </summary>
        public bool ShowMatchGroupsInTestResult 
        {
            get 
            {
                return this.showMatchGroupsInTestResult;
            }
            set 
            {
                this.showMatchGroupsInTestResult = value;
            }
        }

        /// <summary>
        /// Determines whether the control is in read-only mode.
        /// If true, the user will be unable to make changes to the text.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;

                    if (this.InputControl is TextBox)
                    {
                        ((TextBox)InputControl).ReadOnly = this.readOnly;
                    }
                    else if (this.InputControl != null)
                    {
                        // ComboBoxes and other controls don't support ReadOnly so we'll disable it instead
                        this.InputControl.Enabled = !this.readOnly;
                    }

                    // Disable regular expressions buttons if read-only
                    this.btnRegExp.Enabled = !this.readOnly;
                    // Same rule as m_inputControl_TextChanged: Test is usable only when the
                    // control is editable and the text is non-empty.
                    this.btnTest.Enabled = !this.readOnly && this.InputControl != null && !String.IsNullOrEmpty(this.InputControl.Text);
                }
            }
        }

        private void InitializeRegExpMap()
        {
            // Keys are the Tags of the leaf menu items built in the constructor, and each key also
            // needs an entry in insertionPoints. Dictionary.Add throws ArgumentException on a
            // duplicate key, so this runs once per instance, from the constructor.
            m_RegularExpressions.Add(1, ".");
            m_RegularExpressions.Add(2, "[]");
            m_RegularExpressions.Add(3, "[^]");
            m_RegularExpressions.Add(4, "-");
            m_RegularExpressions.Add(5, "\\p{}");
            m_RegularExpressions.Add(6, "\\P{}");
            m_RegularExpressions.Add(7, "\\w");
            m_RegularExpressions.Add(8, "\\W");
            m_RegularExpressions.Add(9, "\\s");
            m_RegularExpressions.Add(10, "\\S");
            m_RegularExpressions.Add(11, "\\d");
            m_RegularExpressions.Add(12, "\\D");
            m_RegularExpressions.Add(13, "*");
            m_RegularExpressions.Add(14, "+");
            m_RegularExpressions.Add(15, "?");
            m_RegularExpressions.Add(16, "{n}");
            m_RegularExpressions.Add(17, "{n,}");
            m_RegularExpressions.Add(18, "{n,m}");
            m_RegularExpressions.Add(19, @"\a");
            m_RegularExpressions.Add(20, @"\b");
            m_RegularExpressions.Add(21, @"\t");
            m_RegularExpressions.Add(22, @"\v");
            m_RegularExpressions.Add(23, @"\f");
            m_RegularExpressions.Add(24, @"\n");
            m_RegularExpressions.Add(25, @"\e");
            m_RegularExpressions.Add(26, @"\000");
            m_RegularExpressions.Add(27, @"\x00");
            m_RegularExpressions.Add(28, @"\c");
            m_RegularExpressions.Add(29, "^");
            m_RegularExpressions.Add(30, "$");
            m_RegularExpressions.Add(31, @"\A");
            m_RegularExpressions.Add(32, @"\Z");
            m_RegularExpressions.Add(33, @"\G");
            m_RegularExpressions.Add(34, @"|");
            m_RegularExpressions.Add(35, @"()");

            // Populate the caret location when a user selects regular expression.
            insertionPoints.Add(1, 1);
            // Each value is the caret position counted from the start of the inserted text. "\p{}"
            // with 3 lands between the braces, "{n,m}" with 4 before the closing brace, "^" with 1
            // after the anchor, and "$" with 0 before it.
            insertionPoints.Add(2, 1);
            insertionPoints.Add(3, 2);
            insertionPoints.Add(4, 1);
            insertionPoints.Add(5, 3);
            insertionPoints.Add(6, 3);
            insertionPoints.Add(7, 2);
            insertionPoints.Add(8, 2);
            insertionPoints.Add(9, 2);
            insertionPoints.Add(10, 2);
            insertionPoints.Add(11, 2);
            insertionPoints.Add(12, 2);
            insertionPoints.Add(13, 1);
            insertionPoints.Add(14, 1);
            insertionPoints.Add(15, 1);
            insertionPoints.Add(16, 2);
            insertionPoints.Add(17, 3);
            insertionPoints.Add(18, 4);
            insertionPoints.Add(19, 2);
            insertionPoints.Add(20, 2);
            insertionPoints.Add(21, 2);
            insertionPoints.Add(22, 2);
            insertionPoints.Add(23, 2);
            insertionPoints.Add(24, 2);
            insertionPoints.Add(25, 2);
            insertionPoints.Add(26, 4);
            insertionPoints.Add(27, 4);
            insertionPoints.Add(28, 2);
            insertionPoints.Add(29, 1);
            insertionPoints.Add(30, 0);
            insertionPoints.Add(31, 2);
            insertionPoints.Add(32, 2);
            insertionPoints.Add(33, 2);
            insertionPoints.Add(34, 1);
            insertionPoints.Add(35, 1);
        }

        /// <summary>
        /// Get or set the input control's text.
        /// </summary>
        public override string Text
        {
            // With no input control, Text reads as empty and writes are ignored.
            get
            {
                if (this.m_inputControl != null)
                {
                    return this.m_inputControl.Text;
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                if (this.m_inputControl != null)
                {
                    this.m_inputControl.Text = value;
                }
            }
        }

        /// <summary>
        /// Clears the text in the input control.
        /// </summary>
        public void Clear()
        {
            // Requires InputControl to be set; unlike Text, there is no null check here.
            m_inputControl.Text = string.Empty;
        }

        /// <summary>
        /// Selects all the text in the input control.
        /// </summary>
        public void SelectAll()
        {
            if (m_inputControl != null)
            {
                // Only TextBox and ComboBox inputs are handled; any other input control is left
                // unchanged.
                if (m_inputControl is TextBox)
                {
                    ((TextBox)m_inputControl).SelectAll();
                }
                else if (m_inputControl is ComboBox)
                {
                    ((ComboBox)m_inputControl).SelectAll();
                }
            }
        }

        public bool UseDelimiters
        {
            get { return this.m_UseDelimiters; }
            set { this.m_UseDelimiters = value; }
        }

        /// <summary>
        /// Invoke a layout of the controls.
        /// </summary>
        protected void DoLayout()
        {
            if (this.RightToLeft == RightToLeft.No)
            {
                this.btnRegExp.Location = new Point(this.Width - this.btnRegExp.Width, 0);

                if (this.m_inputControl != null)
                {
                    this.m_inputControl.TabIndex = 0;

                    // When the input is at least as tall as the button it stays at the top.
                    // Otherwise it is centered vertically, rounding up: button 23, input 20 gives
                    // y = ceil(1.5) = 2.
                    if (this.m_inputControl.Height >= this.btnRegExp.Height)
                        this.m_inputControl.Bounds = new System.Drawing.Rectangle(0, 0, Width - btnRegExp.Width - this.TextBoxButtonSpacing, this.m_inputControl.Height);
                    else
                    {
                        //We need to add some space to ensure that the text within the textbox is visible. 
                        //It gets clipped within the list control because the textbox is cross the bounds of
                        //the list box.
                        int y = (int)Math.Ceiling((double)(btnRegExp.Height - m_inputControl.Height) / 2d);
                        this.m_inputControl.Bounds = new System.Drawing.Rectangle(0, y, Width - btnRegExp.Width - this.TextBoxButtonSpacing, this.m_inputControl.Height);
                    }
                }

                if (ShowRegexTest)
                {
                    // The test row sits below whichever of the input and the button ends lower,
                    // bottom margins included. The control's height is then set to end exactly at
                    // the test button, which can shrink it as well as grow it.
                    int bottom = ((InputControl != null) ? Math.Max(InputControl.Bottom + InputControl.Margin.Bottom, btnRegExp.Bottom + btnRegExp.Margin.Bottom) : btnRegExp.Bottom + btnRegExp.Margin.Bottom);
                    this.btnTest.Location = new Point(0, bottom + this.btnTest.Margin.Top);
                    this.lblTestResults.Location = new Point(btnTest.Right + btnTest.Margin.Right, btnTest.Top + (btnTest.Height - lblTestResults.Height) / 2);
                    // lblTestResults.Parent is this control, so the results box stretches to the
                    // right edge. Math.Max keeps the width from going negative when the control is
                    // narrower than the test button.
                    lblTestResults.Width = Math.Max(0, lblTestResults.Parent.Width - lblTestResults.Left);
                    this.Height = this.btnTest.Bottom;
                }
                else
                {
                    // Without the test row the height only grows, so a taller size set by the
                    // container is kept.
                    int bottom = ((InputControl != null) ? Math.Max(this.m_inputControl.Bottom, this.btnRegExp.Bottom) : this.btnRegExp.Bottom);
                    this.Height = Math.Max(this.Height, bottom);
                }
            }
            else
            {
                // Mirror layout: the button sits at the left and the input starts after it plus
                // the spacing. The input width is computed the same way as in the left-to-right
                // case.
                this.btnRegExp.Location = new Point(0, 0);

                if (this.m_inputControl != null)
                {
                    this.m_inputControl.TabIndex = 0;

                    this.m_inputControl.Bounds = new System.Drawing.Rectangle(this.btnRegExp.Width + this.TextBoxButtonSpacing, 0, Width - btnRegExp.Width - this.TextBoxButtonSpacing, this.m_inputControl.Height);
                }

                if (ShowRegexTest)
                {
                    int bottom = ((InputControl != null) ? Math.Max(InputControl.Bottom + InputControl.Margin.Bottom, btnRegExp.Bottom + btnRegExp.Margin.Bottom) : btnRegExp.Bottom + btnRegExp.Margin.Bottom);
                    // Here the test button goes to the right edge and the results box to the left;
                    // the results box width is not changed.
                    this.btnTest.Location = new Point(Width - btnTest.Width, bottom + this.btnTest.Margin.Top);
                    this.lblTestResults.Location = new Point(0, btnTest.Top + (btnTest.Height - lblTestResults.Height) / 2);
                    this.Height = this.btnTest.Bottom;
                }
                else
                {
                    int bottom = ((InputControl != null) ? Math.Max(this.m_inputControl.Bottom, this.btnRegExp.Bottom) : this.btnRegExp.Bottom);
                    this.Height = Math.Max(this.Height, bottom);
                }
            }
        }

        /// <summary>
        /// Gets the preferred height of this control.
        /// </summary>        
        public int PreferredHeight
        {
            get
            {
                // Uses the same bottom edge that DoLayout uses for the test row, then adds the
                // test button and its vertical margins. With the test row shown, this comes to
                // DoLayout's height plus the test button's bottom margin.
                int height = ((InputControl != null) ? Math.Max(InputControl.Bottom + InputControl.Margin.Bottom, btnRegExp.Bottom + btnRegExp.Margin.Bottom) : btnRegExp.Bottom + btnRegExp.Margin.Bottom);

                if (ShowRegexTest)
                {
                    height += btnTest.Margin.Vertical + btnTest.Height;
                }

                return height;
            }
        }        

        protected override void OnRightToLeftLayoutChanged()
        {
            base.OnRightToLeftLayoutChanged();

            // Update the layout since the RTL flag of the wrapped parent has changed
            this.DoLayout();

            // Update the anchoring of some buttons.
            this.btnTest.Anchor = (this.RightToLeft == RightToLeft.No) ? (AnchorStyles.Top | AnchorStyles.Left) : (AnchorStyles.Top | AnchorStyles.Right);
            // The anchors swap with direction so each button stays on the edge where DoLayout puts
            // it when the control resizes.
            this.btnRegExp.Anchor = (this.RightToLeft == RightToLeft.No) ? (AnchorStyles.Top | AnchorStyles.Right) : (AnchorStyles.Top | AnchorStyles.Left);
        }

        protected override bool RightToLeftAutoLayout
        {
            get
            {
                // Since control lays its buddy control out (in order to extend the text box to align with the button), it is 
                // not useful to use the standard AutoRightToLeftLayout feature.
                return false;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Layout runs before base.OnResize, so Resize subscribers see the children already
            // placed.
            this.DoLayout();
            base.OnResize(e);
        }

        public override void Refresh()
        {
            // Refresh also re-runs layout; the InputControl setter relies on this to fit a new
            // input control.
            this.DoLayout();
            base.Refresh(); ;
        }

        /// <summary>
        /// Method invoked when the regexp button is pressed.
        /// </summary>
        /// <param name="sender">The RegExp button</param>
        /// <param name="e">The event</param>
        private void btnRegExp_Click(object sender, EventArgs e)
        {
            
            // The menu is built once, on the first click, and then reused. Its RightToLeft is
            // copied on every show because the control's direction can change after it was built.
            if (this.menu == null)
            {
                this.menu = new RtlContextMenu();
                BuildRegexMenuList(this.menu);
            }

            //The user may have right to left languages thus we need to adjust the menu as such.
            if (this.menu != null)
            {
                menu.RightToLeft = this.RightToLeft;
                menu.Show(this.btnRegExp);
            }

            if (this.InputControl != null)
            {
                this.InputControl.Select();
            }

        }

        private void BuildRegexMenuList(ContextMenuStrip menu)
        {
            foreach (RegexListMenuItem regexVal in this.m_MenuRegexList)
            {
                if (regexVal.SubMenu == null)
                {
                    // Leaf items get the shared click handler and their int key as Tag. Items with
                    // a submenu get only their children, so clicking a category inserts nothing.
                    ToolStripMenuItem item = new ToolStripMenuItem(regexVal.Display, null, m_Handler);
                    item.Tag = regexVal.Value;
                    menu.Items.Add(item);
                }
                else
                {

                    string d = regexVal.Display;
                    ToolStripMenuItem item;
                    ToolStripMenuItem[] menuItems = BuildSubMenu(regexVal.SubMenu, m_Handler);
                    item = new ToolStripMenuItem(d, null, menuItems);
                    menu.Items.Add(item);
                }
            }
        }

        private ToolStripMenuItem[] BuildSubMenu(List<RegexListMenuItem> list, EventHandler handler)
        {
            // Each list entry fills exactly one slot, so the array is sized to list.Count. Nested
            // SubMenu lists are built by recursion.
            ToolStripMenuItem[] menus = new ToolStripMenuItem[list.Count];

            int index = 0;
            foreach (RegexListMenuItem regexVal in list)
            {
                if (regexVal.SubMenu == null)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(regexVal.Display, null, handler);
                    item.Tag = regexVal.Value;
                    menus[index++] = item;
                }
                else
                {

                    string d = regexVal.Display;
                    ToolStripMenuItem item;
                    ToolStripMenuItem[] menuItems = BuildSubMenu(regexVal.SubMenu, handler);
                    item = new ToolStripMenuItem(d, null, menuItems);
                    menus[index++] = item;
                }
            }

            return menus;
        }

        private void uxValueTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.TextChanged != null)
            {
                this.TextChanged(sender, e);
            }
        }

        private void item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem ctrl = sender as ToolStripMenuItem;
            
            if (ctrl != null && ctrl.Tag != null)
            {
                int offset = 0;
                String regexString;
                // Tag must be a boxed int, because the unboxing cast throws InvalidCastException
                // for any other type, long included. An int with no entry in m_RegularExpressions
                // is ignored.
                if (
                    this.m_RegularExpressions.TryGetValue((int)ctrl.Tag, out regexString)
                    )
                {
                    // A key missing from insertionPoints leaves offset at 0, the start of the
                    // inserted element.
                    if (!this.insertionPoints.TryGetValue((int)ctrl.Tag, out offset))
                        offset = 0;

                    String controlText = this.InputControl.Text;
                    if (this.m_UseDelimiters)
                    {
                        // With delimiters on, the element goes before the last TokenDelimiterEnd.
                        // It reuses a RegExpEndDelimiter that sits directly before that position,
                        // or adds a new Begin/End pair there. Only the last occurrence counts, so
                        // earlier tokens in the text are not changed here.
                        int lastClosingBracket = controlText.LastIndexOf(Resources.TokenDelimiterEnd);
                        if (lastClosingBracket != -1)
                        {
                            // We insert the regular expression inside the delimiters.

                            int lastRegExpCloser = controlText.LastIndexOf(Resources.RegExpEndDelimiter);
                            if (
                                lastRegExpCloser != -1
                                && lastRegExpCloser == lastClosingBracket - Resources.RegExpEndDelimiter.Length // Make sure the "}}" is right before the "]"
                                )
                            {
                                // We don't need to append another set of bounding "{}" we can just insert in the right place
                                controlText = controlText.Insert(lastRegExpCloser, regexString);

                                // Here offset becomes absolute: the index of the last character of
                                // the inserted element. Example: closer at 10 and "\d" puts the
                                // element at 10–11, so offset is 11.
                                offset = lastRegExpCloser + regexString.Length - 1;
                            }
                            else
                            {
                                StringBuilder regexBuilder = new StringBuilder();
                                regexBuilder.Append(Resources.RegExpBeginDelimiter);
                                regexBuilder.Append(regexString);
                                regexBuilder.Append(Resources.RegExpEndDelimiter);
                                controlText = controlText.Insert(lastClosingBracket, regexBuilder.ToString());

                                // Also absolute: the index of the element's last character,
                                // counted just past the newly added begin delimiter.
                                offset = lastClosingBracket + Resources.RegExpBeginDelimiter.Length + regexString.Length - 1;
                            }
                        }
                        else
                        {
                            // With no token end, the element joins the last regex block anywhere
                            // in the text. If there is none, a new delimited block is appended to
                            // the end of the text.
                            int lastRegExpEnd = controlText.LastIndexOf(Resources.RegExpEndDelimiter);
                            if (lastRegExpEnd != -1)
                            {
                                controlText = controlText.Insert(lastRegExpEnd, regexString);
                                offset = lastRegExpEnd + regexString.Length - 1;
                            }
                            else
                            {
                                controlText += Resources.RegExpBeginDelimiter;
                                controlText += regexString;
                                controlText += Resources.RegExpEndDelimiter;
                                offset = Resources.RegExpBeginDelimiter.Length + regexString.Length - 1;
                            }
                        }
                    }

                    // Without delimiters, the TextBox path inserts the element at the caret, and the caret then
                    // moves to SelectionStart plus offset. Without delimiters, offset is relative
                    // to the element: with the caret at 5, "[^]" lands at 5–7 and the caret ends
                    // at 7, between ^ and ].
                    if (this.InputControl is TextBox)
                    {
                        TextBox tb = (TextBox)this.InputControl;
                        if (!this.m_UseDelimiters)
                        {
                            controlText = controlText.Insert(tb.SelectionStart, regexString);
                            offset = tb.SelectionStart + offset;
                        }
                        tb.Text = controlText;
                        tb.SelectionStart = offset;
                        tb.SelectionLength = 0;
                    }
                    else if (this.InputControl is ComboBox)
                    {
                        ComboBox cb = (ComboBox)this.InputControl;
                        if (cb.Text == null)
                        {
                            cb.Text = string.Empty;
                        }
                        string start = cb.Text.Substring(0, cb.SelectionStart);
                        string end = cb.Text.Substring(cb.SelectionStart + cb.SelectionLength);
                        cb.Text = this.m_UseDelimiters ? controlText : start + regexString + end;
                        cb.SelectionStart = this.m_UseDelimiters ? offset : start.Length + offset;
                    }

                    this.InputControl.Focus();
                }
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            RegexInputDialog inputDialog = new RegexInputDialog();
            // The dialog gets the current pattern. Matching uses the dialog's Regex, and this
            // method does not write it back to the input.
            inputDialog.Regex = this.InputControl.Text;
            inputDialog.RightToLeftLayout = true;
            inputDialog.RightToLeft = this.RightToLeft;
            LoadLayout(inputDialog);

            if (inputDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    String value;
                    //Handle the carriage return/line feed when performing a regex test
                    String inputValue = inputDialog.TestValue.Replace(Environment.NewLine, "\n");
                    
                    // RegexTestDisplaysAllMatches selects ExtractAll, which also receives
                    // RegexTestDisplaysMultiValued; otherwise Extract runs, taking every match when
                    // RegexTestDisplaysAllGroups is set.
                    if (!this.displayReallyAllMatches)
                    {
                        value = RegExUtility.Extract(inputValue, inputDialog.Regex, this.displayAllMatches, this.RegexTestIsCaseSensitive, this.ShowMatchGroupsInTestResult);
                    }
                    else
                    {
                        value = RegExUtility.ExtractAll(inputValue, inputDialog.Regex, this.displayMultiValuedMatches, this.RegexTestIsCaseSensitive, this.ShowMatchGroupsInTestResult);
                    }

                    // A null or empty result shows the RegexEmpty text instead of a blank. "\n" is
                    // turned back into Environment.NewLine, undoing the replace on the test value.
                    this.lblTestResults.Text = string.IsNullOrEmpty(value) ? Resources.RegexEmpty : value.Replace("\n", Environment.NewLine);
                }
                catch (Exception ex)
                {
                    // Any exception from the extract calls is shown in the results box instead of
                    // propagating.
                    this.lblTestResults.Text = ex.Message;
                }

            }
            // SaveLayout runs whether the dialog was confirmed or cancelled, pairing with
            // LoadLayout above.
            SaveLayout(inputDialog);
            
        }
        /// <summary>
        /// Method to facilitate loading the RegexInputDialog layout in derived controls 
        /// </summary>
        /// <param name="inputDialog">Regex Input Dialog</param>
        protected virtual void LoadLayout(RegexInputDialog inputDialog)
        {

        }

        /// <summary>
        /// Method to facilitate saving the RegexInputDialog layout in derived controls 
        /// </summary>
        /// <param name="inputDialog">Regex Input Dialog</param>
        protected virtual void SaveLayout(RegexInputDialog inputDialog)
        {

        }

        /// <summary>
        /// Clears the regular expression testing results.
        /// </summary>
        public void ClearRegexTestResults()
        {
            this.lblTestResults.Text = string.Empty;
        }

        #region Private Methods

        /// <summary>
        /// Event that disables/enables the TestButton based on the Text in the inputControl.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the EventArgs.</param>
        private void m_inputControl_TextChanged(object sender, EventArgs e)
        {
            // Applies the same rule as the ReadOnly setter on every edit of the input.
            btnTest.Enabled = !string.IsNullOrEmpty(InputControl.Text) && !ReadOnly;
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ControlWithRegularExpressions));
            this.btnRegExp = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.lblTestResults = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnRegExp
            // 
            resources.ApplyResources(this.btnRegExp, "btnRegExp");
            this.btnRegExp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnRegExp.Name = "btnRegExp";
            this.btnRegExp.UseVisualStyleBackColor = true;
            this.btnRegExp.Click += new System.EventHandler(this.btnRegExp_Click);
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // lblTestResults
            // 
            this.lblTestResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.lblTestResults, "lblTestResults");
            this.lblTestResults.Name = "lblTestResults";
            this.lblTestResults.ReadOnly = true;
            this.lblTestResults.TabStop = false;
            // 
            // ControlWithRegularExpressions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnRegExp);
            this.Controls.Add(this.lblTestResults);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "ControlWithRegularExpressions";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
