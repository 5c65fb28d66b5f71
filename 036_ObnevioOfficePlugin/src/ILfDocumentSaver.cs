namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Tells the plug-in operations to provide for document saving.
    /// </summary>
    public interface ILfDocumentSaver
    {
        /// <summary>
        /// Open a document: 
        /// 1. Asks the plug-in to open a document specified by <paramref name="path"/>;
        /// 2. Returns the absolute path of the document.
        /// </summary>
        /// <returns>Returns the absolute path of the document.</returns>
        string OpenDocument(string path, bool activate);

        /// <summary>
        /// Returns a filter string (as described by .NET framework) of the supported document types.
        /// </summary>
        string GetSupportedFilter();

        /// <summary>
        /// Asks the plug-in to enter silent mode. At least, all model dialog boxes (such as MessageBox.Show) must be muted.
        /// </summary>
        void EnterSilentMode();

        /// <summary>
        /// Leave the silent mode.
        /// </summary>
        void LeaveSilentMode();

        /// <summary>
        /// Asks the plug-in or the host application to quit if it consider safe. 
        /// The plug-in optionally controls whether the application should be quit at its sole discretion
        /// because there may be other functionality that also depends on it.
        /// </summary>
        void TryCloseApplication();
    }
}
