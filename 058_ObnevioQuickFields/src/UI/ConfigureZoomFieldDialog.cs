/*
 * Edits a ZoomField's region, fill color, target page, enabled flag and zoom percent in a modal
 * dialog. The static ConfigureZoomField builds the dialog, copies the field into the controls with
 * InitializeToZoomField, shows it, and writes the read-only properties back to the field only when
 * the user presses OK. The constructor must run first: it widens the numeric ranges and seeds the
 * color list that initialization searches. UpdateUI keeps the page number and color inputs enabled
 * only while their radio buttons are checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.Project;

namespace Obnevio.QuickFields.UI
{
    [HelpTopic(Keyword = @"Using Zoom Fields")]
    public partial class ConfigureZoomFieldDialog : Form
    {
        #region Constructor
        // PROGRAMMING TIP: Follow this pattern when creating modal dialog boxes.
        // This constructor should only initialize this dialog box object.
        // The static method ConfigureZoomField shows the dialog.
        public ConfigureZoomFieldDialog()
        {
            // initialize the dialog
            InitializeComponent();

            // widen the allowed ranges of the numeric inputs
            this.uxPageNumber.Maximum = int.MaxValue;
            // Region inputs accept 0 to 65535 at most, so InitializeToZoomField fails on a larger
            // region value.
            this.uxLeft.Maximum = UInt16.MaxValue;
            this.uxTop.Maximum = UInt16.MaxValue;
            this.uxWidth.Maximum = UInt16.MaxValue;
            this.uxHeight.Maximum = UInt16.MaxValue;

            // load an icon image into the dialog
            using (System.Drawing.Icon icon = new Icon(global::Obnevio.QuickFields.UI.Resources.ZoomInIcon, 32, 32))
                this.uxDialogImage.Image = icon.ToBitmap();

            // These entries form the preset list that InitializeToZoomField matches a field's
            // color against.
            AddColor(Color.Yellow);
            AddColor(Color.Blue);
            AddColor(Color.Green);
            AddColor(Color.Red);
            AddColor(Color.Magenta);
            AddColor(Color.LightBlue);

            this.uxSpecificColor.AllowChooseAnyColor = true;
            this.uxSpecificColor.MoreItemLabel = Resources.ZoomField_ChooseAColor;

            // show help button in the caption bar for help support
            DordaRio.RegisterControl(this);
        }
        #endregion

        #region Properties
        // Returns the color selected in the dialog box
        public Color FillColor
        {
            get
            {
                // No selection in the combo is treated as transparent rather than returning an
                // empty color.
                if (this.uxTransparent.Checked ||
                    this.uxSpecificColor.SelectedItem == null)
                    return Color.Transparent;
                else
                    return (Color)this.uxSpecificColor.SelectedItem;
            }
        }

        public int PageNumber
        {
            get
            {
                // -1 stands for "the selected page"; InitializeToZoomField treats any value of 0
                // or less the same way, so a field with page 0 comes back as -1 after OK.
                if (this.uxSelectedPage.Checked)
                    return -1;

                return decimal.ToInt32(this.uxPageNumber.Value);
            }
        }

        public int ZoomMultiplier
        {
            get { return (int)this.uxZoomMultiplier.Value; }
            set
            {
                // Clamps instead of letting NumericUpDown throw on an out-of-range value; with the
                // designer minimum of 10, a stored 5 shows as 10.
                if (value > this.uxZoomMultiplier.Maximum)
                    this.uxZoomMultiplier.Value = this.uxZoomMultiplier.Maximum;
                else if (value < this.uxZoomMultiplier.Minimum)
                    this.uxZoomMultiplier.Value = this.uxZoomMultiplier.Minimum;
                else
                    this.uxZoomMultiplier.Value = value;
            }
        }

        public bool ZoomEnabled
        {
            get { return this.uxEnabled.Checked; }
        }

        // Returns the region (left, top, width, height) entered in the dialog box
        public Rectangle ZoomRegion
        {
            get
            {
                // The NumericUpDown controls have no decimal places set here, so converting to int
                // loses nothing.
                int left = decimal.ToInt32(this.uxLeft.Value),
                    top = decimal.ToInt32(this.uxTop.Value),
                    width = decimal.ToInt32(this.uxWidth.Value),
                    height = decimal.ToInt32(this.uxHeight.Value);
                Rectangle result = new Rectangle(left, top, width, height);
                return result;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Configures the specified <see cref="ZoomField"/>.
        /// </summary>
        /// <param name="zoomField">The field you want to configure.</param>
        /// <param name="parentWindow">The window that is the owner of the dialog box.</param>
        /// <returns><see langword="true"/> if the user accepted changes; otherwise <see langword="false"/>.</returns>
        public static bool ConfigureZoomField(ZoomField zoomField,
            IWin32Window parentWindow)
        {
            // A null field is reported as "not changed" instead of throwing.
            if (zoomField == null)
                return false;
            using (ConfigureZoomFieldDialog dialog = new ConfigureZoomFieldDialog())
            {
                dialog.RightToLeftLayout = true;
                // Mirrors the owner's reading direction when the owner is a Control; any other
                // window handle gets left-to-right.
                dialog.RightToLeft = (parentWindow is Control) ? ((Control)parentWindow).RightToLeft : RightToLeft.No;
                dialog.InitializeToZoomField(zoomField);
                if (dialog.ShowDialog(parentWindow) == DialogResult.OK)
                {
                    // The field is changed only on OK, so Cancel or closing the dialog leaves it
                    // untouched.
                    zoomField.Region = dialog.ZoomRegion;
                    zoomField.ZoomFieldColor = dialog.FillColor;
                    zoomField.PageNumber = dialog.PageNumber;
                    zoomField.Enabled = dialog.ZoomEnabled;
                    zoomField.ZoomOutPercent = dialog.ZoomMultiplier;
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Initializes the dialog with the parameters of the specified <see cref="ZoomField"/>.
        /// </summary>
        /// <param name="field">The zoom field you want to configure.</param>
        public void InitializeToZoomField(ZoomField field)
        {
            try
            {
                // The title format combines the field name with the designer-set caption.
                this.Text = string.Format(Resources.WindowTitleFormat, field.FieldName, this.Text);
                this.uxSelectedPage.Checked = field.PageNumber <= 0;
                this.uxGotoPage.Checked = field.PageNumber > 0;
                if (this.uxGotoPage.Checked)
                {
                    decimal pageNumber = ((decimal)field.PageNumber > this.uxPageNumber.Maximum ? this.uxPageNumber.Maximum : field.PageNumber);
                    pageNumber = ((decimal)field.PageNumber < this.uxPageNumber.Minimum ? this.uxPageNumber.Minimum : field.PageNumber);
                    this.uxPageNumber.Value = pageNumber;
                }

                // Any color whose alpha is 0 counts as transparent, whatever its RGB values.
                this.uxTransparent.Checked = field.ZoomFieldColor.A == Color.Transparent.A;
                this.uxColor.Checked = !this.uxTransparent.Checked;
                if (this.uxColor.Checked)
                {
                    // Color equality also compares the color name, so a FromArgb yellow does not
                    // equal Color.Yellow; the loop below matches by ARGB value and swaps the
                    // field's color for the list entry so SelectedItem can find it.
                    if (!this.uxSpecificColor.Colors.Contains(field.ZoomFieldColor))
                    {
                        bool exists = false;
                        foreach (Color color in this.uxSpecificColor.Colors)
                        {
                            if (field.ZoomFieldColor.ToArgb() == color.ToArgb())
                            {
                                field.ZoomFieldColor = color;
                                exists = true;
                                break;
                            }
                        }
                        // An unmatched custom color is put at the front of the list so it can be
                        // selected.
                        if (exists == false)
                            this.uxSpecificColor.Colors.Insert(0, field.ZoomFieldColor);
                    }
                    this.uxSpecificColor.SelectedItem = field.ZoomFieldColor;
                }

                // Assigning a Value outside a control's range throws, which is caught below; the
                // remaining steps are then skipped, leaving those controls at their defaults.
                Rectangle offsetRect = field.Region;
                this.uxTop.Value = offsetRect.Top;
                this.uxLeft.Value = offsetRect.Left;
                this.uxWidth.Value = offsetRect.Width;
                this.uxHeight.Value = offsetRect.Height;

                this.uxEnabled.Checked = field.Enabled;
                this.ZoomMultiplier = field.ZoomOutPercent;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
            // Runs even after an error so the enabled state still follows the radio buttons.
            this.UpdateUI();
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the derived class's constructor
        /// body.
        /// </summary>
        protected virtual void AddColor(Color color)
        {
            // add a user pre-defined color to the specific colors
            this.uxSpecificColor.Colors.Add(color);
        }

        protected override void OnHelpButtonClicked(CancelEventArgs e)
        {
            base.OnHelpButtonClicked(e);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
        }
        #endregion

        #region Event handlers
        private void HandleHelpClicked(object sender, EventArgs e)
        {
            // The Help button and the caption-bar help both go through the same DordaRio helper
            // with this form.
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// Wired only to uxColor; since the color radio buttons share a panel, checking
        /// uxTransparent also unchecks uxColor and fires this.
        /// </summary>
        private void HandleColorCheckedChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        /// <summary>
        /// Wired only to uxGotoPage; checking uxSelectedPage unchecks it and fires this handler as
        /// well.
        /// </summary>
        private void HandleGotoPageCheckedChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Without this the page number and color inputs could be edited while their values are
        /// ignored by PageNumber and FillColor.
        /// </summary>
        private void UpdateUI()
        {
            this.uxPageNumber.Enabled = this.uxGotoPage.Checked;
            this.uxSpecificColor.Enabled = this.uxColor.Checked;
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Releases unmanaged and, optionally, managed resources used by <see cref="ConfigureZoomFieldDialog"/>.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // unhook support for the 'help' button in the caption bar for contextual help
            DordaRio.UnregisterControl(this);

            // Unregistering happens before the controls are disposed, and base.Dispose must run
            // last to release the form itself.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
