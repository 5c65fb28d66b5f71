/*
 * Contract for objects that attach and later detach their event handlers on demand.
 */
namespace Obnevio.OfficePlugin.Operation
{
    public interface IEventHandlerRegister
    {
        void RegisterEventHandlers();

        void UnregisterEventHandlers();
    }
}
