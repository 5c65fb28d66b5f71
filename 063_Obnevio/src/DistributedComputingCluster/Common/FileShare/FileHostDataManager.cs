/*
 * Runs the file host data's unused-file cleanup every three minutes while the sub-service is
 * running. The timer is built in the constructor, started in OnStart and stopped in OnStop.
 * Dispose stops the service and then disposes the timer.
 */
using System;
using Obnevio.DistributedProcessing.Common.Utilities;

namespace Obnevio.DistributedComputingCluster.Common.FileShare
{
    internal class FileHostDataManager : SubService, IDisposable
    {
        private readonly Obnevio.DistributedProcessing.Common.FileShare.FileHostData fileHostData;
        private NonReentrantTimer operationTimer;

        public FileHostDataManager(Obnevio.DistributedProcessing.Common.FileShare.FileHostData fileHostData)
        {
            // Rejects null at construction, because the timer callback dereferences fileHostData
            // on every tick.
            if (fileHostData == null)
            {
                throw new ArgumentNullException("fileHostData");
            }

            this.fileHostData = fileHostData;
            this.operationTimer = new NonReentrantTimer(this.CleanupUnusedFiles, TimeSpan.FromMinutes(3));
        }

        protected override void OnStart()
        {
            this.operationTimer.Start();
        }

        protected override void OnStop()
        {
            this.operationTimer.Stop();
        }

        private void CleanupUnusedFiles() { this.fileHostData.CleanupUnusedFiles(); }

        public void Dispose()
        {
            this.DisposeManagedResources();
        }

        /// <summary>
        /// Virtual so a subclass can release more; an override that skips this leaves the timer
        /// running and undisposed.
        /// </summary>
        protected virtual void DisposeManagedResources()
        {
            this.Stop();
            if (this.operationTimer != null)
            {
                this.operationTimer.Dispose();
            }
        }
    }
}
