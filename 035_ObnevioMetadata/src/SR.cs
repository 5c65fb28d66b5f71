using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Resolves localized strings and objects from the UI resources and builds display names for
    /// enum values. The SR attribute classes below rely on it.
    /// </summary>
    internal sealed class SR
    {
        private static SR instance = null;

        private ResourceManager resources;

        internal const string TemplateFieldPropertyName = "TemplateField";
        internal const string FieldPropertyName = "Field";

        /// <summary>
        /// Example: formatting 3 and "a" with Pair_ToStringFormat gives "3;a".
        /// </summary>
        internal const string Pair_ToStringFormat = "{0};{1}";
        internal const string Tuple_ToStringFormat = "{0};{1};{2}";
        internal const string ParentToken = "Parent";

        private static SR Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SR();
                }
                return instance;
            }
        }

        private SR()
        {
            resources = Obnevio.Metadata.UI.Properties.Resources.ResourceManager;
        }

        #region Get Attributes

        private static T[] GetEnumValueAttributes<T>(Type enumType, object enumValue) where T : Attribute
        {
            // A null value, or a value that is not a defined member such as a combination of
            // flags, falls through to the attributes on the enum type itself, inherited ones
            // included. Enum.IsDefined throws if enumValue is neither of enumType nor of its
            // underlying type.
            if (enumValue != null && enumType.IsEnum &&
               Enum.IsDefined(enumType, enumValue))
            {
                string enumName =
                   Enum.GetName(enumType, enumValue);
                System.Reflection.FieldInfo fi =
                   enumType.GetField(enumName);
                if (fi != null)
                {
                    return ConvertObjectArrToTArr<T>(
                       fi.GetCustomAttributes(
                       typeof(T), false));
                }
                return new T[0];
            }
            return ConvertObjectArrToTArr<T>(
               enumType.GetCustomAttributes(typeof(T), true));
        }

        /// <summary>
        /// GetCustomAttributes was asked for type T only, so every element casts to T during
        /// CopyTo.
        /// </summary>
        private static T[] ConvertObjectArrToTArr<T>(object[] objectArray)
        {
            T[] arr = new T[objectArray.Length];
            objectArray.CopyTo(arr, 0);
            return arr;
        }
        #endregion

        #region Get Resource Strings

        internal static object GetObject(string name)
        {
            if (Instance == null)
                return null;

            // ResourceManager returns null for a name it does not hold.
            return Instance.resources.GetObject(name);
        }

        internal static string GetString(string name)
        {
            if (Instance == null)
                return null;

            return Instance.resources.GetString(name);
        }
        #endregion

        #region Get Enumeration Names


        internal static string GetEnumDisplayName(Type enumType, object enumValue)
        {
            DisplayNameAttribute[] attrs =
               GetEnumValueAttributes<DisplayNameAttribute>(enumType, enumValue);

            // Lookup order is a DisplayNameAttribute on the value, then the type converter, then
            // ToString; the first result wins.
            if (attrs.Length > 0)
                return attrs[0].DisplayName;

            TypeConverter conv =
               TypeDescriptor.GetConverter(enumType);

            if (conv != null && conv.CanConvertTo(typeof(string)))
            {
                return conv.ConvertToString(enumValue);
            }

            if (enumValue == null)
                return string.Empty;

            return enumValue.ToString();
        }
        #endregion
    }

    #region SRDefaultValueAttribute Class

    /// <summary>
    /// A DefaultValueAttribute that loads the value from the SR file.
    /// </summary>
    /// <remarks>Internal use only.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDefaultValueAttribute : DefaultValueAttribute
    {
        private bool replaced = false;

        /// <summary>
        /// A DefaultValueAttribute that loads the value from the SR file.
        /// </summary>
        /// <remarks>Internal use only.</remarks>
        internal SRDefaultValueAttribute(string stringId)
           : base(stringId)
        {
        }

        public override object Value
        {
            get
            {
                // The constructor argument is a resource key. The first read replaces it with the
                // resource object, and replaced keeps that result from being looked up again as a
                // key. A missing resource leaves the value null.
                if (!replaced && base.Value is string)
                {
                    SetValue(
                       SR.GetObject((string)base.Value));
                    replaced = true;
                }

                return base.Value;
            }
        }
    }
    #endregion

    #region SRDisplayNameAttribute Class

    /// <summary>
    /// A DisplayNameAttribute that loads the string from the SR file.
    /// </summary>
    /// <remarks>Internal use only.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
    {
        private bool replaced = false;

        /// <summary>
        /// A DisplayNameAttribute that loads the string from the CLR VS3 SR file.
        /// </summary>
        /// <remarks>Internal use only.</remarks>
        internal SRDisplayNameAttribute(string stringId)
           : base(stringId)
        {
        }

        public override string DisplayName
        {
            get
            {
                // The first read swaps the key for the localized text. A missing key makes
                // DisplayName null from then on.
                if (!replaced)
                {
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }
    #endregion

    #region SRDescriptionAttribute Class

    /// <summary>
    /// A DescriptionAttribute that loads the string from the SR file.
    /// </summary>
    /// <remarks>Internal use only.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced = false;

        public override string Description
        {
            get
            {
                // Same one-time swap as for display names: the key is resolved on first read and
                // never again.
                if (!replaced)
                {
                    DescriptionValue =
                       SR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }

        /// <summary>
        /// A DescriptionAttribute that loads the string from the CLR VS3 SR file.
        /// </summary>
        /// <remarks>Internal use only.</remarks>
        internal SRDescriptionAttribute()
           : base()
        {
        }

        /// <summary>
        /// A DescriptionAttribute that loads the string from the CLR VS3 SR file.
        /// </summary>
        /// <remarks>Internal use only.</remarks>
        internal SRDescriptionAttribute(string stringId)
           : base(stringId)
        {
        }
    }
    #endregion

    #region SRCategoryAttribute Class

    /// <summary>
    /// A CategoryAttribute that loads the string from the SR file.
    /// </summary>
    /// <remarks>Internal use only.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// A CategoryAttribute that loads the string from the CLR VS3 SR file.
        /// </summary>
        /// <remarks>Internal use only.</remarks>
        internal SRCategoryAttribute()
           : base()
        {
        }

        /// <summary>
        /// A CategoryAttribute that loads the string from the CLR VS3 SR file.
        /// </summary>
        /// <remarks>Internal use only.</remarks>
        internal SRCategoryAttribute(string stringId)
           : base(stringId)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            // CategoryAttribute calls this once and caches the result. When the key has no
            // resource and null comes back, the category shows the key itself.
            return SR.GetString(value);
        }
    }
    #endregion
}
