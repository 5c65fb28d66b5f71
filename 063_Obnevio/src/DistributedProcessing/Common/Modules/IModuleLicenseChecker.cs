/*
 * Checks a license file for one module type, giving an error message through the out parameter.
 */
namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface IModuleLicenseChecker
    {
        ModuleType ModuleType { get; }
        bool IsLicensed(string licenseFilePath, out string errorMessage);
    }
}
