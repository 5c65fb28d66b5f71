/*
 * Per-job module state: output, configuration and untyped intermediate data.
 */
namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface IJobModuleData
    {
        ModuleData JobOutput { get; set; }
        JobConfig JobConfig { get; set; }
        object JobIntermediates { get; set; }
    }
}
