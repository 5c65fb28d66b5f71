/*
 * Identifies an entry on a connector by id and name, and says whether it is versioned and whether
 * to show version history.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class ShowEntryMetadataEventArgs : EventArgs
  {
    public IOPConnector Connector { get; set; }

    public int EntryId { get; set; }

    public bool EntryIsVersioned { get; set; }

    public string EntryName { get; set; }

    public bool ShowVersionHistory { get; set; }
  }
}
