namespace Obnevio
{
    using System;

    /// <summary>
    /// A <c>EventArgs</c> that has a notification type and generic data.
    /// This is used to implement OnInform events, which pass a generic payload,
    /// based on a specified notification.
    /// </summary>
    /// <typeparam name="T">
    /// The type that will be returned based on the notification type.
    /// </typeparam>
    public class NotificationEventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// The notification that triggered this event.
        /// </summary>
        private T notification;

        /// <summary>
        /// The data passes for this notification.
        /// </summary>
        private object data;

        /// <summary>
        /// A value indicating whether this event has been handled.
        /// </summary>
        private bool handled = false;

        /// <summary>
        /// Initializes a new instance of the
        /// <c>NotificationEventArgs</c> class with the given
        /// <paramref name="notification"/> and <paramref name="data"/>.
        /// </summary>
        /// <param name="notification">
        /// The notification that triggered this event.
        /// </param>
        /// <param name="data">
        /// The data passes for this notification.
        /// </param>
        public NotificationEventArgs(T notification, object data)
        {
            this.notification = notification;
            // Data is stored as object, so handlers must cast it. Nothing here ties its type to
            // Notification, and it may be null.
            this.data = data;
        }

        /// <summary>
        /// Gets the notification that triggered this event.
        /// </summary>
        public T Notification
        {
            get
            {
                return this.notification;
            }
        }

        /// <summary>
        /// Gets the data passes for this notification.
        /// </summary>
        public object Data
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this event has been handled.
        /// </summary>
        /// <value>
        /// Setting this property to <c>true</c> should indicate that
        /// the event has been handled.  When <c>false</c>, the event
        /// is unhandled.
        /// </value>
        public virtual bool Handled
        {
            get
            {
                return this.handled;
            }

            set
            {
                // Setting this does not stop later handlers from running; the code raising the
                // event decides what true means.
                this.handled = value;
            }
        }
    }
}
