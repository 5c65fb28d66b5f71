/*
 * Carries the common entry item a folder viewer event concerns.
 */
using Obnevio.WebAccess.ClientLib;
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class FolderViewerEventArgs : EventArgs
  {
    public CommonEntryItem Item { get; set; }
  }
}
