using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Edits a value as text: the value is shown through its type converter and the text is
    /// converted back when the box is left or Enter is pressed. A text that does not convert
    /// is shown as the validation message and the value stays as it was.
    /// </summary>
    public class EditTextBoxControl : EditPanelControlBase
    {
        private readonly TextBox uxTextBox;
        /// <summary>
        /// True while Load writes the text; Save then returns, so loaded text is never converted
        /// back into the value.
        /// </summary>
        private bool loading;

        public EditTextBoxControl()
        {
            uxTextBox = new TextBox();
            uxTextBox.Dock = DockStyle.Fill;
            uxTextBox.Leave += new EventHandler(TextBox_Leave);
            uxTextBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);
            Controls.Add(uxTextBox);
            Height = uxTextBox.PreferredHeight;
        }

        [DefaultValue(false)]
        public bool Multiline
        {
            get { return uxTextBox.Multiline; }
            set
            {
                uxTextBox.Multiline = value;
                // A multiline box scrolls vertically and takes Enter as a new line;
                // TextBox_KeyDown saves on Enter only when single-line.
                uxTextBox.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
                uxTextBox.AcceptsReturn = value;
            }
        }

        public override Control Control
        {
            get { return uxTextBox; }
        }

        public override bool RequiresTypeConverter
        {
            get { return true; }
        }

        public override void Load()
        {
            loading = true;
            try
            {
                object value = Value;
                // With no converter or a null value, Convert.ToString is used; a null value shows
                // as an empty text.
                if (TypeConverter != null && value != null)
                {
                    uxTextBox.Text = TypeConverter.ConvertToString(Context, CultureInfo.CurrentCulture, value);
                }
                else
                {
                    uxTextBox.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
                }
            }
            finally
            {
                loading = false;
            }
        }

        public override void Save()
        {
            if (loading || ReadOnly)
            {
                return;
            }
            try
            {
                // If the converter cannot read strings, the raw text becomes the value.
                if (TypeConverter != null && TypeConverter.CanConvertFrom(Context, typeof(string)))
                {
                    Value = TypeConverter.ConvertFromString(Context, CultureInfo.CurrentCulture, uxTextBox.Text);
                }
                else
                {
                    Value = uxTextBox.Text;
                }
                // A successful save clears the message left by an earlier failed one.
                ValidationMessage = null;
            }
            catch (Exception ex)
            {
                // The inner exception's message is shown when there is one, so a wrapped cause is
                // what the user sees.
                ValidationMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            }
        }

        public override void EditProperty()
        {
            uxTextBox.Focus();
            uxTextBox.SelectAll();
        }

        public override int GetHeight(int proposedWidth)
        {
            // Single-line boxes keep the text box's preferred height; multiline ones keep whatever
            // height the control was given.
            return uxTextBox.Multiline ? Height : uxTextBox.PreferredHeight;
        }

        protected override void OnReadOnlyChanged()
        {
            uxTextBox.ReadOnly = ReadOnly;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // A value changed elsewhere reloads the text only while the box is not focused, so
            // text being typed is not overwritten.
            if (!uxTextBox.Focused)
            {
                Load();
            }
        }

        private void TextBox_Leave(object sender, EventArgs e)
        {
            Save();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !uxTextBox.Multiline)
            {
                Save();
                e.Handled = true;
            }
        }
    }
}
