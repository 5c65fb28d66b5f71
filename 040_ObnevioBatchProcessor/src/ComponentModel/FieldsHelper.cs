using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Helper class to assist with handling <see cref="FieldProperties"/>
    /// through the <see cref="BPItemDesigner"/> and <see cref="FieldValueStore"/>.
    /// </summary>
    [Obsolete]
    public static class FieldsHelper
    {
        /// <summary>
        /// Gets the names of the properties to add to the designer.
        /// </summary>
        /// <param name="fields">The fields to add.</param>
        /// <returns>The names of the properties to add based upon these field properties.</returns>
        public static IEnumerable<string> GetPropertyNames(params IEnumerable<FieldProperties>[] fields)
        {
            // Names come out in argument order, with duplicates kept when the same field appears
            // in more than one list.
            List<string> list = new List<string>();
            for (int i = 0; i < fields.Length; i++)
            {
                AddFieldNames(fields[i], list);
            }

            return list;
        }

        /// <summary>
        /// Adds the field names.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="names">The names.</param>
        private static void AddFieldNames(IEnumerable<FieldProperties> fields, List<string> names)
        {
            if (fields != null)
            {
                foreach (FieldProperties f in fields)
                {
                    // The "Field" prefix must stay in step with IdFromPropName, which strips it
                    // back off; for example, Id 12 becomes "Field12".
                    names.Add(String.Format("Field{0}", f.Id));
                }
            }
        }

        /// <summary>
        /// Converts from property name to field id.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The Field Id</returns>
        private static int IdFromPropName(string name)
        {
            // Throws when the rest of the name is not an integer, so only names made by
            // AddFieldNames should reach here.
            return Int32.Parse(name.Remove(0, "Field".Length));
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="fields">The fields.</param>
        /// <returns>The type of the property.</returns>
        public static Type GetPropertyType(string propertyName, params IEnumerable<FieldProperties>[] fields)
        {
            // Unknown ids fall back to the base FieldProperties type instead of throwing.
            FieldProperties f = FindField(propertyName, fields);
            if (f != null)
            {
                return f.GetType();
            }
            else
            {
                return typeof(FieldProperties);
            }
        }

        /// <summary>
        /// Finds the field.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="fields">The fields.</param>
        private static FieldProperties FindField(string propertyName, params IEnumerable<FieldProperties>[] fields)
        {
            return FindField(IdFromPropName(propertyName), fields);
        }

        /// <summary>
        /// Finds the field given an ID.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="fields">The fields.</param>
        /// <returns>The field.</returns>
        private static FieldProperties FindField(int id, params IEnumerable<FieldProperties>[] fields)
        {
            FieldProperties fieldProperties = null;
            // The loop stops after the first list that holds the id, so an earlier list wins over
            // a later one. Null lists are skipped by the overload below.
            for (int i = 0; i < fields.Length && fieldProperties == null; fieldProperties = FindField(id, fields[i]), i++)
                ;
            return fieldProperties;
        }

        /// <summary>
        /// Finds the field.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="fields">The fields.</param>
        private static FieldProperties FindField(int id, IEnumerable<FieldProperties> fields)
        {
            if (fields == null)
                return null;

            foreach (FieldProperties f in fields)
            {
                if (f.Id == id)
                    return f;
            }

            return null;
        }

        /// <summary>
        /// Gets the property attributes.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="fields">The fields.</param>
        public static Attribute[] GetPropertyAttributes(string property, params IEnumerable<FieldProperties>[] fields)
        {
            // Unlike GetPropertyType, this dereferences the field, so an unknown id throws here.
            FieldProperties f = FindField(property, fields);

            EditControlAttribute editControl = new EditControlAttribute();
            editControl.ShowInstructions = false;
            // Resolved by name so this assembly needs no reference to the UI assembly; GetType
            // returns null if that assembly cannot be loaded.
            editControl.ControlType = Type.GetType("Obnevio.BatchProcessor.UI.FieldEditControl, Obnevio.BatchProcessor.UI");
            editControl.ConstructorArguments = new object[] { f };
            editControl.UseDefaultEditControl = false;

            System.ComponentModel.DisplayNameAttribute displayName = new System.ComponentModel.DisplayNameAttribute(f.Name);

            // All field properties share sort weight 10.
            SortableAttribute sortable = new SortableAttribute(10);

            return new Attribute[] { editControl, displayName, sortable };
        }

        /// <summary>
        /// Indicates whether the value is valid for the specified property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        /// <param name="fields">The fields.</param>
        public static string ValidationError(string property, object value, params IEnumerable<FieldProperties>[] fields)
        {
            return String.Empty;
        }

        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        /// <param name="valueStore">The value store.</param>
        /// <param name="fields">The fields.</param>
        public static void SetValue(string property, object value, FieldValueStore valueStore, params IEnumerable<FieldProperties>[] fields)
        {
            FieldProperties f = FindField(property, fields);
            // The value must be an object array, or the cast throws InvalidCastException.
            valueStore[f.Name] = (object[])value;
        }

        /// <summary>
        /// Gets the value of the property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="valueStore">The value store.</param>
        /// <param name="fields">The fields.</param>
        public static object GetValue(string property, FieldValueStore valueStore, params IEnumerable<FieldProperties>[] fields)
        {
            FieldProperties f = FindField(property, fields);
            // Fields missing from the store read back as a one-element array holding the default,
            // which matches the shape SetValue stores.
            if (valueStore.ContainsField(f.Name))
                return (object[])valueStore[f.Name];
            else
                return new object[] { f.DefaultValue };
        }

        /// <summary>
        /// Sets the default values.
        /// </summary>
        /// <param name="valueStore">The value store.</param>
        /// <param name="fields">The fields.</param>
        public static void SetDefaultValues(FieldValueStore valueStore, params IEnumerable<FieldProperties>[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                SetDefaultValues(valueStore, fields[i]);
            }
        }

        /// <summary>
        /// Sets the default values.
        /// </summary>
        /// <param name="valueStore">The value store.</param>
        /// <param name="fields">The fields.</param>
        public static void SetDefaultValues(FieldValueStore valueStore, IEnumerable<FieldProperties> fields)
        {
            // Fields with a null default are left out, so the store keeps any value it already had
            // for them. A null list throws here, unlike in AddFieldNames.
            foreach (FieldProperties f in fields)
            {
                if (f.DefaultValue != null)
                {
                    valueStore[f.Name] = new object[] { f.DefaultValue };
                }
            }
        }
    }
}
