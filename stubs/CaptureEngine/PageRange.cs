// Stand-in for the native capture engine (not the product's code): the page range object. Setting
// Range parses a list of pages and spans such as "1-3,5,8-" (pages count from 1, a span may be open
// at its end); text that is not such a list fails with a COM error, as the engine's object does.
// With the SUPPORTSNEGATIVES property set, a page number may be written negative (counted from the end).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using SelsaTo;

namespace CaptureEngine
{
    [ComVisible(true)]
    [ProgId("BPObjectsClient91.BPPageRange")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PageRange : IBPPageRange
    {
        // E_INVALIDARG
        private const int InvalidArgument = unchecked((int)0x80070057);

        private string range = string.Empty;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object get_Properties(string Name)
        {
            object value;
            return this.properties.TryGetValue(Name, out value) ? value : null;
        }

        public void set_Properties(string Name, object pVal)
        {
            this.properties[Name] = pVal;
        }

        public string Range
        {
            get { return this.range; }
            set
            {
                bool negatives = Convert.ToBoolean(get_Properties("SUPPORTSNEGATIVES") ?? false);
                foreach (string part in (value ?? string.Empty).Split(','))
                {
                    Match span = Regex.Match(part, @"^\s*(-?\d+)\s*(-\s*(-?\d+)?\s*)?$");
                    if (negatives && span.Success)
                        continue;
                    string[] ends = part.Trim().Split('-');
                    int first, last;
                    bool valid = ends.Length <= 2 && int.TryParse(ends[0].Trim(), out first) && first >= 1
                        && (ends.Length == 1 || ends[1].Trim().Length == 0 || (int.TryParse(ends[1].Trim(), out last) && last >= first));
                    if (!valid)
                        throw new COMException("Invalid page range: " + part.Trim(), InvalidArgument);
                }
                this.range = value;
            }
        }
    }
}
