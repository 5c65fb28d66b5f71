using System.ComponentModel;
using System.Configuration;
using System.Globalization;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Converts a <see cref="System.Type"/> to config form and back.
    /// </summary>
    /// <seealso cref="System.Configuration.ConfigurationConverterBase"/>
    public class ConfigurationTypeNameTypeConverter : ConfigurationConverterBase
    {
        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information. 
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/> object. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">
        /// The conversion could not be performed.
        /// </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The value is cast directly to string, so a non-string value throws
            // InvalidCastException.
            return TypeGetter.GetType((string)value);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information. 
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the value parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">
        /// The conversion could not be performed.
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // The assembly-qualified name lets the type be resolved from any assembly. Anything
            // other than a Type gives null, whatever the destinationType.
            System.Type type = value as System.Type;
            if (type != null)
                return type.AssemblyQualifiedName;

            return null;
        }
    }
}
