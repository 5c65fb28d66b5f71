/*
 * Unknown is the zero value, so a default or unset status reads as Unknown.
 */
namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    public enum ModuleHostTaskStatus
    {
        Unknown,
        WaitingToBeRun,
        Running,
        CompleteAndWaitingForRetrieval,
        CompleteAndWaitingForRemoval
    }
}
