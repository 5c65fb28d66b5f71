/*
 * Counts work items as they arrive and finish, and keeps two runtime averages: a running mean over
 * every completion and a mean over the most recent completions only. Runtimes come either from
 * per-id stopwatches started in AddWorkItem or from values the caller measured itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    public class WorkItemPerformanceTracker<TWorkItemId>
    {
        /// <summary>
        /// Window length. With zero or a negative value the window still keeps the single latest
        /// runtime.
        /// </summary>
        public readonly int NumberOfWorkItemsToTrackForWindowedAverage;

        private List<double> runtimes = new List<double>();
        /// <summary>
        /// One stopwatch per item still running; an entry is removed when that item's completion is
        /// recorded.
        /// </summary>
        private Dictionary<TWorkItemId, Stopwatch> stopwatchesForRunningWorkItems = new Dictionary<TWorkItemId, Stopwatch>();

        public WorkItemPerformanceTracker(int numberOfWorkItemsToTrackForWindowedAverage)
        {
            this.NumberOfWorkItemsToTrackForWindowedAverage = numberOfWorkItemsToTrackForWindowedAverage;
        }

        public long NumberOfWorkItemsRecieved { get; private set; }

        public long NumberOfWorkItemsCompletedSuccesfully { get; private set; }

        public long NumberOfWorkItemsCompletedWithTerminatingErrors { get; private set; }

        public double OverallAverageRuntimeInMilliseconds { get; private set; }

        public double WindowedAverageRuntimeInMilliseconds
        {
            get
            {
                // Returns 0 when empty, because Average throws on an empty sequence.
                if (this.runtimes.Count <= 0)
                    return 0;
                else
                    return this.runtimes.Average();
            }
        }

        public void AddWorkItem(TWorkItemId workItemId)
        {
            this.NumberOfWorkItemsRecieved++;
            // A repeated id replaces its stopwatch, restarting its timing, while the received
            // count still rises twice.
            this.stopwatchesForRunningWorkItems[workItemId] = Stopwatch.StartNew();
        }

        /// <summary>
        /// Counts without timing, so completion has to be reported through the overload that takes
        /// a runtime.
        /// </summary>
        public void AddWorkItem()
        {
            this.NumberOfWorkItemsRecieved++;
        }

        public void RecordThatWorkItemCompleted(TWorkItemId workItemId, bool workItemCompletedWithTerminatingError)
        {
            // An unknown or already completed id is ignored and no counter or average changes.
            if (!this.stopwatchesForRunningWorkItems.ContainsKey(workItemId))
                return;

            if (workItemCompletedWithTerminatingError)
                this.NumberOfWorkItemsCompletedWithTerminatingErrors++;
            else
                this.NumberOfWorkItemsCompletedSuccesfully++;

            Stopwatch workItemStopwatch = this.stopwatchesForRunningWorkItems[workItemId];
            this.stopwatchesForRunningWorkItems.Remove(workItemId);

            workItemStopwatch.Stop();
            // ElapsedMilliseconds is a whole number, so fractions of a millisecond are dropped.
            double workItemRuntimeInMilliseconds = workItemStopwatch.ElapsedMilliseconds;

            //adjust averages
            this.UpdateOverallAverage(workItemRuntimeInMilliseconds);
            this.UpdateWindowedAverage(workItemRuntimeInMilliseconds);
        }

        /// <summary>
        /// No id is checked here, so every call counts as a completion.
        /// </summary>
        public void RecordThatWorkItemCompleted(double runtimeInMilliseconds, bool workItemCompletedWithTerminatingError)
        {
            if (workItemCompletedWithTerminatingError)
                this.NumberOfWorkItemsCompletedWithTerminatingErrors++;
            else
                this.NumberOfWorkItemsCompletedSuccesfully++;

            //adjust averages
            this.UpdateOverallAverage(runtimeInMilliseconds);
            this.UpdateWindowedAverage(runtimeInMilliseconds);
        }

        private void UpdateOverallAverage(double runtimeInMilliseconds)
        {
            // Counters were incremented just before, so this is at least 1. Example: mean 10 after
            // one item, new runtime 20, count 2 gives 10 + (20 - 10) / 2 = 15.
            long numberOfWorkItemsCompleted = this.NumberOfWorkItemsCompletedSuccesfully + this.NumberOfWorkItemsCompletedWithTerminatingErrors;
            this.OverallAverageRuntimeInMilliseconds += (runtimeInMilliseconds - this.OverallAverageRuntimeInMilliseconds) / numberOfWorkItemsCompleted;
        }

        private void UpdateWindowedAverage(double runtimeInMilliseconds)
        {
            // Drops the oldest entries first. Example: window 3 holding [5, 7, 9]; adding 11
            // removes 5 and leaves [7, 9, 11].
            while (this.runtimes.Count >= this.NumberOfWorkItemsToTrackForWindowedAverage && this.runtimes.Count > 0)
            {
                this.runtimes.RemoveAt(0);
            }
            this.runtimes.Add(runtimeInMilliseconds);
        }
    }
}
