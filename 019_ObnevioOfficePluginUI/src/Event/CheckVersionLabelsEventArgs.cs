/*
 * Carries new labels and a version number; the handler reports through Exist.
 */
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class CheckVersionLabelsEventArgs : EventArgs
  {
    public string[] NewLabels { get; set; }
    public int VersionNumber { get; set; }
    public bool Exist { get; set; }
  }
}
