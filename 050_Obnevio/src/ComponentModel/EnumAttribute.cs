using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Obnevio.ComponentModel
{
    public static class EnumAttribute
    {
        /// <summary>
        /// Cache per enum type of value name to display name; the dictionary has no locking, so
        /// concurrent first calls can collide.
        /// </summary>
        static Dictionary<Type, Dictionary<string, string>> cache = new Dictionary<Type, Dictionary<string, string>>();

        public static string GetDisplayName(object enumValue)
        {
            if (enumValue == null)
            {
                return null;
            }
            Type enumType = enumValue.GetType();
            // The inner dictionary is made before any check, so non-enum types also get an entry.
            if (!cache.ContainsKey(enumType))
            {
                cache.Add(enumType, new Dictionary<string, string>());
            }
            // A value with several names is looked up by the name it is declared with first.
            string enumText = enumType.IsEnum && Enum.IsDefined(enumType, enumValue) ? AttributeHelper.GetEnumName(enumType, enumValue) : enumValue.ToString();
            if (!cache[enumType].ContainsKey(enumText))
            {
                // Non-enum values are cached and returned as their ToString text.
                if (!enumType.IsEnum)
                {
                    cache[enumType].Add(enumText, enumText);
                    return cache[enumType][enumText];
                }
                // Flag combinations such as "A, B" have no matching field, so GetField returns
                // null and the value text itself is shown.
                FieldInfo field = enumType.GetField(enumText);
                object[] attribute = field == null ? null : field.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                if (attribute != null && attribute.Length > 0)
                {
                    // Only the first DisplayNameAttribute is used; with none, the value name
                    // itself is shown.
                    cache[enumType].Add(enumText, ((DisplayNameAttribute)attribute[0]).DisplayName);
                }
                else
                {
                    cache[enumType].Add(enumText, enumText);
                }
            }
            return cache[enumType][enumText];
        }
    }
}
