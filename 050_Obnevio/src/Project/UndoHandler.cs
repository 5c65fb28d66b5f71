using System;

namespace Obnevio.Project
{
    /// <summary>
    /// Function called to handle an undo or redo action.
    /// </summary>
    /// <param name="data">Data needed to revert the operation</param>
    /// <typeparam name="T">Type of data, and operation</typeparam>
    public delegate void UndoHandler<T>(T data);
}
