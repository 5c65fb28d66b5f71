/*
 * Edit-panel control that shows a NumberingFrequency as two radio buttons and a reset check box:
 * Document, Page, or Page with reset checked. Each check change calls Save, which writes the
 * derived BatesType to Value. A Value change calls Load, which sets the buttons back, so the
 * control and the property stay in step. The reset box is enabled only while Page is checked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// This is the custom edit control with radio buttons for the Document,
    /// Page and Page with Reset options
    /// </summary>
    public partial class BatesTypeEditControl : EditPanelControlBase
    {
        public BatesTypeEditControl()
        {
            InitializeComponent();
        }

        /// <value>
        /// Returns the selected <see cref="NumberingFrequency"/>
        /// </value>
        public NumberingFrequency BatesType
        {
            // Document takes precedence: reset is read only when Document is not checked, and
            // every other state maps to Page. Example: Page checked with reset ticked gives
            // PageWithReset.
            get
            {
                if (this.uxDocument.Checked)
                {
                    return NumberingFrequency.Document;
                }
                else if (this.uxReset.Checked)
                {
                    return NumberingFrequency.PageWithReset;
                }
                else
                {
                    return NumberingFrequency.Page;
                }
            }

            set
            {
                if (value == NumberingFrequency.Document)
                {
                    uxDocument.Checked = true;
                    // Reset is unchecked too, so the box, which is disabled once Page is cleared,
                    // keeps no old tick.
                    uxReset.Checked = false;
                }
                else
                {
                    uxPage.Checked = true;
                    this.uxReset.Checked = (value == NumberingFrequency.PageWithReset);
                }
            }
        }

        /// <inheritdoc />
        public override void EditProperty()
        {
            if (this.uxDocument.Checked)
            {
                this.uxDocument.Focus();
            }
            else
            {
                this.uxPage.Focus();
            }
        }

        /// <inheritdoc />
        public override void Save()
        {
            this.Value = this.BatesType;
        }

        /// <inheritdoc />
        public override void Load()
        {
            // Unboxes Value directly, so Value must hold a NumberingFrequency or the cast throws.
            this.BatesType = (NumberingFrequency)this.Value;
        }

        /// <inheritdoc />
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        /// <inheritdoc />
        protected override void OnReadOnlyChanged()
        {
            this.Enabled = !this.ReadOnly;
        }

        /// <inheritdoc />
        public override Type ExpectedValueType
        {
            get { return typeof(NumberingFrequency); }
        }

        private void uxPage_CheckedChanged(object sender, EventArgs e)
        {
            // The reset box's Enabled state follows Page, then the change is saved like the other
            // controls.
            this.uxReset.Enabled = this.uxPage.Checked;
            this.HandleValueChanged(sender, e);
        }

        private void HandleValueChanged(object sender, EventArgs e)
        {
            this.Save();
        }
    }
}
