/*
 * Job source callback whose OnJobDone ignores notifications; WCF invokes it without marshaling to
 * a synchronization context.
 */
namespace Obnevio.DistributedProcessing.Common.JobSource
{
    using System.ServiceModel;

    [CallbackBehavior(UseSynchronizationContext = false)]
    public class NullJobSourceCallback : IJobSourceCallback
    {
        void IJobSourceCallback.OnJobDone(JobDoneArgs jobDoneArgs)
        {
        }
    }
}
