using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>Helpers over the values of template fields.</summary>
    public static class FieldValueUtility
    {
        /// <summary>
        /// The values of the template's form fields that a form-field list query needs, by field
        /// name: the new value for the updated field, the stored values for the others. For a
        /// multi-valued field with an index, the value of that row; fields without a value are left out.
        /// </summary>
        public static Dictionary<string, object> CollectFormFieldData(FieldValueStore fieldStore, TemplateProperties template, FieldProperties updatedField, object[] fieldValue, int index)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (template == null)
                return data;
            foreach (FieldProperties field in template.Fields)
            {
                if (!field.IsFormField)
                    continue;
                object[] values = updatedField != null && field.Id == updatedField.Id ? fieldValue : fieldStore == null ? null : fieldStore[field.Name];
                if (values == null || values.Length == 0)
                    continue;
                if (field.IsMultiValued && index >= 0)
                {
                    if (index < values.Length && values[index] != null)
                        data[field.Name] = values[index];
                }
                else
                    data[field.Name] = values;
            }
            return data;
        }
    }
}
