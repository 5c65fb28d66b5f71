/*
 * Host services used to open a document, read the open filter, toggle silent mode and close the
 * application.
 */
using System;

namespace Obnevio.OfficePlugin.Operation
{
    [CLSCompliant(false)]
    public interface ISaverProxy
    {
        string OpenDocument(string path, bool activate);

        string GetSupportedFilter();

        void EnterSilentMode();

        void LeaveSilentMode();

        void TryCloseApplication();
    }
}
