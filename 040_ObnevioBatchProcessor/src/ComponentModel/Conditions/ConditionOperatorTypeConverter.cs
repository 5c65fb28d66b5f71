/*
 * Turns ConditionOperator values into display text and lists which operators a condition offers.
 * ConvertTo prefers an alias supplied by the OperatorCondition in the context; otherwise Localize
 * maps the operator to a resource string. GetStandardValues walks every enum value, drops the ones
 * never offered, and asks the OperatorCondition, when there is one, whether each remaining
 * operator is supported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public class ConditionOperatorTypeConverter : TypeConverter
    {
        /// <summary>
        /// Always returns a string, ignoring destinationType and culture. The value must be a boxed
        /// ConditionOperator, because unboxing null or another type throws.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ConditionOperator op = (ConditionOperator)value;
            if (context != null)
            {
                // When called from ConditionEx.ToString, the context's Instance is the condition
                // being rendered.
                OperatorCondition condex = context.Instance as OperatorCondition;
                if (condex != null && condex.SupportsAlias(op))
                {                    
                    return condex.AliasName(op);
                }
            }
            return Localize(op);
        }
        /// <summary>
        /// Custom and any operator without a case, such as IsTrue, IsFalse and Custom1 to Custom4,
        /// fall back to the ConditionOperator_None text.
        /// </summary>
        public static string Localize(ConditionOperator op)
        {
            switch (op)
            {
                case (ConditionOperator.None):
                    return Resources.ConditionOperator_None;
                case (ConditionOperator.Equal):
                    return Resources.ConditionOperator_Equal;
                case (ConditionOperator.NotEqual):
                    return Resources.ConditionOperator_NotEqual;
                case (ConditionOperator.GreaterThan):
                    return Resources.ConditionOperator_GreaterThan;
                case (ConditionOperator.GreaterThanEqual):
                    return Resources.ConditionOperator_GreaterThanEqual;
                case (ConditionOperator.LessThan):
                    return Resources.ConditionOperator_LessThan;
                case (ConditionOperator.LessThanEqual):
                    return Resources.ConditionOperator_LessThanEqual;
                case (ConditionOperator.Contains):
                    return Resources.ConditionOperator_Contains;
                case (ConditionOperator.NotContains):
                    return Resources.ConditionOperator_NotContains;
                case (ConditionOperator.StartsWith):
                    return Resources.ConditionOperator_StartsWith;
                case (ConditionOperator.EndsWith):
                    return Resources.ConditionOperator_EndsWith;
                case (ConditionOperator.NotStartsWith):
                    return Resources.ConditionOperator_NotStartsWith;
                case (ConditionOperator.NotEndsWith):
                    return Resources.ConditionOperator_NotEndsWith;
                case (ConditionOperator.Between):
                    return Resources.ConditionOperator_Between;
                case (ConditionOperator.NotBetween):
                    return Resources.ConditionOperator_NotBetween;
                case (ConditionOperator.In):
                    return Resources.ConditionOperator_In;
                case (ConditionOperator.NotIn):
                    return Resources.ConditionOperator_NotIn;
                case (ConditionOperator.IsEmpty):
                    return Resources.ConditionOperator_IsEmpty;
                case (ConditionOperator.IsNotEmpty):
                    return Resources.ConditionOperator_IsNotEmpty;
                case (ConditionOperator.MatchRegex):
                    return Resources.ConditionOperator_MatchRegex;
                case (ConditionOperator.DoesNotMatchRegex):
                    return Resources.ConditionOperator_DoesNotMatchRegex;
                case (ConditionOperator.ContainsAll):
                    return Resources.ConditionOperator_ContainsAll;
                case (ConditionOperator.ContainsOne):
                    return Resources.ConditionOperator_ContainsOne;
                case (ConditionOperator.ContainsNone):
                    return Resources.ConditionOperator_ContainsNone;
                case (ConditionOperator.Custom):
                    return Resources.ConditionOperator_None;
                default:
                    return Resources.ConditionOperator_None;
            }        
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Returning true lets a property grid offer a drop-down. Standard values are not
        /// exclusive, because GetStandardValuesExclusive is not overridden.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The context must not be null, since Instance is read without a check. A null
            // Instance, or one that is not an OperatorCondition, offers every operator that is not
            // skipped.
            OperatorCondition condex = context.Instance as OperatorCondition;
            
            
            List<ConditionOperator> options = new List<ConditionOperator>();
            // Enum.GetValues returns values sorted by underlying value, so the offered list
            // follows that order.
            foreach (ConditionOperator op in Enum.GetValues(typeof(ConditionOperator)))
            {
                switch (op)
                {
                    // None, every Custom value and IsTrue/IsFalse are never offered as choices,
                    // so they only appear when set from code.
                    case (ConditionOperator.None):
                        break;
                    case (ConditionOperator.IsTrue):
                    case (ConditionOperator.IsFalse):
                        break;
                    // Only field filters, which the capture engine evaluates, take these two.
                    case (ConditionOperator.NotStartsWith):
                    case (ConditionOperator.NotEndsWith):
                        break;

                    case (ConditionOperator.Custom):
                        break;
                    case (ConditionOperator.Custom1):
                    case (ConditionOperator.Custom2):
                    case (ConditionOperator.Custom3):
                    case (ConditionOperator.Custom4) :
                        break;
                    default:
                        // An operator with several names comes once.
                        if ((condex == null || condex.SupportsOperator(op)) && !options.Contains(op))
                        {
                            options.Add(op);
                        }
                        break;                        
                }
            }

            return new TypeConverter.StandardValuesCollection(options);
        }
    }
}
