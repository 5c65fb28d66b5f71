/*
 * Describes a name clash for an entry on a connector; the handler answers by setting Cancel or
 * AutoRename.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class NameConflictEventArgs : EventArgs
  {
    public IOPConnector Connector { get; set; }

    public string Name { get; set; }

    public int EntryId { get; set; }

    public bool Cancel { get; set; }

    public bool AutoRename { get; set; }
  }
}
