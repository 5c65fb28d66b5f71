/*
 * Static helpers for the field views: turning field values into arrays or display strings, copying
 * value arrays, emptying and walking WinForms control trees, and finding index ranges of
 * consecutive equal group ids.
 */
using Obnevio.FieldsViewer.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer
{
    internal static class Helper
    {
        public static string ConvertToString(object val)
        {
            if (val != null)
            {
                // Only an array's first element is returned, and only if it is a string: {"a","b"}
                // gives "a", an int array gives null, and an empty array gives an empty string.
                if (val is Array)
                {
                    Array arr = val as Array;
                    if (arr.Length > 0)
                        return arr.GetValue(0) as string;
                }
                else
                    return val.ToString();
            }
            return string.Empty;
        }

        public static object[] CloneArray(object[] objArray)
        {
            // Strings get new instances via string.Copy, while other elements keep their
            // references, so the copy is shallow.
            if (objArray == null)
                return new object[0];
            return objArray.Select(o => o is string ? (object)string.Copy((string)o) : o).ToArray();
        }

        public static object[] ConvertToArray(object val)
        {
            // A string[] also passes this test by array covariance and is returned as is; anything
            // else, null included, is wrapped in a one-element array.
            if (val is object[])
                return (object[])val;
            return new object[] { val };
        }

        public static void ClearControls(Control.ControlCollection controlCollection)
        {
            int tag = controlCollection.Count;
            // Walks from the last index down so removals don't shift the controls still to visit.
            while (tag > 0)
            {
                tag--;
                controlCollection[tag].Visible = false;
                controlCollection.RemoveAt(tag);
            }
        }

        /// <summary>
        /// Maps each run of equal non-zero values from its start index to its end index; a zero or
        /// a different non-zero value closes the run. Example: 0,5,5,0,7,7,8 gives {1:2, 4:5, 6:6}.
        /// </summary>
        public static IDictionary<int, int> FindGroupIndices(IEnumerable<int> collection)
        {
            int count = collection.Count();
            int tag = -1;
            int nonZeroInt = -1;
            int index = 0;
            SortedDictionary<int, int> groupIndices = new SortedDictionary<int, int>();
            foreach (int i in collection)
            {
                if (i != 0 && nonZeroInt != i)
                {
                    if (tag != -1)
                        groupIndices[tag] = index - 1;
                    tag = index;
                    nonZeroInt = i;
                    groupIndices.Add(index, 0);
                }
                else if (i == 0 && nonZeroInt != -1)
                {
                    groupIndices[tag] = index - 1;
                    tag = -1;
                    nonZeroInt = -1;
                }
                index++;
                // Edge case, handle last element
                if (index == count && tag != -1)
                    groupIndices[tag] = index - 1;
            }
            return groupIndices;
        }

        public static string ConvertToString(object val, FieldType type, IFieldCollectionPresenter presenter)
        {
            // A DateTime is formatted by the presenter according to type and falls through to
            // ToString for other types; null gives an empty string.
            if (val is DateTime)
            {
                if (type == FieldType.Date)
                    return presenter.GetDateAsString((DateTime)val);
                if (type == FieldType.DateTime)
                    return presenter.GetDateTimeAsString((DateTime)val);
                if (type == FieldType.Time)
                    return presenter.GetTimeAsString((DateTime)val);
            }
            else if (val == null)
            {
                return string.Empty;
            }
            return val.ToString();
        }

        public static void SetControlText(Control control, string text)
        {
            if (control != null)
                control.Text = text;
        }

        public static Control FindRootControl(Control control)
        {
            // Returns the control itself or its nearest FieldsCollectionViewer ancestor, or null
            // when there is none.
            for (; control != null; control = control.Parent)
            {
                if (control is FieldsCollectionViewer)
                    break;
            }

            return control;
        }

        public static void Trace(string format, params object[] args)
        {
        }
    }
}
