namespace Obnevio.UI
{
    /// <summary>
    /// Represents  IBackendItem and IContentItem
    /// </summary>
    public interface IBackendItemNotifications
    {
        /// <summary>
        /// Called when the item becomes visible or not.
        /// </summary>
        /// <param name="isVisible"></param>
        void OnIsVisibleChanged(bool isVisible);
        /// <summary>
        /// Called when the item becomes active or not.
        /// </summary>
        /// <param name="isActive"></param>
        void OnIsActiveChanged(bool isActive);
    }
}
