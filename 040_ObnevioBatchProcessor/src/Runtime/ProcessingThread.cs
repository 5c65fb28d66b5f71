using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// A processing thread class.
    /// </summary>
    public class ProcessingThread
    {
        public event EventHandler ThreadStarted;
        public event EventHandler ThreadEnded;
        public event EventHandler QueueEmpty;
        public event EventHandler MarkInUse;
        public event ObjectRemovedFromQueueDelegate ObjectRemoved;

        private bool terminateProcessingThread;
        /// <summary>
        /// These flags are shared with the worker thread without locks; only the queue itself is
        /// guarded.
        /// </summary>
        private bool pauseProcessingThread;
        private bool isTerminated;
        private bool isThreadStarted;
        private Queue<string> scannedObjects = new Queue<string>();
        private ProcessObjectDelegate processDelegate;
        private bool canTerminate;
        private string cultureName = String.Empty;
        private bool isReset;
        private bool notifyQueueEmpty;

        /// <summary>
        /// Constructs a new instance of the <see cref="ProcessingThread"/> class with
        /// the specified processing delegate..
        /// </summary>
        /// <param name="processingDelegate">Delegate to process an item in the queue.</param>
        public ProcessingThread(ProcessObjectDelegate processingDelegate)
        {
            processDelegate = processingDelegate;
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="ProcessingThread"/> class with
        /// the specified processing delegate..
        /// </summary>
        /// <param name="processingDelegate">Delegate to process an item in the queue.</param>
        /// <param name="culture">Culture the processing thread will use.</param>
        public ProcessingThread(ProcessObjectDelegate processingDelegate, string culture)
        {
            processDelegate = processingDelegate;
            this.cultureName = culture;
        }

        public bool IsTerminated
        {
            get { return this.isTerminated; }
        }

        public bool IsRunning
        {
            get { return this.isThreadStarted; }
        }

        public bool IsPaused
        {
            get { return this.pauseProcessingThread; }
        }

        /// <summary>
        /// Gets or sets and indicator that the processing thread can terminate at the completion of the queue.
        /// </summary>
        /// <value><b>True</b>  when the process thread can be terminated when the queue item count is zero.</value>
        public bool CanTerminate
        {
            get { return this.canTerminate; }
            set { this.canTerminate = value; }
        }

        /// <summary>
        /// True only when termination was allowed and the queue is drained, so setting CanTerminate
        /// while items remain lets them finish first.
        /// </summary>
        private bool ShouldTerminate
        {
            get { return this.canTerminate && this.QueueCount == 0; }
        }

        /// <summary>
        /// Starts the <see cref="ProcessingThread"/>. This will continue a thread that
        /// has been paused, or it will create a new thread.
        /// </summary>
        public bool Start()
        {
            if (this.IsPaused)
            {
                // Resuming clears CanTerminate, so a caller that wants the thread to end after
                // this run must set it again.
                isReset = false;
                this.pauseProcessingThread = false;
                this.CanTerminate = false;
                // Re-arms the QueueEmpty event for the pending items; with an empty queue it stays
                // off.
                if (QueueHasItems) { notifyQueueEmpty = true; } // otherwise queue empty notification only gets sent when canTerminate is set
                return true;
            }
            else
            {
                if (this.isThreadStarted)
                {
                    return false;
                }
                isReset = false;
                // Despite the variable name, this means the thread has actually Entered
                // the start proccess (it may not be started yet)
                this.isThreadStarted = true;
                try
                {
                    ThreadPool.QueueUserWorkItem(ProcessItemsThread);
                }
                catch (Exception)
                {
                    // Rolled back so a later Start can retry when the pool refuses the work item.
                    this.isThreadStarted = false;
                    throw;
                }
            }
            return true;
        }

        /// <summary>
        /// Stops the processing thread.
        /// </summary>
        /// <returns>Returns <b>True</b>  if the processing thread stops, otherwise it returns <b>False</b>.</returns>
        public bool Terminate()
        {
            if (this.IsTerminated)
            {
                return false;
            }
            // Only requests the stop; the loop sees it on its next pass, after any item in
            // progress finishes.
            this.terminateProcessingThread = true;
            return true;
        }

        /// <summary>
        /// Stops the processing thread from processing the next item in the queue.
        /// </summary>
        public bool Pause()
        {
            if (this.IsPaused)
            {
                return false;
            }
            this.pauseProcessingThread = true;

            return true;
        }

        private object QueueSyncRoot
        {
            // All queue access locks on the queue's SyncRoot, so any outside code locking the same
            // object shares this lock.
            get { return ((ICollection)this.scannedObjects).SyncRoot; }
        }

        public void AddObjectToQueue(string objectId)
        {
            try
            {
                // If our worker thread is not running, start it now
                if (!this.isThreadStarted) { Start(); }

                lock (QueueSyncRoot)
                {
                    this.scannedObjects.Enqueue(objectId);
                }
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e);
            }
        }

        public bool QueueHasItems
        {
            get
            {
                lock (QueueSyncRoot)
                {
                    return this.scannedObjects.Count > 0;
                }
            }
        }

        public int QueueCount
        {
            get
            {
                lock (QueueSyncRoot)
                {
                    return this.scannedObjects.Count;
                }
            }
        }

        public void ClearQueue()
        {
            ClearQueue(false);
        }

        private void ClearQueue(bool silent)
        {
            try
            {
                lock (QueueSyncRoot)
                {
                    if (!silent)
                    {
                        // Removal notifications are raised while the queue lock is held, so
                        // handlers must not wait on another thread that takes this lock.
                        foreach (string objectId in scannedObjects)
                        {
                            if (ObjectRemoved != null) { ObjectRemoved(objectId); }
                        }
                    }
                    this.scannedObjects.Clear();
                }
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e);
            }
        }

        public string GetObjectFromQueue()
        {
            try
            {
                lock (QueueSyncRoot)
                {
                    // Use Dequeue to dequeue the object id. Dequeue removes the object so it is not in queue.
                    return this.scannedObjects.Dequeue();
                }
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e);
            }
            return string.Empty;
        }

        public void Reset()
        {
            // Flag makes the worker skip ThreadEnded when it exits, and the silent clear raises no
            // ObjectRemoved events.
            isReset = true;
            ClearQueue(true);
            // Leaves the worker paused rather than terminated; the next Start resumes it.
            Pause();
        }

        private void ProcessItemsThread(object state)
        {
            // Worker resets the flags itself, so a Terminate or Pause issued before it began
            // running is discarded.
            this.isTerminated = false;
            this.terminateProcessingThread = false;
            this.pauseProcessingThread = false;

            if (!String.IsNullOrEmpty(cultureName))
            {
                // Only the UI culture changes; number and date formatting keep the pool thread's
                // culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureName);
            }
            // Inform that processing thread started so we can update the UI
            if (ThreadStarted != null) { ThreadStarted(this, null); }
            try
            {
                int sleepCounter = 0;
                notifyQueueEmpty = false;
                while (!terminateProcessingThread)
                {
                    // Some flag settings in session need to know this thread processing is busy - keep up with that
                    if (MarkInUse != null) { MarkInUse(this, null); }

                    // Items are taken only when not paused; a paused thread with items falls to
                    // the sleeping branch.
                    if (this.QueueHasItems && !this.pauseProcessingThread)
                    {
                        notifyQueueEmpty = true;
                        string objectID = this.GetObjectFromQueue();

                        // Process it
                        processDelegate(objectID);

                        sleepCounter = 0; // reset sleep time because we processed an object
                    }
                    else if (!this.QueueHasItems)
                    {
                        if (notifyQueueEmpty)
                        {
                            // Raised once per run of items, then disarmed until another item is
                            // processed or Start re-arms it.
                            if (QueueEmpty != null) { QueueEmpty(this, null); }
                            notifyQueueEmpty = false;
                        }
                        // The empty branch neither sleeps nor backs off, so an idle unpaused
                        // thread spins at full speed.
                        if (ShouldTerminate)
                        {
                            terminateProcessingThread = true;
                        }
                    }
                    else
                    {
                        // Don't process any item while the processing thread is paused.

                        if (notifyQueueEmpty && !QueueHasItems)
                        {
                            if (QueueEmpty != null) { QueueEmpty(this, null); }
                            notifyQueueEmpty = false;
                        }

                        // increase sleep time from 1ms to max 50ms, to avoid killing cpu
                        if (sleepCounter < 50) sleepCounter++;
                        System.Threading.Thread.Sleep(sleepCounter);
                    }
                }
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e);
            }
            finally
            {
                // this is sort of a hack, but if you reset the session from a component, the reset gets
                // called (so this thread gets terminated), but the containing method then sends an event
                // to do post-reset work. We shouldn't send that event, and this is a way to do that.
                this.isThreadStarted = false;  // Important! This must set before isTerminated so the thread start call doesn't process again
                this.isTerminated = true;
                this.CanTerminate = false;
                this.pauseProcessingThread = false;

                // Items left at exit are cleared with ObjectRemoved notifications, unlike the
                // silent clear in Reset.
                if (scannedObjects.Count > 0) { ClearQueue(); }

                if (!isReset)
                {
                    if (ThreadEnded != null) { ThreadEnded(this, null); }
                }
                else
                {
                    // The reset flag is consumed here so the next normal end raises ThreadEnded
                    // again.
                    isReset = false;
                }
            }
        }
    }
}
