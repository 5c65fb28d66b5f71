// Stand-in for the repository server: change notifications over the HTTP queue ("/+LF/notification").
// The first subscription (POST "subscriptionrequests") makes a queue for the session and answers its
// URL; later ones, changes ("subscribe" with a subscriptionid), removals ("unsubscribe") and
// "cancelwaits" go to the queue's URL. GET waits up to the Timeout header's seconds for
// notifications and answers them as a zero byte, their count (UInt32), then each one's subscription
// id (Int32), size (UInt32) and an ActivityMessage in protobuf (the schema Obnevio.RepositoryAccess reads: sequence
// number, time as a FILETIME, activity type, user SID, session id, and the entry's namespace details:
// path, id, parent id, type, UUID, destination path). DELETE removes the queue. The same
// subscriptions can be made over LRNP/1.1 on 127.0.0.1 (port: -lrnpport, else the NotificationsPort
// appSetting, else 5051): frames "TYPE channel message . sequence size\r\n<payload>END\r\n"; "HLO"
// with the session's token binds the connection to the session, MSG "start N <subscription>",
// "update N <activities>" and "close N" manage channel N's subscription ("<activities><* all |
// +path tree | =path entry>", then "flags=" and "avec=" lines), each answered RPY "OK" or ERR
// "<code> <message>"; a notification comes as MSG on its channel: "ACTMSG <channel> <the
// ActivityMessage in Base64>". Entries created, deleted, moved or renamed notify the subscriptions
// whose scope (all, a folder's tree, an entry) and activities take them in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Google.Protobuf;

namespace RepositoryServer
{
    public static class Notifications
    {
        public const int CreateEntry = 1, DeleteEntry = 2, MoveEntry = 4;

        private class Subscription
        {
            public int Id;
            public uint Mask;
            public string Scope;
            public int EntryId;
            public bool OtherSessionsOnly;
        }

        private class NotificationQueue
        {
            public int Id;
            public Session Session;
            public readonly List<Subscription> Subscriptions = new List<Subscription>();
            public readonly Queue<Tuple<int, byte[]>> Pending = new Queue<Tuple<int, byte[]>>();
            public bool Canceled;
            /// <summary>The LRNP connection the queue's notifications are sent on at once; null for an HTTP queue.</summary>
            public Stream Lrnp;
            public int NextMessage = 1;
        }

        private static readonly List<NotificationQueue> Queues = new List<NotificationQueue>();
        private static int nextQueueId = 1, nextSubscriptionId = 1;
        private static long sequenceNumber;

        public static void Handle(Context c, List<string> rest)
        {
            int id;
            NotificationQueue queue = null;
            if (rest.Count > 1)
            {
                queue = int.TryParse(rest[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? Queues.FirstOrDefault(q => q.Id == id) : null;
                if (queue == null || queue.Session != c.Session)
                    throw new ServerError(404, ServerError.NotFound, "No such notification queue.");
            }
            switch (c.Method)
            {
                case "POST":
                    XElement body = c.Xml().Root;
                    if (body.Name.LocalName == "cancelwaits")
                    {
                        if (queue != null)
                            queue.Canceled = true;
                        Monitor.PulseAll(Program.Store.Sync);
                        c.Send(204);
                        return;
                    }
                    bool created = queue == null;
                    if (created)
                        Queues.Add(queue = new NotificationQueue { Id = nextQueueId++, Session = c.Session });
                    XElement answer = new XElement(Ns.Cr + (created ? "notificationqueue" : "subscriptionchanges"), Ns.Declarations(),
                        created ? new XAttribute("url", "/+LF/notification/" + queue.Id.ToString(CultureInfo.InvariantCulture)) : null,
                        new XElement(Ns.Cr + "subscriptions", body.Elements().Select(request => Subscribe(c, queue, request))));
                    c.SendXml(200, answer);
                    return;
                case "GET":
                    if (queue == null)
                        throw new ServerError(400, ServerError.InvalidArgument, "A queue's URL is needed.");
                    Wait(c, queue);
                    return;
                case "DELETE":
                    if (queue == null)
                        throw new ServerError(400, ServerError.InvalidArgument, "A queue's URL is needed.");
                    Queues.Remove(queue);
                    Monitor.PulseAll(Program.Store.Sync);
                    c.Send(204);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        private static XElement Subscribe(Context c, NotificationQueue queue, XElement request)
        {
            Func<string, string> value = name => request.Elements().Where(x => x.Name.LocalName == name).Select(x => x.Value).FirstOrDefault();
            int id = (int?)request.Attribute("subscriptionid") ?? 0;
            Subscription subscription = queue.Subscriptions.FirstOrDefault(s => s.Id == id);
            if (request.Name.LocalName == "unsubscribe")
            {
                if (subscription == null)
                    throw new ServerError(404, ServerError.NotFound, "No such subscription.");
                queue.Subscriptions.Remove(subscription);
                return new XElement(Ns.Cr + "subscription", new XAttribute("subscriptionid", id), new XAttribute("removed", "T"));
            }
            if (subscription == null)
            {
                if (id != 0)
                    throw new ServerError(404, ServerError.NotFound, "No such subscription.");
                subscription = new Subscription { Id = nextSubscriptionId++, Scope = value("scope") ?? "all" };
                if (subscription.Scope != "all")
                {
                    Entry entry = Program.Store.Resolve((value("path") ?? "").Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).ToList());
                    if (entry == null)
                        throw new ServerError(404, ServerError.NotFound, "No entry at " + value("path") + ".");
                    Security.Demand(c.Session, entry, Security.Read);
                    subscription.EntryId = entry.Id;
                }
                subscription.OtherSessionsOnly = request.Descendants().Any(x => x.Name.LocalName == "OtherSessionsOnly");
                queue.Subscriptions.Add(subscription);
            }
            subscription.Mask = uint.Parse(value("activitymask") ?? "0", CultureInfo.InvariantCulture);
            return new XElement(Ns.Cr + "subscription", new XAttribute("subscriptionid", subscription.Id));
        }

        /// <summary>Waits (letting other requests run) until the queue has notifications, is canceled, or the time is up.</summary>
        private static void Wait(Context c, NotificationQueue queue)
        {
            int seconds = Math.Min(int.Parse(c.Header("Timeout") ?? "0", CultureInfo.InvariantCulture), 120);
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (queue.Pending.Count == 0 && !queue.Canceled && Queues.Contains(queue) && DateTime.UtcNow < until)
                Monitor.Wait(Program.Store.Sync, until - DateTime.UtcNow);
            queue.Canceled = false;
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body);
            writer.Write((byte)0);
            writer.Write((uint)queue.Pending.Count);
            while (queue.Pending.Count > 0)
            {
                Tuple<int, byte[]> notification = queue.Pending.Dequeue();
                writer.Write(notification.Item1);
                writer.Write((uint)notification.Item2.Length);
                writer.Write(notification.Item2);
            }
            c.Send(200, body.ToArray(), "application/octet-stream");
        }

        /// <summary>Tells the subscriptions that take it in of an entry's creation, deletion or move.</summary>
        public static void Publish(Context c, int activityType, Entry entry, string path, string destinationPath = null)
        {
            byte[] message = null;
            foreach (NotificationQueue queue in Queues)
            {
                foreach (Subscription subscription in queue.Subscriptions)
                {
                    if ((subscription.Mask & (1u << (activityType - 1))) == 0 || (subscription.OtherSessionsOnly && queue.Session == c.Session)
                        || subscription.Scope == "entry" && subscription.EntryId != entry.Id
                        || subscription.Scope == "children" && !InTree(subscription.EntryId, entry))
                        continue;
                    if (message == null)
                        message = Message(c, activityType, entry, path, destinationPath);
                    if (queue.Lrnp == null)
                        queue.Pending.Enqueue(Tuple.Create(subscription.Id, message));
                    else
                        WriteFrame(queue.Lrnp, "MSG", subscription.Id, queue.NextMessage++, "ACTMSG " + subscription.Id.ToString(CultureInfo.InvariantCulture)
                            + " " + Convert.ToBase64String(message) + "\r\n");
                }
            }
            if (message != null)
                Monitor.PulseAll(Program.Store.Sync);
        }

        #region LRNP

        /// <summary>Takes LRNP connections on the loopback address, each on its own thread; says so when the port is taken.</summary>
        public static void ListenLrnp(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("LRNP notifications off: port {0}: {1}", port, e.Message);
                return;
            }
            Console.WriteLine("LRNP notifications on 127.0.0.1:{0}", port);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private static void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            NotificationQueue queue = null;
            try
            {
                string type;
                int message;
                string payload;
                while (ReadFrame(stream, out type, out message, out payload))
                {
                    string reply;
                    bool refused = false;
                    lock (Program.Store.Sync)
                    {
                        try
                        {
                            reply = Command(ref queue, stream, type, payload);
                        }
                        catch (ServerError e)
                        {
                            refused = true;
                            reply = e.Code.ToString(CultureInfo.InvariantCulture) + " " + e.Message;
                        }
                    }
                    WriteFrame(stream, refused ? "ERR" : "RPY", 0, message, reply);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                lock (Program.Store.Sync)
                    Queues.Remove(queue);
                client.Close();
            }
        }

        private static string Command(ref NotificationQueue queue, Stream stream, string type, string payload)
        {
            if (type == "HLO")
            {
                string[] words = payload.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Session session;
                if (words.Length < 2 || !Program.Sessions.TryGetValue(words[1], out session))
                    throw new ServerError(401, ServerError.NotLoggedIn, "Not logged in.");
                Queues.Add(queue = new NotificationQueue { Id = nextQueueId++, Session = session, Lrnp = stream });
                return "OK";
            }
            if (queue == null)
                throw new ServerError(401, ServerError.NotLoggedIn, "No HLO yet.");
            string[] parts = payload.Split(new[] { ' ' }, 3);
            int channel = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
            Subscription subscription = queue.Subscriptions.FirstOrDefault(x => x.Id == channel);
            switch (parts[0])
            {
                case "start":
                    if (subscription != null || parts.Length < 3)
                        throw new ServerError(400, ServerError.InvalidArgument, "Channel " + channel.ToString(CultureInfo.InvariantCulture) + " is in use.");
                    subscription = new Subscription { Id = channel };
                    string line = parts[2].Split('\r', '\n')[0];
                    int digits = line.TakeWhile(char.IsDigit).Count();
                    char scope = digits < line.Length ? line[digits] : '*';
                    subscription.Scope = scope == '+' ? "children" : scope == '=' ? "entry" : "all";
                    if (subscription.Scope != "all")
                    {
                        List<string> segments = Program.Segments(line.Substring(digits + 1));
                        if (segments.Count > 0 && segments[0] == "lf")
                            segments.RemoveAt(0);
                        Entry entry = Program.Store.Resolve(Program.EntryNames(segments));
                        if (entry == null)
                            throw new ServerError(404, ServerError.NotFound, "No entry at " + line.Substring(digits + 1) + ".");
                        Security.Demand(queue.Session, entry, Security.Read);
                        subscription.EntryId = entry.Id;
                    }
                    subscription.OtherSessionsOnly = (int.Parse(Field(parts[2], "flags") ?? "0", CultureInfo.InvariantCulture) & 1) != 0;
                    subscription.Mask = Activities(parts[2]);
                    queue.Subscriptions.Add(subscription);
                    return "OK";
                case "update":
                    if (subscription == null || parts.Length < 3)
                        throw new ServerError(404, ServerError.NotFound, "No subscription on channel " + channel.ToString(CultureInfo.InvariantCulture) + ".");
                    subscription.Mask = Activities(parts[2]);
                    return "OK";
                case "close":
                    queue.Subscriptions.Remove(subscription);
                    return "OK";
            }
            throw new ServerError(400, ServerError.InvalidArgument, "Unknown command " + parts[0] + ".");
        }

        private static string Field(string subscription, string name)
        {
            return subscription.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.StartsWith(name + "=", StringComparison.Ordinal))
                .Select(l => l.Substring(name.Length + 1)).FirstOrDefault();
        }

        /// <summary>The activity mask leading the subscription, with activities 1 to 29 of the "avec" bit vector (hex, last byte first) added.</summary>
        private static uint Activities(string subscription)
        {
            uint mask = uint.Parse(new string(subscription.TakeWhile(char.IsDigit).ToArray()), CultureInfo.InvariantCulture);
            string vector = Field(subscription, "avec") ?? "";
            int count = vector.Length / 2;
            for (int bit = 0; bit < 29 && bit / 8 < count; bit++)
                if ((Convert.ToByte(vector.Substring((count - 1 - bit / 8) * 2, 2), 16) & (1 << (bit % 8))) != 0)
                    mask |= 1u << bit;
            return mask;
        }

        private static bool ReadFrame(Stream stream, out string type, out int message, out string payload)
        {
            type = null;
            message = 0;
            payload = null;
            StringBuilder header = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                header.Append((char)b);
            if (b < 0)
                return false;
            string[] fields = header.ToString().TrimEnd('\r').Split(' ');
            if (fields.Length < 6)
                throw new IOException("Bad LRNP frame header: " + header);
            type = fields[0];
            message = int.Parse(fields[2], CultureInfo.InvariantCulture);
            byte[] data = new byte[int.Parse(fields[5], CultureInfo.InvariantCulture) + 5];
            for (int read = 0, n; read < data.Length; read += n)
                if ((n = stream.Read(data, read, data.Length - read)) <= 0)
                    return false;
            payload = Encoding.ASCII.GetString(data, 0, data.Length - 5);
            return true;
        }

        private static void WriteFrame(Stream stream, string type, int channel, int message, string payload)
        {
            byte[] frame = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} . 0 {3}\r\n{4}END\r\n", type, channel, message,
                Encoding.ASCII.GetByteCount(payload), payload));
            lock (stream)
            {
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        #endregion

        private static bool InTree(int folderId, Entry entry)
        {
            for (Entry e = entry; e != null; e = e.Id == 1 ? null : Program.Store.Get(e.ParentId))
                if (e.Id == folderId)
                    return true;
            return false;
        }

        /// <summary>The ActivityMessage, written field by field in the protobuf wire format.</summary>
        private static byte[] Message(Context c, int activityType, Entry entry, string path, string destinationPath)
        {
            MemoryStream details = new MemoryStream();
            CodedOutputStream output = new CodedOutputStream(details);
            output.WriteTag(1, WireFormat.WireType.LengthDelimited);
            output.WriteString(path);
            output.WriteTag(2, WireFormat.WireType.Varint);
            output.WriteInt32(entry.Id);
            output.WriteTag(3, WireFormat.WireType.Varint);
            output.WriteInt32(entry.ParentId);
            output.WriteTag(4, WireFormat.WireType.Varint);
            output.WriteInt32(entry.Type);
            output.WriteTag(5, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(ByteString.CopyFrom(entry.Uuid.ToByteArray()));
            if (destinationPath != null)
            {
                output.WriteTag(11, WireFormat.WireType.LengthDelimited);
                output.WriteString(destinationPath);
            }
            output.Flush();

            MemoryStream message = new MemoryStream();
            output = new CodedOutputStream(message);
            output.WriteTag(1, WireFormat.WireType.Varint);
            output.WriteInt64(++sequenceNumber);
            output.WriteTag(2, WireFormat.WireType.Varint);
            output.WriteInt64(DateTime.UtcNow.ToFileTimeUtc());
            output.WriteTag(3, WireFormat.WireType.Varint);
            output.WriteInt32(activityType);
            output.WriteTag(4, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(ByteString.CopyFrom(Values.SidBytes(c.Session.Account.Sid)));
            output.WriteTag(5, WireFormat.WireType.Varint);
            output.WriteInt32(c.Session.Id);
            output.WriteTag(10, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(ByteString.CopyFrom(details.ToArray()));
            output.Flush();
            return message.ToArray();
        }
    }
}
