/*
 * Pools module host WCF clients by process address. Take checks a client out of that address's
 * pool and Add checks one back in, and both go through GetSingleHostCache, which creates a pool
 * the first time an address is used. Initialize must run first: it sets the per-host limit and
 * idle timeout and starts a recurring timer whose Cleanup asks every pool to drop clients left
 * unused longer than ClientTimeOut. The dictionary is shared by callers and the timer thread, so
 * every lookup or insert takes dataLock. A separate guard flag keeps overlapping timer ticks from
 * running cleanup at the same time.
 */
using System;
using System.Collections.Generic;

using System.Threading;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    public class ModuleHostMultiProcessClientCache
    {
        /// <summary>
        /// Sets the max number of clients for a single wcf channel address at a given time.
        /// </summary>
        public int MaxNumOpenClientsPerHost { get; set; }
        /// <summary>
        /// How long a pooled client may sit unused before Cleanup drops it.
        /// </summary>
        public TimeSpan ClientTimeOut { get; set; }

        private Dictionary<ModuleHostProcessAddress, ModuleHostSingleProcessClientCache> singleHostCaches = new Dictionary<ModuleHostProcessAddress, ModuleHostSingleProcessClientCache>();
        private object numClientsPerHostLock = new object();
        private object dataLock = new object();

        private System.Timers.Timer cleanupTimer;
        private bool cleanupRunning;
        private object cleanupRunningLock = new object();

        public void Initialize()
        {
            // These assignments overwrite anything set before Initialize. The per-host limit only
            // reaches pools created afterwards, because GetSingleHostCache passes it in when it
            // builds a pool.
            MaxNumOpenClientsPerHost = 2;
            ClientTimeOut = new TimeSpan(0, 1, 0);

            // The interval is read once, here. Changing ClientTimeOut later changes the idle limit
            // that Cleanup passes on, but not how often Cleanup runs. With the default of one
            // minute, the timer fires every 60000 ms.
            cleanupTimer = new System.Timers.Timer(ClientTimeOut.TotalMilliseconds);
            cleanupTimer.AutoReset = true;
            cleanupTimer.Elapsed += Cleanup;
            cleanupTimer.Start();
        }

        /// <summary>
        /// The pool for the address is created on first use, so taking from an address never seen
        /// before opens a new pool instead of failing.
        /// </summary>
        public IModuleHost Take(ModuleHostProcessAddress moduleHostAddress)
        {
            ModuleHostSingleProcessClientCache cache = GetSingleHostCache(moduleHostAddress);
            return cache.CheckOutClient();
        }

        public void Add(ModuleHostProcessAddress moduleHostAddress, IModuleHost client)
        {
            ModuleHostSingleProcessClientCache clientCache = GetSingleHostCache(moduleHostAddress);
            clientCache.CheckInClient(client);
        }

        void Cleanup(object source, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads, so a tick can arrive
            // while the previous Cleanup is still running. The flag makes that later tick return
            // at once instead of queuing on dataLock.
            lock (cleanupRunningLock)
            {
                if (cleanupRunning)
                {
                    return;
                }
                else
                {
                    cleanupRunning = true;
                }
            }

            lock (dataLock)
            {
                foreach (ModuleHostProcessAddress clientAddress in singleHostCaches.Keys)
                {
                    singleHostCaches[clientAddress].CleanupUnusedClients(ClientTimeOut);
                }
            }

            lock (cleanupRunningLock)
            {
                cleanupRunning = false;
            }
        }

        private ModuleHostSingleProcessClientCache GetSingleHostCache(ModuleHostProcessAddress moduleHostAddress)
        {
            lock (dataLock)
            {
                if (!singleHostCaches.ContainsKey(moduleHostAddress))
                {
                    // The key is the whole address struct, so a process relaunched with a new
                    // suffix gets a new pool. The pool is built from the suffix and the
                    // MaxNumOpenClientsPerHost value current at that moment.
                    singleHostCaches[moduleHostAddress] = new ModuleHostSingleProcessClientCache(moduleHostAddress.UriSuffix, MaxNumOpenClientsPerHost);
                }
                return singleHostCaches[moduleHostAddress];
            }
        }
    }
}
