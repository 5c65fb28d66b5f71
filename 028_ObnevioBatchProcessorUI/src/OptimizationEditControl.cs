/*
 * Edits an Optimization value with two radio buttons, one for Speed and one for Accuracy. Load
 * checks the button that matches Value, and any value other than Accuracy is shown as Speed. When
 * a button becomes checked, its CheckedChanged handler calls Save, which writes Speed or Accuracy
 * back to Value. A load that changes which button is checked therefore also saves.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Represents a user control that is used to edit the property of enum type
    /// </summary>
    public class OptimizationEditControl : EditPanelControlBase
    {
        private IContainer components;

        private RadioButton rbSpeed;

        private RadioButton rbAccuracy;

        /// <summary>
        /// Constructor
        /// </summary>
        public OptimizationEditControl()
        {
            this.InitializeComponent();
        }

        public override void EditProperty()
        {
            // Focuses whichever button is checked. When neither button is checked, nothing
            // receives focus.
            if (rbAccuracy.Checked)
            {
                rbAccuracy.Focus();
            }
            else if (rbSpeed.Checked)
            {
                rbSpeed.Focus();
            }
        }

        public override void EditValue()
        {
            // The first call focuses the checked button, and a later call while that button is
            // focused moves to the next property. When neither button is checked, the call does
            // nothing.
            if (rbAccuracy.Checked)
            {
                if (rbAccuracy.Focused)
                {
                    this.SelectNextProperty();
                }
                else
                {
                    rbAccuracy.Focus();
                }
            }
            else if (rbSpeed.Checked)
            {
                if (rbSpeed.Focused)
                {
                    this.SelectNextProperty();
                }
                else
                {
                    rbSpeed.Focus();
                }
            }
        }

        /// <summary>
        /// Save the changes in this control
        /// </summary>
        public override void Save()
        {
            // Speed is stored only when its button is checked. Every other state, including
            // neither button checked, stores Accuracy.
            if (rbSpeed.Checked)
            {
                this.Value = Optimization.Speed;
            }
            else
            {
                this.Value = Optimization.Accuracy;
            }
        }

        /// <summary>
        /// Load the current value
        /// </summary>
        public override void Load()
        {
            // Value must unbox to Optimization. Both buttons sit in this control, so checking one
            // automatically unchecks the other.
            if ((Optimization)this.Value == Optimization.Accuracy)
            {
                rbAccuracy.Checked = true;
            }
            else
            {
                rbSpeed.Checked = true;
            }
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloads after the base handles the change, so the buttons follow values set from
            // outside.
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            // Disabling the control disables both radio buttons.
            this.Enabled = !ReadOnly;
        }

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Optimization);
            }
        }

        /// <summary>
        /// Both handlers fire when the checked button changes, one for the button being unchecked
        /// and one for the button being checked. The Checked test limits Save to the newly checked
        /// button, so each change saves once.
        /// </summary>
        private void rbAccuracy_CheckedChanged(object sender, EventArgs e)
        {
            if (rbAccuracy.Checked)
            {
                this.Save();
            }
        }

        private void rbSpeed_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSpeed.Checked)
            {
                this.Save();
            }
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
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Obnevio.BatchProcessor.UI.OptimizationEditControl));
            rbSpeed = new System.Windows.Forms.RadioButton();
            rbAccuracy = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            componentResourceManager.ApplyResources(rbSpeed, "rbSpeed");
            rbSpeed.Name = "rbSpeed";
            rbSpeed.UseVisualStyleBackColor = true;
            rbSpeed.CheckedChanged += new System.EventHandler(rbSpeed_CheckedChanged);
            componentResourceManager.ApplyResources(rbAccuracy, "rbAccuracy");
            rbAccuracy.Checked = true;
            rbAccuracy.Name = "rbAccuracy";
            rbAccuracy.TabStop = true;
            rbAccuracy.UseVisualStyleBackColor = true;
            rbAccuracy.CheckedChanged += new System.EventHandler(rbAccuracy_CheckedChanged);
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(rbAccuracy);
            this.Controls.Add(rbSpeed);
            this.MinimumSize = new System.Drawing.Size(70, 38);
            this.Name = "OptimizationEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
