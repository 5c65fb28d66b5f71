// Stand-in for the repository server: entry reports and listings (XREPORT with a "browse" body:
// the entry itself at depth 0, a folder's children at depth 1 with filter, sort and window), and
// entry properties (PROPFIND for field values, geography and version history; PROPPATCH for
// template, fields, comment, language, electronic file information, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static partial class Entries
    {
        /// <summary>System columns: protocol name, wire id and value type.</summary>
        private static readonly Dictionary<string, Tuple<byte, byte>> SystemColumns = new Dictionary<string, Tuple<byte, byte>>
        {
            { "column_id", Col(0x01, ColumnType.Int) }, { "column_name", Col(0x02, ColumnType.String) },
            { "column_propset", Col(0x04, ColumnType.String) }, { "column_volume", Col(0x05, ColumnType.String) },
            { "column_linkto", Col(0x06, ColumnType.Int) }, { "column_flags", Col(0x07, ColumnType.Int) },
            { "column_created", Col(0x08, ColumnType.DateTime) }, { "column_modified", Col(0x09, ColumnType.DateTime) },
            { "column_numpages", Col(0x0A, ColumnType.Int) }, { "column_highestpage", Col(0x0B, ColumnType.Int) },
            { "column_mimetype", Col(0x0C, ColumnType.String) }, { "column_extension", Col(0x0D, ColumnType.String) },
            { "column_permissions", Col(0x0E, ColumnType.Int) }, { "column_linktype", Col(0x0F, ColumnType.Int) },
            { "column_volumeid", Col(0x1A, ColumnType.Int) }, { "column_propsetid", Col(0x1B, ColumnType.Int) },
            { "column_ocred", Col(0x1C, ColumnType.Int) }, { "column_version", Col(0x1F, ColumnType.Int) },
            { "column_islatest", Col(0x20, ColumnType.Bool) }, { "column_haschildfolders", Col(0x22, ColumnType.Bool) },
            { "column_parentid", Col(0x23, ColumnType.Int) }, { "column_path", Col(0x24, ColumnType.String) },
            { "column_hitcount", Col(0x25, ColumnType.Int) }, { "column_displayname", Col(0x26, ColumnType.String) },
            { "column_entrytype", Col(0x27, ColumnType.Int) }, { "column_isindexed", Col(0x28, ColumnType.Bool) },
            { "column_creator_sid", Col(0x2A, ColumnType.Blob) }, { "column_color", Col(0x2B, ColumnType.Int) },
            { "column_language", Col(0x2C, ColumnType.String) }, { "column_doclink", Col(0x30, ColumnType.String) },
            { "column_tags", Col(0x31, ColumnType.String) }, { "column_uuid", Col(0x33, ColumnType.Uuid) },
            { "column_elecsize", Col(0x34, ColumnType.Int8) }, { "column_creator_name", Col(0x35, ColumnType.String) },
            { "column_plock_owner_name", Col(0x36, ColumnType.String) }, { "column_plock_owner_sid", Col(0x37, ColumnType.Blob) },
            { "column_plock_comment", Col(0x38, ColumnType.String) }, { "column_notindexable", Col(0x39, ColumnType.Bool) },
            { "column_comment", Col(0x3A, ColumnType.String) }, { "column_lock_owner_name", Col(0x3B, ColumnType.String) },
            { "column_lock_owner_sid", Col(0x3C, ColumnType.Blob) }, { "column_lock_type", Col(0x3D, ColumnType.Int) },
            { "column_record_folder_id", Col(0x3E, ColumnType.Int) }, { "column_series_code", Col(0x3F, ColumnType.String) },
            { "column_owner_sid", Col(0x51, ColumnType.Blob) }, { "column_owner_name", Col(0x52, ColumnType.String) },
            { "column_filterexpr", Col(0x55, ColumnType.String) }, { "column_inheritfilter", Col(0x56, ColumnType.Bool) },
            { "column_etag", Col(0x57, ColumnType.Int8) }, { "column_modifier_name", Col(0x58, ColumnType.String) },
            { "column_modifier_sid", Col(0x59, ColumnType.Blob) }, { "column_feature_rights", Col(0x5A, ColumnType.Int) },
            { "column_total_doc_size", Col(0x5C, ColumnType.Int8) }, { "column_version_controlled", Col(0x5E, ColumnType.Bool) },
            { "column_checked_out", Col(0x5F, ColumnType.Bool) }, { "column_checked_out_by_name", Col(0x60, ColumnType.String) },
            { "column_checked_out_by_sid", Col(0x61, ColumnType.Blob) }, { "column_maxrev", Col(0x62, ColumnType.Int) },
            { "column_classlevel", Col(0x63, ColumnType.Int) }, { "column_forcedvercontrol", Col(0x65, ColumnType.Bool) },
            { "column_edoclastmod", Col(0x66, ColumnType.DateTime) }, { "column_doc_sig_count", Col(0x67, ColumnType.Int) },
            { "column_has_edoc", Col(0x69, ColumnType.Bool) }, { "column_has_text", Col(0x6A, ColumnType.Bool) },
            { "column_has_image", Col(0x6B, ColumnType.Bool) }, { "column_has_thmb", Col(0x6C, ColumnType.Bool) },
            { "column_has_loc", Col(0x6D, ColumnType.Bool) }, { "column_propset_color", Col(0x6F, ColumnType.Int) },
            { "column_checked_out_by_name2", Col(0x70, ColumnType.String) }, { "column_checked_out_by_sid2", Col(0x71, ColumnType.Blob) },
            { "column_geotext", Col(0x7B, ColumnType.String) }, { "column_plock_date", Col(0x7C, ColumnType.DateTime) },
            { "column_inrecordseries", Col(0x7D, ColumnType.Bool) }, { "column_in_closed_folder", Col(0x7E, ColumnType.Bool) },
            { "column_ismigrating", Col(0x7F, ColumnType.Bool) }, { "column_hasaltedoc", Col(0x80, ColumnType.Bool) },
            { "column_flagsex", Col(0x81, ColumnType.Int) }, { "column_plocked", Col(0x82, ColumnType.Bool) },
            { "column_docmarkup", Col(0x83, ColumnType.Bool) }, { "column_redactlog", Col(0x84, ColumnType.Int) },
        };

        private static Tuple<byte, byte> Col(byte id, byte type)
        {
            return Tuple.Create(id, type);
        }

        /// <summary>The value of a system column for an entry; null where the entry has none.</summary>
        private static object SystemValue(string column, Entry e)
        {
            TempLock held = LockOf(e);
            TemplateDef template = string.IsNullOrEmpty(e.Template) ? null : Store.FindTemplate(e.Template);
            bool doc = e.Type == 2;
            switch (column)
            {
                case "column_id": return e.Id;
                case "column_name":
                case "column_displayname": return e.Id == 1 ? "" : e.Name.Replace('/', '\\');
                // The folder the entry is in; the client joins it with the name.
                case "column_path": return e.Id == 1 ? "/" : Store.ProtocolPath(Store.Get(e.ParentId));
                case "column_propset": return e.Template ?? "";
                case "column_propsetid": return template == null ? 0 : template.Id;
                case "column_propset_color": return null;
                case "column_volume": return e.Volume;
                case "column_volumeid": return 1;
                case "column_linkto": return e.Type == 3 ? (object)e.LinkTo : null;
                case "column_linktype":
                    Entry target = e.Type == 3 ? Store.Get(e.LinkTo) : null;
                    return target == null ? null : (object)target.Type;
                case "column_flags": return 0;
                case "column_created": return e.CreatedUtc;
                case "column_modified": return e.ModifiedUtc;
                case "column_numpages":
                case "column_highestpage": return doc ? (object)e.Pages.Count : null;
                case "column_ocred": return doc ? (object)e.Pages.Count(p => p.Text != null) : null;
                case "column_mimetype": return doc ? e.EdocMime : null;
                case "column_extension": return doc ? e.Extension : null;
                case "column_permissions": return -1;
                case "column_feature_rights": return -1;
                case "column_version": return doc ? (object)e.Versions.Count : null;
                case "column_islatest": return true;
                case "column_haschildfolders": return Store.Children(e.Id).Any(x => x.Type == 1);
                case "column_parentid": return e.Id == 1 ? 0 : e.ParentId;
                case "column_hitcount": return 0;
                case "column_entrytype": return e.Type;
                case "column_isindexed": return false;
                case "column_creator_sid":
                    Account creator = Store.FindAccount(e.CreatorName ?? "");
                    return creator == null ? null : Values.SidBytes(creator.Sid);
                case "column_language": return e.Language;
                case "column_tags": return string.Join(";", e.Tags.Select(a => Store.Data.Tags.Where(t => t.Id == a.TagId).Select(t => t.Name).FirstOrDefault()).Where(n => n != null));
                case "column_uuid": return e.Uuid;
                case "column_elecsize": return doc ? (object)e.EdocSize : null;
                case "column_total_doc_size": return doc ? (object)(e.EdocSize + e.Pages.Sum(p => (long)BlobSize(p.Image) + BlobSize(p.Text))) : null;
                case "column_creator_name": return e.CreatorName;
                case "column_owner_name":
                    Account owner = Store.FindAccountBySid(e.OwnerSid ?? "");
                    return owner == null ? null : owner.Name;
                case "column_owner_sid": return Values.SidBytes(e.OwnerSid);
                case "column_plock_owner_name": return e.PLockOwner;
                case "column_plock_owner_sid": return Values.SidBytes(e.PLockSid);
                case "column_plock_comment": return e.PLockComment;
                case "column_plock_date": return e.PLockToken == null ? null : (object)e.PLockDateUtc;
                case "column_notindexable": return e.IsNotIndexable;
                case "column_comment": return e.Comment;
                case "column_lock_owner_name": return held == null ? e.PLockOwner : held.OwnerName;
                case "column_lock_owner_sid": return Values.SidBytes(held == null ? e.PLockSid : held.Sid);
                case "column_lock_type": return held != null ? 1 : e.PLockToken != null ? 2 : 0;
                case "column_record_folder_id": return 0;
                case "column_inrecordseries":
                case "column_in_closed_folder":
                case "column_ismigrating":
                case "column_hasaltedoc":
                case "column_docmarkup":
                case "column_inheritfilter": return false;
                // The stand-in keeps no extended flags and no redaction logs.
                case "column_flagsex":
                case "column_redactlog": return 0;
                case "column_plocked": return e.PLockToken != null;
                case "column_filterexpr": return "";
                case "column_classlevel": return e.ClassificationLevel;
                case "column_etag": return e.ETag;
                case "column_version_controlled": return e.VersionControlled;
                case "column_checked_out": return e.CheckedOut;
                case "column_checked_out_by_sid":
                case "column_checked_out_by_sid2": return Values.SidBytes(e.CheckedOutBySid);
                case "column_checked_out_by_name":
                case "column_checked_out_by_name2":
                    Account by = Store.FindAccountBySid(e.CheckedOutBySid ?? "");
                    return by == null ? null : by.Name;
                case "column_maxrev": return doc ? (object)e.Versions.Count : null;
                case "column_forcedvercontrol": return e.AutoVersionChildren;
                case "column_edoclastmod": return doc && e.Edoc != null ? (object)e.EdocModifiedUtc : null;
                case "column_doc_sig_count": return 0;
                case "column_has_edoc": return e.Edoc != null;
                case "column_has_text": return e.Pages.Any(p => p.Text != null);
                case "column_has_image": return e.Pages.Any(p => p.Image != null);
                case "column_has_thmb": return e.Pages.Any(p => p.Thumbnail != null);
                case "column_has_loc": return e.Pages.Any(p => p.Locations != null);
                case "column_geotext": return e.GeoText;
                default: return null;
            }
        }

        private static int BlobSize(string blob)
        {
            byte[] data = Store.ReadBlob(blob);
            return data == null ? 0 : data.Length;
        }

        private static bool IsFieldsNamespace(XName name)
        {
            return name.NamespaceName.EndsWith("/fields/", StringComparison.Ordinal);
        }

        /// <summary>Columns asked for in a "browse" body; unknown system columns are left out.</summary>
        private static List<Tuple<ListingColumn, string>> Columns(XElement columnsElement)
        {
            List<Tuple<ListingColumn, string>> columns = new List<Tuple<ListingColumn, string>>();
            if (columnsElement == null)
                return columns;
            foreach (XElement element in columnsElement.Elements())
            {
                if (IsFieldsNamespace(element.Name))
                {
                    string fieldName = XmlConvert.DecodeName(element.Name.LocalName);
                    FieldDef field = Store.FindField(fieldName);
                    string type = field == null ? "S" : field.Type;
                    columns.Add(Tuple.Create(new ListingColumn
                    {
                        Id = ListingColumn.PropertyId,
                        Type = Values.ListingType(type),
                        FieldName = field == null ? fieldName : field.Name,
                        FieldType = type[0],
                        MultiValued = field != null && field.IsMultiValue,
                        Format = field == null ? 0 : field.Format,
                        Pattern = field == null ? "" : field.Pattern,
                        Currency = field == null ? "" : field.Currency,
                    }, (string)null));
                }
                else
                {
                    Tuple<byte, byte> column;
                    if (SystemColumns.TryGetValue(element.Name.LocalName, out column))
                        columns.Add(Tuple.Create(new ListingColumn { Id = column.Item1, Type = column.Item2 }, element.Name.LocalName));
                }
            }
            return columns;
        }

        private static object CellValue(Tuple<ListingColumn, string> column, Entry e)
        {
            if (column.Item2 != null)
                return SystemValue(column.Item2, e);
            FieldValue value = e.GetField(column.Item1.FieldName);
            if (value == null || value.Values.Count == 0)
                return null;
            string type = column.Item1.FieldType.ToString();
            List<object> typed = value.Values.Select(v => Values.Typed(type, v)).ToList();
            return column.Item1.MultiValued ? (object)typed : typed[0];
        }

        /// <summary>
        /// XREPORT: a listing of the entry itself (depth 0, or depth 1 without "continue"), of the
        /// entries named in "multitarget", or of a folder's children (depth 1 with "continue":
        /// filter, sort, window and entry counts).
        /// </summary>
        internal static void Report(Context c, Entry entry, IEnumerable<Entry> results = null)
        {
            XDocument body = c.Xml();
            XElement browse = body == null ? null : body.Root;
            Func<string, string> value = name => browse == null ? null : browse.Elements().Where(x => x.Name.LocalName == name).Select(x => x.Value).FirstOrDefault();
            if (browse == null || browse.Name.LocalName != "browse")
            {
                Pages.PageReport(c, entry);
                return;
            }
            List<Tuple<ListingColumn, string>> columns = Columns(browse.Elements().FirstOrDefault(x => x.Name.LocalName == "columns"));
            if (columns.Count == 0)
                columns.Add(Tuple.Create(new ListingColumn { Id = 0x01, Type = ColumnType.Int }, "column_id"));

            if (Values.ParseBool(value("followshortcut")) && entry.Type == 3)
            {
                entry = Store.Get(entry.LinkTo);
                if (entry == null)
                    throw new ServerError(404, ServerError.NotFound, "The shortcut's target is gone.");
            }
            List<Entry> entries;
            string multitarget = value("multitarget");
            // A search's or query's results are listed like a folder's children.
            bool children = results != null || (value("depth") == "1" && c.Query["continue"] != null);
            int[] counts = null;
            uint total;
            if (!string.IsNullOrEmpty(multitarget))
            {
                entries = multitarget.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(id => Store.Get(int.Parse(id, CultureInfo.InvariantCulture))).Where(x => x != null).ToList();
                total = (uint)entries.Count;
            }
            else if (!children)
            {
                entries = new List<Entry> { entry };
                total = 1;
            }
            else
            {
                if (results == null && entry.Type != 1)
                    throw new ServerError(400, ServerError.InvalidArgument, "Not a folder.");
                IEnumerable<Entry> all = (results ?? Store.Children(entry.Id)).Where(x => Security.Allows(c.Session, x, Security.Browse));
                if (Values.ParseBool(value("returnentrycounts")))
                {
                    List<Entry> list = all.ToList();
                    counts = new[]
                    {
                        list.Count(x => x.Type == 1), list.Count(x => x.Type == 2),
                        list.Count(x => x.Type == 3 && Store.Get(x.LinkTo) != null && Store.Get(x.LinkTo).Type == 1),
                        list.Count(x => x.Type == 3 && Store.Get(x.LinkTo) != null && Store.Get(x.LinkTo).Type != 1),
                    };
                }
                XElement filter = browse.Elements().FirstOrDefault(x => x.Name.LocalName == "filter");
                if (filter != null && filter.Elements().Any())
                    all = all.Where(x => Shown(x, filter.Elements().First().Name.LocalName));
                if (browse.Elements().Any(x => x.Name.LocalName == "includeshortcuts") && !Values.ParseBool(value("includeshortcuts")))
                    all = all.Where(x => x.Type != 3);
                entries = Sort(all, browse, Values.ParseBool(value("groupbyetype"))).ToList();
                total = (uint)entries.Count;
                string window = value("window");
                if (!string.IsNullOrEmpty(window))
                {
                    string[] bounds = window.Split(',');
                    int start = bounds[0].Length == 0 ? 0 : int.Parse(bounds[0], CultureInfo.InvariantCulture);
                    int end = bounds.Length < 2 || bounds[1].Length == 0 ? entries.Count - 1 : int.Parse(bounds[1], CultureInfo.InvariantCulture);
                    entries = entries.Skip(Math.Max(0, start)).Take(Math.Max(0, end - start + 1)).ToList();
                }
                c.ResponseHeaders["X-LF-ContinuationGUID"] = Guid.NewGuid().ToString("D");
            }
            List<object[]> rows = entries.Select(x => columns.Select(col => CellValue(col, x)).ToArray()).ToList();
            byte[] listing = ListingWriter.Write(columns.Select(col => col.Item1).ToList(), total, rows, counts);
            string listingId = value("listingid");
            c.ResponseHeaders["X-LF-UUID"] = string.IsNullOrEmpty(listingId) ? Guid.NewGuid().ToString("D") : listingId;
            c.Send(200, listing, "application/vnd.obnevio.lst");
        }

        private static bool Shown(Entry e, string filter)
        {
            Entry target = e.Type == 3 ? Store.Get(e.LinkTo) : null;
            switch (filter)
            {
                case "fold": return e.Type == 1;
                case "doc": return e.Type == 2;
                case "docsc": return target != null && target.Type == 2;
                case "foldsc": return target != null && target.Type == 1;
                case "notdoc": return e.Type != 2;
                case "notfold": return e.Type != 1;
                case "shortcut": return e.Type == 3;
                default: return true;
            }
        }

        /// <summary>
        /// Sort order of a listing: "sortby" naming one column (with "sortasc" beside it) or
        /// several columns each with a "sortasc" attribute; by name when none is given. With
        /// "groupbyetype" folders come first.
        /// </summary>
        private static IEnumerable<Entry> Sort(IEnumerable<Entry> entries, XElement browse, bool groupByType)
        {
            List<Tuple<string, bool, bool>> keys = new List<Tuple<string, bool, bool>>();
            XElement sortBy = browse.Elements().FirstOrDefault(x => x.Name.LocalName == "sortby");
            XElement sortAsc = browse.Elements().FirstOrDefault(x => x.Name.LocalName == "sortasc");
            if (sortBy != null)
            {
                foreach (XElement key in sortBy.Elements())
                {
                    XAttribute asc = key.Attribute("sortasc");
                    bool ascending = asc != null ? Values.ParseBool(asc.Value) : sortAsc == null || Values.ParseBool(sortAsc.Value);
                    bool isField = IsFieldsNamespace(key.Name);
                    keys.Add(Tuple.Create(isField ? XmlConvert.DecodeName(key.Name.LocalName) : key.Name.LocalName, isField, ascending));
                }
            }
            if (keys.Count == 0)
                keys.Add(Tuple.Create("column_name", false, true));
            IOrderedEnumerable<Entry> ordered = entries.OrderBy(e => groupByType ? (e.Type == 1 ? 0 : 1) : 0);
            foreach (Tuple<string, bool, bool> key in keys)
            {
                Func<Entry, object> selector;
                if (key.Item2)
                {
                    string fieldName = key.Item1;
                    FieldDef field = Store.FindField(fieldName);
                    selector = e =>
                    {
                        FieldValue v = e.GetField(fieldName);
                        return v == null || v.Values.Count == 0 ? null : Values.Typed(field == null ? "S" : field.Type, v.Values[0]);
                    };
                }
                else
                {
                    string columnName = key.Item1;
                    selector = e => SystemValue(columnName, e);
                }
                ordered = key.Item3 ? ordered.ThenBy(selector, ValueComparer.Instance) : ordered.ThenByDescending(selector, ValueComparer.Instance);
            }
            return ordered.ThenBy(e => e.Id);
        }

        private sealed class ValueComparer : IComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null)
                    return x == null ? (y == null ? 0 : -1) : 1;
                if (x is string && y is string)
                    return StringComparer.CurrentCultureIgnoreCase.Compare(x, y);
                if (x is byte[] || y is byte[] || x.GetType() != y.GetType())
                    return string.CompareOrdinal(x.ToString(), y.ToString());
                return ((IComparable)x).CompareTo(y);
            }
        }
    }
}
