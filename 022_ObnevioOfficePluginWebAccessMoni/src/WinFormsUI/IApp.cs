/*
 * Gives UI code one application object for logging, tracked document states, their monitor, and
 * opening windows.
 */
using System.Collections.Generic;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public interface IApp
    {
        ILogger Logger { get; }

        IList<LocalObnevioDocumentState> LocalObnevioDocumentsState { get; }

        void ShowDocumentStatusWindow();

        void ShowDevToolsForm();

        void ShowAboutWindow();

        /// <summary>
        /// Both readable and writable, so callers can toggle it.
        /// </summary>
        bool IsPreviewFeaturesEnabled { get; set; }

        ILocalObnevioDocumentStateMonitor LocalObnevioDocumentStateMonitor { get; }
    }
}
