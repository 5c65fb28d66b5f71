/*
 * Starts and stops a sub-service, synchronously or asynchronously, and reports its status.
 */
namespace Obnevio.DistributedProcessing.Common.Utilities
{
    public interface ISubService
    {
        SubServiceStatus SubServiceStatus { get; }
        void Start();
        void StartAsync();
        void Stop();
        void StopAsync();
    }
}
