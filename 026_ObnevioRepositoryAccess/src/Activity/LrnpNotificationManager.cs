using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Obnevio.RepositoryAccess.Activity;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Receives, dispatches, and manages notifications. This manager instance
    /// always administrates exactly one notification repository and one repository worker.
    /// It implements all basic notification tasks.
    /// </summary>
    internal sealed class LrnpNotificationManager
    {
        /// <summary>
        /// The underlying notification protocol session.
        /// </summary>
        private LrnpSession lrnpSession;

        /// <summary>
        /// Gets whether this manager instance is connected to a repository. 
        /// </summary>
        /// <value>True if this manager instance is connected to a repository.</value>
        public bool IsConnected
        {
            get
            {
                return lrnpSession != null && lrnpSession.IsConnected;
            }
        }

        /// <summary>
        /// Gets the error code of the last error that occurred.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                // The error state belongs to the current session, and Disconnect discards it, so
                // errors from a closed connection are not reported.
                if (!IsConnected)
                {
                    return 0;
                }

                return lrnpSession.ErrorCode;
            }
        }

        /// <summary>
        /// Gets the error message associated with the most recent error
        /// or an empty string if there is no error message.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (!IsConnected)
                {
                    return "";
                }

                // A null message from the session is reported as an empty string.
                return lrnpSession.ErrorMessage == null ? "" : lrnpSession.ErrorMessage;
            }
        }

        /// <summary>
        /// Reads all pending notifications into queue.
        /// </summary>
        public void EnqueueNotifications()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            lrnpSession.EnqueueNotifications();
        }

        /// <summary>
        /// Gets the number of notifications which are currently queued. 
        /// </summary>
        /// <value>The number of currently queued notifications.</value>
        public int QueuedNotificationsCount
        {
            get
            {
                return lrnpSession.GetQueuedFrameCount();
            }
        }

        /// <summary>
        /// Gets the subscriptions managed by this manager instance.
        /// </summary>
        /// <value>The subscriptions that are managed by this manager instance</value>
        public IEnumerable<NotificationSubscription> Subscriptions
        {
            get { return subscriptions.Values; }
        }

        /// <summary>
        /// Gets the number of subcriptions managed by this manager instance.
        /// </summary>
        public int SubscriptionCount => subscriptions.Count;

        /// <summary>
        /// Gets the Obnevio Connector session on which the communication will take place.
        /// </summary>
        public ISession Session { get; private set; }


        /// <summary>
        /// The subscriptions managed by this manager instance.
        /// </summary>
        private readonly SortedList<int, NotificationSubscription> subscriptions = new SortedList<int, NotificationSubscription>(16);

        /// <summary>
        /// Initializes a new instance of NotificationManager for the given session.
        /// </summary>
        /// <param name="session">The Obnevio Web Access session on which the communication will take place.</param>
        public LrnpNotificationManager(ISession session)
        {
            Session = session;
            lrnpSession = new LrnpSession(session);
        }

        /// <summary>
        /// Connects this manager instance to the repository to which the session is connected.
        /// </summary>
        /// <exception cref="CommunicationException">Notifications are disabled on the server or the maximum number of connection is reached.</exception>
        public void Connect()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A repeated Connect keeps the existing subscriptions. They are cleared only before a
            // new connection is opened.
            if (IsConnected)
            {
                return;
            }

            // make sure there are no subscriptions managed by this connection
            subscriptions.Clear();

            lrnpSession.Connect();
        }

        /// <summary>
        /// Disconnects this manager instance from the repository. All subscriptions are deleted and all received
        /// notifications which are still pending are lost.
        /// </summary>
        public void Disconnect()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                return;
            }

            // Closing comes first because the replacement session discards the reference to the
            // old one.
            lrnpSession.Close();

            // A fresh, unconnected session over the same ISession lets Connect be called again
            // later. It also resets ErrorCode and ErrorMessage, which read 0 and "" while
            // disconnected.
            lrnpSession = new LrnpSession(lrnpSession.Session);

            subscriptions.Clear();
        }

        /// <summary>
        /// Gets the subscription which belongs to the given subscription ID.
        /// </summary>
        /// <param name="subscriptionId">The ID of the subscription in question.</param>
        /// <returns>The subscription which belong to the given parameters
        /// or <b>null</b> if no such subscription exists.</returns>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        public NotificationSubscription TryGetSubscription(int subscriptionId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            NotificationSubscription subscription;
            // An unknown ID gives null rather than an exception, but a missing connection still
            // throws.
            if (subscriptions.TryGetValue(subscriptionId, out subscription))
            {
                return subscription;
            }

            return null;
        }
        
        /// <summary>
        /// Extract a Notification from a received NRNP frame.
        /// </summary>
        private Notification GetNotificationFromFrame(LrnpFrame frame, out bool closed)
        {
            closed = false;

            if (frame.ChannelNumber != 0)
            {
                // this is a notification
                Notification notification = new Notification();

                if (notification.ParseFramePayload(frame, SessionHelper.GetLFVersion(lrnpSession.Session)))
                {
                    return notification;
                }
            }
            else
            {
                // Channel 0 carries control messages, not notifications. The length check keeps
                // the suffix comparison below from indexing before the start of the payload, since
                // "CLOSE 0\r\n" is 9 bytes.
                if (frame.Payload.Length >= 9)
                {
                    // this might be a CLOSE message
                    // CLOSE 0
                    byte[] closeMessage = Encoding.ASCII.GetBytes("CLOSE 0\r\n");
                    bool isCloseMessage = true;

                    for (int i = 0; i < closeMessage.Length; i++)
                    {
                        // Only the last 9 bytes are compared, so any channel 0 payload that ends
                        // with "CLOSE 0\r\n" counts as a close, whatever precedes it.
                        if (frame.Payload[frame.Payload.Length - closeMessage.Length + i] != closeMessage[i])
                        {
                            isCloseMessage = false;
                            break;
                        }
                    }

                    if (isCloseMessage)
                    {
                        closed = true;
                    }
                }
            }

            // A notification frame that fails to parse also ends up here, with closed still false,
            // so callers skip it and read the next frame.
            return null;
        }

        /// <summary>
        /// Gets the next pending notification from the notification queue.
        /// </summary>
        /// <returns>The first received notification from the notification queue or <b>null</b> if there are no notification waiting.</returns>
        /// <exception cref="CommunicationException">If receiving a notification fails due to a connection error.</exception>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        public Notification TryGetNotification()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            while (true)
            {
                // This polls with a zero wait. Frames that are neither notifications nor a close
                // are dropped, and the loop continues until a notification, a close, or an empty
                // read.
                LrnpFrame frame = lrnpSession.WaitForMessage(0);

                if (frame == null)
                {
                    return null;
                }
                else
                {
                    bool closed;
                    Notification notification = GetNotificationFromFrame(frame, out closed);

                    if (notification != null)
                    {
                        return notification;
                    }
                    else if (closed)
                    {
                        // disconnect and return no notification
                        Disconnect();
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks until a notification is received from the connection.
        /// </summary>
        /// <param name="milliseconds">The number of milliseconds to wait or -1 if this call should wait indefinitely.
        /// If this parameter is 0, this method return immediately.</param>
        /// <returns>The first received notification or <b>null</b> if no notification has been received since the call
        /// of this method and the time specified by the <b>milliseconds</b> parameter has passed.</returns>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        /// <exception cref="EndOfStreamException">The connection has been closed while waiting indefinitely. You have to call Connect() to establish a new connection.</exception>
        public Notification WaitForNotification(int milliseconds)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            if (milliseconds < -1)
            {
                throw new ArgumentOutOfRangeException("milliseconds");
            }

            bool disconnected = false;
            Notification n = null;
            // With -1 this deadline is never read.
            DateTime endTime = DateTime.Now.AddMilliseconds(milliseconds);

            // the wait time is updated after each wait that did not yield a notification
            int subtractedTime = milliseconds;

            do
            {
                // A negative remainder means the deadline has passed. With -1 the remainder is
                // never recomputed, so it stays -1 and each wait is unbounded.
                if (subtractedTime < 0 && milliseconds != -1)
                {
                    return null;
                }

                LrnpFrame frame = lrnpSession.WaitForMessage(subtractedTime);
                
                // A null frame ends the wait with no notification, even in the indefinite mode.
                if (frame == null)
                {
                    return null;
                }
                else
                {
                    bool closed;
                    Notification notification = GetNotificationFromFrame(frame, out closed);

                    if (notification != null)
                    {
                        return notification;
                    }
                    else if (closed)
                    {
                        // disconnect and either return no notification or throw EndOfStreamException
                        Disconnect();
                        disconnected = true;

                        // With a timeout, a server close looks like a timeout and returns null. In
                        // the indefinite mode null cannot signal a close, so it throws. Either way
                        // the manager is already disconnected, and Connect must be called again.
                        if (milliseconds != -1)
                        {
                            return null;
                        }
                        else
                        {
                            throw new EndOfStreamException();
                        }
                    }

                    // this will stop waits from going indefinitely
                    // if we get many notifications in succession.
                    if (milliseconds != -1)
                    {
                        // The remaining time is recomputed from the fixed deadline, so skipped
                        // frames cannot extend the wait. For example, with 500 ms and a skipped
                        // frame after 200 ms, the next wait gets about 300. The cast truncates
                        // toward zero.
                        subtractedTime = (int)endTime.Subtract(DateTime.Now).TotalMilliseconds;
                    }

                }
            } while (!disconnected);

            return n;
        }

        /// <summary>
        /// Blocks until a notification is received from the connection.
        /// </summary>
        /// <returns>The first received notification.</returns>
        /// <exception cref="EndOfStreamException">The connection has been closed. You have to call Connect() to establish a new connection.</exception>
        public Notification WaitForNotification()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return WaitForNotification(-1);
        }

        /// <summary>
        /// Stop for a notification. Causes select call to return so wait can quit with no notification.
        /// </summary>
        public void CancelWait()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The field is read once, so the null check and the call act on the same session even
            // if Disconnect replaces the field in between.
            LrnpSession session = lrnpSession;
            if (session != null) session.CancelWait();
        }

        /// <summary>
        /// Subscribe for notifications on the repository.
        /// </summary>
        /// <param name="settings">Settings for the subscription.</param>
        /// <returns>A subscription object describing the newly established subscription.</returns>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        public NotificationSubscription Subscribe(NotificationSubscriptionSettings settings)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
                throw new NoConnectionException();
            
            NotificationSubscription subscription =
                new NotificationSubscription(settings.Entry, settings.Scope, settings.Options, settings.Activities, settings.ActivityVector);

            // send a SUBSCRIBE string with the given settings
            string subscriptionString = subscription.GetSubscriptionString(SessionHelper.GetLFVersion(lrnpSession.Session));
            LrnpChannel channel = lrnpSession.CreateNewChannel(subscriptionString);
            // The subscription ID is the channel ID, which is why notifications are recognised by
            // a nonzero channel. SortedList.Add throws if that ID is already registered.
            subscription.Id = channel.ChannelId;

            subscriptions.Add(subscription.Id, subscription);

            return subscription;
        }

        /// <summary>
        /// Changes the subscription to listen for activities in newActivities and 
        /// set the individual activites of interest in newActivitySet.  
        /// </summary>
        /// This method works in manner similar to when opening a new subscription.  
        /// You specify activities of interest in the value with a four-bit mask.
        ///
        /// When using the value of the spanning-set activities on their own, 
        /// specify the ActivitySet.None (zero) value in newActivitySet.
        ///
        /// When using any of the constant values as shorthand for the activities of interest, 
        /// specify the ActivitySet.None (zero) value in newActivitySet.
        ///
        /// When using the zero activity in conjunction with activities of interest, 
        /// include the value ObnevioNotificationConnection.OverlappingActivities.Zero in newActivitySet.
        /// 
        /// When using a combination of spanning-set activities and activities of interest in newActivitySet, 
        /// you may optionally specify a nonzero value in newActivities. 
        /// However, that is redundant and unnecessary.
        /// 
        /// To avoid ambiguity when specifying activities of interest, specify zero in newActivities.
        /// <param name="subscriptionId">The ID of the subscription  in question.</param>
        /// <param name="newActivities">The value specifying the spanning-set of activities of interest.</param>
        /// <param name="newActivityVector">The value specifying the individual activities of interest.</param>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        public void ChangeSubscription(int subscriptionId,
           NotificationActivities newActivities,
           BitArray newActivityVector)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            NotificationSubscription current;
            // Only subscriptions created through this manager on the current connection are found,
            // because connecting and disconnecting clear the list.
            if (!subscriptions.TryGetValue(subscriptionId, out current))
            {
                throw new ArgumentException("This manager instance is not managing the referenced subscription.");
            }

            // An update is sent only when the spanning set changes or a vector is given. An
            // unchanged call with a null vector never reaches the server.
            if (current.Activities != newActivities || (newActivityVector != null))
            {
                // merge new values with write back old values
                uint activityValue = (uint)newActivities;
                if (newActivityVector != null)
                {
                    // Vector bits 0 to 28 are ORed into the same bit positions of the spanning-set
                    // value. For example, newActivities 0 with vector bits 0 and 3 set gives
                    // activityValue 9.
                    for (int activityValueIndex = 0; activityValueIndex < 29 &&
                        activityValueIndex < newActivityVector.Length; activityValueIndex++)
                    {
                        if (newActivityVector[activityValueIndex])
                        {
                            activityValue |= (uint)(1 << activityValueIndex);
                        }
                    }
                    // do the exception
                    if (newActivityVector.Length > 31 && newActivityVector[30] &&
                        newActivityVector[31])
                    {
                        // A long shift is cast to uint here. The int shifts above only reach bit
                        // 28, so they stay positive.
                        activityValue |= (uint)(1L << 29);
                    }
                }

                // send an UPDATE string with the new activities
                // (2 4 0 0)
                string subscriptionString = NotificationSubscription.GetUpdateSubscriptionString(((NotificationActivities)activityValue), newActivityVector);
                lrnpSession.UpdateChannel(current.Id, subscriptionString);

                // The merged value goes to the server, but the subscription keeps the unmerged
                // newActivities. The vector is cloned so that later changes to the caller's array
                // do not alter the stored state.
                current.Activities = newActivities;

                if (newActivityVector != null)
                {
                    current.ActivityVector = (BitArray)newActivityVector.Clone();
                }
            }
        }

        /// <summary>
        /// Change the activities on which a subscription listens for notifications.
        /// </summary>
        /// <param name="subscription">A subscription description of the subscription to be changed. 
        /// This must be one of the <b>NotificationSubscription</b> objects returned by
        /// previous calls to the Subscribe function.</param>
        /// <param name="newActivities">The value specifying the spanning-set of activities of interest.</param>
        /// <param name="newActivitySet">The value specifying the individual activities of interest.</param>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        public void ChangeSubscription(NotificationSubscription subscription,
            NotificationActivities newActivities,
            BitArray newActivitySet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            if (subscription == null)
            {
                throw new ArgumentNullException("subscription");
            }

            // This overload rejects None, and then checks the ID against the managed subscriptions
            // through the other overload.
            if (newActivities == NotificationActivities.None)
            {
                throw new ArgumentOutOfRangeException("newActivities", "The newActivities argument must not be 0.");
            }

            ChangeSubscription(subscription.Id, newActivities, newActivitySet);
        }

        /// <summary>
        /// Delete a subscription.
        /// </summary>
        /// <param name="subscription">A subscription description of the subscription which is to be removed. 
        /// This must be one of the <b>NotificationSubscription</b> objects returned by
        /// previous calls to the Subscribe function.</param>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        public void Unsubscribe(NotificationSubscription subscription)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            if (subscription == null)
            {
                throw new ArgumentNullException("subscription");
            }

            Unsubscribe(subscription.Id);
        }

        /// <summary>
        /// Delete a subscription.
        /// </summary>
        /// <param name="subscriptionId">The ID of the subscription which is to be removed. 
        /// This must be one of the subscription IDs belonging to the
        /// <b>NotificationSubscription</b> objects returned by
        /// previous calls to the Subscribe function.</param>
        /// <exception cref="NoConnectionException">This manager instance is not connected to a repository.</exception>
        public void Unsubscribe(int subscriptionId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // The subscription is removed locally before the channel is closed. An unknown ID
            // throws before anything is sent, and if CloseChannel throws, the subscription is
            // already gone from this manager.
            if (!subscriptions.Remove(subscriptionId))
            {
                throw new ArgumentException("This manager instance is not managing the referenced subscription.");
            }

            lrnpSession.CloseChannel(subscriptionId);
        }

        public void Shutdown()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Disconnect already returns early when not connected, so this check only skips the
            // trace it would write.
            if (IsConnected)
            {
                Disconnect();
            }
        }
    }
}
