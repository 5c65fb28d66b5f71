// Stand-in for the Office object model (Microsoft.Office.Interop.Excel): application, workbooks, windows, events.
// Only what the add-ins use. ApplicationClass (ApplicationClass.cs) is the working stand-in Excel.
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlCSV = 6,
        xlTemplate = 17,
        xlOpenXMLWorkbook = 51,
        xlOpenXMLWorkbookMacroEnabled = 52,
        xlOpenXMLTemplateMacroEnabled = 53,
        xlOpenXMLTemplate = 54,
        xlExcel8 = 56,
        xlTypePDF = 57,
        xlWorkbookNormal = -4143
    }

    public enum XlFixedFormatType
    {
        xlTypePDF = 0,
        xlTypeXPS = 1
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2,
        xlExclusive = 3
    }

    public enum XlWindowState
    {
        xlMaximized = -4137,
        xlMinimized = -4140,
        xlNormal = -4143
    }

    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);
    public delegate void AppEvents_WorkbookBeforePrintEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_WindowActivateEventHandler(Workbook Wb, Window Wn);

    /// <summary>The events Excel raises to add-ins.</summary>
    public interface AppEvents_Event
    {
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
        event AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint;
        event AppEvents_WindowActivateEventHandler WindowActivate;
    }

    [ComImport, Guid("37590A62-E796-4A3C-9952-54E2E25916E3")]
    public interface _Application
    {
        string Name { get; }
        string Version { get; }
        string Caption { get; set; }
        int Hwnd { get; }
        bool Visible { get; set; }
        bool DisplayAlerts { get; set; }
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        RecentFiles RecentFiles { get; }
        CommandBars CommandBars { get; }
        void SendKeys(object Keys, [Optional] object Wait);
    }

    [ComImport, Guid("BF1F59BF-4766-477E-9831-110E2106C9DA")]
    public interface Application : _Application, AppEvents_Event
    {
    }

    [ComImport, Guid("236619DE-CA4A-4A06-8B92-684F17632625")]
    public interface _Workbook
    {
        string Name { get; }
        string FullName { get; }
        bool Saved { get; set; }
        bool ReadOnly { get; }
        Application Application { get; }
        Sheets Worksheets { get; }
        object BuiltinDocumentProperties { get; }
        object CustomDocumentProperties { get; }
        void Activate();
        void Save();
        void SaveAs([Optional] object Filename, [Optional] object FileFormat, [Optional] object Password, [Optional] object WriteResPassword,
            [Optional] object ReadOnlyRecommended, [Optional] object CreateBackup, [Optional] XlSaveAsAccessMode AccessMode,
            [Optional] object ConflictResolution, [Optional] object AddToMru, [Optional] object TextCodepage, [Optional] object TextVisualLayout,
            [Optional] object Local);
        void ExportAsFixedFormat(XlFixedFormatType Type, [Optional] object Filename, [Optional] object Quality, [Optional] object IncludeDocProperties,
            [Optional] object IgnorePrintAreas, [Optional] object From, [Optional] object To, [Optional] object OpenAfterPublish,
            [Optional] object FixedFormatExtClassPtr);
        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);
    }

    [ComImport, Guid("67139C66-C0E8-45B9-B084-BFEDD012C19B")]
    public interface Workbook : _Workbook
    {
    }

    [ComImport, Guid("258136BC-C1B5-45D8-84D6-FEEEB773505D")]
    public interface Workbooks : IEnumerable
    {
        int Count { get; }
        Workbook Open(string Filename, [Optional] object UpdateLinks, [Optional] object ReadOnly, [Optional] object Format,
            [Optional] object Password, [Optional] object WriteResPassword, [Optional] object IgnoreReadOnlyRecommended, [Optional] object Origin,
            [Optional] object Delimiter, [Optional] object Editable, [Optional] object Notify, [Optional] object Converter,
            [Optional] object AddToMru, [Optional] object Local, [Optional] object CorruptLoad);
        Workbook Add([Optional] object Template);
        void Close();
    }

    [ComImport, Guid("EBCEEF3B-4F43-4BB6-9737-6174EC7580A3")]
    public interface Window
    {
        string Caption { get; set; }
    }

    [ComImport, Guid("58A591B9-6DE6-4257-8FFE-8A735525EA0D")]
    public interface Windows : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("06D43370-07DD-49B6-BAA3-24E8CF42A21D")]
    public interface Worksheet
    {
        string Name { get; set; }
        Range UsedRange { get; }
        Range Cells { get; }
    }

    /// <summary>The worksheets of a workbook, 1-based.</summary>
    [ComImport, Guid("E1873B17-7ABA-4589-8E15-D5B972841A28")]
    public interface Sheets : IEnumerable
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    [ComImport, Guid("2550D176-F49A-4568-95EC-051FBC327FDD")]
    public interface RecentFiles
    {
        RecentFile Add(string Name);
    }

    [ComImport, Guid("A3BD91B2-33FA-45A5-BF5F-E596278FDA89")]
    public interface RecentFile
    {
        string Name { get; }
    }

    [ComImport, Guid("9A4AF948-D0F8-4241-A853-90AE0EC7173F")]
    public interface Range
    {
        object Value2 { get; set; }
        int Count { get; }
        Range Rows { get; }
        Range Cells { get; }
        object this[object RowIndex, [Optional] object ColumnIndex] { get; }
    }
}
