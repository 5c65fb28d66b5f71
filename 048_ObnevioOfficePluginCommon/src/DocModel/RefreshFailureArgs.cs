using System;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A class containing arguments for a refresh call's failures
    /// </summary>
    public sealed class RefreshFailureArgs
    {
        /// <summary>
        /// The constructor initializes the Failures property
        /// </summary>
        /// <param name="e">The process that failed</param>
        public RefreshFailureArgs(Exception e)
        {
            // Holds exactly the one exception given here; the private setter keeps it fixed after
            // construction.
            Failure = e;
        }

        /// <summary>
        /// This property indicates all of the current failures.
        /// </summary>
        public Exception Failure { get; private set; }
    }
}
