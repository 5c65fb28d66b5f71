/*
 * Defines the data-contract form of a task: its id, type, dependency id, config, system data,
 * module data and global settings. ToString renders the task through DebugSerializer.
 */
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common.Logging;

namespace Obnevio.DistributedProcessing.Common
{
  [DataContract]
  public class SerializableTask
  {
    public SerializableTask()
    {
      SystemData = new TaskSystemData();
      // TaskData alone starts null, while system data and config start as fresh objects.
      TaskData = null;
      Config = new TaskConfig();
    }

    [DataMember]
    public TaskConfig Config { get; set; }
    [DataMember]
    public int DependencyId { get; set; }
    [DataMember]
    public TaskId Id { get; set; }
    [DataMember]
    public TaskSystemData SystemData { get; set; }
    [DataMember]
    public ModuleData TaskData { get; set; }
    [DataMember]
    public string GlobalTaskSettings { get; set; }
    [DataMember]
    public TaskType TaskType { get; set; }


    public override string ToString()
    {
      var debugSerializer = new DebugSerializer();
      return debugSerializer.Serialize(this);
    }
  }
}
