/*
 * Edits a boolean value with a pair of radio buttons, one for true and one for false. Checking
 * either button saves at once, storing whether the true button is checked, and value changes
 * reload both checks. When the context changes, the captions come from an IDesigner service if the
 * context supplies one, and otherwise from the True and False resources. The false button is then
 * placed below the true one, allowing for both buttons' margins.
 */
using System;
using System.Windows.Forms;
namespace Obnevio.UI.EditPanel
{
    public class EditRadioBooleanControl : EditPanelControlBase
    {
        private IDesigner currentDesigner;
        private System.ComponentModel.IContainer components;
        private AutoSizingRadioButton uxTrueValue;
        private AutoSizingRadioButton uxFalseValue;

        public EditRadioBooleanControl()
        {
            InitializeComponent();
        }

        public override Type ExpectedValueType
        {
            get { return typeof(bool); }
        }

        /// <summary>
        /// The designer is resolved from the context on first use and cached. OnContextChanged
        /// clears the cache so that a new context is asked again.
        /// </summary>
        protected IDesigner CurrentDesigner
        {
            get
            {
                if (this.currentDesigner == null && this.Context != null)
                {
                    this.currentDesigner = this.Context.GetService(typeof(IDesigner)) as IDesigner;
                }
                return this.currentDesigner;
            }
        }

        public override void Load()
        {
            // Unboxing throws when Value is null or not a bool, so a boolean value must be set
            // before Load runs.
            this.uxTrueValue.Checked = (bool)this.Value;
            this.uxFalseValue.Checked = !(bool)this.Value;
        }

        public override void Save()
        {
            this.Value = this.uxTrueValue.Checked;
        }

        public override int GetHeight(int proposedWidth)
        {
            // Example: two buttons 17 high, with a bottom margin of 3 on the first and a top
            // margin of 3 on the second, give 17 + 3 + 3 + 17 = 40.
            return uxTrueValue.GetHeight(proposedWidth)
                + uxTrueValue.Margin.Bottom + uxFalseValue.Margin.Top
                + uxFalseValue.GetHeight(proposedWidth);
        }

        public override void EditProperty()
        {
            this.uxTrueValue.Focus();
        }

        /// <summary>
        /// The first call focuses the button that matches the current value. A call made while
        /// either button already has focus moves on to the next property instead.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxTrueValue.Focused || this.uxFalseValue.Focused)
            {
                this.SelectNextProperty();
            }
            else if (this.uxTrueValue.Checked)
            {
                this.uxTrueValue.Focus();
            }
            else
            {
                this.uxFalseValue.Focus();
            }
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnWidthChanged(Obnevio.ChangedEventArgs<int> e)
        {
            base.OnWidthChanged(e);
            // This is skipped while the false button has not yet been created.
            if (this.uxFalseValue != null)
            {
                this.uxFalseValue.Top = this.uxTrueValue.Bottom + this.uxTrueValue.Margin.Bottom + this.uxFalseValue.Margin.Top;
            }
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // The cache is cleared before CurrentDesigner is read, so the lookup below runs
            // against the new context.
            this.currentDesigner = null;

            if (this.CurrentDesigner != null)
            {
                this.uxTrueValue.Text = this.CurrentDesigner.TrueValueText;
                this.uxFalseValue.Text = this.CurrentDesigner.FalseValueText;
            }
            else
            {
                this.uxTrueValue.Text = Resource.True;
                this.uxFalseValue.Text = Resource.False;
            }

            // New captions can change the auto-sized true button's height, so the false button is
            // moved to sit just below it again.
            this.uxFalseValue.Top = this.uxTrueValue.Bottom + this.uxTrueValue.Margin.Bottom + this.uxFalseValue.Margin.Top;
        }

        protected override void OnReadOnlyChanged()
        {
            this.uxTrueValue.Enabled = !this.ReadOnly;
            this.uxFalseValue.Enabled = !this.ReadOnly;
        }

        /// <summary>
        /// Checking one radio button unchecks the other, and both raise CheckedChanged. Only the
        /// newly checked button calls Save, so one click gives one save.
        /// </summary>
        private void uxTrueValue_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxTrueValue.Checked)
            {
                this.Save();
            }
        }

        private void uxFalseValue_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxFalseValue.Checked)
            {
                this.Save();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRadioBooleanControl));
            this.uxTrueValue = new AutoSizingRadioButton();
            this.uxFalseValue = new AutoSizingRadioButton();
            this.SuspendLayout();
            // 
            // uxTrueValue
            // 
            resources.ApplyResources(this.uxTrueValue, "uxTrueValue");
            this.uxTrueValue.Name = "uxTrueValue";
            this.uxTrueValue.TabStop = true;
            this.uxTrueValue.UseVisualStyleBackColor = true;
            this.uxTrueValue.CheckedChanged += new EventHandler(this.uxTrueValue_CheckedChanged);
            // 
            // uxFalseValue
            // 
            resources.ApplyResources(this.uxFalseValue, "uxFalseValue");
            this.uxFalseValue.Name = "uxFalseValue";
            this.uxFalseValue.TabStop = true;
            this.uxFalseValue.UseVisualStyleBackColor = true;
            this.uxFalseValue.CheckedChanged += new EventHandler(this.uxFalseValue_CheckedChanged);
            // 
            // EditRadioBooleanControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxFalseValue);
            this.Controls.Add(this.uxTrueValue);
            this.Name = "EditRadioBooleanControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// An optional context service that replaces the default True and False captions.
        /// </summary>
        public interface IDesigner
        {
            string TrueValueText { get; }
            string FalseValueText { get; }
        }
    }
}
