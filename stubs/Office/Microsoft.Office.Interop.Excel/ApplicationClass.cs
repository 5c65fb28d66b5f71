// Stand-in for the Office object model (Microsoft.Office.Interop.Excel): ApplicationClass is a plain working stand-in
// for Excel itself. A workbook is a file on disk read as one worksheet of tab-separated text (CSV is split on commas);
// its properties are kept beside it (office.dll OfficeDocumentPropertyStore). No rendering, no real Excel formats.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class ApplicationClass : Application, Workbooks, RecentFiles
    {
        private readonly List<WorkbookClass> workbooks = new List<WorkbookClass>();
        private WorkbookClass active;

        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
        public event AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint;
        public event AppEvents_WindowActivateEventHandler WindowActivate;

        public string Name { get { return "Microsoft Excel"; } }
        public string Version { get { return "16.0"; } }
        public string Caption { get; set; } = "Excel";
        /// <summary>
        /// Always 0 here, where Excel gives the handle of its main window.
        /// </summary>
        public int Hwnd { get { return 0; } }
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; } = true;
        public Workbooks Workbooks { get { return this; } }
        public Workbook ActiveWorkbook { get { return active; } }
        public RecentFiles RecentFiles { get { return this; } }
        public CommandBars CommandBars { get; } = new OfficeCommandBars();

        /// <summary>The paths added to the recent-files list, newest last.</summary>
        public List<string> RecentFileNames { get; } = new List<string>();

        /// <summary>The keys sent to Excel, in order.</summary>
        public List<string> SentKeys { get; } = new List<string>();

        /// <summary>
        /// This only records Keys. Wait is ignored and no keystroke reaches any window, unlike
        /// Excel, which sends the keys to the active application.
        /// </summary>
        public void SendKeys(object Keys, object Wait)
        {
            SentKeys.Add(Convert.ToString(Keys));
        }

        /// <summary>Makes a workbook the active one, as a user clicking its window would.</summary>
        public void ActivateWorkbook(Workbook workbook)
        {
            active = (WorkbookClass)workbook;
            Caption = active.Name + " - Excel";
            WindowActivate?.Invoke(active, active);
        }

        int Workbooks.Count { get { return workbooks.Count; } }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return workbooks.ToList().GetEnumerator();
        }

        Workbook Workbooks.Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            string path = Path.GetFullPath(Filename);
            if (!File.Exists(path))
                throw new COMException("'" + path + "' could not be found.");
            WorkbookClass workbook = workbooks.FirstOrDefault(w => string.Equals(w.FullName, path, StringComparison.OrdinalIgnoreCase));
            if (workbook == null)
            {
                workbook = new WorkbookClass(this, path, ReadOnly is bool readOnly && readOnly);
                workbooks.Add(workbook);
                if (AddToMru is bool mru && mru)
                    RecentFileNames.Add(path);
                WorkbookOpen?.Invoke(workbook);
            }
            ActivateWorkbook(workbook);
            return workbook;
        }

        /// <summary>
        /// Template is ignored, so this always gives a blank workbook. Excel bases the new workbook
        /// on the given template file or sheet type.
        /// </summary>
        Workbook Workbooks.Add(object Template)
        {
            WorkbookClass workbook = new WorkbookClass(this, null, false);
            workbooks.Add(workbook);
            ActivateWorkbook(workbook);
            return workbook;
        }

        /// <summary>
        /// This closes every workbook without saving and without asking. Excel, with alerts shown,
        /// asks about each workbook with unsaved changes.
        /// </summary>
        void Workbooks.Close()
        {
            foreach (WorkbookClass workbook in workbooks.ToList())
                workbook.Close(Missing.Value, Missing.Value, Missing.Value);
        }

        /// <summary>
        /// Returns null, where Excel returns the RecentFile it added.
        /// </summary>
        RecentFile RecentFiles.Add(string Name)
        {
            RecentFileNames.Remove(Name);
            RecentFileNames.Add(Name);
            return null;
        }

        internal bool BeforeSave(WorkbookClass workbook, bool saveAsUI)
        {
            bool cancel = false;
            WorkbookBeforeSave?.Invoke(workbook, saveAsUI, ref cancel);
            return cancel;
        }

        internal bool BeforeClose(WorkbookClass workbook)
        {
            bool cancel = false;
            WorkbookBeforeClose?.Invoke(workbook, ref cancel);
            return cancel;
        }

        /// <summary>Prints a workbook: raises WorkbookBeforePrint and returns false when an add-in cancels it.</summary>
        public bool Print(Workbook workbook)
        {
            bool cancel = false;
            WorkbookBeforePrint?.Invoke(workbook, ref cancel);
            return !cancel;
        }

        internal void Closed(WorkbookClass workbook)
        {
            workbooks.Remove(workbook);
            if (active == workbook)
                active = workbooks.LastOrDefault();
        }
    }

    /// <summary>A stand-in workbook: a file on disk holding one sheet of cells. It is also its only window and sheet.</summary>
    public class WorkbookClass : Workbook, Window, Sheets, Worksheet
    {
        private static int untitled;
        private readonly ApplicationClass application;
        private readonly OfficeDocumentPropertyStore properties;
        private readonly List<string[]> cells = new List<string[]>();
        private byte[] originalBytes;

        internal WorkbookClass(ApplicationClass application, string path, bool readOnly)
        {
            this.application = application;
            ReadOnly = readOnly;
            if (path == null)
            {
                Name = "Book" + (++untitled);
                FullName = Name;
                properties = new OfficeDocumentPropertyStore(Name);
            }
            else
            {
                FullName = path;
                Name = Path.GetFileName(path);
                originalBytes = File.ReadAllBytes(path);
                char separator = path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) ? ',' : '\t';
                string text = Encoding.UTF8.GetString(originalBytes).TrimEnd('\r', '\n');
                if (text.Length > 0)
                    foreach (string line in text.Split('\n'))
                        cells.Add(line.TrimEnd('\r').Split(separator));
                properties = new OfficeDocumentPropertyStore(Path.GetFileNameWithoutExtension(path));
                properties.Load(path);
            }
            Saved = true;
        }

        public string Name { get; private set; }
        public string FullName { get; private set; }
        public bool Saved { get; set; }
        public bool ReadOnly { get; private set; }
        public Application Application { get { return application; } }
        public Sheets Worksheets { get { return this; } }
        public object BuiltinDocumentProperties { get { return properties.BuiltIn; } }
        public object CustomDocumentProperties { get { return properties.Custom; } }

        public void Activate()
        {
            application.ActivateWorkbook(this);
        }

        public void Save()
        {
            if (application.BeforeSave(this, false))
                return;
            Write(FullName);
        }

        /// <summary>
        /// FileFormat is ignored. The written form follows only the extension: comma text for .csv,
        /// otherwise the bytes read at open or tab text. Excel writes the format FileFormat names.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            if (application.BeforeSave(this, true))
                return;
            string path = Filename is string name ? Path.GetFullPath(name) : FullName;
            Write(path);
            FullName = path;
            Name = Path.GetFileName(path);
            ReadOnly = false;
        }

        /// <summary>Writes the cells as text to Filename (the stand-in has no PDF writer); the workbook keeps its file.</summary>
        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties,
            object IgnorePrintAreas, object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr)
        {
            File.WriteAllText((string)Filename, Text('\t'), new UTF8Encoding(false));
        }

        /// <summary>
        /// Filename is ignored, and a missing SaveChanges drops unsaved changes silently. Excel,
        /// with alerts shown, asks the user instead.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (application.BeforeClose(this))
                return;
            if (SaveChanges is bool save && save && !Saved)
                Save();
            application.Closed(this);
        }

        private string Text(char separator)
        {
            return string.Join("\n", cells.Select(row => string.Join(separator.ToString(), row)));
        }

        private void Write(string path)
        {
            bool csv = path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase);
            if (originalBytes != null && !csv)
                File.WriteAllBytes(path, originalBytes);
            else
                File.WriteAllText(path, Text(csv ? ',' : '\t'), new UTF8Encoding(false));
            properties.Save(path);
            Saved = true;
        }

        /// <summary>Sets a cell (1-based), growing the sheet as needed.</summary>
        public void SetCell(int row, int column, string value)
        {
            while (cells.Count < row)
                cells.Add(new string[0]);
            string[] line = cells[row - 1];
            if (line.Length < column)
            {
                Array.Resize(ref line, column);
                cells[row - 1] = line;
            }
            line[column - 1] = value;
            originalBytes = null;
            Saved = false;
        }

        // The workbook is its only window and its only worksheet.
        string Window.Caption { get { return Name; } set { } }
        int Sheets.Count { get { return 1; } }
        /// <summary>
        /// Any Index gives this workbook. Excel throws for a number or name that matches no sheet.
        /// </summary>
        object Sheets.this[object Index] { get { return this; } }
        IEnumerator IEnumerable.GetEnumerator() { return new object[] { this }.GetEnumerator(); }
        /// <summary>
        /// The setter ignores the value; Excel renames the sheet.
        /// </summary>
        string Worksheet.Name { get { return "Sheet1"; } set { } }
        Range Worksheet.UsedRange { get { return new RangeClass(cells, 1, cells.Count, 1, Math.Max(1, cells.Count == 0 ? 1 : cells.Max(r => r.Length))); } }
        Range Worksheet.Cells { get { return ((Worksheet)this).UsedRange; } }
    }

    /// <summary>A block of cells: rows [top, bottom], columns [left, right], 1-based.</summary>
    internal class RangeClass : Range
    {
        private readonly List<string[]> cells;
        private readonly int top, bottom, left, right;

        public RangeClass(List<string[]> cells, int top, int bottom, int left, int right)
        {
            this.cells = cells;
            this.top = top;
            this.bottom = bottom;
            this.left = left;
            this.right = right;
        }

        public int Count { get { return (bottom - top + 1) * (right - left + 1); } }
        public Range Rows { get { return new RowsClass(this); } }
        public Range Cells { get { return this; } }

        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = top + Convert.ToInt32(RowIndex) - 1;
                if (ColumnIndex == null || ColumnIndex is Missing)
                    return new RangeClass(cells, row, row, left, right);
                int column = left + Convert.ToInt32(ColumnIndex) - 1;
                return new RangeClass(cells, row, row, column, column);
            }
        }

        /// <summary>One cell gives its value; several give a 1-based object[,].</summary>
        public object Value2
        {
            get
            {
                if (Count == 1)
                    return Cell(top, left);
                object[,] values = (object[,])Array.CreateInstance(typeof(object), new[] { bottom - top + 1, right - left + 1 }, new[] { 1, 1 });
                for (int r = top; r <= bottom; r++)
                    for (int c = left; c <= right; c++)
                        values[r - top + 1, c - left + 1] = Cell(r, c);
                return values;
            }
            set { throw new NotSupportedException("The stand-in Excel sets cells through WorkbookClass.SetCell."); }
        }

        private object Cell(int row, int column)
        {
            if (row > cells.Count || column > cells[row - 1].Length)
                return null;
            string text = cells[row - 1][column - 1];
            double number;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return number;
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>The rows of a range: Count is the number of rows, [i] is row i.</summary>
        private class RowsClass : Range
        {
            private readonly RangeClass range;

            public RowsClass(RangeClass range)
            {
                this.range = range;
            }

            public int Count { get { return range.bottom - range.top + 1; } }
            public Range Rows { get { return this; } }
            public Range Cells { get { return range; } }
            public object this[object RowIndex, object ColumnIndex] { get { return range[RowIndex, Missing.Value]; } }
            public object Value2 { get { return range.Value2; } set { range.Value2 = value; } }
        }
    }
}
