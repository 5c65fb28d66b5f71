using System;
using System.ComponentModel;
using System.Reflection;

namespace Obnevio.OfficePlugin.Base.Utility
{
    public static class AttributeHelper
    {
        /// <summary>An enum value's [Description] (else [DisplayName]) text; its name when it has neither.</summary>
        public static string GetEnumDisplayName(Enum value)
        {
            // A combined flags value or an undefined number has no field of that name, for example
            // "Read, Write" or "5", so its text is returned unchanged.
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                // When a field has both attributes, Description takes precedence over DisplayName.
                DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (description != null)
                    return description.Description;
                DisplayNameAttribute displayName = (DisplayNameAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayNameAttribute));
                if (displayName != null)
                    return displayName.DisplayName;
            }
            return value.ToString();
        }
    }
}
