using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// Combo box control that can be used to display tokens
    /// </summary>
    public class TokenComboBox : ComboBoxEx, IInsertToken, IFieldControl
    {
        #region Private data
        private string insertedToken;
        private IContainer components;
        #endregion

        #region Initialization

        /// <summary>
        /// Default constructor
        /// </summary>
        public TokenComboBox()
        {
            // DropDownList style prevents typing, so a token can only be shown by adding it to
            // Items.
            InitializeComponent();
        }

        /// <summary>
        /// Automatically insert the first item in the collection as a blank.
        /// In addition, clear out any previous inserted token.
        /// </summary>
        /// <param name="items"></param>
        public void SetItems(IEnumerable<string> items)
        {
            Items.Clear();
            // Clearing Items also removed any inserted token, so tracking is reset. A blank entry
            // follows at index 0 so that no value can be chosen.
            insertedToken = null;

            // Inset a blank at the beginning of the list
            Items.Add(String.Empty);

            // Now add all the other items in the enumeration
            foreach (string s in items)
            {
                // Null and empty entries are skipped, so the blank appears only once, at index 0.
                if (!String.IsNullOrEmpty(s))
                {
                    Items.Add(s);
                }
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// The selected index of the combo box has changed.  This kicks off the UserEnteredData event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Base subscribers to SelectedIndexChanged run before UserEnteredData, and validation
            // is requested last.
            base.OnSelectedIndexChanged(e);

            // Notify anyone that the user has entered data
            if (UserEnteredData != null)
            {
                UserEnteredData(this, EventArgs.Empty);
            }

            OnValidateData();
        }

        /// <summary>
        /// Remove the inserted token on lose focus
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // If we are still displaying a token that was previously inserted, get rid of it.
            if (insertedToken != null)
            {
                // A token that is still selected stays in the list, so a chosen token value
                // survives focus loss. Only an inserted token the user has moved away from is
                // dropped.
                if (Items.Contains(insertedToken) && Items.IndexOf(insertedToken) != SelectedIndex)
                {
                    Items.Remove(insertedToken);
                    insertedToken = null;
                    // Reset the size of the combobox drop down since we removed an item
                    DropDownHeight = (Height) + (ItemHeight * Items.Count);
                }
            }
        }
        #endregion

        #region IInsertToken members
        #region Public properties
        /// <summary>
        /// Gets a value indicating whether this control can handle token inserts.
        /// If this property returns <c>false</c>, the caller should not call 
        /// InsertToken, and should instead do the work itself.
        /// </summary>
        public bool HandleTokenInsert
        {
            get
            {
                // Always true, so callers must go through InsertToken rather than editing the list
                // themselves.
                return true; // see InsertToken below
            }
        }
        #region IFieldControl members
        /// <summary>
        /// Gets/sets the control value (no longer valid for checkboxes - use Checked instead)
        /// </summary>
        public object FieldValue
        {
            get
            {
                // Null when nothing is selected.
                return SelectedItem;
            }
            set
            {
                // Any previous token entry is no longer tracked, so InsertToken below will not
                // remove it. A value containing tokens is tracked again by InsertToken.
                insertedToken = null;
                if (value != null && value is string)
                {
                    string token = (string)value;
                    if (TokenParser.HasTokens(token))
                    {
                        InsertToken(token);
                    }
                    else
                    {
                        SelectedItem = value;
                        // SelectedItem stays null when the value is not among Items. An empty
                        // string in that case leaves nothing selected.
                        if (SelectedItem == null)
                        {
                            if (!string.IsNullOrEmpty(token))
                            {
                                // The value is not in the list, so it is appended as a normal item
                                // and selected. It is not tracked as insertedToken, so it stays
                                // after focus is lost.
                                SelectedIndex = Items.Add(token);
                            }
                        }
                    }
                }
                else
                {
                    SelectedItem = value;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether this field supports tokens or not.
        /// </summary>
        public bool SupportsTokens
        {
            get
            {
                return true;
            }
        }
        #endregion
        #endregion

        #region Public methods
        /// <summary>
        /// This method is used to insert a token at the current cursor position.
        /// </summary>
        /// <param name="token"></param>
        public void InsertToken(string token)
        {
            // The inserted token was added to the combo box items collection.  Get rid of the
            // inserted item and then add the new token and set it as the selected item.  This way,
            // the user will not see duplicate tokens like:
            // %Global.Variable% (%Global.Variable%)
            if (insertedToken != null)
            {
                if (Items.Contains(insertedToken))
                {
                    Items.Remove(insertedToken);
                    insertedToken = null;
                }
            }

            // A null or empty token only removes the previous token and resizes the list.
            if (!string.IsNullOrEmpty(token))
            {
                insertedToken = token;

                // Add the inserted token to the list (it will get removed on the next insert or once this control is left)
                int index = Items.Add(insertedToken);

                // Set the selected index to the inserted token
                SelectedIndex = index;
            }

            // Reset the size of the combobox drop down since we added an extra item
            int count = Items.Count;
            // Keeps the drop-down between 1 and 15 rows. For example, with 20 items, ItemHeight 13
            // and Height 21, the result is 21 + 13 * 15 = 216.
            if (count > 15)
            {
                count = 15;
            }
            else if (count <= 0)
            {
                count = 1;
            }

            DropDownHeight = (Height) + (ItemHeight * count);
        }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Event that is fired when the user has changed the data in this control
        /// </summary>
        public event EventHandler UserEnteredData;
        #endregion

        #region IFieldControl members
        #region Event dispatchers
        /// <summary>
        /// Fired to indicate we would like the host to validate our data.
        /// Note that when on modal dialogs, the destination of the event may not
        /// be known as it will be in another project.  In such cases the
        /// ((FieldDialog)this.Parent).Validate() method can be used.
        /// </summary>
        protected virtual void OnValidateData()
        {
            if (ValidateData != null)
            {
                ValidateData(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Fired to indicate we would like the host to validate our data.
        /// Note that when on modal dialogs, the destination of the event may not
        /// be known as it will be in another project.  In such cases the
        /// ((FieldDialog)this.Parent).Validate() method can be used.
        /// </summary>
        public event EventHandler ValidateData;
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TokenComboBox
            // 
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Size = new System.Drawing.Size(125, 21);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
