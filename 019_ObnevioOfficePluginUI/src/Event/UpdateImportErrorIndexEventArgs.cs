/*
 * Carries the index of the document whose import error is updated.
 */
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class UpdateImportErrorIndexEventArgs : EventArgs
  {
    public int DocumentIndex { get; set; }
  }
}
