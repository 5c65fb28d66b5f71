/*
 * A single-instance WCF service that accepts concurrent calls and forwards each incoming OnJobDone
 * callback to a handler assigned after construction. Two handlers are held, one per callback
 * interface, and each is set through a public setter. The getters are private, so they are only
 * read when a call arrives. If a call arrives before its handler has been set, the getter logs the
 * problem and returns a DPS fault to the caller instead of throwing a NullReferenceException.
 */
using Obnevio.DistributedComputingCluster.Common.Communication;
using Obnevio.DistributedProcessing.Common.Logging;
using System;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.Communication
{
  [CallerInfoCustomBehavior]
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
  public class DpsCommunicationCallbackService : IDpsCommunicationCallback, IJobSourceCallback, IDpsClientCallbackWcfService
  {
    /// <summary>
    /// Shared by every call, because there is only one service instance.
    /// </summary>
    private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof (DpsCommunicationCallbackService));
    private IJobSourceCallback jobSourceCallback;
    private IDpsClientCallbackWcfService dpsClientCallbackWcfService;

    /// <summary>
    /// Reading this property is how a missing handler gets detected. With no handler assigned, the
    /// call is logged and rejected with NodeNotConfiguredToDoOperationError.
    /// </summary>
    public IJobSourceCallback JobSourceCallback
    {
      private get
      {
        if (this.jobSourceCallback == null)
        {
          NullReferenceException nullReferenceException = new NullReferenceException("Service operation failed, as IJobSourceCallback handler was null.");
          // The NullReferenceException is created only so it can be logged. The exception actually
          // thrown is the fault, which WCF can pass back to the caller.
          this.logWriter.WriteGeneralException("JobSourceCallback", nullReferenceException, null, 0, null);
          throw DpsFaultExceptionFactory.Create(DpsErrorCode.NodeNotConfiguredToDoOperationError, DpsStrings.NodeNotConfiguredToDoOperationErrorMessage);
        }
        return this.jobSourceCallback;
      }
      set
      {
        this.jobSourceCallback = value;
      }
    }

    public IDpsClientCallbackWcfService DpsClientCallbackWcfService
    {
      private get
      {
        if (this.dpsClientCallbackWcfService == null)
        {
          NullReferenceException nullReferenceException = new NullReferenceException("Service operation failed, as IDpsClientCallbackWcfService handler was null.");
          this.logWriter.WriteGeneralException("DpsClientCallbackWcfService", nullReferenceException, null, 0, null);
          throw DpsFaultExceptionFactory.Create(DpsErrorCode.NodeNotConfiguredToDoOperationError, DpsStrings.NodeNotConfiguredToDoOperationErrorMessage);
        }
        return this.dpsClientCallbackWcfService;
      }
      set
      {
        this.dpsClientCallbackWcfService = value;
      }
    }

    void IJobSourceCallback.OnJobDone(JobDoneArgs jobDoneArgs)
    {
      this.JobSourceCallback.OnJobDone(jobDoneArgs);
    }

    /// <summary>
    /// The same OnJobDone signature appears on two interfaces, so explicit implementations route
    /// each interface to its own handler.
    /// </summary>
    void IDpsClientCallbackWcfService.OnJobDone(JobDoneArgs jobDoneArgs)
    {
      this.DpsClientCallbackWcfService.OnJobDone(jobDoneArgs);
    }
  }
}
