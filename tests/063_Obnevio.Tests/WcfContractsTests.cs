using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Obnevio.DistributedComputingCluster.Common.Node;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.JobSource;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Worker;
using Obnevio.DistributedProcessing.InternalCommon.Utilities;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class WcfContractsTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "dcc-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        internal static int FreePort()
        {
            // Port 0 lets the OS pick an unused loopback port. The listener is stopped at once so
            // the caller can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static NodeAddress LocalAddress(int port)
        {
            // Every call gets a new NodeId and a second port from FreePort. Only the first port
            // comes from the caller.
            return new NodeAddress(NodeId.CreateNew(), "localhost", port, FreePort(), PrivacySecurityMode.NoPrivacyNoSecurity, new SslConfig());
        }

        /// <summary>
        /// Lazy runs the cache setup once per process, however many tests start a node. Its default
        /// mode is thread-safe.
        /// </summary>
        private static readonly Lazy<bool> clientCaches = new Lazy<bool>(() =>
        {
            // As the node service does at its start.
            DpsCommunicationMultiNodeClientCache.Instance.Initialize();
            DpsCommunicationMultiNodeClientCache.SchedulerInstance.Initialize();
            return true;
        });

        /// <summary>
        /// A node on this machine as the node service sets it up: its config files, Node, file
        /// share and the WCF host of its communication endpoint (opened).
        /// </summary>
        internal static ServiceHost StartNode(string directory, out NodeAddress address, out Node.Node node, out BufferedFileHostService fileHost)
        {
            // Reading Value forces the caches to be set up before any host or client is made.
            bool initialized = clientCaches.Value;
            Directory.CreateDirectory(directory);
            address = LocalAddress(FreePort());
            var serviceConfigPath = Path.Combine(directory, "ServiceConfig.xml");
            // The service config must be on disk before ServiceConfig reads it below.
            ConfigFileUtility.WriteObjToFile(new ServiceConfigData { NodeAddressOfLocalNode = address }, serviceConfigPath);
            var systemConfig = new SystemConfig(new NodeConfig(Path.Combine(directory, "NodeConfig.xml"), true), new ServiceConfig(serviceConfigPath), false);
            node = new Node.Node { SystemConfig = systemConfig, AuthorizationPolicy = new AuthorizationPolicy() };
            fileHost = new BufferedFileHostService(new TempDirectory(directory, "share"));
            ServiceHost host = DpsServiceHostFactory.CreateDpsCommunicationServiceHost(address, new ExampleNode(node, fileHost));
            // The host is opened before any client call. The caller closes it.
            host.Open();
            return host;
        }

        [Fact]
        public void JobAndTaskContractsRunOverWcfOnLocalhost()
        {
            NodeAddress address;
            Node.Node node;
            BufferedFileHostService fileHost;
            ServiceHost host = StartNode(directory, out address, out node, out fileHost);
            try
            {
                var jobSource = new JobSourceClient(address);
                JobId jobId = jobSource.AddJob(new SerializableJobArgs { JobInput = new ModuleData() });
                Assert.False(jobId.IsInvalid);
                Assert.Equal(JobStatus.Waiting, jobSource.GetData(jobId).JobStatus);

                // The task id is built from the job id returned above, with number 1.
                var task = new SerializableTask { Id = new TaskId(jobId, 1), TaskType = new TaskType(Guid.NewGuid(), "ocr") };
                var worker = new WorkerClient(address);
                // The DoTask reply must list the type of the task just given.
                Assert.Contains(task.TaskType, worker.DoTask(task).TaskTypesThatWorkerCanTakeOn);
                Assert.Equal(task.TaskType, worker.GetTask(task.Id).TaskType);

                var nodeClient = new NodeClient(address);
                Assert.Equal(address, nodeClient.GetNodeAddress());
                var scheduler = LocalAddress(FreePort());
                Assert.True(nodeClient.RegisterScheduler(new RegisterSchedulerArgs(scheduler, false, null)).SchedulerLocationSetToGivenAddress);
                Assert.Equal(scheduler, nodeClient.GetRegisteredSchedulerAddress());
            }
            finally
            {
                // Closing in finally frees the port even when an assertion fails.
                host.Close();
            }
        }
    }
}
