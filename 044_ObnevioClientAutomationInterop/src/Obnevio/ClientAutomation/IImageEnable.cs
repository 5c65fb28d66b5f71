using System;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation
{
    /// <summary>
    /// COM interface for classes that provide ImageEnable (LF Desktop/LF Windows Client) functionality.
    /// The legacy MFC-based client JS automation object - LFCController - inherits this interface.
    /// WPF and WinForms client JS automation object - LFControl and LFClient - implement this interface.
    /// Explicitly defining the interface allows applications to separate the automation object behind this
    /// interface so it is not tied to a particular client framework such as MFC or WinForms/WPF.
    /// The interface should contain methods equivalent in functionality to those found in the LFCController 
    /// class exposed via automation.
    /// </summary>
    [ComVisible(true)]
    [Guid("9CB08420-9B89-4124-8773-023FF517FFEE")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IImageEnable
    {
        /// <summary>
        /// The DispIds and the default argument values form the automation contract that script
        /// callers depend on. Renumbering breaks late-bound clients.
        /// </summary>
        [DispId(0x1)]
        void LoadObneVio(bool bVisible = true);
        [DispId(0x2)]
        void Login(string bstrDatabase, string bstrPath, string bstrUser, string bstrPassword, int Mode = 1);
        [DispId(0x3)]
        void Logout();
        [DispId(0x4)]
        void UnloadObneVio();
        /// <summary>
        /// lMode is a C# long, which marshals as a 64-bit integer. That differs from the int used
        /// by the other methods.
        /// </summary>
        [DispId(0x5)]
        void Search(string bstrSearch, long lMode = 1L, bool bOpenIfSingleEntry = true);
        [DispId(0x6)]
        void ViewPage(int DocumentID, int lPage);
        [DispId(0x7)]
        void ShowScanWindow(int lDocument = 0);
        [DispId(0x8)]
        int GetResultID(int nIndex);
        /// <summary>
        /// GetSelectedItemID and GetSelectedItemIDByType have the same signature and defaults under
        /// different DispIds.
        /// </summary>
        [DispId(0x9)]
        int GetSelectedItemID(int nIndex = 1, short sType = 4);
        [DispId(0xa)]
        string GetDatabaseName();
        [DispId(0xb)]
        string GetUserName();
        [DispId(0xc)]
        bool IsObneVioOpen();
        [DispId(0xd)]
        string GetWindowValue(object aControlID);
        [DispId(0xe)]
        void PrintDocument(int lDocument);
        [DispId(0xf)]
        int GetSelectedItemIDByType(int nIndex = 1, short sType = 4);
    }
}
