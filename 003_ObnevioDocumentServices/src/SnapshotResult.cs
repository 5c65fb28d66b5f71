using System;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Represents the results of a job completed by the <see cref="SnapshotDriver"/>.
    /// </summary>
    [Serializable()]
    public class SnapshotResult
    {
        /// <summary>
        /// Gets the Obnevio Entry ID associated with the document captured by the driver.
        /// </summary>
        public int EntryId
        {
            // Set only inside this library, from the shared area after the job completes.
            get; internal set;
        }

        /// <summary>
        /// Gets the Batch List File PAth associated with a batch containing the captured document.
        /// </summary>
        public string OutputListFile
        {
            // Filled from the shared area's list file when the job writes to a batch.
            get; internal set;
        }

        /// <summary>
        /// Gets the error code associated with the completed job. If the job succeeded, this is 0.
        /// </summary>
        public int ErrorCode
        {
            // Copied from the capture process; WaitForJob does not throw for a non-zero value.
            get; internal set;
        }

        /// <summary>
        /// Gets the error message of a failed job, or an empty string for a succeeded job.
        /// </summary>
        public string ErrorMessage
        {
            // Copied as-is from the shared area.
            get; internal set;
        }
    }
}
