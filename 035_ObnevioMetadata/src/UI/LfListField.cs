using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.Security.Permissions;

namespace Obnevio.Metadata.UI
{
    public partial class LfListField : RtlUserControl, IInsertToken, Obnevio.Metadata.ComponentModel.IFieldControl, Obnevio.Metadata.ComponentModel.ICustomSelectionFocus
    {
        /// <devdoc>
        /// Create our own derived ComboBox OutLine class(for border rendering).
        /// </devdoc>
        private class ComboBoxOutline : Control
        {
            #region Properties
            public SingleLineTextbox TextBox
            {
                get;
                set;
            }

            #endregion

            #region Constructor
            // Constructor
            public ComboBoxOutline()
            {
                DoubleBuffered = true;
                SetStyle(ControlStyles.ResizeRedraw, true);
            }
            #endregion

            #region Override
            // Paint the borber of the combobox
            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                base.OnPaint(e);

                Rectangle r = new Rectangle(0, 0, this.Width, this.Height);

                // If XP or Vista style rendering is enabled, use it.
                if (ComboBoxRenderer.IsSupported)
                {
                    // The text-box border drawn under visual styles is what makes the borderless
                    // text box look like a combo box.
                    ComboBoxRenderer.DrawTextBox(e.Graphics, r, ((Enabled == true) ? ComboBoxState.Normal : ComboBoxState.Disabled));
                }
                // Otherwise, do our own custom drawing.
                else
                {
                    // Without visual styles the right side is left open, where the combo box's
                    // button shows through.
                    ControlPaint.DrawBorder3D(e.Graphics, r.X, r.Y, r.Width - 1, r.Height - 1, Border3DStyle.Sunken, Border3DSide.Left | Border3DSide.Top | Border3DSide.Bottom);
                }

                // If the control is disabled.
                if (Enabled == false)
                {
                    // Paint the drop down with inactive color.
                    int btnWidth = this.TextBox.Width + 2 * (3) - 2;
                    int x = (RightToLeft == System.Windows.Forms.RightToLeft.No) ? r.X + 1 : r.Width - btnWidth - 1;
                    e.Graphics.FillRectangle(SystemBrushes.Control, x, r.Y + 1, btnWidth, r.Height - 2);
                }
            }

            #endregion
        }

        /// <devdoc>
        /// Create a derived TextBox class to handle key input in our own way.
        /// </devdoc>
        private class SingleLineTextbox : TokenTextBox
        {
            #region Properties

            // set combobox
            public ComboBoxEx ComboBox
            {
                get;
                set;
            }

            public override string Text
            {
                get
                {
                    return base.Text;
                }
                set
                {
                    base.Text = CheckText(value);
                }
            }

            #endregion

            #region EnterKeyPressed
            public event KeyEventHandler EnterKeyPressed;
            private bool eatEnter = false;
            #endregion

            #region Override

            // Offset key input for the linked combo box.
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // If the text box is not read only.
                if (ReadOnly == false)
                {
                    // If the linked combobox is dropped down.
                    if (ComboBox.DroppedDown == true)
                    {
                        // Press Esc
                        if (keyData == Keys.Escape)
                        {
                            ComboBox.DroppedDown = false;
                            return true;
                        }

                        // Press Alt+Up or Alt+Down
                        if ((keyData == (Keys.Up | Keys.Alt)) || (keyData == (Keys.Down | Keys.Alt)))
                        {
                            ComboBox.DroppedDown = false;
                            return true;
                        }

                        // Press PageDown, PageUp, Up, Down, Home, End.
                        if ((keyData == Keys.Next) || (keyData == Keys.Prior) || (keyData == Keys.Up) || (keyData == Keys.Down) || (keyData == Keys.Home) || (keyData == Keys.End))
                        {
                            return ComboBox.SendKey(ref msg, keyData);
                        }
                    }
                    else
                    {
                        // Press Alt+Up or Alt+Down
                        if ((keyData == (Keys.Up | Keys.Alt)) || (keyData == (Keys.Down | Keys.Alt)))
                        {
                            ComboBox.DroppedDown = true;
                            return true;
                        }

                        // Press Up
                        if (keyData == Keys.Up)
                        {
                            // With the list closed, Up and Down step the selection without
                            // wrapping and are consumed even at either end of the list.
                            if (ComboBox.SelectedIndex > 0)
                                ComboBox.SelectedIndex--;
                            return true;
                        }

                        // Press Down
                        if (keyData == Keys.Down)
                        {
                            if (ComboBox.SelectedIndex < ComboBox.Items.Count - 1)
                                ComboBox.SelectedIndex++;
                            return true;
                        }
                    }

                    // Press other key to close drop down first.
                    if ((((keyData & Keys.KeyCode) & (~Keys.ControlKey) & (~Keys.Menu) & (~Keys.ShiftKey)) != Keys.None) && (ComboBox.DroppedDown == true))
                    {
                        // Enter pressed while the list is open only closes it. The flag makes
                        // ProcessDialogKey swallow that same Enter so it does not reach the form.
                        if (keyData == Keys.Return)
                            this.eatEnter = true;

                        ComboBox.DroppedDown = false;
                    }
                }

                return base.ProcessCmdKey(ref msg, keyData);
            }

            // Process Enter Key
            protected override bool ProcessDialogKey(Keys keyData)
            {
                bool isEnterKey = (keyData & Keys.KeyCode) == Keys.Return;
                // eat this enter. The dropped down combobox previously had focus. Do not bubble up this enter.
                if (this.eatEnter && isEnterKey)
                {
                    this.eatEnter = false;
                    return true;
                }
                else if (isEnterKey)
                {
                    OnEnterKeyPressed(keyData);
                    return true;
                }
                return base.ProcessDialogKey(keyData);
            }

            protected virtual void OnEnterKeyPressed(Keys keyData)
            {
                if (EnterKeyPressed != null)
                {
                    EnterKeyPressed(this, new KeyEventArgs(keyData));
                }
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                string newText = CheckText(this.Text);
                if (newText != this.Text)
                {
                    this.Text = newText;
                }
            }

            private string CheckText(string text)
            {
                // is this a multline 
                int ret = text.IndexOf('\n');
                int retr = text.IndexOf('\r');
                if (ret >= 0 || retr >= 0)
                {
                    // If both line-break characters occur, the text is cut at the earlier one. If
                    // only one occurs, Math.Max picks it, because the other index is -1. For
                    // example, "ab\r\ncd" and "ab\ncd" both become "ab".
                    if (ret >= 0 && retr >= 0)
                    {
                        return text.Substring(0, Math.Min(ret, retr));
                    }
                    text = text.Substring(0, Math.Max(ret, retr));
                }
                return text;
            }

            #endregion
        }

        #region Properties

        /// <summary>
        /// Gets or sets the current text in the LfListField.
        /// </summary>
        /// <remarks>
        /// Always call the Value property instead of the Text property to obtain the value of this LfListField.
        /// </remarks>
        public string Value
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the start location in the text that is selected.
        /// </summary>
        public int SelectionStart
        {
            get
            {
                return this.uxTextBox.SelectionStart;
            }
            set
            {
                this.uxTextBox.SelectionStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of characters within the text that is selected.
        /// </summary>
        public int SelectionLength
        {
            get
            {
                return this.uxTextBox.SelectionLength;
            }
            set
            {
                this.uxTextBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the item that is selected.
        /// </summary>
        /// <remarks>
        /// Returns -1 if no item is selected.
        /// </remarks>
        public int SelectedIndex
        {
            get
            {
                return this.uxComboBox.SelectedIndex;
            }
            set
            {
                this.uxComboBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected item in the LfListField.
        /// </summary>
        /// <remarks>
        /// Returns null when no item is selected.
        /// </remarks>
        public object SelectedItem
        {
            get
            {
                return this.uxComboBox.SelectedItem;
            }
            set
            {
                this.uxComboBox.SelectedItem = value;
            }
        }

        /// <summary>
        /// The text associated with this control.
        /// </summary>
        public override string Text
        {
            get
            {
                return this.uxTextBox.Text;
            }
            set
            {
                var text = string.Empty;
                if (!string.IsNullOrEmpty(value))
                {
                    text = value;
                }
                this.uxTextBox.Text = text;
                // prevValue is reset along with the text, so a value set in code never raises
                // ValueChanged on the next focus loss.
                prevValue = text;

                // convert to a true drop down.
                if (this.DropDownStyle == ComboBoxStyle.DropDownList
                    && !string.IsNullOrEmpty(uxTextBox.Text) && !this.uxComboBox.Items.Contains(uxTextBox.Text))
                {
                    this.DropDownStyle = ComboBoxStyle.DropDown;
                }

                this.uxComboBox.Text = text; 
            }
        }

        /// <summary>
        /// Gets or sets a value specifying the style of the combo box.
        /// </summary>
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return this.uxComboBox.DropDownStyle;
            }
            set
            {
                // style changes are not allowed when you just cache values.
                if (this.cacheModel)
                {
                    return;
                }

                // The text box and outline are shown only in DropDown style. In DropDownList the
                // combo box draws its own selected text.
                bool visible = value == ComboBoxStyle.DropDown;

                this.uxComboBox.DropDownStyle = value;
                this.uxTextBox.Visible = visible;
                this.uxBorder.Visible = visible;

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the control is read-only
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
                    this.uxTextBox.ReadOnly = value;
                    // Disabling the outline makes it paint the inactive fill; disabling the combo
                    // box keeps the list from opening.
                    this.uxComboBox.Enabled = !value;
                    this.uxBorder.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Gets whether the LfListField is dropped down
        /// </summary>
        public bool DroppedDown
        {
            get
            {
                return this.uxComboBox.DroppedDown;
            }
        }

        /// <summary>
        /// Gets the list items used in the LfListField.
        /// </summary>
        public ComboBox.ObjectCollection Items
        {
            get
            {
                return this.uxComboBox.Items;
            }
        }

        /// <summary>
        /// Gets the textbox control used by LfListField.
        /// </summary>
        public TextBox TextBox
        {
            get
            {
                return this.uxTextBox;
            }
        }

        public ComboBoxEx ComboBox
        {
            get
            {
                return this.uxComboBox;
            }
        }

        /// <summary>
        /// Gets or sets whether the LfListField will not update the text
        /// box to select the value when the list item changes
        /// </summary>
        /// <remarks>
        /// This option should only be used if it is performance necessary, 
        /// as it changes the behavior of the comboboxex 
        /// </remarks>
        public bool DontAutoPopulateListValue
        {
            get;
            set;
        }

        #endregion

        #region interface
        public event EventHandler SelectedIndexChanged;

        public event EventHandler TextChanged;

        public event EventHandler DropDown;

        public event EventHandler<ChangedEventArgs<string>> ValueChanged;

        /// <summary>
        /// Occurs when the Enter key is pressed
        /// </summary>
        public event KeyEventHandler EnterKeyPressed;
        #endregion

        #region Variables

        // The previous text
        private string prevValue;

        // ReadOnly
        private bool readOnly = false;

        // inserted token
        private string insertedToken;

        private bool cacheModel;
        private List<string> cachedItems = new List<string>();
        private int maxListCount;
        #endregion

        #region Constructor
        // Constructor
        public LfListField()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            this.uxBorder.TextBox = this.uxTextBox;
            this.uxTextBox.ComboBox = this.uxComboBox;
            this.uxTextBox.LostFocus += TextBox_LostFocus;
            this.uxTextBox.MouseWheel += TextBox_MouseWheel;
            this.uxTextBox.EnterKeyPressed += TextBox_EnterKeyPressed;
            this.uxComboBox.LostFocus += ComboBox_LostFocus;    
            this.uxComboBox.DropDown += HandleDropDown;

            // Without visual styles the outline is narrowed by 2 pixels to leave room for the
            // combo box's own button.
            if (!ComboBoxRenderer.IsSupported)
            {
                uxBorder.Width -= 2;
            }
        }
        #endregion

        #region Helper Function

        private void CommitValue()
        {
            // ValueChanged fires only when the text differs from the last committed or
            // programmatically set value.
            if (prevValue != Value)
            {
                OnValueChanged(new ChangedEventArgs<string>(prevValue, this.Value));
                prevValue = Value;
            }
        }

        #endregion

        #region EventHandler


        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Set textbox text as selected item text.
            if (this.SelectedItem != null)
            {
                // The handler is detached while the item text is copied in, so TextBox_TextChanged
                // does not re-filter or re-select in response to this change.
                // SingleLineTextbox.OnTextChanged still runs.
                this.uxTextBox.TextChanged -= TextBox_TextChanged;
                this.uxTextBox.Text = this.SelectedItem.ToString();

                // select all the text if the text box is visible
                if (uxTextBox.Visible)
                {
                    this.uxTextBox.SelectAll();
                }
                this.uxTextBox.TextChanged += TextBox_TextChanged;
            }

            OnSelectedIndexChanged(e);
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (cacheModel)
            {
                var match = this.cachedItems.Contains(this.uxTextBox.Text);
                var values = this.cachedItems.Where((value) =>
                                                    {
                                                        // Filtering is a case-insensitive prefix match,
                                                        // while the exact-match test above uses
                                                        // List.Contains, which is case-sensitive. An empty
                                                        // text box matches every cached item.
                                                        return value.StartsWith(this.uxTextBox.Text, StringComparison.OrdinalIgnoreCase);
                                                    });

                this.Items.Clear();
                // The list is filled only when the matches fit within maxListCount. Otherwise it
                // shows just the typed text, if it is exactly a cached item, or nothing. For
                // example, with a limit of 100, typing "a" that matches 300 items leaves the list
                // empty.
                if (maxListCount >= values.Count())
                {
                    foreach (var token in values)
                    {
                        this.Items.Add(token);
                    }
                }
                else if (match)
                {
                    this.Items.Add(this.uxTextBox.Text);
                }

                

            }
            else
            {
                // if the text changed, and the list is no longer valid. convert to dropdown so they can enter something else.
                if (this.DropDownStyle == ComboBoxStyle.DropDownList 
                    && !this.Contains(uxTextBox.Text))
                {
                    this.DropDownStyle = ComboBoxStyle.DropDown;
                }
            }
            // Populate list value to selected text as user input.
            if (this.DontAutoPopulateListValue == false)
            {
                // FindStringExact ignores case and returns -1 when nothing matches, which clears
                // the selection. When a different item is found, ComboBox_SelectedIndexChanged
                // writes that item's own text back into the text box.
                this.uxComboBox.SelectedIndex = this.uxComboBox.FindStringExact(this.uxTextBox.Text);
            }
            
            OnTextChanged(e);
        }

        private void HandleDropDown(object sender, EventArgs e)
        {

            if (this.DropDown != null)
            {
                this.DropDown(sender, e);
            }
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            // A token added by InsertToken is removed on focus loss unless it is the selected
            // item.
            if (insertedToken != null && this.Items.Contains(insertedToken) && (this.Items.IndexOf(insertedToken) != this.SelectedIndex))
            {
                this.Items.Remove(insertedToken);
                insertedToken = null;
                this.uxComboBox.DropDownHeight = this.Height + this.uxComboBox.ItemHeight * this.Items.Count;
            }
            // ValueChanged is raised only when focus leaves the whole control. Moving focus
            // between the text box and the combo box, for example when the drop-down is opened,
            // does not commit.
            if (!this.ContainsFocus)
            {
                CommitValue();
            }
        }

        private void ComboBox_LostFocus(object sender, EventArgs e)
        {
            if (!this.ContainsFocus)
            {
                CommitValue();
            }
        }

        private void TextBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // If the panel is not readonly.
            if (this.ReadOnly == false)
            {
                // Load data if necessary.
                if (this.uxComboBox.IsDataLoaded == false)
                {
                    // Items may be loaded lazily, so they are loaded before the item count is
                    // checked.
                    this.uxComboBox.UpdateList();
                }

                // If the combo box has list item.
                if (this.uxComboBox.Items.Count > 0)
                {
                    // Get scroll step.
                    int scrollStep = -e.Delta / SystemInformation.MouseWheelScrollDelta;

                    // Get new item index.
                    int newIndex = this.uxComboBox.SelectedIndex;
                    // If no item is selected, so select first item.
                    if (newIndex == -1)
                        newIndex = 0;
                    else
                    {
                        // Scroll down.
                        if (scrollStep > 0)
                            newIndex = Math.Min(newIndex + scrollStep, this.uxComboBox.Items.Count - 1);
                        // Scroll up.
                        else if (scrollStep < 0)
                            newIndex = Math.Max(newIndex + scrollStep, 0);
                    }

                    this.uxComboBox.SelectedIndex = newIndex;
                }
            }
        }

        private void TextBox_EnterKeyPressed(object sender, KeyEventArgs e)
        {
            OnEnterKeyPressed(e);
        }

        #endregion

        #region Override

        // On Control loaded
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Visibility is applied again after load, because the designer sets the combo box
            // style directly without going through DropDownStyle.
            bool visible = this.uxComboBox.DropDownStyle == ComboBoxStyle.DropDown;

            this.uxTextBox.Visible = visible;
            this.uxBorder.Visible = visible;

            // The text box has to sit above the outline and the combo box, which occupy the same
            // area.
            this.uxTextBox.BringToFront();
        }

        // When this control obtains focus
        protected override void OnGotFocus(EventArgs e)
        {
            // Focus is passed to whichever child is visible, because the user control itself does
            // not take keyboard input.
            if (this.uxTextBox.Visible)
            {
                this.uxTextBox.Focus();
            }
            else
            {
                this.uxComboBox.Focus();
            }
        }

        protected virtual void OnTextChanged(EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }

        protected virtual void OnEnterKeyPressed(KeyEventArgs e)
        {
            if (EnterKeyPressed != null)
            {
                EnterKeyPressed(this, e);
            }
        }

        protected virtual void OnValueChanged(ChangedEventArgs<string> e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }
        #endregion

        #region Public Members

        protected virtual bool Contains(string text)
        {
            // The comparison trims both sides and ignores case. Items that are not strings never
            // match.
            text = text.Trim();
            foreach (var item in this.uxComboBox.Items)
            {
                if (item is string && string.Equals(((string)item).Trim(), text, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public void SetItems(IEnumerable<string> items, int maxListCount)
        {
            this.insertedToken = null;

            // The items sequence is counted several times and then enumerated again, so it must
            // yield the same items on each pass. A maxListCount of zero or less means no limit:
            // for example, 500 items with 0 lists all 500, while 500 items with 100 switches to
            // the cache model and starts with an empty list.
            this.maxListCount = items.Count();
            // Update max list count
            if (maxListCount > 0)
            {
                this.maxListCount = maxListCount;
            }

            this.cachedItems.Clear();
            this.Items.Clear();
            if (this.maxListCount >= items.Count())
            {
                this.cacheModel = false;
                foreach (string item in items)
                {
                    this.Items.Add(item);
                }
            }
            else
            {
                this.DropDownStyle = ComboBoxStyle.DropDown;
                // cacheModel must be set after DropDownStyle is forced to DropDown, because the
                // DropDownStyle setter ignores every change once cacheModel is true.
                this.cacheModel = true;
                this.cachedItems.AddRange(items);
            }
        }
        #endregion

        #region IInsertToken Members

        public bool HandleTokenInsert
        {
            get { return true; }
        }

        public void InsertToken(string token)
        {
            // if there was an old inserted token remove it, before processing the new one. will be removed if not already left.
            if (insertedToken != null && this.Items.Contains(insertedToken))
            {
                this.Items.Remove(insertedToken);
                insertedToken = null;
            }

            if (!string.IsNullOrEmpty(token))
            {
                insertedToken = token;
                // The token becomes a real list item and is selected, which copies it into the
                // text box through ComboBox_SelectedIndexChanged.
                var index = this.Items.Add(insertedToken);
                this.SelectedIndex = index;
            }

            // The drop-down height allows between 1 and 15 rows. For example, with Height 21,
            // ItemHeight 13 and 20 items, the height is 21 + 13 × 15 = 216.
            var max = this.Items.Count;
            if(max > 15)
            {
                max = 15;
            }
            else if(max <= 0) 
            {
                max = 1;
            }
            this.uxComboBox.DropDownHeight = this.Height + this.uxComboBox.ItemHeight * max;
        }

        #endregion

        #region IFieldControl Interface

        /// <summary>
        /// Occurs when the data entered into the control is complete.
        /// </summary>
        /// <remarks>
        /// At present this event is only used by FieldExplorer, which is a control that is deprecated in
        /// Metadata Client. In the Edit Panel, the value is either set immediately when a drop down list item
        /// is selected, and otherwise after the control does not have focus.
        /// </remarks>
        public event EventHandler UserEnteredData;

        /// <summary>
        /// gets/sets the value of your control
        /// </summary>
        public object FieldValue
        {
            get
            {
                // if cache model we return the text not the value.
                if (this.cacheModel && this.SelectedItem == null)
                {
                    return this.Text;
                }
                else
                {
                    return this.SelectedItem;
                }
                
            }
            set
            {
                if (value != null && value is string)
                {
                    var str = value as string;
                    // try to find it. and select it
                    this.SelectedItem = value;
                    
                    // if can't find it and we are editable add it to the list.
                    if(this.SelectedItem == null & !string.IsNullOrEmpty(str))
                    {
                        this.SelectedIndex = Items.Add(str);
                    }
                }
                else
                {
                    this.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Returns true if the control supports tokens
        /// </summary>
        public bool SupportsTokens
        {
            get { return true; }
        }

        protected virtual void OnValidateData()
        {
            if (ValidateData != null)
            {
                ValidateData(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hook up to this event if you want to get the user's input before
        /// focus leaves the control.
        /// </summary>
        public event EventHandler ValidateData;

        #endregion

        #region ICustomSelectionFocus Interface

        /// <summary>
        /// If true, selection focus will be set to fields when tabbing backwards, and
        /// to containers when tabbing forwards (by setting focus to the inner third
        /// of an invalid container instead of the whole container).
        /// </summary>
        public void SetSelectionFocus(bool fromBack)
        {
            if (this.uxTextBox.Visible)
            {
                this.uxTextBox.Focus();
            }
            else
            {
                this.uxComboBox.Focus();
            }
        }

        #endregion
    }
}
