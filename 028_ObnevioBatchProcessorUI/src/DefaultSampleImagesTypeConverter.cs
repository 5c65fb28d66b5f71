/*
 * Lets a property grid show a SampleImage as its number and offer a fixed drop-down of choices.
 * The choices are the SampleImages collection that is the object being edited. A chosen entry is
 * passed back unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    public class DefaultSampleImagesTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // SampleImage sources are accepted, and ConvertFrom hands them back as they are.
            if (sourceType == typeof(SampleImage))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // No parsing takes place. Whatever arrives is returned as the same object, so a
            // SampleImage picked from the list stays that SampleImage.
            return value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null)
            {
                // A null value shows as an empty string. Otherwise the text is the image's number,
                // so number 3 shows as "3". The destination type is not consulted.
                return ((SampleImage)value).SampleImageNumber.ToString();
            }
            return string.Empty;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Choices exist only when the edited instance is a SampleImages collection. Any other
            // instance falls back to the base, which gives no list.
            var sampleImageArray = context.Instance as SampleImages;

            if (sampleImageArray != null)
            {
                return new StandardValuesCollection(sampleImageArray);
            }

            return base.GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means only the listed values can be chosen, not free text.
            return true;
        }
    }
}
