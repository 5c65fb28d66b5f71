/*
 * Token condition used by the editor: it exposes the token picker (IndexValue) and chooses its
 * value editor and value display from the selected token's type. Date, Time and DateTime tokens
 * get a date-time control, and Date and Time values are shown as short date or short time strings.
 * All other tokens use a text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    [SRDisplayName("TokenConditionDisplayName")]
    [IndexedCondition(true)]
    [SRInstructions("TokenInstructions", "TokenInstructionsSecondary")]
    public class ProcessTokenCondition : TokenCondition
    {

        /// <summary>
        /// TokenCondition's constructor has already run before this line and also calls
        /// Value.Add(true).
        /// </summary>
        public ProcessTokenCondition()
        {
            Value.Add(true);
        }

        /// <summary>
        /// Names the text box editor and the nested ValueTypeConverter for property grids showing
        /// this property.
        /// </summary>
        [Editor("Obnevio.BatchProcessor.UI.Conditions.TextBoxConditionExControl, Obnevio.BatchProcessor.UI", typeof(Control))]
        [TypeConverter(typeof(ValueTypeConverter))]
        public override List<object> Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }


        /// <summary>
        /// Made browsable again after OperatorCondition hid it, so the user can choose the token.
        /// </summary>
        [Browsable(true)]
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
        /// Resolves the editor control at run time from an assembly-qualified name; with no token
        /// chosen yet, the text box is used.
        /// </summary>
        protected override Type GetTokenEditor()
        {
            if (Definition == null)
            {
                return TypeGetter.GetType("Obnevio.BatchProcessor.UI.Conditions.TextBoxConditionExControl, Obnevio.BatchProcessor.UI");
            }

            TokenType tokenType = Definition.TokenType;
            switch (tokenType)
            {
                case TokenType.Date:
                case TokenType.Time:
                case TokenType.DateTime:
                    return TypeGetter.GetType("Obnevio.BatchProcessor.UI.Conditions.DateTimeFieldExControl, Obnevio.BatchProcessor.UI");
                default:
                    return TypeGetter.GetType("Obnevio.BatchProcessor.UI.Conditions.TextBoxConditionExControl, Obnevio.BatchProcessor.UI");
            }
        }

        private class ValueTypeConverter : TypeConverter
        {
            /// <summary>
            /// Only Date and Time tokens report a conversion to string here; DateTime tokens and
            /// every other case report false.
            /// </summary>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // context is null when called through the context-free overloads, so it is checked
                // before use.
                if (destinationType == typeof(string) && context != null && context.Instance != null)
                {
                    ProcessTokenCondition condition = context.Instance as ProcessTokenCondition;

                    if (condition != null && condition.Definition != null)
                    {
                        return (condition.Definition.TokenType == TokenType.Date) || (condition.Definition.TokenType == TokenType.Time);
                    }
                }
                return false;
            }

            /// <summary>
            /// A string value is first parsed with DateTime.TryParse, which uses the current
            /// culture, then reformatted: Date tokens as a short date, Time tokens as a short time.
            /// Anything else goes to the base converter unchanged, including DateTime tokens,
            /// strings that do not parse and calls without a context.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                ProcessTokenCondition condition = context != null ? context.Instance as ProcessTokenCondition : null;

                if (condition != null && condition.Definition != null && destinationType == typeof(string))
                {
                    DateTime parsedDatetime;
                    if (value is string && DateTime.TryParse((string)value, out parsedDatetime))
                    {
                        value = parsedDatetime;
                    }
                    if (value is DateTime)
                    {

                        DateTime dt = (DateTime)value;
                        if (condition.Definition.TokenType == TokenType.Date)
                        {
                            return dt.ToShortDateString();
                        }
                        else if (condition.Definition.TokenType == TokenType.Time)
                        {
                            return dt.ToShortTimeString();
                        }

                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
