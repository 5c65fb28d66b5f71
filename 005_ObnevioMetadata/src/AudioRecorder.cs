/*
 * Resolves text from the project's resource manager through a lazily created singleton, and turns
 * enum values into display names. GetEnumDisplayName tries a DisplayNameAttribute first, then the
 * type's TypeConverter, then ToString. SRDisplayNameAttribute takes a resource key and swaps it
 * for the looked-up string the first time its DisplayName is read.
 */
using System;
using System.ComponentModel;


namespace Obnevio.Metadata
{
    internal sealed class SR
    {
        private static SR instance;
        private System.Resources.ResourceManager resources;

        internal const string FieldPropertyName = "Field";
        internal const string Pair_ToStringFormat = "{0};{1}";
        internal const string Tuple_ToStringFormat = "{0};{1};{2}";
        internal const string AllLanguage = "ar;es;fr;it;ko;pt-BR;tr;vi;zh-Hans;zh-Hant";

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
            resources = Properties.Resources.ResourceManager;
        }

        /// <summary>
        /// A null or undefined value (for example an unnamed combination of flags) skips the member
        /// lookup and returns attributes declared on the enum type itself, including inherited
        /// ones.
        /// </summary>
        private static T[] GetEnumValueAttributes<T>(Type enumType, object enumValue)
        {
            if (enumValue != null && enumType.IsEnum && Enum.IsDefined(enumType, enumValue))
            {
                string name = Enum.GetName(enumType, enumValue);
                System.Reflection.FieldInfo field = enumType.GetField(name);
                if (field != null)
                {
                    return ConvertObjectArrToTArr<T>(field.GetCustomAttributes(typeof(T), false));
                }
                return new T[0];
            }
            else
            {
                return ConvertObjectArrToTArr<T>(enumType.GetCustomAttributes(typeof(T), true));
            }
        }

        /// <summary>
        /// GetCustomAttributes was asked for typeof(T) only, so each element can be copied into a T
        /// array.
        /// </summary>
        private static T[] ConvertObjectArrToTArr<T>(object[] objectArray)
        {
            T[] array = new T[objectArray.Length];
            objectArray.CopyTo(array, 0);
            return array;
        }

        internal static object GetObject(string name)
        {
            if (Instance == null)
            {
                return null;
            }
            return Instance.resources.GetObject(name);
        }

        internal static string GetString(string name)
        {
            if (Instance == null)
            {
                return null;
            }
            return Instance.resources.GetString(name);
        }

        internal static string GetEnumDisplayName(Type enumType, object enumValue)
        {
            // With a null enumValue, the lookup falls back to type-level attributes, so a
            // DisplayName on the enum type can still win here.
            DisplayNameAttribute[] displayNameAttributes = GetEnumValueAttributes<DisplayNameAttribute>(enumType, enumValue);
            if (displayNameAttributes.Length > 0)
            {
                return displayNameAttributes[0].DisplayName;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(enumType);
            if (converter != null && converter.CanConvertTo(typeof(string)))
            {
                return converter.ConvertToString(enumValue);
            }

            // Reached only when no converter can produce a string; null yields an empty name
            // instead of throwing.
            if (enumValue == null)
            {
                return string.Empty;
            }

            return enumValue.ToString();
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Marks that DisplayNameValue already holds the resolved text rather than the resource
        /// key, so the lookup happens once per attribute instance.
        /// </summary>
        private bool replaced;

        internal SRDisplayNameAttribute(string stringId) : base(stringId)
        {
        }

        public override string DisplayName
        {
            get
            {
                if (!replaced)
                {
                    // base.DisplayName still holds the key passed to the constructor at this
                    // point, and that key is what gets looked up.
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }
}
