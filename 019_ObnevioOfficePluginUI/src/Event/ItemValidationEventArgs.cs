/*
 * Carries the name that a handler is asked to validate.
 */
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class ItemValidationEventArgs : EventArgs
  {
    public string Name { get; set; }
  }
}
