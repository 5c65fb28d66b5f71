/*
 * Description attribute whose text becomes SR.GetString of its constructor id on first read, plus
 * static lookups of an enum value's DescriptionAttribute.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace Obnevio.FieldsViewer
{
    [AttributeUsage(AttributeTargets.All)]
    sealed class SRDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced;

        public SRDescriptionAttribute(string stringId) : base(stringId)
        {
        }

        public override string Description
        {
            get
            {
                // The flag makes the lookup run once; later reads return the stored result instead
                // of passing it to SR.GetString again.
                if (!replaced)
                {
                    DescriptionValue = SR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }

        public static string GetDescription<T>(object enumValue)
        {
            return GetDescription(typeof(T), enumValue);
        }

        public static string GetDescription(Type enumType, object enumValue)
        {
            DescriptionAttribute[] attrs = SR.GetEnumValueAttributes<DescriptionAttribute>(enumType, enumValue);
            // The first attribute found wins; without one, a null value gives an empty string and
            // any other value gives its ToString.
            if (attrs.Length > 0)
            {
                return attrs[0].Description;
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
}
