using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Obnevio.DistributedProcessing.Common.Logging;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    /// <summary>
    /// Thread-safe class that helps implement ISubService.  Provides events and methods that allow components
    /// to keep track of starting and stopping request queueing and processing. 
    /// </summary>
    public class SubServiceStatusManager
    {
        #region Fields

        /// <summary>
        /// The object is locked before accessing the queue to avoid race conditions.
        /// </summary>
        private object queueLock = new object();

        /// <summary>
        /// Events that request dependent object should process when a service lifetime request needs
        /// to be processed.
        /// </summary>
        private Queue<SubServiceStatusChangeRequest> requestQueue = new Queue<SubServiceStatusChangeRequest>();

        /// <summary>
        /// True while a task is processing the request queue. Guarded by queueLock.
        /// </summary>
        private bool processingTaskRunning = false;

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when object should perform its start logic.
        /// </summary>
        public event EventHandler StartInvoked;

        /// <summary>
        /// Occurs when object should perform its stop logic.
        /// </summary>
        public event EventHandler StopInvoked;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public SubServiceStatusManager()
        {
            // Starts as Stopped, so a Stop before any Start raises no event.
            this.ComponentLifetimeStatus = SubServiceStatus.Stopped;
        }

        /// <summary>
        /// Gets the objects status.
        /// </summary>
        public SubServiceStatus ComponentLifetimeStatus { get; private set; }

        /// <summary>
        /// This method is idempotent.  The call will block until the object is started.
        /// </summary>
        public void Start()
        {
            // Must not be called from a StartInvoked or StopInvoked handler. The one processing
            // task would then wait on a request that only it can process, and never return.
            OneTimeEventWaitHandle doneWaitingForStateChange = this.EnqueueRequest(SubServiceStatusChange.Start, false);
            doneWaitingForStateChange.WaitOne();
        }

        /// <summary>
        /// This method is idempotent.  The call will not block (will return immediately) while the object
        /// is being started.
        /// </summary>
        public void StartAsync()
        {
            // when an asynchronous operation is being done the callingThread should not waited on via the returned
            // event because calling thread does not need to be notified when the operation has completed. In this
            // case the return value is ignored.
            this.EnqueueRequest(SubServiceStatusChange.Start, true);
        }

        /// <summary>
        /// This method is idempotent.  The call will block until the object is stopped.
        /// </summary>
        public void Stop()
        {
            // The same rule as Start applies: a blocking Stop from inside a handler never returns.
            OneTimeEventWaitHandle doneWaitingForStateChange = this.EnqueueRequest(SubServiceStatusChange.Stop, false);
            doneWaitingForStateChange.WaitOne();
        }

        /// <summary>
        /// This method is idempotent.  The call will not block (will return immediately) while the object
        /// is being stopped.
        /// </summary>
        public void StopAsync()
        {
            // when an asynchronous operation is being done the callingThread should not waited on via the returned
            // event because calling thread does not need to be notified when the operation has completed. In this
            // case the return value is ignored.
            this.EnqueueRequest(SubServiceStatusChange.Stop, true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Dequeues ands processes requests until the queue is empty.
        /// </summary>
        private void ProcessRequests()
        {
            // the queue has at least one pending request so the loop should be entered at least once
            bool queueHasOtherRequestsToProcess = true;
            // Requests run one at a time in FIFO order on a single task, so start and stop
            // handlers never overlap.
            while (queueHasOtherRequestsToProcess)
            {
                SubServiceStatusChangeRequest request = null;
                // The last pass returns null once the queue is found empty, and ProcessRequest
                // ignores null.
                request = this.DequeueNextRequest(out queueHasOtherRequestsToProcess);
                try
                {
                    ProcessRequest(request);
                }
                catch (Exception)
                {
                    // a failing handler must not stop the remaining requests from being processed
                }
            }
        }

        /// <summary>
        /// Processing the given request will cause start or stop logic to be executed as requested.
        /// </summary>
        /// <param name="request"></param>
        private void ProcessRequest(SubServiceStatusChangeRequest request)
        {

            if (request == null)
                return;

            try
            {
                if (request.Action == SubServiceStatusChange.Start)
                {
                    // Start on an already Started object raises nothing but still releases the
                    // waiting caller.
                    if (this.ComponentLifetimeStatus != SubServiceStatus.Started)
                    {
                        // The status is set before raising the event, so readers see Starting or
                        // Stopping while the handler runs. If the handler throws, the status stays
                        // at that value.
                        this.ComponentLifetimeStatus = SubServiceStatus.Starting;
                        this.OnStart();
                        this.ComponentLifetimeStatus = SubServiceStatus.Started;
                    }
                }
                else if (request.Action == SubServiceStatusChange.Stop)
                {
                    if (this.ComponentLifetimeStatus != SubServiceStatus.Stopped)
                    {
                        this.ComponentLifetimeStatus = SubServiceStatus.Stopping;
                        this.OnStop();
                        this.ComponentLifetimeStatus = SubServiceStatus.Stopped;
                    }
                }
                else
                    throw new InvalidOperationException(string.Format("Cannot execute service manager action, {0}.", request.Action));
            }
            finally
            {
                // the calling thread should not waited on via the returned event if synchronous operation not being done, the event is not allocated.
                // calling thread does not need to be notified that the operation has completed. In this case nothing is done
                if (!request.AsyncOperation)
                    request.CallingThreadShouldContinueEvent.Set();
            }
        }

        /// <summary>
        /// Thread-safe method that removes the next item from the queue.
        /// </summary>
        /// <returns></returns>
        private SubServiceStatusChangeRequest DequeueNextRequest(out bool queueHasOtherRequestsToProcess)
        {
            lock (this.queueLock)
            {
                // Clearing the flag under the same lock that EnqueueRequest reads means a new
                // request is either dequeued by this loop or starts a fresh task. It is never left
                // unprocessed.
                if (this.requestQueue.Count == 0)
                {
                    this.processingTaskRunning = false;
                    queueHasOtherRequestsToProcess = false;
                    return null;
                }
                SubServiceStatusChangeRequest dequeuedRequest = this.requestQueue.Dequeue();
                // keep looping until an empty queue is observed under the lock
                queueHasOtherRequestsToProcess = true;
                return dequeuedRequest;
            }
        }

        /// <summary>
        /// Thread-safe method that adds a request to the appropriate queue, and starts a task for processing for that queue
        /// if none is running.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="asyncRequest">If false, causes the returned waithandle on be allocated. If true, the returned waithandle is null and no calling thread will be notified of completion.</param>
        private OneTimeEventWaitHandle EnqueueRequest(SubServiceStatusChange action, bool asyncRequest)
        {
            lock (this.queueLock)
            {
                //since the processing method dequeues until all are processed we only need to have one task processing the request queue
                bool noTaskRunning = !this.processingTaskRunning;

                SubServiceStatusChangeRequest request = new SubServiceStatusChangeRequest(action, asyncRequest);
                this.requestQueue.Enqueue(request);

                if (noTaskRunning)
                {
                    this.processingTaskRunning = true;
                    // Only one processing task exists at a time, because the flag is set under
                    // queueLock before the task starts.
                    Task.Factory.StartNew(ProcessRequests);
                }

                // at this point the event will be null if an an asyncronous request is being made
                return request.CallingThreadShouldContinueEvent;
            }
        }

        /// <summary>
        /// Helper method for raising start event.
        /// </summary>
        private void OnStart()
        {
            // The handler is copied to a local first, so a handler removed on another thread
            // between the check and the call cannot cause a NullReferenceException.
            EventHandler startEventHandler = this.StartInvoked;
            if (startEventHandler != null)
                startEventHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Helper method for raising stop event.
        /// </summary>
        private void OnStop()
        {
            EventHandler stopEventHandler = this.StopInvoked;
            if (stopEventHandler != null)
                stopEventHandler(this, EventArgs.Empty);
        }

        #endregion

        #region SubServiceStatusChangeRequest

        /// <summary>
        /// Represents a change in object status
        /// </summary>
        private class SubServiceStatusChangeRequest
        {
            /// <summary>
            /// Initiates a change-status request
            /// </summary>
            /// <param name="action">The action that the status manager is being requested to enforce</param>
            public SubServiceStatusChangeRequest(SubServiceStatusChange action, bool asyncAction)
            {
                this.Action = action;
                // Async requests get no wait handle, and AsyncOperation is derived from that null.
                if (!asyncAction)
                    this.CallingThreadShouldContinueEvent = new OneTimeEventWaitHandle();
            }

            /// <summary>
            /// True if no calling thread waits for this request to complete.
            /// </summary>
            public bool AsyncOperation
            {
                get
                {
                    return this.CallingThreadShouldContinueEvent == null;
                }
            }

            /// <summary>
            /// The action that the status manager is being requested to enforce.
            /// </summary>
            public SubServiceStatusChange Action { get; set; }

            /// <summary>
            /// When execution of the respective action has completed this thread resumes execution
            /// </summary>
            public OneTimeEventWaitHandle CallingThreadShouldContinueEvent { get; private set; }
        }

        /// <summary>
        /// Fields represent the various status change actions. This enum is entirely internal.
        /// </summary>
        private enum SubServiceStatusChange
        {
            Stop,
            Start
        }

        #endregion
    }
}
