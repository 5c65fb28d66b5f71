using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Obnevio.Properties;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Provides extensions to base functions.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Returns the flags.
        /// </summary>
        /// <param name="value">The enum value.</param>
        /// <returns>An enum array with the flags.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ExceptionAudit", "RS0005:Do not use generic exception type", Justification = "Legacy design")]
        public static Enum[] GetFlags(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Only enum types marked with FlagsAttribute are accepted.
            var attr = AttributeHelper.GetAttribute<FlagsAttribute>(value);
            if (attr == null)
            {
                throw new ArgumentException("The value must be an enumeration with the FlagsAttribute.");
            }

            var ret = new List<Enum>();

            // Example with None=0, A=1, B=2, AB=3, C=4 and value 7: the first pass collects None,
            // A, B, AB and C. The second pass drops every flag contained in another, leaving {AB,
            // C}. A value of 0 returns {None}, or an empty array when no member is zero.
            var flags = Enum.GetValues(value.GetType());

            foreach (Enum? flag in flags)
            {
                if (value.HasFlag(flag))
                {
                    ret.Add(flag);
                }
            }

            // This iterates a snapshot because ret is modified inside the loop.
            foreach (var item in ret.ToArray())
            {
                foreach (Enum flag in flags)
                {
                    if (!item.Equals(flag) && item.HasFlag(flag))
                    {
                        ret.Remove(flag);
                    }
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Gets the default value for enumeration.
        /// </summary>
        /// <param name="enumType">The type of the enumeration.</param>
        /// <returns>The default value for the enumerator.</returns>
        public static Enum? GetEnumDefaultValue(this Type enumType)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException(nameof(enumType));
            }

            if (!enumType.IsEnum)
            {
                throw new ArgumentException("The enumType must be an enumeration.");
            }

            var isFlagsEnum = AttributeHelper.GetAttribute<FlagsAttribute>(enumType) != null;

            // If no member is zero, the first value Enum.GetValues yields is returned for
            // non-flags enums.
            Enum? retidx = null;
            foreach (Enum enind in Enum.GetValues(enumType))
            {
                if (retidx == null)
                {
                    retidx = enind;
                }

                // Unsigned underlying types are compared through ToUInt64 because ToInt64 throws
                // OverflowException for ulong values above long.MaxValue.
                var value = Convert.ChangeType(enind, enumType.GetEnumUnderlyingType());
                if (value is ulong || value is uint || value is ushort || value is byte)
                {
                    if (Convert.ToUInt64(value) == 0)
                    {
                        return enind;
                    }
                }
                else if (Convert.ToInt64(value) == 0)
                {
                    return enind;
                }
            }

            // if none has a zero value, then the return idx is the first
            return isFlagsEnum ? null : retidx;
        }

        /// <summary>
        /// Gets a <see cref="string"/> that represents the value of this instance.
        /// </summary>
        /// <param name="value">An enum value.</param>
        /// <param name="isFlagsEnum">A nullable boolean indicating whether the enum value is flagged. This can be indicated via the FlagsAttribute from the specified enums type.</param>
        /// <param name="useBarAsSeparator">Indicates whether to use the pipeline character as a list separator.</param>
        /// <param name="insertAndBeforeLastItem">Indicates whether to insert an "and" before the last item in a list.</param>
        /// <returns>A <see cref="string"/> that represents the value of this instance.</returns>
        public static string ToString(this Enum value, bool? isFlagsEnum, bool useBarAsSeparator = false, bool insertAndBeforeLastItem = false)
        {
            // A null value throws NullReferenceException here.
            Type enumType = value.GetType();

            if (isFlagsEnum == null)
            {
                isFlagsEnum = AttributeHelper.GetAttribute<FlagsAttribute>(enumType) != null;
            }

            // Passing false for a flags enum yields the display name of the combined value as a
            // whole rather than of its parts.
            if (isFlagsEnum == false)
            {
                return AttributeHelper.GetEnumDisplayName(value);
            }

            // Passing true for a type without FlagsAttribute makes GetFlags throw
            // ArgumentException.
            var val = value.GetFlags();

            string[] localizedFlags = new string[val.Length];

            for (int index = 0; index < val.Length; index++)
            {
                localizedFlags[index] = AttributeHelper.GetEnumDisplayName(val[index]);
            }

            // This resolves to the string[] overload below, since arrays have no instance ToString
            // with these parameters.
            return localizedFlags.ToString(useBarAsSeparator, insertAndBeforeLastItem);
        }

        /// <summary>
        /// Gets a <see cref="string"/> that represents the value of this instance.
        /// </summary>
        /// <param name="values">An array of strings.</param>
        /// <param name="useBarAsSeparator">Indicates whether to use the pipeline character as a list separator.</param>
        /// <param name="insertAndBeforeLastItem">Indicates whether to insert an "and" before the last item in a list.</param>
        /// <returns>A <see cref="string"/> that represents the value of this instance.</returns>
        public static string ToString(this string[] values, bool useBarAsSeparator = false, bool insertAndBeforeLastItem = false)
        {
            StringBuilder sb = new StringBuilder();

            for (int index = 0; index < values.Length; index++)
            {
                // With insertAndBeforeLastItem set, the last separator ignores useBarAsSeparator.
                // For example, A, B, C with bars gives "A | B, and C", and two items give "A and
                // B", using the localized Resources.And.
                if ((index > 0) && insertAndBeforeLastItem && (index == values.Length - 1))
                {
                    if (values.Length > 2)
                    {
                        // The comma before the conjunction appears only with three or more items.
                        sb.Append(",");
                    }

                    sb.AppendFormat(" {0} ", Resources.And);
                }
                else if (index > 0)
                {
                    sb.Append(useBarAsSeparator ? " | " : ", ");
                }

                sb.Append(values[index]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Creates a clone of this object.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="source">The source object.</param>
        /// <returns>A clone of this object.</returns>
#pragma warning disable U2U1005 // Do not use generic catch clause.
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1502:Avoid excessive complexity", Justification = "Legacy design")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S2221:\"Exception\" should not be caught when not required by called methods", Justification = "Legacy design")]
        public static T? Clone<T>(this T? source)
#pragma warning restore U2U1005 // Do not use generic catch clause.
        {
            // Don't serialize a null object, simply return the default for that object
            if (source == null)
            {
                return default;
            }

            // #1: The Type is an ICloneable
            if (source is ICloneable)
            {
                // This is checked before ValueType, so a struct implementing ICloneable uses its
                // own Clone. Arrays also end here and never reach the IList case.
                return (T)((ICloneable)source).Clone();
            }

            // #2: The Type is a ValueType
            if (source is ValueType)
            {
                // Returning the struct copies it, but any reference-type fields inside still point
                // to the same objects.
                return source;
            }

            // The runtime type is used rather than T, so a derived collection is recreated as its
            // own type.
            Type type = source.GetType();

            // #3: The Type is an IList
            if (source is IList)
            {
                // The collection type needs a public parameterless constructor, or Activator
                // throws MissingMethodException.
                IList ret = (IList)Activator.CreateInstance(type);

                foreach (var item in (ICollection)source)
                {
                    if (item != null)
                    {
                        // Elements are cloned recursively; an element that matches none of the
                        // cases is added as null.
                        ret.Add(item.Clone());
                    }
                    else
                    {
                        ret.Add(null);
                    }
                }

                return (T)ret;
            }

            // #4: The Type is an IDictionary
            if (source is IDictionary)
            {
                IDictionary ret = (IDictionary)Activator.CreateInstance(type);

                foreach (var key in ((IDictionary)source).Keys)
                {
                    var value = ((IDictionary)source)[key];
                    var item = value != null ? value.Clone() : null;

                    if (key != null)
                    {
                        // Keys are cloned as well as values; cloned string keys compare equal, so
                        // lookups still work.
                        ret.Add(key.Clone(), item);
                    }
                    else
                    {
                        ret.Add(null, item);
                    }
                }

                return (T)ret;
            }

            // #5: The Type cannot be cloned
            return default;
        }
    }
}
