/*
 * Shows an enum-typed value as a drop-down list with one entry per enum value. Values whose
 * Browsable attribute is false are left out. Setting EnumType rebuilds the items, each pairing an
 * enum value with its display name. Load selects the item whose value equals the control's Value.
 * Save writes the selected item's value back before the base save runs. A change to Value from
 * outside reloads the selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.ComponentModel;
namespace Obnevio.UI.EditPanel
{
    public class EditEnumComboControl : EditPanelControlBase
    {
        private Type enumType;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboBox1;

        public EditEnumComboControl()
        {
            InitializeComponent();
        }

        public EditEnumComboControl(Type enumType)
        {
            InitializeComponent();
            EnumType = enumType;
        }

        public Type EnumType
        {
            get
            {
                return this.enumType;
            }
            set
            {
                // Assigning the type already in use does nothing, so the current items and
                // selection are kept.
                if (enumType != value)
                {
                    this.enumType = value;

                    // The list is cleared even when the new type is null or not an enum. In that
                    // case the list stays empty and Save has nothing to write.
                    this.comboBox1.Items.Clear();
                    if (enumType != null && enumType.IsEnum)
                    {
                        foreach (Enum enumValue in Enum.GetValues(value))
                        {
                            BrowsableAttribute[] browsable = AttributeHelper.GetEnumValueAttributes<BrowsableAttribute>(enumValue);
                            bool isBrowsable = true;
                            // A value with no BrowsableAttribute counts as browsable. Only an
                            // explicit Browsable(false) hides it.
                            if (browsable.Length > 0)
                            {
                                isBrowsable = browsable[0].Browsable;
                            }
                            if (isBrowsable)
                            {
                                // Enum.GetValues includes aliases, so two names sharing one
                                // underlying value each get their own entry.
                                this.comboBox1.Items.Add(Display<Enum>.CreateDisplayObject(value, enumValue, AttributeHelper.GetEnumDisplayName(enumValue)));
                            }
                        }
                    }
                }
            }
        }

        public override Type ExpectedValueType
        {
            get { return this.enumType; }
        }

        public override void RefreshValue()
        {
            this.Load();
        }

        public override void Save()
        {
            if (this.comboBox1.SelectedItem != null)
            {
                IValued display = this.comboBox1.SelectedItem as IValued;
                // The item's type must equal the current EnumType. This stops a selection built
                // for another enum type from being stored.
                if (display != null && display.ExpectedValueType == this.enumType)
                {
                    this.Value = display.Value;
                }
            }
            base.Save();
        }

        public override void Load()
        {
            // The loop does not stop at the first match, so when several items share the value the
            // last one ends up selected. When nothing matches, the previous selection is left as
            // it was.
            foreach (IValued item in this.comboBox1.Items)
            {
                if (Object.Equals(item.Value, this.Value))
                {
                    this.comboBox1.SelectedItem = item;
                }
            }
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            this.Load();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditEnumComboControl));
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Name = "comboBox1";
            // 
            // EditEnumComboControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox1);
            this.MinimumSize = new System.Drawing.Size(100, 21);
            this.Name = "EditEnumComboControl";
            this.ResumeLayout(false);
        }
    }
}
