// Stand-in for the repository server: searches and long operations. A search ("SEARCH
// /+LF/search/execute") parses the query language and runs it on the store: full-text terms search
// the stored page text and text electronic files, "{[Template]:[Field] op "value"}" the field values,
// "{LF:Name=...}", "{LF:Template=...}", "{LF:Tags=...}", "{LF:LookIn=...}" the entries; terms join
// with "&", "|", "-" and parentheses, "*" and "?" are wildcards. The results are listed like a
// folder (XREPORT /+LF/search/result/{op}); context hits and hit highlights come from the same
// text. A query that does not parse ends its operation with an error code. Entries the session may
// not read are left out (see Security).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace RepositoryServer
{
    /// <summary>A long operation (a search): its progress and error code, and the results it holds.</summary>
    public class Operation
    {
        public Guid Uuid = Guid.NewGuid();
        public int Number;
        public string Name = "search";
        public string SessionToken;
        public int ErrorCode;
        public bool Canceled;
        public List<Entry> Results = new List<Entry>();
        public List<string> Words = new List<string>();
        public int ContextLength = 80;
    }

    /// <summary>A query that does not parse.</summary>
    public class QuerySyntaxError : Exception
    {
        public const int Code = 9201;

        public QuerySyntaxError(string message) : base(message)
        {
        }
    }

    /// <summary>The query language: parsed into a predicate over entries; full-text words are collected for hits.</summary>
    public class SearchQuery
    {
        private readonly string text;
        private int at;
        private readonly Store store;

        public readonly List<string> Words = new List<string>();

        public SearchQuery(string text, Store store)
        {
            this.text = text ?? "";
            this.store = store;
        }

        public Func<Entry, bool> Parse()
        {
            Func<Entry, bool> result = Or();
            Skip();
            if (at < text.Length)
                throw new QuerySyntaxError("Unexpected '" + text[at] + "' at " + at + ".");
            return result;
        }

        private void Skip()
        {
            while (at < text.Length && char.IsWhiteSpace(text[at]))
                at++;
        }

        private bool Take(char c)
        {
            Skip();
            if (at < text.Length && text[at] == c)
            {
                at++;
                return true;
            }
            return false;
        }

        private Func<Entry, bool> Or()
        {
            Func<Entry, bool> left = And();
            while (Take('|'))
            {
                Func<Entry, bool> l = left, r = And();
                left = e => l(e) || r(e);
            }
            return left;
        }

        private Func<Entry, bool> And()
        {
            Func<Entry, bool> left = Unary();
            while (true)
            {
                Skip();
                if (at >= text.Length || text[at] == '|' || text[at] == ')')
                    return left;
                Take('&');
                Func<Entry, bool> l = left, r = Unary();
                left = e => l(e) && r(e);
            }
        }

        private Func<Entry, bool> Unary()
        {
            if (Take('-'))
            {
                Func<Entry, bool> inner = Unary();
                return e => !inner(e);
            }
            if (Take('('))
            {
                Func<Entry, bool> inner = Or();
                if (!Take(')'))
                    throw new QuerySyntaxError("Missing ')'.");
                return inner;
            }
            if (Take('{'))
            {
                Func<Entry, bool> box = Box();
                if (!Take('}'))
                    throw new QuerySyntaxError("Missing '}'.");
                return box;
            }
            Skip();
            if (at < text.Length && text[at] == '"')
                return FullText(Quoted());
            int start = at;
            while (at < text.Length && (char.IsLetterOrDigit(text[at]) || text[at] == '*' || text[at] == '?'))
                at++;
            if (at == start)
                throw new QuerySyntaxError(at < text.Length ? "Unexpected '" + text[at] + "' at " + at + "." : "The query ends too early.");
            return FullText(text.Substring(start, at - start));
        }

        private string Quoted()
        {
            Skip();
            if (at >= text.Length || text[at] != '"')
                throw new QuerySyntaxError("A quoted value is expected at " + at + ".");
            int end = text.IndexOf('"', at + 1);
            if (end < 0)
                throw new QuerySyntaxError("Unterminated quote.");
            string value = text.Substring(at + 1, end - at - 1);
            at = end + 1;
            return value;
        }

        private string Bracketed()
        {
            if (!Take('['))
                throw new QuerySyntaxError("'[' is expected at " + at + ".");
            int end = text.IndexOf(']', at);
            if (end < 0)
                throw new QuerySyntaxError("Missing ']'.");
            string value = text.Substring(at, end - at);
            at = end + 1;
            return value;
        }

        private string Operator()
        {
            Skip();
            foreach (string op in new[] { "<>", "<=", ">=", "~=", "=", "<", ">" })
            {
                if (string.CompareOrdinal(text, at, op, 0, op.Length) == 0)
                {
                    at += op.Length;
                    return op;
                }
            }
            throw new QuerySyntaxError("An operator is expected at " + at + ".");
        }

        /// <summary>"{[Template]:[Field] op "v"}" or "{LF:Name op "v"[, Type="DBFS"]}" and the other LF: terms.</summary>
        private Func<Entry, bool> Box()
        {
            Skip();
            if (at < text.Length && text[at] == '[')
            {
                string template = Bracketed();
                if (!Take(':'))
                    throw new QuerySyntaxError("':' is expected after the template.");
                string field = Bracketed();
                string op = Operator();
                string value = Quoted();
                return e => (template.Length == 0 || string.Equals(e.Template, template, StringComparison.OrdinalIgnoreCase))
                    && e.Fields.Any(f => (field.Length == 0 || string.Equals(f.Name, field, StringComparison.OrdinalIgnoreCase)) && f.Values.Any(v => Compare(FieldType(f.Name), v, op, value)));
            }
            Match name = Regex.Match(text.Substring(at), @"^LF:(\w+)", RegexOptions.IgnoreCase);
            if (!name.Success)
                throw new QuerySyntaxError("'[' or 'LF:' is expected at " + at + ".");
            at += name.Length;
            string term = name.Groups[1].Value.ToLowerInvariant();
            string termOp = Operator();
            string termValue = Quoted();
            string types = "DBFS";
            if (Take(','))
            {
                Skip();
                Match option = Regex.Match(text.Substring(at), @"^Type\s*=", RegexOptions.IgnoreCase);
                if (!option.Success)
                    throw new QuerySyntaxError("Only a Type option may follow at " + at + ".");
                at += option.Length;
                types = Quoted().ToUpperInvariant();
            }
            Func<Entry, bool> ofType = e => types.IndexOf(e.Type == 1 ? 'F' : e.Type == 2 ? 'D' : 'S') >= 0 || (e.Type == 2 && types.IndexOf('B') >= 0 && e.Edoc != null);
            switch (term)
            {
                case "name":
                    return e => e.Id != 1 && ofType(e) && Compare("S", e.Name, termOp, termValue);
                case "template":
                    return e => ofType(e) && Compare("S", e.Template ?? "", termOp, termValue);
                case "tags":
                    return e => e.Tags.Any(a => store.Data.Tags.Any(t => t.Id == a.TagId && Compare("S", t.Name, termOp, termValue)));
                case "lookin":
                    Entry folder = store.Resolve(termValue.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).ToList());
                    return e => folder != null && e.Id != folder.Id && store.IsAncestor(folder, e);
                case "id":
                    return e => Compare("I", e.Id.ToString(CultureInfo.InvariantCulture), termOp, termValue);
                case "basic":
                    Func<Entry, bool> fullText = FullText(termValue);
                    return e => e.Id != 1 && (Compare("S", e.Name, "=", "*" + termValue + "*") || e.Fields.Any(f => f.Values.Any(v => Compare("S", v, "=", "*" + termValue + "*"))) || fullText(e));
                case "sticky":
                case "callout":
                case "textbox":
                    return e => Annotations.Texts(e, term).Any(t => Compare("S", t, "=", termValue));
                default:
                    throw new QuerySyntaxError("Unknown search term LF:" + name.Groups[1].Value + ".");
            }
        }

        private string FieldType(string name)
        {
            FieldDef field = store.FindField(name);
            return field == null ? "S" : field.Type;
        }

        private static Regex Wildcard(string pattern)
        {
            return new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>Compares a stored value with a query value: numbers and dates by value, text with wildcards.</summary>
        private static bool Compare(string type, string stored, string op, string value)
        {
            if (stored == null)
                return false;
            int order;
            decimal a, b;
            DateTime da, db;
            if ("LNI".Contains(type) && decimal.TryParse(stored, NumberStyles.Any, CultureInfo.InvariantCulture, out a) && decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out b))
                order = a.CompareTo(b);
            else if ("DT".Contains(type) && DateTime.TryParse(stored, CultureInfo.InvariantCulture, DateTimeStyles.None, out da) && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out db))
                order = da.Date.CompareTo(db.Date);
            else if (op == "=" || op == "<>" || op == "~=")
            {
                bool like = op == "~=" ? stored.IndexOf(value.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0 : Wildcard(value).IsMatch(stored);
                return op == "<>" ? !like : like;
            }
            else
                order = string.Compare(stored, value, StringComparison.OrdinalIgnoreCase);
            switch (op)
            {
                case "<": return order < 0;
                case "<=": return order <= 0;
                case ">": return order > 0;
                case ">=": return order >= 0;
                case "<>": return order != 0;
                default: return order == 0;
            }
        }

        /// <summary>A full-text term: every word of it (wildcards allowed) occurs in the entry's text.</summary>
        private Func<Entry, bool> FullText(string phrase)
        {
            List<string> words = WordsOf(phrase);
            if (words.Count == 0)
                throw new QuerySyntaxError("An empty full-text term.");
            Words.AddRange(words);
            return e => e.Type == 2 && !e.IsNotIndexable && words.All(w => TextHits.Find(TextHits.Texts(e, store), w).Any());
        }

        public static List<string> WordsOf(string phrase)
        {
            return Regex.Matches(phrase ?? "", @"[\w\*\?]+").Cast<Match>().Select(m => m.Value).ToList();
        }
    }

    /// <summary>Where words occur in an entry's text: page texts (by page number), and a text electronic file (page 0).</summary>
    public static class TextHits
    {
        public static List<Tuple<int, string>> Texts(Entry e, Store store)
        {
            List<Tuple<int, string>> texts = new List<Tuple<int, string>>();
            for (int i = 0; i < e.Pages.Count; i++)
            {
                byte[] data = e.Pages[i].Text == null ? null : store.ReadBlob(e.Pages[i].Text);
                // The protocol sends page text as UTF-16.
                if (data != null)
                    texts.Add(Tuple.Create(i + 1, Encoding.Unicode.GetString(data).TrimStart('\uFEFF')));
            }
            if (e.Edoc != null && (e.EdocMime ?? "").StartsWith("text/", StringComparison.OrdinalIgnoreCase))
            {
                byte[] data = store.ReadBlob(e.Edoc);
                if (data != null)
                    texts.Add(Tuple.Create(0, Encoding.UTF8.GetString(data)));
            }
            return texts;
        }

        /// <summary>Each (page, offset, length) where the word (with wildcards) stands as a whole word.</summary>
        public static IEnumerable<Tuple<int, int, int>> Find(List<Tuple<int, string>> texts, string word)
        {
            Regex pattern = new Regex(@"\b" + Regex.Escape(word).Replace(@"\*", @"\w*").Replace(@"\?", @"\w") + @"\b", RegexOptions.IgnoreCase);
            foreach (Tuple<int, string> text in texts)
                foreach (Match m in pattern.Matches(text.Item2))
                    yield return Tuple.Create(text.Item1, m.Index, m.Length);
        }
    }

    public static class Searching
    {
        public static readonly Dictionary<Guid, Operation> Operations = new Dictionary<Guid, Operation>();
        private static int nextOperation = 1;

        private static Store Store
        {
            get { return Program.Store; }
        }

        /// <summary>"/+LF/search/...".</summary>
        public static void Handle(Context c, List<string> rest)
        {
            string verb = rest.Count > 1 ? rest[1] : "";
            if (verb == "execute" && c.Method == "SEARCH")
            {
                Execute(c);
                return;
            }
            Operation op = rest.Count > 2 ? Find(c, rest[2]) : null;
            if (op == null)
                throw new ServerError(404, ServerError.NotFound, "No such search.");
            int docId = int.Parse(c.Query["docid"] ?? "-1", CultureInfo.InvariantCulture);
            switch (verb)
            {
                case "result":
                    Entries.Report(c, Store.Get(1), op.Results);
                    return;
                case "end":
                    Operations.Remove(op.Uuid);
                    c.Send(200);
                    return;
                case "hitcount":
                    int count = docId < 0 ? op.Results.Count : Hits(op, Store.Get(docId)).Count;
                    c.SendXml(200, new XElement(Ns.Cr + "hitcount", Ns.Declarations(), count));
                    return;
                case "contexthitex":
                    ContextHits(c, op, RequireResult(op, docId));
                    return;
                case "words":
                    Words(c, op, RequireResult(op, docId));
                    return;
            }
            throw new ServerError(404, ServerError.NotFound, "No such search service: " + verb);
        }

        private static Entry RequireResult(Operation op, int docId)
        {
            Entry entry = op.Results.FirstOrDefault(e => e.Id == docId);
            if (entry == null)
                throw new ServerError(404, ServerError.NotFound, "The entry is not among the search's results.");
            return entry;
        }

        private static Operation Find(Context c, string uuid)
        {
            Guid id;
            Operation op;
            if (!Guid.TryParse(uuid, out id) || !Operations.TryGetValue(id, out op) || op.SessionToken != c.Session.Token)
                return null;
            return op;
        }

        private static void Execute(Context c)
        {
            XElement request = c.Xml().Root;
            Func<string, string> value = name => request.Elements().Where(x => x.Name.LocalName == name).Select(x => x.Value).FirstOrDefault();
            Operation op = new Operation { Number = nextOperation++, SessionToken = c.Session.Token };
            int contextLength;
            if (int.TryParse(value("context-hit-length"), out contextLength) && contextLength > 0)
                op.ContextLength = contextLength;
            try
            {
                SearchQuery query = new SearchQuery(value("query"), Store);
                Func<Entry, bool> predicate = query.Parse();
                bool shortcuts = value("include-shortcut") == "1";
                op.Words = query.Words;
                op.Results = Store.Data.Entries.Where(e => e.Id != 1 && (shortcuts || e.Type != 3) && Security.Allows(c.Session, e, Security.Read) && predicate(e)).ToList();
            }
            catch (QuerySyntaxError error)
            {
                Console.WriteLine("search syntax error: " + error.Message);
                op.ErrorCode = QuerySyntaxError.Code;
            }
            Operations[op.Uuid] = op;
            c.SendXml(202, new XElement(Ns.Cr + "response", Ns.Declarations(), new XAttribute("status", 202),
                new XElement(Ns.Cr + "operation", op.Uuid.ToString("N"))));
        }

        /// <summary>"/+LF/op/{uuid}": GET the status, DELETE to forget it, XCANCEL to stop it.</summary>
        public static void HandleOperation(Context c, List<string> rest)
        {
            Operation op = rest.Count > 1 ? Find(c, rest[1]) : null;
            if (op == null)
                throw new ServerError(404, ServerError.NotFound, "No such operation.");
            switch (c.Method)
            {
                case "GET":
                    c.SendXml(200, new XElement(Ns.Cr + "opstatus", Ns.Declarations(),
                        new XElement(Ns.Cr + "uuid", op.Uuid.ToString("D")), new XElement(Ns.Cr + "id", op.Number),
                        new XElement(Ns.Cr + "name", op.Name), new XElement(Ns.Cr + "percent", 100),
                        new XElement(Ns.Cr + "completed", 1), new XElement(Ns.Cr + "canceled", op.Canceled ? 1 : 0),
                        new XElement(Ns.Cr + "errorcode", op.ErrorCode)));
                    return;
                case "DELETE":
                    Operations.Remove(op.Uuid);
                    c.Send(204);
                    return;
                case "XCANCEL":
                    op.Canceled = true;
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        private static List<Tuple<int, int, int>> Hits(Operation op, Entry e)
        {
            if (e == null)
                return new List<Tuple<int, int, int>>();
            List<Tuple<int, string>> texts = TextHits.Texts(e, Store);
            return op.Words.SelectMany(w => TextHits.Find(texts, w)).Distinct().OrderBy(h => h.Item1).ThenBy(h => h.Item2).ToList();
        }

        /// <summary>The context lines around each hit: "start" and "num" pick the window.</summary>
        private static void ContextHits(Context c, Operation op, Entry e)
        {
            List<Tuple<int, string>> texts = TextHits.Texts(e, Store);
            List<Tuple<int, int, int>> hits = Hits(op, e);
            int start = int.Parse(c.Query["start"] ?? "0", CultureInfo.InvariantCulture);
            int num = int.Parse(c.Query["num"] ?? "50", CultureInfo.InvariantCulture);
            XElement list = new XElement("context-hits", new XAttribute("hit-count", hits.Count));
            foreach (Tuple<int, int, int> hit in hits.Skip(start).Take(num))
            {
                string text = texts.First(t => t.Item1 == hit.Item1).Item2;
                int from = Math.Max(0, hit.Item2 - (op.ContextLength - hit.Item3) / 2);
                int length = Math.Min(op.ContextLength, text.Length - from);
                list.Add(new XElement("context-hit",
                    new XAttribute("output-line", text.Substring(from, length)), new XAttribute("pagenum", hit.Item1),
                    new XAttribute("length1", hit.Item3), new XAttribute("length2", 0), new XAttribute("offset", from),
                    new XAttribute("offset1", hit.Item2 - from), new XAttribute("offset2", 0), new XAttribute("hit-type", 0),
                    new XAttribute("context-annotation-itemid", 0), new XAttribute("edoc-hit-count", hits.Count(h => h.Item1 == 0)),
                    new XAttribute("prop-hit-count", 0)));
            }
            c.Send(200, ReportWriter.Write(list), "application/vnd.obnevio.report");
        }

        /// <summary>The hits on one page, as text offsets (the page keeps no word positions, so the rectangle is empty).</summary>
        private static void Words(Context c, Operation op, Entry e)
        {
            int page = int.Parse(c.Query["pagenum"] ?? "1", CultureInfo.InvariantCulture);
            int start = int.Parse(c.Query["start"] ?? "0", CultureInfo.InvariantCulture);
            int count = int.Parse(c.Query["count"] ?? "-1", CultureInfo.InvariantCulture);
            IEnumerable<Tuple<int, int, int>> hits = Hits(op, e).Where(h => h.Item1 == page).Skip(start);
            if (count >= 0)
                hits = hits.Take(count);
            c.SendXml(200, new XElement(Ns.Cr + "word-founds", Ns.Declarations(),
                hits.Select(h => new XElement(Ns.Cr + "word-found", new XElement(Ns.Cr + "left", 0), new XElement(Ns.Cr + "top", 0),
                    new XElement(Ns.Cr + "right", 0), new XElement(Ns.Cr + "bottom", 0), new XElement(Ns.Cr + "offset", h.Item2),
                    new XElement(Ns.Cr + "length", h.Item3)))));
        }
    }
}
