/*
 * Edit-panel control for a PageSizeInformation value. The value is either a standard size picked
 * from a combo box filled with the TypeConverter's standard values, or a custom width and height
 * in inches (unit index 0) or millimetres (index 1). Load copies Value into the controls with the
 * loading flag set, so the change handlers it triggers do not save. Save builds a new
 * PageSizeInformation from the controls and assigns it to Value. Saves happen right away on a
 * committed combo choice, a radio switch, a unit change and on leaving a changed size box, and
 * OnValueChanged reloads the controls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.UI;
using Obnevio.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes;

namespace Obnevio.UI.EditPanel
{
    public class EditPageIDComboControl : EditPanelControlBase
    {
        // Fields
        private bool loading;
        private System.ComponentModel.IContainer components;
        private Obnevio.UI.LfComboBox uxComboBox;
        private System.Windows.Forms.RadioButton uxDefaults;
        private System.Windows.Forms.RadioButton uxCustom;
        private System.Windows.Forms.ComboBox uxUnit;
        private Obnevio.UI.LfNumericUpDown uxCustomWidth;
        private Obnevio.UI.LfNumericUpDown uxCustomHeight;
        private System.Windows.Forms.Label uxHeightLabel;
        private System.Windows.Forms.Label uxWidthLabel;



        // Methods
        public EditPageIDComboControl()
        {
            this.InitializeComponent();

            // Inits...
            this.uxUnit.SelectedIndex = 0;

            // These are set after the unit index, so the inch conversion started by that index
            // change does not alter the 8.5 by 11 default.
            this.uxCustomWidth.Value = 8.5M;
            this.uxCustomHeight.Value = 11M;
        }

        /// <summary>
        /// Setting a converter refills the list and selects its first item when it has any.
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                return base.TypeConverter;
            }
            set
            {
                base.TypeConverter = value;
                this.PopulateComboBoxItems(true);
            }
        }

        public override bool RequiresTypeConverter
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Steps focus one field per call. In standard mode the order is: the Defaults radio when
        /// the control lacks focus, then the combo (opened when it is a drop-down list), and from
        /// anywhere else inside, the next property. In custom mode it is the Custom radio, then
        /// width, height, unit and the next property.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxDefaults.Checked)
            {
                if (base.ContainsFocus)
                {
                    if (this.uxDefaults.ContainsFocus)
                    {
                        if (this.uxComboBox.DropDownStyle == ComboBoxStyle.DropDownList)
                        {
                            // Pop open dropdown.
                            this.uxComboBox.Focus();
                            this.uxComboBox.DroppedDown = true;
                            // Closing this drop-down moves to the next property; the handler
                            // removes itself, so a later close of a drop-down opened with the
                            // mouse does not advance.
                            this.uxComboBox.DropDownClosed += new EventHandler(Combo_DropDownClosed);
                        }
                        else
                        {
                            this.uxComboBox.Focus();
                        }
                    }
                    else
                    {
                        base.SelectNextProperty();
                    }
                }
                else
                {
                    this.uxDefaults.Focus(); // Initial default.
                }
            }
            else if (base.ContainsFocus)
            {
                if (this.uxCustom.ContainsFocus)
                {
                    this.uxCustomWidth.SelectAll();
                    this.uxCustomWidth.Focus();
                }
                else if (this.uxCustomWidth.ContainsFocus)
                {
                    this.uxCustomHeight.SelectAll();
                    this.uxCustomHeight.Focus();
                }
                else if (this.uxCustomHeight.ContainsFocus)
                {
                    this.uxUnit.Focus();
                }
                else
                {
                    base.SelectNextProperty();
                }
            }
            else
            {
                this.uxCustom.Focus();
            }
        }

        /// <summary>
        /// Jumps straight to the field that holds the value, skipping the radio buttons that
        /// EditValue steps through first.
        /// </summary>
        public override void EditProperty()
        {
            if (this.uxDefaults.Checked)
            {
                if (this.uxComboBox.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    // Pop open dropdown.
                    this.uxComboBox.Focus();
                    this.uxComboBox.DroppedDown = true;
                    this.uxComboBox.DropDownClosed += new EventHandler(Combo_DropDownClosed);
                }
                else
                {
                    this.uxComboBox.Focus();
                }
            }
            else
            {
                this.uxCustomWidth.SelectAll();
                this.uxCustomWidth.Focus();
            }
        }

        public override void Save()
        {
            bool useCustomSize = !this.uxDefaults.Checked;
            double customHeight = (double)this.uxCustomHeight.Value;
            double customWidth = (double)this.uxCustomWidth.Value;
            // Only index 1 means millimetres; index 0 and no selection (-1) both save as inches.
            bool useInches = !(this.uxUnit.SelectedIndex == 1);
            string standardSize = string.Empty;

            // standardSize stays empty when nothing is selected or the converter accepts neither a
            // string nor the item's type; Load reads an empty size as the first list item.
            if (this.uxComboBox.SelectedItem != null)
            {
                if (TypeConverter.CanConvertFrom(typeof(string)))
                {
                    standardSize = (string)TypeConverter.ConvertFrom((string)this.uxComboBox.SelectedItem);
                }
                else if (TypeConverter.CanConvertFrom(this.uxComboBox.SelectedItem.GetType()))
                {
                    standardSize = (string)TypeConverter.ConvertFrom(this.uxComboBox.SelectedItem);
                }
            }

            this.Value = new PageSizeInformation(useInches, useCustomSize, customHeight, customWidth, standardSize);
        }

        public override void Load()
        {
            // A null Value leaves every control as it was; a value of another type makes the cast
            // throw.
            PageSizeInformation psi = (PageSizeInformation)this.Value;
            if (psi != null)
            {
                // While loading is true, the CheckedChanged, unit and LostFocus handlers skip
                // Save, so filling the controls does not write a new value back.
                this.loading = true;
                this.uxCustom.Checked = psi.UseCustomSize;
                this.uxDefaults.Checked = !psi.UseCustomSize;

                // Set values
                // Default to inches
                this.uxUnit.SelectedIndex = psi.CustomUseInches ? 0 : 1;

                // The unit is set first because its change handler converts the current numbers
                // and sets Maximum for the new unit (100 in or 2540 mm); the stored sizes then
                // overwrite the converted ones. Setting them before the unit could exceed the old
                // Maximum, e.g. 215.9 mm while Maximum is still 100, which NumericUpDown rejects.
                this.uxCustomHeight.Value = (decimal)psi.CustomHeight;
                this.uxCustomWidth.Value = (decimal)psi.CustomWidth;

                this.uxCustomWidth.SelectAll();
                this.uxCustomHeight.SelectAll();

                this.loading = false;

                // Set sizes
                if ((this.TypeConverter != null) && (this.TypeConverter.CanConvertTo(typeof(string))))
                {
                    // The selection is set in code here, so SelectionChangeCommitted, which only
                    // user choices raise, does not call Save.
                    if (psi.StandardSize == string.Empty)
                        this.uxComboBox.SelectedIndex = 0;
                    else
                        this.uxComboBox.SelectedItem = this.TypeConverter.ConvertTo(psi.StandardSize, typeof(string));
                }
            }
        }


        // Event Handlers
        protected override void OnReadOnlyChanged()
        {
            // The combo is usable only in standard mode, and the size boxes, labels and unit only
            // in custom mode; read-only turns all of them off.
            this.uxDefaults.Enabled = !this.ReadOnly;
            this.uxComboBox.Enabled = !this.ReadOnly && this.uxDefaults.Checked;
            this.uxCustom.Enabled = !this.ReadOnly;
            this.uxHeightLabel.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxWidthLabel.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxCustomHeight.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxCustomWidth.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxUnit.Enabled = this.uxCustom.Checked && !this.ReadOnly;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            this.Load();
        }

        /// <summary>
        /// Fires only on a choice made by the user, not when code sets the selection, so Load and
        /// PopulateComboBoxItems do not save.
        /// </summary>
        private void Combo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.Save();
        }

        private void Combo_DropDownClosed(object sender, System.EventArgs e)
        {
            this.uxComboBox.DropDownClosed -= new EventHandler(Combo_DropDownClosed);

            if (this.Context != null && this.Context.Container != null)
                this.SelectNextProperty();
        }

        private void Combo_DropDown(object sender, System.EventArgs e)
        {
            // Refreshes the list from the context each time it opens, without resetting the
            // selection.
            this.PopulateComboBoxItems(false);
        }

        private void PopulateComboBoxItems(bool setToZero)
        {
            if ((this.TypeConverter != null) && (TypeConverter.GetStandardValuesSupported()))
            {
                // Dynamically generate values.
                System.ComponentModel.TypeConverter.StandardValuesCollection sv = this.TypeConverter.GetStandardValues(this.Context);
                // A null collection empties the list; without a converter or standard value
                // support the list is left untouched.
                if (sv != null)
                {
                    // Items are overwritten in place, added past the end, then trimmed: with 5 old
                    // items and 3 values, items 0-2 are replaced and index 3 is removed twice.
                    for (int i = 0; i < sv.Count; i++)
                    {
                        if (i < this.uxComboBox.Items.Count)
                            this.uxComboBox.Items[i] = sv[i];
                        else
                            this.uxComboBox.Items.Add(sv[i]);
                    }

                    // Trim extra items.
                    while (this.uxComboBox.Items.Count > sv.Count)
                        this.uxComboBox.Items.RemoveAt((int)sv.Count);
                }
                else
                {
                    this.uxComboBox.Items.Clear();
                }

                if (setToZero && this.uxComboBox.Items.Count > 0)
                    this.uxComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Checking one radio unchecks the other, so both handlers run on a switch; only the one
        /// becoming checked saves, which gives one Save per switch.
        /// </summary>
        private void Defaults_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.uxDefaults.Checked)
            {
                if (!this.loading)
                    this.Save();
            }

            // Like OnReadOnlyChanged, this honours ReadOnly.
            this.uxComboBox.Enabled = this.uxDefaults.Checked && !this.ReadOnly;
        }

        private void Custom_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.uxCustom.Checked)
            {
                if (!this.loading)
                    this.Save();
            }

            this.uxHeightLabel.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxWidthLabel.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxCustomHeight.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxCustomWidth.Enabled = this.uxCustom.Checked && !this.ReadOnly;
            this.uxUnit.Enabled = this.uxCustom.Checked && !this.ReadOnly;
        }

        /// <summary>
        /// Saves only when the box has really lost focus and its value differs from the stored
        /// height, or when Value is not a PageSizeInformation. For example, stored 11 with box 11
        /// gives no save, while box 14 saves 14.
        /// </summary>
        private void CustomHeight_LostFocus(object sender, System.EventArgs e)
        {
            if (this.loading)
            {
                return;
            }
            //when the height changed cancel the cause and the effect is already Saved
            if (this.uxCustomHeight.ContainsFocus)
                return;

            //this is the only scenario we know that the height changed happened outside the editor, for example by the keyboard
            //or by the height increment button, avoid saving twice by checking the existing height.
            PageSizeInformation psi = Value as PageSizeInformation;
            if (psi != null)
            {
                if ((decimal) psi.CustomHeight != this.uxCustomHeight.Value)
                {
                    Save();
                }
            }
            else
            {
                Save();
            }
            this.uxCustomHeight.SelectAll();
        }

        private void CustomWidth_LostFocus(object sender, System.EventArgs e)
        {
            if (this.loading)
            {
                return;
            }
            //when the width changed cancel the cause and the effect is already Saved
            if (this.uxCustomWidth.ContainsFocus)
                return;

            //this is the only scenario we know that the width changed happened outside the editor, for example by the keyboard
            //or by the width increment button, avoid saving twice by checking the existing width.
            PageSizeInformation psi = Value as PageSizeInformation;
            if (psi != null)
            {
                if ((decimal) psi.CustomWidth != this.uxCustomWidth.Value)
                {
                    Save();
                }
            }
            else
            {
                Save();
            }
            this.uxCustomWidth.SelectAll();
        }

        #region Unit Conversion
        /// <summary>
        /// Converts the current numbers to the newly selected unit at 25.4 mm per inch, rounded to
        /// 4 places: 8.5 in becomes 215.9 mm, and 279.4 mm becomes 11 in. Maximum (100 in, equal to
        /// 2540 mm) is set before Value so that a converted millimetre value is not rejected.
        /// </summary>
        private void OnUnitChanged()
        {
            double height = (double)this.uxCustomHeight.Value;
            double width = (double)this.uxCustomWidth.Value;
            bool converTToInch = this.uxUnit.SelectedIndex == 0;
            // change from mm to inch
            if (converTToInch)
            {
                height = Math.Round(height / 25.4, 4);
                width = Math.Round(width / 25.4, 4);
            }
            else
            {
                height = Math.Round(height * 25.4, 4);
                width = Math.Round(width * 25.4, 4);
            }
            this.uxCustomHeight.Maximum = converTToInch ? 100M : 2540M;
            this.uxCustomWidth.Maximum = converTToInch ? 100M : 2540M;
            this.uxCustomHeight.Value = (decimal)height;
            this.uxCustomWidth.Value = (decimal)width;
        }

        private void uxUnit_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Tag holds the last index converted, so the conversion runs once per real change. The
            // first call, with Tag null, converts toward inches when index 0 is selected.
            if (uxUnit.Tag == null || (int)uxUnit.Tag != uxUnit.SelectedIndex)
            {
                OnUnitChanged();
                uxUnit.Tag = uxUnit.SelectedIndex;
                if (!this.loading)
                {
                    this.Save();
                }
            }
        }
        #endregion

        #region Dispose and Initailize Components
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (this.components != null)
                    this.components.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// Wires the combo, radio, unit and LostFocus handlers and starts with Defaults checked, so
        /// standard mode is the initial state.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPageIDComboControl));
            this.uxComboBox = new Obnevio.UI.LfComboBox();
            this.uxDefaults = new System.Windows.Forms.RadioButton();
            this.uxCustom = new System.Windows.Forms.RadioButton();
            this.uxUnit = new System.Windows.Forms.ComboBox();
            this.uxCustomWidth = new Obnevio.UI.LfNumericUpDown();
            this.uxCustomHeight = new Obnevio.UI.LfNumericUpDown();
            this.uxHeightLabel = new System.Windows.Forms.Label();
            this.uxWidthLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxCustomWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxCustomHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // uxComboBox
            // 
            resources.ApplyResources(this.uxComboBox, "uxComboBox");
            this.uxComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxComboBox.FormattingEnabled = true;
            this.uxComboBox.Name = "uxComboBox";
            this.uxComboBox.SelectionChangeCommitted += new System.EventHandler(this.Combo_SelectionChangeCommitted);
            this.uxComboBox.DropDown += new System.EventHandler(this.Combo_DropDown);
            // 
            // uxDefaults
            // 
            resources.ApplyResources(this.uxDefaults, "uxDefaults");
            this.uxDefaults.Checked = true;
            this.uxDefaults.Name = "uxDefaults";
            this.uxDefaults.TabStop = true;
            this.uxDefaults.UseVisualStyleBackColor = true;
            this.uxDefaults.CheckedChanged += new System.EventHandler(this.Defaults_CheckedChanged);
            // 
            // uxCustom
            // 
            resources.ApplyResources(this.uxCustom, "uxCustom");
            this.uxCustom.Name = "uxCustom";
            this.uxCustom.TabStop = true;
            this.uxCustom.UseVisualStyleBackColor = true;
            this.uxCustom.CheckedChanged += new System.EventHandler(this.Custom_CheckedChanged);
            // 
            // uxUnit
            // 
            this.uxUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.uxUnit, "uxUnit");
            this.uxUnit.FormattingEnabled = true;
            this.uxUnit.Items.AddRange(new object[] {
            resources.GetString("uxUnit.Items"),
            resources.GetString("uxUnit.Items1")});
            this.uxUnit.Name = "uxUnit";
            this.uxUnit.SelectedIndexChanged += new System.EventHandler(this.uxUnit_SelectedIndexChanged);
            // 
            // uxCustomWidth
            // 
            this.uxCustomWidth.DecimalPlaces = 2;
            resources.ApplyResources(this.uxCustomWidth, "uxCustomWidth");
            this.uxCustomWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.uxCustomWidth.Name = "uxCustomWidth";
            this.uxCustomWidth.LostFocus += new System.EventHandler(this.CustomWidth_LostFocus);
            // 
            // uxCustomHeight
            // 
            this.uxCustomHeight.DecimalPlaces = 2;
            resources.ApplyResources(this.uxCustomHeight, "uxCustomHeight");
            this.uxCustomHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.uxCustomHeight.Name = "uxCustomHeight";
            this.uxCustomHeight.LostFocus += new System.EventHandler(this.CustomHeight_LostFocus);
            // 
            // uxHeightLabel
            // 
            resources.ApplyResources(this.uxHeightLabel, "uxHeightLabel");
            this.uxHeightLabel.Name = "uxHeightLabel";
            // 
            // uxWidthLabel
            // 
            resources.ApplyResources(this.uxWidthLabel, "uxWidthLabel");
            this.uxWidthLabel.Name = "uxWidthLabel";
            // 
            // EditPageIDComboControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxWidthLabel);
            this.Controls.Add(this.uxHeightLabel);
            this.Controls.Add(this.uxCustomHeight);
            this.Controls.Add(this.uxCustomWidth);
            this.Controls.Add(this.uxUnit);
            this.Controls.Add(this.uxCustom);
            this.Controls.Add(this.uxDefaults);
            this.Controls.Add(this.uxComboBox);
            this.Name = "EditPageIDComboControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxCustomWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxCustomHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
