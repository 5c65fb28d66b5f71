/*
 * Event data that carries one document identity, fixed at construction so handlers can read it but
 * not replace it.
 */
using System;

namespace Obnevio.OfficePlugin.Common.Event
{
    #region Delegate and Event Param Class definitions

    /// <summary>
    /// Parameters for SaveAsLocalFileEventArgs event.
    /// </summary>
    public sealed class SaveAsLocalFileEventArgs : EventArgs
    {
        public Base.DocIdentity DocId { get; private set; }

        public SaveAsLocalFileEventArgs(Base.DocIdentity docId)
        {
            // The identity is stored as given, and a null value is accepted.
            this.DocId = docId;
        }
    }
    #endregion
}
