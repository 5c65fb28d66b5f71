using System;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// Runs one background operation that writes its output to resultFile; it is polled through
    /// Progress, TotalProgress and Status.
    /// </summary>
    internal interface IAsyncOperationExecutor : IDisposable
    {
        int Progress { get; } // The progress counter.
        int TotalProgress { get; } // The end value of progress.
        string Code { get; } // A string that WS can use to determine the meaning of the progress based on the equation: Progress/TotalProgress of Code. E.g. Exporting 50/100 items.
        AsyncOperationStatus Status { get; } // The current status.

        void Initialize(string transferId, string resultFile, IServiceProvider provider);
        void Start();
        void Stop();
    }
}
