/*
 * Edits a Rotation value with two top-level radio buttons, automatic and specified, plus a panel
 * of 90, 180 and 270 degree buttons that is enabled only while specified is checked. The Rotation
 * property maps the checked buttons to and from the enum. Every CheckedChanged handler saves it
 * straight to the base Value, and a Value change reloads the buttons. The panel position and the
 * reported height both follow rbSpecified's height.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Control for editing Rotation enums.
    /// </summary>
    public partial class RotationEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        public RotationEditControl()
        {
            InitializeComponent();
            rbSpecified.HeightChanged += new EventHandler<Obnevio.ChangedEventArgs<int>>(rbSpecified_HeightChanged);
        }

        void rbSpecified_HeightChanged(object sender, Obnevio.ChangedEventArgs<int> e)
        {
            // Keeps a 4-pixel gap between rbSpecified and the angle panel, the same gap GetHeight
            // adds.
            this.panel1.Top = rbSpecified.Bottom + 4;
        }

        public override int GetHeight(int proposedWidth)
        {
            // The button's height is asked for the proposed width rather than read from current
            // layout. Example: top 30, button height 20 and panel height 60 give 30 + 20 + 4 + 60
            // = 114.
            return (rbSpecified.Top + rbSpecified.GetHeight(proposedWidth) + 4 + panel1.Height);
        }

        public Rotation Rotation
        {
            get
            {
                // Angle buttons count only while specified is checked; otherwise the result is
                // NoRotation whatever angle is still selected.
                if (rbSpecified.Checked)
                {
                    if (rb90.Checked)
                    {
                        return Rotation.Rotate90;
                    }
                    else if (rb180.Checked)
                    {
                        return Rotation.Rotate180;
                    }
                    else if (rb270.Checked)
                    {
                        return Rotation.Rotate270;
                    }
                    // Falls back to Rotate90 when no angle button is checked.
                    return Rotation.Rotate90;
                }
                return Rotation.NoRotation;
            }
            set
            {
                // Values outside the four cases change no button.
                switch (value)
                {
                    case Rotation.NoRotation:
                        // Only rbAutomatic is checked here; the angle buttons keep their state, so
                        // switching back to specified restores the last angle. The angle buttons
                        // sit in panel1, a separate container, so they group apart from automatic
                        // and specified.
                        this.rbAutomatic.Checked = true;
                        break;
                    case Rotation.Rotate90:
                        this.rbSpecified.Checked = true;
                        this.rb90.Checked = true;
                        break;
                    case Rotation.Rotate180:
                        this.rbSpecified.Checked = true;
                        this.rb180.Checked = true;
                        break;
                    case Rotation.Rotate270:
                        this.rbSpecified.Checked = true;
                        this.rb270.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Edit focuses the checked button, or moves to the next property when that button already
        /// has focus. Only the checked angle button is considered, and the last branch assumes 270.
        /// </summary>
        public override void EditValue()
        {
            if (rbAutomatic.Checked)
            {
                if (rbAutomatic.Focused)
                {
                    base.SelectNextProperty();
                }
                else
                {
                    rbAutomatic.Focus();
                }
            }
            else if (rb90.Checked)
            {
                if (rb90.Focused)
                {
                    base.SelectNextProperty();
                }
                else
                {
                    rb90.Focus();
                }
            }
            else if (rb180.Checked)
            {
                if (rb180.Focused)
                {
                    base.SelectNextProperty();
                }
                else
                {
                    rb180.Focus();
                }
            }
            else
            {
                if (rb270.Focused)
                {
                    base.SelectNextProperty();
                }
                else
                {
                    rb270.Focus();
                }
            }
        }

        public override void EditProperty()
        {
            // Focus goes to whichever top-level choice is active.
            if (rbAutomatic.Checked)
            {
                rbAutomatic.Focus();
            }
            else
            {
                rbSpecified.Focus();
            }
        }

        public override void Save()
        {
            this.Value = this.Rotation;
        }

        public override void Load()
        {
            this.Rotation = (Rotation)this.Value;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        protected override void OnReadOnlyChanged()
        {
            base.Enabled = !ReadOnly;
        }


        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Rotation);
            }
        }

        private void rbAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            // Save reads the whole group through Rotation rather than the sender, so either event
            // of a check and uncheck pair writes the same combined value.
            Save();
        }

        private void rbSpecified_CheckedChanged_1(object sender, EventArgs e)
        {
            // Greys out the angle choices whenever automatic is selected.
            this.panel1.Enabled = rbSpecified.Checked;
            Save();
        }

        private void rb90_CheckedChanged(object sender, EventArgs e)
        {
            Save();
        }

        private void rb180_CheckedChanged(object sender, EventArgs e)
        {
            Save();
        }

        private void rb270_CheckedChanged(object sender, EventArgs e)
        {
            Save();
        }
    }
}
