// Stand-in for the repository server: the SQL-like query language ("/+LF/query/..."). A query
// "SELECT [TOP n] columns|* FROM LF.table [WHERE condition] [ORDER BY column [ASC|DESC], ...]" runs
// on the store's tables (LF.entry, LF.page, LF.volume, LF.pset, LF.prop_def, LF.prop_value,
// LF.link_def, LF.entry_link, LF.tag_def, LF.entry_tag); a condition compares columns with literals
// or bind variables (":name", given through /+LF/query/bindvariable) with = <> < <= > >= LIKE, AND,
// OR, NOT and parentheses. Entries the session may not browse are left out. Execute answers with a
// finished long operation; the header and the rows are then read in XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace RepositoryServer
{
    /// <summary>A query's operation: its text, bind variables, and the result once run.</summary>
    public class QueryOperation : Operation
    {
        public string Text;
        public List<object> Variables = new List<object>();
        public List<string> Columns;
        public List<object[]> Rows;
        public int Read;
    }

    public static class Queries
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        private static Dictionary<string, object> Row(params object[] pairs)
        {
            Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                row[(string)pairs[i]] = pairs[i + 1];
            return row;
        }

        /// <summary>The rows of a table, each column by name.</summary>
        private static IEnumerable<Dictionary<string, object>> Table(string name, Session session)
        {
            IEnumerable<Entry> entries = Store.Data.Entries.Where(e => Security.Allows(session, e, Security.Browse));
            switch (name.ToLowerInvariant())
            {
                case "lf.entry":
                    return entries.Select(e => Row("entry_id", e.Id, "name", e.Name, "parent_id", e.ParentId, "etype", e.Type,
                        "pset_id", string.IsNullOrEmpty(e.Template) || Store.FindTemplate(e.Template) == null ? 0 : Store.FindTemplate(e.Template).Id,
                        "vol_id", Store.Data.Volumes.Where(v => string.Equals(v.Name, e.Volume, StringComparison.OrdinalIgnoreCase)).Select(v => v.Id).FirstOrDefault(),
                        "create_date", e.CreatedUtc, "modify_date", e.ModifiedUtc, "creator", e.CreatorName, "page_count", e.Pages.Count,
                        "edoc_ext", e.Extension, "link_to", e.LinkTo));
                case "lf.page":
                    return entries.SelectMany(e => e.Pages.Select((p, i) => Row("entry_id", e.Id, "page_id", p.Id, "page_num", i + 1,
                        "has_text", p.Text != null, "has_image", p.Image != null, "has_thumbnail", p.Thumbnail != null, "has_location", p.Locations != null, "native_language", e.Language)));
                case "lf.volume":
                    return Store.Data.Volumes.Select(v => Row("vol_id", v.Id, "vol_name", v.Name, "fixpath", v.FixedPath, "removable", v.RemovablePath, "logical", v.Logical));
                case "lf.pset":
                    return Store.Data.Templates.Select(t => Row("pset_id", t.Id, "pset_name", t.Name, "pset_desc", t.Description, "color", t.Color));
                case "lf.prop_def":
                    return Store.Data.Fields.Select(f => Row("prop_id", f.Id, "prop_name", f.Name, "prop_type", f.Type, "prop_size", f.MaxLength, "is_multi_value", f.IsMultiValue));
                case "lf.prop_value":
                    return entries.SelectMany(e => e.Fields.SelectMany(f => f.Values.Select((v, i) =>
                    {
                        FieldDef def = Store.FindField(f.Name);
                        decimal number;
                        DateTime date;
                        return Row("entry_id", e.Id, "prop_id", def == null ? 0 : def.Id, "pos", i + 1, "str_val", v,
                            "num_val", decimal.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? (object)number : null,
                            "date_val", DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : null);
                    })));
                case "lf.link_def":
                    return Store.Data.LinkTypes.Select(l => Row("link_type_id", l.Id, "source_label", l.SourceLabel, "target_label", l.TargetLabel, "link_desc", l.Description));
                case "lf.entry_link":
                    return Store.Data.Links.Select(l => Row("link_id", l.Id, "link_type_id", l.LinkTypeId, "source_id", l.SourceId, "target_id", l.TargetId, "link_comment", l.Comment));
                case "lf.tag_def":
                    return Store.Data.Tags.Select(t => Row("tag_id", t.Id, "tag_name", t.Name, "tag_desc", t.Description, "is_secure", t.IsSecure));
                case "lf.entry_tag":
                    return entries.SelectMany(e => e.Tags.Select(a => Row("entry_id", e.Id, "tag_id", a.TagId, "tag_comment", a.Comment)));
            }
            throw new QuerySyntaxError("No such table: " + name + ".");
        }

        public static void Handle(Context c, List<string> rest)
        {
            string verb = rest.Count > 1 ? rest[1] : "";
            if ((verb == "execute" || verb == "parseex") && c.Method == "SEARCH")
            {
                XElement body = c.Xml().Root;
                QueryOperation op = new QueryOperation { Name = "query", SessionToken = c.Session.Token };
                op.Text = body.Elements().Where(x => x.Name.LocalName == "query").Select(x => x.Value).FirstOrDefault() ?? "";
                if (verb == "parseex")
                    op.Text = System.Net.WebUtility.HtmlDecode(op.Text);
                Searching.Operations[op.Uuid] = op;
                if (verb == "execute")
                    Run(c, op);
                Accepted(c, op);
                return;
            }
            Operation found;
            Guid id;
            QueryOperation query = rest.Count > 2 && Guid.TryParse(rest[2], out id) && Searching.Operations.TryGetValue(id, out found) && found.SessionToken == c.Session.Token ? found as QueryOperation : null;
            if (query == null)
                throw new ServerError(404, ServerError.NotFound, "No such query.");
            switch (verb)
            {
                case "bindvariable":
                    List<string> names = Regex.Matches(query.Text, @"(?<![\w'])[:@](\w+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
                    if (c.Method == "GET")
                        c.SendXml(202, new XElement(Ns.Cr + "querybindvariables", Ns.Declarations(), new XAttribute("querybindvariablesize", names.Count),
                            names.Select((n, i) => new XElement(Ns.Cr + "querybindvariable", new XAttribute("querybindvariablepos", i), new XAttribute("querybindvariabletype", 0)))));
                    else
                    {
                        query.Variables = c.Method == "DELETE" ? new List<object>() : c.Xml().Root.Elements().OrderBy(x => (int)x.Attribute("querybindvariablepos"))
                            .Select(x => (object)(string)x.Attribute("querybindvariablevalue")).ToList();
                        c.Send(202);
                    }
                    return;
                case "executeex":
                    Run(c, query);
                    Accepted(c, query);
                    return;
                case "header":
                    c.SendXml(200, new XElement(Ns.Cr + "query-header", Ns.Declarations(),
                        query.Columns.Select((n, i) => new XElement(Ns.Cr + "srhcol", new XAttribute("colname", n), new XAttribute("coltype", TypeCode(query.Rows.Select(r => r[i]).FirstOrDefault(v => v != null)))))));
                    return;
                case "result":
                    int num = int.Parse(c.Query["num"] ?? "100", CultureInfo.InvariantCulture);
                    List<object[]> rows = query.Rows.Skip(query.Read).Take(num).ToList();
                    query.Read += rows.Count;
                    c.ResponseHeaders["X-LF-LFQLResultDone"] = query.Read >= query.Rows.Count ? "0" : "1";
                    c.SendXml(200, new XElement(Ns.Cr + "query-result", Ns.Declarations(), rows.Select(r => new XElement(Ns.Cr + "srhrow",
                        r.Select((v, i) => v == null ? new XElement(Ns.Cr + "srhcol", new XAttribute("colisnull", 1))
                            : new XElement(Ns.Cr + "srhcol", new XAttribute("coltype", TypeCode(v)), new XElement(Ns.Cr + Element(v), Text(v))))))));
                    return;
                case "end":
                    Searching.Operations.Remove(query.Uuid);
                    c.Send(200);
                    return;
            }
            throw new ServerError(404, ServerError.NotFound, "No such query service: " + verb);
        }

        private static void Accepted(Context c, Operation op)
        {
            c.SendXml(202, new XElement(Ns.Cr + "response", Ns.Declarations(), new XAttribute("status", 202),
                op.ErrorCode != 0 ? new XAttribute("errorcode", op.ErrorCode) : null, new XElement(Ns.Cr + "operation", op.Uuid.ToString("N"))));
        }

        private static int TypeCode(object v)
        {
            return v is bool ? 4 : v is int ? 1 : v is long ? 2 : v is decimal ? 3 : v is DateTime ? 7 : 5;
        }

        private static string Element(object v)
        {
            return v is bool ? "colbool" : v is int ? "colint" : v is long ? "colint8" : v is decimal ? "coldec" : v is DateTime ? "coldate" : "colstr";
        }

        private static string Text(object v)
        {
            return v is bool ? ((bool)v ? "true" : "false") : v is DateTime ? ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs the query; a query that does not parse ends its operation with an error code.</summary>
        private static void Run(Context c, QueryOperation op)
        {
            try
            {
                new Parser(op.Text, op.Variables).Run(op, c.Session);
            }
            catch (QuerySyntaxError error)
            {
                Console.WriteLine("query syntax error: " + error.Message);
                op.ErrorCode = QuerySyntaxError.Code;
                op.Columns = new List<string>();
                op.Rows = new List<object[]>();
            }
        }

        private sealed class Parser
        {
            private readonly List<string> tokens;
            private readonly List<object> variables;
            private readonly Dictionary<string, int> names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            private int at;

            public Parser(string text, List<object> variables)
            {
                tokens = Regex.Matches(text, @"'(?:[^']|'')*'|[:@]\w+|[\w\.]+|<>|<=|>=|!=|[=<>(),*]|\S").Cast<Match>().Select(m => m.Value).ToList();
                this.variables = variables;
            }

            private string Peek
            {
                get { return at < tokens.Count ? tokens[at] : ""; }
            }

            private bool Take(string word)
            {
                if (string.Equals(Peek, word, StringComparison.OrdinalIgnoreCase))
                {
                    at++;
                    return true;
                }
                return false;
            }

            private string Next()
            {
                if (at >= tokens.Count)
                    throw new QuerySyntaxError("The query ends too early.");
                return tokens[at++];
            }

            public void Run(QueryOperation op, Session session)
            {
                if (!Take("SELECT"))
                    throw new QuerySyntaxError("A query starts with SELECT.");
                int top = int.MaxValue;
                if (Take("TOP"))
                    top = int.Parse(Next(), CultureInfo.InvariantCulture);
                List<string> columns = new List<string>();
                do
                    columns.Add(Next());
                while (Take(","));
                if (!Take("FROM"))
                    throw new QuerySyntaxError("FROM is expected.");
                List<Dictionary<string, object>> rows = Table(Next(), session).ToList();
                if (Take("WHERE"))
                {
                    Func<Dictionary<string, object>, bool> condition = Or();
                    rows = rows.Where(condition).ToList();
                }
                if (Take("ORDER"))
                {
                    if (!Take("BY"))
                        throw new QuerySyntaxError("BY is expected after ORDER.");
                    IOrderedEnumerable<Dictionary<string, object>> ordered = rows.OrderBy(r => 0);
                    do
                    {
                        string column = Next();
                        bool descending = Take("DESC");
                        if (!descending)
                            Take("ASC");
                        Func<Dictionary<string, object>, object> key = r => Value(r, column);
                        ordered = descending ? ordered.ThenByDescending(key, Comparer.Instance) : ordered.ThenBy(key, Comparer.Instance);
                    }
                    while (Take(","));
                    rows = ordered.ToList();
                }
                if (at < tokens.Count)
                    throw new QuerySyntaxError("Unexpected '" + Peek + "'.");
                if (columns.Count == 1 && columns[0] == "*")
                    columns = rows.Count > 0 ? rows[0].Keys.ToList() : new List<string>();
                op.Columns = columns;
                op.Rows = rows.Take(top).Select(r => columns.Select(col => Value(r, col)).ToArray()).ToList();
            }

            private static object Value(Dictionary<string, object> row, string column)
            {
                object value;
                if (!row.TryGetValue(column, out value))
                    throw new QuerySyntaxError("No such column: " + column + ".");
                return value;
            }

            private Func<Dictionary<string, object>, bool> Or()
            {
                Func<Dictionary<string, object>, bool> left = And();
                while (Take("OR"))
                {
                    Func<Dictionary<string, object>, bool> l = left, r = And();
                    left = row => l(row) || r(row);
                }
                return left;
            }

            private Func<Dictionary<string, object>, bool> And()
            {
                Func<Dictionary<string, object>, bool> left = Not();
                while (Take("AND"))
                {
                    Func<Dictionary<string, object>, bool> l = left, r = Not();
                    left = row => l(row) && r(row);
                }
                return left;
            }

            private Func<Dictionary<string, object>, bool> Not()
            {
                if (Take("NOT"))
                {
                    Func<Dictionary<string, object>, bool> inner = Not();
                    return row => !inner(row);
                }
                if (Take("("))
                {
                    Func<Dictionary<string, object>, bool> inner = Or();
                    if (!Take(")"))
                        throw new QuerySyntaxError("Missing ')'.");
                    return inner;
                }
                string column = Next();
                string op = Next().ToUpperInvariant();
                bool negate = op == "NOT" && Take("LIKE");
                if (negate)
                    op = "LIKE";
                object literal = Literal(Next());
                if (op == "LIKE")
                {
                    Regex pattern = new Regex("^" + Regex.Escape(Convert.ToString(literal, CultureInfo.InvariantCulture)).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    return row => pattern.IsMatch(Convert.ToString(Value(row, column), CultureInfo.InvariantCulture) ?? "") != negate;
                }
                if (!new[] { "=", "<>", "!=", "<", "<=", ">", ">=" }.Contains(op))
                    throw new QuerySyntaxError("Unknown operator '" + op + "'.");
                return row =>
                {
                    object value = Value(row, column);
                    // In this stub a comparison with NULL acts as IS NULL or IS NOT NULL: "col =
                    // NULL" holds for a null value, and "<>" or "!=" holds for any other value. In
                    // SQL such a comparison is unknown and keeps no row.
                    if (value == null || literal == null)
                        return (op == "<>" || op == "!=") != (value == literal);
                    int order = Comparer.Instance.Compare(value, literal);
                    switch (op)
                    {
                        case "<": return order < 0;
                        case "<=": return order <= 0;
                        case ">": return order > 0;
                        case ">=": return order >= 0;
                        case "=": return order == 0;
                        default: return order != 0;
                    }
                };
            }

            private object Literal(string token)
            {
                if (token.StartsWith("'", StringComparison.Ordinal) && token.EndsWith("'", StringComparison.Ordinal) && token.Length > 1)
                    return token.Substring(1, token.Length - 2).Replace("''", "'");
                if (token[0] == ':' || token[0] == '@')
                {
                    string name = token.Substring(1);
                    if (!names.ContainsKey(name))
                        names[name] = names.Count;
                    if (names[name] >= variables.Count)
                        throw new QuerySyntaxError("No value bound to " + token + ".");
                    return variables[names[name]];
                }
                decimal number;
                if (decimal.TryParse(token, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                    return number;
                if (string.Equals(token, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(token, "FALSE", StringComparison.OrdinalIgnoreCase))
                    return string.Equals(token, "TRUE", StringComparison.OrdinalIgnoreCase);
                if (string.Equals(token, "NULL", StringComparison.OrdinalIgnoreCase))
                    return null;
                throw new QuerySyntaxError("A value is expected, not '" + token + "'.");
            }
        }

        /// <summary>Orders values of a column: numbers by value, dates, booleans, else text without case.</summary>
        private sealed class Comparer : IComparer<object>
        {
            public static readonly Comparer Instance = new Comparer();

            public int Compare(object a, object b)
            {
                if (a == null || b == null)
                    return a == null ? (b == null ? 0 : -1) : 1;
                decimal x, y;
                DateTime dy;
                if (!(a is string && b is string) && decimal.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out x)
                    && decimal.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out y))
                    return x.CompareTo(y);
                if (a is DateTime && DateTime.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dy))
                    return ((DateTime)a).CompareTo(dy);
                if (a is bool)
                    return ((bool)a).CompareTo(b is bool ? (bool)b : string.Equals(Convert.ToString(b, CultureInfo.InvariantCulture), "true", StringComparison.OrdinalIgnoreCase) || Convert.ToString(b, CultureInfo.InvariantCulture) == "1");
                if (a is DateTime && b is DateTime)
                    return ((DateTime)a).CompareTo((DateTime)b);
                return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
