/*
 * A do-nothing implementation of both OnJobDone callbacks, used as the default callback when none
 * is supplied.
 */
namespace Obnevio.DistributedProcessing.Common.Communication
{
  public class NullDpsCommunicationCallback : IDpsCommunicationCallback, IJobSourceCallback, IDpsClientCallbackWcfService
  {
    void IJobSourceCallback.OnJobDone(JobDoneArgs jobDoneArgs)
    {
    }

    void IDpsClientCallbackWcfService.OnJobDone(JobDoneArgs jobDoneArgs)
    {
    }
  }
}
