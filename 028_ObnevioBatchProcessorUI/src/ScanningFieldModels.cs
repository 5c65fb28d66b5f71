/*
 * Turns a BPFields template and its value store into field models for the viewer. Each template
 * field is converted with its type, list settings, description, format mask, group and current
 * values. The models are then reordered so every table group appears together at the position of
 * its first member. Along the way the class records a display-name-to-name map for callers. The
 * MaxDropDownLength option is read on the first call and cached for the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Models;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Generate IFieldModels from BPFields.
    /// </summary>
    internal class ScanningFieldModels
    {        
        /// <summary>
        /// The option is read before the null check, so it is loaded even when fields is null and
        /// an ArgumentNullException follows. The -1 sentinel means it is read only once per
        /// instance.
        /// </summary>
        public IEnumerable<IFieldModel> CreateFieldModels(BPFields fields)
        {
            if (maxDropDownLength == -1)
            {
                var bpOptionsEx = BPManager.Instance.Options as IBPOptionsEx;
                maxDropDownLength = bpOptionsEx.GetOption<int>("MaxDropDownLength");
            }
            if(fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            // Each model is tagged with its group id and template index so OrderGroups can rebuild
            // the order.
            var fieldGroups = new List<FieldGroup>();
            var index = 0;
            foreach (var field in fields.Template.Fields)
            {
                fieldGroups.Add(new FieldGroup(field.GroupId, index++, CreateFieldModel(field, fields.FieldValueStore)));
            }
            return OrderGroups(fieldGroups);
        }

        public Dictionary<string, string> GetFieldNamePairs()
        {
            return fieldNamePairs;
        }

        /// <summary>
        /// Example: A(group 1, index 0), B(ungrouped, 1), C(group 1, 2). At A, all group 1 members
        /// are added in index order (A, C) and indices {0, 2} are tracked. B is added, and C is
        /// skipped, giving {A, C, B}. Ungrouped fields need no tracking because each index occurs
        /// once.
        /// </summary>
        private IEnumerable<IFieldModel> OrderGroups(IEnumerable<FieldGroup> fieldGroups)
        {
            //Grouped fields are saved in different order. Reorder them so grouped fields display
            // next to each other.
            //Example from fields collection: {A, B, C, D, E} where fields A, C, D are a Table Group. Desired
            // order is {A, C, D, B, E}.
            if (fieldGroups.Any(g => g.GroupId > 0))
            {
                var fieldModels = new List<IFieldModel>();
                var indexTracker = new HashSet<int>();

                foreach (var group in fieldGroups)
                {
                    if (indexTracker.Contains(group.FieldIndex))
                    {
                        //This field has already been added into the IFieldModels 
                        // list because it was a grouped field.
                        continue;
                    }

                    if(group.GroupId == 0)
                    {
                        //This field is not grouped, add the field to the IFieldModels and
                        // move on to the next field. 
                        fieldModels.Add(group.FieldModel);
                        continue;
                    }

                    //This is a group field, add all the fields from the group into the IFieldModel
                    // list in the order they occur in the template. Add field indices to 'indexTracker'
                    // to prevent a group from appearing more than once.
                    foreach (var f in fieldGroups
                        .Where(g => g.GroupId == group.GroupId)
                        .OrderBy(o => o.FieldIndex))
                    {
                        indexTracker.Add(f.FieldIndex);
                        fieldModels.Add(f.FieldModel);
                    }
                }
                // The grouped path returns a filled list; the ungrouped path returns a deferred
                // Select over the same entries.
                return fieldModels;
            }
            else
            {
                //There are no groups.
                return fieldGroups.Select(g => g.FieldModel);
            }
        }
        // This is a key part of this class. Creates an IFieldModel from
        // a FieldProperties and FieldValues.
        private FieldModel CreateFieldModel(Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProp, FieldValueStore fvStore)
        {
            FieldModel fieldModel = new FieldModel();

            // A display name already present, including one stored by an earlier call on this
            // instance, is overwritten, since the dictionary is never cleared.
            fieldNamePairs[fieldProp.DisplayName] = fieldProp.Name;

            fieldModel.FieldName = fieldProp.DisplayName;
            // A TypedList maps to ALPHA but is flagged as a list, and only list fields refuse
            // values that are not list items.
            fieldModel.FieldType = ConvertToFieldType(fieldProp.Type);
            fieldModel.IsList = (fieldProp.Type == Obnevio.ComponentModel.FieldType.TypedList);
            fieldModel.AllowNonListItems = !fieldModel.IsList;
            // Grouped fields are never shown as multi-valued even when the property says so.
            fieldModel.IsMultiValued = (fieldProp.IsMultiValued && fieldProp.GroupId == 0); 
            fieldModel.Description = GenerateDescription(fieldProp);
            fieldModel.GroupId = fieldProp.GroupId;
            fieldModel.GroupName = fieldProp.GroupName;
            fieldModel.RegEx = GetRegEx(fieldProp);
            fieldModel.Size = fieldProp.Size;
            if (fieldModel.IsList)
            {
                // The cached drop-down limit applies only to list fields.
                fieldModel.MaxListItems = maxDropDownLength;
            }

            // Set the FieldValues.
            if (fvStore.ContainsField(fieldProp.Name))
            {
                // When the store has no entry for the field's internal name, FieldValues keeps the
                // model's default.
                fieldModel.FieldValues = fvStore[fieldProp.Name];
            }

            return fieldModel;
        }

        #region Helper methods 

        /// <summary>
        /// Builds a multi-line tooltip. The first line is the type, with Required and then
        /// Multivalued appended. Then come width and format for text and list types, the calendar
        /// mask for date and time types, and constraint text where defined. The final two
        /// characters, the trailing line break that AppendLine adds on Windows, are cut off. Any
        /// exception, or a result of two characters or fewer, gives an empty string.
        /// </summary>
        private string GenerateDescription(Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProp)
        {
            try
            {
                StringBuilder description = new StringBuilder();
                string type = string.Format(Resources.FieldToolTip_Type, Obnevio.AttributeHelper.GetDisplayName(fieldProp.Type));

                if (fieldProp.IsMultiValued && fieldProp.IsRequired)
                {
                    type = string.Format(Resources.FieldToolTip_TypeMask, type, Resources.FieldToolTip_Required);
                    type = string.Format(Resources.FieldToolTip_TypeMask, type, Resources.FieldToolTip_Multivalued);
                }
                else if (fieldProp.IsRequired)
                    type = string.Format(Resources.FieldToolTip_TypeMask, type, Resources.FieldToolTip_Required);
                else if (fieldProp.IsMultiValued)
                    type = string.Format(Resources.FieldToolTip_TypeMask, type, Resources.FieldToolTip_Multivalued);

                description.AppendLine(type);

                string format = string.Empty;

                switch (fieldProp.Type)
                {
                    case Obnevio.ComponentModel.FieldType.Alpha:
                    case Obnevio.ComponentModel.FieldType.TypedList:
                        description.AppendLine(string.Format(Resources.FieldToolTip_Width, fieldProp.Size));

                        if (!string.IsNullOrEmpty(fieldProp.Regex))
                            description.AppendLine(string.Format(Resources.FieldToolTip_Format, fieldProp.Regex));

                        break;
                    case Obnevio.ComponentModel.FieldType.Date:
                        description.AppendLine(format + string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetDateMask()));
                        description.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateConstraint));
                        break;
                    case Obnevio.ComponentModel.FieldType.Time:
                        description.AppendLine(format + string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetTimeMask()));
                        break;
                    case Obnevio.ComponentModel.FieldType.DateTime:
                        description.AppendLine(format + string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetDateTimeMask()));
                        description.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateTimeConstraint));
                        break;
                    case Obnevio.ComponentModel.FieldType.Numeric:
                        description.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_NumericConstraint));
                        break;
                    case Obnevio.ComponentModel.FieldType.Integer:
                        description.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_IntegerConstraint));
                        break;
                    case Obnevio.ComponentModel.FieldType.LongInteger:
                        description.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_LongIntegerConstraint));
                        break;
                    default:
                        break;
                }
                if (description.Length > 2)
                {
                    return description.ToString(0, description.Length - 2);
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Date, DateTime and Time fields use the current calendar's mask instead of the field's
        /// own regex; every other type uses the field's regex.
        /// </summary>
        private string GetRegEx(Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProp)
        {
            string returnValue;
            switch (fieldProp.Type)
            {
                case Obnevio.ComponentModel.FieldType.Date:
                    returnValue = LfCalendar.CurrentLfCalendar.GetDateMask();
                    break;
                case Obnevio.ComponentModel.FieldType.DateTime:
                    returnValue = LfCalendar.CurrentLfCalendar.GetDateTimeMask();
                    break;
                case Obnevio.ComponentModel.FieldType.Time:
                    returnValue = LfCalendar.CurrentLfCalendar.GetTimeMask();
                    break;
                default:
                    returnValue = fieldProp.Regex;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// TypedList, Alpha and any type not listed map to ALPHA.
        /// </summary>
        private Obnevio.FieldsViewer.FieldType ConvertToFieldType(Obnevio.ComponentModel.FieldType type)
        {
            switch (type)
            {
                case Obnevio.ComponentModel.FieldType.Numeric:
                    return Obnevio.FieldsViewer.FieldType.NUMERIC;
                case Obnevio.ComponentModel.FieldType.Date:
                    return Obnevio.FieldsViewer.FieldType.DATE;
                case Obnevio.ComponentModel.FieldType.DateTime:
                    return Obnevio.FieldsViewer.FieldType.DATETIME;
                case Obnevio.ComponentModel.FieldType.TypedList:
                    return Obnevio.FieldsViewer.FieldType.ALPHA;
                case Obnevio.ComponentModel.FieldType.LongInteger:
                    return Obnevio.FieldsViewer.FieldType.LONGINTEGER;
                case Obnevio.ComponentModel.FieldType.Currency:
                    return Obnevio.FieldsViewer.FieldType.CURRENCY;
                case Obnevio.ComponentModel.FieldType.Integer:
                    return Obnevio.FieldsViewer.FieldType.INTEGER; 
                case Obnevio.ComponentModel.FieldType.Alpha:
                    return Obnevio.FieldsViewer.FieldType.ALPHA;
                case Obnevio.ComponentModel.FieldType.Time:
                    return Obnevio.FieldsViewer.FieldType.TIME;
                default:
                    return Obnevio.FieldsViewer.FieldType.ALPHA;
            }
        }
        #endregion Helper methods
        #region Private Fields
        /// <summary>
        /// The value -1 means the option has not been read yet.
        /// </summary>
        private int maxDropDownLength = -1;
        /// <summary>
        /// Display name to internal name. GetFieldNamePairs returns this same dictionary, so it
        /// reflects later calls.
        /// </summary>
        private Dictionary<string, string> fieldNamePairs = new Dictionary<string, string>();
        #endregion Private Fields

        /// <summary>
        /// Pairs a model with its group id, where 0 means ungrouped, and its position in the
        /// template.
        /// </summary>
        private class FieldGroup
        {
            public FieldGroup(int groupId, int fieldIndex, IFieldModel fieldModel)
            {
                this.GroupId = groupId;
                this.FieldModel = fieldModel;
                this.FieldIndex = fieldIndex;
            }
            public int GroupId { get; private set; }
            public int FieldIndex { get; private set; }
            public IFieldModel FieldModel { get; private set; }
        }
    }
}
