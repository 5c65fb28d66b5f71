/*
 * Carries a connector, the chosen attachment documents and an export format to a handler, which
 * reports back through Success.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class AttachDocumentEventArgs : EventArgs
  {
    public IOPConnector Connector { get; set; }

    public AttachmentDocument[] SelectedEntries { get; set; }

    public ExportDocFormat Format { get; set; }

    public bool Success { get; set; }
  }
}
