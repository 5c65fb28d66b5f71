/*
 * Bundles a connector, metadata values, a document signature, the parent folder path and the file
 * path for a metadata display, along with versioning and document-type flags; a handler can set
 * Cancel.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class ShowMetadataEventArgs : EventArgs
  {
    public IOPConnector Connector { get; set; }

    public CommonMetadataValue Metadata { get; set; }

    public CommonDocumentSignature DocSig { get; set; }

    public bool EntryIsVersioned { get; set; }

    public bool Cancel { get; set; }

    public string ParentFolderPath { get; set; }

    public bool IsObnevioDoc { get; set; }

    public string FilePath { get; set; }
  }
}
