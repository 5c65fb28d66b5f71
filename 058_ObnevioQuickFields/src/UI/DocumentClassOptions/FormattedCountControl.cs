/*
 * A numeric entry field made of a filtered text box beside a spin control, kept in step with each
 * other. Typed text that parses within range moves the spin value. Spin or arrow-key changes
 * rewrite the text and keep any zero-padding the user typed. The shared updatingValue flag stops
 * each side's update from echoing back to the other. Every text change raises ValueChanged, and
 * IsValid and ValidationMessage let a host report blank or non-digit input. OnPaint draws one
 * text-box frame behind both children.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.UI;
using Obnevio.QuickFields.UI.Properties;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    [System.ComponentModel.DefaultEvent("ValueChanged")]
    public partial class FormattedCountControl : RtlUserControl
    {
        #region Private Fields

        /// <summary>
        /// Set while either side pushes a value to the other. This blocks the resulting change
        /// event from starting a second, reverse update.
        /// </summary>
        private bool updatingValue=false;
        private bool readOnly = false;
        /// <summary>
        /// Starts at -1 so the first MaxValue assignment always differs and is pushed to both child
        /// controls.
        /// </summary>
        private int maxValue = -1;

        #endregion Private Fields

        #region Public Constructors

        public FormattedCountControl():base()
        {
            InitializeComponent();
            // Replaces the int.MaxValue limit set at design time. The spin Maximum and the text
            // box MaxLength then follow this limit; 2000000000 has 10 digits, so MaxLength becomes
            // 10.
            this.MaxValue=2000000000;
            // Without visual styles, the spin control gets a smaller font and is centred
            // vertically. The text box is shifted and narrowed to fit the plain 3D border. For
            // example, a 20-pixel control and an 18-pixel spin give top = 1.
            if (!TextBoxRenderer.IsSupported)
            {
                this.uxButtons.Font = new Font(this.uxButtons.Font.FontFamily, 8F);
                int top = (this.Height - this.uxButtons.Height) / 2;
                this.uxButtons.Left -= 1;
                this.uxButtons.Top= top;
                this.uxValue.Left+= 1;
                this.uxValue.Width-= 2;
            }
            // User painting is needed so that OnPaint can draw the shared frame behind the
            // children.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        #endregion Public Constructors

        #region Public Events

        public event EventHandler ValueChanged;

        #endregion Public Events

        #region Public Properties

        public int MaxValue
        {
            get { return maxValue; }
            set
            {
                // Keeps the text box limit and the spin Maximum equal to this value, so typed and
                // spun values share one upper bound.
                if (maxValue != value)
                {
                    maxValue = value;
                    this.uxValue.MaxValue = value;
                    uxButtons.Maximum = value;
                }
            }
        }

        public String Value
        {
            get { return uxValue.Text; }
            set { uxValue.Text = value; }
        }

        public bool IsValid
        {
            // Empty text and text with any non-digit character both count as invalid.
            get { return !String.IsNullOrEmpty(uxValue.Text) && !uxValue.HasInvalidCharacters(); }
        }

        public String ValidationMessage
        {
            get
            {
                // A blank field is checked before invalid characters, so empty text reports only
                // the blank message. Valid input returns an empty string.
                if (String.IsNullOrEmpty(uxValue.Text))
                {
                    return Resources.CountEditControl_Blank;
                }
                else if (uxValue.HasInvalidCharacters())
                {
                    return Resources.CountEditControl_InvalidChars;
                }
                return String.Empty;
            }
        }

        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                if(readOnly!=value){
                    this.readOnly = value;
                    // Read-only makes the text read-only and disables the spin buttons, so neither
                    // path can change the value.
                    this.uxValue.ReadOnly = ReadOnly;
                    this.uxButtons.Enabled = !ReadOnly;
                }
            }
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle textBounds;
            // The frame keeps the designed 86x20 size. It sits at the left edge normally, and at
            // the right edge when RightToLeft is set.
            if(RightToLeft== System.Windows.Forms.RightToLeft.No){
                textBounds = new Rectangle(0, 0, 86, 20);
            }
            else{
                textBounds = new Rectangle(this.Width-86, 0, 86, 20);
            }
            // A read-only field gets the control background colour and the read-only themed state;
            // an editable field gets the window colour.
            e.Graphics.FillRectangle(this.ReadOnly?SystemBrushes.Control:SystemBrushes.Window, textBounds);
            if (TextBoxRenderer.IsSupported)
            {
                TextBoxRenderer.DrawTextBox(e.Graphics, textBounds, this.ReadOnly?System.Windows.Forms.VisualStyles.TextBoxState.Readonly: System.Windows.Forms.VisualStyles.TextBoxState.Normal);
            }
            else
            {
                System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics, textBounds, Border3DStyle.Sunken);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only the right-to-left frame position depends on Width, so only that layout needs a
            // repaint after a resize.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                this.Invalidate();
            }
        }

        protected virtual void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private void OnTextboxValueChanged(String text, int value)
        {
            // Skipped while the spin handler is rewriting the text. Otherwise the new text would
            // set the spin value again.
            if (!updatingValue)
            {
                this.updatingValue = true;

                // Values outside the spin range are left in the text but do not move the spin
                // control.
                if (value >= uxButtons.Minimum && value <= uxButtons.Maximum)
                {
                    this.uxButtons.Value = value;
                }

                this.updatingValue = false;
            }
        }

        private void Increment()
        {
            // Called from the text box's Up and Down key handling. The spin value change then
            // reaches HandleButtons_ValueChanged, which rewrites the text.
            uxButtons.UpButton();
        }

        private void Decrement()
        {
            uxButtons.DownButton();
        }

        private void HandleButtons_ValueChanged(object sender, EventArgs e)
        {
            if (!updatingValue)
            {
                this.updatingValue = true;

                String text;
                int value = (int)this.uxButtons.Value;

                // Empty text takes the plain number. Numeric text keeps its typed width: with
                // "007" and a new value of 8, the lengths 3 and 1 differ, so the text becomes
                // "008". With "7", the lengths match, so the text becomes "8". Text that does not
                // parse is left unchanged.
                if (String.IsNullOrEmpty(this.uxValue.Text))
                {
                    text = value.ToString();
                }
                else
                {
                    int val;
                    if (int.TryParse(this.uxValue.Text, out val))
                    {
                        if (this.uxValue.Text.Length == val.ToString().Length)
                        {
                            text = value.ToString();
                        }
                        else
                        {
                            // The inner Format builds a pattern such as "{0:D3}" from the current
                            // text length. The outer Format applies that pattern to pad the value
                            // with leading zeros.
                            text = String.Format(String.Format("{{0:D{0}}}", this.uxValue.Text.Length), value);
                        }
                    }
                    else
                    {
                        text = this.uxValue.Text;
                    }
                }

                // The caret position is saved and restored around the text replacement, so
                // spinning does not move the caret.
                int selectionIndex = this.uxValue.SelectionStart;
                this.uxValue.Text = text;
                this.uxValue.Focus();
                this.uxValue.SelectionStart = selectionIndex;

                this.updatingValue = false;
            }
        }

        private void HandleValue_TextChanged(object sender, EventArgs e)
        {
            // Raised for every text change, including the ones made by the spin handler and the
            // Value setter.
            OnValueChanged();
        }

        #endregion Private Methods

        #region Private Classes

        private class FilteredTextBox : SelneDorBox
        {
            /// <summary>
            /// Starts at -1 so the constructor's int.MaxValue assignment always sets MaxLength.
            /// </summary>
            private int maxValue=-1;
            #region Public Constructors

            public FilteredTextBox():base()
            {
                this.MaxValue=int.MaxValue;
            }

            #endregion Public Constructors

            #region Public Properties

            public FormattedCountControl Host
            {
                // Null when the box is not a direct child of a FormattedCountControl. The key
                // handlers then fall back to default processing.
                get { return this.Parent as FormattedCountControl; }
            }

            public int MaxValue
            {
                get { return maxValue; }
                set
                {
                    if (maxValue != value)
                    {
                        maxValue = value;
                        // Limits the typed length to the digit count of the maximum: 10 for both
                        // 2000000000 and int.MaxValue. Ten-digit text above the maximum can still
                        // be entered.
                        this.MaxLength = maxValue.ToString().Length;
                    }
                }
            }

            #endregion Public Properties

            #region Protected Methods
            protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
            {
                // Up and Down step the host's spin control. Returning true marks the key as
                // handled, so the text box does not also act on it.
                if (keyData == Keys.Up)
                {
                    if (this.Host != null)
                    {
                        this.Host.Increment();
                        return true;
                    }
                }
                else if (keyData == Keys.Down)
                {
                    if (this.Host != null)
                    {
                        this.Host.Decrement();
                        return true;
                    }
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                // Keys are compared whole, so a digit with Shift held is not counted as numeric.
                // Ctrl and Alt combinations are matched by their modifier bit.
                bool isNumeric = (keyData >= Keys.D0 && keyData <= Keys.D9) || (keyData >= Keys.NumPad0 && keyData <= Keys.NumPad9);
                bool isControl = ((keyData & Keys.Control) == Keys.Control);
                bool isAlt = ((keyData & Keys.Alt) == Keys.Alt);
                bool commandKey = (keyData==Keys.Delete || keyData==Keys.Back);
                bool specialKey = (keyData==Keys.Tab || keyData==(Keys.Shift | Keys.Tab) || keyData==Keys.Return);
                // Keys outside the allowed groups are reported as handled and are not passed to
                // base dialog processing.
                return (isNumeric || isControl || isAlt || commandKey || specialKey) ? base.ProcessDialogKey(keyData) : true;
            }

            protected override void OnLostFocus(EventArgs e)
            {
                long val;
                // Parsing as long catches ten-digit text above int.MaxValue, such as 9999999999,
                // and clamps it to int.MaxValue when focus leaves.
                if (long.TryParse(this.Text, out val) && val > int.MaxValue)
                {
                    this.Text = int.MaxValue.ToString();
                }
                base.OnLostFocus(e);
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                int val;
                // Only text that parses to an int from 0 to MaxValue reaches the host. Other text
                // raises TextChanged but does not move the spin control.
                if (int.TryParse(this.Text, out val) && this.Host != null && val >= 0 && val <= MaxValue)
                {
                    this.Host.OnTextboxValueChanged(this.Text, val);
                }
            }

            protected override void OnMouseWheel(MouseEventArgs e)
            {
                // Wheel input is handed to the host's spin control, so scrolling over the text
                // changes the value.
                this.Host.uxButtons.MouseWheelScroll(e);
            }

            #endregion Protected Methods

            #region Public Methods

            public bool HasInvalidCharacters()
            {
                String text = this.Text;
                // Any character failing Char.IsDigit makes the text invalid. Empty text returns
                // false, and IsValid checks emptiness separately.
                for (int i = 0; i < text.Length; i++)
                {
                    if (!Char.IsDigit(text[i]))
                    {
                        return true;
                    }
                }
                return false;
            }
            #endregion Public Methods
        }

        #endregion Private Classes
    }
}
