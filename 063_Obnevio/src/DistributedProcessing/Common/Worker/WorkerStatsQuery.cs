using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Worker
{
  /// <summary>
  /// Asks a worker for statistics; average runtimes per task type are included unless switched off.
  /// </summary>
  [DataContract]
  public class WorkerStatsQuery
  {
    /// <summary>
    /// Gets or sets whether the average runtime per task type, is must be included in the
    /// query response.
    /// </summary>
    [DataMember]
    public bool IncludeAverageRuntimesPerTaskType { get; set; }

    public WorkerStatsQuery()
    {
      IncludeAverageRuntimesPerTaskType = true;
    }
  }
}
