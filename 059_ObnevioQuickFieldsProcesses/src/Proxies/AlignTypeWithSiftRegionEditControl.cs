/*
 * Presents a rectangle plus a set of alignment flags as one editable value of type
 * Pair<CleanupAlignmentWithSift, Rectangle> inside an edit panel. Four numeric boxes hold the
 * rectangle and three check boxes hold the Lines, Text and Sift flags. Edits reach the base Value
 * through Save or the check-box handlers. Every Value change runs Load, which pushes the stored
 * pair back into the controls, with the loading flag keeping the check-box handlers from writing
 * Value again. When the edited instance has exactly one zone, moving that zone's rectangle also
 * updates the boxes and saves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public class AlignTypeWithSiftRegionEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        /// <summary>
        /// Flag set written into Value, built up bit by bit by the check-box handlers.
        /// </summary>
        private CleanupAlignmentWithSift align;
        private System.ComponentModel.IContainer components;
        private LfNumericUpDown nudTop;
        private Label lblTop;
        private LfNumericUpDown nudLeft;
        private Label lblLeft;
        private Label lblHeight;
        private Label lblWidth;
        private LfNumericUpDown nudHeight;
        private LfNumericUpDown nudWidth;
        private CheckBox uxLines;
        private CheckBox uxText;
        /// <summary>
        /// True only while Load runs, so check-box changes made by Load are not saved back as user
        /// edits.
        /// </summary>
        private bool loading;
        private CheckBox uxSift;

        public AlignTypeWithSiftRegionEditControl()
        {
            // The designer caps each box at 10000; the lines below raise that cap to
            // Int32.MaxValue. Sift starts unchecked, so the region boxes start disabled.
            InitializeComponent();
            SiftUIEnabled = false;
            nudTop.Maximum = Int32.MaxValue;
            nudLeft.Maximum = Int32.MaxValue;
            nudHeight.Maximum = Int32.MaxValue;
            nudWidth.Maximum = Int32.MaxValue;
            // Saving on lost focus, rather than on every value change, means Value is written once
            // the user leaves the control.
            nudTop.LostFocus += new EventHandler(Nud_LostFocus);
            nudHeight.LostFocus += new EventHandler(Nud_LostFocus);
            nudLeft.LostFocus += new EventHandler(Nud_LostFocus);
            nudWidth.LostFocus += new EventHandler(Nud_LostFocus);
        }

        public AlignTypeWithSiftRegionEditControl(int leftMin, int leftMax, int topMin, int topMax, int widthMin, int widthMax, int heightMin, int heightMax)
            : this()
        {
            nudLeft.Minimum = leftMin;
            nudLeft.Maximum = leftMax;
            nudTop.Minimum = topMin;
            nudTop.Maximum = topMax;
            nudWidth.Minimum = widthMin;
            nudWidth.Maximum = widthMax;
            nudHeight.Minimum = heightMin;
            nudHeight.Maximum = heightMax;
        }

        /// <summary>
        /// A context used to update other objects when editing occurs.
        /// </summary>
        public override ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                // The zone is hooked only when the instance holds exactly one zone; with none or
                // several, the boxes do not track zone moves.
                base.Context = value;

                if (this.Context != null && this.Context.Instance is IZoneItem)
                {
                    var zones = ((IZoneItem) this.Context.Instance).Zones;
                    if (zones.Count == 1)
                        zones[0].RectangleChanged += Zone_RectangleChanged;
                }
            }
        }

        /// <summary>
        /// Keeps the boxes in step with a zone moved elsewhere. It saves only when the new
        /// rectangle differs both from the boxes and from the stored pair, so a change that came
        /// from this control is not written back again.
        /// </summary>
        void Zone_RectangleChanged(object sender, ChangedEventArgs<Rectangle> e)
        {
            if (e.NewValue != Region)
            {
                nudLeft.Value = e.NewValue.Left;
                nudTop.Value = e.NewValue.Top;
                nudWidth.Value = e.NewValue.Width;
                nudHeight.Value = e.NewValue.Height;

                Pair<CleanupAlignmentWithSift, Rectangle> valueAsPair = (Pair<CleanupAlignmentWithSift, Rectangle>)Value;
                if (Region != (valueAsPair.Second))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Getter builds the rectangle from the four boxes, casting each decimal to int.
        /// </summary>
        public Rectangle Region
        {
            get
            {
                return new Rectangle((int)nudLeft.Value, (int)nudTop.Value, (int)nudWidth.Value, (int)nudHeight.Value);
            }
            set
            {
                // The boxes are written only when their current rectangle differs from the stored
                // one. For example, after Load stores (10, 20, 30, 40) while the boxes already
                // show that rectangle, nothing is rewritten.
                if (Region != ((Pair<CleanupAlignmentWithSift, Rectangle>)Value).Second)
                {
                    this.nudLeft.Value = value.Left;
                    this.nudTop.Value = value.Top;
                    this.nudWidth.Value = value.Width;
                    this.nudHeight.Value = value.Height;
                }
            }
        }

        private void Nud_LostFocus(object sender, EventArgs e)
        {
            // ContainsFocus stays true when focus moves to another box in this control, so only
            // leaving the whole control saves.
            if (!ContainsFocus)
            {
                Save();
            }
        }

        /// <summary>
        /// Toggles between inputs based off whether the user is editing.
        /// </summary>
        public override void EditValue()
        {
            // Steps focus Top, Left, Height, Width on each call. When Width has focus, or the
            // parent holds no focus, the panel moves on to the next property.
            if (nudTop.Focused)
            {
                this.nudLeft.SelectAll();
                this.nudLeft.Focus();
            }
            else if (nudLeft.Focused)
            {
                this.nudHeight.SelectAll();
                this.nudHeight.Focus();
            }
            else if (nudHeight.Focused)
            {
                this.nudWidth.SelectAll();
                this.nudWidth.Focus();
            }
            else if (Parent.ContainsFocus && !nudWidth.Focused)
            {
                this.nudTop.SelectAll();
                this.nudTop.Focus();
            }
            else
            {
                SelectNextProperty();
            }
        }

        public override void EditProperty()
        {
            this.nudTop.SelectAll();
            this.nudTop.Focus();
        }

        protected override void OnReadOnlyChanged()
        {
            // Disabling the whole control also covers the check boxes, not only the region boxes.
            Enabled = !base.ReadOnly;
        }

        public override void Save()
        {
            // Pairs the current flags with the rectangle now in the boxes. Assigning Value raises
            // OnValueChanged, which reloads the controls.
            Pair<CleanupAlignmentWithSift, Rectangle> changedValue = new Pair<CleanupAlignmentWithSift, Rectangle>(align, Region);
            Value = changedValue;
        }

        public override void Load()
        {
            var typedValue = (Pair<CleanupAlignmentWithSift, Rectangle>)Value;
            loading = true;
            this.uxLines.Checked = UsingAlignment(typedValue.First, CleanupAlignmentWithSift.Lines);
            this.uxText.Checked = UsingAlignment(typedValue.First, CleanupAlignmentWithSift.Text);
            this.uxSift.Checked = UsingAlignment(typedValue.First, CleanupAlignmentWithSift.Sift);
            // Region is set while loading is still true, so the boxes change without any save.
            Region = typedValue.Second;
            loading = false;
        }

        private bool UsingAlignment(CleanupAlignmentWithSift check, CleanupAlignmentWithSift checkAgainst)
        {
            // True only when every bit of checkAgainst is set in check. For example, Lines|Text
            // checked against Text gives true, and Lines alone checked against Text gives false.
            return ((check & checkAgainst) == checkAgainst);
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            // Reloading after each change keeps the check boxes and boxes in line with Value,
            // including values set from outside this control.
            Load();
        }

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Pair<CleanupAlignmentWithSift, Rectangle>);
            }
        }

        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // Entering forward starts at Top; entering from behind starts at Width, the last box
            // in the EditValue cycle.
            if (!fromBack)
            {
                this.nudTop.SelectAll();
                this.nudTop.Focus();
            }
            else
            {
                this.nudWidth.SelectAll();
                this.nudWidth.Focus();
            }
        }

        private void uxLines_CheckedChanged(object sender, EventArgs e)
        {
            // Checking sets the Lines bit; unchecking applies XOR with the same bit.
            if (uxLines.Checked)
            {
                align |= CleanupAlignmentWithSift.Lines;
            }
            else
            {
                align ^= CleanupAlignmentWithSift.Lines;
            }
            if (!loading)
            {
                Pair<CleanupAlignmentWithSift, Rectangle> changedValue = new Pair<CleanupAlignmentWithSift, Rectangle>(align, Region);
                Value = changedValue;
            }
        }

        private void uxText_CheckedChanged(object sender, EventArgs e)
        {
            if (uxText.Checked)
            {
                align |= CleanupAlignmentWithSift.Text;
            }
            else
            {
                align ^= CleanupAlignmentWithSift.Text;
            }
            if (!loading)
            {
                Pair<CleanupAlignmentWithSift, Rectangle> changedValue = new Pair<CleanupAlignmentWithSift, Rectangle>(align, Region);
                Value = changedValue;
            }
        }

        private void uxSift_CheckedChanged(object sender, EventArgs e)
        {
            if (uxSift.Checked)
            {
                align |= CleanupAlignmentWithSift.Sift;
            }
            else
            {
                align ^= CleanupAlignmentWithSift.Sift;
            }
            // The region boxes are editable only while Sift is checked, and this holds during Load
            // as well.
            SiftUIEnabled = uxSift.Checked;
            if (!loading)
            {
                Pair<CleanupAlignmentWithSift, Rectangle> changedValue = new Pair<CleanupAlignmentWithSift, Rectangle>(align, Region);
                Value = changedValue;
            }
        }

        /// <summary>
        /// Write-only switch that enables or disables all four region boxes together.
        /// </summary>
        private bool SiftUIEnabled
        {
            set
            {
                nudHeight.Enabled = value;
                nudLeft.Enabled = value;
                nudTop.Enabled = value;
                nudWidth.Enabled = value;
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Disposes the designer components container before the base control cleans
                    // up.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignTypeWithSiftRegionEditControl));
            this.nudTop = new Obnevio.UI.LfNumericUpDown();
            this.lblTop = new System.Windows.Forms.Label();
            this.nudLeft = new Obnevio.UI.LfNumericUpDown();
            this.lblLeft = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.nudHeight = new Obnevio.UI.LfNumericUpDown();
            this.nudWidth = new Obnevio.UI.LfNumericUpDown();
            this.uxLines = new System.Windows.Forms.CheckBox();
            this.uxText = new System.Windows.Forms.CheckBox();
            this.uxSift = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // nudTop
            // 
            resources.ApplyResources(this.nudTop, "nudTop");
            this.nudTop.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudTop.Name = "nudTop";
            // 
            // lblTop
            // 
            resources.ApplyResources(this.lblTop, "lblTop");
            this.lblTop.Name = "lblTop";
            // 
            // nudLeft
            // 
            resources.ApplyResources(this.nudLeft, "nudLeft");
            this.nudLeft.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudLeft.Name = "nudLeft";
            // 
            // lblLeft
            // 
            resources.ApplyResources(this.lblLeft, "lblLeft");
            this.lblLeft.Name = "lblLeft";
            // 
            // lblHeight
            // 
            resources.ApplyResources(this.lblHeight, "lblHeight");
            this.lblHeight.Name = "lblHeight";
            // 
            // lblWidth
            // 
            resources.ApplyResources(this.lblWidth, "lblWidth");
            this.lblWidth.Name = "lblWidth";
            // 
            // nudHeight
            // 
            resources.ApplyResources(this.nudHeight, "nudHeight");
            this.nudHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudHeight.Name = "nudHeight";
            this.nudHeight.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // nudWidth
            // 
            resources.ApplyResources(this.nudWidth, "nudWidth");
            this.nudWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudWidth.Name = "nudWidth";
            this.nudWidth.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // uxLines
            // 
            resources.ApplyResources(this.uxLines, "uxLines");
            this.uxLines.Name = "uxLines";
            this.uxLines.UseVisualStyleBackColor = true;
            this.uxLines.CheckedChanged += new System.EventHandler(this.uxLines_CheckedChanged);
            // 
            // uxText
            // 
            resources.ApplyResources(this.uxText, "uxText");
            this.uxText.Name = "uxText";
            this.uxText.UseVisualStyleBackColor = true;
            this.uxText.CheckedChanged += new System.EventHandler(this.uxText_CheckedChanged);
            // 
            // uxSift
            // 
            resources.ApplyResources(this.uxSift, "uxSift");
            this.uxSift.Name = "uxSift";
            this.uxSift.UseVisualStyleBackColor = true;
            this.uxSift.CheckedChanged += new System.EventHandler(this.uxSift_CheckedChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxSift);
            this.Controls.Add(this.uxText);
            this.Controls.Add(this.uxLines);
            this.Controls.Add(this.nudWidth);
            this.Controls.Add(this.nudHeight);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.nudLeft);
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.nudTop);
            this.MinimumSize = new System.Drawing.Size(113, 98);
            this.Name = "AlignTypeWithSiftRegionEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.nudTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
