using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Class that provides extended functionality to the .net combo box
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        /// <summary>
        /// Creates a new ComboBoxEx
        /// </summary>
        public ComboBoxEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Occurs when data is requested for loading into this control
        /// </summary>
        [Browsable(true)]
        [DisplayName( "Delay Load")]
        [Description( "Called when data is needed.")]
        [Category( "Delay Loading")]
        public event EventHandler<DelayLoadEventArgs> DelayLoadData;

        /// <summary>
        /// Gets or sets a value indicating whether the data in this combobox is loaded 
        /// </summary>
        [Browsable(false)]
        public bool IsDataLoaded
        {
            get
            {
                // True only when a load has finished, delay loading is in effect and
                // AlwaysDelayLoad is off. With AlwaysDelayLoad on this is always false, so every
                // CheckDelayLoadData call reloads the list.
                return isDataLoaded && ShouldDelayLoad && AlwaysDelayLoad == false;
            }
            set
            {
                this.isDataLoaded = value;
            }
        }

        /// <summary>
        /// Gets or sets whether this combo box pulls its data on demand
        /// </summary>
        [Browsable(true)]
        [DisplayName( "Should Delay Load")]
        [Description( "The combo box should delay load its list.")]
        [Category( "Delay Loading")]
        [DefaultValue(false)]
        public bool ShouldDelayLoad
        {
            get
            {
                // Attaching any DelayLoadData handler turns delay loading on, even if the backing
                // flag is false.
                return this.shouldDelayLoad || DelayLoadData != null;
            }
            set
            {
                this.shouldDelayLoad = value;
            }
        }

        /// <summary>
        /// Gets or sets whether this combo box should always pull its data on demand (even if it has data)
        /// </summary>
        [Browsable(true)]
        [DisplayName( "Always Delay Load")]
        [Description( "The combo box should always delay load its list. Even if it has data.")]
        [Category( "Delay Loading")]
        [DefaultValue(false)]
        public bool AlwaysDelayLoad
        {
            get
            {
                // Has no effect unless delay loading is in effect, either through the flag or an
                // attached handler.
                return ShouldDelayLoad && alwaysDelayLoad;
            }
            set
            {
                this.alwaysDelayLoad = value;
            }
        }

        /// <summary>
        /// Gets or sets whether this combo box should allow its items to be jumped to via keypress
        /// </summary>
        [Browsable(true)]
        [DisplayName( "Advanced Key Navigation")]
        [Description( "Suggest items when a user hits keys.")]
        [Category( "Behavior")]
        [DefaultValue(true)]
        public bool AdvancedKeyNavigation
        {
            get
            {
                return this.advancedKeyNavigation;
            }
            set
            {
                this.advancedKeyNavigation = value;
            }
        }

        /// <summary>
        /// Gets the current advanced key navigation text
        /// </summary>
        protected string AdvancedKeyNavigationText
        {
            get
            {
                return inputString;
            }
        }

        /// <summary>
        /// Gets or sets the amount of time (in seconds) before key navigation text is reset
        /// </summary>
        [Browsable(true)]
        [DisplayName( "Advanced Key Timeout")]
        [Description( "Timeout (in seconds) before suggestion text is reset.")]
        [Category( "Behavior")]
        [DefaultValue(10)]
        public int AdvancedKeyTimeout
        {
            get
            {
                // The timeout is stored as a TimeSpan and read back as whole seconds, so any
                // fraction is truncated.
                return (int)this.keyStrikeTimeout.TotalSeconds;
            }
            set
            {
                this.keyStrikeTimeout = TimeSpan.FromSeconds( value);
            }
        }

        /// <summary>
        /// Gets or sets whether or not exceptions on delay load should be rethrown as a message box
        /// </summary>
        [Browsable(true)]
        [DisplayName( "ShowMsgBox")]
        [Description( "Show Message Box On Delay Load Error")]
        [Category( "Delay Loading")]
        [DefaultValue(false)]
        public bool ShowMessageBoxOnDelayLoadError
        {
            // Reads the backing shouldDelayLoad field rather than ShouldDelayLoad, so an attached
            // handler alone does not make this true.
            get{ return shouldDelayLoad && showDelayLoadExceptionsInMessageBox; }
            set{ showDelayLoadExceptionsInMessageBox = value;}
        }

        /// <summary>
        /// Gets or sets whether or not key presses selection when advanced keyboard navigation is enabled should be applied only when the combo box is closed
        /// </summary>
        [Browsable(true)]
        [DisplayName( "AlwaysApplyKeyNavigationSelection")]
        [Description( "If key presses are used to select an item and then the mouse clicks off of the dropdown, normally the selected item wouldn't be...selected. This property makes the item be selected.")]
        [Category( "Behavior")]
        [DefaultValue(false)]
        public bool AlwaysApplyKeyNavigationSelection
        {
            get
            {
                return this.alwaysApplyKeyNavigationSelection;
            }
            set
            {
                this.alwaysApplyKeyNavigationSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets the draw mode of this combo box (hidden from the designer; owner drawn fixed by default)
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

        /// <summary>
        /// Gets or sets the text to show when an item has not yet been selected.
        /// </summary>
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
                return this.instructionText;
            }

            set
            {
                // Only repaints when the text actually changes, because the hint is drawn in
                // OnDrawItem.
                if (instructionText != value)
                {
                    this.instructionText = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the object that is passed to the ComboBoxEx.DelayLoadEventHandler
        /// </summary>
        [Browsable(false)]
        public object UserDelayLoadData
        {
            get
            {
                return this.userDelayLoadData;
            }
            set
            {
                this.userDelayLoadData = value;
            }
        }

        /// <summary>
        /// Re-populates the list of items (all current items are cleared)
        /// </summary>
        public void UpdateList()
        {
            // The loaded flag is reset so the items are cleared and refilled by the next check.
            this.isDataLoaded = false;
            CheckDelayLoadData();
        }

        /// <summary>
        /// Called when this control loses focus
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            // Focus, enter, leave and drop-down changes all reset the typed search text, so a
            // search never carries over between visits.
            this.inputString = string.Empty;

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Called when this control gains input focus
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            this.inputString = string.Empty;

            base.OnGotFocus(e);
        }
        
        /// <summary>
        /// Called when this control is entered
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            this.inputString = string.Empty;

            base.OnEnter(e);
        }

        /// <summary>
        /// Called when this control is left
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            this.inputString = string.Empty;

            base.OnLeave(e);
        }

        /// <summary>
        /// Called when the dropdown is closed
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            this.inputString = string.Empty;

            // Restores the index that was last highlighted while the list was open, in case
            // closing the list did not apply it. -1 means nothing was recorded.
            if( AlwaysApplyKeyNavigationSelection && selectedIndexBeforeDropDownClose != -1 &&
                this.SelectedIndex != selectedIndexBeforeDropDownClose)
            {
                this.SelectedIndex = selectedIndexBeforeDropDownClose;
            }
            // Resets the marker so the next drop-down session starts with no remembered index.
            selectedIndexBeforeDropDownClose = -1;

            base.OnDropDownClosed(e);
        }

        /// <summary>
        /// Called when the selection index is committed to the list
        /// </summary>
        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            // Only highlights made while the list is open are remembered, so they can be reapplied
            // in OnDropDownClosed.
            if( DroppedDown && AlwaysApplyKeyNavigationSelection)
            {
                selectedIndexBeforeDropDownClose = this.SelectedIndex;
            }
        }

        /// <summary>
        /// Called during message processing before a message from the message queue is dispatched for processing
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // These keys are handled here only while the list is closed. While it is open, the
            // native list handles them.
            if( this.DroppedDown == false)
            {
                switch( keyData)
                {
                    case Keys.PageUp:
                    case Keys.Up:
                        {
                            // Loads the list first so there are items to step through. PageUp
                            // moves one item, the same as Up.
                            CheckDelayLoadData();

                            // Does not wrap. At index 0, or with nothing selected (-1), the key is
                            // consumed and the selection stays.
                            if( this.SelectedIndex > 0)
                            {
                                this.SelectedIndex--;
                            }
                        }
                        return true;

                    case Keys.Down:
                    case Keys.PageDown:
                        {
                            CheckDelayLoadData();

                            // Does not wrap past the last item. With nothing selected (-1), Down
                            // selects item 0.
                            if( this.SelectedIndex < this.Items.Count - 1)
                            {
                                this.SelectedIndex++;
                            }
                        }
                        return true;

                    case Keys.End:
                        CheckDelayLoadData();
                        // With an empty list this sets SelectedIndex to -1, which clears the
                        // selection.
                        this.SelectedIndex = this.Items.Count - 1;
                        return true;

                    case Keys.Home:
                        CheckDelayLoadData();
                        // Guards against an empty list, where index 0 would be out of range.
                        if( this.Items.Count > 0)
                        {
                            this.SelectedIndex = 0;
                        }
                        return true;
                }
            }

            // Returning true above stops the base combo box from also moving the selection for the
            // same key.
            return base.ProcessCmdKey( ref msg, keyData);
        }

        /// <summary>
        /// Called when this control's parent form processes key input
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Advanced key navigation stuff
            if( (DateTime.Now - lastKeyStrike) > this.keyStrikeTimeout)
            {
                // If more time than the timeout has passed since the last key, this key starts a
                // new search. For example, with the 10 second default, a key pressed 11 seconds
                // later starts over.
                this.inputString = string.Empty;
            }
            this.lastKeyStrike = DateTime.Now;
            if( keyData == Keys.Escape)
            {
                this.inputString = "";
            }
            else if( keyData == Keys.Back)
            {
                if( inputString.Length > 0)
                {
                    // Backspace removes the last typed search character and is consumed. It never
                    // reaches the base control or OnKeyPress.
                    inputString = inputString.Remove( inputString.Length - 1);
                }
                return true;
            }
            else if( keyData != Keys.Tab && ( keyData & Keys.Control) != Keys.Control && ( keyData & Keys.Alt) != Keys.Alt)
            {
                // Any plain key, including Shift combinations, may start a search, so the items
                // must exist before OnKeyPress searches them.
                CheckDelayLoadData();
            }
            else if( ( keyData & Keys.Shift) != Keys.Shift)
            {
                // Tab, Ctrl and Alt combinations without Shift end the current search.
                this.inputString = "";
            }


            return base.ProcessDialogKey( keyData);
        }

        /// <summary>
        /// Called when a comob box key is pressed
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char pressed = e.KeyChar;

            //Alt-Keys Down or Shift-Keys Down for the most part should stop the input string. Unless it was part of a dead key.
            bool preValidation = OnAdvancedKeyNavigationKeyPressed(pressed);

            // Type-to-search runs only for printable characters in DropDownList style. In editable
            // styles the base control keeps its own typing behaviour.
            if(preValidation && !char.IsControl( pressed) && DropDownStyle == ComboBoxStyle.DropDownList &&
                AdvancedKeyNavigation)
            {
                bool sameKeyStrike = false;
                bool newSearchString = true;

                // Pressing the same character again, such as "a" then "a", is treated as cycling
                // through items that start with the existing text when no item matches the doubled
                // text.
                if( inputString.Length > 0 && inputString[inputString.Length - 1] == pressed)
                {
                    sameKeyStrike = true;
                }
                string search = inputString + pressed.ToString();

                //There's a few important points we need to keep track of. At any
                //point if another item matches our search string better then we
                //need to use that string and start fresh. Thusly the current selected
                //index should be kept track of - otherwise we wouldn't know where to
                //go back to in the event we find a better match and need to revert to
                //our old search. We also do not
                //want to change the currenly selected item because FindString()
                //continues to search the entire list looping at the end on multiple
                //searches.
                int startIndex = SelectedIndex;
                int realIndex = startIndex;

                // FindString matches a prefix and ignores case, searching from the start of the
                // list.
                realIndex = FindString(search);

                if(realIndex == -1)
                {
                    newSearchString = false;

                    //we found nothing for our new better search, is this to continue
                    //a previous search or did we have no matches previously?
                    if(sameKeyStrike)
                    {
                        // Searches again with the old text, starting after the current item.
                        // FindString wraps around at the end, so repeated presses cycle through
                        // all matches.
                        realIndex = startIndex;
                        // The search text stays the same here because newSearchString is already
                        // false.
                        search = inputString;
                        realIndex = FindString( search, realIndex);
                    }
                }

                if(realIndex != -1 && SelectedIndex != realIndex)
                {
                    // Only assigns the index when it differs, which avoids raising change events
                    // for the same item.
                    SelectedIndex = realIndex;
                }
                //this means we do not reevaluate the match and we do not change
                //the input string
                else if(realIndex == -1)
                {
                    newSearchString = false;
                }

                if(newSearchString)
                {
                    // The character is kept only when it produced a match, so text that matches
                    // nothing never builds up.
                    inputString += pressed.ToString();
                }

                // Marks the key handled so the base control's own first-letter selection does not
                // override the match.
                e.Handled = true;
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Called when the dropdown items list is displayed
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            //clear the advanced search string
            this.inputString = string.Empty;

            // Loads the data before the base class opens the list, so the list opens with its
            // items in place.
            CheckDelayLoadData();
            base.OnDropDown(e);
        }

        /// <summary>
        /// Called when the selected item has changed
        /// </summary>
        protected override void OnSelectedItemChanged(EventArgs e)
        {
            base.OnSelectedItemChanged(e);
        }

        /// <summary>
        /// Called when the selected index has changed
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if( DroppedDown && AlwaysApplyKeyNavigationSelection)
            {
                selectedIndexBeforeDropDownClose = this.SelectedIndex;
            }
        }

        /// <summary>
        /// Draws an item in this list
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Color foreColor = e.ForeColor;
            Color backColor = e.BackColor;

            if( !this.Enabled)
            {
                foreColor = SystemColors.GrayText;
                backColor = SystemColors.Control;
            }

            // Fills the whole item area first, so the hint and item text are drawn on a clean
            // background. When the control is disabled, grey colours are used instead of the
            // colours passed in.
            e.Graphics.FillRectangle( GetBrush( backColor), e.Bounds);

            string itemText = null;
            // Index -1 is the edit portion of the control. The instruction text is shown there
            // only while nothing is selected.
            if( e.Index == -1 && SelectedItem == null)
            {
                itemText = this.InstructionText;
            }
            else if( e.Index != -1)
            {
                itemText = this.GetItemText( this.Items[e.Index]);
            }

            // Empty text is skipped, so an empty InstructionText leaves just the background.
            if( string.IsNullOrEmpty( itemText) == false)
            {
                TextRenderer.DrawText( e.Graphics, itemText, e.Font, e.Bounds, foreColor, Flags);
            }
        }

        /// <summary>
        /// Gets a possibly cached instance of a brush for a particular color
        /// </summary>
        private Brush GetBrush( Color color)
        {
            if( cachedBrushes.ContainsKey( color) == false)
            {
                // One brush per colour is created and kept until Dispose, rather than a new brush
                // for every item drawn.
                cachedBrushes[color] = new SolidBrush( color);
            }

            return cachedBrushes[color];
        }

        /// <summary>
        /// Validated the key presses that are going to be applied to the search string for advanced keyboard navigation.
        /// Return false to stop further pressing of this key combination in the search string.
        /// </summary>
        protected virtual bool OnAdvancedKeyNavigationKeyPressed( char keyPressed)
        {
            return true;
        }

        /// <summary>
        /// Checks to see if we need to delay load our data before performing and operation
        /// </summary>
        protected virtual void CheckDelayLoadData()
        {
            try
            {
                // The load event is raised only when IsDataLoaded is false. See the IsDataLoaded
                // getter for when that is.
                if( IsDataLoaded == false)
                {
                    DelayLoadEventArgs args = new DelayLoadEventArgs( this.userDelayLoadData);
                    args.InstructionText = this.InstructionText;
                    OnDelayLoadData( args);
                    // The handler can replace the instruction text. The field is set directly, so
                    // there is no repaint here; Invalidate below handles it when the load is not
                    // cancelled.
                    instructionText = args.InstructionText;

                    if( args.Cancel == false)
                    {
                        // The item array is read before Items.Clear, which matters if the same
                        // args object is reused as another control's source.
                        object[] items = args.ToArray();
                        // The current selection is captured before the list is cleared so it can
                        // be found again among the new items. Only items that implement
                        // IComparable can be matched.
                        IComparable selectedItem = SelectedItem as IComparable;
                        string selectedText = this.SelectedText;

                        int newIndex = -1;
                        Items.Clear();
                        if( items != null)
                        {
                            foreach( object item in items)
                            {
                                int addedIndex = Items.Add(item);
                                try
                                {
                                    // If several new items compare equal to the old selection, the
                                    // last one wins.
                                    if( selectedItem != null && selectedItem.CompareTo( item) == 0)
                                    {
                                        newIndex = addedIndex;
                                    }
                                }
                                catch( ArgumentException)
                                {
                                    // CompareTo can throw an exception. This happened when binding to a dataset of who's name field was int based
                                    // and where the displayed value can change if the mask changed (e.g. Roster Identification). 
                                }
                            }
                        }

                        // If no match is found, the selection is left as Items.Clear left it.
                        if( newIndex != -1)
                        {
                            this.SelectedIndex = newIndex;

                        }

                        this.Invalidate();

                        // The loaded flag is set only after a load that was not cancelled. A
                        // cancelled load is tried again on the next check.
                        this.isDataLoaded = true;
                    }
                }
            }
            catch( Exception ex)
            {
                // Suppress all exceptions so the program does not crash, optionally showing them.
                if( ShowMessageBoxOnDelayLoadError)
                {
                    MessageBox.Show( this, ex.Message);
                }
            }
        }

        /// <summary>
        /// Called when data is to be delay loaded
        /// </summary>
        protected virtual void OnDelayLoadData(DelayLoadEventArgs e)
        {
            if (DelayLoadData != null)
            {
                DelayLoadData(this, e);
            }
            else
            {
                // Without a handler the load is cancelled, so the existing items are left
                // untouched.
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Disposes of all the resources held by this object
        /// </summary>
        /// <param name="disposing">are we disposing unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // Brushes are GDI resources, so they are released here when the control is
                // disposed.
                foreach( Brush brush in cachedBrushes.Values)
                {
                    brush.Dispose();
                }
                cachedBrushes.Clear();
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// This class provides access to the datasource that is in the combo box.
        /// It is also a specialized collection class to speed up adding and inserting items into the source.
        /// It can be reused as the datasource in another combobox to avoid redundant delay loads.
        /// </summary>
        public class DelayLoadEventArgs : System.ComponentModel.CancelEventArgs, IList<object>
        {
            /// <summary>
            /// Backing store for the items supplied by the handler. The control copies them out
            /// with ToArray.
            /// </summary>
            private readonly List<object> innerList = new List<object>();
            private object userData;
            private string instructionText = string.Empty;

            /// <summary>
            /// Creates a new DelayLoadEventArgs
            /// </summary>
            public DelayLoadEventArgs( object userData) : base( false)
            {
                this.userData = userData;
            }

            /// <summary>
            /// Gets or sets the instruction text to use when data is delay loaded.
            /// </summary>
            public string InstructionText
            {
                get{ return this.instructionText; }
                set{ this.instructionText = value;}
            }

            /// <summary>
            /// Determines instruction is has items to select from
            /// </summary>
            public bool HasItems 
            {
                get { return innerList.Count > 0; }
            }

            /// <summary>
            /// Gets user data that was passed in a ComboBoxEx's UserDelayLoadData property
            /// Use this property to retrieve and contextual information the control needs.
            /// </summary>
            public object UserData
            {
                get { return this.userData; }
            }

            int ICollection<object>.Count
            {
                get { return this.innerList.Count; }
            }

            bool ICollection<object>.IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Gets or sets a specific item located at the index specified by the value int
            /// </summary>
            public object this[int index]
            {
                get
                {
                    return this.innerList[index];
                }
                set
                {
                    this.innerList[index] = value;
                }
            }

            /// <summary>
            /// Determines the index of a specific item in the DelayLoadEventArgs.
            /// </summary>
            public int IndexOf(object item)
            {
                return this.innerList.IndexOf(item);
            }

            void IList<object>.Insert(int index, object item)
            {
                this.innerList.Insert(index, item);
            }

            /// <summary>
            /// Removes the DelayLoadEventArgs item at the specified index
            /// </summary>
            public void RemoveAt(int index)
            {
                this.innerList.RemoveAt(index);
            }

            /// <summary>
            /// Adds an item to the DelayLoadEventArgs.
            /// </summary>
            public void Add(object item)
            {
                this.innerList.Add(item);
            }

            /// <summary>
            /// Removes all items from the DelayLoadEventArgs.
            /// </summary>
            public void Clear()
            {
                this.innerList.Clear();
            }

            /// <summary>
            /// Determines whether the DelayLoadEventArgs contains a specific value.
            /// </summary>
            public bool Contains(object item)
            {
                return this.innerList.Contains(item);
            }

            void ICollection<object>.CopyTo(object[] array, int arrayIndex)
            {
                this.innerList.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Removes the first occurrence of a specific object from the DelayLoadEventArgs.
            /// </summary>
            /// <returns>true if item was successfully removed from the DelayLoadEventArgs; otherwise, false. This method also returns false if item is not found in the original DelayLoadEventArgs.</returns>
            public bool Remove(object item)
            {
                return this.innerList.Remove(item);
            }

            /// <summary>
            /// Returns an enumerator that iterates through DelayLoadEventArgs.
            /// </summary>
            /// <returns>An IEnumerator, if exists, of the correct type to enumerate through DelayLoadEventArgs.</returns>
            public IEnumerator<object> GetEnumerator()
            {
                return this.innerList.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.innerList.GetEnumerator();
            }

            /// <summary>
            /// Adds the elements of the specified collection to the end of the DelayLoadEventArgs
            /// </summary>
            public void AddRange(IEnumerable<object> items)
            {
                 this.innerList.AddRange(items);
            }

            internal object[] ToArray()
            {
                return this.innerList.ToArray();
            }
        }


        // We keep track of 10 seconds to clear our keystrokes we're recording in advanced search.
        private TimeSpan keyStrikeTimeout = TimeSpan.FromSeconds(10);

        //indicates if we should delay load our data
        private bool shouldDelayLoad;
        
        //Indicates if the data is loaded
        private bool isDataLoaded;

        // Indicates if we should always delay load data
        private bool alwaysDelayLoad;

        // User state passed to the ComboxBoxEx.DelayLoadEventHandler
        private object userDelayLoadData;

        // Time of the last key strike recorded in advanced search.
        private DateTime lastKeyStrike;

        // If true key press input becomes autoselected if mouse clicks on another control while the list is closed.
        private bool alwaysApplyKeyNavigationSelection;


        //advanced key nav enabled?
        private bool advancedKeyNavigation = true;

        // User typed in this string while the dropdown is closed, so we can find text in there
        // the control displays when the dropdown list is closed.
        private string inputString = string.Empty;

        // Show msgbox with exception info on Delay Load failure
        private bool showDelayLoadExceptionsInMessageBox = true;

        // Text shown when no item is selected
        private string instructionText = string.Empty;

        //Cache our brushes
        private Dictionary<Color, Brush> cachedBrushes = new Dictionary<Color, Brush>();

        // This keeps track of the index when a user is highlighting stuff via the keyboard.
        // When they click off of the control we apply this if they've never committed any change.
        private int selectedIndexBeforeDropDownClose = -1;

        /// <summary>
        /// Component designer generated code
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Component designer generated code
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ComboBoxEx
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ResumeLayout(false);

        }

        private TextFormatFlags Flags
        {
            get
            {
                // NoPrefix stops an "&" in an item from being shown as an underlined mnemonic.
                // EndEllipsis trims long text with an ellipsis.
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
                if (RightToLeft == RightToLeft.Yes)
                {
                    // Right-to-left layout aligns the text to the right and renders it in
                    // right-to-left reading order.
                    flags = flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }

                return flags;
            }
        }
    }
}
