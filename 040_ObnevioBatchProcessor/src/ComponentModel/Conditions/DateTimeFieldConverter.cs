/*
 * Formats DateTime values for display using the current culture's short patterns. It picks the
 * date, date-and-time or time form according to the token type of the condition in the context.
 * Every other conversion is left to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public class DateTimeFieldConverter : TypeConverter
    {
        /// <summary>
        /// Conversion from other types is not customized and defers entirely to the base.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateTime)
            {
                DateTime dateTime = (DateTime)value;

                // The custom formats apply only when the context's Instance implements
                // ITokenConditionDefinition and has a definition. Otherwise control falls through
                // to the base conversion.
                ITokenConditionDefinition token = context != null ? context.Instance as ITokenConditionDefinition : null;
                if (token != null)
                {
                    TokenConditionDefinition definition = token.Definition;

                    if (definition != null)
                    {
                        switch (definition.TokenType)
                        {
                            case (TokenType.Date):
                                return dateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                            case (TokenType.DateTime):
                                // Joins the short date pattern and the short time pattern with a
                                // single space.
                                return dateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                            case (TokenType.Time):
                                return dateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                            default:
                                // Any other token type uses the default DateTime.ToString, which
                                // formats with the current culture's general pattern.
                                return dateTime.ToString();
                        }
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
