// The event-handler half of PowerPointOperationBase (IEventHandlerRegister): hooks the PowerPoint application
// events to the handlers the other half holds, and unhooks them again.
using Microsoft.Office.Interop.PowerPoint;

namespace Obnevio.OfficePlugin
{
    internal abstract partial class PowerPointOperationBase
    {
        public void RegisterEventHandlers()
        {
            EApplication_Event events = this.application;
            events.NewPresentation += this.PptNewPresentation;
            events.PresentationOpen += this.PptPresentationOpen;
            events.PresentationBeforeClose += this.PptPresentationBeforeClose;
            events.PresentationSave += this.PptPrepentationSave;
            events.WindowActivate += this.PptWindowActivate;
        }

        /// <summary>
        /// After Dispose released the application there is nothing to unhook.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            EApplication_Event events = this.application;
            if (events == null)
            {
                return;
            }

            events.NewPresentation -= this.PptNewPresentation;
            events.PresentationOpen -= this.PptPresentationOpen;
            events.PresentationBeforeClose -= this.PptPresentationBeforeClose;
            events.PresentationSave -= this.PptPrepentationSave;
            events.WindowActivate -= this.PptWindowActivate;
        }
    }
}
