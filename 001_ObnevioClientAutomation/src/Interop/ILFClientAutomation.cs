/*
 * Declares a dispatch-only COM interface whose single method runs a command chosen by name,
 * passing input by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop
{
    [ComVisible(true),
    Guid("7741C62C-3274-45F8-8D4C-AE3517691640"),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch),
    TypeLibType(TypeLibTypeFlags.FDispatchable)]
    internal interface ILFClientAutomation
    {
        /// <summary>
        /// Dispatch callers can bind to ID 1 directly, so changing it breaks them.
        /// </summary>
        [DispId(1)]
        object ExecuteAutomationCommand(String CommandName, ref Object input);
    }

}
