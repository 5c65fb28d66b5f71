/*
 * Lets designers and property grids edit LfPassword values as text. The attributes on LfPassword
 * send conversion through LfSecureStringConverter and mask the shown text. The converter builds a
 * SecureString from a string and turns any value back into a string through its ToString.
 */
using System;
using System.ComponentModel;



namespace Obnevio.ComponentModel
{
    [TypeConverter(typeof(Obnevio.ComponentModel.LfSecureStringConverter))]
    [PasswordPropertyText(true)]
    [Serializable()]
    public class LfPassword : SecureString
    {
        public LfPassword()
            : base()
        {
        }
    }

    public class LfSecureStringConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value)
        {
            // Only string input is handled here; null and every other type go to the base
            // TypeConverter.
            if (value != null && value is string)
            {
                return new SecureString(value as string);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The string form comes from the value's own ToString; other destination types go to
            // the base converter.
            if (destinationType == typeof(string))
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

}
