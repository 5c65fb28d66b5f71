/*
 * Keeps the PDF form fields of a master form, each as a PDFFieldProxy that copies a PDFField and
 * adds whether the field's value is read into a token and that token's name. Proxies write and
 * read themselves as Field elements, with numbers in invariant culture. PDFFieldProxyCollection
 * builds proxies from fields, clones them one by one, sorts them by name or by place on the page,
 * and hands a String token for each selected field to a ReadPDFProcessProxy. Equality compares
 * every property, and lists compare in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Processes.PDF
{
    /// <summary>
    /// How a field list is ordered: by field name, or by place on the page (pages in order, rows from
    /// the top of the page down, fields of a row from left to right).
    /// </summary>
    public enum PDFFieldProxyCompareOptions
    {
        Name,
        GroupBottomToTop_RowLeftToRight
    }

    /// <summary>
    /// A PDF form field as a master form keeps it: whether its value is read into a token, and
    /// the token's name.
    /// </summary>
    public class PDFFieldProxy
    {
        public PDFFieldProxy()
        {
        }

        /// <summary>
        /// A new proxy is selected, and its token takes the field's own name until either is
        /// changed.
        /// </summary>
        public PDFFieldProxy(PDFField field)
        {
            Name = field.Name;
            TokenName = field.Name;
            Type = field.Type;
            Value = field.Value;
            Page = field.Page;
            Bounds = field.Bounds;
            Selected = true;
        }

        public string Name { get; set; }
        public string TokenName { get; set; }
        public PDFFieldType Type { get; set; }
        /// <summary>The field's value in the master form's file.</summary>
        public string Value { get; set; }
        public int Page { get; set; }
        public RectangleF Bounds { get; set; }
        public bool Selected { get; set; }

        /// <summary>
        /// This copy is complete because every property is a string, an enum, an int, a bool or the
        /// RectangleF struct.
        /// </summary>
        public PDFFieldProxy Clone()
        {
            return (PDFFieldProxy)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            PDFFieldProxy other = obj as PDFFieldProxy;
            return other != null && other.Name == Name && other.TokenName == TokenName && other.Type == Type
                && other.Value == Value && other.Page == Page && other.Bounds == Bounds && other.Selected == Selected;
        }

        /// <summary>
        /// Only Name is hashed, which fits Equals because equal proxies always share a Name; a null
        /// Name hashes as the empty string.
        /// </summary>
        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode();
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Field");
            writer.WriteAttributeString("Name", Name ?? string.Empty);
            writer.WriteAttributeString("TokenName", TokenName ?? string.Empty);
            writer.WriteAttributeString("Type", ((int)Type).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Page", Page.ToString(CultureInfo.InvariantCulture));
            // Bounds is written as left, top, width, height, and ReadXml passes these straight
            // back to the RectangleF constructor. For example, FromLTRB(50, 700, 200, 720) is
            // written as "50,700,150,20".
            writer.WriteAttributeString("Bounds", string.Join(",", new float[] { Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height }.ConvertAll(CultureInfo.InvariantCulture)));
            writer.WriteAttributeString("Selected", XmlConvert.ToString(Selected));
            // Value is left out when it is null, so GetAttribute returns null on read and null
            // survives the round trip; an empty string survives too.
            if (Value != null)
                writer.WriteAttributeString("Value", Value);
            writer.WriteEndElement();
        }

        internal static PDFFieldProxy ReadXml(XmlReader reader)
        {
            PDFFieldProxy field = new PDFFieldProxy();
            field.Name = reader.GetAttribute("Name");
            field.TokenName = reader.GetAttribute("TokenName");
            // Missing attributes fall back to Type 0 (None), Page 0, empty bounds and Selected
            // false; the Type number is not checked against the enum.
            field.Type = (PDFFieldType)XmlConvert.ToInt32(reader.GetAttribute("Type") ?? "0");
            field.Page = XmlConvert.ToInt32(reader.GetAttribute("Page") ?? "0");
            string[] bounds = (reader.GetAttribute("Bounds") ?? "0,0,0,0").Split(',');
            field.Bounds = new RectangleF(float.Parse(bounds[0], CultureInfo.InvariantCulture), float.Parse(bounds[1], CultureInfo.InvariantCulture),
                float.Parse(bounds[2], CultureInfo.InvariantCulture), float.Parse(bounds[3], CultureInfo.InvariantCulture));
            field.Selected = XmlConvert.ToBoolean(reader.GetAttribute("Selected") ?? "false");
            field.Value = reader.GetAttribute("Value");
            // Skip moves past the whole Field element, so the caller's reader sits on whatever
            // follows it.
            reader.Skip();
            return field;
        }
    }

    internal static class PDFFloatExtensions
    {
        public static string[] ConvertAll(this float[] values, IFormatProvider format)
        {
            return Array.ConvertAll(values, v => v.ToString(format));
        }
    }

    /// <summary>
    /// The fields of a PDF master form.
    /// </summary>
    public class PDFFieldProxyCollection : List<PDFFieldProxy>
    {
        public PDFFieldProxyCollection()
        {
        }

        /// <summary>
        /// Every field read from a file, each selected under its own name.
        /// </summary>
        public PDFFieldProxyCollection(IEnumerable<PDFField> fields)
        {
            foreach (PDFField field in fields)
                Add(new PDFFieldProxy(field));
        }

        public PDFFieldProxyCollection Clone()
        {
            PDFFieldProxyCollection clone = new PDFFieldProxyCollection();
            foreach (PDFFieldProxy field in this)
                clone.Add(field.Clone());
            return clone;
        }

        public void Sort(PDFFieldProxyCompareOptions options)
        {
            if (options == PDFFieldProxyCompareOptions.Name)
            {
                // The comparison ignores case in the current culture; List.Sort is unstable, so
                // fields whose names match keep no set order.
                Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase));
                return;
            }
            // PDF coordinates grow upwards, so a higher top edge is higher on the page.
            Sort((x, y) =>
            {
                // Bounds.Bottom holds the field's PDF top edge, so within a page a larger value
                // sorts first. For example, tops of 720 and 660 sort 720 first, and two fields at
                // 720 with lefts of 50 and 300 sort 50 first. Rows are exact: a field one point
                // lower starts a new row.
                int result = x.Page.CompareTo(y.Page);
                if (result == 0)
                    result = -x.Bounds.Bottom.CompareTo(y.Bounds.Bottom);
                if (result == 0)
                    result = x.Bounds.Left.CompareTo(y.Bounds.Left);
                return result;
            });
        }

        /// <summary>
        /// Gives the process a token for each selected field.
        /// </summary>
        public void AddTokens(Proxies.ReadPDFProcessProxy proxy)
        {
            foreach (PDFFieldProxy field in this)
            {
                // Fields that are not selected get no token; each token is named by TokenName, not
                // by the field's Name.
                if (field.Selected)
                    proxy.AddFieldToken(new Token(field.TokenName, TokenType.String, proxy, proxy.Name, field.TokenName));
            }
        }

        public override bool Equals(object obj)
        {
            PDFFieldProxyCollection other = obj as PDFFieldProxyCollection;
            if (other == null || other.Count != Count)
                return false;
            // Lists with the same fields in another order are not equal.
            for (int i = 0; i < Count; i++)
            {
                if (!this[i].Equals(other[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Count is a weak hash, but it agrees with Equals, which requires equal counts.
            return Count;
        }
    }
}
