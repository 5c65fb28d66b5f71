/*
 * Exception whose message is always the localized connection-terminated resource string.
 */
using Obnevio.OfficePlugin.Resource.Properties;
using System;

namespace Obnevio.OfficePlugin.UI
{
  public class LFConnectionTerminatedException : Exception
  {
    public LFConnectionTerminatedException()
      : base(Resources.Error_Connection_Terminated)
    {
    }
  }
}
