/*
 * Carries a worker's node admin performance info and its service startup date as a data contract.
 */
using System;
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common.Admin;

namespace Obnevio.DistributedProcessing.Common.Worker
{
  [DataContract]
  public class WorkerStatsSnapshot
  {
    public WorkerStatsSnapshot() { }

    [DataMember]
    public NodeAdminPerformanceInfo NodeAdminPerformanceInfo { get; set; }

    [DataMember]
    public DateTime ServiceStartupDate { get; set; }

  }
}
