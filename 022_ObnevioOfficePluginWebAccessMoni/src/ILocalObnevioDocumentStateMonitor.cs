namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// Watches the local copies of repository documents and keeps their states.
    /// </summary>
    public interface ILocalObnevioDocumentStateMonitor
    {
        void Start_UpdatingLocalObnevioDocumentsState(bool forceUpdate = false);

        void Stop_UpdatingLocalObnevioDocumentsState();

        /// <summary>
        /// Version 0 is the current document.
        /// </summary>
        LocalObnevioDocumentState FindLocalObnevioDocumentState(int entryId, string officeIntegrationServiceUrl, bool readOnly, int version = 0);
    }
}
