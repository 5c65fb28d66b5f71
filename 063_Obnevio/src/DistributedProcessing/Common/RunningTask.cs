/*
 * Wraps a SerializableTask and exposes its fields as properties. Only the task data and config can
 * be replaced; id, type, system data and global settings are read-only. CreateFromSerializableTask
 * stores the given instance, and GetSerializableTask hands that same instance back.
 */
namespace Obnevio.DistributedProcessing.Common
{
  public class RunningTask
  {
    private SerializableTask serializableTask = new SerializableTask();

    public TaskId Id
    {
      get { return serializableTask.Id; }
    }
    public TaskType TaskType
    {
      get { return serializableTask.TaskType; }
    }
    public IReadOnlyTaskSystemData SystemData
    {
      get { return serializableTask.SystemData; }
    }
    public ModuleData TaskData
    {
      get { return serializableTask.TaskData; }
      set { this.serializableTask.TaskData = value; }
    }
    public TaskConfig Config
    {
      get { return serializableTask.Config; }
      set { serializableTask.Config = value; }
    }
    public string GlobalTaskSettings
    {
      get { return serializableTask.GlobalTaskSettings; }
    }

    public static RunningTask CreateFromSerializableTask(SerializableTask serTask)
    {
      return new RunningTask { serializableTask = serTask };
    }

    /// <summary>
    /// Returns the wrapped instance itself, so changes made through the TaskData and Config setters
    /// show in it.
    /// </summary>
    public SerializableTask GetSerializableTask()
    {
      return serializableTask;
    }

  }
}
