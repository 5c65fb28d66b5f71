using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// A simple visual <see cref="Enum"/> with <see cref="FlagsAttribute"/> editor.
    /// </summary>
    public class FlagsEnumTypeEditor : UITypeEditor
    {
        /// <summary>
        /// A new list is built on each edit. It is kept in a field so that the handlers and
        /// GetValue can reach it.
        /// </summary>
        private ListView listView;

        /// <summary>
        /// Determines whether the ui is resizable.
        /// </summary>
        /// <returns>
        /// true if the UI for this editor is resizable; otherwise, false.
        /// </returns>
        public override bool IsDropDownResizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the editor.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.
        /// </param>
        /// <returns>
        /// Drop down style.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // NOTE:
            // change to UITypeEditorEditStyle.Modal to create a popup window 
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// EditValue is called to edit the value of the object. 
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <param name="provider">An <see cref="T:System.IServiceProvider"/> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider == null)
            {
                throw ER.NewArgumentNullException("provider");
            }

            // access the editor service
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider
                .GetService(typeof(IWindowsFormsEditorService));

            // If there is no editor service, no value, or the value is not a flags enum, the base
            // editor is used and the value is left unchanged.
            if (edSvc == null)
                return base.EditValue(context, provider, value);

            if (value == null)
                return base.EditValue(context, provider, value);

            // make sure that we are dealing with an enum
            Type enumType = value.GetType();
            if (!enumType.IsEnum)
                return base.EditValue(context, provider, value); // not an enum

            // make sure that we are dealing with a flags enum
            object[] attributes = enumType.GetCustomAttributes(typeof(FlagsAttribute), false);
            if (attributes == null || attributes.Length == 0)
                return base.EditValue(context, provider, value); // not a flags enum

            this.listView = new ListView();
            this.listView.CheckBoxes = true;
            this.listView.Columns.Add("EnumValues");
            this.listView.HeaderStyle = ColumnHeaderStyle.None;
            this.listView.View = System.Windows.Forms.View.Details;

            foreach (object enumValue in Enum.GetValues(enumType))
            {
                // The zero member is skipped because every value "contains" it. Values are read
                // as bits, whatever the underlying type of the enum.
                if (ToBits(enumValue) == 0)
                    continue;

                ListViewItem item = new ListViewItem(enumValue.ToString());
                item.Tag = enumValue;
                // evaluates whether a flag is set, may not work for enums containing enumvalues that are multiple flags or'd together
                item.Checked = (ToBits(value) & ToBits(enumValue)) == ToBits(enumValue);
                this.listView.Items.Add(item);
            }

            // make sure all of the items are visible and set the height
            this.listView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            // The 8 adds a margin beyond the content width of the column.
            this.listView.Width = this.listView.Columns[0].Width + 8;

            // The height is the row height times the item count plus 4, capped at 200 pixels. The
            // list scrolls beyond that.
            this.listView.Height = Math.Min(200, this.listView.Items.Count * this.listView.Items[0].Bounds.Height + 4);

            // Hook up the event handlers
            this.listView.GotFocus += new EventHandler(this.HandleGotFocus);
            this.listView.MouseDown += new MouseEventHandler(this.HandleMouseDown);
            this.listView.Resize += new EventHandler(this.ListBox_Resize);
            this.listView.ItemChecked += new ItemCheckedEventHandler(this.HandleItemChecked);
            this.listView.ItemCheck += new ItemCheckEventHandler(this.HandleItemCheck);

            // Do the drop down. This will block until the drop down is closed.
            edSvc.DropDownControl(this.listView);

            // unhook the event handlers
            this.listView.Resize -= new EventHandler(this.ListBox_Resize);
            this.listView.ItemChecked -= new ItemCheckedEventHandler(this.HandleItemChecked);
            this.listView.ItemCheck -= new ItemCheckEventHandler(this.HandleItemCheck);
            this.listView.GotFocus -= new EventHandler(this.HandleGotFocus);
            this.listView.MouseDown -= new MouseEventHandler(this.HandleMouseDown);

            // The result is rebuilt from the checked items only, so any bits of the original value
            // that have no listed member are dropped.
            int newValue = this.GetValue();

            // Returning the original object when nothing changed tells the caller there was no
            // edit. A changed result is returned as a boxed int, not as the enum type.
            if (newValue != unchecked((int)ToBits(value)))
            {
                return newValue;
            }

            return value;
        }

        /// <summary>
        /// Handles the ItemCheck event of the listView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ItemCheckEventArgs"/> instance containing the event data.</param>
        private void HandleItemCheck(object sender, ItemCheckEventArgs e)
        {
        }

        /// <summary>
        /// Handles the MouseDown event of the listView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Handles the GotFocus event of the listView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleGotFocus(object sender, EventArgs e)
        {
            // Select the first item
            if (this.listView.Items.Count > 0)
                this.listView.Items[0].Selected = true;
        }

        private int GetValue()
        {
            // The new value is the OR of the flags of all checked items. It is 0 if none are
            // checked.
            int newValue = 0;

            // Determine the new value based on which items are selected
            foreach (ListViewItem item in this.listView.Items)
            {
                if (item.Checked)
                    newValue |= unchecked((int)ToBits(item.Tag));
            }

            return newValue;
        }

        private static ulong ToBits(object value)
        {
            if (Type.GetTypeCode(value.GetType()) == TypeCode.UInt64)
                return Convert.ToUInt64(value);

            return unchecked((ulong)Convert.ToInt64(value));
        }

        /// <summary>
        /// Handles the ItemChecked event of the listView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ItemCheckedEventArgs"/> instance containing the event data.</param>
        private void HandleItemChecked(object sender, ItemCheckedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Resize event of the ListBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ListBox_Resize(object sender, EventArgs e)
        {
            // When the list gets sized, make sure that the item
            // takes up the full width of the list.
            ListView listbox = sender as ListView;

            // Keeps the single column as wide as the list's client area.
            listbox.Columns[0].Width = listbox.ClientSize.Width;
        }
    }
}
