/*
 * Edits a single int property through one numeric spinner. Load copies Value into the spinner, and
 * Save writes the spinner back as an int. Load runs after each base value change, and Save runs
 * when focus leaves the spinner. Optional bounds come from the two-argument constructor. Focus
 * requests from EditProperty, EditValue and ICustomSelectionFocus all select the spinner's whole
 * text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    public class NumericEditControl : EditPanelControlBase, Obnevio.ComponentModel.ICustomSelectionFocus
    {
        private IContainer components;

        private Obnevio.UI.LfNumericUpDown numeric;

        public NumericEditControl()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so it overrides any maximum that the resources
            // applied to the spinner.
            this.numeric.Maximum = int.MaxValue;
            this.numeric.LostFocus += new System.EventHandler(Numeric_LostFocus);
        }

        /// <summary>
        /// Chains to the default constructor first, so these bounds replace the int.MaxValue
        /// maximum set there.
        /// </summary>
        public NumericEditControl(int min, int max)
            : this()
        {
            this.numeric.Minimum = min;
            this.numeric.Maximum = max;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == (Keys.A | Keys.Control))
            {
                // Ctrl+A is always consumed here, even when the spinner lacks focus. It selects as
                // many characters as the value's string has, so 4096 selects four.
                this.numeric.Select(0, this.numeric.Value.ToString().Length);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void Numeric_LostFocus(object sender, EventArgs e)
        {
            // LostFocus can fire while focus moves within the spinner's parts. Save runs only once
            // focus is outside the whole spinner.
            if (!this.numeric.ContainsFocus)
            {
                this.Save();
            }
        }

        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// If the spinner already has focus, the call moves on to the next property. Otherwise it
        /// focuses the spinner with all of its text selected.
        /// </summary>
        public override void EditValue()
        {
            if (this.numeric.Focused)
            {
                this.SelectNextProperty();
            }
            else
            {
                this.numeric.Select(0, this.numeric.Value.ToString().Length);
                this.numeric.Select();
            }
        }

        public override void EditProperty()
        {
            this.numeric.Select(0, this.numeric.Value.ToString().Length);
            this.numeric.Select();
        }

        public override void Save()
        {
            // The cast drops any fractional part, so Value always holds a boxed int that matches
            // ExpectedValueType.
            this.Value = (int)this.numeric.Value;
        }

        public override void Load()
        {

            // Value must unbox to int, or the cast throws.
            this.numeric.Value = (int)this.Value;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            // Disables only the spinner; the control itself stays enabled.
            this.numeric.Enabled = !ReadOnly;
        }

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(int);
            }
        }

        /// <summary>
        /// fromBack is ignored because the control has a single field, so focus lands on it from
        /// either direction.
        /// </summary>
        void Obnevio.ComponentModel.ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            this.numeric.Select(0, this.numeric.Value.ToString().Length);
            this.numeric.Select();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumericEditControl));
            this.numeric = new Obnevio.UI.LfNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)this.numeric).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.numeric, "numeric");
            this.numeric.Name = "numeric";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numeric);
            this.MinimumSize = new System.Drawing.Size(60, 20);
            this.Name = "NumericEditControl";
            ((System.ComponentModel.ISupportInitialize)this.numeric).EndInit();
            this.ResumeLayout(false);
        }
    }
}
