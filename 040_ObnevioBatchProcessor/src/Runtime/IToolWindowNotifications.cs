namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Provides methods for tool windows to receive notifications from the 
    /// back-end controlled by the back-end.
    /// </summary>
    public interface IToolWindowNotifications
    {
        /// <summary>
        /// Indicates that the specified item has been updated.
        /// </summary>
        void ItemUpdated(ISessionItem item, string changedProperty);

        /// <summary>
        /// Indicates that processing has started.
        /// </summary>
        void ProcessingStarted();

        /// <summary>
        /// Indicates that processing has stopped.
        /// </summary>
        void ProcessingStopped();

        /// <summary>
        /// Sends a custom notification.
        /// </summary>
        void CustomNotification(string notification, object notificationData);
    }
}
