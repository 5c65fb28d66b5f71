using System;
using System.ComponentModel;
using System.Reflection;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Base class for type converters that deal with enumerated types.
    /// </summary>
    /// <typeparam name="T">The enumerator type.</typeparam>
    public class EnumTypeConverterBase<T> : TypeConverterBase
    {
        /// <inheritdoc/>
        protected override Type Type
        {
            get { return typeof(T); }
        }

        /// <inheritdoc/>
        protected override void PopulateStringValues(ITypeDescriptorContext context)
        {
            // The list is rebuilt from scratch on each call, so entries from an earlier population
            // never linger.
            StringValues.Clear();

            Type type = typeof(T);

            // The foreach casts each value to T, so T must be the enum type itself or the cast
            // fails at run time.
            foreach (T item in Enum.GetValues(type))
            {
                var attrs = AttributeHelper.GetEnumValueAttributes<BrowsableAttribute>(item);
                BrowsableAttribute? attr = null;
                if (attrs.Length > 0)
                {
                    // Only the first BrowsableAttribute on a value is consulted; any others are
                    // ignored.
                    attr = attrs[0];
                }

                if (IsBrowsable(type.GetField(item.ToString()), attr, item))
                {
                    string? value = AttributeHelper.GetEnumDisplayName(item);
                    // A missing or empty display name falls back to the member name.
                    if (string.IsNullOrEmpty(value))
                    {
                        value = item.ToString();
                    }

                    StringValues.Add(item, value);
                }
            }
        }

        /// <summary>
        /// Gets whether a specific enum value is allowed to display in a Property Window.
        /// </summary>
        /// <param name="field">The field info.</param>
        /// <param name="attr">The relevant browsable attribute (if any).</param>
        /// <param name="value">The enum value.</param>
        /// <returns>Whether a specific enum value is allowed to display in a Property Window.</returns>
        protected virtual bool IsBrowsable(FieldInfo field, BrowsableAttribute? attr, T value)
        {
            // Values without a BrowsableAttribute are shown; subclasses can override this to
            // filter on the field or the value.
            if (attr == null)
            {
                return true;
            }

            return attr.Browsable;
        }
    }
}
