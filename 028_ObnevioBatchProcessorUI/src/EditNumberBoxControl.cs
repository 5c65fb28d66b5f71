using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Edit control for an int property in a number box limited to a range. The value is saved when the box loses
    /// the focus; a derived control can change the value to save in <see cref="OnSave"/>.
    /// </summary>
    public class EditNumberBoxControl : EditPanelControlBase
    {
        private readonly NumericUpDown numeric = new NumericUpDown();

        public EditNumberBoxControl()
            : this(int.MinValue, int.MaxValue)
        {
        }

        public EditNumberBoxControl(int minimum, int maximum)
        {
            this.numeric.Minimum = minimum;
            this.numeric.Maximum = maximum;
            this.numeric.Dock = DockStyle.Top;
            this.numeric.LostFocus += this.Numeric_LostFocus;
            this.Controls.Add(this.numeric);
            this.Height = this.numeric.Height;
        }

        public override Type ExpectedValueType
        {
            get { return typeof(int); }
        }

        public override void Load()
        {
            if (this.Value is int)
                this.numeric.Value = Math.Max(this.numeric.Minimum, Math.Min(this.numeric.Maximum, (int)this.Value));
        }

        public override void Save()
        {
            int value = this.OnSave((int)this.numeric.Value);
            if (value != (int)this.numeric.Value)
                this.numeric.Value = value;
            this.Value = value;
        }

        public override void EditValue()
        {
            this.numeric.Select(0, this.numeric.Text.Length);
            this.numeric.Select();
        }

        /// <summary>Gives the value that is saved for the value entered; the entered value by default.</summary>
        protected virtual int OnSave(int value)
        {
            return value;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            this.numeric.Enabled = !this.ReadOnly;
        }

        private void Numeric_LostFocus(object sender, EventArgs e)
        {
            if (!this.numeric.ContainsFocus)
                this.Save();
        }
    }
}
