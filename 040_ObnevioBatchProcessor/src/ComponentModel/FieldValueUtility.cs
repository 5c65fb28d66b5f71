using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>Helpers over the values of template fields.</summary>
    public static class FieldValueUtility
    {
        /// <summary>
        /// Whether two values of a field differ: in their count or in a value at the same place.
        /// No value and an empty one (a null or empty array, a null or empty text) count as the same.
        /// </summary>
        /// <summary>
        /// Whether a field value holds nothing: no values, or only null and empty texts.
        /// </summary>
        public static bool IsEmpty(object[] values)
        {
            if (values != null)
                foreach (object value in values)
                    if (value != null && value as string != String.Empty)
                        return false;
            return true;
        }

        public static bool FieldValueDiffers(object[] first, object[] second)

        {
            int count = first == null ? 0 : first.Length;
            if (count != (second == null ? 0 : second.Length))
                return true;
            for (int i = 0; i < count; i++)
            {
                object a = first[i] as string == String.Empty ? null : first[i];
                object b = second[i] as string == String.Empty ? null : second[i];
                if (!Equals(a, b))
                    return true;
            }
            return false;
        }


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
