using System.IO;
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common.Admin;

namespace Obnevio.DistributedProcessing.Common.Config
{
    /// <summary>
    /// The configuration a node runs with: its node settings, its service settings and whether it
    /// is the cluster's scheduler.
    /// </summary>
    public class SystemConfig
    {
        public SystemConfig(NodeConfig nodeConfig, ServiceConfig serviceConfig, bool isScheduler)
        {
            this.NodeConfig = nodeConfig;
            this.ServiceConfig = serviceConfig;
            this.IsScheduler = isScheduler;
        }

        public NodeConfig NodeConfig { get; private set; }

        public ServiceConfig ServiceConfig { get; private set; }

        public bool IsScheduler { get; set; }
    }

    [DataContract(Name = "NodeConfig", Namespace = "")]
    public class NodeConfigData
    {
        [DataMember]
        public NodeAddress SchedulerAddress { get; set; }

        [DataMember]
        public MaxConcurrentTaskCountPolicy MaxConcurrentTasksCountPolicy { get; set; }

        [DataMember]
        public string DataDirectoryPath { get; set; }
    }

    /// <summary>
    /// Node settings kept in NodeConfig.xml: the scheduler this node works for, how many tasks it
    /// runs at once and where its data goes. Changes are written back to the file.
    /// </summary>
    public class NodeConfig
    {
        private readonly object dataLock = new object();
        private readonly string filePath;
        private NodeConfigData data;

        /// <summary>
        /// Reads the file; when it is missing, a new one with default settings is written if
        /// createIfMissing is set, else FileNotFoundException is thrown.
        /// </summary>
        public NodeConfig(string filePath, bool createIfMissing)
        {
            this.filePath = filePath;
            if (File.Exists(filePath) || !createIfMissing)
            {
                this.data = ConfigFileUtility.ReadObjFromFile<NodeConfigData>(filePath);
            }
            else
            {
                this.data = new NodeConfigData { MaxConcurrentTasksCountPolicy = new MaxConcurrentTaskCountPolicy() };
                ConfigFileUtility.WriteObjToFile(this.data, filePath);
            }
        }

        public NodeAddress SchedulerAddress
        {
            get { lock (this.dataLock) { return this.data.SchedulerAddress; } }
        }

        public MaxConcurrentTaskCountPolicy MaxConcurrentTasksCountPolicy
        {
            get { lock (this.dataLock) { return this.data.MaxConcurrentTasksCountPolicy; } }
        }

        public string DataDirectoryPath
        {
            get { lock (this.dataLock) { return this.data.DataDirectoryPath; } }
        }

        public void UpdateSchedulerAddress(NodeAddress schedulerAddress)
        {
            lock (this.dataLock)
            {
                this.data.SchedulerAddress = schedulerAddress;
                ConfigFileUtility.WriteObjToFile(this.data, this.filePath);
            }
        }

        /// <summary>
        /// Records the scheduler when the node has none yet, when it is the same scheduler, or when
        /// overriding is asked for; otherwise leaves the registered one. Returns whether the given
        /// scheduler is now registered, and the address that is.
        /// </summary>
        public bool TryUpdateSchedulerAddressAndWorkerLicense(NodeAddress schedulerAddress, bool overridePreviouslyRegisteredScheduler, out NodeAddress registeredSchedulerAddress)
        {
            lock (this.dataLock)
            {
                NodeAddress current = this.data.SchedulerAddress;
                if (current.NodeId.IsInvalid || current.NodeId == schedulerAddress.NodeId || overridePreviouslyRegisteredScheduler)
                {
                    this.data.SchedulerAddress = schedulerAddress;
                    ConfigFileUtility.WriteObjToFile(this.data, this.filePath);
                    registeredSchedulerAddress = schedulerAddress;
                    return true;
                }
                registeredSchedulerAddress = current;
                return false;
            }
        }
    }

    [DataContract(Name = "ServiceConfig", Namespace = "")]
    public class ServiceConfigData
    {
        [DataMember]
        public NodeAddress NodeAddressOfLocalNode { get; set; }
    }

    /// <summary>
    /// Service settings kept in ServiceConfig.xml: how this node is reached.
    /// </summary>
    public class ServiceConfig
    {
        private readonly object dataLock = new object();
        private readonly string filePath;
        private ServiceConfigData data;

        public ServiceConfig(string filePath)
        {
            this.filePath = filePath;
            this.data = ConfigFileUtility.ReadObjFromFile<ServiceConfigData>(filePath);
        }

        public NodeAddress NodeAddressOfLocalNode
        {
            get { lock (this.dataLock) { return this.data.NodeAddressOfLocalNode; } }
        }

        public void UpdateAddressOfLocalNode(NodeAddress nodeAddress)
        {
            lock (this.dataLock)
            {
                this.data.NodeAddressOfLocalNode = nodeAddress;
                ConfigFileUtility.WriteObjToFile(this.data, this.filePath);
            }
        }
    }
}
