// Stand-in for the Office object model (Microsoft.Office.Interop.Outlook): application, explorer, inspector, items.
// Only what the add-ins use. ApplicationClass (ApplicationClass.cs) is the working stand-in Outlook.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlAttachmentType
    {
        olByValue = 1,
        olByReference = 4,
        olEmbeddeditem = 5,
        olOLE = 6
    }

    public enum OlEditorType
    {
        olEditorText = 1,
        olEditorHTML = 2,
        olEditorRTF = 3,
        olEditorWord = 4
    }

    public enum OlSaveAsType
    {
        olTXT = 0,
        olRTF = 1,
        olMSG = 3,
        olHTML = 5,
        olMSGUnicode = 9
    }

    public delegate void ApplicationEvents_11_QuitEventHandler();

    /// <summary>The events Outlook raises to add-ins.</summary>
    public interface ApplicationEvents_11_Event
    {
        /// <summary>
        /// Only Quit is declared here, while Outlook's real application events also include
        /// ItemSend, NewMail, Startup and others, so add-ins cannot hook those.
        /// </summary>
        event ApplicationEvents_11_QuitEventHandler Quit;
    }

    [ComImport, Guid("A2DBE821-3037-4A75-A80F-5CE485F04ECF")]
    public interface _Application
    {
        string Name { get; }
        string Version { get; }
        NameSpace Session { get; }
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        object ActiveWindow();
    }

    [ComImport, Guid("23D62366-5DF5-4B5B-8DD6-8E1FF44D7AAD")]
    public interface Application : _Application, ApplicationEvents_11_Event
    {
    }

    [ComImport, Guid("ABFAD88B-96DA-44DC-8B7C-97C87A6C8ECB")]
    public interface NameSpace
    {
        MAPIFolder PickFolder();
    }

    [ComImport, Guid("8EF8BB7B-7C11-4183-8A45-09B2BEA5463F")]
    public interface MAPIFolder
    {
        string Name { get; }
        string FullFolderPath { get; }
    }

    [ComImport, Guid("9FE14549-7999-498E-9311-75B59E72AD48")]
    public interface Explorer
    {
        string Caption { get; }
        Selection Selection { get; }
    }

    [ComImport, Guid("140FA5A9-5A28-4B00-826F-CB6EBD996205")]
    public interface Inspector
    {
        string Caption { get; }
        object CurrentItem { get; }
        OlEditorType EditorType { get; }
        object WordEditor { get; }
    }

    /// <summary>The items selected in an explorer, 1-based.</summary>
    [ComImport, Guid("61C27311-9210-4C45-A0CD-A3FC2F9E0505")]
    public interface Selection : IEnumerable
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    /// <summary>The attachments of an item, 1-based.</summary>
    [ComImport, Guid("2DF14B2C-9089-4E11-B8E3-1CB883842C42")]
    public interface Attachments : IEnumerable
    {
        int Count { get; }
        Attachment this[object Index] { get; }
        Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName);
    }

    [ComImport, Guid("3ED36556-5ED9-4C1E-A1A8-6FF0D3D9128A")]
    public interface Attachment
    {
        string FileName { get; }
        string DisplayName { get; set; }
        OlAttachmentType Type { get; }
        void SaveAsFile(string Path);
    }

    [ComImport, Guid("C4C63183-D56F-45E0-B59D-F02EFE9F03FC")]
    public interface MailItem
    {
        string Subject { get; set; }
        string Body { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("A7D8080D-CD08-41C8-9D96-B182088A9B1A")]
    public interface ReportItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("4FEE1527-BE23-4122-800F-FE02BB1D6685")]
    public interface MeetingItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("7E9CFE11-5A54-4DCD-A5F6-015FE539AB51")]
    public interface AppointmentItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("D4E5B2B3-FBB7-4AA0-AE7B-138C6C7A57E9")]
    public interface TaskItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("7979DA48-CF45-42BE-AD12-151DD77EBC6E")]
    public interface ContactItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("C12E10D3-9DA1-4F24-8F7E-13F109AE805A")]
    public interface DistListItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("0ED4DBE0-3851-4A9A-81F4-2975D31D8B84")]
    public interface TaskRequestAcceptItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("CAE93D77-0D72-4230-839B-656098FF8E2B")]
    public interface TaskRequestDeclineItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("372F1381-68B6-4A91-9771-E09E2307AFE8")]
    public interface TaskRequestItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("F435FCDD-D2DB-45DF-9AD2-EC36F75196EE")]
    public interface TaskRequestUpdateItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("D0FB650D-B5E3-46CA-A1E5-D54C9C724223")]
    public interface JournalItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("C8F02945-E17C-4BE8-9F43-712E0AAF66B6")]
    public interface NoteItem
    {
        string Subject { get; set; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }

    [ComImport, Guid("FFE17D66-5F9C-4ECB-AF3A-DFAE09EAEA82")]
    public interface PostItem
    {
        string Subject { get; set; }
        Attachments Attachments { get; }
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
    }
}
