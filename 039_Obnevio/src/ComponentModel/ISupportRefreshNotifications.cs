using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Used to support refresh notifications.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISupportRefreshNotifications<T>
    {
        /// <summary>
        /// Supports event handlers that will be called on refresh requests.
        /// </summary>
        event EventHandler<EventArgs<T>> RefreshRequested;
    }
}
