/*
 * Pool of client objects for one node address, bounded by MaxNumClients. Take hands out an idle
 * client, or creates one when below the limit, and otherwise blocks until a client is returned
 * through Add. One timestamp per counted client, oldest first, lets CleanupUnusedClients dispose
 * idle clients past a timeout. The counters and timestamps change under dataLock, while client
 * creation and blocking waits happen outside it. The three delegates must be assigned before use.
 */
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Worker;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.DistributedProcessing.Common.Communication
{
    internal class SingleHostClientCache<T> where T : class
    {
        BlockingCollection<T> clients = new BlockingCollection<T>();
        /// <summary>
        /// One entry per client counted in numClients, with index 0 the oldest.
        /// </summary>
        List<DateTime> timesClientsWereLastUsed = new List<DateTime>();
        Object dataLock = new Object();
        /// <summary>
        /// Counts clients created and not yet disposed, including checked-out ones.
        /// </summary>
        int numClients;
        NodeAddress nodeAddress;
        int numClientsCheckedOut;

        public EnsureClientIsOpenDelegate<T> EnsureClientIsOpen;
        public DisposeClientDelegate<T> DisposeClient;
        public CreateClientDelegate<T> CreateClient;
        public int MaxNumClients { get; set; }

        public SingleHostClientCache(NodeAddress nodeAddress, int maxNumClients)
        {
            this.nodeAddress = nodeAddress;
            MaxNumClients = maxNumClients;
        }

        /// <summary>
        /// Counts the caller as checked out first. On any failure, the count is undone, and a
        /// client that was already taken is dropped from the totals.
        /// </summary>
        public T Take()
        {
            lock( dataLock )
            {
                numClientsCheckedOut++;
            }

            T client = default(T);
            try
            {
                if( clients.TryTake( out client ) )
                {
                    return EnsureClientIsOpen( client, nodeAddress );
                }

                //we couldnt take, we will have to try to add.
                TryIncreaseCapacity( 1 );
                // Blocks when MaxNumClients is reached, until another caller returns a client.
                client = clients.Take();
                return EnsureClientIsOpen( client, nodeAddress );
            }
            catch
            {
                lock( dataLock )
                {
                    numClientsCheckedOut--;
                    if( client != null )
                    {
                        numClients--;
                        timesClientsWereLastUsed.RemoveAt( 0 );
                    }
                }
                throw;
            }
        }

        //assuming that the client is open
        public void Add( T client )
        {
            clients.Add( client );
            lock( dataLock )
            {
                // Replacing the oldest stamp with now keeps one entry per client while recording
                // the return time.
                timesClientsWereLastUsed.RemoveAt( 0 ); //remove the oldest time
                timesClientsWereLastUsed.Add( DateTime.Now );
                numClientsCheckedOut--;
            }
        }

        /// <summary>
        /// Returns the number of clients remaining after cleanup. Example: 3 clients, 1 checked
        /// out, stamps 10, 1 and 0 minutes old, timeout 5 minutes: one is disposed and 2 is
        /// returned.
        /// </summary>
        public int CleanupUnusedClients( TimeSpan timeout )
        {
            int numClientsAdded = 0;
            lock( dataLock )
            {
                var numClientsPresentNotInUse = numClients - numClientsCheckedOut;
                if( numClientsPresentNotInUse < 0 )
                {
                    numClientsPresentNotInUse = 0;
                }

                for( int i = 0; i < numClientsPresentNotInUse; i++ )
                {
                    if( DateTime.Now - timesClientsWereLastUsed[0] > timeout )
                    {
                        timesClientsWereLastUsed.RemoveAt(0);
                        numClients--;
                        // A default BlockingCollection is first-in first-out, so this takes the
                        // client that has waited longest.
                        T client = clients.Take();
                        DisposeClient( client );
                    }
                }
                numClientsAdded = numClients;
            }
            return numClientsAdded;

        }

        #region private methods

        //try to increase the number by as much as numClientsToIncreaseBy,
        //but not beyond MaxNumClients
        private void TryIncreaseCapacity( int numClientsToIncreaseBy )
        {
            int actualNumClientsToIncreaseBy = 0;
            // Capacity is reserved under the lock before creating clients outside it, so
            // concurrent callers cannot exceed MaxNumClients.
            lock( dataLock )
            {
                actualNumClientsToIncreaseBy = Math.Min( numClientsToIncreaseBy, MaxNumClients - numClients );
                if( actualNumClientsToIncreaseBy < 0 )
                {
                    actualNumClientsToIncreaseBy = 0;
                }
                numClients += actualNumClientsToIncreaseBy;
                for( int i = 0; i < actualNumClientsToIncreaseBy; i++ )
                {
                    timesClientsWereLastUsed.Add( DateTime.Now );
                }
            }
            for( int i = 0; i < actualNumClientsToIncreaseBy; i++ )
            {
                T client;
                try
                {
                    client = CreateClient( nodeAddress );
                }
                catch
                {
                    // Releases the reservations for clients not created: reserving 3 and failing
                    // when i is 1 releases 2 and drops the 2 newest stamps.
                    int numNotCreated = actualNumClientsToIncreaseBy - i;
                    lock( dataLock )
                    {
                        numClients -= numNotCreated;
                        timesClientsWereLastUsed.RemoveRange( timesClientsWereLastUsed.Count - numNotCreated, numNotCreated );
                    }
                    throw;
                }
                clients.Add( client );
            }
        }

        /// <summary>
        /// Lowers the count and drops the oldest stamps under the lock, then takes and disposes
        /// that many clients, blocking if they are checked out.
        /// </summary>
        private void TryDescreaseCapacity( int numClientsToDecreaseBy )
        {
            int actualNumClientsToDecreaseBy = 0;
            lock( dataLock )
            {
                actualNumClientsToDecreaseBy = Math.Min( numClientsToDecreaseBy, numClients );
                numClients -= actualNumClientsToDecreaseBy;
                for( int i = 0; i < actualNumClientsToDecreaseBy; i++ )
                {
                    timesClientsWereLastUsed.RemoveAt( 0 );
                }
            }
            for( int i = 0; i < actualNumClientsToDecreaseBy; i++ )
            {
                T client = clients.Take();
                DisposeClient( client );
            }
        }
        #endregion
    }
}
