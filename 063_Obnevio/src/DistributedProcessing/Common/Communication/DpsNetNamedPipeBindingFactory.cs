/*
 * Builds the named-pipe binding used by the module host services. Its buffer and message sizes and
 * its reader quotas are set to their maximums, and it allows 50 connections.
 */
using System.ServiceModel;
using System.Xml;

namespace Obnevio.DistributedProcessing.Common.Communication
{
  public static class DpsNetNamedPipeBindingFactory
  {
    public static NetNamedPipeBinding CreateNetNamedPipeBinding()
    {
      return new NetNamedPipeBinding()
      {
        MaxBufferPoolSize = int.MaxValue,
        MaxBufferSize = int.MaxValue,
        MaxConnections = 50,
        MaxReceivedMessageSize = int.MaxValue,
        ReaderQuotas = XmlDictionaryReaderQuotas.Max
      };
    }
  }
}
