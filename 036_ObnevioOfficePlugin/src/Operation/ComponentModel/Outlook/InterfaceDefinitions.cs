/*
 * Declares one delegate type for callbacks taking an object array and returning an object.
 */
namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    using System;

    /// <summary>
    /// Callers pack all arguments into one array and must cast the untyped result.
    /// </summary>
    public delegate object STAThreadStart(Object[] parameters);
}
