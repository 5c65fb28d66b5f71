/*
 * Carries a job's description, summary and two lists of task errors, split into terminating and
 * non-terminating errors, as a data contract for serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
  [DataContract]
  public class JobConfig
  {
    [DataMember]
    public string JobDescription { get; set; }
    [DataMember]
    public string JobSummary { get; set; }

    [DataMember]
    public List<TaskError> TerminatingTaskErrors
    {
      get { return terminatingTaskErrors; }
      set { terminatingTaskErrors = value; }
    }
    [DataMember]
    public List<TaskError> NonTerminatingTaskErrors
    {
      get { return nonTerminatingTaskErrors; }
      set { nonTerminatingTaskErrors = value; }
    }

    /// <summary>
    /// Objects built through the constructor start with both lists empty, but either setter can
    /// still replace a list with null.
    /// </summary>
    private List<TaskError> terminatingTaskErrors = new List<TaskError>();
    private List<TaskError> nonTerminatingTaskErrors = new List<TaskError>();
  }
}
