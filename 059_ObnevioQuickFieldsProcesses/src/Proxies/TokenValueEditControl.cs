/*
 * Edits a Pair<string, string> of token texts with two text boxes: the true text as First and the
 * false text as Second. Load copies the pair into the boxes and picks which box to focus, and Save
 * replaces Value with a new pair built from both boxes. OnValueChanged calls Load, so outside
 * changes show at once, and the focus-loss handlers save only when a box's text differs from the
 * stored value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Obnevio.ComponentModel;
using Obnevio.UI;

using Obnevio.Base;
using Obnevio.Collections;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public partial class TokenValueEditControl : EditPanelControlBase
    {
        #region constructors
        public TokenValueEditControl()
        {
            InitializeComponent();
        }
      
        #endregion

      
		protected override void OnReadOnlyChanged() 
		{
			base.OnReadOnlyChanged();
			uxTrueValue.Enabled = !ReadOnly;
			uxFalseValue.Enabled = !ReadOnly;
		}

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Pair<string, string>);
            }
        }


        public override void Save()
        {
            // Both boxes are read together, so saving after editing one box also writes the other
            // box's current text.
            Value = new Pair<string, string>(uxTrueValue.Text, uxFalseValue.Text);
        }

        public override void Load()
        {
            Pair<string,string> loTokenValues = (Pair<string,string>)Value;
			
            if (loTokenValues != null)
            {
                // The true box gets focus only when its text changes and the false text does not;
                // otherwise the false box is focused.
                bool bSetFocus = uxTrueValue.Text != loTokenValues.First && uxFalseValue.Text == loTokenValues.Second;

                uxTrueValue.Text = loTokenValues.First;
                uxTrueValue.SelectAll(); // For unknown reason, sometimes the text box was not actually selected by methods called.
                uxFalseValue.Text = loTokenValues.Second;
                uxFalseValue.SelectAll();
                
                if ( bSetFocus )
                    uxTrueValue.Focus();
                else
                    uxFalseValue.Focus();
            }
        }


        public override void EditProperty()
        {
			uxTrueValue.SelectAll();
            uxTrueValue.Focus();
        }

        /// <summary>
        /// Successive calls move focus from outside the control to the true box, then to the false
        /// box, then to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (!ContainsFocus)
            {
                uxTrueValue.SelectAll();
                uxTrueValue.Focus();
            }
            else
            {
                if (uxTrueValue.ContainsFocus)
                {
                    uxFalseValue.SelectAll();
                    uxFalseValue.Focus();
                }
                else
                    SelectNextProperty();
            }
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }     
		
        private void TrueValue_LostFocus(object sender, EventArgs e)
        {
            // A Value that is not a pair, such as null, always triggers Save, which creates the
            // first pair.
            if (Value is Pair<string, string>)
            {
                if (((Pair<string, string>)Value).First != uxTrueValue.Text)
                    Save();
            }
            else Save();
        }



        private void FalseValue_LostFocus(object sender, EventArgs e)
        {
            if (Value is Pair<string, string>)
            {
                if (((Pair<string, string>)Value).Second != uxFalseValue.Text)
                    Save();
            }
            else Save();
        }
    }
}
