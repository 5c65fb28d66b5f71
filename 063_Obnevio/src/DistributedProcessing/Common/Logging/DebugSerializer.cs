using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Obnevio.DistributedProcessing.Common.Logging
{
    /// <summary>
    /// Renders an object for logs and debugging: its type and its public properties, one level
    /// deep (collections by their items). A property that throws shows the exception's type.
    /// </summary>
    public class DebugSerializer
    {
        public string Serialize(object obj)
        {
            if (obj == null)
            {
                return "null";
            }

            StringBuilder builder = new StringBuilder(obj.GetType().Name);
            builder.Append(" { ");
            // Indexers are skipped because reading them without index arguments throws. Write-only
            // properties are skipped too.
            IEnumerable<PropertyInfo> properties = obj.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.CanRead && property.GetIndexParameters().Length == 0);
            bool first = true;
            foreach (PropertyInfo property in properties)
            {
                if (!first)
                {
                    builder.Append("; ");
                }
                first = false;
                builder.Append(property.Name).Append(" = ");
                try
                {
                    builder.Append(Render(property.GetValue(obj, null)));
                }
                catch (Exception exception)
                {
                    // Reflection wraps a throwing getter's exception in a
                    // TargetInvocationException, so the inner type is named instead, e.g. "Count =
                    // <InvalidOperationException>".
                    builder.Append("<").Append((exception.InnerException ?? exception).GetType().Name).Append(">");
                }
            }
            builder.Append(" }");
            return builder.ToString();
        }

        private static string Render(object value)
        {
            if (value == null)
            {
                return "null";
            }
            // Strings are enumerable as chars, so they are tested first to print as text.
            if (value is string || !(value is IEnumerable))
            {
                return value.ToString();
            }
            // Items are shown by ToString only, not opened further. An empty collection gives
            // "[]".
            return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(item => item == null ? "null" : item.ToString())) + "]";
        }
    }
}
