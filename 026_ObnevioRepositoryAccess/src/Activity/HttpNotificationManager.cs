/*
 * Keeps a client-side mirror of a server notification queue reached over HTTP. The first Subscribe
 * or StartExternalQueue call posts to the fixed notification endpoint; the server's reply supplies
 * the queue URL, and every later call goes to that URL. WaitForNotification long-polls the queue
 * and buffers each returned binary record in a local queue, while TryGetNotification only drains
 * that buffer. Each record is decoded into a Notification when it is dequeued. Disconnect deletes
 * the server queue and clears all local state; Unsubscribe calls it when the last subscription is
 * removed.
 */
using Google.Protobuf;
using Obnevio.HttpClient;
using ObnevioRepositoryAccessWcfClient.ORM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
    // A notification manager that uses HTTP(S).
    internal sealed class HttpNotificationManager
    {
        /// <summary>
        /// Largest payload accepted for a single record in a poll response; a record size of zero
        /// or above this makes ParseMessageData reject the whole response.
        /// </summary>
        private const int MaxPayloadSize = 65536;
        /// <summary>
        /// Upper bound, in seconds, for the Timeout header of one poll request, so a long or
        /// infinite wait is split into repeated polls of at most this length.
        /// </summary>
        private const int MaxWaitSeconds = 120;
        /// <summary>
        /// Position of the first of two adjacent activity-vector bits (30 and 31); when both are
        /// set, the mask also gets bit 29.
        /// </summary>
        private const int ColumnActivityIndex = 30;
        /// <summary>
        /// Endpoint used for subscribing only while no queue exists; after the first successful
        /// subscribe, queueUrl is used instead.
        /// </summary>
        private const string NasUrl = "/+LF/notification";

        /// <summary>
        /// Local record of the server's subscriptions, added only after the server confirms and
        /// searched linearly by Id.
        /// </summary>
        private List<NotificationSubscription> subscriptions;
        /// <summary>
        /// Raw notification records that have been received but not yet handed out, in arrival
        /// order.
        /// </summary>
        private Queue<NotificationData> notifications;
        /// <summary>
        /// Queue address returned by the server; null means no queue exists, and IsConnected
        /// depends on this alone.
        /// </summary>
        private string queueUrl;

        public bool IsConnected { get { return queueUrl != null; } }
        public ISession Session { get; private set; }
        public int ErrorCode { get { return 0; } }
        public string ErrorMessage { get { return ""; } }

        public void EnqueueNotifications()
        {

        }

        public int QueuedNotificationsCount { get { return notifications.Count; } }

        public IEnumerable<NotificationSubscription> Subscriptions { get { return subscriptions; } }
        public int SubscriptionCount { get { return subscriptions.Count; } }

        /// <summary>
        /// Undecoded record from a poll response; the protobuf payload is parsed only when it is
        /// dequeued, so a bad payload throws at that point rather than while polling.
        /// </summary>
        private struct NotificationData
        {
            public byte[] Payload;
            public int SubscriptionId;
        }

        /// <summary>
        /// Only sets up empty local state and sends no request, so the manager starts disconnected
        /// until a subscribe succeeds.
        /// </summary>
        public HttpNotificationManager(ISession session)
        {
            Session = session;
            subscriptions = new List<NotificationSubscription>();
            notifications = new Queue<NotificationData>();
        }

        public void Connect()
        {

        }

        /// <summary>
        /// Deletes the server queue with an HTTP DELETE and accepts 200 or 204. If the server
        /// returns an error, the exception leaves queueUrl and both lists as they were, so the
        /// manager still counts as connected.
        /// </summary>
        public void Disconnect()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                return;

            using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(queueUrl)))
            {
                request.Method = "DELETE";
                using (HttpResponse response = request.SendRequest())
                {
                    if (response.StatusCode != HttpStatusCode.NoContent && response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
                // Cleared only after a successful response, which is what turns IsConnected to
                // false.
                queueUrl = null;
            }
            subscriptions.Clear();
            notifications.Clear();
        }

        /// <summary>
        /// Searches only the local list and sends no request; returns null for an unknown id, but
        /// throws when there is no queue.
        /// </summary>
        public NotificationSubscription TryGetSubscription(int subscriptionId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                throw new NoConnectionException();

            foreach (NotificationSubscription subscription in subscriptions)
            {
                if (subscription.Id == subscriptionId)
                    return subscription;
            }

            return null;
        }

        /// <summary>
        /// Never contacts the server: it returns the oldest buffered record, or null when the
        /// buffer is empty even if the server holds more.
        /// </summary>
        [SecuritySafeCritical]
        public Notification TryGetNotification()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                throw new NoConnectionException();

            if (notifications.Count != 0)
            {
                NotificationData data = notifications.Dequeue();
                // Decodes the stored bytes as an ActivityMessage, then tags the result with the
                // subscription id taken from the record header.
                Notification notification = Notification.ParseFromMessage(ActivityMessage.Parser.ParseFrom(data.Payload));
                notification.SubscriptionId = data.SubscriptionId;
                return notification;
            }
            return null;
        }

        /// <summary>
        /// Expected layout, read little-endian by BinaryReader: a zero marker byte, a uint32 record
        /// count, then for each record an int32 subscription id, a uint32 size and that many
        /// payload bytes. Disposing the reader also disposes the response stream.
        /// </summary>
        private void ParseMessageData(Stream input)
        {
            using (BinaryReader reader = new BinaryReader(input))
            {
                if (reader.ReadByte() != 0)
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                // A count of zero is valid and adds nothing, which leaves WaitForNotification
                // polling again.
                uint count = reader.ReadUInt32();

                for (int i = 0; i < count; ++i)
                {
                    int subId = reader.ReadInt32();
                    uint payloadSize = reader.ReadUInt32();
                    // Checking the size before allocating keeps a corrupt length from requesting a
                    // huge buffer; for example, a size of 70000 is rejected.
                    if (payloadSize == 0 || payloadSize > MaxPayloadSize)
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                    var payload = new byte[payloadSize];
                    // A short read means the response ended in the middle of a record. Records
                    // queued before that point remain buffered even though an exception is thrown.
                    if (StreamUtil.SafeRead(reader, payload, 0, payload.Length) != payload.Length)
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                    notifications.Enqueue(new NotificationData { SubscriptionId = subId, Payload = payload });
                }
            }
        }

        /// <summary>
        /// seconds is -1 to wait without limit, or 0 and above for a deadline; anything below -1 is
        /// rejected. The loop sends at least one poll whenever the buffer is empty, even for 0.
        /// </summary>
        [SecuritySafeCritical]
        public Notification WaitForNotification(int seconds)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                throw new NoConnectionException();
            if (seconds < -1)
                throw new ArgumentOutOfRangeException("seconds");

            // For example, seconds = 300 gives a deadline 300 seconds from now, and -1 gives
            // DateTime.MaxValue, so the deadline check below never fires.
            DateTime expirationTime = (seconds >= 0) ? DateTime.UtcNow.AddSeconds(seconds) : DateTime.MaxValue;

            while (notifications.Count == 0)
            {
                using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(queueUrl)))
                {
                    int reqSeconds;
                    if (seconds >= 0)
                    {
                        // Remaining time is truncated to whole seconds, then clamped to 0..120.
                        // With 300 seconds left the first poll asks for 120, and with about 45
                        // left it asks for 45.
                        reqSeconds = (int)(expirationTime - DateTime.UtcNow).TotalSeconds;
                        if (reqSeconds > MaxWaitSeconds)
                            reqSeconds = MaxWaitSeconds;
                        else if (reqSeconds < 0)
                            reqSeconds = 0;
                    }
                    else
                        reqSeconds = MaxWaitSeconds;

                    request.Headers.Add("Timeout", XmlConvert.ToString(reqSeconds));
                    request.Method = "GET";

                    using (HttpResponse response = request.SendRequest())
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                            throw ProtocolUtil.DecodeError(response);

                        // A 200 response must carry a body, because an empty poll result still has
                        // the marker byte and a zero count.
                        if (response.ContentLength == 0)
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                        ParseMessageData(response.GetResponseStream());
                    }
                }

                // Stops after a poll once the deadline has passed; when records arrived, the while
                // condition ends the loop first.
                if (seconds >= 0 && DateTime.UtcNow > expirationTime)
                    break;
            }

            // Reached with an empty buffer only when the deadline expired, in which case null is
            // returned.
            if (notifications.Count != 0)
            {
                NotificationData data = notifications.Dequeue();
                Notification notification = Notification.ParseFromMessage(ActivityMessage.Parser.ParseFrom(data.Payload));
                notification.SubscriptionId = data.SubscriptionId;
                return notification;
            }

            return null;
        }

        /// <summary>
        /// Blocks until a record arrives, issuing polls of up to 120 seconds each.
        /// </summary>
        public Notification WaitForNotification()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return WaitForNotification(-1);
        }

        /// <summary>
        /// Reads queueUrl once and posts an empty cancelwaits document to it, which is meant to end
        /// a pending poll. A 404 counts as success, so cancelling a queue the server no longer has
        /// does not throw.
        /// </summary>
        public void CancelWait()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            string url = queueUrl;
            if (url == null)
                return;

            using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(url)))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                writer.WriteStartDocument();
                writer.WriteStartElement("cancelwaits");
                writer.WriteEndElement();
                writer.Close();

                using (HttpResponse response = request.SendRequest())
                {
                    if (response.StatusCode != HttpStatusCode.NoContent && response.StatusCode != HttpStatusCode.OK &&
                        response.StatusCode != HttpStatusCode.NotFound)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>
        /// Builds a subscription from the first subscription element inside the given element,
        /// using its subscriptionid attribute. Path and entry are left null and the scope is All
        /// until the caller overwrites them. Returns null when no such child exists.
        /// </summary>
        static NotificationSubscription ParseSubscriptionXml(XmlNode subscriptionsElement,
            NotificationActivities activities, NotificationSubscriptionOptions options)
        {
            if (subscriptionsElement.NodeType != XmlNodeType.Element)
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

            foreach (XmlNode subscriptionElement in ((XmlElement)subscriptionsElement).GetElementsByTagName("subscription", ActivityRecord.BasicNs))
            {
                int subscriptionId = XmlConvert.ToInt32(subscriptionElement.Attributes["subscriptionid"].Value);

                return new NotificationSubscription(null /*path*/, NotificationSubscriptionScope.All, options, activities, null /*entry*/)
                {
                    Id = subscriptionId
                };
            }
            return null;
        }

        /// <summary>
        /// Validates a subscribe reply and records the new subscription. Which root element is
        /// required depends on whether this reply created the queue.
        /// </summary>
        NotificationSubscription ProcessSubscribeResponse(NotificationSubscriptionSettings settings, HttpResponse response)
        {
            NotificationSubscriptionScope scope = settings.Scope;
            // A folder-tree subscription on the entry with Id 1 is recorded locally as All,
            // although the request itself was sent with scope "children" and that entry's path.
            if ((scope == NotificationSubscriptionScope.FolderTree) && (settings.Entry.Id == 1))
                scope = NotificationSubscriptionScope.All;

            if (response.StatusCode != HttpStatusCode.OK)
                throw ProtocolUtil.DecodeError(response);

            if (response.ContentLength == 0)
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

            XmlDocument document = new XmlDocument();
            document.Load(response.GetResponseStream());

            // The first reply must be notificationqueue, and its url attribute becomes the queue
            // address, so IsConnected is true from here on. Later replies must be
            // subscriptionchanges.
            if (queueUrl == null)
            {
                if (document.DocumentElement.LocalName != "notificationqueue")
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                queueUrl = document.DocumentElement.Attributes["url"].Value;
            }
            else
            {
                if (document.DocumentElement.LocalName != "subscriptionchanges")
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }

            XmlNodeList subscriptionsList = document.GetElementsByTagName("subscriptions", ActivityRecord.BasicNs);

            XmlNode subscriptionsElement = subscriptionsList[0];
            NotificationSubscription subscription = ParseSubscriptionXml(subscriptionsElement, settings.Activities, settings.Options);
            if (subscription == null)
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

            subscription.Scope = scope;
            // Entry and path are stored only for the entry and folder-tree scopes; an All
            // subscription keeps the nulls set when it was parsed.
            if (scope != NotificationSubscriptionScope.All)
            {
                subscription.EntryObject = settings.Entry;
                subscription.EntryPath = settings.Entry.Path;
            }

            subscriptions.Add(subscription);
            return subscription;
        }

        /// <summary>
        /// Leaves subscriptionrequests and subscribe open so that StartExternalQueue can nest its
        /// externalqueue element inside subscribe; closing the writer ends them.
        /// </summary>
        static void WriteSubscriptionXml(XmlWriter writer, NotificationSubscriptionSettings settings)
        {
            writer.WriteStartElement("subscriptionrequests");
            writer.WriteStartElement("subscribe");

            NotificationSubscriptionScope scope = settings.Scope;
            if (scope == NotificationSubscriptionScope.All)
                writer.WriteElementString("scope", "all");
            else if (scope == NotificationSubscriptionScope.FolderTree)
            {
                writer.WriteElementString("scope", "children");
                writer.WriteElementString("path", ProtocolUtil.ToProtocolPath(settings.Entry.Path));
            }
            else
            {
                writer.WriteElementString("scope", "entry");
                writer.WriteElementString("path", ProtocolUtil.ToProtocolPath(settings.Entry.Path));
            }

            // Bits 0 through 28 of the activity vector are ORed into the flag mask. The column
            // check that follows reads bits 30 and 31, so the vector needs at least 32 bits or the
            // BitArray indexer throws.
            uint mask = (uint)settings.Activities;
            for (int i = 0; i < 29 && i < settings.ActivityVector.Length; ++i)
            {
                if (settings.ActivityVector[i])
                    mask |= (uint)(1 << i);
            }

            // If the client is asking for all column changes,
            // add the pseudo activity as well.
            if (settings.ActivityVector[ColumnActivityIndex] &&
                settings.ActivityVector[ColumnActivityIndex + 1])
            {
                // Sets bit 29, since 1 << (30 - 1) equals 0x20000000.
                mask |= (uint)(1 << (30 - 1));
            }

            writer.WriteElementString("activitymask", XmlConvert.ToString(mask));

            // BitArray.CopyTo packs bit 0 into the lowest bit of byte 0. A 32-bit vector fills 4
            // bytes, and a 33-bit one fills 5.
            var bytes = new byte[(settings.ActivityVector.Length + 7) / 8];
            settings.ActivityVector.CopyTo(bytes, 0);

            var chars = new char[bytes.Length * 2];
            // Bytes are written last to first, high nibble then low, so the hex reads most
            // significant first. For example, bits 0 and 9 set give bytes 01 02 00 00 and the text
            // 00000201.
            for (int i = bytes.Length - 1, char_index = 0; i >= 0; --i)
            {
                chars[char_index++] = "0123456789ABCDEF"[bytes[i] >> 4];
                chars[char_index++] = "0123456789ABCDEF"[bytes[i] & 0x0f];
            }
            writer.WriteStartElement("activityvector");
            writer.WriteString(new string(chars));
            writer.WriteEndElement();

            // The options element is written only when some option flag is set, and it holds only
            // the two flags checked here.
            if (settings.Options != 0)
            {
                writer.WriteStartElement("options");
                if ((settings.Options & NotificationSubscriptionOptions.OtherSessionsOnly) != 0)
                {
                    writer.WriteStartElement("OtherSessionsOnly");
                    writer.WriteEndElement();
                }
                if ((settings.Options & NotificationSubscriptionOptions.IndexedEntriesOnly) != 0)
                {
                    writer.WriteStartElement("IndexedEntriesOnly");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Posts to the fixed endpoint when no queue exists and to the queue otherwise, then
        /// records the subscription from the reply. The writer is closed before SendRequest so the
        /// body is complete and all open elements are ended.
        /// </summary>
        public NotificationSubscription Subscribe(NotificationSubscriptionSettings settings)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(queueUrl ?? NasUrl)))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                writer.WriteStartDocument();

                WriteSubscriptionXml(writer, settings);
                writer.Close();

                using (HttpResponse response = request.SendRequest())
                {
                    return ProcessSubscribeResponse(settings, response);
                }
            }
        }

        /// <summary>
        /// Like Subscribe, but adds an externalqueue element inside subscribe, naming the queuing
        /// system, the queue path and optional application data.
        /// </summary>
        public NotificationSubscription StartExternalQueue(NotificationSubscriptionSettings subSettings,
            ExternalQueueSettings queueSettings)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(queueUrl ?? NasUrl)))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                writer.WriteStartDocument();

                WriteSubscriptionXml(writer, subSettings);

                writer.WriteStartElement("externalqueue");

                string queueType;
                switch (queueSettings.QueuingSystem)
                {
                    case QueuingSystem.Msmq:
                        queueType = "msmq";
                        break;
                    case QueuingSystem.AwsSqs:
                        queueType = "sqs";
                        break;
                    case QueuingSystem.RabbitMQ:
                        queueType = "rabbitmq";
                        break;
                    default:
                        // Thrown after the request body has been partly written but before
                        // anything is sent, so no subscription is created on the server or
                        // locally.
                        throw new ArgumentException("Unsupported queuing system.");
                }

                writer.WriteAttributeString("queuetype", queueType);
                writer.WriteElementString("queuepath", queueSettings.QueuePath);

                // Application data is sent as Base64, and only when it holds at least one byte.
                if (queueSettings.ApplicationData != null && queueSettings.ApplicationData.Length != 0)
                    writer.WriteElementString("appdata", Convert.ToBase64String(queueSettings.ApplicationData));

                writer.WriteEndElement();

                writer.Close();

                using (HttpResponse response = request.SendRequest())
                {
                    return ProcessSubscribeResponse(subSettings, response);
                }
            }
        }

        /// <summary>
        /// Changes the activities of a known subscription. A request is sent only when the mask
        /// differs or a new activity vector is given. The local Activities value is updated only
        /// after the server answers with subscriptionchanges, and the vector itself is not kept
        /// locally.
        /// </summary>
        public void ChangeSubscription(int subscriptionId, NotificationActivities newActivities,
            System.Collections.BitArray newActivitySet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                throw new NoConnectionException();

            if (newActivities == 0)
                throw new ArgumentOutOfRangeException("newActivities",
                    "The newActivities argument must not be 0.");

            NotificationSubscription subscription = null;
            for (int i = 0; i < subscriptions.Count; ++i)
            {
                if (subscriptions[i].Id == subscriptionId)
                {
                    subscription = subscriptions[i];
                    break;
                }
            }

            if (subscription == null)
                throw new ArgumentException("The subscription ID is not recognized.", "subscriptionId");

            if (subscription.Activities != newActivities || newActivitySet != null)
            {
                using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(queueUrl)))
                {
                    request.Method = "POST";
                    request.ContentType = "application/xml; charset=\"utf-8\"";

                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                    writer.WriteStartDocument();

                    writer.WriteStartElement("subscriptionrequests");
                    writer.WriteStartElement("subscribe");
                    writer.WriteAttributeString("subscriptionid", XmlConvert.ToString(subscriptionId));

                    // The mask is derived from the flags and the vector in the same way as in
                    // WriteSubscriptionXml, including bit 29 for the column pair.
                    uint mask = (uint)newActivities;
                    if (newActivitySet != null)
                    {
                        for (int i = 0; i < 29 && i < newActivitySet.Length; ++i)
                        {
                            if (newActivitySet[i])
                                mask |= (uint)(1 << i);
                        }

                        // If the client is asking for all column changes,
                        // add the pseudo activity as well.
                        if (newActivitySet[ColumnActivityIndex] &&
                            newActivitySet[ColumnActivityIndex + 1])
                        {
                            mask |= (uint)(1 << (30 - 1));
                        }

                        writer.WriteElementString("activitymask", XmlConvert.ToString(mask));

                        var bytes = new byte[(newActivitySet.Length + 7) / 8];
                        newActivitySet.CopyTo(bytes, 0);

                        var chars = new char[bytes.Length * 2];
                        for (int i = bytes.Length - 1, char_index = 0; i >= 0; --i)
                        {
                            chars[char_index++] = "0123456789ABCDEF"[bytes[i] >> 4];
                            chars[char_index++] = "0123456789ABCDEF"[bytes[i] & 0x0f];
                        }
                        writer.WriteStartElement("activityvector");
                        writer.WriteString(new string(chars));
                        writer.WriteEndElement();
                    }
                    writer.WriteElementString("activitymask", XmlConvert.ToString(mask));
                    writer.Close();

                    using (HttpResponse response = request.SendRequest())
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                            throw ProtocolUtil.DecodeError(response);

                        if (response.ContentLength == 0)
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                        XmlDocument document = new XmlDocument();
                        document.Load(response.GetResponseStream());

                        if (document.DocumentElement.LocalName != "subscriptionchanges")
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        subscription.Activities = newActivities;
                    }
                }
            }
        }

        /// <summary>
        /// Checks only for null and zero activities here; the id lookup and the connection check
        /// happen in the id-based overload.
        /// </summary>
        public void ChangeSubscription(NotificationSubscription subscription, NotificationActivities newActivities,
            System.Collections.BitArray newActivitySet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (subscription == null)
                throw new ArgumentNullException("subscription");
            if (newActivities == 0)
                throw new ArgumentOutOfRangeException("newActivities",
                    "The newActivities argument must not be 0.");
            ChangeSubscription(subscription.Id, newActivities, newActivitySet);
        }

        public void Unsubscribe(NotificationSubscription subscription)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (subscription == null)
                throw new ArgumentNullException("subscription");
            Unsubscribe(subscription.Id);
        }

        /// <summary>
        /// Removes one subscription. When it is the only one left, the whole queue is deleted
        /// through Disconnect, which also clears both local lists and any buffered notifications.
        /// Otherwise an unsubscribe request is posted.
        /// </summary>
        public void Unsubscribe(int subscriptionId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                throw new NoConnectionException();

            NotificationSubscription subscription = null;
            int index = 0;
            for (; index < subscriptions.Count; ++index)
            {
                if (subscriptions[index].Id == subscriptionId)
                {
                    subscription = subscriptions[index];
                    break;
                }
            }

            if (subscription == null)
                throw new ArgumentException("The subscription ID is not recognized.", "subscriptionId");

            if (subscriptions.Count == 1)
                Disconnect();
            else
            {
                using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(queueUrl)))
                {
                    request.Method = "POST";
                    request.ContentType = "application/xml; charset=\"utf-8\"";

                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                    writer.WriteStartDocument();
                    writer.WriteStartElement("subscriptionrequests");
                    writer.WriteStartElement("unsubscribe");
                    writer.WriteAttributeString("subscriptionid", XmlConvert.ToString(subscriptionId));
                    writer.Close();

                    using (HttpResponse response = request.SendRequest())
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                            throw ProtocolUtil.DecodeError(response);

                        if (response.ContentLength == 0)
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                        XmlDocument document = new XmlDocument();
                        document.Load(response.GetResponseStream());

                        if (document.DocumentElement.LocalName != "subscriptionchanges")
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        // The found index stays valid because the list is changed only after the
                        // server confirms the removal.
                        subscriptions.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the server queue if one exists; when there is no queue, Disconnect returns
        /// without sending a request.
        /// </summary>
        public void Shutdown()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Disconnect();
        }
    }
}
