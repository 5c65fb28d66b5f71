using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// The constructor argument is a resource name. The first DisplayName read replaces it with the
    /// resource text for the UI culture at that time.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    sealed class SRDisplayNameAttribute : DisplayNameAttribute
    {
        private bool replaced;

        public SRDisplayNameAttribute(string stringId) : base(stringId)
        {
        }

        public override string DisplayName
        {
            get
            {
                // The flag prevents a second lookup that would use the translated text as its key.
                // A missing resource leaves DisplayName null.
                if (!replaced)
                {
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }

        /// <summary>
        /// Finds the display name of the enum value passed in depending on it's the type
        /// </summary>
        /// <typeparam name="T">The enum type to find the display name of the enum value passed in</typeparam>
        /// <param name="enumValue">The enum value whose display name we want to look up</param>
        /// <returns>The display name of the enum value</returns>
        public static String GetDisplayName<T>(Object enumValue)
        {
            return SRDisplayNameAttribute.GetDisplayName(typeof(T), enumValue);
        }

        /// <summary>
        /// Finds the display name of the enum value passed in depending on it's the type
        /// </summary>
        /// <param name="enumType">The enum type we are using to find the enum value</param>
        /// <param name="enumValue">The enum value whose display name we want to look up</param>
        /// <returns>The display name of the enum value</returns>
        public static String GetDisplayName(Type enumType, Object enumValue)
        {

            // For a defined member only member-level attributes count; for other values only
            // type-level ones. SRDisplayNameAttribute is found here because it derives from
            // DisplayNameAttribute.
            DisplayNameAttribute[] attrs = SR.GetEnumValueAttributes<DisplayNameAttribute>(enumType, enumValue);
            if (attrs.Length > 0)
            {
                return attrs[0].DisplayName;
            }
            else
            {
                // if we didn't have a display name kind of attribute, we have to just try getting with the ToString method
                TypeConverter converter = TypeDescriptor.GetConverter(enumType);
                // The null check below is reached only when no converter to string exists.
                if (converter != null && converter.CanConvertTo(typeof(String)))
                {
                    return converter.ConvertToString(enumValue);
                }
                else
                {
                    if (enumValue == null)
                    {
                        return string.Empty;
                    }
                    return enumValue.ToString();
                }
            }

        }

        /// <summary>
        /// Finds the display name of the enum value passed in
        /// </summary>
        /// <param name="enumValue">The enum value whose display name we want to look up</param>
        /// <returns>The display name of the enum value</returns>
        public static String GetEnumDisplayName(Object enumValue)
        {
            // Null must be handled here because the type is taken from enumValue.GetType().
            if (enumValue == null) { return String.Empty; }
            return SRDisplayNameAttribute.GetDisplayName(enumValue.GetType(), enumValue);
        }
    }
}
