// Stand-in for the Office object model (Microsoft.Office.Interop.PowerPoint): application, presentations, windows, events.
// Only what the add-ins use. ApplicationClass (ApplicationClass.cs) is the working stand-in PowerPoint.
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType
    {
        ppSaveAsPresentation = 1,
        ppSaveAsTemplate = 5,
        ppSaveAsDefault = 11,
        ppSaveAsOpenXMLPresentation = 24,
        ppSaveAsOpenXMLPresentationMacroEnabled = 25,
        ppSaveAsOpenXMLTemplate = 26,
        ppSaveAsOpenXMLTemplateMacroEnabled = 27,
        ppSaveAsOpenXMLShow = 28,
        ppSaveAsOpenXMLShowMacroEnabled = 29,
        ppSaveAsPDF = 32
    }

    public enum PpAlertLevel
    {
        ppAlertsNone = 1,
        ppAlertsAll = 2
    }

    public delegate void EApplication_NewPresentationEventHandler(Presentation Pres);
    public delegate void EApplication_PresentationOpenEventHandler(Presentation Pres);
    public delegate void EApplication_PresentationBeforeCloseEventHandler(Presentation Pres, ref bool Cancel);
    public delegate void EApplication_PresentationSaveEventHandler(Presentation Pres);
    public delegate void EApplication_WindowActivateEventHandler(Presentation Pres, DocumentWindow Wn);

    /// <summary>The events PowerPoint raises to add-ins.</summary>
    public interface EApplication_Event
    {
        /// <summary>
        /// Only five of PowerPoint's application events are declared, and PresentationBeforeSave is
        /// not among them, so add-ins cannot cancel a save here.
        /// </summary>
        event EApplication_NewPresentationEventHandler NewPresentation;
        event EApplication_PresentationOpenEventHandler PresentationOpen;
        event EApplication_PresentationBeforeCloseEventHandler PresentationBeforeClose;
        event EApplication_PresentationSaveEventHandler PresentationSave;
        event EApplication_WindowActivateEventHandler WindowActivate;
    }

    [ComImport, Guid("926734AB-3194-4601-8C5E-B66466F5617B")]
    public interface _Application
    {
        string Name { get; }
        string Version { get; }
        string Caption { get; set; }
        int HWND { get; }
        MsoTriState Visible { get; set; }
        PpAlertLevel DisplayAlerts { get; set; }
        Presentations Presentations { get; }
        Presentation ActivePresentation { get; }
        DocumentWindow ActiveWindow { get; }
    }

    [ComImport, Guid("4D45DD46-18F7-4CD1-9DD1-48E861844147")]
    public interface Application : _Application, EApplication_Event
    {
    }

    [ComImport, Guid("7FBA0584-EA55-4F8F-A40A-E4466AD4218D")]
    public interface _Presentation
    {
        string Name { get; }
        string FullName { get; }
        MsoTriState Saved { get; set; }
        MsoTriState ReadOnly { get; }
        Application Application { get; }
        Slides Slides { get; }
        object BuiltInDocumentProperties { get; }
        object CustomDocumentProperties { get; }
        void Save();
        void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed);
        bool InMergeMode { get; }
        void Merge(string Path);
        void AcceptAll();
        void Close();
    }

    [ComImport, Guid("85BE710C-EEB1-4C37-9952-51DFC105039A")]
    public interface Presentation : _Presentation
    {
    }

    [ComImport, Guid("E656C4C7-FA90-494F-8C5D-06784BBC18EB")]
    public interface Presentations : IEnumerable
    {
        int Count { get; }
        Presentation this[object Index] { get; }
        Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse,
            MsoTriState WithWindow = MsoTriState.msoTrue);
        Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue);
    }

    [ComImport, Guid("B7E835DF-9A95-4733-B8B6-B4F688138484")]
    public interface DocumentWindow
    {
        string Caption { get; }
        Presentation Presentation { get; }
        Selection Selection { get; }
    }

    [ComImport, Guid("5C862B1A-DABE-40E6-8A89-BDF1E6E6A603")]
    public interface Selection
    {
        TextRange TextRange { get; }
    }

    [ComImport, Guid("C4B140B4-1AE8-4DC3-A3A6-D03AE56FBDEB")]
    public interface Slides : IEnumerable
    {
        int Count { get; }
        Slide this[object Index] { get; }
    }

    [ComImport, Guid("C7801392-3711-4098-A7E1-9F45A5C665AB")]
    public interface Slide
    {
        Shapes Shapes { get; }
        SlideRange NotesPage { get; }
    }

    /// <summary>The notes page of a slide.</summary>
    [ComImport, Guid("DE32D1D9-8FD9-487F-8581-A802BC27AED2")]
    public interface SlideRange
    {
        Shapes Shapes { get; }
    }

    [ComImport, Guid("F806FB16-A074-4E45-80EF-C26C6CFD0BFD")]
    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
    }

    [ComImport, Guid("362FE760-C1B2-46E6-BA5F-BB8B0AA2130C")]
    public interface Shape
    {
        MsoTriState HasTextFrame { get; }
        TextFrame TextFrame { get; }
    }

    [ComImport, Guid("993891AB-DAFE-4D1D-AB44-9E15EC158369")]
    public interface TextFrame
    {
        MsoTriState HasText { get; }
        TextRange TextRange { get; }
    }

    [ComImport, Guid("A1A0A33B-55CF-4535-8BBF-1F69EB5A21C2")]
    public interface TextRange
    {
        string Text { get; set; }
        TextRange InsertAfter(string NewText = "");
    }
}
