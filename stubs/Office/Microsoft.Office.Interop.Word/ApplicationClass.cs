// Stand-in for the Office object model (Microsoft.Office.Interop.Word): ApplicationClass is a plain working stand-in
// for Word itself. A document is a file on disk whose text is its content (pages split by form feeds); its
// properties are kept beside it (office.dll OfficeDocumentPropertyStore). No rendering, no real Word formats.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class ApplicationClass : Application, Documents, RecentFiles, Options
    {
        private readonly List<DocumentClass> documents = new List<DocumentClass>();
        private readonly List<string> recentFiles = new List<string>();
        private DocumentClass active;

        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        public event ApplicationEvents4_QuitEventHandler Quit;

        public string Name { get { return "Microsoft Word"; } }
        /// <summary>
        /// Always 16.0 here, where Word reports the installed version.
        /// </summary>
        public string Version { get { return "16.0"; } }
        public bool Visible { get; set; }
        public WdWindowState WindowState { get; set; }
        public WdAlertLevel DisplayAlerts { get; set; } = WdAlertLevel.wdAlertsAll;
        public string DefaultSaveFormat { get; set; } = "";
        public bool BackgroundSave { get; set; } = true;
        public Documents Documents { get { return this; } }
        public RecentFiles RecentFiles { get { return this; } }
        public Options Options { get { return this; } }

        /// <summary>The paths added to the recent-files list, newest last.</summary>
        public IList<string> RecentFileNames { get { return recentFiles; } }

        public Document ActiveDocument
        {
            get
            {
                if (active == null)
                    throw new COMException("This command is not available because no document is open.");
                return active;
            }
        }

        public Window ActiveWindow
        {
            get { return active; }
        }

        public FileDialog get_FileDialog(MsoFileDialogType FileDialogType)
        {
            // The dialog type is ignored, where Word gives a dialog of the kind asked for.
            return new OfficeFileDialog();
        }

        public void Activate()
        {
            Visible = true;
        }

        public void ScreenRefresh()
        {
        }

        public void ShowMe()
        {
            Visible = true;
        }

        void _Application.Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            ((Documents)this).Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            Quit?.Invoke();
        }

        /// <summary>Makes a document the active one, as a user clicking its window would.</summary>
        public void ActivateDocument(Document doc)
        {
            active = (DocumentClass)doc;
            WindowActivate?.Invoke(active, active);
        }

        int Documents.Count { get { return documents.Count; } }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return documents.ToList().GetEnumerator();
        }

        Document Documents.Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            // Only FileName, ReadOnly and AddToRecentFiles are read here, and passwords, format,
            // encoding and the rest are ignored.
            string path = System.IO.Path.GetFullPath((string)FileName);
            if (!File.Exists(path))
                throw new COMException("Sorry, we couldn't find your file: " + path);
            DocumentClass doc = documents.FirstOrDefault(d => string.Equals(d.FullName, path, StringComparison.OrdinalIgnoreCase));
            if (doc == null)
            {
                doc = new DocumentClass(this, path, Given(ReadOnly, false));
                documents.Add(doc);
                if (Given(AddToRecentFiles, true))
                    recentFiles.Add(path);
                DocumentOpen?.Invoke(doc);
            }
            ActivateDocument(doc);
            return doc;
        }

        Document Documents.Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            DocumentClass doc = new DocumentClass(this, null, false);
            documents.Add(doc);
            ActivateDocument(doc);
            return doc;
        }

        void Documents.Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (DocumentClass doc in documents.ToList())
                ((_Document)doc).Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
        }

        RecentFile RecentFiles.Add(ref object Document, ref object ReadOnly)
        {
            string path = Document is _Document doc ? doc.FullName : (string)Document;
            recentFiles.Remove(path);
            recentFiles.Add(path);
            // Always null here, where Word returns the added RecentFile.
            return null;
        }

        internal static bool Given(object value, bool otherwise)
        {
            return value == null || value is Missing ? otherwise : Convert.ToBoolean(value);
        }

        /// <summary>Raises DocumentBeforeSave; true when an add-in cancels the save.</summary>
        internal bool BeforeSave(DocumentClass doc, bool saveAsUI)
        {
            bool cancel = false;
            // A handler that sets SaveAsUI has no effect here, where in Word it makes the Save As
            // dialog show.
            DocumentBeforeSave?.Invoke(doc, ref saveAsUI, ref cancel);
            return cancel;
        }

        /// <summary>Raises DocumentBeforeClose; true when an add-in cancels the close.</summary>
        internal bool BeforeClose(DocumentClass doc)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            return cancel;
        }

        internal void Closed(DocumentClass doc)
        {
            documents.Remove(doc);
            if (active == doc)
                active = documents.LastOrDefault();
        }
    }

    /// <summary>A stand-in Word document: a file on disk, its text, its fields and its properties. It is also its only window.</summary>
    public class DocumentClass : Document, Window, Selection, Sections, Section, HeadersFooters
    {
        private static int untitled;
        private readonly ApplicationClass application;
        private readonly OfficeDocumentPropertyStore properties;
        private readonly TextStore content;
        private readonly List<FieldClass> fields = new List<FieldClass>();
        private readonly FieldsClass allFields;
        private byte[] originalBytes;

        internal DocumentClass(ApplicationClass application, string path, bool readOnly)
        {
            this.application = application;
            ReadOnly = readOnly;
            allFields = new FieldsClass(this, null);
            if (path == null)
            {
                Name = "Document" + (++untitled);
                FullName = Name;
                content = new TextStore("");
                properties = new OfficeDocumentPropertyStore(Name);
            }
            else
            {
                FullName = path;
                Name = System.IO.Path.GetFileName(path);
                originalBytes = File.ReadAllBytes(path);
                content = new TextStore(System.Text.Encoding.UTF8.GetString(originalBytes));
                properties = new OfficeDocumentPropertyStore(System.IO.Path.GetFileNameWithoutExtension(path));
                properties.Load(path);
                LoadFields(path);
            }
            Saved = true;
        }

        public string Name { get; private set; }
        public string FullName { get; private set; }
        public string Path { get { return System.IO.Path.GetDirectoryName(FullName); } }
        public bool Saved { get; set; }
        public bool ReadOnly { get; private set; }
        public bool IsInAutosave { get { return false; } }
        public int SaveFormat { get; private set; } = (int)WdSaveFormat.wdFormatDocumentDefault;
        public Application Application { get { return application; } }
        public Window ActiveWindow { get { return this; } }
        public Range Content { get { return new RangeClass(this, content, 0, content.Text.Length); } }
        public Fields Fields { get { return allFields; } }
        public Hyperlinks Hyperlinks { get; } = new HyperlinksClass();
        public Sections Sections { get { return this; } }
        public SignatureSet Signatures { get; } = new OfficeSignatureSet();
        public object BuiltInDocumentProperties { get { return properties.BuiltIn; } }
        public object CustomDocumentProperties { get { return properties.Custom; } }

        internal TextStore Text { get { return content; } }
        internal List<FieldClass> FieldList { get { return fields; } }

        public void Activate()
        {
            application.ActivateDocument(this);
        }

        public void Save()
        {
            // An untitled document throws here, where Word instead asks for a file name with the
            // Save As dialog.
            if (FullName == Name && !File.Exists(FullName))
                throw new COMException("The document has no file yet; use SaveAs.");
            if (application.BeforeSave(this, false))
                return;
            Write(FullName);
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            object compatibilityMode = Missing.Value;
            SaveAs2(ref FileName, ref FileFormat, ref LockComments, ref Password, ref AddToRecentFiles, ref WritePassword,
                ref ReadOnlyRecommended, ref EmbedTrueTypeFonts, ref SaveNativePictureFormat, ref SaveFormsData, ref SaveAsAOCELetter,
                ref Encoding, ref InsertLineBreaks, ref AllowSubstitutions, ref LineEnding, ref AddBiDiMarks, ref compatibilityMode);
        }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode)
        {
            if (application.BeforeSave(this, true))
                return;
            string path = FileName == null || FileName is Missing ? FullName : System.IO.Path.GetFullPath((string)FileName);
            if (FileFormat != null && !(FileFormat is Missing))
                SaveFormat = Convert.ToInt32(FileFormat);
            Write(path);
            FullName = path;
            Name = System.IO.Path.GetFileName(path);
            ReadOnly = false;
            if (ApplicationClass.Given(AddToRecentFiles, true))
                application.RecentFileNames.Add(path);
        }

        private void Write(string path)
        {
            if (originalBytes != null)
                File.WriteAllBytes(path, originalBytes);
            else
                File.WriteAllText(path, content.Text, new UTF8Encoding(false));
            properties.Save(path);
            SaveFields(path);
            Saved = true;
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (application.BeforeClose(this))
                return;
            // A missing SaveChanges discards changes here, where Word would prompt. Any nonzero
            // value, wdPromptToSaveChanges (-2) too, saves without asking.
            if (ApplicationClass.Given(SaveChanges, false) && !Saved)
                Save();
            application.Closed(this);
        }

        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes)
        {
            switch (Statistic)
            {
                case WdStatistic.wdStatisticPages:
                    return Pages().Count;
                case WdStatistic.wdStatisticCharacters:
                    return content.Text.Length;
                case WdStatistic.wdStatisticLines:
                    return content.Text.Split('\n').Length;
                // Any other statistic, paragraphs included, is counted as words here.
                default:
                    return Regex.Matches(content.Text, @"\S+").Count;
            }
        }

        /// <summary>GoTo a page: page Count (1 when missing); the range is where the page starts.</summary>
        public Range GoTo(ref object What, ref object Which, ref object Count, ref object Name)
        {
            // What, Which and Name are ignored, so Count is always an absolute page. It is
            // clamped: 0 gives page 1, and 5 with three pages gives page 3.
            int page = Count == null || Count is Missing ? 1 : Convert.ToInt32(Count);
            List<int[]> pages = Pages();
            int[] span = pages[Math.Max(0, Math.Min(page, pages.Count) - 1)];
            return new RangeClass(this, content, span[0], span[0]);
        }

        /// <summary>The [start, end) of each page, pages ending at a form feed.</summary>
        internal List<int[]> Pages()
        {
            List<int[]> pages = new List<int[]>();
            string text = content.Text;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\f')
                {
                    pages.Add(new[] { start, i });
                    start = i + 1;
                }
            }
            pages.Add(new[] { start, text.Length });
            return pages;
        }

        public void Compare(string Name, ref object AuthorName, ref object CompareTarget, ref object DetectFormatChanges,
            ref object IgnoreAllComparisonWarnings, ref object AddToRecentFiles, ref object RemovePersonalInformation,
            ref object RemoveDateAndTime)
        {
            // The comparison result replaces this document's text: lines only in the other file are marked "+", lines only here "-".
            string[] mine = content.Text.Split('\n');
            // CompareTarget and the other options are ignored here.
            string[] theirs = File.ReadAllText(Name).Split('\n');
            StringBuilder result = new StringBuilder();
            foreach (string line in mine)
                result.Append(theirs.Contains(line) ? "  " : "- ").Append(line).Append('\n');
            foreach (string line in theirs.Where(l => !mine.Contains(l)))
                result.Append("+ ").Append(line).Append('\n');
            content.Text = result.ToString();
            originalBytes = null;
            Saved = false;
        }

        // The document is its only window, with its selection at the end of the text.
        string Window.Caption { get { return Name + " - Word"; } set { } }
        Document Window.Document { get { return this; } }
        Selection Window.Selection { get { return this; } }
        void Window.SetFocus() { application.ActivateDocument(this); }
        void Window.Activate() { application.ActivateDocument(this); }
        Range Selection.Range { get { return new RangeClass(this, content, content.Text.Length, content.Text.Length); } }

        // One section holding the whole text; its headers and footers are empty.
        int Sections.Count { get { return 1; } }
        IEnumerator IEnumerable.GetEnumerator() { return new object[] { this }.GetEnumerator(); }
        Range Section.Range { get { return Content; } }
        HeadersFooters Section.Headers { get { return this; } }
        HeadersFooters Section.Footers { get { return this; } }
        /// <summary>
        /// Each call gives a new empty text, so what is written to a header or footer is lost,
        /// unlike in Word.
        /// </summary>
        HeaderFooter HeadersFooters.this[WdHeaderFooterIndex Index] { get { return new HeaderFooterClass(this); } }

        internal void Changed()
        {
            originalBytes = null;
            Saved = false;
        }

        private static string FieldsPath(string path)
        {
            return path + ".fields.txt";
        }

        private void SaveFields(string path)
        {
            if (fields.Count > 0)
                File.WriteAllLines(FieldsPath(path), fields.Select(f => f.Position + "\t" + f.Code.Text));
        }

        private void LoadFields(string path)
        {
            if (!File.Exists(FieldsPath(path)))
                return;
            foreach (string line in File.ReadAllLines(FieldsPath(path)))
            {
                string[] parts = line.Split(new[] { '\t' }, 2);
                fields.Add(new FieldClass(this, int.Parse(parts[0]), parts[1]));
            }
        }

        /// <summary>The value a DOCPROPERTY field shows: the custom (else built-in) property it names.</summary>
        internal string PropertyValue(string name)
        {
            foreach (OfficeDocumentProperties set in new[] { properties.Custom, properties.BuiltIn })
                foreach (DocumentProperty p in set)
                    if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                        return Convert.ToString(p.Value);
            return "Error! Unknown document property name.";
        }
    }

    /// <summary>Text that ranges read and write.</summary>
    internal class TextStore
    {
        public TextStore(string text)
        {
            Text = text;
        }

        public string Text;
    }

    internal class RangeClass : Range
    {
        private readonly DocumentClass doc;
        private readonly TextStore store;

        public RangeClass(DocumentClass doc, TextStore store, int start, int end)
        {
            this.doc = doc;
            this.store = store;
            Start = start;
            End = end;
        }

        public int Start { get; set; }
        public int End { get; set; }

        public string Text
        {
            get { return store.Text.Substring(Start, End - Start); }
            set
            {
                store.Text = store.Text.Substring(0, Start) + value + store.Text.Substring(End);
                End = Start + (value ?? "").Length;
                if (store == doc.Text)
                    doc.Changed();
            }
        }

        public Fields Fields
        {
            get { return new FieldsClass(doc, store == doc.Text ? this : null); }
        }

        /// <summary>GoTo the "\page" bookmark: the whole page this range starts on.</summary>
        public Range GoTo(ref object What, ref object Which, ref object Count, ref object Name)
        {
            foreach (int[] page in doc.Pages())
                if (Start >= page[0] && Start <= page[1])
                    return new RangeClass(doc, store, page[0], page[1]);
            return this;
        }
    }

    internal class HeaderFooterClass : HeaderFooter
    {
        private readonly DocumentClass doc;

        public HeaderFooterClass(DocumentClass doc)
        {
            this.doc = doc;
        }

        public Range Range { get { return new RangeClass(doc, new TextStore(""), 0, 0); } }
    }

    /// <summary>The fields of a document, or of one of its ranges (null range: none).</summary>
    internal class FieldsClass : Fields
    {
        private readonly DocumentClass doc;
        private readonly RangeClass range;

        public FieldsClass(DocumentClass doc, RangeClass range)
        {
            this.doc = doc;
            this.range = range;
        }

        private IEnumerable<FieldClass> Items
        {
            get
            {
                if (this == doc.Fields)
                    return doc.FieldList.ToList();
                if (range == null)
                    return new FieldClass[0];
                return doc.FieldList.Where(f => f.Position >= range.Start && f.Position <= range.End).ToList();
            }
        }

        public int Count { get { return Items.Count(); } }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            string code = Text == null || Text is Missing ? "" : (string)Text;
            if (Type is WdFieldType type && type == WdFieldType.wdFieldDocProperty && !code.StartsWith("DOCPROPERTY"))
                code = ("DOCPROPERTY " + code).Trim();
            // The field is kept in a list beside the text and not inserted into it, where Word
            // places the field in the document at the range.
            FieldClass field = new FieldClass(doc, Range.Start, code);
            doc.FieldList.Add(field);
            field.Update();
            doc.Changed();
            return field;
        }
    }

    /// <summary>A field at a position of the text: its code, and the result Update works out from it.</summary>
    internal class FieldClass : Field
    {
        private readonly DocumentClass doc;
        private readonly TextStore code;
        private readonly TextStore result = new TextStore("");

        public FieldClass(DocumentClass doc, int position, string code)
        {
            this.doc = doc;
            Position = position;
            this.code = new TextStore(code);
        }

        public int Position { get; }

        public WdFieldType Type
        {
            get { return code.Text.TrimStart().StartsWith("DOCPROPERTY", StringComparison.OrdinalIgnoreCase) ? WdFieldType.wdFieldDocProperty : 0; }
        }

        public Range Code
        {
            get { return new RangeClass(doc, code, 0, code.Text.Length); }
            set { code.Text = value.Text; }
        }

        public Range Result
        {
            get { return new RangeClass(doc, result, 0, result.Text.Length); }
            set { result.Text = value.Text; }
        }

        public bool Update()
        {
            Match m = Regex.Match(code.Text, "DOCPROPERTY\\s+\"?((?:[^\"\\\\]|\\\\.)*)\"?");
            if (!m.Success)
                return false;
            result.Text = doc.PropertyValue(Regex.Unescape(m.Groups[1].Value.Trim()));
            return true;
        }
    }

    /// <summary>A document's hyperlinks: adding one puts its text at the anchor range.</summary>
    internal class HyperlinksClass : Hyperlinks
    {
        private readonly List<Hyperlink> links = new List<Hyperlink>();

        public int Count { get { return links.Count; } }

        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            string address = Address as string ?? "";
            HyperlinkClass link = new HyperlinkClass { Address = address, TextToDisplay = TextToDisplay as string ?? address };
            ((Range)Anchor).Text = link.TextToDisplay;
            links.Add(link);
            return link;
        }
    }

    internal class HyperlinkClass : Hyperlink
    {
        public string Address { get; set; }
        public string TextToDisplay { get; set; }
    }
}
