/*
 * Keeps one client cache per node address and hands out IDpsCommunication clients from it. Callers
 * Take a client for an address and must Add it back afterwards. Two independent static instances
 * exist. Initialize sets the per-host client limit and the idle timeout, and it starts a timer
 * that tells every per-host cache to drop clients idle longer than that timeout. Caches created
 * before Initialize get a per-host limit of 0, and no cleanup runs until Initialize is called.
 */
using Obnevio.DistributedComputingCluster.Common.Communication;
using System;
using System.Collections.Generic;
using System.Timers;

namespace Obnevio.DistributedProcessing.Common.Communication
{
  public class DpsCommunicationMultiNodeClientCache : IDpsCommunicationMultiNodeClientCache
  {
    private object numClientsPerHostLock = new object();
    private object dataLock = new object();
    /// <summary>
    /// Guards only the cleanupRunning flag. The flag is kept separate from dataLock so that an
    /// overlapping timer tick can return at once instead of waiting for the data lock.
    /// </summary>
    private object cleanupRunningLock = new object();
    public static DpsCommunicationMultiNodeClientCache instance = new DpsCommunicationMultiNodeClientCache();
    public static DpsCommunicationMultiNodeClientCache schedulerInstance = new DpsCommunicationMultiNodeClientCache();
    private Dictionary<NodeAddress, DpsCommunicationSingleNodeClientCache> singleHostCaches = new Dictionary<NodeAddress, DpsCommunicationSingleNodeClientCache>();
    private System.Timers.Timer cleanupTimer;
    private bool cleanupRunning;

    public static DpsCommunicationMultiNodeClientCache Instance
    {
      get
      {
        return DpsCommunicationMultiNodeClientCache.instance;
      }
    }

    public static DpsCommunicationMultiNodeClientCache SchedulerInstance
    {
      get
      {
        return schedulerInstance;
      }
    }

    public int MaxNumOpenClientsPerHost { get; set; }

    public TimeSpan ClientTimeOut { get; set; }

    /// <summary>
    /// Defaults are a limit of 30 clients per host and a 10-minute timeout. The timer interval is
    /// set to that timeout, 600000 ms, and AutoReset repeats it.
    /// </summary>
    public void Initialize()
    {
      this.MaxNumOpenClientsPerHost = 30;
      this.ClientTimeOut = new TimeSpan(0, 10, 0);
      this.cleanupTimer = new System.Timers.Timer(this.ClientTimeOut.TotalMilliseconds);
      this.cleanupTimer.AutoReset = true;
      this.cleanupTimer.Elapsed += new ElapsedEventHandler(this.Cleanup);
      this.cleanupTimer.Start();
    }

    public IDpsCommunication Take(NodeAddress nodeAddress)
    {
      return this.GetSingleHostCache(nodeAddress).CheckOutClient();
    }

    public void Add(NodeAddress nodeAddress, IDpsCommunication client)
    {
      this.GetSingleHostCache(nodeAddress).CheckInClient(client);
    }

    /// <summary>
    /// Timer Elapsed handlers run on pool threads and can overlap. The flag makes a tick that
    /// arrives while an earlier pass is still running return without doing anything.
    /// </summary>
    private void Cleanup(object source, ElapsedEventArgs e)
    {
      lock (this.cleanupRunningLock)
      {
        if (this.cleanupRunning)
          return;
        this.cleanupRunning = true;
      }
      // Take and Add also need dataLock, so they block until the cleanup pass finishes.
      lock (this.dataLock)
      {
        foreach (NodeAddress current in this.singleHostCaches.Keys)
        {
          this.singleHostCaches[current].CleanupUnusedClients(this.ClientTimeOut);
        }
      }
      lock (this.cleanupRunningLock)
      {
        this.cleanupRunning = false;
      }
    }

    /// <summary>
    /// Creates the cache for an address on first use, using the limit in force at that moment.
    /// Changing MaxNumOpenClientsPerHost later does not affect caches that already exist.
    /// </summary>
    private DpsCommunicationSingleNodeClientCache GetSingleHostCache(NodeAddress nodeAddress)
    {
      lock (this.dataLock)
      {
        if (!this.singleHostCaches.ContainsKey(nodeAddress))
        {
          var communicationSingleNodeClientCache = new DpsCommunicationSingleNodeClientCache(nodeAddress, this.MaxNumOpenClientsPerHost);
          this.singleHostCaches[nodeAddress] = communicationSingleNodeClientCache;
        }
        return this.singleHostCaches[nodeAddress];
      }
    }
  }
}
