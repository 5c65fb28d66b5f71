/*
 * Identifies, by its Guid, the imported item that should be opened.
 */
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class OpenImportDocumentEventArgs : EventArgs
  {
    public Guid ItemId { get; set; }
  }
}
