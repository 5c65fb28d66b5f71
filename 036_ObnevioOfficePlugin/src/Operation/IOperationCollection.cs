/*
 * Maps a UI control identifier to the operation that serves it.
 */
using System;

namespace Obnevio.OfficePlugin.Operation
{
    [CLSCompliant(false)]
    public interface IOperationCollection
    {
        IOperation GetOperation(string uiID);
    }
}
