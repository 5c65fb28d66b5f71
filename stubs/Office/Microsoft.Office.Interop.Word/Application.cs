// Stand-in for the Office object model (Microsoft.Office.Interop.Word): the Word application and its events.
// Only what the add-ins use. ApplicationClass (ApplicationClass.cs) is the working stand-in Word, where a document is a file on disk.
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);
    public delegate void ApplicationEvents4_QuitEventHandler();

    /// <summary>The events Word raises to add-ins.</summary>
    public interface ApplicationEvents4_Event
    {
        /// <summary>
        /// Only these five are declared, and Word's NewDocument event has no counterpart here.
        /// </summary>
        event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        event ApplicationEvents4_QuitEventHandler Quit;
    }

    public enum WdWindowState
    {
        wdWindowStateNormal = 0,
        wdWindowStateMaximize = 1,
        wdWindowStateMinimize = 2
    }

    [ComImport, Guid("C7A0ED10-9849-486E-81EC-84E3DBFA082A")]
    public interface _Application
    {
        string Name { get; }
        string Version { get; }
        bool Visible { get; set; }
        WdWindowState WindowState { get; set; }
        WdAlertLevel DisplayAlerts { get; set; }
        string DefaultSaveFormat { get; set; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        RecentFiles RecentFiles { get; }
        Options Options { get; }
        FileDialog get_FileDialog(MsoFileDialogType FileDialogType);
        void Activate();
        void ScreenRefresh();
        void ShowMe();
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    [ComImport, Guid("519F89BF-8014-47B9-83DD-C8B6F1D1DF3A")]
    public interface Application : _Application, ApplicationEvents4_Event
    {
    }

    [ComImport, Guid("6C518638-D659-450C-B92F-0D68A924E905")]
    public interface Options
    {
        bool BackgroundSave { get; set; }
    }

    [ComImport, Guid("063A72A4-1EE1-4EBA-8537-B485D7F44066")]
    public interface RecentFiles
    {
        RecentFile Add([In] ref object Document, [Optional] ref object ReadOnly);
    }

    [ComImport, Guid("8465136C-AA60-4A86-A9CB-F86E68884E60")]
    public interface RecentFile
    {
        string Name { get; }
        string Path { get; }
    }
}
