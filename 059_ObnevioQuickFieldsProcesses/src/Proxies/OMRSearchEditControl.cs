/*
 * Edits an OMRSearchParameters value through two sets of four numeric boxes: one for the match
 * rectangle and one for the search rectangle. A pair of radio buttons chooses whether the search
 * covers the whole page or part of it. Load copies Value into the controls while the loading flag
 * is set. Edits then call Save, which builds a new parameters object from the boxes and assigns it
 * to Value while the saving flag is set, so that the OnValueChanged-to-Load round trip stops
 * early. The AutoOMRItemDesigner is fetched lazily from Provider and is used to highlight regions,
 * redraw, find and reset zones, and clamp rectangles to the image bounds when a box loses focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Panel control for one OMRSearchParameters property; it also takes focus from either end
    /// through ICustomSelectionFocus.
    /// </summary>
    public class OMRSearchEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        // Fields
        private bool saving;
        /// <summary>
        /// Cached designer; CurrentDesigner fills it and OnContextChanged clears it.
        /// </summary>
        private AutoOMRItemDesigner currentProcessDesigner;
        /// <summary>
        /// While true, the MatchZoneRegion and SearchZoneRegion setters ignore every assignment.
        /// </summary>
        private bool notifying = false;
        /// <summary>
        /// True while LoadValues pushes Value into the controls, so the ValueChanged and
        /// CheckedChanged handlers do not save half-loaded state.
        /// </summary>
        private bool loading = false;
        /// <summary>
        /// Last value read by Load or built by Save.
        /// </summary>
        private OMRSearchParameters oldValue;

        private IContainer components;
        private LfNumericUpDown uxMatchTop;
        private Label lblTop;
        private LfNumericUpDown uxMatchLeft;
        private Label lblLeft;
        private Label lblHeight;
        private Label lblWidth;
        private LfNumericUpDown uxMatchHeight;
        private LfNumericUpDown uxMatchWidth;
        private GroupBox uxMatchBox;
        private GroupBox uxSearchBox;
        private LfNumericUpDown uxSearchWidth;
        private Label label1;
        private LfNumericUpDown uxSearchHeight;
        private LfNumericUpDown uxSearchTop;
        private Label label2;
        private Label label3;
        private LfNumericUpDown uxSearchLeft;
        private Label label4;
        private Button uxSearch;
        private RadioButton uxUseRegion;
        private RadioButton uxUseWholePage;
        private Button uxReset;

        public OMRSearchEditControl()
        {
            InitializeComponent();

            // Certain values cannot be set in the designer for the control above.
            this.uxMatchTop.Maximum = int.MaxValue;
            this.uxMatchLeft.Maximum = int.MaxValue;
            this.uxMatchHeight.Maximum = int.MaxValue;
            this.uxMatchWidth.Maximum = int.MaxValue;

            this.uxSearchTop.Maximum = int.MaxValue;
            this.uxSearchLeft.Maximum = int.MaxValue;
            this.uxSearchHeight.Maximum = int.MaxValue;
            this.uxSearchWidth.Maximum = int.MaxValue;
        }

       /// <summary>
       /// Applies the same bounds to the match and search boxes, replacing the int.MaxValue
       /// maximums set by the parameterless constructor.
       /// </summary>
       public OMRSearchEditControl(int leftMin, int leftMax, int topMin, int topMax,
           int widthMin, int widthMax, int heightMin, int heightMax) : this()
        {
            this.uxMatchLeft.Minimum = leftMin;
            this.uxMatchLeft.Maximum = leftMax;
            this.uxMatchTop.Minimum = topMin;
            this.uxMatchTop.Maximum = topMax;
            this.uxMatchWidth.Minimum = widthMin;
            this.uxMatchWidth.Maximum = widthMax;
            this.uxMatchHeight.Minimum = heightMin;
            this.uxMatchHeight.Maximum = heightMax;

            this.uxSearchLeft.Minimum = leftMin;
            this.uxSearchLeft.Maximum = leftMax;
            this.uxSearchTop.Minimum = topMin;
            this.uxSearchTop.Maximum = topMax;
            this.uxSearchWidth.Minimum = widthMin;
            this.uxSearchWidth.Maximum = widthMax;
            this.uxSearchHeight.Minimum = heightMin;
            this.uxSearchHeight.Maximum = heightMax;

        }

        // Properties
        public override Type ExpectedValueType => typeof(OMRSearchParameters);

        /// <summary>
        /// The getter rebuilds the rectangle from the four match boxes each time, truncating their
        /// decimal values to int.
        /// </summary>
        public System.Drawing.Rectangle MatchZoneRegion
        {
            get
            {
                return new System.Drawing.Rectangle((int)uxMatchLeft.Value, (int)uxMatchTop.Value, (int)uxMatchWidth.Value, (int)uxMatchHeight.Value);
            }
            set
            {
                if (!notifying)
                {
                    // Equal rectangles are skipped so no ValueChanged fires. Otherwise each box
                    // assignment fires its own ValueChanged, and outside loading each one saves a
                    // partial rectangle. Example: changing (0,0,100,100) to (10,20,30,40) first
                    // saves (10,0,100,100), then (10,20,100,100), and so on.
                    if (!MatchZoneRegion.Equals(value))
                    {
                        this.uxMatchLeft.Value = value.Left;
                        this.uxMatchTop.Value = value.Top;
                        this.uxMatchWidth.Value = value.Width;
                        this.uxMatchHeight.Value = value.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Same behaviour as MatchZoneRegion, for the four search boxes.
        /// </summary>
        public System.Drawing.Rectangle SearchZoneRegion
        {
            get
            {
                return new System.Drawing.Rectangle((int)uxSearchLeft.Value, (int)uxSearchTop.Value, (int)uxSearchWidth.Value, (int)uxSearchHeight.Value);
            }
            set
            {
                if (!notifying)
                {
                    if (!SearchZoneRegion.Equals(value))
                    {
                        this.uxSearchLeft.Value = value.Left;
                        this.uxSearchTop.Value = value.Top;
                        this.uxSearchWidth.Value = value.Width;
                        this.uxSearchHeight.Value = value.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new parameters object from the boxes and radio buttons, keeping the zone names
        /// from the current Value. The cast requires Value to hold an OMRSearchParameters.
        /// </summary>
        private OMRSearchParameters CurrentValue
        {
            get
            {
                OMRSearchParameters omrSearchParameters = (OMRSearchParameters)Value;
                System.Drawing.Rectangle matchRegion = new System.Drawing.Rectangle(
                    (int)uxMatchLeft.Value, 
                    (int)uxMatchTop.Value, 
                    (int)uxMatchWidth.Value, 
                    (int)uxMatchHeight.Value);

                System.Drawing.Rectangle searchRegion = new System.Drawing.Rectangle(
                    (int)uxSearchLeft.Value, 
                    (int)uxSearchTop.Value, 
                    (int)uxSearchWidth.Value,
                    (int)uxSearchHeight.Value);

                RegionType searchRegionType = uxUseWholePage.Checked?RegionType.WholePage:RegionType.PartOfPage;


                // The constructor takes the search zone first and the match zone second.
                return new OMRSearchParameters(
                    new Zone(searchRegion, omrSearchParameters.SearchRegion.Name),
                    new Zone(matchRegion, omrSearchParameters.MatchRegion.Name),
                    searchRegionType);
            }
        }

        /// <summary>
        /// Resolved on first use by asking Provider for the ProcessDesigner service and casting it
        /// to AutoOMRItemDesigner. It stays null while Provider is null.
        /// </summary>
        protected virtual AutoOMRItemDesigner CurrentDesigner
        {
            get
            {
                if (currentProcessDesigner == null && Provider != null)
                {
                    currentProcessDesigner =
                        (AutoOMRItemDesigner)Provider.GetService(typeof(ProcessDesigner));
                }

                return currentProcessDesigner;
            }
        }

        // Methods
        public override void EditValue()
        {
            // Each call moves focus one step along a fixed chain and tells the designer which
            // region to highlight. The chain runs match Top, Left, Height, Width, then search Top,
            // Left, Height, Width.
            if (uxMatchTop.Focused)
            {
                uxMatchLeft.SelectAll();
                uxMatchLeft.Focus();
                CurrentDesigner.SelectMatchRegion();
            }
            else if (uxMatchLeft.Focused)
            {
                uxMatchHeight.SelectAll();
                uxMatchHeight.Focus();
                CurrentDesigner.SelectMatchRegion();
            }
            else if (uxMatchHeight.Focused)
            {
                uxMatchWidth.SelectAll();
                uxMatchWidth.Focus();
                CurrentDesigner.SelectMatchRegion();
            }
            else if (uxMatchWidth.Focused)
            {
                uxSearchTop.SelectAll();
                uxSearchTop.Focus();
                CurrentDesigner.SelectSearchRegion();
            }
            else if (uxSearchTop.Focused)
            {
                uxSearchLeft.SelectAll();
                uxSearchLeft.Focus();
                CurrentDesigner.SelectSearchRegion();
            }
            else if (uxSearchLeft.Focused)
            {
                uxSearchHeight.SelectAll();
                uxSearchHeight.Focus();
                CurrentDesigner.SelectSearchRegion();
            }
            else if (uxSearchHeight.Focused)
            {
                uxSearchWidth.SelectAll();
                uxSearchWidth.Focus();
                CurrentDesigner.SelectSearchRegion();
            }
            else if (this.Parent.ContainsFocus && ! uxSearchWidth.Focused)
            {
                uxMatchTop.SelectAll();
                uxMatchTop.Focus();
                CurrentDesigner.SelectMatchRegion();
            }
            else
            {
                SelectNextProperty();
            }
        }

        /// <summary>
        /// Puts the caret in the first match box with its text selected.
        /// </summary>
        public override void EditProperty()
        {
            uxMatchTop.SelectAll();
            uxMatchTop.Focus();
        }

        public override void RefreshValue()
        {
            LoadValues();
        }

        /// <summary>
        /// Returns during LoadValues so controls that are only partly loaded are not written to
        /// Value. The saving flag makes the Load triggered by this assignment return at once
        /// instead of reloading the controls.
        /// </summary>
        public override void Save()
        {
            if (loading)
                return;

            this.oldValue = this.CurrentValue;

            this.saving = true;
            this.Value = this.oldValue;
            this.saving = false;
            return;
        }

        /// <summary>
        /// Returns during Save to break the Value-changed recursion. After filling the controls,
        /// Save writes back a value rebuilt from them, so Value ends up as a new instance that
        /// reflects the boxes.
        /// </summary>
        public override void Load()
        {
            if (saving)
                return;

            this.oldValue = (OMRSearchParameters)Value;
            LoadValues();
            
            Save();
            return;
        }

        /// <summary>
        /// The radio buttons are set before the rectangles. Their CheckedChanged handlers enable or
        /// disable the search boxes, and their Save calls return because loading is true.
        /// </summary>
        private void LoadValues()
        {
            this.loading = true;
            OMRSearchParameters omrSearchParameters = (OMRSearchParameters)Value;

            if (omrSearchParameters.SearchType == RegionType.PartOfPage)
            {
                uxUseRegion.Checked = true;
            }
            else
            {
                uxUseWholePage.Checked = true;
            }

            this.MatchZoneRegion = omrSearchParameters.MatchRegion.Rectangle;
            this.SearchZoneRegion = omrSearchParameters.SearchRegion.Rectangle;
            this.loading = false;
        }

        /// <summary>
        /// Entering forward lands on the first match box; entering backward lands on the last
        /// search box, matching both ends of the EditValue chain.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (!fromBack)
            {
                uxMatchTop.SelectAll();
                uxMatchTop.Focus();
            }
            else
            {
                uxSearchWidth.SelectAll();
                uxSearchWidth.Focus();
            }
        }

        /// <summary>
        /// Load runs before the base handler, so the controls show the new value by the time base
        /// processing happens.
        /// </summary>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            Load();
            base.OnValueChanged(e);
        }

        protected override void OnReadOnlyChanged()
        {
            // In read-only mode the whole panel, including its buttons, is disabled.
            base.Enabled = !ReadOnly;
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // Guards resize events that arrive before the buttons exist.
            if (uxSearch != null && uxReset != null)
            {
                // The width not used by the two buttons is split into three equal gaps. Example:
                // Width 300 with two 75-pixel buttons gives part 50, so Search sits at 50 and
                // Reset at 175. Right-to-left layout swaps them.
                int part = (this.Width - this.uxReset.Width - this.uxSearch.Width) / 3;
                uxSearch.Left = (RightToLeft == System.Windows.Forms.RightToLeft.No ? part : this.Width - part - this.uxSearch.Width);
                uxReset.Left = (RightToLeft == System.Windows.Forms.RightToLeft.No ? this.Width - part - this.uxReset.Width : part);
            }
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // Forces the next CurrentDesigner access to query the new Provider.
            currentProcessDesigner = null;
        }

        /// <summary>
        /// Saves the edited match box into Value, then asks the designer to redraw the zones.
        /// </summary>
        private void HandleMatchRegionChanged(object sender, System.EventArgs e)
        {
            if(this.loading)
            return;
            Save();

            if (CurrentDesigner != null && !loading)
            {
                CurrentDesigner.RefreshZones();
            }
        }

        /// <summary>
        /// Saves the edited search box into Value, then asks the designer to redraw the zones.
        /// </summary>
        private void HandleSearchRegionChanged(object sender, System.EventArgs e)
        {
            if (this.loading)
            return;
            Save();

            if (CurrentDesigner != null && !loading)
            {
                CurrentDesigner.RefreshZones();

            }
        }

        /// <summary>
        /// CheckedChanged fires for the button being cleared as well, so only the newly checked
        /// button acts. This one enables the search boxes.
        /// </summary>
        private void uxUseRegion_CheckedChanged(object sender, EventArgs e)
        {
            if (uxUseRegion.Checked)
            {
                this.uxSearchTop.Enabled = true;
                this.uxSearchLeft.Enabled = true;
                this.uxSearchWidth.Enabled = true;
                this.uxSearchHeight.Enabled = true;
                Save();
            }
        }

        /// <summary>
        /// Choosing the whole page disables the search boxes but keeps their values, and Save
        /// records RegionType.WholePage.
        /// </summary>
        private void uxUseWholePage_CheckedChanged(object sender, EventArgs e)
        {
            if (uxUseWholePage.Checked)
            {
                this.uxSearchTop.Enabled = false;
                this.uxSearchLeft.Enabled = false;
                this.uxSearchWidth.Enabled = false;
                this.uxSearchHeight.Enabled = false;
                Save();
            }
        }

        /// <summary>
        /// Asks the designer to locate zones on the image.
        /// </summary>
        private void uxSearch_Click(object sender, EventArgs e)
        {
            CurrentDesigner.FindZones();
        }

        /// <summary>
        /// Asks the designer to reset its zones.
        /// </summary>
        private void uxReset_Click(object sender, EventArgs e)
        {
            CurrentDesigner.ResetZones();
        }

        /// <summary>
        /// Clamps the match rectangle horizontally against the image width when Left or Width loses
        /// focus. Example with a 1000-pixel-wide image: X 1200 and W 100 moves X to 900, floored at
        /// 0. X 950 and W 100 shrinks W to 50.
        /// </summary>
        private void OnLeaveMatchX(object sender, EventArgs e)
        {
            System.Drawing.Rectangle imageRegion = CurrentDesigner.GetImageBounds();
            System.Drawing.Rectangle rect = new Rectangle((int)uxMatchLeft.Value, (int)uxMatchTop.Value, (int)uxMatchWidth.Value, (int)uxMatchHeight.Value);

            if (rect.Left > imageRegion.Width)
            {
                rect.X = Math.Max(0, imageRegion.Width - rect.Width);
                this.MatchZoneRegion = rect;
            }
            else if (rect.Left + rect.Width > imageRegion.Width)
            {
                rect.Width = imageRegion.Width - rect.X;
                this.MatchZoneRegion = rect;
            }
        }

        /// <summary>
        /// Vertical version of OnLeaveMatchX, using Top, Height and the image height. Example with
        /// a 500-pixel-tall image: Y 600 and H 80 moves Y to 420, while Y 450 and H 80 shrinks H to
        /// 50.
        /// </summary>
        private void OnLeaveMatchY(object sender, EventArgs e)
        {
            System.Drawing.Rectangle imageRegion = CurrentDesigner.GetImageBounds();
            System.Drawing.Rectangle rect = new Rectangle((int)uxMatchLeft.Value, (int)uxMatchTop.Value, (int)uxMatchWidth.Value, (int)uxMatchHeight.Value);

            if (rect.Top > imageRegion.Height)
            {
                rect.Y = Math.Max(0, imageRegion.Height - rect.Height);
                this.MatchZoneRegion = rect;
            }
            else if (rect.Top + rect.Height > imageRegion.Height)
            {
                rect.Height = imageRegion.Height - rect.Y;
                this.MatchZoneRegion = rect;
            }
        }

        /// <summary>
        /// Same horizontal clamp as OnLeaveMatchX, applied to the search rectangle through
        /// SearchZoneRegion.
        /// </summary>
        private void OnLeaveSearchX(object sender, EventArgs e)
        {
            System.Drawing.Rectangle imageRegion = CurrentDesigner.GetImageBounds();
            System.Drawing.Rectangle rect = new Rectangle((int)uxSearchLeft.Value, (int)uxSearchTop.Value, (int)uxSearchWidth.Value, (int)uxSearchHeight.Value);

            if (rect.Left > imageRegion.Width)
            {

                rect.X = Math.Max(0, imageRegion.Width - rect.Width);
                this.SearchZoneRegion = rect;
            }
            else if (rect.Left + rect.Width > imageRegion.Width)
            {

                rect.Width = imageRegion.Width - rect.X;
                this.SearchZoneRegion = rect;
            }
        }

        /// <summary>
        /// Same vertical clamp as OnLeaveMatchY, applied to the search rectangle through
        /// SearchZoneRegion.
        /// </summary>
        private void OnLeaveSearchY(object sender, EventArgs e)
        {
            System.Drawing.Rectangle imageRegion = CurrentDesigner.GetImageBounds();
            System.Drawing.Rectangle rect = new Rectangle((int)uxSearchLeft.Value, (int)uxSearchTop.Value, (int)uxSearchWidth.Value, (int)uxSearchHeight.Value);

            if (rect.Top > imageRegion.Height)
            {
                rect.Y = Math.Max(0, imageRegion.Height - rect.Height);
                this.SearchZoneRegion = rect;
            }
            else if (rect.Top + rect.Height > imageRegion.Height)
            {
                rect.Height = imageRegion.Height - rect.Y;
                this.SearchZoneRegion = rect;
            }
        }

        /// <summary>
        /// Disposes the components container created in InitializeComponent before the base control
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Methods
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OMRSearchEditControl));
            this.uxMatchTop = new Obnevio.UI.LfNumericUpDown();
            this.lblTop = new System.Windows.Forms.Label();
            this.uxMatchLeft = new Obnevio.UI.LfNumericUpDown();
            this.lblLeft = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.uxMatchHeight = new Obnevio.UI.LfNumericUpDown();
            this.uxMatchWidth = new Obnevio.UI.LfNumericUpDown();
            this.uxMatchBox = new System.Windows.Forms.GroupBox();
            this.uxSearchBox = new System.Windows.Forms.GroupBox();
            this.uxUseRegion = new System.Windows.Forms.RadioButton();
            this.uxUseWholePage = new System.Windows.Forms.RadioButton();
            this.uxSearchWidth = new Obnevio.UI.LfNumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.uxSearchHeight = new Obnevio.UI.LfNumericUpDown();
            this.uxSearchTop = new Obnevio.UI.LfNumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uxSearchLeft = new Obnevio.UI.LfNumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.uxSearch = new System.Windows.Forms.Button();
            this.uxReset = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchWidth)).BeginInit();
            this.uxMatchBox.SuspendLayout();
            this.uxSearchBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchLeft)).BeginInit();
            this.SuspendLayout();
            // 
            // uxMatchTop
            // 
            resources.ApplyResources(this.uxMatchTop, "uxMatchTop");
            this.uxMatchTop.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxMatchTop.Name = "uxMatchTop";
            this.uxMatchTop.UseCustomContextMenu = true;
            this.uxMatchTop.ValueChanged += new System.EventHandler(this.HandleMatchRegionChanged);
            this.uxMatchTop.Leave += new System.EventHandler(this.OnLeaveMatchY);
            // 
            // lblTop
            // 
            resources.ApplyResources(this.lblTop, "lblTop");
            this.lblTop.Name = "lblTop";
            // 
            // uxMatchLeft
            // 
            resources.ApplyResources(this.uxMatchLeft, "uxMatchLeft");
            this.uxMatchLeft.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxMatchLeft.Name = "uxMatchLeft";
            this.uxMatchLeft.UseCustomContextMenu = true;
            this.uxMatchLeft.ValueChanged += new System.EventHandler(this.HandleMatchRegionChanged);
            this.uxMatchLeft.Leave += new System.EventHandler(this.OnLeaveMatchX);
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
            // uxMatchHeight
            // 
            resources.ApplyResources(this.uxMatchHeight, "uxMatchHeight");
            this.uxMatchHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxMatchHeight.Name = "uxMatchHeight";
            this.uxMatchHeight.UseCustomContextMenu = true;
            this.uxMatchHeight.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.uxMatchHeight.ValueChanged += new System.EventHandler(this.HandleMatchRegionChanged);
            this.uxMatchHeight.Leave += new System.EventHandler(this.OnLeaveMatchY);
            // 
            // uxMatchWidth
            // 
            resources.ApplyResources(this.uxMatchWidth, "uxMatchWidth");
            this.uxMatchWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxMatchWidth.Name = "uxMatchWidth";
            this.uxMatchWidth.UseCustomContextMenu = true;
            this.uxMatchWidth.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.uxMatchWidth.ValueChanged += new System.EventHandler(this.HandleMatchRegionChanged);
            this.uxMatchWidth.Leave += new System.EventHandler(this.OnLeaveMatchX);
            // 
            // uxMatchBox
            // 
            resources.ApplyResources(this.uxMatchBox, "uxMatchBox");
            this.uxMatchBox.Controls.Add(this.uxMatchWidth);
            this.uxMatchBox.Controls.Add(this.lblHeight);
            this.uxMatchBox.Controls.Add(this.uxMatchHeight);
            this.uxMatchBox.Controls.Add(this.uxMatchTop);
            this.uxMatchBox.Controls.Add(this.lblWidth);
            this.uxMatchBox.Controls.Add(this.lblTop);
            this.uxMatchBox.Controls.Add(this.uxMatchLeft);
            this.uxMatchBox.Controls.Add(this.lblLeft);
            this.uxMatchBox.Name = "uxMatchBox";
            this.uxMatchBox.TabStop = false;
            // 
            // uxSearchBox
            // 
            resources.ApplyResources(this.uxSearchBox, "uxSearchBox");
            this.uxSearchBox.Controls.Add(this.uxUseRegion);
            this.uxSearchBox.Controls.Add(this.uxUseWholePage);
            this.uxSearchBox.Controls.Add(this.uxSearchWidth);
            this.uxSearchBox.Controls.Add(this.label1);
            this.uxSearchBox.Controls.Add(this.uxSearchHeight);
            this.uxSearchBox.Controls.Add(this.uxSearchTop);
            this.uxSearchBox.Controls.Add(this.label2);
            this.uxSearchBox.Controls.Add(this.label3);
            this.uxSearchBox.Controls.Add(this.uxSearchLeft);
            this.uxSearchBox.Controls.Add(this.label4);
            this.uxSearchBox.Name = "uxSearchBox";
            this.uxSearchBox.TabStop = false;
            // 
            // uxUseRegion
            // 
            resources.ApplyResources(this.uxUseRegion, "uxUseRegion");
            this.uxUseRegion.Name = "uxUseRegion";
            this.uxUseRegion.TabStop = true;
            this.uxUseRegion.UseVisualStyleBackColor = true;
            this.uxUseRegion.CheckedChanged += new System.EventHandler(this.uxUseRegion_CheckedChanged);
            // 
            // uxUseWholePage
            // 
            resources.ApplyResources(this.uxUseWholePage, "uxUseWholePage");
            this.uxUseWholePage.Name = "uxUseWholePage";
            this.uxUseWholePage.TabStop = true;
            this.uxUseWholePage.UseVisualStyleBackColor = true;
            this.uxUseWholePage.CheckedChanged += new System.EventHandler(this.uxUseWholePage_CheckedChanged);
            // 
            // uxSearchWidth
            // 
            resources.ApplyResources(this.uxSearchWidth, "uxSearchWidth");
            this.uxSearchWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxSearchWidth.Name = "uxSearchWidth";
            this.uxSearchWidth.UseCustomContextMenu = true;
            this.uxSearchWidth.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.uxSearchWidth.ValueChanged += new System.EventHandler(this.HandleSearchRegionChanged);
            this.uxSearchWidth.Leave += new System.EventHandler(this.OnLeaveSearchX);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxSearchHeight
            // 
            resources.ApplyResources(this.uxSearchHeight, "uxSearchHeight");
            this.uxSearchHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxSearchHeight.Name = "uxSearchHeight";
            this.uxSearchHeight.UseCustomContextMenu = true;
            this.uxSearchHeight.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.uxSearchHeight.ValueChanged += new System.EventHandler(this.HandleSearchRegionChanged);
            this.uxSearchHeight.Leave += new System.EventHandler(this.OnLeaveSearchY);
            // 
            // uxSearchTop
            // 
            resources.ApplyResources(this.uxSearchTop, "uxSearchTop");
            this.uxSearchTop.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxSearchTop.Name = "uxSearchTop";
            this.uxSearchTop.UseCustomContextMenu = true;
            this.uxSearchTop.ValueChanged += new System.EventHandler(this.HandleSearchRegionChanged);
            this.uxSearchTop.Leave += new System.EventHandler(this.OnLeaveSearchY);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxSearchLeft
            // 
            resources.ApplyResources(this.uxSearchLeft, "uxSearchLeft");
            this.uxSearchLeft.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxSearchLeft.Name = "uxSearchLeft";
            this.uxSearchLeft.UseCustomContextMenu = true;
            this.uxSearchLeft.ValueChanged += new System.EventHandler(this.HandleSearchRegionChanged);
            this.uxSearchLeft.Leave += new System.EventHandler(this.OnLeaveSearchX);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxSearch
            // 
            resources.ApplyResources(this.uxSearch, "uxSearch");
            this.uxSearch.Name = "uxSearch";
            this.uxSearch.UseVisualStyleBackColor = true;
            this.uxSearch.Click += new System.EventHandler(this.uxSearch_Click);
            // 
            // uxReset
            // 
            resources.ApplyResources(this.uxReset, "uxReset");
            this.uxReset.Name = "uxReset";
            this.uxReset.UseVisualStyleBackColor = true;
            this.uxReset.Click += new System.EventHandler(this.uxReset_Click);
            // 
            // OMRSearchEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxReset);
            this.Controls.Add(this.uxSearch);
            this.Controls.Add(this.uxSearchBox);
            this.Controls.Add(this.uxMatchBox);
            this.MinimumSize = new System.Drawing.Size(113, 98);
            this.Name = "OMRSearchEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxMatchWidth)).EndInit();
            this.uxMatchBox.ResumeLayout(false);
            this.uxMatchBox.PerformLayout();
            this.uxSearchBox.ResumeLayout(false);
            this.uxSearchBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxSearchLeft)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
