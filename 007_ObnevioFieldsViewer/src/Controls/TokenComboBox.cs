/*
 * Provides a combo box whose items are bound to a string list and whose value may be a token
 * string. SetItems rebinds the list while selection events are muted, then restores the wanted
 * value. A token value is added to the list as an extra item and selected. That item is removed
 * again on a later insert, or on losing focus while another item is selected. Selection changes
 * raise UserEnteredData and then ValidateData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace Obnevio.FieldsViewer.Controls
{
    internal class TokenComboBox : Obnevio.UI.ComboBoxEx, Obnevio.FieldsViewer.Controls.Interfaces.IInsertToken, Obnevio.FieldsViewer.Controls.Interfaces.IFieldControl
    {
        /// <summary>
        /// The token item added by InsertToken, tracked so it can be removed later; null when none
        /// is pending.
        /// </summary>
        private string insertedToken = null;
        /// <summary>
        /// True while the data source is being replaced, so the selection changes caused by
        /// rebinding raise no events.
        /// </summary>
        private bool isInitializingItems;
        private System.ComponentModel.IContainer components;

        public TokenComboBox(int maxListItems)
        {
            this.SuspendLayout();
            // A positive limit makes the box editable with completion from the list items; zero or
            // less gives a fixed pick list.
            if (maxListItems > 0)
            {
                DropDownStyle = ComboBoxStyle.DropDown;
                MaxDropDownItems = maxListItems;
                AutoCompleteSource = AutoCompleteSource.ListItems;
                AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            }
            else
            {
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
            Size = new Size(125, 21);

            ResumeLayout(false);
        }
        public void SetItems(List<string> items, object fieldValueToSet)
        {
            int prevCount = Items.Count;
            try
            {
                isInitializingItems = true;
                // Height is one row of the box plus up to 30 items; a 21-pixel box with 15-pixel
                // items and 50 items gives 21 + 450 = 471.
                DropDownHeight = Height + ItemHeight * Math.Min(items.Count, 30);             // Figure out a proper drop down height that shows 30 items max
                // A fresh binding context gives this list its own currency manager, so selection
                // is not shared with other controls bound to the same list.
                BindingContext = new BindingContext();
                DataSource = items;
            }
            finally
            {
                isInitializingItems = false;
                // Runs in finally so the flag is cleared and the value restored even when binding
                // throws.
                FieldValue = fieldValueToSet;
                // If the wanted value is the first item, the index was already 0 after binding and
                // doesn't change again, so the event is raised here by hand.
                if (SelectedIndex == 0 && items.Count > 0 && items.First().Equals(FieldValue))
                {
                    OnSelectedIndexChanged(new EventArgs());
                }

                // When an open list had three or fewer items and has grown, closing and reopening
                // it shows the new items.
                if (DroppedDown && prevCount <= 3 && prevCount < items.Count)
                {
                    DroppedDown = false;
                    DroppedDown = true;
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (isInitializingItems)
            {
                return;
            }

            // Order matters: base handlers run first, then UserEnteredData, then validation.
            base.OnSelectedIndexChanged(e);

            if (UserEnteredData != null)
                UserEnteredData(this, EventArgs.Empty);
            OnValidateData();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Removes the pending token only if the user has moved the selection away from it.
            if (insertedToken != null && Items.Contains(insertedToken) && Items.IndexOf(insertedToken) != SelectedIndex)
            {
                object lastFieldValue = FieldValue;
                RemoveItem(insertedToken);
                this.insertedToken = null;
                // Removing an item rebinds the list, so the value read before removal is set
                // again.
                this.FieldValue = lastFieldValue;
                DropDownHeight = Height + ItemHeight * Items.Count;
            }
        }

        #region ITokenEnabled Members
        /// <summary>
        /// Handles addition of tokens.
        /// </summary>
        public bool HandleTokenInsert
        {
            get { return true; }
        }
        /// <summary>
        /// Inserts the specified token as an item and selects it.
        /// </summary>
        /// <param name="token">The name of the token to insert.</param>
        public void InsertToken(string token)
        {
            // Only one inserted token is kept; the earlier one leaves the list first.
            if (insertedToken != null && Items.Contains(insertedToken))
            {
                //remove last inserted
                RemoveItem(insertedToken);
                insertedToken = null;
            }
            if (!string.IsNullOrEmpty(token))
            {
                insertedToken = token;
                int index = AddItem(insertedToken);
                SelectedIndex = index;
            }
            // Row count is held between 1 and 15; 40 items give 15 rows and an empty list gives 1.
            int count = Items.Count;
            if (count > 15)
                count = 15;
            else if (count <= 0)
                count = 1;
            DropDownHeight = Height + ItemHeight * count;
        }
        #endregion

        public event EventHandler UserEnteredData;

        #region IFieldControl members
        /// <summary>
        /// Gets or sets the selected value of the control.
        /// </summary>
        public object FieldValue
        {
            get
            {
                return SelectedItem;
            }
            set
            {
                // Cleared first, so a value set here never removes a previously inserted token.
                insertedToken = null;
                // Strings containing tokens go through InsertToken and become their own list item.
                if (value != null && value is string && TokenParser.HasTokens(value as string))
                {
                    this.InsertToken(value as string);
                }
                else
                {
                    SelectedItem = value;
                    // A non-empty string missing from the list is appended and selected; other
                    // values that aren't found leave nothing selected.
                    if (SelectedItem == null && value != null && !string.IsNullOrEmpty(value as string))
                    {
                        this.SelectedIndex = AddItem(value as string);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the control should accept tokens. 
        /// </summary>
        public bool SupportsTokens { get; set; }

        /// <summary>
        /// Raises the ValidateData event.
        /// </summary>
        protected virtual void OnValidateData()
        {
            if (ValidateData != null)
                ValidateData(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the control is ready to validate input data.
        /// </summary>
        public event EventHandler ValidateData;

        #endregion

        #region manage items
        void RemoveItem(string text)
        {
            // Works on a copy, removes the first match only, and rebinds; other data source types
            // are left unchanged.
            if (DataSource is IEnumerable<string>)
            {
                var list = new List<string>(DataSource as IEnumerable<string>);
                list.Remove(text);
                DataSource = list;
            }
        }
        int AddItem(string text)
        {
            if (DataSource != null)
            {
                var list = new List<string>((IEnumerable<string>)DataSource);
                if (!list.Contains(text))
                {
                    list.Add(text);
                    // Setting the data source to null before assigning the new list makes the
                    // control rebind.
                    DataSource = null;
                    DataSource = list;
                    return list.Count - 1;
                }
                // An existing entry is not duplicated; its current index is returned.
                return list.IndexOf(text);
            }
            // Without a data source nothing is added, and the -1 result clears the selection in
            // callers that assign it.
            return -1;
        }
        #endregion
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
