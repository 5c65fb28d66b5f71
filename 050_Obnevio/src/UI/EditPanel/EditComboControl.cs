/*
 * Edits a property by choosing among the TypeConverter's standard values in a combo box, or by
 * typing when the style isn't DropDownList. Items are refreshed from GetStandardValues whenever
 * the converter is assigned and each time the list drops down. Selections are committed through
 * Save on SelectionChangeCommitted, and typed text when focus is lost. Load selects the current
 * value; if that throws, it adds and selects an item carrying the error message, which the next
 * successful load or commit removes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Project;
using Encoding = System.Text.Encoding;

namespace Obnevio.UI.EditPanel
{
    public class EditComboControl : EditPanelControlBase
    {
        /// <summary>
        /// Item added by Load to show a load failure's message; null until the first failure, then
        /// removed again after a successful Load or commit.
        /// </summary>
        private Display<object> errorItem = null;

        #region Component Designer generated code
        private LfComboBox editCombo1;
        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditComboControl));
            this.editCombo1 = new LfComboBox();
            this.SuspendLayout();
            // 
            // editCombo1
            // 
            resources.ApplyResources(this.editCombo1, "editCombo1");
            this.editCombo1.FormattingEnabled = true;
            this.editCombo1.Name = "editCombo1";
            this.editCombo1.UseInternalContextMenu = true;
            // 
            // EditComboControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editCombo1);
            this.Name = "EditComboControl";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Constructor
        public EditComboControl()
        {
            // This call is required by the Microsoft Windows Form Designer.
            InitializeComponent();

            // Commits happen on a chosen item and on losing focus; the item list is rebuilt each
            // time the list drops down.
            this.editCombo1.SelectionChangeCommitted += new EventHandler(this.EditCombo_SelectionChangeCommitted);
            this.editCombo1.DropDown             += new EventHandler(this.EditCombo_DropDown);  
            this.editCombo1.LostFocus            += new EventHandler(this.EditCombo_LostFocus);
       }
        #endregion

        #region Overrides
        public ComboBoxStyle DropDownStyle
        {
            get { return this.editCombo1.DropDownStyle; }
            set 
            { 
                this.editCombo1.DropDownStyle = value; 
                // we want to be able to handle user types values if it is a list.
                if(this.editCombo1.DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    this.editCombo1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
                    this.editCombo1.AutoCompleteSource = AutoCompleteSource.ListItems;
                }
            }
        }

        public ComboBox.ObjectCollection Items
        {
            get
            {
                return this.editCombo1.Items;
            }
        }

        public object SelectedItem
        {
            get
            {
                return this.editCombo1.SelectedItem;
            }
            set
            {
                this.editCombo1.SelectedItem = value;
            }
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                return base.TypeConverter;
            }
            set
            {
                base.TypeConverter = value;
                // Setting a converter rebuilds the list from its standard values at once.
                this.PopulateComboBoxItems();
            }
        }

        public override bool RequiresTypeConverter
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Form Events
        private void EditCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                // in case our selection changed, we need to clear out our error
                this.Save();
                // After a committed choice the error item is no longer wanted in the list.
                editCombo1.Items.Remove(errorItem);
            }
            catch(Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        private void EditCombo_LostFocus(object sender, System.EventArgs e)
        {
            // Only editable styles commit here, since typed text has no selection event;
            // DropDownList commits through SelectionChangeCommitted.
            if(this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                try
                {
                    this.Save();
                    editCombo1.Items.Remove(errorItem);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }
            }
        }

        private void EditCombo_DropDownClosed(object sender, System.EventArgs e)
        {
            try
            {
                // This handler is added by EditValue on each call and removes itself on first use,
                // so it runs once per EditValue.
                editCombo1.DropDownClosed -= new EventHandler(this.EditCombo_DropDownClosed);
                if (Context != null && Context.Container != null)
                {
                    SelectNextProperty();
                }
            }
            catch(Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }
        private void EditCombo_DropDown(object sender, System.EventArgs e)
        {
            try
            {
                // Standard values can depend on Context, so they are fetched again just before the
                // list shows.
                this.PopulateComboBoxItems();
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        protected virtual void PopulateComboBoxItems()
        {
            // Items are changed only when the converter offers standard values; otherwise the
            // current list stays as it is.
            if (this.TypeConverter != null && this.TypeConverter.GetStandardValuesSupported())
            {
                TypeConverter.StandardValuesCollection vals = this.TypeConverter.GetStandardValues(this.Context);
                if (vals != null)
                {
                    for (int i = 0; i < vals.Count; i++)
                    {
                        // Items are overwritten in place, not cleared and re-added. Example: 5
                        // items and 3 values overwrite slots 0 to 2, then the loop below removes
                        // index 3 twice.
                        if (i < this.Items.Count)
                        {
                            this.Items[i] = vals[i];
                        }
                        else
                        {
                            this.Items.Add(vals[i]);
                        }
                    }
                    // remove extra items at the end of the list
                    while (this.Items.Count > vals.Count)
                    {
                        this.Items.RemoveAt(vals.Count);
                    }
                }
                else
                {
                    this.Items.Clear();
                }
            }
        }
        
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // In DropDownList style, Space opens the list and is reported as handled.
            if(keyData == Keys.Space && this.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                this.editCombo1.DroppedDown = true;
                return true;
            }
            return base.ProcessDialogKey (keyData);
        }
       
        #endregion
               

        #region EditPanelControlBase Overrides
       
        public override void EditValue()
        {
            // Opens the list and moves to the next property when it closes; editable styles move
            // on at once.
            if(this.editCombo1.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                this.editCombo1.DroppedDown = true;
                this.editCombo1.DropDownClosed += new EventHandler(this.EditCombo_DropDownClosed);
            }
            else
            {
                this.SelectNextProperty();
            }
        }

        public override void EditProperty()
        {
            if (this.editCombo1.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                this.editCombo1.DroppedDown = true;
            }
            else
            {
                editCombo1.Focus();
            }
        }

        protected override void OnReadOnlyChanged()
        {
            // Only the inner combo box is disabled when read-only.
            editCombo1.Enabled = !ReadOnly;
        }
        
        public override void Save()
        {
            if (this.Context != null && this.Context.PropertyDescriptor != null)
            {
                try
                {
                    // An item already of the exact property type is stored as is; a subclass
                    // instance goes to the converter branch instead.
                    if(this.SelectedItem != null && this.SelectedItem.GetType() == Context.PropertyDescriptor.PropertyType)
                    {
                        this.Value = this.SelectedItem;
                        this.ValidationMessage = null;
                        this.IsValid = true;
                    }
                    else if(this.TypeConverter != null && this.TypeConverter.CanConvertFrom(Context, this.Context.PropertyDescriptor.PropertyType))
                    {
                        // Converts the selected item under CurrentUICulture; for editable styles a
                        // null result falls back to parsing the typed text when the converter
                        // accepts strings.
                        object convertedVal = this.TypeConverter.ConvertFrom(this.Context, System.Globalization.CultureInfo.CurrentUICulture, this.SelectedItem);
                        // we want to be able to handle user typed values if it is a list.
                        if(this.editCombo1.DropDownStyle != ComboBoxStyle.DropDownList && 
                            convertedVal == null && 
                            TypeConverter.CanConvertFrom(Context, typeof(string)))
                        {
                            convertedVal = TypeConverter.ConvertFromString(Context, this.editCombo1.Text);
                        }
                        this.Value = convertedVal;
                        this.ValidationMessage = null;
                        this.IsValid = true;
                    }
                    else
                    {
                        // With no usable item or converter, an empty string is stored and the
                        // validation state is left as it was.
                        this.Value = String.Empty;
                    }
                }
                catch(Exception ex)
                {
                    // Any failure, from conversion or from setting Value, becomes the validation
                    // message and marks the control invalid.
                    this.ValidationMessage = ex.Message;
                    this.IsValid = false;
                }
            }
        }

        public override void Load()
        {
            if (this.Context != null && this.Context.PropertyDescriptor != null)
            {
                try
                {
                    // Null or a value of the exact property type is selected directly; if no item
                    // matches, nothing ends up selected.
                    if (this.Value == null || this.Value.GetType() == Context.PropertyDescriptor.PropertyType)
                    {
                        this.SelectedItem = this.Value;
                    }
                    else if (this.TypeConverter != null && this.TypeConverter.CanConvertTo(Context, Context.PropertyDescriptor.PropertyType))
                    {
                        // Otherwise the converter turns the value into the property type under
                        // CurrentUICulture, and the result is selected.
                        this.SelectedItem = this.TypeConverter.ConvertTo(Context, System.Globalization.CultureInfo.CurrentUICulture, Value, this.Context.PropertyDescriptor.PropertyType);
                    }
                    else
                    {
                        this.SelectedItem = null;
                    }
                
                    // remove the last error item if there is one.
                    this.editCombo1.Items.Remove(this.errorItem);
                }
                catch(Exception ex)
                {
                    // On failure an item showing the exception message is added and selected, so
                    // the error is visible in the box itself.
                    this.errorItem = new Display<object>(ex, ex.Message);                    
                    this.editCombo1.Items.Add(this.errorItem);
                    this.SelectedItem = this.errorItem;
                }
            }
            else
            {
                this.SelectedItem = null;
            }
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }
        #endregion
   }
}
