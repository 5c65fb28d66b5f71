using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.UI
{
    /// <summary>
    /// Edit control for token names used in collectors.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Minimize changes to generated code")]
    public partial class TokenCollectorTokenEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public TokenCollectorTokenEditControl()
        {
            InitializeComponent();
            // The list is filled at construction, and reloaded whenever the value changes from
            // outside or a refresh is requested.
            Load();
        }

        /// <summary>
        /// The expected value type.
        /// </summary>
        public override Type ExpectedValueType
        {	
	        get { return typeof(string); }
        }

        /// <summary>
        /// Enables readonly mode.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
	        base.OnReadOnlyChanged();
            uxToken.Enabled = !ReadOnly;
        }

        /// <summary>
        /// Edits the control; unused.
        /// </summary>
        public override void EditProperty() { }

        /// <summary>
        /// Loads token names from the session.  Filters itself from the list.
        /// </summary>
        public override void Load()
        {
            uxToken.Items.Clear();

            ISessionItem item = BPManager.Instance.CurrentItem;
            if (item != null)
            {
                Session session = BPManager.Instance.CurrentSession as Session;
                // A copy is made so that removing tokens owned by this item does not change the
                // session's collection.
                List<Token> tokens = new List<Token>(session.GetItemAvailableTokens(item));
                Token[] tokenNames = tokens.ToArray();
                for (int i = 0; i < tokenNames.Length; i++)
                {
                    Token name = tokenNames[i];
                    // Tokens produced by the item being edited are excluded, so a process cannot
                    // pick its own output.
                    if (name.Parent == item)
                    {
                        tokens.Remove(name);
                    }
                    else
                    {
                        uxToken.Items.Add(name.Name);
                    }
                }
                string currentValue = (string)Value;

                if (currentValue == null)
                {
                    uxToken.SelectedIndex = -1;
                }
                else
                {
                    // If the stored name is no longer available, IndexOf returns -1 and the
                    // selection is cleared.
                    uxToken.SelectedIndex = uxToken.Items.IndexOf(currentValue);
                }
            }
            else
            {
                uxToken.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Set during Save so that the value change it causes does not reload the list and reset
        /// the selection.
        /// </summary>
        private bool saving;

        /// <summary>
        /// Saves the selected token name to the edit control.
        /// </summary>
        public override void Save()
        {
	        saving = true;
            // When nothing is selected, SelectedItem is null and the value is cleared.
            Value = (string)uxToken.SelectedItem;
            saving = false;
        }

        /// <summary>
        /// Updates the choice for the token in case it has changed.  We refresh when we set the value.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
	        base.OnValueChanged(e);
            //Dont' switch the chosen value on us!
            if (saving)
            {
                return;
            }
	        Load();
        }

        /// <summary>
        /// Refreshes the values of the available token names.
        /// </summary>
        public override void RefreshValue()
        {
	        base.RefreshValue();
            Load();
        }

        /// <summary>
        /// Saves the new value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uxToken_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the selection saves at once, including when Load itself sets SelectedIndex.
            Save();
        }
    }
}
