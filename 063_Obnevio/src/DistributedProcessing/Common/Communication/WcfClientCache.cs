using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.Communication
{
    /// <summary>
    /// Pool of open WCF channels to one endpoint. A channel is checked out for one call and
    /// checked in afterwards; faulted channels are dropped, and at most maxNumClients idle channels
    /// are kept.
    /// </summary>
    public abstract class WcfClientCache<T> where T : class
    {
        private readonly object dataLock = new object();
        /// <summary>
        /// Idle channels are kept in check-in order, oldest first. Checkout takes the newest from
        /// the end, and cleanup trims the oldest from the front.
        /// </summary>
        private readonly LinkedList<KeyValuePair<T, DateTime>> idleClients = new LinkedList<KeyValuePair<T, DateTime>>();
        private ChannelFactory<T> channelFactory;

        protected WcfClientCache(int maxNumClients)
        {
            this.MaxNumClients = maxNumClients;
        }

        public int MaxNumClients { get; set; }

        protected abstract ChannelFactory<T> CreateChannelFactory();

        public T CheckOutClient()
        {
            ChannelFactory<T> factory;
            lock (this.dataLock)
            {
                // Pooled channels that are no longer Opened are aborted and skipped until an open
                // one is found.
                while (this.idleClients.Count > 0)
                {
                    T client = this.idleClients.Last.Value.Key;
                    this.idleClients.RemoveLast();
                    if (((ICommunicationObject)client).State == CommunicationState.Opened)
                    {
                        return client;
                    }
                    Abort(client);
                }

                // The factory is created lazily under the lock and is shared until ResetCache
                // drops it.
                if (this.channelFactory == null)
                {
                    this.channelFactory = this.CreateChannelFactory();
                }
                factory = this.channelFactory;
            }

            // The channel is created and opened outside the lock so a slow open does not block
            // other callers. If Open throws, nothing is pooled.
            T newClient = factory.CreateChannel();
            ((ICommunicationObject)newClient).Open();
            return newClient;
        }

        public void CheckInClient(T client)
        {
            if (client == null)
            {
                return;
            }

            lock (this.dataLock)
            {
                // Only Opened channels are kept, up to MaxNumClients. With a limit of 2 and two
                // idle channels, a third check-in is closed. A limit of 0 or less pools nothing.
                if (((ICommunicationObject)client).State == CommunicationState.Opened && this.idleClients.Count < this.MaxNumClients)
                {
                    this.idleClients.AddLast(new KeyValuePair<T, DateTime>(client, DateTime.Now));
                    return;
                }
            }
            Close(client);
        }

        /// <summary>
        /// Closes the channels idle for longer than the timeout; returns how many stay pooled.
        /// </summary>
        public int CleanupUnusedClients(TimeSpan timeout)
        {
            List<T> expired = new List<T>();
            int remaining;
            lock (this.dataLock)
            {
                // The loop stops at the first channel that has not expired, because every later
                // channel was checked in later.
                while (this.idleClients.Count > 0 && DateTime.Now - this.idleClients.First.Value.Value > timeout)
                {
                    expired.Add(this.idleClients.First.Value.Key);
                    this.idleClients.RemoveFirst();
                }
                remaining = this.idleClients.Count;
            }
            // Channels are closed outside the lock, since Close may wait on the remote side.
            foreach (T client in expired)
            {
                Close(client);
            }
            return remaining;
        }

        /// <summary>
        /// Drops every pooled channel and the factory, so the next checkout builds them anew.
        /// </summary>
        public void ResetCache()
        {
            // Checked-out channels are not touched here. On check-in, they are pooled again if
            // they are still Opened.
            List<T> clients = new List<T>();
            ChannelFactory<T> factory;
            lock (this.dataLock)
            {
                foreach (KeyValuePair<T, DateTime> pair in this.idleClients)
                {
                    clients.Add(pair.Key);
                }
                this.idleClients.Clear();
                factory = this.channelFactory;
                this.channelFactory = null;
            }
            foreach (T client in clients)
            {
                Close(client);
            }
            if (factory != null)
            {
                factory.Abort();
            }
        }

        private static void Close(T client)
        {
            ICommunicationObject communicationObject = (ICommunicationObject)client;
            try
            {
                // A graceful Close is attempted only on an Opened channel. If the channel is in
                // any other state, or Close throws, it is aborted.
                if (communicationObject.State == CommunicationState.Opened)
                {
                    communicationObject.Close();
                    return;
                }
            }
            catch (Exception)
            {
            }
            communicationObject.Abort();
        }

        private static void Abort(T client)
        {
            ((ICommunicationObject)client).Abort();
        }
    }
}
