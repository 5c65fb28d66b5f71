/*
 * Exposes read-only path strings for a module host's file and directories; callers can read them
 * but not set them.
 */
namespace Obnevio.DistributedProcessing.InternalCommon
{
    public interface IModuleHostPaths
    {
        string LfDccModuleHostFile { get; }
        string BinDirectory { get; }
        string ModuleDirectory { get; }
        string TempDirectory { get; }
        string DistributedProcessingDirectory { get; }
        string ConfigDirectory { get; }
    }
}
