/*
 * Declares a dispatch-only COM interface for automating a client: reading selected IDs, the open
 * folder and active search, starting searches, viewing a document page, repository login and
 * logout, and setting or clearing an audit reason. Results marked IDispatch or IUnknown come back
 * as bare COM pointers that the caller must query further.
 */
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop
{
    /// <summary>
    /// Because the interface is IDispatch-only, callers bind to members by DispId, so each member's
    /// number, not its position, is what must stay fixed.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("0E84B976-9665-401A-929E-2D07C9ACE04D")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    interface ILFClient
    {
        [DispId(1)]
        object GetSelectedIds();

        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetDatabase();

        [DispId(3)]
        bool EstablishAuditReason(int auditEvent);

        [DispId(4)]
        void ClearAuditReason();

        [DispId(5)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetEngineConnection();

        [DispId(6)]
        bool LogInRepository(string DatabaseName, string Server, string UserName, string Password, short Standalone);

        [DispId(7)]
        bool LogOutRepository();

        [DispId(8)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object BeginSearch(string Query, int Options);

        [DispId(9)]
        bool ViewDocumentPage(int DocumentId, int Page);

        [DispId(10)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetActiveSearch();

        [DispId(11)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetOpenFolder();
    }
}
