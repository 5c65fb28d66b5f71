using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A token text box with up/down arrows: the arrows and the mouse wheel step a number in the
    /// box between Minimum and Maximum; text with tokens is left as it is.
    /// </summary>
    public class TextBoxWithSpinControl : RtlUserControl
    {
        private readonly TokenTextBox textBox;
        private readonly VScrollBar spin;
        private decimal minimum = 0;
        private decimal maximum = 100;
        private decimal defaultValue = 0;
        private string displayFormat;
        private bool replaceBlank = true;
        private bool supportMouseWheel = true;

        public TextBoxWithSpinControl()
        {
            textBox = new TokenTextBox();
            textBox.Dock = DockStyle.Fill;
            spin = new VScrollBar();
            spin.Dock = DockStyle.Right;
            spin.Width = SystemInformation.VerticalScrollBarWidth;
            spin.Minimum = 0;
            spin.Maximum = 2;
            spin.LargeChange = 1;
            spin.Value = 1;
            spin.Scroll += new ScrollEventHandler(Spin_Scroll);
            textBox.Leave += new EventHandler(TextBox_Leave);
            Controls.Add(textBox);
            Controls.Add(spin);
            Size = new Size(60, 20);
        }

        /// <summary>
        /// The token text box inside the control.
        /// </summary>
        [Browsable(false)]
        public TokenTextBox TextBox
        {
            get { return textBox; }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public decimal Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        public decimal Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        /// <summary>
        /// The number a blank box starts from and, with ReplaceBlank, is filled with.
        /// </summary>
        public decimal Default
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// The numeric format the stepped number is written with ("00" gives 05); null for plain.
        /// </summary>
        [DefaultValue(null)]
        public string DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value; }
        }

        /// <summary>
        /// Whether a box left blank gets the Default number.
        /// </summary>
        [DefaultValue(true)]
        public bool ReplaceBlank
        {
            get { return replaceBlank; }
            set { replaceBlank = value; }
        }

        [DefaultValue(true)]
        public bool SupportMouseWheel
        {
            get { return supportMouseWheel; }
            set { supportMouseWheel = value; }
        }

        public bool SupportsTokenEditor
        {
            get { return textBox.SupportsTokenEditor; }
            set { textBox.SupportsTokenEditor = value; }
        }

        public bool SupportsGoToDefinition
        {
            get { return textBox.SupportsGoToDefinition; }
            set { textBox.SupportsGoToDefinition = value; }
        }

        public Color WarningTokenColor
        {
            get { return textBox.WarningTokenColor; }
            set { textBox.WarningTokenColor = value; }
        }

        public string ShowTokenEditorText
        {
            get { return textBox.ShowTokenEditorText; }
            set { textBox.ShowTokenEditorText = value; }
        }

        public void SelectAll()
        {
            textBox.SelectAll();
        }

        /// <summary>
        /// Adds steps to the number in the box, kept between Minimum and Maximum; text that is
        /// not a number is left alone, a blank box starts from Default.
        /// </summary>
        public void Step(int steps)
        {
            decimal value;
            string text = textBox.Text;
            if (string.IsNullOrEmpty(text))
            {
                value = defaultValue;
            }
            else if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
            {
                return;
            }
            else
            {
                value += steps;
            }
            value = Math.Max(minimum, Math.Min(maximum, value));
            textBox.Text = Format(value);
        }

        private string Format(decimal value)
        {
            return string.IsNullOrEmpty(displayFormat) ? value.ToString(CultureInfo.CurrentCulture) : value.ToString(displayFormat, CultureInfo.CurrentCulture);
        }

        private void Spin_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.NewValue != 1)
            {
                Step(e.NewValue < 1 ? 1 : -1);
                spin.Value = 1;
            }
        }

        private void TextBox_Leave(object sender, EventArgs e)
        {
            if (replaceBlank && string.IsNullOrEmpty(textBox.Text))
            {
                textBox.Text = Format(defaultValue);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (supportMouseWheel && e.Delta != 0)
            {
                Step(e.Delta > 0 ? 1 : -1);
            }
            base.OnMouseWheel(e);
        }
    }
}
