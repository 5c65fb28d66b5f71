namespace Obnevio.QuickFields.Processes.Proxies
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// The standard page sizes of page size identification: the engine's size names (SR) as the
    /// standard values, shown by their display names (Resources).
    /// </summary>
    public class PageSizeTypeConverter : TypeConverter
    {
        private static readonly string[] sizes =
        {
            SR.Letter, SR.Legal, SR.DoubleLetter, SR.A, SR.B, SR.C, SR.D, SR.E,
            SR.A0, SR.A1, SR.A2, SR.A3, SR.A4, SR.A5, SR.A6,
            SR.B0, SR.B1, SR.B2, SR.B3, SR.B4, SR.B5, SR.Photo1, SR.Photo2
        };

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(sizes);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// A display name gives its size name; any other text is taken as a size name.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            foreach (string size in sizes)
            {
                if (string.Equals(DisplayName(size, culture), text, StringComparison.CurrentCulture))
                {
                    return size;
                }
            }
            return text;
        }

        /// <summary>
        /// A size name gives its display name; a page size gives the display name of its standard
        /// size, or its own text when it is a custom size.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                string size = value as string;
                if (size != null)
                {
                    return DisplayName(size, culture);
                }
                Obnevio.QuickFields.ComponentModel.PageSizeInformation information = value as Obnevio.QuickFields.ComponentModel.PageSizeInformation;
                if (information != null && !information.UseCustomSize)
                {
                    return DisplayName(information.StandardSize, culture);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private static string DisplayName(string size, CultureInfo culture)
        {
            return Resources.ResourceManager.GetString(size, culture) ?? size;
        }
    }
}
