using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// An LRNP session with the repository server's notification port: the greeting that binds it
    /// to a repository session, and one channel per subscription.
    /// </summary>
    /// <remarks>
    /// All commands go on channel 0 as MSG frames and are answered by an RPY (or ERR, whose payload
    /// is "code message") with the same message number: the greeting is an HLO frame whose payload
    /// is "LRNP/1.1 {session token}"; "start {channel} {subscription}", "update {channel}
    /// {subscription}" and "close {channel}" manage channels. Notifications arrive as frames on
    /// their channel.
    /// </remarks>
    internal sealed class LrnpSession
    {
        private readonly Dictionary<int, LrnpChannel> channels = new Dictionary<int, LrnpChannel>();
        private readonly List<LrnpFrame> pending = new List<LrnpFrame>();
        private LrnpConnection connection;
        private int nextChannel = 1;
        private int nextMessage = 1;
        private uint sequence;

        public LrnpSession(ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            Session = session;
        }

        public ISession Session { get; private set; }

        public bool IsConnected { get; private set; }

        /// <summary>Code of the last error the server reported; 0 when none.</summary>
        public int ErrorCode { get; private set; }

        public string ErrorMessage { get; private set; }

        public void Connect()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Session s = (Session)Session;
            int port = Session.Repository.NotificationsPort > 0 ? Session.Repository.NotificationsPort : ProtocolUtil.DEFAULT_NOTIFICATION_PORT;
            string thumbprint = string.Empty;
            if (Session.IsSecure && Session.ServerCertificateInfo != null)
                thumbprint = Session.ServerCertificateInfo.Thumbprint;
            connection = new LrnpConnection();
            connection.Connect(Session.Repository.ServerName, port, thumbprint);
            LrnpFrame reply = Command(MessageType.HLO, ProtocolUtil.LRNP_VERSION + " " + (s.SessionToken ?? string.Empty));
            IsConnected = reply != null;
        }

        /// <summary>Sends a command on channel 0 and waits for its answer; an ERR answer is thrown.</summary>
        private LrnpFrame Command(MessageType type, string payload)
        {
            if (connection == null)
                throw new NotificationException("The notification session is not connected.");
            int messageNo = nextMessage++;
            LrnpFrame frame = new LrnpFrame(type, 0, messageNo, sequence, false, payload);
            byte[] bytes = frame.ToByteArray();
            connection.Send(bytes);
            sequence += (uint)Encoding.ASCII.GetByteCount(payload);
            while (true)
            {
                if (!connection.WaitForData(ProtocolUtil.LOGIN_TIMEOUT * 1000))
                    throw new NotificationException("The server did not answer the notification command.");
                LrnpFrame answer;
                if (!LrnpFrame.FromConnection(connection, out answer))
                {
                    IsConnected = false;
                    throw new NotificationException("The notification connection was closed.");
                }
                if (answer.ChannelNumber != 0 || answer.MessageNumber != messageNo)
                {
                    Queue(answer);
                    continue;
                }
                if (answer.Type == MessageType.ERR)
                {
                    string text = answer.Payload == null ? string.Empty : Encoding.UTF8.GetString(answer.Payload).Trim();
                    int space = text.IndexOf(' ');
                    int code;
                    ErrorCode = int.TryParse(space < 0 ? text : text.Substring(0, space), NumberStyles.Integer, CultureInfo.InvariantCulture, out code) ? code : -1;
                    ErrorMessage = space < 0 ? text : text.Substring(space + 1);
                    throw new NotificationException(ErrorMessage);
                }
                return answer;
            }
        }

        private void Queue(LrnpFrame frame)
        {
            LrnpChannel channel;
            lock (channels)
            {
                if (channels.TryGetValue(frame.ChannelNumber, out channel))
                {
                    channel.EnqueueFrame(frame);
                    return;
                }
            }
            lock (pending)
                pending.Add(frame);
        }

        public LrnpChannel CreateNewChannel(string subscription)
        {
            int id = nextChannel++;
            Command(MessageType.MSG, "start " + id.ToString(CultureInfo.InvariantCulture) + " " + subscription);
            LrnpChannel channel = new LrnpChannel(this, id);
            lock (channels)
                channels[id] = channel;
            return channel;
        }

        public void UpdateChannel(int channelId, string subscription)
        {
            Command(MessageType.MSG, "update " + channelId.ToString(CultureInfo.InvariantCulture) + " " + subscription);
        }

        public void CloseChannel(int channelId)
        {
            bool known;
            lock (channels)
                known = channels.Remove(channelId);
            if (known && IsConnected)
                Command(MessageType.MSG, "close " + channelId.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Reads every frame that has already arrived into the queues of its channel.</summary>
        public void EnqueueNotifications()
        {
            LrnpFrame frame;
            while (connection != null && connection.WaitForData(0) && LrnpFrame.FromConnection(connection, out frame))
                Queue(frame);
        }

        public int GetQueuedFrameCount()
        {
            int count;
            lock (pending)
                count = pending.Count;
            lock (channels)
            {
                foreach (LrnpChannel channel in channels.Values)
                    count += channel.GetQueuedFrameCount();
            }
            return count;
        }

        /// <summary>
        /// The oldest queued frame, else the next frame to arrive within <paramref name="milliseconds"/>;
        /// null when none came (or the wait was cancelled).
        /// </summary>
        public LrnpFrame WaitForMessage(int milliseconds)
        {
            lock (pending)
            {
                if (pending.Count > 0)
                {
                    LrnpFrame first = pending[0];
                    pending.RemoveAt(0);
                    return first;
                }
            }
            lock (channels)
            {
                foreach (LrnpChannel channel in channels.Values)
                {
                    LrnpFrame queued;
                    if (channel.DequeueFrame(out queued))
                        return queued;
                }
            }
            if (connection == null || !connection.WaitForData(milliseconds))
                return null;
            LrnpFrame frame;
            if (!LrnpFrame.FromConnection(connection, out frame))
            {
                IsConnected = false;
                return null;
            }
            return frame;
        }

        public void CancelWait()
        {
            if (connection != null)
                connection.CancelWait();
        }

        public void Close()
        {
            lock (channels)
                channels.Clear();
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
            IsConnected = false;
        }
    }

    /// <summary>
    /// The TLS stream of an LRNP connection; it tells whether received data is waiting.
    /// </summary>
    internal sealed class LrnpSslStream : SslStream
    {
        private readonly NetworkStream network;

        public LrnpSslStream(NetworkStream innerStream, bool leaveInnerStreamOpen, RemoteCertificateValidationCallback validation)
            : base(innerStream, leaveInnerStreamOpen, validation)
        {
            network = innerStream;
        }

        /// <summary>Whether the network has data waiting to be read.</summary>
        public bool DataAvailable
        {
            get { return network.DataAvailable; }
        }
    }
}
