using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Per-channel receive queue. Frames are inserted at index 0 and taken from the end, so
    /// DequeueFrame returns them oldest first.
    /// </summary>
    internal sealed class LrnpChannel: IDisposable
    {
        /// <summary>
        /// This list also serves as the lock object for every queue operation, so count, insert and
        /// remove never interleave across threads.
        /// </summary>
        List<LrnpFrame> rcvQueue = new List<LrnpFrame>(16);

        public LrnpSession Session { get; private set; }
        public bool IsConnected { get; internal set; }
        public int ChannelId { get; private set; }

        public LrnpChannel(LrnpSession session, int channelId)
        {
            this.Session = session;
            this.ChannelId = channelId;
            this.IsConnected = true;
        }

        /// <summary>
        /// Close the channel
        /// </summary>
        public void Close()
        {
            // The session is asked to close the channel first. IsConnected is then cleared even
            // when there is no session.
            if (Session != null)
            {
                Session.CloseChannel(ChannelId);
            }
            IsConnected = false;
        }

        /// <summary>
        /// Get number of frames in receive queue
        /// </summary>
        /// <returns></returns>
        public int GetQueuedFrameCount()
        {
            lock (rcvQueue)
            {
                return this.rcvQueue.Count;
            }
        }

        /// <summary>
        /// Enqueue a frame to receive queue
        /// </summary>
        /// <param name="frame"></param>
        public void EnqueueFrame(LrnpFrame frame)
        {
            lock (rcvQueue)
            {
                // Inserting at the front shifts every queued frame. That keeps the oldest frame at
                // the end for a cheap removal.
                rcvQueue.Insert(0, frame);
            }
        }

        /// <summary>
        /// Extract a frame from the receive queue
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public bool DequeueFrame(out LrnpFrame frame)
        {
            frame = null;
            lock (rcvQueue)
            {
                if (rcvQueue.Count == 0)
                {
                    return false;
                }
                // The last element is the oldest frame, given the front-insert order in
                // EnqueueFrame.
                frame = rcvQueue[rcvQueue.Count - 1];
                rcvQueue.Remove(frame);
                return true;
            }
        }

        /// <summary>
        /// Find the frame with specified message number on receive queue
        /// </summary>
        /// <param name="messageNo"></param>
        /// <param name="frame"></param>
        /// <returns></returns>
        public bool FindMessage(int messageNo, out LrnpFrame frame)
        {
            frame = null;
            lock (rcvQueue)
            {
                if (rcvQueue.Count == 0)
                {
                    return false;
                }
                // The scan runs from newest to oldest, so with duplicate message numbers the most
                // recently queued frame is the one taken.
                foreach (LrnpFrame f in rcvQueue)
                {
                    if (f.MessageNumber == messageNo)
                    {
                        frame = f;
                        // Removing inside the foreach is allowed only because the method returns
                        // at once, before the enumerator advances again.
                        rcvQueue.Remove(frame);
                        return true;
                    }
                }
            }
            return false;
        }

        void IDisposable.Dispose()
        {
            this.Close();
        }
    }
}
