/*
 * Carries the connector that a handler is asked to check.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using System;

namespace Obnevio.OfficePlugin.UI.Event
{
  public sealed class CheckConnectorEventArgs : EventArgs
  {
    public IOPConnector Connector { get; set; }
  }
}
