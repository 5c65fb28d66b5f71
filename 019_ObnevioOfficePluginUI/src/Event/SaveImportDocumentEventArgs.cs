/*
 * Carries a target folder and the index of a document.
 */
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class SaveImportDocumentEventArgs : EventArgs
  {
    public string Folder { get; set; }

    public int DocumentIndex { get; set; }
  }
}
