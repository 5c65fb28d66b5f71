/*
 * Reports a module type and whether another module type is compatible with it.
 */
namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface IModuleComptabilityChecker
    {
        ModuleType ModuleType { get; }
        bool IsCompatible(ModuleType moduleType);
    }
}
