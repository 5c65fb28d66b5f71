// The event-handler half of WordOperationBase (IEventHandlerRegister): hooks the Word application events
// to the handlers the other half holds, and unhooks them when the saver is disposed.
using Microsoft.Office.Interop.Word;

namespace Obnevio.OfficePlugin
{
    internal abstract partial class WordOperationBase
    {
        /// <summary>
        /// Hooks Word's document open, before save, before close and window activate events.
        /// </summary>
        public void RegisterEventHandlers()
        {
            ApplicationEvents4_Event events = this.application;
            events.DocumentOpen += this.WordDocumentOpen;
            events.DocumentBeforeSave += this.WordDocumentBeforeSave;
            events.DocumentBeforeClose += this.WordDocumentBeforeClose;
            events.WindowActivate += this.WordWindowActivate;
        }

        /// <summary>
        /// Unhooks the events; after Dispose released the application there is nothing to unhook.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            ApplicationEvents4_Event events = this.application;
            if (events == null)
            {
                return;
            }

            events.DocumentOpen -= this.WordDocumentOpen;
            events.DocumentBeforeSave -= this.WordDocumentBeforeSave;
            events.DocumentBeforeClose -= this.WordDocumentBeforeClose;
            events.WindowActivate -= this.WordWindowActivate;
        }
    }
}
