/*
 * Base for conditions whose behaviour depends on a chosen ConditionOperator. The operator decides
 * how many right-hand values the condition takes (ValueFormat) and which validation routine checks
 * the Value list. Subclasses narrow the allowed operators through SupportsOperator, can give
 * operators display aliases, and handle the Custom operators through CustomFormat and
 * OnValidateCustom. A new instance starts with operator None, which has no value format and fails
 * validation until a real operator is set. A value counts as missing when it is null or an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public abstract class OperatorCondition : ConditionEx
    {

        public OperatorCondition()
        {
            OperatorValue = ConditionOperator.None;
        }

        /// <summary>
        /// Hidden from property grids at this level; ProcessTokenCondition overrides it as
        /// browsable again so the token can be picked.
        /// </summary>
        [Browsable(false)]
        public override object IndexValue
        {
            get
            {
                return base.IndexValue;
            }
            set
            {
                base.IndexValue = value;
            }
        }

        /// <summary>
        /// The converter attribute is the only reason for this override; get and set pass straight
        /// through to the base.
        /// </summary>
        [TypeConverter(typeof(ConditionOperatorTypeConverter))]
        public override object OperatorValue
        {
            get
            {
                return base.OperatorValue;
            }
            set
            {
                base.OperatorValue = value;
            }
        }

        /// <summary>
        /// Every operator is allowed by default; subclasses return false for operators that do not
        /// fit their data, and TokenCondition.ResetOperatorValue relies on that when picking a
        /// default.
        /// </summary>
        public virtual bool SupportsOperator(ConditionOperator op)
        {
            return true;
        }

        /// <summary>
        /// By default no operator has an alias; an override that returns true here should also
        /// supply the text from AliasName.
        /// </summary>
        public virtual bool SupportsAlias(ConditionOperator op)
        {
            return false;
        }

        public virtual string AliasName(ConditionOperator op)
        {
            return string.Empty;
        }

        /// <summary>
        /// Computed from the current operator on every read rather than stored, so it changes as
        /// soon as OperatorValue is set.
        /// </summary>
        public override ValueFormat ValueFormat
        {
            get
            {
                return GetFormatFromOperator();
            }
        }

        private ValueFormat GetFormatFromOperator()
        {
            // The unboxing cast requires OperatorValue to hold a ConditionOperator.
            ConditionOperator operatorValue = (ConditionOperator)OperatorValue;

            switch (operatorValue)
            {
                // Operators that test the token on its own take no right-hand value.
                case ConditionOperator.None:
                case ConditionOperator.IsEmpty:
                case ConditionOperator.IsNotEmpty:
                case ConditionOperator.HasChanged:
                    return ValueFormat.None;
                case ConditionOperator.Equal:
                case ConditionOperator.NotEqual:
                case ConditionOperator.GreaterThan:
                case ConditionOperator.GreaterThanEqual:
                case ConditionOperator.LessThan:
                case ConditionOperator.LessThanEqual:
                case ConditionOperator.Contains:
                case ConditionOperator.NotContains:
                case ConditionOperator.StartsWith:
                case ConditionOperator.EndsWith:
                case ConditionOperator.MatchRegex:
                case ConditionOperator.DoesNotMatchRegex:
                    return ValueFormat.Single;
                // Between and NotBetween take exactly two values; In and NotIn take a list of any
                // length.
                case ConditionOperator.Between:
                case ConditionOperator.NotBetween:
                    return ValueFormat.Pair;
                case ConditionOperator.In:
                case ConditionOperator.NotIn:
                    return ValueFormat.List;
                // Custom operators defer to CustomFormat, which reports None unless a subclass
                // overrides it.
                case ConditionOperator.Custom:
                case ConditionOperator.Custom1:
                case ConditionOperator.Custom2:
                case ConditionOperator.Custom3:
                case ConditionOperator.Custom4:
                    return CustomFormat(operatorValue);
                default:
                    return ValueFormat.None;
            }
        }

        protected virtual ValueFormat CustomFormat(ConditionOperator customOp)
        {
            return ValueFormat.None;
        }

        /// <summary>
        /// Typed view of OperatorValue, used by the validation switch and by subclasses.
        /// </summary>
        protected virtual ConditionOperator ConditionOperatorValue
        {
            get
            {
                return (ConditionOperator)OperatorValue;
            }
        }

        protected override void OnInitialize(IServiceProvider provider, bool designMode)
        {
            base.OnInitialize(provider, designMode);
        }

        /// <summary>
        /// Picks the validation routine from the operator. MatchRegex, DoesNotMatchRegex and
        /// HasChanged have no case here and reach the base validation through default. Each routine
        /// appends to errors and returns false on failure.
        /// </summary>
        protected override bool OnValidate(IList<ConditionValidationError> errors)
        {
            switch (ConditionOperatorValue)
            {
                case ConditionOperator.None:
                    return OnValidateNone(errors);
                case ConditionOperator.Equal:
                case ConditionOperator.NotEqual:
                case ConditionOperator.GreaterThan:
                case ConditionOperator.GreaterThanEqual:
                case ConditionOperator.LessThan:
                case ConditionOperator.LessThanEqual:
                case ConditionOperator.Contains:
                case ConditionOperator.NotContains:
                case ConditionOperator.StartsWith:
                case ConditionOperator.EndsWith:
                    return OnValidateSingleValue(errors);
                case ConditionOperator.Between:
                case ConditionOperator.NotBetween:
                    return OnValidateBetweenValues(errors);
                case ConditionOperator.In:
                case ConditionOperator.NotIn:
                    return OnValidateListValues(errors);
                // Empty-test operators take no value, so OnValidateEmptyValue accepts them by
                // default.
                case ConditionOperator.IsEmpty:
                case ConditionOperator.IsNotEmpty:
                    return OnValidateEmptyValue(errors);
                case ConditionOperator.Custom:
                case ConditionOperator.Custom1:
                case ConditionOperator.Custom2:
                case ConditionOperator.Custom3:
                case ConditionOperator.Custom4:
                    return OnValidateCustom(errors);
                default:
                    return base.OnValidate(errors);
            }
        }

        protected virtual bool OnValidateCustom(IList<ConditionValidationError> errors)
        {
            return true;
        }

        /// <summary>
        /// Needs a non-null list whose first item is not empty; later items are not checked.
        /// Example: a list holding "" fails, while one holding "x" and "" passes.
        /// </summary>
        protected virtual bool OnValidateSingleValue(IList<ConditionValidationError> errors)
        {
            if (Value == null)
            {
                errors.Add(new ConditionValidationError(Resources.OperatorCondition_MustHaveValue, true));
                return false;
            }
            List<object> values = Value;

            if (values.Count == 0 || IsValueEmpty(values[0]))
            {
                errors.Add(new ConditionValidationError(Resources.OperatorCondition_MustHaveValue, true));
                return false;
            }
            return true;
        }

        protected virtual bool OnValidateNone(IList<ConditionValidationError> errors)
        {
            // Always fails, because a condition without an operator cannot be evaluated; unlike
            // the value errors, it passes false as the second argument.
            errors.Add(new ConditionValidationError(Resources.OperatorCondition_OperatorNotSet, false));
            return false;
        }

        /// <summary>
        /// Needs exactly two items. Both ends are checked, so a user sees one error per blank end.
        /// Example: "" and "5" add only SetFirstValue and return false; a list of three items adds
        /// MustHaveValue.
        /// </summary>
        protected virtual bool OnValidateBetweenValues(IList<ConditionValidationError> errors)
        {
            List<object> values = Value;

            if (Value == null || values.Count != 2)
            {
                errors.Add(new ConditionValidationError(Resources.OperatorCondition_MustHaveValue, true));
                return false;
            }
            bool result = true;

            if (IsValueEmpty(values[0]))
            {
                errors.Add(new ConditionValidationError(Resources.OperatorCondition_SetFirstValue, true));
                result = false;
            }

            if (IsValueEmpty(values[1]))
            {
                errors.Add(new ConditionValidationError(Resources.OperatorCondition_SetSecondValue, true));
                result = false;
            }
            return result;
        }

        protected virtual bool OnValidateEmptyValue(IList<ConditionValidationError> errors)
        {
            return true;
        }

        /// <summary>
        /// Needs at least one item and stops at the first empty one, so only one EmptyListItems
        /// error is added however many items are blank.
        /// </summary>
        protected virtual bool OnValidateListValues(IList<ConditionValidationError> errors)
        {
            List<object> values = Value;
            if (values == null || values.Count == 0)
            {
                errors.Add(new ConditionValidationError(Resources.OperatorCondition_ListMustHaveItems, true));
                return false;
            }

            for (int i = 0; i < values.Count; i++)
            {
                if (IsValueEmpty(values[i]))
                {
                    errors.Add(new ConditionValidationError(Resources.OperatorCondition_EmptyListItems, true));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only null and the empty string count as empty; whitespace, zero and false all count as
        /// set.
        /// </summary>
        private bool IsValueEmpty(object value)
        {
            if (value == null)
            {
                return true;
            }
            if (value is string)
            {
                if (String.IsNullOrEmpty((string)value))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
