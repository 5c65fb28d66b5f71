// Stand-in for the repository server: the wire formats it answers in. The binary entry listing
// ("application/vnd.obnevio.lst", magic 0x0201FA02, version 6, UTF-8 strings) and the binary
// report stream ("application/vnd.obnevio.report", magic 0x02A9515B: elements and attributes of
// an XML tree), as Obnevio.RepositoryAccess' EntryListReader and ReportReader read them, and the XML namespaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace RepositoryServer
{
    /// <summary>Namespaces of the protocol's XML.</summary>
    public static class Ns
    {
        public static readonly XNamespace Dav = "DAV:";
        public static readonly XNamespace Cr = "http://obnevio.com/namespaces/cr/";
        public static readonly XNamespace Fields = "http://obnevio.com/namespaces/cr/fields/";
        /// <summary>
        /// A few of Obnevio.RepositoryAccess' readers look for their element in this other namespace of the protocol
        /// (field definitions, tags of an entry); those answers use it.
        /// </summary>
        public static readonly XNamespace RepositoryCr = "http://repository.example/namespaces/cr/";

        public static XAttribute[] Declarations()
        {
            return new[] { new XAttribute(XNamespace.Xmlns + "D", Dav.NamespaceName), new XAttribute(XNamespace.Xmlns + "LF", Cr.NamespaceName) };
        }
    }

    /// <summary>Type codes of values in listings and reports.</summary>
    public static class ColumnType
    {
        public const byte Null = 0, Bool = 1, Int8 = 2, Int = 3, Decimal = 4, Double = 5, String = 6, Date = 7, Time = 8, DateTime = 9, Uuid = 10, Blob = 11;
    }

    /// <summary>One column of a listing: a system column or a field (id 0xFF with its name).</summary>
    public class ListingColumn
    {
        public const byte PropertyId = 0xFF;
        public byte Id;
        public byte Type;
        public string FieldName;
        public char FieldType = 'S';
        public bool MultiValued;
        public int Format;
        public string Pattern = "";
        public string Currency = "";
    }

    public static class ListingWriter
    {
        public const int Magic = 0x0201FA02;
        public const ushort Version = 6;

        /// <summary>
        /// Writes a listing: header (version, code page, optional entry counts, columns, total and
        /// returned row counts), then one block per row. A cell value of null is sent as empty; a
        /// list of values (multi-valued field) sends its count and its first value.
        /// </summary>
        public static byte[] Write(IList<ListingColumn> columns, uint total, IList<object[]> rows, int[] counts)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream, new UTF8Encoding(false));
            w.Write(Magic);
            w.Write(Version);
            w.Write((ushort)65001);
            if (counts != null)
            {
                w.Write((ushort)17);
                w.Write((byte)0);
                foreach (int count in counts)
                    w.Write(count);
            }
            else
            {
                w.Write((ushort)0);
            }
            w.Write(columns.Count);
            w.Write(total);
            w.Write((uint)rows.Count);
            foreach (ListingColumn column in columns)
            {
                MemoryStream def = new MemoryStream();
                BinaryWriter d = new BinaryWriter(def, new UTF8Encoding(false));
                d.Write(column.Id);
                d.Write(column.Type);
                if (column.Id == ListingColumn.PropertyId)
                {
                    WriteUnicode(d, column.FieldName);
                    d.Write((byte)column.FieldType);
                    d.Write((short)column.Format);
                    WriteUnicode(d, column.Pattern ?? "");
                    WriteUnicode(d, column.Currency ?? "");
                    d.Write((byte)(column.MultiValued ? 1 : 0));
                }
                d.Flush();
                w.Write((ushort)def.Length);
                w.Write(def.ToArray());
            }
            foreach (object[] row in rows)
            {
                w.Write(Magic);
                for (int i = 0; i < columns.Count; i++)
                {
                    ListingColumn column = columns[i];
                    object value = row[i];
                    if (column.Id == ListingColumn.PropertyId && column.MultiValued)
                    {
                        IList list = value as IList;
                        w.Write((byte)(list == null ? (value == null ? 0 : 1) : list.Count));
                        if (list != null)
                            value = list.Count == 0 ? null : list[0];
                    }
                    else if (value is IList && !(value is byte[]))
                    {
                        IList list = (IList)value;
                        value = list.Count == 0 ? null : list[0];
                    }
                    WriteCell(w, column.Type, value);
                }
            }
            w.Flush();
            return stream.ToArray();
        }

        private static void WriteUnicode(BinaryWriter w, string text)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            w.Write(bytes.Length);
            w.Write(bytes);
        }

        private static void WriteString(BinaryWriter w, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            w.Write((byte)0);
            w.Write(bytes.Length);
            w.Write(bytes);
        }

        private static void WriteCell(BinaryWriter w, byte type, object value)
        {
            if (value == null)
            {
                w.Write((byte)1);
                return;
            }
            w.Write((byte)0);
            w.Write(type);
            switch (type)
            {
                case ColumnType.Int:
                    w.Write(4u);
                    w.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    break;
                case ColumnType.Int8:
                    w.Write(8u);
                    w.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                case ColumnType.Double:
                    w.Write(8u);
                    w.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case ColumnType.Decimal:
                    WriteString(w, Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
                case ColumnType.Bool:
                    w.Write(1u);
                    w.Write((byte)((bool)value ? 1 : 0));
                    break;
                case ColumnType.Date:
                case ColumnType.DateTime:
                case ColumnType.Time:
                    w.Write(8u);
                    DateTime time = (DateTime)value;
                    w.Write(time == DateTime.MinValue ? 0L : DateTime.SpecifyKind(time, DateTimeKind.Utc).ToFileTimeUtc());
                    break;
                case ColumnType.Uuid:
                    w.Write(16u);
                    w.Write(((Guid)value).ToByteArray());
                    break;
                case ColumnType.Blob:
                    byte[] blob = (byte[])value;
                    w.Write(blob.Length);
                    w.Write(blob);
                    break;
                default:
                    WriteString(w, Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }
    }

    /// <summary>Encodes an XML tree (elements and attributes only) as a report stream.</summary>
    public static class ReportWriter
    {
        public const int Magic = 0x02A9515B;
        private const byte Delimiter = 0xCE;

        public static byte[] Write(XElement root)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(Magic);
            w.Write((ushort)2);
            w.Write((ushort)65001);
            Dictionary<string, byte> namespaces = new Dictionary<string, byte>();
            Dictionary<string, byte> names = new Dictionary<string, byte>();
            WriteElement(w, root, namespaces, names);
            w.Flush();
            return stream.ToArray();
        }

        private static byte Define(BinaryWriter w, string ns, string localName, Dictionary<string, byte> namespaces, Dictionary<string, byte> names)
        {
            byte nsNumber;
            if (!namespaces.TryGetValue(ns, out nsNumber))
            {
                nsNumber = (byte)namespaces.Count;
                namespaces[ns] = nsNumber;
                w.Write(Delimiter);
                w.Write((byte)0x02);
                w.Write(nsNumber);
                WriteString(w, ns);
            }
            string key = ns + "\n" + localName;
            byte number;
            if (!names.TryGetValue(key, out number))
            {
                number = (byte)names.Count;
                names[key] = number;
                w.Write(Delimiter);
                w.Write((byte)0x03);
                w.Write(nsNumber);
                w.Write(number);
                WriteString(w, localName);
            }
            return number;
        }

        private static void WriteElement(BinaryWriter w, XElement element, Dictionary<string, byte> namespaces, Dictionary<string, byte> names)
        {
            byte number = Define(w, element.Name.NamespaceName, element.Name.LocalName, namespaces, names);
            w.Write(Delimiter);
            w.Write((byte)0x04);
            w.Write(number);
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                byte attributeNumber = Define(w, element.Name.NamespaceName, attribute.Name.LocalName, namespaces, names);
                w.Write(Delimiter);
                w.Write((byte)0x05);
                w.Write(attributeNumber);
                w.Write(ColumnType.String);
                WriteString(w, attribute.Value);
            }
            foreach (XElement child in element.Elements())
                WriteElement(w, child, namespaces, names);
            w.Write(Delimiter);
            w.Write((byte)0x06);
        }

        private static void WriteString(BinaryWriter w, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }
    }

    /// <summary>Conversions between stored values and the protocol's forms.</summary>
    public static class Values
    {
        public static string Bool(bool value)
        {
            return value ? "T" : "F";
        }

        public static bool ParseBool(string value)
        {
            value = (value ?? "").Trim();
            return value == "T" || value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static string Rfc1123(DateTime utc)
        {
            return utc.ToString("r", CultureInfo.InvariantCulture);
        }

        /// <summary>A binary security identifier (revision, count, 6-byte authority, sub-authorities).</summary>
        public static byte[] SidBytes(string sid)
        {
            if (string.IsNullOrEmpty(sid))
                return null;
            string[] parts = sid.Split('-');
            long authority = long.Parse(parts[2], CultureInfo.InvariantCulture);
            List<byte> bytes = new List<byte> { byte.Parse(parts[1], CultureInfo.InvariantCulture), (byte)(parts.Length - 3) };
            for (int i = 5; i >= 0; i--)
                bytes.Add((byte)(authority >> (8 * i)));
            for (int i = 3; i < parts.Length; i++)
                bytes.AddRange(BitConverter.GetBytes(uint.Parse(parts[i], CultureInfo.InvariantCulture)));
            return bytes.ToArray();
        }

        /// <summary>Whether a text is a valid value of a field type (as the client writes values).</summary>
        public static bool IsValid(string type, string value)
        {
            if (string.IsNullOrEmpty(value))
                return true;
            switch (type)
            {
                case "N":
                    decimal d;
                    return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d);
                case "H":
                    short s;
                    return short.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out s);
                case "I":
                    int i;
                    return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
                case "D":
                case "A":
                    DateTime t;
                    return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out t);
                case "T":
                    TimeSpan ts;
                    return TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out ts);
                default:
                    return true;
            }
        }

        /// <summary>The typed value of a stored field text, for a listing cell of the field's column type.</summary>
        public static object Typed(string type, string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            switch (type)
            {
                case "N":
                    return decimal.Parse(value, NumberStyles.Any, CultureInfo.InvariantCulture);
                case "H":
                case "I":
                    return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                case "D":
                case "A":
                    return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                case "T":
                    return DateTime.MinValue.AddYears(1600) + TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        public static byte ListingType(string fieldType)
        {
            switch (fieldType)
            {
                case "N": return ColumnType.Decimal;
                case "H":
                case "I": return ColumnType.Int;
                case "D": return ColumnType.Date;
                case "A": return ColumnType.DateTime;
                case "T": return ColumnType.Time;
                default: return ColumnType.String;
            }
        }
    }
}
