/*
 * Extends ComboBox with delay-loaded items, type-ahead selection and placeholder text. On
 * drop-down, on navigation keys and on most dialog keys, CheckDelayLoadData raises DelayLoadData
 * with a DelayLoadEventArgs that the handler fills. Unless the handler cancels, those items
 * replace the list and the earlier selection is restored by comparison. Keystrokes in a
 * DropDownList build inputString, which FindString uses to select the first matching item. Focus
 * changes, drop-downs, navigation keys and a pause clear it. The control is owner-drawn, so an
 * empty selection shows InstructionText. A 500 ms timer, restarted on each index change, copies
 * the settled index into selectedIndexWhenGotFocus.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace Obnevio.Metadata.UI
{
    public class ComboBoxEx : ComboBox
    {
        #region Nested Types

        /// <summary>
        /// Carries the caller's user data and the current instruction text to the DelayLoadData
        /// handler, and collects the items it adds through IList&lt;object&gt;. It starts
        /// uncanceled; a handler sets Cancel to keep the current list.
        /// </summary>
        public class DelayLoadEventArgs : CancelEventArgs, IList<object>
        {
            object userData;

            List<object> innerList = new List<object>();

            /// <summary>
            /// Copied back into the control after the handler returns, so a handler can change the
            /// placeholder text.
            /// </summary>
            string instructionText = String.Empty;

            public DelayLoadEventArgs( object userData )
                : base( false )
            {
                this.userData = userData;
            }

            public string InstructionText
            {
                get
                {
                    return instructionText;
                }
                set
                {
                    instructionText = value;
                }
            }

            public bool HasItems
            {
                get
                {
                    return innerList.Count > 0;
                }
            }

            public object UserData
            {
                get
                {
                    return userData;
                }
            }

            #region IList<object> Members

            int ICollection<object>.Count
            {
                get { return innerList.Count; }
            }

            bool ICollection<object>.IsReadOnly
            {
                get { return false; }
            }

            public object this[int index]
            {
                get
                {
                    return innerList[index];
                }
                set
                {
                    innerList[index] = value;
                }
            }

            public int IndexOf( object item )
            {
                return innerList.IndexOf( item );
            }

            void IList<object>.Insert( int index, object item )
            {
                innerList.Insert( index, item );
            }

            public void RemoveAt( int index )
            {
                innerList.RemoveAt( index );
            }

            public void Add( object item )
            {
                innerList.Add( item );
            }

            public void Clear()
            {
                innerList.Clear();
            }

            public bool Contains( object item )
            {
                return innerList.Contains( item );
            }

            void ICollection<object>.CopyTo( object[] array, int arrayIndex )
            {
                innerList.CopyTo( array, arrayIndex );
            }

            public bool Remove( object item )
            {
                return innerList.Remove( item );
            }

            public IEnumerator<object> GetEnumerator()
            {
                return innerList.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return innerList.GetEnumerator();
            }

            public void AddRange( IEnumerable<object> items )
            {
                innerList.AddRange( items );
            }

            #endregion

            /// <summary>
            /// Snapshot that CheckDelayLoadData copies into the combo box items.
            /// </summary>
            internal object[] ToArray()
            {
                return innerList.ToArray();
            }
        }

        #endregion

        private bool shouldDelayLoad = false;
        private bool isDataLoaded = false;
        private bool alwaysDelayLoad = false;
        private bool advancedKeyNavigation = true;

        /// <summary>
        /// Set when loading throws, and kept until the next failure.
        /// </summary>
        private Exception lastDelayLoadException;
        private object userDelayLoadData;

        /// <summary>
        /// Type-ahead prefix built by OnKeyPress. Focus changes, drop-downs, navigation keys,
        /// Escape and the keystroke timeout reset it.
        /// </summary>
        private string inputString = String.Empty;
        /// <summary>
        /// Time of the previous dialog key, compared with keyStrikeTimeout to start a new prefix
        /// after a pause.
        /// </summary>
        private DateTime lastKeyStrike;
        private bool showDelayLoadExceptionsInMessageBox = true;
        private string instructionText = String.Empty;
        private TimeSpan keyStrikeTimeout = TimeSpan.FromSeconds( 3 );
        /// <summary>
        /// Index that OnDropDownClosed restores; -1 means nothing to restore.
        /// </summary>
        private int selectedIndexBeforeDropDownClose = -1;
        private Timer valueChangedTimer;

        [Browsable(true)]
        [DisplayName("Delay Load")]
        [Description("Called when data is needed.")]
        [Category("Delay Loading")]
        public event EventHandler<DelayLoadEventArgs> DelayLoadData;

        [Browsable(false)]
        public bool IsDataLoaded
        {
            get
            {
                // True only when delay loading is on, the alwaysDelayLoad field is off, and a load
                // has succeeded. With delay loading off or AlwaysDelayLoad on, every
                // CheckDelayLoadData call raises the load again.
                return isDataLoaded && ShouldDelayLoad && !alwaysDelayLoad;
            }
            set
            {
                isDataLoaded = value;
            }
        }

        int selectedIndexWhenGotFocus = -1;

        [Browsable(true)]
        [DisplayName("Should Delay Load")]
        [Description("The combo box should delay load its list.")]
        [Category("Delay Loading")]
        [DefaultValue(false)]
        public bool ShouldDelayLoad
        {
            get
            {
                // Attaching any DelayLoadData handler turns delay loading on, whatever the field
                // holds.
                return shouldDelayLoad || DelayLoadData != null;
            }
            set
            {
                shouldDelayLoad = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Always Delay Load")]
        [Description("The combo box should always delay load its list. Even if it has data.")]
        [Category("Delay Loading")]
        [DefaultValue(false)]
        public bool AlwaysDelayLoad
        {
            get
            {
                return ShouldDelayLoad && alwaysDelayLoad;
            }
            set
            {
                alwaysDelayLoad = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Advanced Key Navigation")]
        [Description("Suggest items when a user hits keys.")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool AdvancedKeyNavigation
        {
            get
            {
                return advancedKeyNavigation;
            }
            set
            {
                advancedKeyNavigation = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Advanced Key Timeout")]
        [Description("Timeout (in seconds) before suggestion text is reset.")]
        [Category("Behavior")]
        [DefaultValue( 10 )]
        public int AdvancedKeyTimeout
        {
            get
            {
                // Whole seconds: the getter truncates TotalSeconds, and the setter builds the span
                // from the given count.
                return (int)keyStrikeTimeout.TotalSeconds;
            }
            set
            {
                keyStrikeTimeout = TimeSpan.FromSeconds( value );
            }
        }

        [Browsable(true)]
        [DisplayName("ShowMsgBox")]
        [Description("Show Message Box On Delay Load Error")]
        [Category("Delay Loading")]
        [DefaultValue(false)]
        public bool ShowMessageBoxOnDelayLoadError
        {
            get
            {
                // The getter also requires the shouldDelayLoad field, while CheckDelayLoadData
                // reads showDelayLoadExceptionsInMessageBox directly.
                return shouldDelayLoad && showDelayLoadExceptionsInMessageBox;
            }
            set
            {
                showDelayLoadExceptionsInMessageBox = value;
            }
        }

        /// <summary>
        /// Hidden from the designer because OnDrawItem draws every item itself; InitializeComponent
        /// sets OwnerDrawFixed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DrawMode DrawMode
        {
            get
            {
                return base.DrawMode;
            }
            set
            {
                base.DrawMode = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Instruction Text")]
        [Description("Show this text when the combo box is empty.")]
        [Category("Delay Loading")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Localizable(true)]
        public string InstructionText
        {
            get
            {
                return instructionText;
            }
            set
            {
                if (instructionText != value)
                {
                    instructionText = value;
                    // Repaints so the placeholder updates while no item is selected.
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public object UserDelayLoadData
        {
            get
            {
                return userDelayLoadData;
            }
            set
            {
                userDelayLoadData = value;
            }
        }

        public ComboBoxEx()
            : base()
        {
            InitializeComponent();

            // Debounce: each index change restarts this 500 ms timer, so Tick runs only after the
            // selection has stayed unchanged for half a second.
            valueChangedTimer = new Timer( );
            valueChangedTimer.Interval = 500;
            valueChangedTimer.Tick += new EventHandler( ValueChangedTimer_Tick );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ComboBoxEx
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Keyboard navigation for a closed DropDownList. Each key loads data first, so moves work
        /// on the full list, and each key clears the type-ahead prefix. Returns true when the key
        /// is consumed.
        /// </summary>
        bool HandleCmdKeyPressed( ref Message msg, Keys keyData )
        {
            switch( keyData )
            {
            case Keys.Up:
            case Keys.Prior:
                CheckDelayLoadData();
                inputString = String.Empty;
                // At the first item, Up and PageUp fall through to base.ProcessCmdKey.
                if( SelectedIndex > 0 )
                {
                    SelectedIndex--;
                    return true;
                }
                break;
            case Keys.Down:
            case Keys.Next:
                CheckDelayLoadData();
                inputString = String.Empty;
                // Example: with 5 items and index 4 selected, Down changes nothing here and goes
                // to base handling.
                if( SelectedIndex < Items.Count -1 )
                {
                    SelectedIndex++;
                    return true;
                }
                break;
            case Keys.Home:
                CheckDelayLoadData();
                inputString = String.Empty;
                if( Items.Count > 0 )
                {
                    SelectedIndex = 0;
                }
                return true;
            case Keys.End:
                CheckDelayLoadData();
                inputString = String.Empty;
                // With no items, this sets SelectedIndex to -1, clearing the selection.
                SelectedIndex = Items.Count - 1;
                return true;
            }
            return base.ProcessCmdKey( ref msg, keyData );
        }

        protected string AdvancedKeyNavigationText
        {
            get
            {
                return inputString;
            }
        }

        protected override void OnLostFocus( EventArgs e )
        {
            inputString = String.Empty;
            selectedIndexWhenGotFocus = -1;
            base.OnLostFocus( e );
        }

        protected override void OnGotFocus( EventArgs e )
        {
            inputString = String.Empty;
            // Selection at focus time; the value-changed timer later replaces it with the settled
            // index.
            selectedIndexWhenGotFocus = SelectedIndex;
            base.OnGotFocus( e );
        }

        protected override void OnEnter( EventArgs e )
        {
            inputString = String.Empty;
            base.OnEnter( e );
        }

        protected override void OnLeave( EventArgs e )
        {
            inputString = String.Empty;
            base.OnLeave( e );
        }

        protected override void OnDropDownClosed( EventArgs e )
        {
            inputString = String.Empty;

            // If the selection on close differs from the index last committed or seen while the
            // list was open, that index is put back.
            if( SelectedIndex != selectedIndexBeforeDropDownClose )
            {
                if( selectedIndexBeforeDropDownClose != -1 )
                {
                    SelectedIndex = selectedIndexBeforeDropDownClose;
                }
            }

            // Cleared so the next close starts with nothing to restore.
            selectedIndexBeforeDropDownClose = -1;

            base.OnDropDownClosed( e );
        }

        protected override void OnSelectionChangeCommitted( EventArgs e )
        {
            selectedIndexBeforeDropDownClose = SelectedIndex;
            base.OnSelectionChangeCommitted( e );
        }

        protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
        {
            // Only a closed DropDownList gets the custom navigation; open lists and editable
            // styles use the default.
            if( !DroppedDown && DropDownStyle == ComboBoxStyle.DropDownList )
            {
                return HandleCmdKeyPressed( ref msg, keyData );
            }
            return base.ProcessCmdKey( ref msg, keyData );
        }

        protected override bool ProcessDialogKey( Keys keyData )
        {
            // Example: with the 3-second default, a key pressed 4 seconds after the previous one
            // starts a new prefix.
            if( DateTime.Now - lastKeyStrike > keyStrikeTimeout )
            {
                inputString = String.Empty;
            }
            lastKeyStrike = DateTime.Now;

            if( keyData == Keys.Escape)
            {
                inputString = String.Empty;
            }
            else if( keyData == Keys.Back )
            {
                // Backspace trims the last prefix character and returns true, so the key goes no
                // further.
                if (inputString.Length > 0)
                {
                    inputString = inputString.Remove(inputString.Length - 1);
                }
                return true;
            }
            else if (keyData != Keys.Tab && (keyData & Keys.Control) != Keys.Control && (keyData & Keys.Alt) != Keys.Alt)
            {
                // Ordinary keys, including Shift+Tab, load data first so that OnKeyPress searches
                // the full list.
                CheckDelayLoadData();
            }
            else if ((keyData & Keys.Shift) != Keys.Shift)
            {
                // Reached for plain Tab and for Ctrl or Alt combinations without Shift; these
                // reset the prefix.
                inputString = String.Empty;
            }

            return base.ProcessDialogKey( keyData );
        }

        protected override void OnKeyPress( KeyPressEventArgs e )
        {
            char keyChar = e.KeyChar;

            // Subclasses can return false to skip type-ahead for a character.
            if( OnAdvancedKeyNavigationKeyPressed( keyChar ) )
            {
                if( !Char.IsControl( keyChar )
                    && DropDownStyle == ComboBoxStyle.DropDownList
                    && AdvancedKeyNavigation )
                {
                    bool repeatedChar = false;
                    bool acceptChar = true;

                    if (inputString.Length > 0 && inputString[inputString.Length - 1] == keyChar)
                    {
                        repeatedChar = true;
                    }

                    string text = inputString + keyChar.ToString();

                    int currentIndex = SelectedIndex;
                    int foundIndex = currentIndex;
                    // Example: with items Apple, Avocado and Banana and prefix "a", typing 'v'
                    // searches "av", selects Avocado, and the prefix becomes "av".
                    foundIndex = FindString(text);
                    if (foundIndex == -1)
                    {
                        acceptChar = false;
                        // Repeating the last letter cycles: with prefix "b", typing 'b' finds no
                        // "bb", so FindString("b", current) moves to the next item starting with
                        // "b" and the prefix stays "b".
                        if (repeatedChar)
                        {
                            foundIndex = currentIndex;
                            text = inputString;
                            foundIndex = FindString(text, foundIndex);
                        }
                    }

                    if (foundIndex != -1 && SelectedIndex != foundIndex)
                    {
                        SelectedIndex = foundIndex;
                    }
                    else if ( foundIndex == -1 )
                    {
                        // No match at all: both the selection and the prefix stay as they were.
                        acceptChar = false;
                    }

                    if (acceptChar)
                    {
                        inputString += keyChar.ToString();
                    }

                    // Marked handled even when nothing matched, so the base class does not apply
                    // its own key selection.
                    e.Handled = true;
                }
            }//end if

            base.OnKeyPress( e );
        }

        protected override void OnDropDown( EventArgs e )
        {
            inputString = String.Empty;
            CheckDelayLoadData();
            base.OnDropDown( e );
        }

        protected override void OnSelectedItemChanged( EventArgs e )
        {
            base.OnSelectedItemChanged( e );
        }

        private void ValueChangedTimer_Tick( object sender, EventArgs e )
        {
            valueChangedTimer.Stop();

            // Adopts the settled index only while the list is closed.
            if (selectedIndexWhenGotFocus != SelectedIndex && !DroppedDown)
            {
                selectedIndexWhenGotFocus = SelectedIndex;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            if (DroppedDown)
            {
                // While the list is open, every index change becomes the one OnDropDownClosed
                // restores.
                selectedIndexBeforeDropDownClose = SelectedIndex;
            }

            valueChangedTimer.Stop();
            valueChangedTimer.Start();
        }

        protected override void OnDrawItem( DrawItemEventArgs e )
        {
            // No item selected: paints the placeholder in the edit area. A disabled control uses
            // gray text on the control color.
            if (e.Index == -1 && SelectedItem == null)
            {
                Color foreColor = e.ForeColor;
                Color backColor = e.BackColor;

                if( !Enabled )
                {
                    foreColor = SystemColors.GrayText;
                    backColor = SystemColors.Control;
                }

                using( SolidBrush sb = new SolidBrush( backColor ) )
                {
                    e.Graphics.FillRectangle( sb, e.Bounds );
                }

                if( !String.IsNullOrEmpty( instructionText ) )
                {
                    TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

                    if( RightToLeft == RightToLeft.Yes )
                        flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

                    TextRenderer.DrawText( e.Graphics, instructionText, e.Font, e.Bounds, foreColor, flags );
                }
            }
            else if( e.Index != -1 )
            {
                // DrawBackground supplies the selection highlight; the text uses the matching
                // ForeColor from the event args.
                string itemText = GetItemText( Items[ e.Index ] );
                e.DrawBackground();

                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

                if( RightToLeft == RightToLeft.Yes )
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

                TextRenderer.DrawText( e.Graphics, itemText, e.Font, e.Bounds, e.ForeColor, flags );
            }
        }

        protected virtual bool OnAdvancedKeyNavigationKeyPressed( char keyPressed )
        {
            return true;
        }

        protected virtual void CheckDelayLoadData()
        {
            try
            {
                // Loads only when IsDataLoaded is false; see its getter for when that repeats.
                if (!IsDataLoaded)
                {
                    DelayLoadEventArgs e = new DelayLoadEventArgs(userDelayLoadData);
                    e.InstructionText = InstructionText;

                    OnDelayLoadData(e);

                    // Taken back even when the handler cancels.
                    instructionText = e.InstructionText;

                    if (!e.Cancel)
                    {
                        object[] areaItems = e.ToArray();

                        // The previous selection is matched against new items only if it
                        // implements IComparable; otherwise no item is reselected.
                        IComparable currentValue = SelectedItem as IComparable;
                        string currentTextValue = SelectedText;
                        int indexToSelect = -1;

                        Items.Clear();

                        if (areaItems != null)
                        {
                            foreach (object item in areaItems)
                            {
                                int newIndex = Items.Add(item);
                                try
                                {
                                    // If several items compare equal, the last one wins. A
                                    // CompareTo that throws ArgumentException, for example when
                                    // given another type, counts as no match.
                                    if (currentValue != null && currentValue.CompareTo(item) == 0)
                                    {
                                        indexToSelect = newIndex;
                                    }
                                }
                                catch (ArgumentException) { }
                            }
                        }

                        if (indexToSelect != -1)
                        {
                            SelectedIndex = indexToSelect;
                        }

                        Invalidate();

                        // Set only after a load that was not canceled, so a canceled or failing
                        // load is retried on the next check.
                        isDataLoaded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the handler or from refilling the list are stored and reported,
                // not rethrown.
                lastDelayLoadException = ex;
                if (showDelayLoadExceptionsInMessageBox)
                {
                    RtlMessageBox.ShowError(FindForm(), ex.Message);
                }
                else
                {
                    BaseProject.TraceDebugError(ex);
                }
            }
        }

        protected virtual void OnDelayLoadData( DelayLoadEventArgs e )
        {
            if( DelayLoadData != null )
            {
                DelayLoadData( this, e );
            }
            else
            {
                // With no handler, cancels the load, so the current items stay and isDataLoaded is
                // not set.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Lets code in the same assembly send navigation keys directly, skipping ProcessCmdKey's
        /// check for a closed DropDownList.
        /// </summary>
        internal bool SendKey( ref Message msg, Keys keyData )
        {
            return HandleCmdKeyPressed( ref msg, keyData );
        }

        /// <summary>
        /// Public way to trigger a load check; it loads only when IsDataLoaded is false.
        /// </summary>
        public void UpdateList()
        {
            CheckDelayLoadData();
        }
    }
}
