namespace Obnevio.Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using Obnevio.Metadata.ComponentModel;

    /// <summary>
    /// Comparisons of metadata values used by the model and the edit controls.
    /// </summary>
    public static class MetadataHelper
    {
        /// <summary>
        /// A field's list values as the edit controls show them: no null or empty entries and no
        /// repeats (the first one kept, in order).
        /// </summary>
        public static List<string> NormalizeFieldListValue(IEnumerable<string> values)
        {
            List<string> result = new List<string>();
            if (values == null)
                return result;
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (string value in values)
            {
                if (!string.IsNullOrEmpty(value) && seen.Add(value))
                    result.Add(value);
            }
            return result;
        }

        /// <summary>
        /// Tells whether a field value holds nothing: null, no items, or only null and empty strings.
        /// </summary>
        public static bool IsNullOrEmpty(object[] value)
        {
            if (value == null)
                return true;
            foreach (object item in value)
            {
                if (item != null && !(item is string && ((string)item).Length == 0))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tells whether two sets of field values (by field name) differ; names compare without case.
        /// </summary>
        public static bool FieldValuesAreDiff(IDictionary<string, object[]> oldValues, IDictionary<string, object[]> newValues)
        {
            int oldCount = oldValues == null ? 0 : oldValues.Count;
            int newCount = newValues == null ? 0 : newValues.Count;
            if (oldCount != newCount)
                return true;
            if (oldCount == 0)
                return false;
            Dictionary<string, object[]> old = new Dictionary<string, object[]>(oldValues, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object[]> pair in newValues)
            {
                object[] oldValue;
                if (!old.TryGetValue(pair.Key, out oldValue) || FieldValueAreDiff(oldValue, pair.Value, true))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tells whether two sets of tag values (by tag name) differ.
        /// </summary>
        public static bool TagValuesAreDiff(IDictionary<string, string> oldValues, IDictionary<string, string> newValues)
        {
            int oldCount = oldValues == null ? 0 : oldValues.Count;
            int newCount = newValues == null ? 0 : newValues.Count;
            if (oldCount != newCount)
                return true;
            if (oldCount == 0)
                return false;
            foreach (KeyValuePair<string, string> pair in newValues)
            {
                string oldValue;
                if (!oldValues.TryGetValue(pair.Key, out oldValue) || !string.Equals(oldValue ?? string.Empty, pair.Value ?? string.Empty, StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tells whether two field values differ. Null and empty values are the same; with
        /// caseSensitive false, strings that differ only in case are the same.
        /// </summary>
        internal static bool FieldValueAreDiff(object[] oldValue, object[] newValue, bool caseSensitive)
        {
            int oldCount = oldValue == null ? 0 : oldValue.Length;
            int newCount = newValue == null ? 0 : newValue.Length;
            if (oldCount != newCount)
                return true;
            for (int i = 0; i < oldCount; i++)
            {
                object a = oldValue[i];
                object b = newValue[i];
                if (a is string || b is string)
                {
                    string sa = a == null ? string.Empty : a.ToString();
                    string sb = b == null ? string.Empty : b.ToString();
                    if (string.Compare(sa, sb, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) != 0)
                        return true;
                }
                else if (!object.Equals(a, b))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tells whether two tag collections hold the same tags, in any order.
        /// </summary>
        internal static bool TagsAreEquivalent(ICollection<ObnevioTag> first, ICollection<ObnevioTag> second)
        {
            int firstCount = first == null ? 0 : first.Count;
            int secondCount = second == null ? 0 : second.Count;
            if (firstCount != secondCount)
                return false;
            if (firstCount == 0)
                return true;
            HashSet<ObnevioTag> set = new HashSet<ObnevioTag>(first);
            return set.SetEquals(second);
        }
    }

    /// <summary>
    /// Images the model hands out when it has none of its own.
    /// </summary>
    internal static class ImageHelper
    {
        /// <summary>
        /// A blank white bitmap with a grey border, shown for a signature without an image.
        /// </summary>
        internal static Bitmap GetNoImageBitmap()
        {
            Bitmap bitmap = new Bitmap(64, 32);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Gray, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
            }
            return bitmap;
        }
    }

    /// <summary>
    /// Tracing shared by the assembly.
    /// </summary>
    internal static class BaseProject
    {
        /// <summary>
        /// Writes a caught exception to the debug trace.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void TraceDebugError(Exception exception)
        {
            Trace.WriteLine(exception, "Error");
        }
    }
}
