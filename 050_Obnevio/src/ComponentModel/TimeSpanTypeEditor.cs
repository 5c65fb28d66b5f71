namespace Obnevio.ComponentModel
{
    using System;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    // A TimeSpan editor
    /// <summary>
    /// Allows the user to edit time span values.
    /// </summary>
    public class TimeSpanTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Handles the UI for editing time spans.
        /// </summary>
        /// <param name="context">The ITypeDescriptorContext for this object.</param>
        /// <param name="provider">The IServiceProvider for this object.</param>
        /// <param name="value">The time span value to edit.</param>
        /// <returns>The new value.</returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the designer editor service no dialog can be shown, so the base behavior is
            // used.
            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (svc == null)
                return base.EditValue(context, provider, value);

            // The read-only service is optional; when it is absent the editor allows editing.
            IReadOnlyService readonlyService = (IReadOnlyService)provider.GetService(typeof(IReadOnlyService));

            // Uses the TimeSpanEditor form to edit the value.
            if (value != null)
            {
                Obnevio.UI.TimeSpanEditor editor = new Obnevio.UI.TimeSpanEditor();
                editor.ReadOnly = readonlyService != null && readonlyService.ReadOnly;
                Type valueType = value.GetType();

                // Other value types open the dialog with its default span.
                if (valueType == typeof(TimeSpan))
                    editor.TimeSpan = (TimeSpan)value;
                else if (valueType == typeof(LfTimeSpan))
                    editor.TimeSpan = ((LfTimeSpan)value).TimeSpan;
                if (svc.ShowDialog(editor) == System.Windows.Forms.DialogResult.OK)
                {
                    if (valueType == typeof(TimeSpan))
                    {
                        return editor.TimeSpan;
                    }
                    else if (valueType == typeof(LfTimeSpan))
                    {
                        // The value is rebuilt from the span text so the result keeps the original
                        // type.
                        return new LfTimeSpan(editor.TimeSpan.ToString());
                    }
                    else if (valueType.FullName == "Obnevio.Workflow.Xsd.LfTimeSpan")
                    {
                        // This type is matched by name and built by reflection because it is not
                        // referenced here.
                        return value.GetType().InvokeMember("LfTimeSpan", System.Reflection.BindingFlags.CreateInstance, null, value, new object[] { editor.TimeSpan.ToString() });
                    }
                    else
                    {
                        // Unknown types are returned unchanged even after OK.
                        return value;
                    }
                }
                else
                    return value;
            }

            // A null value is never edited and stays null.
            return null;
        }

        /// <summary>
        /// Gets the UITypeEditorEditStyle for this object.
        /// </summary>
        /// <param name="context">The ITypeDescriptorContext for the object.</param>
        /// <returns>Returns UITypeEditorEditStyle.Modal.</returns>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that opens the dialog.
            return UITypeEditorEditStyle.Modal;
        }
    }
}
