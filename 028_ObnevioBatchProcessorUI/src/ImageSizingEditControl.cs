/*
 * Provides a property-panel editor for how a sample image is sized: fixed width and height, a
 * percentage, or a DPI, chosen by three radio buttons that each enable their own number boxes and
 * reset links. The value passes between the panel and the boxes as an EnumWithData pairing the
 * chosen mode with a three-slot array (size, percentage, DPI). Save copies the boxes into the base
 * Value, and OnValueChanged runs Load back into the boxes. The equality check in the EnumValue
 * setter and the updatingControls flag stop that round trip from repeating or saving half-applied
 * state. Radio changes, link clicks and leaving a number box each trigger Save.
 */
using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Scanning.Logging;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Represents the edit control for setting the sample image size
    /// </summary>
    public class ImageSizingEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        private System.ComponentModel.IContainer components;
        private RadioButton rbManual;
        private RadioButton rbPercentage;
        private RadioButton rbDPI;
        private AutoSizingLabel lblDesiredSize;
        private LfNumericUpDown nudWidth;
        private LfNumericUpDown nudHeight;
        private LfNumericUpDown nudPercentage;
        private LfNumericUpDown nudDPI;
        private LinkLabel lnkWidth;
        private LinkLabel lnkHeight;
        private LinkLabel lnkPercentage;
        private LinkLabel lnkDPI;
        private Label lblWidth;
        private Label lblHeight;
        /// <summary>
        /// Fallback values for the reset links; width and height are also used when the sample
        /// image's size is out of range or no document class is found. These are never pushed into
        /// the boxes on their own.
        /// </summary>
        private int defaultWidth = 842;
        private int defaultHeight = 900;
        private int defaultPercentage = 100;
        private int defaultDPI = 300;

        /// <summary>
        /// Fixed pixel height of everything except the wrapping description label; GetHeight adds
        /// the label's measured height to it.
        /// </summary>
        private int heightWithoutLabel = 173;

        /// <summary>
        /// Set only while the EnumValue setter is writing the controls, so CheckedChanged handlers
        /// skip their Save.
        /// </summary>
        bool updatingControls = false;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageSizingEditControl class
        /// </summary>
        public ImageSizingEditControl()
            : base()
        {
            // The LostFocus handlers are attached here rather than in InitializeComponent, so they
            // exist for both constructors.
            InitializeComponent();
            nudWidth.LostFocus += nudWidth_LostFocus;
            nudHeight.LostFocus += nudHeight_LostFocus;
            nudPercentage.LostFocus += nudPercentage_LostFocus;
            nudDPI.LostFocus += nudDPI_LostFocus;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="widthMin">The minimum allowable value for the width field</param>
        /// <param name="widthMax">The maximum allowable value for the width field</param>
        /// <param name="widthDefault">The suggested value for the width field</param>
        /// <param name="heightMin">The minimum allowable value for the height field</param>
        /// <param name="heightMax">The maximum allowable value for the height field</param>
        /// <param name="heightDefault">The suggested value for the height field</param>
        /// <param name="percentageMin">The minimum allowable value for the percentage field</param>
        /// <param name="percentageMax">The maximum allowable value for the percentage field</param>
        /// <param name="percentageDefault">The suggested value for the percentage field</param>
        /// <param name="dpiMin">The minimum allowable value for the dpi field</param>
        /// <param name="dpiMax">The maximum allowable value for the dpi field</param>
        /// <param name="dpiDefault">The suggested value for the dpi field</param>
        public ImageSizingEditControl(int widthMin, int widthMax, int widthDefault, int heightMin, int heightMax, int heightDefault, int percentageMin, int percentageMax, int percentageDefault, int dpiMin, int dpiMax, int dpiDefault)
            : this()
        {
            // Only the ranges are applied to the boxes here; each default is stored for the reset
            // links and is not written into its box.
            nudWidth.Minimum = widthMin;
            nudWidth.Maximum = widthMax;
            defaultWidth = widthDefault;

            nudHeight.Minimum = heightMin;
            nudHeight.Maximum = heightMax;
            defaultHeight = heightDefault;

            nudPercentage.Minimum = percentageMin;
            nudPercentage.Maximum = percentageMax;
            defaultPercentage = percentageDefault;

            nudDPI.Minimum = dpiMin;
            nudDPI.Maximum = dpiMax;
            defaultDPI = dpiDefault;
        }

        public override int GetHeight(int proposedWidth)
        {
            // The label wraps to whatever width remains to the right of its left edge. For
            // example, proposedWidth 300 with the label at Left 20 measures the label at 280
            // pixels, and that height is added to 173.
            return heightWithoutLabel + lblDesiredSize.GetHeight(proposedWidth - lblDesiredSize.Left);
        }

        /// <summary>
        /// Handles dialog keys for the control
        /// </summary>
        /// <param name="keyData">The key being pressed</param>
        /// <returns>True if the dialog key has been handled; false, otherwise</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A selects the whole number in the active box, with the length taken from the
            // value's text (842 gives 3 characters). The key is reported as handled even when no
            // box matches, so the base class never sees it.
            if (keyData == (Keys.Control | Keys.A))
            {
                if (rbManual.Checked && nudWidth.ContainsFocus)
                {
                    this.nudWidth.Select(0, nudWidth.Value.ToString().Length);
                }
                else if (rbManual.Checked && nudHeight.ContainsFocus)
                {
                    this.nudHeight.Select(0, nudHeight.Value.ToString().Length);
                }
                else if (rbPercentage.Checked)
                {
                    this.nudPercentage.Select(0, nudPercentage.Value.ToString().Length);
                }
                else if (rbDPI.Checked)
                {
                    this.nudDPI.Select(0, nudDPI.Value.ToString().Length);
                }
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }
        #endregion

        /// <summary>
        /// Gets and sets the value using the Value property
        /// </summary>
        private EnumWithData<ImageSizing, object[]> EnumValue
        {
            get
            {
                // Manual is the result if no radio is checked.
                ImageSizing sizingOption = ImageSizing.Manual;
                if (rbManual.Checked)
                {
                    sizingOption = ImageSizing.Manual;
                }
                else if (rbPercentage.Checked)
                {
                    sizingOption = ImageSizing.Percentage;
                }
                else if (rbDPI.Checked)
                {
                    sizingOption = ImageSizing.DPI;
                }
                // Slot layout shared with the setter and EnumWithDataEquals: [0] is a Size from
                // width and height, [1] is the percentage, [2] is the DPI. For example, Manual
                // with 842x900, 100% and 300 DPI gives {Size(842,900), 100, 300}. The decimal
                // values are truncated to int.
                object[] ob = { new System.Drawing.Size((int)nudWidth.Value, (int)nudHeight.Value), (int)nudPercentage.Value, (int)nudDPI.Value };
                return new EnumWithData<ImageSizing, object[]>(sizingOption, ob);
            }
            set
            {
                // only update the value if it doesn't equal the new value, otherwise there
                // would be infinite recursion
                if (!this.EnumWithDataEquals(this.EnumValue, value))
                {
                    // Checking a radio button raises its CheckedChanged; the flag keeps it from
                    // saving the old numbers with the new mode before the numbers below are applied.
                    updatingControls = true;

                    // An unknown mode leaves the radio buttons as they are but still copies all
                    // three slots.
                    switch (value.EnumValue)
                    {
                        case ImageSizing.Manual:
                            this.rbManual.Checked = true;
                            break;
                        case ImageSizing.Percentage:
                            this.rbPercentage.Checked = true;
                            break;
                        case ImageSizing.DPI:
                            this.rbDPI.Checked = true;
                            break;
                        default:
                            break;
                    }
                    // All slots are written whatever the mode, so inactive boxes keep their
                    // values. NumericUpDown throws if a slot lies outside the box's Minimum and
                    // Maximum.
                    this.nudWidth.Value = ((System.Drawing.Size)value.EnumData[0]).Width;
                    this.nudHeight.Value = ((System.Drawing.Size)value.EnumData[0]).Height;
                    this.nudPercentage.Value = (int)value.EnumData[1];
                    this.nudDPI.Value = (int)value.EnumData[2];

                    updatingControls = false;
                }
            }
        }

        /// <summary>
        /// Determines if two EnumWithData objects are equal
        /// </summary>
        /// <param name="first">The first object</param>
        /// <param name="second">The second object</param>
        /// <returns>True if they are equal; false otherwise</returns>
        private bool EnumWithDataEquals(EnumWithData<ImageSizing, object[]> first, EnumWithData<ImageSizing, object[]> second)
        {
            // Only the slot belonging to the shared mode is compared, so two values that differ
            // only in inactive slots count as equal. Any mode other than Manual or Percentage is
            // compared as DPI.
            if (first.EnumValue == second.EnumValue)
            {
                if (first.EnumValue == ImageSizing.Manual)
                {
                    System.Drawing.Size size1 = (System.Drawing.Size)first.EnumData[0];
                    System.Drawing.Size size2 = (System.Drawing.Size)second.EnumData[0];
                    return size1 == size2;
                }
                else if (first.EnumValue == ImageSizing.Percentage)
                {
                    int size1 = (int)first.EnumData[1];
                    int size2 = (int)second.EnumData[1];
                    return size1 == size2;
                }
                else
                {
                    int value1 = (int)first.EnumData[2];
                    int value2 = (int)second.EnumData[2];
                    return value1 == value2;
                }
            }

            // Different modes are never equal.
            return false;
        }

        /// <summary>
        /// Steps focus through the active mode. From its radio it moves to the first number box
        /// with the number selected; in Manual it goes from width to height. From the last box it
        /// moves on to the next property. Focus anywhere else returns it to the checked radio, and
        /// when none is checked it goes to Manual.
        /// </summary>
        public override void EditValue()
        {
            if (rbManual.Checked)
            {
                if (rbManual.ContainsFocus)
                {
                    this.nudWidth.Select(0, nudWidth.Value.ToString().Length);
                    this.nudWidth.Select();
                }
                else if (nudWidth.ContainsFocus)
                {
                    this.nudHeight.Select(0, nudHeight.Value.ToString().Length);
                    this.nudHeight.Select();
                }
                else
                {
                    base.SelectNextProperty();
                }
            }
            else if (rbPercentage.Checked)
            {
                if (rbPercentage.ContainsFocus)
                {
                    this.nudPercentage.Select(0, nudPercentage.Value.ToString().Length);
                    this.nudPercentage.Select();
                }
                else if (nudPercentage.ContainsFocus)
                {
                    base.SelectNextProperty();
                }
                else
                {
                    this.rbPercentage.Focus();
                }
            }
            else if (rbDPI.Checked)
            {
                if (rbDPI.ContainsFocus)
                {
                    this.nudDPI.Select(0, nudDPI.Value.ToString().Length);
                    this.nudDPI.Select();
                }
                else if (nudDPI.ContainsFocus)
                {
                    base.SelectNextProperty();
                }
                else
                {
                    this.rbDPI.Focus();
                }
            }
            else
            {
                this.rbManual.Focus();
            }
        }

        /// <summary>
        /// Puts focus on the checked radio; does nothing if none is checked.
        /// </summary>
        public override void EditProperty()
        {
            if (rbManual.Checked)
            {
                rbManual.Focus();
            }
            else if (rbPercentage.Checked)
            {
                rbPercentage.Focus();
            }
            else if (rbDPI.Checked)
            {
                rbDPI.Focus();
            }
        }

        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the whole control, children included.
            this.Enabled = !this.ReadOnly;
        }

        /// <summary>
        /// Saves the data from the control to the underlying item
        /// </summary>
        public override void Save()
        {
            // Assigning Value raises OnValueChanged, which calls Load. Because the values already
            // match, the EnumValue setter then does nothing.
            base.Value = this.EnumValue;
        }

        /// <summary>
        /// Loads the data from the underlying item to the control
        /// </summary>
        public override void Load()
        {
            // The cast throws if Value holds any other type; ExpectedValueType declares the only
            // type this control accepts.
            this.EnumValue = (EnumWithData<ImageSizing, object[]>)this.Value;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Refreshes the boxes whenever the value changes from outside.
            this.Load();
        }

        /// <summary>
        /// Return EnumWithData&lt;ImageSizing, object[]&gt; as the expected value type
        /// </summary>
        public override System.Type ExpectedValueType
        {
            get
            {
                return typeof(EnumWithData<ImageSizing, object[]>);
            }
        }

        private void lnkWidth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The sample image's width is used only when it lies strictly between the box's
            // Minimum and Maximum. With the designer range of 1 to 60000, a width of 60000 falls
            // back to defaultWidth, as does a missing document class.
            DocumentClass documentClass = BPManager.Instance.FindDocumentClass(this.Context.Instance as ISessionItem);
            if (documentClass != null)
            {
                SampleImage image = documentClass.SampleImages.DefaultSampleImage;

                if (image.Size.Width > nudWidth.Minimum && image.Size.Width < nudWidth.Maximum)
                {
                    nudWidth.Value = image.Size.Width;
                }
                else
                {
                    nudWidth.Value = defaultWidth;
                }
            }
            else
            {
                nudWidth.Value = defaultWidth;
            }

            // Saving here commits the change immediately rather than waiting for focus to leave
            // the box.
            this.Save();
        }

        private void lnkHeight_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same rule as the width link: the height is taken only if it is strictly inside the
            // box range, otherwise defaultHeight is used.
            DocumentClass documentClass = BPManager.Instance.FindDocumentClass(this.Context.Instance as ISessionItem);
            if (documentClass != null)
            {
                SampleImage image = documentClass.SampleImages.DefaultSampleImage;

                if (image.Size.Height > nudHeight.Minimum && image.Size.Height < nudHeight.Maximum)
                {
                    nudHeight.Value = image.Size.Height;
                }
                else
                {
                    nudHeight.Value = defaultHeight;
                }
            }
            else
            {
                nudHeight.Value = defaultHeight;
            }

            this.Save();
        }

        private void lnkPercentage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The percentage and DPI links always restore the stored default and then save.
            nudPercentage.Value = defaultPercentage;

            this.Save();
        }

        private void lnkDPI_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            nudDPI.Value = defaultDPI;

            this.Save();
        }

        private void nudWidth_LostFocus(object sender, EventArgs e)
        {
            // A box cleared by the user is given the text "1" before saving, so the saved value is
            // not taken from an empty field.
            if (this.nudWidth.Text == "")
            {
                this.nudWidth.Text = "1";
            }

            // Saves only when no part of the up-down still holds focus.
            if (!nudWidth.ContainsFocus)
            {
                Save();
            }
        }

        private void nudHeight_LostFocus(object sender, EventArgs e)
        {
            if (this.nudHeight.Text == "")
            {
                this.nudHeight.Text = "1";
            }

            if (!nudHeight.ContainsFocus)
            {
                Save();
            }
        }

        private void nudPercentage_LostFocus(object sender, EventArgs e)
        {
            if (this.nudPercentage.Text == "")
            {
                this.nudPercentage.Text = "1";
            }

            if (!nudPercentage.ContainsFocus)
            {
                Save();
            }
        }

        private void nudDPI_LostFocus(object sender, EventArgs e)
        {
            if (nudDPI.Text == "")
            {
                nudDPI.Text = "1";
            }

            if (!nudDPI.ContainsFocus)
            {
                Save();
            }
        }

        /// <summary>
        /// CheckedChanged fires on both the button being unchecked and the one being checked.
        /// Saving only on the checked one gives one Save per switch, and that Save happens after
        /// the new mode is set.
        /// </summary>
        private void rbManual_CheckedChanged(object sender, EventArgs e)
        {
            if (rbManual.Checked && !updatingControls)
            {
                Save();
            }
            // Enabled state follows Checked on every change, including changes made by the setter
            // while updatingControls is true.
            nudWidth.Enabled = rbManual.Checked;
            nudHeight.Enabled = rbManual.Checked;
            lnkWidth.Enabled = rbManual.Checked;
            lnkHeight.Enabled = rbManual.Checked;
        }

        private void rbPercentage_CheckedChanged(object sender, EventArgs e)
        {
            if (rbPercentage.Checked && !updatingControls)
            {
                Save();
            }
            nudPercentage.Enabled = rbPercentage.Checked;
            lnkPercentage.Enabled = rbPercentage.Checked;
        }

        private void rbDPI_CheckedChanged(object sender, EventArgs e)
        {
            if (rbDPI.Checked && !updatingControls)
            {
                Save();
            }
            nudDPI.Enabled = rbDPI.Checked;
            lnkDPI.Enabled = rbDPI.Checked;
        }

        #region ICustomSelectionFocus Members

        /// <summary>
        /// Focus always goes to the checked radio; fromBack is not used.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (rbManual.Checked)
            {
                rbManual.Focus();
            }
            else if (rbPercentage.Checked)
            {
                rbPercentage.Focus();
            }
            else if (rbDPI.Checked)
            {
                rbDPI.Focus();
            }
        }

        #endregion

        #region Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns only designer-created components; the child controls are disposed
            // through the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the children and applies localized layout and text from resources. The designer
        /// ranges are width and height 1–60000, percentage 1–100000 and DPI 1–40000, which the
        /// second constructor can override. rbManual is checked before its CheckedChanged handler
        /// is attached, so the starting mode is Manual without a Save.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageSizingEditControl));
            this.rbManual = new System.Windows.Forms.RadioButton();
            this.rbPercentage = new System.Windows.Forms.RadioButton();
            this.rbDPI = new System.Windows.Forms.RadioButton();
            this.lblDesiredSize = new Obnevio.UI.AutoSizingLabel();
            this.nudWidth = new Obnevio.UI.LfNumericUpDown();
            this.nudHeight = new Obnevio.UI.LfNumericUpDown();
            this.nudPercentage = new Obnevio.UI.LfNumericUpDown();
            this.nudDPI = new Obnevio.UI.LfNumericUpDown();
            this.lnkWidth = new System.Windows.Forms.LinkLabel();
            this.lnkHeight = new System.Windows.Forms.LinkLabel();
            this.lnkPercentage = new System.Windows.Forms.LinkLabel();
            this.lnkDPI = new System.Windows.Forms.LinkLabel();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPercentage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDPI)).BeginInit();
            this.SuspendLayout();
            // 
            // rbManual
            // 
            resources.ApplyResources(this.rbManual, "rbManual");
            this.rbManual.Checked = true;
            this.rbManual.Name = "rbManual";
            this.rbManual.TabStop = true;
            this.rbManual.UseVisualStyleBackColor = true;
            this.rbManual.CheckedChanged += new System.EventHandler(this.rbManual_CheckedChanged);
            // 
            // rbPercentage
            // 
            resources.ApplyResources(this.rbPercentage, "rbPercentage");
            this.rbPercentage.Name = "rbPercentage";
            this.rbPercentage.UseVisualStyleBackColor = true;
            this.rbPercentage.CheckedChanged += new System.EventHandler(this.rbPercentage_CheckedChanged);
            // 
            // rbDPI
            // 
            resources.ApplyResources(this.rbDPI, "rbDPI");
            this.rbDPI.Name = "rbDPI";
            this.rbDPI.UseVisualStyleBackColor = true;
            this.rbDPI.CheckedChanged += new System.EventHandler(this.rbDPI_CheckedChanged);
            // 
            // lblDesiredSize
            // 
            resources.ApplyResources(this.lblDesiredSize, "lblDesiredSize");
            this.lblDesiredSize.Name = "lblDesiredSize";
            // 
            // nudWidth
            // 
            resources.ApplyResources(this.nudWidth, "nudWidth");
            this.nudWidth.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nudWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudWidth.Name = "nudWidth";
            this.nudWidth.UseCustomContextMenu = true;
            this.nudWidth.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // nudHeight
            // 
            resources.ApplyResources(this.nudHeight, "nudHeight");
            this.nudHeight.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nudHeight.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudHeight.Name = "nudHeight";
            this.nudHeight.UseCustomContextMenu = true;
            this.nudHeight.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // nudPercentage
            // 
            resources.ApplyResources(this.nudPercentage, "nudPercentage");
            this.nudPercentage.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nudPercentage.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudPercentage.Name = "nudPercentage";
            this.nudPercentage.UseCustomContextMenu = true;
            this.nudPercentage.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // nudDPI
            // 
            resources.ApplyResources(this.nudDPI, "nudDPI");
            this.nudDPI.Maximum = new decimal(new int[] { 40000, 0, 0, 0 });
            this.nudDPI.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudDPI.Name = "nudDPI";
            this.nudDPI.UseCustomContextMenu = true;
            this.nudDPI.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lnkWidth
            // 
            resources.ApplyResources(this.lnkWidth, "lnkWidth");
            this.lnkWidth.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkWidth.LinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.lnkWidth.Name = "lnkWidth";
            this.lnkWidth.TabStop = true;
            this.lnkWidth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWidth_LinkClicked);
            // 
            // lnkHeight
            // 
            resources.ApplyResources(this.lnkHeight, "lnkHeight");
            this.lnkHeight.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkHeight.LinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.lnkHeight.Name = "lnkHeight";
            this.lnkHeight.TabStop = true;
            this.lnkHeight.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHeight_LinkClicked);
            // 
            // lnkPercentage
            // 
            resources.ApplyResources(this.lnkPercentage, "lnkPercentage");
            this.lnkPercentage.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkPercentage.LinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.lnkPercentage.Name = "lnkPercentage";
            this.lnkPercentage.TabStop = true;
            this.lnkPercentage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPercentage_LinkClicked);
            // 
            // lnkDPI
            // 
            resources.ApplyResources(this.lnkDPI, "lnkDPI");
            this.lnkDPI.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkDPI.LinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.lnkDPI.Name = "lnkDPI";
            this.lnkDPI.TabStop = true;
            this.lnkDPI.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDPI_LinkClicked);
            // 
            // lblWidth
            // 
            resources.ApplyResources(this.lblWidth, "lblWidth");
            this.lblWidth.Name = "lblWidth";
            // 
            // lblHeight
            // 
            resources.ApplyResources(this.lblHeight, "lblHeight");
            this.lblHeight.Name = "lblHeight";
            // 
            // ImageSizingEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.lnkDPI);
            this.Controls.Add(this.lnkPercentage);
            this.Controls.Add(this.lnkHeight);
            this.Controls.Add(this.lnkWidth);
            this.Controls.Add(this.nudDPI);
            this.Controls.Add(this.nudPercentage);
            this.Controls.Add(this.nudHeight);
            this.Controls.Add(this.nudWidth);
            this.Controls.Add(this.lblDesiredSize);
            this.Controls.Add(this.rbDPI);
            this.Controls.Add(this.rbPercentage);
            this.Controls.Add(this.rbManual);
            this.Name = "ImageSizingEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPercentage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDPI)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
