using Google.Protobuf;
using Obnevio.RepositoryAccess.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Provides access to the Obnevio gateway notification services.
    /// </summary>
    public sealed class NotificationManager : MarshalByRefObject, IDisposable, INotificationManager
    {
        /// <summary>
        /// Gets the maximum number of notifications that can be dispatched through ExternalQueue.
        /// </summary>
        public static readonly int MaxExternalQueueNotifications = 32;

        /// <summary>
        /// This is set once by the constructor and is never null afterwards.
        /// </summary>
        ISession mySession;

        HttpNotificationManager httpManager;
        LrnpNotificationManager lrnpManager;

        /// <summary>
        /// Access goes through the interface so the explicit INotificationManager.Session
        /// implementation below is reached from inside the class.
        /// </summary>
        INotificationManager Interface
        {
            get
            {
                return this as INotificationManager;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this NotificationManager is connected to an notification service.
        /// </summary>
        public bool IsConnected
        {
            // HTTP is checked first. The shown code keeps at most one of the two managers
            // non-null: Connect creates only one, and StartExternalQueue throws when LRNP exists.
            // With neither created, this reports not connected.
            get { return httpManager != null ? httpManager.IsConnected : lrnpManager != null && lrnpManager.IsConnected; }
        }

        /// <summary>
        /// Gets the error code associated with the previous network operation.
        /// </summary>
        /// <value>
        /// A value representing the result of a network operation.
        /// </value>
        public int ErrorCode
        {
            // 0 here, and the empty string and empty array below, are what the manager reports
            // before a transport has been created or after Shutdown.
            get { return httpManager != null ? httpManager.ErrorCode : lrnpManager != null ? lrnpManager.ErrorCode : 0; }
        }

        /// <summary>
        /// Gets more information on the error associated with the previous network operation.
        /// </summary>
        /// <value>
        /// A description of an error that occurred during a network operation.
        /// </value>
        public string ErrorMessage
        {
            get { return httpManager != null ? httpManager.ErrorMessage : lrnpManager != null ? lrnpManager.ErrorMessage : ""; }
        }

        /// <summary>
        /// Gets the number of queued notifications.
        /// </summary>
        /// <value>
        /// The size of the notification queue in number of notifications.
        /// </value>
        public int QueuedNotificationsCount
        {
            get { return httpManager != null ? httpManager.QueuedNotificationsCount : lrnpManager != null ? lrnpManager.QueuedNotificationsCount : 0; }
        }

        /// <summary>
        /// Gets a collection of subscriptions.
        /// </summary>
        /// <value>
        /// A collection of NotificationSubscription.
        /// </value>
        public IEnumerable<NotificationSubscription> Subscriptions
        {
            // This returns an empty array rather than null when no transport exists, so callers
            // can always enumerate.
            get { return httpManager != null ? (IEnumerable<NotificationSubscription>)httpManager.Subscriptions : lrnpManager != null ? lrnpManager.Subscriptions : new NotificationSubscription[0]; }
        }

        /// <summary>
        /// Gets the number of subscription.
        /// </summary>
        /// <value>
        /// A value representing how many subscriptions the NotificationManager currently has.
        /// </value>
        public int SubscriptionCount
        {
            get { return httpManager != null ? httpManager.SubscriptionCount : lrnpManager != null ? lrnpManager.SubscriptionCount : 0; }
        }

        /// <summary>
        /// Gets the current session.
        /// </summary>
        /// <value>
        /// A Session object representing the current session.
        /// </value>
        public Session Session
        {
            // This casts the ISession given to the constructor to Session. Any other ISession
            // implementation makes this property throw InvalidCastException, and so does Connect,
            // which uses it.
            get { return (Session)Interface.Session; }
        }

        /// <summary>
        /// This returns the constructor argument as given, without the cast the public Session
        /// property applies.
        /// </summary>
        ISession INotificationManager.Session
        {
            get { return mySession; }
        }

        /// <summary>
        /// Initializes an instance of a NotificationManager class.
        /// </summary>
        /// <param name="session">
        /// A Session object representing the current session.
        /// </param>
        public NotificationManager(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The session must be non-null and already authenticated when the manager is built.
            // Authentication is not checked again later.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (session.IsAuthenticated == false)
            {
                throw new NoConnectionException();
            }

            this.mySession = session;
        }

        /// <summary>
        /// Connects to a notification server.
        /// </summary>
        /// <remarks>
        /// This method establishes a connection to the notification server without adding subscriptions.
        /// 
        /// Call one of the Subscribe methods to add subscriptions, and call the Shutdown method to close the connection.
        /// 
        /// HTTP long polling is used when InternalCode is set to 'HTTP-Long-Polling' and the server supports it;
        /// otherwise a LRNP connection is used instead.
        /// </remarks>
        public void Connect()
        {
            // The transport is chosen only on the first Connect. Changing InternalCode afterwards
            // has no effect until Shutdown clears the chosen manager.
            if (httpManager == null && lrnpManager == null)
            {
                // HTTP long polling needs the exact, case-sensitive code and a server version
                // number of at least 1000. Anything else, including null, falls back to LRNP.
                if (InternalCode != null && InternalCode == "HTTP-Long-Polling" && this.Session.ServerVersionNumber >= 1000)
                {
                    httpManager = new HttpNotificationManager(Session);
                }
                else
                {
                    lrnpManager = new LrnpNotificationManager(Session);
                }
            }

            // By this point exactly one manager exists, so the else branch never sees a null
            // lrnpManager.
            if (httpManager != null)
            {
                httpManager.Connect();
            }
            else
            {
                lrnpManager.Connect();
            }
        }

        /// <summary>
        /// Disconnects from the notification service.
        /// </summary>
        public void Disconnect()
        {
            // This does nothing when no transport has been created yet.
            if (httpManager != null)
            {
                httpManager.Disconnect();
            }
            else if (lrnpManager != null)
            {
                lrnpManager.Disconnect();
            }
        }

        /// <summary>
        /// Enqueues one or more notifications.
        /// </summary>
        public void EnqueueNotifications()
        {
            // This throws instead of connecting on demand, unlike Subscribe.
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected to Obnevio.");
            }

            if (httpManager != null)
            {
                httpManager.EnqueueNotifications();
            }
            else
            {
                lrnpManager.EnqueueNotifications();
            }
        }

        /// <summary>
        /// Gets a subscription object from its unique id number.
        /// </summary>
        /// <param name="subscriptionId">
        /// The NotificationSubscription id number.
        /// </param>
        /// <returns>
        /// A NotificationSubscription object, or null if there is not subscription with that id number.
        /// </returns>
        public NotificationSubscription TryGetSubscription(int subscriptionId)
        {
            // Lookups also require an existing connection; null is returned only for an unknown id
            // while connected.
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected to Obnevio.");
            }

            if (httpManager != null)
            {
                return httpManager.TryGetSubscription(subscriptionId);
            }
            else
            {
                return lrnpManager.TryGetSubscription(subscriptionId);
            }
        }

        /// <summary>
        /// Attempts to get the next notification from the queue without blocking.
        /// </summary>
        /// <returns>
        /// A notification if one was immediately available without blocking, or null otherwise.
        /// </returns>
        public Notification TryGetNotification()
        {
            // This requires a prior Connect, Subscribe or StartExternalQueue. No connection check
            // is made here, and lrnpManager is used whenever httpManager is null.
            return this.httpManager != null ? this.httpManager.TryGetNotification() : this.lrnpManager.TryGetNotification();
        }

        /// <summary>
        /// Waits for the next notification from the queue until the given timeout.
        /// </summary>
        /// <param name="timeout">
        /// The maximum amount of time to block.
        /// </param>
        /// <returns>
        /// A notification if one becomes available before the timeout, or null if the wait was cancelled 
        /// or the timeout elapsed. Upon success return The notification.
        /// If the call failed or a wait was cancelled, return null. 
        /// The distinction between success,
        /// timeout, and cancel can be determined by testing the value of the ErrorCode property.
        /// </returns>
        public Notification WaitForNotification(TimeSpan timeout)
        {
            // HTTP takes whole seconds and LRNP takes milliseconds, so one TimeSpan is converted
            // two ways. 1.5 seconds reaches HTTP as 1 and LRNP as 1500. The cast truncates
            // TotalSeconds, so any timeout under one second reaches HTTP as 0.
            return this.httpManager != null ? this.httpManager.WaitForNotification((int)timeout.TotalSeconds) : this.lrnpManager.WaitForNotification((int)timeout.TotalMilliseconds);
        }

        /// <summary>
        /// Waits for the next notification from the queue. Does not timeout.
        /// </summary>
        /// <returns>
        /// A notification if one becomes available before the timeout, or null if the wait was cancelled or the timeout elapsed.
        /// The distinction between success, timeout, and cancel can be determined by testing the value of the ErrorCode property.
        /// </returns>
        public Notification WaitForNotification()
        {
            // This has the same precondition as TryGetNotification: a transport must already have
            // been created.
            return this.httpManager != null ? this.httpManager.WaitForNotification() : this.lrnpManager.WaitForNotification();
        }

        /// <summary>
        /// Waits for the next notification from the queue until the given millisecond timeout.
        /// </summary>
        /// <param name="milliseconds">
        /// The maximum number of milliseconds to block.
        /// </param>
        /// <returns>
        /// A notification if one becomes available before the timeout, null if a call failed, or a wait was cancelled. 
        /// Upon success return the notification.  If the call failed or a wait was cancelled, return null. The distinction
        /// between success, timeout, and cancel can be determined by testing the value of the ErrorCode property.
        /// 
        /// A timeout error is not an error.
        /// 
        /// Valid ErrorCodes
        /// ---ERROR_SUCCESS
        /// ---ERROR_CANCELLED
        /// ---ERROR_TIMEOUT
        /// </returns>
        public Notification WaitForNotification(int milliseconds)
        {
            // Integer division converts to HTTP's whole seconds: 2500 ms becomes 2 and 999 ms
            // becomes 0. LRNP receives the millisecond count unchanged.
            return this.httpManager != null ? this.httpManager.WaitForNotification(milliseconds/1000) : this.lrnpManager.WaitForNotification(milliseconds);
        }

        /// <summary>
        /// Cancels any asynchronous operations pending on the notification manager.
        /// </summary>
        public void CancelWait()
        {
            // With no transport created this does nothing, so calling it early is harmless.
            if (httpManager != null)
            {
                httpManager.CancelWait();
            }
            else if (lrnpManager != null)
            {
                lrnpManager.CancelWait();
            }
        }

        /// <summary>
        /// Subscribes to all activities for all entries.
        /// </summary>
        /// <param name="activities">
        /// The type of Activities over which events are monitored.
        /// </param>
        /// <param name="options">
        /// The subscription options.
        /// </param>
        /// <returns>
        /// The NotificationSubscription added to the notification service.
        /// </returns>
        public NotificationSubscription Subscribe(NotificationActivities activities, NotificationSubscriptionOptions options)
        {
            // Scope All is paired with a null Entry, as the settings rules in Subscribe(settings)
            // require.
            var settings = new NotificationSubscriptionSettings
            {
                Scope = NotificationSubscriptionScope.All,
                Activities = activities,
                Options = options
            };

            return Subscribe(settings);
        }

        /// <summary>
        /// Subscribes to an Obnevio ActivityRegistry store to monitor specific Activities that occur on a specific entry.
        /// </summary>
        /// <param name="entry">
        /// The EntryInfo object over which events are monitored.
        /// </param>
        /// <param name="scope">
        /// Whether to subscribe to all entries under the specified entry.
        /// </param>
        /// <param name="activities">
        /// The Activities over which events are monitored.
        /// </param>
        /// <param name="options">
        /// The subscription options.
        /// </param>
        /// <returns>
        /// The NotificationSubscription added to the notification service.
        /// </returns>
        public NotificationSubscription Subscribe(EntryInfo entry, NotificationSubscriptionScope scope, NotificationActivities activities, NotificationSubscriptionOptions options)
        {
            var settings = new NotificationSubscriptionSettings
            {
                Entry = entry,
                Scope = scope,
                Activities = activities,
                Options = options
            };

            return Subscribe(settings);
        }

        /// <summary>
        /// Subscribes to an Obnevio ActivityRegistry store to monitor specific Activities that occur on a specific entry.
        /// </summary>
        /// <param name="settings">
        /// A NotificationSubscriptionSettings instance which contains information about how to create a subscription (e.g. EntryInfo, Scope, Activities, etc).
        /// </param>
        /// <remarks>
        /// When an entry is moved, renamed, deleted or restored, activities (logged in the repository's Histories) that reference the previous full-path to the
        /// entry are not updated.
        /// </remarks>
        /// <returns>
        /// The NotificationSubscription added to the notification service.
        /// </returns>
        public NotificationSubscription Subscribe(NotificationSubscriptionSettings settings)
        {
            // All validation happens before connecting, so invalid settings never open a
            // connection. Scope All requires a null Entry; any other scope requires a saved Entry
            // with a non-empty Path.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (settings.Scope == NotificationSubscriptionScope.All && settings.Entry != null)
            {
                throw new ArgumentException("The Entry property must be null if Scope is set to All.");
            }

            if (settings.Scope != NotificationSubscriptionScope.All && settings.Entry == null)
            {
                throw new ArgumentException("The Entry property must be not be null if Scope is not set to All.");
            }

            if (settings.Entry != null)
            {
                if (settings.Entry.IsNew)
                {
                    throw new ArgumentException("The EntryInfo object must not be new.");
                }

                if (string.IsNullOrEmpty(settings.Entry.Path))
                {
                    throw new ArgumentException("The EntryInfo object doesn't have a valid path.");
                }
            }

            // Subscribe connects on demand, choosing the transport exactly as Connect does.
            if (this.IsConnected == false)
            {
                Connect();
            }

            if (httpManager != null)
            {
                return httpManager.Subscribe(settings);
            }
            else
            {
                return lrnpManager.Subscribe(settings);
            }
        }

        /// <summary>
        /// Subscribes a notification service that dispatches notifications to an Obnevio message queue.
        /// </summary>
        /// <param name="subSettings">A NotificationSubscriptionSettings instance which contains information about how to create a notification subscription.</param>
        /// <param name="queueSettings">A ExternalQueueSettings instance which contains information about how to dispatch notifications to an external queue.</param>
        /// <returns>
        /// Returns an Notification subscription when successful.
        /// </returns>
        public NotificationSubscription StartExternalQueue(NotificationSubscriptionSettings subSettings, ExternalQueueSettings queueSettings)
        {
            // The subscription settings follow the same rules as Subscribe and are checked before
            // the queue settings and before any transport is created.
            if (subSettings == null)
            {
                throw new ArgumentNullException("subSettings");
            }

            if (subSettings.Scope == NotificationSubscriptionScope.All && subSettings.Entry != null)
            {
                throw new ArgumentException("The Entry property must be null if Scope is set to All.");
            }

            if (subSettings.Scope != NotificationSubscriptionScope.All && subSettings.Entry == null)
            {
                throw new ArgumentException("The Entry property must be not be null if Scope is not set to All.");
            }

            if (subSettings.Entry != null)
            {
                if (subSettings.Entry.IsNew)
                {
                    throw new ArgumentException("The EntryInfo object must not be new.");
                }

                if (string.IsNullOrEmpty(subSettings.Entry.Path))
                {
                    throw new ArgumentException("The EntryInfo object doesn't have a valid path.");
                }
            }

            if (queueSettings == null)
            {
                throw new ArgumentNullException("queueSettings");
            }

            // The queue path must be non-empty; this is checked before the transport check, so
            // argument errors are reported first.
            if (string.IsNullOrEmpty(queueSettings.QueuePath))
            {
                throw new ArgumentException("QueueName cannot be null or blank.");
            }

            // External queues run over HTTP only. If LRNP was already chosen this throws.
            // Otherwise an HTTP manager is created here regardless of InternalCode or server
            // version.
            if (this.lrnpManager != null)
            {
                throw new InvalidOperationException("External queue subscriptions are not supported when using LRNP.");
            }

            if (this.httpManager == null)
            {
                this.httpManager = new HttpNotificationManager(Session);
            }

            // A freshly connected manager is taken to have no subscriptions. The no-subscription
            // rule is only checked when a connection already exists.
            if (this.httpManager.IsConnected == false)
            {
                this.httpManager.Connect();
            }
            // require no existing subscriptions before allowing the use of the control feature.
            else if (this.httpManager.SubscriptionCount != 0)
            {
                throw new InvalidOperationException("SubscribeExternalQueue can only be used when there are no active subscriptions.");
            }
            return this.httpManager.StartExternalQueue(subSettings, queueSettings);
        }

        /// <summary>
        /// Parses data from an external queue event into a list of notifications.
        /// </summary>
        /// <param name="notificationData">
        /// The external queue event data.
        /// </param>
        /// <returns>The parsed Notifications.</returns>
        public static List<Notification> ParseNotificationsFromExternalQueue(Stream notificationData)
        {
            List<Notification> resultNotifications;

            // Disposing the BinaryReader also closes notificationData, so the caller's stream
            // cannot be read again after this returns or throws.
            using (BinaryReader binReader = new BinaryReader(notificationData))
            {
                // Stream[0]: Protocol version (0)
                if (binReader.ReadByte() != 0)
                {
                    throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                }

                // Stream[1..4]: number of notifications
                int numNotifications = binReader.ReadInt32();
                // A batch holds 0 to MaxExternalQueueNotifications (32) entries. A count of 0
                // returns an empty list without reading further; a negative or larger count throws
                // before anything is parsed.
                if (numNotifications < 0 || numNotifications > MaxExternalQueueNotifications)
                {
                    throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                }
                // binReader and partStream read the same underlying stream. Frame headers and
                // message bodies must therefore be read strictly in turn, each header starting
                // where the previous message's bytes ended.
                LfSubStream partStream = new LfSubStream(notificationData, 1L);
                // Preallocating the list capacity is bounded because the count was limited to 32
                // above.
                resultNotifications = new List<Notification>(numNotifications);
                for (int i = 0; i < numNotifications; i++)
                {
                    // Stream[Offset....]: per-notification headers [int subscriptionId, uint length]
                    int subscriptionId = binReader.ReadInt32();
                    uint length = binReader.ReadUInt32();
                    // Each message body must be 1 to 65536 bytes. A zero or larger length rejects
                    // the whole batch with MalformedDataException, including notifications already
                    // parsed.
                    if (length == 0 || length > 65536)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // Stream[Offset+8...] contents of protobuf message
                    partStream.ResetSubStream(length);

                    ActivityMessage notification = ActivityMessage.Parser.ParseFrom(partStream);
                    partStream.Consume();
                    Notification parsed = Notification.ParseFromMessage(notification);
                    // The subscription id is taken from the 8-byte frame header, not from the
                    // protobuf message, and is assigned after parsing.
                    parsed.SubscriptionId = subscriptionId;
                    resultNotifications.Add(parsed);
                }
            }

            return resultNotifications;
        }

        /// <summary>
        /// Parses data from an external queue event into a list of notifications passed in.
        /// </summary>
        /// <param name="notificationData">
        /// The external queue event data.
        /// </param>
        /// <param name="resultNotifications">
        /// The notifications parsed.
        /// </param>
        /// <returns>The number of notifications parsed.</returns>
        public static int ParseNotificationsFromExternalQueue( Stream notificationData, IList<Notification> resultNotifications)
        {
            int numNotifications = 0;
            using (BinaryReader binReader = new BinaryReader(notificationData))
            {
                // Stream[0]: Protocol version (0)
                if (binReader.ReadByte() != 0)
                {
                    throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                }
                
                // Stream[1..4]: number of notifications
                numNotifications = binReader.ReadInt32();
                // The same 0 to 32 bound as the list-returning overload applies; the return value
                // is this count, not resultNotifications.Count.
                if (numNotifications < 0 || numNotifications > MaxExternalQueueNotifications)
                {
                    throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                }
                // Results are written by index, not added, so the list must already hold at least
                // numNotifications elements. This check runs before any message is parsed, so a
                // list that is too short is left unmodified.
                if (numNotifications > resultNotifications.Count)
                {
                    throw new ArgumentOutOfRangeException("resultNotifications", "The container is not large enough to hold all the notifications.");
                }
                LfSubStream partStream = new LfSubStream(notificationData, 1L);
                for (int i=0; i<numNotifications; i++)
                {
                    // Stream[Offset....]: per-notification headers [int subscriptionId, uint length]
                    int subscriptionId = binReader.ReadInt32();
                    uint length = binReader.ReadUInt32();
                    if (length == 0 || length > 65536)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // Stream[Offset+8...] contents of protobuf message
                    partStream.ResetSubStream(length);
                    
                    ActivityMessage activityMsg = ActivityMessage.Parser.ParseFrom(partStream);
                    partStream.Consume();
                    Notification parsed = Notification.ParseFromMessage(activityMsg);
                    parsed.SubscriptionId = subscriptionId;
                    // This replaces the existing element at i; Count does not change, and elements
                    // past numNotifications keep their previous values.
                    resultNotifications[i] = parsed;
                }
            }
            return numNotifications;
        }

        /// <summary>
        /// Changes the activities of a subscription.
        /// </summary>
        /// <remarks>Any activities not explicitly enabled or disabled will not be changed.</remarks>
        /// <param name="subscription">The subscription to change.</param>
        /// <param name="newActivities">The new activities of the subscription.</param>
        /// <param name="newActivityVector">If set to null, This vector will not be set</param>
        public void ChangeSubscription(NotificationSubscription subscription, NotificationActivities newActivities, BitArray newActivityVector = null)
        {
            // Subscription changes require an existing connection and never connect on demand.
            if (this.IsConnected == false)
            {
                throw new InvalidOperationException("Not connected to Obnevio.");
            }

            if (httpManager != null)
            {
                httpManager.ChangeSubscription(subscription, newActivities, newActivityVector);
            }
            else
            {
                lrnpManager.ChangeSubscription(subscription, newActivities, newActivityVector);
            }
        }
        
        /// <summary>
        /// Changes the activities of a subscription.
        /// </summary>
        /// <remarks>Any activities not explicitly enabled or disabled will not be changed.</remarks>
        /// <param name="subscriptionId">The ID of the subscription to change.</param>
        /// <param name="newActivities">The new activities of the subscription.</param>
        /// <param name="newActivityVector">If set to null, This vector will not be set</param>
        public void ChangeSubscription(int subscriptionId, NotificationActivities newActivities, BitArray newActivityVector = null)
        {
            if (this.IsConnected == false)
            {
                throw new InvalidOperationException("Not connected to Obnevio.");
            }

            if (httpManager != null)
            {
                httpManager.ChangeSubscription(subscriptionId, newActivities, newActivityVector);
            }
            else
            {
                lrnpManager.ChangeSubscription(subscriptionId, newActivities, newActivityVector);
            }
        }

        /// <summary>
        /// Unsubscribes to a notification service.
        /// </summary>
        /// <param name="subscription">A NotificationSubscription object returned from one of the subscribe methods.</param>
        public void Unsubscribe(NotificationSubscription subscription)
        {
            // Unsubscribing requires an existing connection; it throws rather than connecting
            // first.
            if (this.IsConnected == false)
            {
                throw new InvalidOperationException("Not connected to Obnevio.");
            }

            if (httpManager != null)
            {
                httpManager.Unsubscribe(subscription);
            }
            else
            {
                lrnpManager.Unsubscribe(subscription);
            }
        }

        /// <summary>
        /// Unsubscribes from a notification service.
        /// </summary>
        /// <param name="subscriptionId">The subsciption ID with which to unsubscribe.</param>
        public void Unsubscribe(int subscriptionId)
        {
            if (this.IsConnected == false)
            {
                throw new InvalidOperationException("Not connected to Obnevio.");
            }

            if (httpManager != null)
            {
                httpManager.Unsubscribe(subscriptionId);
            }
            else
            {
                lrnpManager.Unsubscribe(subscriptionId);
            }
        }

        /// <summary>
        /// Disconnects from the Notification Service and shuts down the notification manager.
        /// </summary>
        /// <remarks>
        /// No further requests will succeed once this call has been made.
        /// A separate NotificationManager must be constructed to continue receiving notifications.
        /// </remarks>
        public void Shutdown()
        {
            // Only the active transport is shut down and its reference cleared. Afterwards
            // IsConnected is false and the methods that check it throw.
            if (httpManager != null)
            {
                httpManager.Shutdown();
                httpManager = null;
            }
            else if (lrnpManager != null)
            {
                lrnpManager.Shutdown();
                lrnpManager = null;
            }
        }

        /// <summary>
        /// For internal Obnevio use only. 
        /// </summary>
        /// <remarks>Can be set to 'HTTP-Long-Polling' to use HTTP long polling, or an unsupported valued (e.g. null) to use LRNP.</remarks>
        public string InternalCode { get; set; }

        /// <summary>
        /// This is an explicit implementation, so a using block or a cast to IDisposable reaches
        /// Shutdown; there is no public Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            Shutdown();
        }
    }

    /// <summary>
    /// A NotificationSubscription represents a two-way contract between the client and the notification service.  NotificationSubscriptions are identified by a
    /// unique ID number assigned by the server upon subscription.  Instances of this class are created by the Subscribe and StartExternalQueue methods
    /// in the NotificationManager class.
    /// </summary>
    [Serializable]
    public sealed class NotificationSubscription
    {
        internal NotificationSubscription(EntryInfo entry, NotificationSubscriptionScope scope, NotificationSubscriptionOptions options, NotificationActivities activities, BitArray activityVector)
        {
            // EntryPath copies the path string once here, so later reassignment of entry.Path does
            // not change the subscription string.
            EntryObject = entry;

            if (entry != null)
                EntryPath = entry.Path;

            Scope = scope;
            Activities = activities;
            Options = options;

            if (activityVector != null)
            {
                // The vector is cloned so later changes to the caller's BitArray do not alter this
                // subscription.
                ActivityVector = (BitArray)activityVector.Clone();
            }
            else
            {
                // Without a vector, an all-false 31-bit vector is used, so Power servers still
                // receive an avec line of eight zero digits.
                ActivityVector = new BitArray(31);
            }
        }

        /// <summary>
        /// Gets a number that can be used to uniquely identifying this subscription on the server.  This number is returned to the NotificationService by the gateway
        /// when its subscribed.
        /// </summary>
        /// <value>
        /// An integer representing the unique identifier of this subscription.
        /// </value>
        public int Id { get; internal set; }

        /// <summary>
        /// Gets the scope of this subscription.
        /// </summary>
        /// <value>
        /// A value specifying the scope of this subscription.
        /// </value>
        public NotificationSubscriptionScope Scope { get; internal set; }

        /// <summary>
        /// Gets the types of Activity that are subscribed to.
        /// </summary>
        /// <value>
        /// The activities being sent with this subscription.
        /// </value>
        public NotificationActivities Activities { get; internal set; }

        /// <summary>
        /// Gets the flags set to monitor other activities.
        /// </summary>
        /// <value>A BitVector containing details about the AR notifications.</value>
        public BitArray ActivityVector { get; internal set; }

        /// <summary>
        /// Gets flags that control the behavior of this subscription.
        /// </summary>
        /// <value>
        /// A value specifying the behavior of this subscription.
        /// </value>
        public NotificationSubscriptionOptions Options { get; internal set; }


        /// <summary>
        /// Gets an EntryInfo object representing the target of this subscription.
        /// </summary>
        /// <value>
        /// An EntryInfo object representing the target of this subscription, or null if this subscription applies to all entries.
        /// <para>
        /// Note: Only valid if the object was the result of a Subscribe) call, this property will always return null if 
        /// the object was obtained from TryGetSubscription.
        /// </para>
        /// </value>
        public EntryInfo EntryObject { get; internal set; }

        internal string EntryPath { get; set; }

        internal string GetSubscriptionString(LFVersion serverVersion)
        {
            // The format is the decimal activity mask, then a scope marker ('*' all, '+' folder
            // tree, '=' single entry) with the path for the last two, then flags and optional avec
            // lines, each ended by CR LF. Mask 5 on a single entry gives "5=" followed by the
            // path, then "\r\nflags=...\r\n".
            StringBuilder subBuf = new StringBuilder(128);

            // [Activity mask]<+|=|*>[Path]\r\n    {Activity mask in decimal}{+|=|*} {then the path} + \r\n for new line
            subBuf.Append(((int)Activities).ToString(CultureInfo.InvariantCulture));

            if (Scope == NotificationSubscriptionScope.All)
            {
                subBuf.Append('*');
            }
            else if (Scope == NotificationSubscriptionScope.FolderTree)
            {
                subBuf.Append('+');
                // EntryPath is null for scope All, which is why only the folder-tree and
                // single-entry branches convert it with ToUriString.
                subBuf.Append(new EntryPath(EntryPath).ToUriString());
            }
            else if (Scope == NotificationSubscriptionScope.SingleEntry)
            {
                subBuf.Append('=');
                subBuf.Append(new EntryPath(EntryPath).ToUriString());
            }
            else
            {
                // Any other scope value cannot be expressed in this format.
                throw new NotSupportedException();
            }

            // then add the flags
            subBuf.Append("\r\nflags=");
            var flags = (int)Options;
            // Servers at LFVersion.Power or later get 0x10000 added to the option flags and,
            // below, the activity vector. Older servers receive neither.
            if (serverVersion >= LFVersion.Power)
            {
                flags |= 0x10000;
            }
            subBuf.Append(flags.ToString(CultureInfo.InvariantCulture));

            // then add the activity vector
            if (serverVersion >= LFVersion.Power && ActivityVector != null)
            {
                subBuf.Append("\r\navec=");
                // One byte is needed per started group of eight bits, so the default 31-bit vector
                // takes (31 + 7) / 8 = 4 bytes. BitArray.CopyTo puts bit 0 of the vector in the
                // lowest bit of byte 0.
                var bytes = new byte[(ActivityVector.Length + 7) / 8];
                ActivityVector.CopyTo(bytes, 0);

                const string Hex = "0123456789ABCDEF";
                // Bytes are written from the highest index down, so the hex text reads most
                // significant first. With bits 0 and 9 set, the bytes are 01 02 00 00 and the text
                // is "00000201", eight digits for 31 bits.
                for (var i = ((ActivityVector.Length - 1) / 8); i >= 0; i--)
                {
                    subBuf.Append(Hex[bytes[i] >> 4]);
                    subBuf.Append(Hex[bytes[i] & 0xf]);
                }
            }
            subBuf.Append("\r\n");

            return subBuf.ToString();
        }

        internal static string GetUpdateSubscriptionString(NotificationActivities activityMask, BitArray activityVector)
        {
            StringBuilder subBuf = new StringBuilder();

            // [Activity mask] where the mask is the ARES_NOTIFY_ACTIVITIES types
            subBuf.Append(((uint)activityMask).ToString(CultureInfo.InvariantCulture));
            
            if (activityVector != null)
            {
                // add the activity vector
                subBuf.Append("\r\navec=");
                var bytes = new byte[(activityVector.Length + 7) / 8];
                activityVector.CopyTo(bytes, 0);

                const string Hex = "0123456789ABCDEF";
                // This uses the same most-significant-first hex encoding as GetSubscriptionString,
                // so both strings lay out the vector identically: 4 bytes give 8 hex digits.
                for (var i = ((activityVector.Length - 1) / 8); i >= 0; i--)
                {
                    subBuf.Append(Hex[bytes[i] >> 4]);
                    subBuf.Append(Hex[bytes[i] & 0xf]);
                }
                // The line ending is only appended together with the vector. With a null vector
                // the result is the bare decimal mask with no trailing CR LF.
                subBuf.Append("\r\n");
            }
            return subBuf.ToString();
        }
    }

    /// <summary>
    /// Represents a ARES_NOTIFY_ACTIVITY_RELEASE_ENTRY activity record.
    /// </summary>
    /// <remarks>
    /// The EntryInfo properties contain entry details as of the time of the release.
    /// If an entry is changed after a release, the EntryInfo properties will not contain new information.
    /// </remarks>
    [Serializable]
    public sealed class ReleaseEntryActivity : ActivityRecord
    {
        bool? isVersioned;

        /// <summary>
        /// Gets the notification data flags for the entry release.
        /// </summary>
        /// <value>
        /// Contains information about ARNOTEVTDATA_*.
        /// </value>
        public int ActivityMask { get; private set; }

        /// <summary>
        /// Gets the ID of the entry.
        /// </summary>
        /// <value>
        /// Contains information about the EntryID.
        /// </value>
        public int EntryId { get; private set; }

        /// <summary>
        /// Gets the type of entry.
        /// </summary>
        /// <value>
        /// The EntryType.
        /// </value>
        public EntryType EntryType { get; private set; }

        /// <summary>
        /// Gets the UUID of this entry.
        /// </summary>
        /// <value>
        /// Contains information about ARNOTEVTDATA_UUID.
        /// </value>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Gets the ID of the folder that contains this entry.
        /// </summary>
        /// <value>
        /// Contains information about the parent folder's ID.
        /// </value>
        public int ParentId { get; private set; }

        /// <summary>
        /// Gets the full path to the folder that contains this entry.
        /// </summary>
        /// <value>
        /// Contains information about the folder's full path, using '\' as the directory delimiter to separate folders.  
        /// Empty if the folder is the root folder "\".
        /// </value>
        public string ParentPath { get; private set; }

        /// <summary>
        /// Gets the full path of the entry.
        /// </summary>
        /// <value>
        /// Contains information about the entry's full path, using '\' as the directory delimiter to separate folders, including the name of the entry.
        /// </value>
        public string Path { get; private set; }

        /// <summary>
        /// Gets the entry's lowest sequence number.
        /// </summary>
        /// <value>
        /// Contains information about ARNOTEVTDATA_MIN_ASN.
        /// </value>
        public long LowestSequenceNumber { get; private set; }

        /// <summary>
        /// Gets the entry's highest sequence number.
        /// </summary>
        /// <value>
        /// Contains information about ARNOTEVTDATA_MAX_ASN.
        /// </value>
        public long HighestSequenceNumber { get; private set; }

        /// <summary>
        /// Gets the count of activity records associated with this entry.
        /// </summary>
        /// <value>
        /// Contains information about ARNOTEVTDATA_ACTIVITY_COUNT.
        /// </value>
        public int ActivityRecordCount { get; private set; }

        /// <summary>
        /// Gets a value that indicates if the entry is version controlled.
        /// Only relevant for Documents.
        /// Previous versions of repository and gateway protocol do not return this value.
        /// </summary>
        ///
        /// <value>Null if this value is currently unassigned (for Entries that are not Documents and 
        /// for repositories/gateways which do not return this property), and either True or False otherwise.</value>
        public bool? IsVersionControlled { get { return this.isVersioned; } }

        /// <summary>
        /// Determines if this activity has a certain ActivityType.
        /// </summary>
        /// <param name="activityType">
        /// The ActivityType to check for.
        /// </param>
        ///
        /// <returns>
        /// True if the activity has the specified type.
        /// </returns>
        public bool HasActivity(ActivityType activityType)
        {
            int mask = (int)activityType;

            // ActivityType values 1 to 29 map to bit (value - 1), so 3 tests 0x4 and 29 tests
            // 0x10000000. Every value above 29 tests the same bit 29 (0x20000000). Values below 1
            // never match.
            if (mask < 1) 
                return false;
            else if (mask <= 29)
                return (ActivityMask & (1 << (mask - 1))) != 0;
            else // > 29
                return (ActivityMask & (1 << 29)) != 0;
        }

        /// <summary>
        /// Converts ActivityMask into an array of ActivityTypes.
        /// </summary>
        /// <returns>
        /// A list of ActivityType.
        /// </returns>
        public ActivityType[] GetActivities()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int cActivities = 0;
            int tmp = ActivityMask;

            // This counts set bits; each pass clears the lowest one, so 0b1011 takes three passes.
            // It also ends for a negative mask, because the sign bit is cleared like any other
            // bit.
            while (tmp != 0)
            {
                tmp &= (tmp - 1);
                cActivities++;
            }

            // The array is sized from the bit count before the enum is scanned. HasActivity then
            // decides which enum values fill it, in the order Enum.GetValues returns them.
            ActivityType[] results = new ActivityType[cActivities];
            Array types = Enum.GetValues (typeof(ActivityType));

            for (int i = 0, j = 0; i < types.Length; i++)
            {
                ActivityType activityType = (ActivityType)types.GetValue(i);

                if (HasActivity(activityType))
                    results[j++] = activityType;
            }

            return results;
        }
        
        internal override void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Only doc, folder, shortcut and recordseries elements are read; any other element
            // leaves the record unchanged. The element name sets EntryType first, and an etype
            // attribute, read afterwards, overrides it.
            if (reader.LocalName == "doc" || reader.LocalName == "folder" || reader.LocalName == "shortcut" || reader.LocalName == "recordseries")
            {
                if (reader.LocalName == "doc")
                    this.EntryType = EntryType.Document;
                else if (reader.LocalName == "folder")
                    this.EntryType = EntryType.Folder;
                else if (reader.LocalName == "shortcut")
                    this.EntryType = EntryType.Shortcut;
                else if (reader.LocalName == "recordseries")
                    this.EntryType = EntryType.RecordSeries;

                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        if (reader.LocalName == "uuid")
                            this.EntryUuid = System.Xml.XmlConvert.ToGuid(reader.Value);
                        else if (reader.LocalName == "path")
                        {
                            this.Path = ProtocolUtil.ToUserPath(reader.Value);
                            // ParentPath is derived from the already converted user path, so both
                            // properties use the same form.
                            this.ParentPath = EntryPath.GetFolderPath(this.Path);
                        }
                        else if (reader.LocalName == "tocid")
                            this.EntryId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "events")
                            this.ActivityMask = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "etype")
                            this.EntryType = (EntryType)System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "column_version_controlled")
                        {
                            this.isVersioned = XmlUtil.ToBoolean(reader.Value);
                        }
                    } while (reader.MoveToNextAttribute());
                }
            }
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            // Data takes precedence when present; the protobuf ActivityMessage is only consulted
            // when Data is null.
            if (notification.Data != null)
            {
                this.ActivityMask = notification.Data.ActivityMask;
                this.EntryId = notification.Data.Id;
                this.EntryType = notification.Data.EntryType;
                this.EntryUuid = notification.Data.Uuid;

                // An empty path in Data leaves Path and ParentPath at their current values.
                if (string.IsNullOrEmpty(notification.Data.EntryPath) == false)
                {
                    this.Path = notification.Data.EntryPath;
                    this.ParentPath = EntryPath.GetFolderPath(this.Path);
                }

                this.LowestSequenceNumber = notification.Data.LowestASN;
                this.HighestSequenceNumber = notification.Data.HighestASN;
                this.ActivityRecordCount = notification.Data.CountASN;
                this.isVersioned = notification.Data.IsVersioned;
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.Release != null)
            {
                ReleaseEntryActivityMessage message = notification.ActivityMessage.Release;

                this.ActivityMask = message.Events;
                this.EntryId = message.EntryId;
                this.EntryType = (EntryType)message.Etype;

                // An absent or empty UUID leaves EntryUuid at its current value.
                if (message.Uuid != null && !message.Uuid.IsEmpty)
                    this.EntryUuid = GByteStringToGuid(message.Uuid);

                if (message.Path != null)
                {
                    // Unlike the Data branch, the protobuf path goes through
                    // ProtocolUtil.ToUserPath before use.
                    this.Path = ProtocolUtil.ToUserPath(message.Path);
                    this.ParentPath = EntryPath.GetFolderPath(this.Path);
                }
                this.LowestSequenceNumber = message.MinAsn;
                this.ParentId = message.ParentId;
                this.HighestSequenceNumber = message.MaxAsn;
                this.ActivityRecordCount = message.ActivityCount;
                this.isVersioned = message.IsVersioned;
            }
        }
    }

    /// <summary>
    /// Represents an ARES_NOTIFY_ACTIVITY_RESTORE_ENTRY activity record.
    /// </summary>
    [Serializable]
    public sealed class RestoreEntryActivity : ActivityRecord
    {
        /// <summary>
        /// Gets the ID of the entry.
        /// </summary>
        /// <value>
        /// Contains information about the EntryID.
        /// </value>
        public int EntryId { get; private set; }

        /// <summary>
        /// Gets the type of entry.
        /// </summary>
        /// <value>
        /// The EntryType.
        /// </value>
        public EntryType EntryType { get; private set; }

        /// <summary>
        /// Gets the UUID of this entry.
        /// </summary>
        /// <value>
        /// Contains information about ARNOTEVTDATA_UUID.
        /// </value>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Gets the ID of the folder that contains this entry.
        /// </summary>
        /// <value>
        /// Contains information about the parent folder's ID.
        /// </value>
        public int ParentId { get; private set; }

        /// <summary>
        /// Gets the full path to the folder that contains this entry.
        /// </summary>
        /// <value>
        /// Contains information about the folder's full path, using '\' as the directory delimiter to separate folders.  
        /// Empty if the folder is the root folder "\".
        /// </value>
        public string ParentPath { get; private set; }

        /// <summary>
        /// Gets the full path of the entry.
        /// </summary>
        /// <value>
        /// Contains information about the entry's full path, using '\' as the directory delimiter to separate folders, including the name of the entry.
        /// </value>
        public string Path { get; private set; }

        internal override void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // This follows the same element rules as ReleaseEntryActivity.FromXml: an etype
            // attribute overrides the type taken from the element name.
            if (reader.LocalName == "doc" || reader.LocalName == "folder" || reader.LocalName == "shortcut" || reader.LocalName == "recordseries")
            {
                if (reader.LocalName == "doc")
                    this.EntryType = EntryType.Document;
                else if (reader.LocalName == "folder")
                    this.EntryType = EntryType.Folder;
                else if (reader.LocalName == "shortcut")
                    this.EntryType = EntryType.Shortcut;
                else if (reader.LocalName == "recordseries")
                    this.EntryType = EntryType.RecordSeries;

                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        if (reader.LocalName == "uuid")
                            this.EntryUuid = System.Xml.XmlConvert.ToGuid(reader.Value);
                        else if (reader.LocalName == "path")
                        {
                            this.Path = ProtocolUtil.ToUserPath(reader.Value);
                            this.ParentPath = EntryPath.GetFolderPath(this.Path);
                        }
                        else if (reader.LocalName == "tocid")
                            this.EntryId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "etype")
                            this.EntryType = (EntryType)System.Xml.XmlConvert.ToInt32(reader.Value);
                    } while (reader.MoveToNextAttribute());
                }
            }
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            if (notification.Data != null)
            {
                this.EntryId = notification.Data.Id;
                this.EntryType = notification.Data.EntryType;
                this.EntryUuid = notification.Data.Uuid;

                // Unlike ReleaseEntryActivity, the Data path is assigned here even when it is
                // empty.
                this.Path = notification.Data.EntryPath;
                this.ParentPath = EntryPath.GetFolderPath(this.Path);
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.EntryNs != null)
            {
                // Restore records are read from the EntryNs message.
                EntryNamespaceActivityMessage message = notification.ActivityMessage.EntryNs;

                this.EntryId = message.EntryId;
                this.EntryType = (EntryType)message.Etype;

                if (message.Uuid != null && !message.Uuid.IsEmpty)
                    this.EntryUuid = GByteStringToGuid(message.Uuid);

                if (message.Path != null)
                {
                    this.Path = ProtocolUtil.ToUserPath(message.Path);
                    this.ParentPath = EntryPath.GetFolderPath(this.Path);
                }
                this.ParentId = message.ParentId;
            }
        }
    }

    /// <summary>
    /// Represents an ARNOTE_MODIFY_PROPVAL_ACTIVITY activity record.
    /// </summary>
    [Serializable]
    public sealed class SetFieldValueActivity : ActivityRecord 
    {
        /// <summary>
        /// Gets the ID of the entry the field is set on.
        /// </summary>
        /// <value>
        /// Contains information about the EntryID.
        /// </value>
        public int EntryId { get; private set; }

        /// <summary>
        /// Gets the path of the entry the field is being set on.
        /// </summary>
        /// <value>
        /// Contains information about the path.
        /// </value>
        public string EntryPath { get; private set; }

        /// <summary>
        /// Gets the UUID of the entry the field is being set on.
        /// </summary>
        /// <value>
        /// Contains information about the UUID.
        /// </value>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Gets the ID of the folder that contains the entry.
        /// </summary>
        /// <value>
        /// Contains information about the parent ID.
        /// </value>
        public int ParentId { get; private set; }

        /// <summary>
        /// Gets the ID of the field that is being set.
        /// </summary>
        /// <value>
        /// Contains information about the field ID.
        /// </value>
        public int FieldId { get; private set; }

        /// <summary>
        /// Gets the name of the field that is being set.
        /// </summary>
        /// <value>
        /// Contains information about the field name.
        /// </value>
        public string FieldName { get; private set; }

        /// <summary>
        /// Gets the type of the entry.
        /// </summary>
        /// <value>
        /// Contains information about the EntryType.
        /// </value>
        public EntryType EntryType { get; private set; }

        /// <summary>
        /// Gets the type of the field being set.
        /// </summary>
        /// <value>
        /// Contains information about the FieldType.
        /// </value>
        public FieldType FieldType { get; private set; }

        internal override void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Only an enschange element in the expected namespace is read; any other element
            // leaves the record unchanged.
            if (reader.LocalName == "enschange" && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
            {
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        if (reader.LocalName == "uuid")
                            this.EntryUuid = System.Xml.XmlConvert.ToGuid(reader.Value);
                        else if (reader.LocalName == "path")
                            this.EntryPath = ProtocolUtil.ToUserPath(reader.Value);
                        else if (reader.LocalName == "tocid")
                            this.EntryId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "propid")
                            this.FieldId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "propname")
                            this.FieldName = reader.Value;
                        else if (reader.LocalName == "etype")
                            this.EntryType = (EntryType)System.Xml.XmlConvert.ToInt32(reader.Value);
                    } while (reader.MoveToNextAttribute());
                }
            }
        }

        /// <summary>
        /// There is no Data branch here. Without a ModifyPropval message, only the base fields are
        /// set.
        /// </summary>
        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            if (notification.ActivityMessage != null 
                && notification.ActivityMessage.ModifyPropval != null)
            {
                ModifyPropvalActivityMessage message = notification.ActivityMessage.ModifyPropval;

                this.EntryId = message.EntryId;

                if (message.Path != null)
                {
                    this.EntryPath = ProtocolUtil.ToUserPath(message.Path);
                }

                if (message.Uuid != null && !message.Uuid.IsEmpty)
                    this.EntryUuid = GByteStringToGuid(message.Uuid);

                this.FieldId = message.PropertyId;

                if (message.PropertyName != null)
                    this.FieldName = message.PropertyName;

                this.EntryType = (EntryType)message.Etype;
                this.FieldType = (FieldType)message.PropertyType;
            }
        }
    }

    /// <summary>
    /// Represents an ARES_NOTIFY_ACTIVITY_TAG_ENTRY activity record.
    /// </summary>
    [Serializable]
    public sealed class UnassignTagActivity : ActivityRecord 
    {
        /// <summary>
        /// Gets the ID of the entry the tag was added to, removed from, or set with a new weight.
        /// </summary>
        /// <value>
        /// Contains information about the EntryID.
        /// </value>
        public int EntryId { get; private set; }

        /// <summary>
        /// Gets the path of the entry the tag was applied to / removed from, or for which the weight was changed.
        /// </summary>
        /// <value>
        /// Contains information about the path.
        /// </value>
        public string EntryPath { get; private set; }

        /// <summary>
        /// Gets the UUID of the entry the tag was applied to/removed from, or for which the weight was changed.
        /// </summary>
        /// <value>
        /// Contains information about the UUID.
        /// </value>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Gets the ID of the folder that contains the entry.
        /// </summary>
        /// <value>
        /// Contains information about the parent ID.
        /// </value>
        public int ParentId { get; private set; }

        /// <summary>
        /// Gets the ID of the tag that was added to, removed from or for which a new weight was set.
        /// </summary>
        /// <value>
        /// Contains information about the tag ID.
        /// </value>
        public int TagId { get; private set; }

        /// <summary>
        /// Gets the name of the tag that was added to, removed from or for which a new weight was set.
        /// </summary>
        /// <value>
        /// Contains information about the tag name.
        /// </value>
        public string TagName { get; private set; }

        /// <summary>
        /// Gets the type of the entry.
        /// </summary>
        /// <value>
        /// Contains information about the EntryType.
        /// </value>
        public EntryType EntryType { get; private set; }

        internal override void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (reader.LocalName == "enschange" && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
            {
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        if (reader.LocalName == "uuid")
                            this.EntryUuid = System.Xml.XmlConvert.ToGuid(reader.Value);
                        else if (reader.LocalName == "path")
                            this.EntryPath = ProtocolUtil.ToUserPath(reader.Value);
                        else if (reader.LocalName == "tocid")
                            this.EntryId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "tagid")
                            this.TagId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "tagname")
                            this.TagName = reader.Value;
                        else if (reader.LocalName == "etype")
                            this.EntryType = (EntryType)System.Xml.XmlConvert.ToInt32(reader.Value);
                    } while (reader.MoveToNextAttribute());
                }
            }
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            // Tag records are read from the TagEntry message; without it, only the base fields are
            // set.
            if (notification.ActivityMessage != null 
                && notification.ActivityMessage.TagEntry != null)
            {
                TagEntryActivityMessage message = notification.ActivityMessage.TagEntry;

                this.EntryId = message.EntryId;

                if (message.Path != null)
                {
                    this.EntryPath = ProtocolUtil.ToUserPath(message.Path);
                }

                if (message.Uuid != null && !message.Uuid.IsEmpty)
                    this.EntryUuid = GByteStringToGuid(message.Uuid);

                this.ParentId = message.ParentId;

                this.TagId = message.TagId;

                if (message.TagName != null)
                    this.TagName = message.TagName;

                this.EntryType = (EntryType)message.Etype;
            }
        }
    }

    /// <summary>
    /// Represents an ARES_NOTIFY_ACTIVITY_REMOVE_PROPIVAL activity record.
    /// </summary>
    [Serializable]
    public sealed class RemoveFieldValueActivity : ActivityRecord 
    {
        /// <summary>
        /// Gets the ID of the entry the field is being removed from.
        /// </summary>
        /// <value>
        /// Contains information about the EntryID.
        /// </value>
        public int EntryId { get; private set; }

        /// <summary>
        /// Gets the path of the entry the field is being removed from.
        /// </summary>
        /// <value>
        /// Contains information about the path.
        /// </value>
        public string EntryPath { get; private set; }

        /// <summary>
        /// Gets the UUID of the entry the field is being removed from.
        /// </summary>
        /// <value>
        /// Contains information about the UUID.
        /// </value>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Gets the ID of the folder that contains the entry.
        /// </summary>
        /// <value>
        /// Contains information about the parent ID.
        /// </value>
        public int ParentId { get; private set; }

        /// <summary>
        /// Gets the ID of the field that is being removed.
        /// </summary>
        /// <value>
        /// Contains information about the field ID.
        /// </value>
        public int FieldId { get; private set; }

        /// <summary>
        /// Gets the name of the field that is being removed.
        /// </summary>
        /// <value>
        /// Contains information about the field name.
        /// </value>
        public string FieldName { get; private set; }

        /// <summary>
        /// Gets the type of the entry.
        /// </summary>
        /// <value>
        /// Contains information about the EntryType.
        /// </value>
        public EntryType EntryType { get; private set; }

        /// <summary>
        /// Gets the type of the field being removed.
        /// </summary>
        /// <value>
        /// Contains information about the FieldType.
        /// </value>
        public FieldType FieldType { get; private set; }

        internal override void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (reader.LocalName == "enschange" && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
            {
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        if (reader.LocalName == "uuid")
                            this.EntryUuid = System.Xml.XmlConvert.ToGuid(reader.Value);
                        else if (reader.LocalName == "path")
                            this.EntryPath = ProtocolUtil.ToUserPath(reader.Value);
                        else if (reader.LocalName == "tocid")
                            this.EntryId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "propid")
                            this.FieldId = System.Xml.XmlConvert.ToInt32(reader.Value);
                        else if (reader.LocalName == "propname")
                            this.FieldName = reader.Value;
                        else if (reader.LocalName == "etype")
                            this.EntryType = (EntryType)System.Xml.XmlConvert.ToInt32(reader.Value);
                    } while (reader.MoveToNextAttribute());
                }
            }
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            // Field-value removals are read from the same ModifyPropval message as
            // SetFieldValueActivity.
            if (notification.ActivityMessage != null 
                && notification.ActivityMessage.ModifyPropval != null)
            {
                ModifyPropvalActivityMessage message = notification.ActivityMessage.ModifyPropval;

                this.EntryId = message.EntryId;

                if (message.Path != null)
                {
                    this.EntryPath = ProtocolUtil.ToUserPath(message.Path);
                }

                if (message.Uuid != null && !message.Uuid.IsEmpty)
                    this.EntryUuid = GByteStringToGuid(message.Uuid);

                this.ParentId = message.ParentId;

                this.FieldId = message.PropertyId;

                if (message.PropertyName != null)
                    this.FieldName = message.PropertyName;

                this.EntryType = (EntryType)message.Etype;
                this.FieldType = (FieldType)message.PropertyType;
            }
        }
    }
}
