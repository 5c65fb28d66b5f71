/*
 * Builds the ordered list of field models that a fields viewer shows for a template's fields plus
 * any additional fields. CreateFieldModels first refreshes each verb's visibility and collects,
 * per field name, the image keys of visible verbs. It then turns every field into a FieldModel
 * through CreateFieldModel, which fills in the type, tooltip text, regex, read-only and hidden
 * flags, labels and stored values. Each model is paired with its group id and rank, and
 * OrderGroups sorts the pairs by rank, pulling each group's members together at the position of
 * its lowest-ranked field.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Models;
using Obnevio.Globalization;
using LfCalendar = Obnevio.Globalization.LfCalendar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Obnevio.BatchProcessor.UI
{
    using ComponentModel = Obnevio.ComponentModel;
    using FieldType = Obnevio.FieldsViewer.FieldType;

    internal static class QFFieldModels
    {
        public static IEnumerable<IFieldModel> CreateFieldModels(BPFields fields,
                                                                 IFieldVerbDesigner verbDesigner,
                                                                 IFieldItemDesigner fieldItemDesigner)
        {
            // Keyed by field name, each list holds the image keys of visible verbs whose context
            // field has that name, in verb order; duplicate keys are kept.
            Dictionary<string, List<string>> fieldLabels = new Dictionary<string, List<string>>();

            foreach (var verb in verbDesigner.Verbs)
            {
                var verbUpdateArgs = verb.RequestUpdate();
                // Visibility is overwritten only when the update reports a change; otherwise the
                // verb keeps its current Visible value for the check below.
                if (verbUpdateArgs.VisibleChanged) { verb.Visible = verbUpdateArgs.Visible; }
                if (verb.Visible)
                {
                    if (!fieldLabels.ContainsKey(verb.Context.Field.Name))
                    {
                        fieldLabels[verb.Context.Field.Name] = new List<string>();
                    }
                    fieldLabels[verb.Context.Field.Name].Add(verb.ImageKey);
                }
            }

            if (fields == null) { throw new ArgumentNullException("fields"); }

            List<FieldGroup> fieldGroups = new List<FieldGroup>();
            foreach (FieldProperties field in fields.Template.Fields)
            {
                var fieldDesign = fields.GetFieldDesign(field, false);
                // Unranked fields get int.MaxValue so they sort after every ranked field; because
                // OrderBy is stable, they keep loop order among themselves.
                int fieldIndex = fieldDesign.Rank.HasValue ? fieldDesign.Rank.Value : int.MaxValue;
                fieldGroups.Add(new FieldGroup(field.GroupId, fieldIndex,
                                               CreateFieldModel(field, fields.FieldValueStore, fieldLabels, fieldDesign, fieldItemDesigner)));
            }

            // Additional fields are appended after the template fields, so at equal rank they come
            // out after them.
            foreach (FieldProperties field in fields.AdditionalFields)
            {
                var fieldDesign = fields.GetFieldDesign(field, false);
                int fieldIndex = fieldDesign.Rank.HasValue ? fieldDesign.Rank.Value : int.MaxValue;
                fieldGroups.Add(new FieldGroup(field.GroupId, fieldIndex,
                                               CreateFieldModel(field, fields.FieldValueStore, fieldLabels, fields.GetFieldDesign(field, false), fieldItemDesigner)));
            }

            return OrderGroups(fieldGroups);
        }

        private static IEnumerable<IFieldModel> OrderGroups(IEnumerable<FieldGroup> fieldGroups)
        {
            // If any of the field groups is part, order by rank of first fields in group, orderd by group rank, others by rank

            if (fieldGroups.Any(g => g.GroupId > 0))
            {
                // With groups present, fields are walked in rank order. An ungrouped field is
                // emitted in place, while the first member reached of a group emits the whole
                // group by rank and marks it seen. Example: A(group 0, rank 1), B(group 5, rank
                // 2), C(group 0, rank 3), D(group 5, rank 4) gives A, B, D, C, and D is skipped
                // when reached later.
                List<IFieldModel> fieldModels = new List<IFieldModel>();
                HashSet<string> seenFields = new HashSet<string>();

                var sortedFields = fieldGroups.OrderBy(f => f.FieldIndex);
                foreach (var g in sortedFields)
                {
                    // Only group members are recorded in seenFields, so an ungrouped name that
                    // occurs twice is emitted twice.
                    if (!seenFields.Contains(g.FieldModel.FieldName))
                    {
                        if (g.GroupId == 0)
                        {
                            fieldModels.Add(g.FieldModel);
                        }
                        else
                        {
                            // Members are collected by GroupId across all entries, so a group
                            // stays contiguous even when other fields rank between its members.
                            var fields = fieldGroups.Where(g2 => g2.GroupId == g.GroupId).OrderBy(o => o.FieldIndex);
                            foreach (var group in fields)
                            {
                                seenFields.Add(group.FieldModel.FieldName);
                                fieldModels.Add(group.FieldModel);
                            }
                        }
                    }
                }

                return fieldModels;
            }
            else
            {
                // Without any grouped field this is a plain stable sort by rank, evaluated lazily
                // when the caller enumerates it.
                return fieldGroups.OrderBy(f => f.FieldIndex).Select(g => g.FieldModel);
            }
        }

        /// <summary>
        /// Copies the template properties onto a new FieldModel and adds the per-field labels and
        /// values gathered earlier; AllowNonListItems is always true.
        /// </summary>
        private static FieldModel CreateFieldModel(FieldProperties fieldProp, FieldValueStore fvStore,
                                                   IDictionary<string, List<string>> fieldLabels,
                                                   BPFieldDesign fieldDesign, IFieldItemDesigner fieldItemDesigner)
        {
            FieldModel fieldModel = new FieldModel();
            fieldModel.FieldName = fieldProp.Name;
            fieldModel.FieldType = ConvertToFieldType(fieldProp.Type);
            fieldModel.IsList = fieldProp.Type == ComponentModel.FieldType.ListValue;
            // Multi-value entry is offered only for ungrouped fields, so a multi-valued field
            // inside a group is shown as single-valued.
            fieldModel.IsMultiValued = fieldProp.IsMultiValued && (fieldProp.GroupId == 0);
            fieldModel.Description = GenerateDescription(fieldProp, fieldDesign);
            fieldModel.GroupId = fieldProp.GroupId;
            fieldModel.GroupName = fieldProp.GroupName;
            fieldModel.RegEx = GetRegEx(fieldProp.Type, fieldDesign);
            fieldModel.Size = fieldProp.Size;
            // A supplied item designer decides the read-only and hidden flags; without one, the
            // design's effective flags are used.
            fieldModel.IsReadOnly = fieldItemDesigner != null ? fieldItemDesigner.IsFieldReadOnly(fieldProp) : fieldDesign.IsReadOnlyEffective;
            fieldModel.IsHidden = fieldItemDesigner != null ? fieldItemDesigner.IsFieldHidden(fieldProp) : fieldDesign.IsHiddenEffective;
            fieldModel.AllowNonListItems = true;

            // Fields with no visible verb leave Labels unset rather than setting an empty array.
            if (fieldLabels.ContainsKey(fieldProp.Name))
            {
                fieldModel.Labels = fieldLabels[fieldProp.Name].ToArray();
            }

            // FieldValues is likewise left unset when the store holds nothing for this name.
            if (fvStore.ContainsField(fieldProp.Name))
            {
                fieldModel.FieldValues = fvStore[fieldProp.Name];
            }

            return fieldModel;
        }

        /// <summary>
        /// Builds the tooltip as lines: a type line marked required and/or multivalued, then lines
        /// for width, format or value constraint depending on the field type.
        /// </summary>
        private static string GenerateDescription(FieldProperties fieldProp, BPFieldDesign fieldDesign)
        {
            // Any exception while formatting results in an empty description instead of failing
            // the whole model build.
            try
            {
                StringBuilder sb = new StringBuilder();
                string fieldType = string.Format(Resources.FieldToolTip_Type, Obnevio.AttributeHelper.GetDisplayName(fieldProp.Type));
                // When both flags hold, the Required mark is wrapped first and the Multivalued
                // mark second, giving the same text as applying the two single-flag branches in
                // turn.
                if (fieldProp.IsMultiValued && fieldDesign.IsRequiredEffective)
                {
                    fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Required);
                    fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Multivalued);
                }
                else if (fieldDesign.IsRequiredEffective)
                {
                    fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Required);
                }
                else if (fieldProp.IsMultiValued)
                {
                    fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Multivalued);
                }
                sb.AppendLine(fieldType);

                switch (fieldProp.Type)
                {
                    case ComponentModel.FieldType.Alpha:
                    case ComponentModel.FieldType.ListValue:
                        // Only Alpha and ListValue show a width, and only they show the design
                        // regex as a format line, although GetRegEx applies that regex to other
                        // non-date types too.
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Width, fieldProp.Size));
                        if (!string.IsNullOrEmpty(fieldDesign.EffectiveRegex))
                        {
                            sb.AppendLine(string.Format(Resources.FieldToolTip_Format, fieldDesign.EffectiveRegex));
                        }
                        break;
                    case ComponentModel.FieldType.Date:
                        // Date and DateTime get both a calendar mask and a constraint line, while
                        // Time gets only its mask.
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Format, LfCalendar.GetDateMask()));
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateConstraint));
                        break;
                    case ComponentModel.FieldType.Time:
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Format, LfCalendar.GetTimeMask()));
                        break;
                    case ComponentModel.FieldType.DateTime:
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Format, LfCalendar.GetDateTimeMask()));
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateTimeConstraint));
                        break;
                    case ComponentModel.FieldType.Number:
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_NumericConstraint));
                        break;
                    case ComponentModel.FieldType.Long:
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_IntegerConstraint));
                        break;
                    case ComponentModel.FieldType.LargeInteger:
                        sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_LongIntegerConstraint));
                        break;
                }

                // Removes the two characters of the line break that the last AppendLine added;
                // with nothing beyond that, the method returns an empty string.
                if (sb.Length > 2) { return (sb.ToString(0, sb.Length - 2)); }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Date, DateTime and Time always use the calendar masks and ignore the design. Every other
        /// type takes the design's EffectiveRegex, or an empty string when no design is given.
        /// </summary>
        private static string GetRegEx(ComponentModel.FieldType fieldType, BPFieldDesign design)
        {
            string regEx = string.Empty;

            switch (fieldType)
            {
                case ComponentModel.FieldType.Date:
                    regEx = LfCalendar.GetDateMask();
                    break;
                case ComponentModel.FieldType.DateTime:
                    regEx = LfCalendar.GetDateTimeMask();
                    break;
                case ComponentModel.FieldType.Time:
                    regEx = LfCalendar.GetTimeMask();
                    break;
                default:
                    if (design != null)
                    {
                        regEx = design.EffectiveRegex;
                    }
                    break;
            }

            return regEx;
        }

        /// <summary>
        /// Pairs a field model with its group id and sort rank for OrderGroups; the values are set
        /// only in the constructor.
        /// </summary>
        private class FieldGroup
        {
            public int GroupId { get; private set; }
            public int FieldIndex { get; private set; }
            public IFieldModel FieldModel { get; private set; }

            public FieldGroup(int groupId, int fieldIndex, IFieldModel fieldModel) { GroupId = groupId; FieldIndex = fieldIndex; FieldModel = fieldModel; }
        }

        /// <summary>
        /// Maps the template field type to the viewer's type. ListValue becomes Alpha (list
        /// handling comes from IsList), DocPointer becomes DocId, and any unlisted type falls back
        /// to Alpha.
        /// </summary>
        private static FieldType ConvertToFieldType(ComponentModel.FieldType type)
        {
            FieldType entryFieldType;

            switch (type)
            {
                case ComponentModel.FieldType.DocPointer:
                    entryFieldType = FieldType.DocId;
                    break;
                case ComponentModel.FieldType.Date:
                    entryFieldType = FieldType.Date;
                    break;
                case ComponentModel.FieldType.DateTime:
                    entryFieldType = FieldType.DateTime;
                    break;
                case ComponentModel.FieldType.ListValue:
                    entryFieldType = FieldType.Alpha;
                    break;
                case ComponentModel.FieldType.LargeInteger:
                    entryFieldType = FieldType.LongInteger;
                    break;
                case ComponentModel.FieldType.Number:
                    entryFieldType = FieldType.Float;
                    break;
                case ComponentModel.FieldType.Long:
                    entryFieldType = FieldType.Integer;
                    break;
                case ComponentModel.FieldType.Alpha:
                    entryFieldType = FieldType.Alpha;
                    break;
                case ComponentModel.FieldType.Time:
                    entryFieldType = FieldType.Time;
                    break;
                default:
                    entryFieldType = FieldType.Alpha;
                    break;
            }
            return entryFieldType;
        }
    }
}
