/*
 * Edits a Padding through four spinners, one for each side. The Padding property packs the four
 * spinner values into a Padding and writes one back into them, and Load and Save move that Padding
 * between the spinners and the base Value. Save runs when a spinner loses focus after focus has
 * left the whole control. Load runs after each base value change. Successive EditValue calls step
 * through top, bottom, left and right, then pass to the next property.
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
    /// Represents a user control that is used to edit the padding property
    /// </summary>
    public class PaddingEditControl : EditPanelControlBase, Obnevio.ComponentModel.ICustomSelectionFocus

    {
        private IContainer components;

        private Obnevio.UI.LfNumericUpDown nudTop;

        private Label lblTop;

        private Obnevio.UI.LfNumericUpDown nudLeft;

        private Label lblLeft;

        private Label lblBottom;

        private Label lblRight;

        private Obnevio.UI.LfNumericUpDown nudBottom;

        private Obnevio.UI.LfNumericUpDown nudRight;

        /// <summary>
        /// Constructor
        /// </summary>
        public PaddingEditControl()
        {
            this.InitializeComponent();
            //set the numeric updown maximum to int.MaxValue
            this.nudTop.Maximum = int.MaxValue;
            this.nudBottom.Maximum = int.MaxValue;
            this.nudLeft.Maximum = int.MaxValue;
            this.nudRight.Maximum = int.MaxValue;

            //Save the value when the user leaves the control
            this.nudTop.LostFocus += new EventHandler(Nud_LostFocus);
            this.nudBottom.LostFocus += new EventHandler(Nud_LostFocus);
            this.nudLeft.LostFocus += new EventHandler(Nud_LostFocus);
            this.nudRight.LostFocus += new EventHandler(Nud_LostFocus);
        }

        private void Nud_LostFocus(object sender, EventArgs e)
        {
            // Checks the whole control rather than the spinner, so moving between the four
            // spinners does not save. The Padding is saved once, when focus goes elsewhere.
            if (!this.ContainsFocus)
            {
                this.Save();
            }
        }

        /// <summary>
        /// Chains to the default constructor, so these per-side bounds replace the int.MaxValue
        /// maximums set there.
        /// </summary>
        public PaddingEditControl(int leftMin, int leftMax, int topMin, int topMax, int rightMin, int rightMax, int bottomMin, int bottomMax)
            : this()
        {
            this.nudLeft.Minimum = leftMin;
            this.nudLeft.Maximum = leftMax;

            this.nudTop.Minimum = topMin;
            this.nudTop.Maximum = topMax;

            this.nudRight.Minimum = rightMin;
            this.nudRight.Maximum = rightMax;

            this.nudBottom.Minimum = bottomMin;
            this.nudBottom.Maximum = bottomMax;
        }

        /// <summary>
        /// Get and set a padding
        /// </summary>
        public Padding Padding
        {
            get
            {
                // Padding's constructor takes left, top, right and bottom in that order. The casts
                // drop any fractional part of the spinner values.
                return new Padding((int)nudLeft.Value, (int)nudTop.Value, (int)nudRight.Value, (int)nudBottom.Value);
            }
            set
            {
                // The fields are written only when their current padding differs from the new
                // value.
                if (this.Padding != value)
                {
                    nudLeft.Value = value.Left;
                    nudTop.Value = value.Top;
                    nudRight.Value = value.Right;
                    nudBottom.Value = value.Bottom;
                }
            }
        }

        /// <summary>
        /// Each call moves focus one field: top to bottom, bottom to left, left to right. When
        /// focus is elsewhere in the parent and not on right, the call starts at top. With right
        /// focused, or with no focus in the parent, it moves to the next property. For example,
        /// with nudLeft focused, one call selects nudRight and the next call leaves the control.
        /// </summary>
        public override void EditValue()
        {
            if (nudTop.Focused)
            {
                // Selects the whole text before focusing the spinner; the length comes from the
                // value's string, so a value of 12 selects two characters.
                this.nudBottom.Select(0, nudBottom.Value.ToString().Length);
                nudBottom.Select();
            }
            else if (nudBottom.Focused)
            {
                this.nudLeft.Select(0, nudLeft.Value.ToString().Length);
                this.nudLeft.Select();
            }
            else if (this.nudLeft.Focused)
            {
                this.nudRight.Select(0, nudRight.Value.ToString().Length);
                this.nudRight.Select();
            }
            else if (this.Parent.ContainsFocus && !this.nudRight.Focused)
            {
                this.nudTop.Select(0, nudTop.Value.ToString().Length);
                this.nudTop.Select();
            }
            else
            {
                this.SelectNextProperty();
            }
        }

        /// <summary>
        /// Always starts editing at the top side, the first field in the EditValue cycle.
        /// </summary>
        public override void EditProperty()
        {
            this.nudTop.Select(0, nudTop.Value.ToString().Length);
            this.nudTop.Select();
        }

        /// <summary>
        /// Save the changes in this control
        /// </summary>
        public override void Save()
        {
            // Value receives a boxed copy of the Padding built from the four spinners.
            this.Value = this.Padding;
        }

        /// <summary>
        /// Load the current value
        /// </summary>
        public override void Load()
        {
            // Value must unbox to Padding. The Padding setter skips writing the spinners when they
            // already show this value.
            this.Padding = (Padding)this.Value;
        }

        /// <summary>
        /// See MSDN
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloads after the base handles the change, so values set from outside appear in the
            // spinners.
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            // Disabling the control disables all four spinners and their labels.
            this.Enabled = !ReadOnly;
        }

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Padding);
            }
        }

        void Obnevio.ComponentModel.ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // Moving forward enters at top, the first field of the EditValue cycle. Moving back
            // enters at right, the last field, so backward traversal lands on the nearest side.
            if (!fromBack)
            {
                this.nudTop.Select(0, nudTop.Value.ToString().Length);
                this.nudTop.Select();
            }
            else
            {
                this.nudRight.Select(0, nudRight.Value.ToString().Length);
                this.nudRight.Select();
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

        /// <summary>
        /// Creates the components container that Dispose releases. The 10000 maximums set here are
        /// overwritten by the constructor, which runs after this call.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaddingEditControl));
            this.nudTop = new Obnevio.UI.LfNumericUpDown();
            this.lblTop = new System.Windows.Forms.Label();
            this.nudLeft = new Obnevio.UI.LfNumericUpDown();
            this.lblLeft = new System.Windows.Forms.Label();
            this.lblBottom = new System.Windows.Forms.Label();
            this.lblRight = new System.Windows.Forms.Label();
            this.nudBottom = new Obnevio.UI.LfNumericUpDown();
            this.nudRight = new Obnevio.UI.LfNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)this.nudTop).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nudLeft).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nudBottom).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nudRight).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.nudTop, "nudTop");
            this.nudTop.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudTop.Name = "nudTop";
            this.nudTop.UseCustomContextMenu = true;
            resources.ApplyResources(this.lblTop, "lblTop");
            this.lblTop.Name = "lblTop";
            resources.ApplyResources(this.nudLeft, "nudLeft");
            this.nudLeft.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudLeft.Name = "nudLeft";
            this.nudLeft.UseCustomContextMenu = true;
            resources.ApplyResources(this.lblLeft, "lblLeft");
            this.lblLeft.Name = "lblLeft";
            resources.ApplyResources(this.lblBottom, "lblBottom");
            this.lblBottom.Name = "lblBottom";
            resources.ApplyResources(this.lblRight, "lblRight");
            this.lblRight.Name = "lblRight";
            resources.ApplyResources(this.nudBottom, "nudBottom");
            this.nudBottom.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudBottom.Name = "nudBottom";
            this.nudBottom.UseCustomContextMenu = true;
            resources.ApplyResources(this.nudRight, "nudRight");
            this.nudRight.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudRight.Name = "nudRight";
            this.nudRight.UseCustomContextMenu = true;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.nudRight);
            this.Controls.Add(this.nudBottom);
            this.Controls.Add(this.lblRight);
            this.Controls.Add(this.lblBottom);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.nudLeft);
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.nudTop);
            this.MinimumSize = new System.Drawing.Size(113, 167);
            this.Name = "PaddingEditControl";
            ((System.ComponentModel.ISupportInitialize)this.nudTop).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nudLeft).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nudBottom).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nudRight).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
