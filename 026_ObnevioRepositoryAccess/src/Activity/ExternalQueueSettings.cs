using System;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Represents the settings of a notification external queue.
    /// </summary>
    [Serializable]
    public sealed class ExternalQueueSettings
    {
        /// <summary>
        /// Creates an instance of ExternalQueueSettings.
        /// </summary>
        public ExternalQueueSettings()
        {
            // Defaults to MSMQ; QueuePath, ApplicationData and Options stay null until set.
            QueuingSystem = Activity.QueuingSystem.Msmq;
        }

        /// <summary>
        /// Gets or sets the locator path to the external message queue.
        /// </summary>
        public string QueuePath { get; set; }
        /// <summary>
        /// Gets or sets the external queuimg system associated with the message queue.
        /// </summary>
        public QueuingSystem QueuingSystem { get; set; }
        /// <summary>
        /// Gets or sets the application specific data.
        /// </summary>
        public byte[] ApplicationData { get; set; }
        /// <summary>
        /// Gets or sets the options. Currently, this parameter is not used.
        /// </summary>
        public string[] Options { get; set; }
    }
}
