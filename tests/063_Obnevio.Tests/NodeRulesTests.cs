using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Obnevio.DistributedComputingCluster.Common.Node;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Config;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class NodeRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own directory, and
        /// Dispose removes it with the config files the node wrote.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "dcc-" + Guid.NewGuid().ToString("N"));
        private readonly Node.Node node;
        private readonly NodeAddress localAddress = WcfContractsTests.LocalAddress(9001);

        public NodeRulesTests()
        {
            Directory.CreateDirectory(directory);
            string serviceConfigPath = Path.Combine(directory, "ServiceConfig.xml");
            // ServiceConfig reads this file when it is built, so the file has to be written before
            // the node is created.
            ConfigFileUtility.WriteObjToFile(new ServiceConfigData { NodeAddressOfLocalNode = localAddress }, serviceConfigPath);
            node = new Node.Node
            {
                SystemConfig = new SystemConfig(new NodeConfig(Path.Combine(directory, "NodeConfig.xml"), true), new ServiceConfig(serviceConfigPath), false),
                AuthorizationPolicy = new AuthorizationPolicy(),
            };
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void ASecondSchedulerIsTurnedAwayUnlessItOverrides()
        {
            NodeAddress first = WcfContractsTests.LocalAddress(9101), second = WcfContractsTests.LocalAddress(9102);
            // With no scheduler registered yet, a request without override is accepted.
            Assert.True(node.RegisterScheduler(new RegisterSchedulerArgs(first, false, null)).SchedulerLocationSetToGivenAddress);

            // A second address without override must be refused, and the reply names the scheduler
            // already held.
            RegisterSchedulerResponse refused = node.RegisterScheduler(new RegisterSchedulerArgs(second, false, null));
            Assert.False(refused.SchedulerLocationSetToGivenAddress);
            Assert.Equal(first, refused.CurrentNodeSchedulerAddress);

            Assert.True(node.RegisterScheduler(new RegisterSchedulerArgs(second, true, null)).SchedulerLocationSetToGivenAddress);
            // The registration is kept in the node's config file.
            Assert.Equal(second, new NodeConfig(Path.Combine(directory, "NodeConfig.xml"), false).SchedulerAddress);
        }

        [Theory]
        [InlineData(AuthenticationMode.RequireSidAuthentication, PrivacySecurityMode.NoPrivacyOrSecurity, DpsErrorCode.SettingCommunicationSettingsWithAuthButNoEncryptionNotSupportedError)]
        [InlineData(AuthenticationMode.NoAuthentication, PrivacySecurityMode.EncryptionWithWindowsCredentials, DpsErrorCode.SettingCommunicationSettingsWithEncryptionButNoAuthNotSupportedError)]
        [InlineData(AuthenticationMode.RequireSidAuthentication, PrivacySecurityMode.Ssl, DpsErrorCode.SslConfigurationIncorrect)]
        public void MixedOrIncompleteSecuritySettingsAreRefused(AuthenticationMode authenticationMode, PrivacySecurityMode privacySecurityMode, DpsErrorCode expected)
        {
            // Each data row pairs an authentication mode with a privacy mode that the node
            // refuses, and the fault carries the matching error code.
            var fault = Assert.Throws<FaultException<DpsFault>>(() => node.SetNodeServiceSettings(new NodeComminicationSettingsChanges { AuthenticationMode = authenticationMode, PrivacySecurityMode = privacySecurityMode }));
            Assert.Equal(expected, fault.Detail.ErrorCode);
            Assert.False(string.IsNullOrEmpty(fault.Detail.Message));
            // A refused change must leave the node's address as it was.
            Assert.Equal(localAddress, node.GetNodeAddress());
        }

        [Fact]
        public void AValidChangeIsStoredAndRestartsTheNode()
        {
            // The event is waited for with a 10 s limit, so a restart that is never raised fails
            // the test instead of blocking it.
            var restarted = new ManualResetEventSlim();
            node.RestartNeeded += (sender, e) => restarted.Set();

            node.SetNodeServiceSettings(new NodeComminicationSettingsChanges { AuthenticationMode = AuthenticationMode.RequireSidAuthentication, PrivacySecurityMode = PrivacySecurityMode.EncryptionWithWindowsCredentials, BufferedCommunicationPortNumber = 9200 });

            Assert.True(restarted.Wait(TimeSpan.FromSeconds(10)));
            // A fresh ServiceConfig re-reads the file, which proves the change was saved and not
            // only held in memory.
            NodeAddress stored = new ServiceConfig(Path.Combine(directory, "ServiceConfig.xml")).NodeAddressOfLocalNode;
            Assert.Equal(9200, stored.BufferedPortNum);
            Assert.Equal(PrivacySecurityMode.EncryptionWithWindowsCredentials, stored.PrivacySecurityMode);
            // The authentication mode ends up in the AuthorizationPolicy and not in the stored
            // address.
            Assert.Equal(AuthenticationMode.RequireSidAuthentication, node.AuthorizationPolicy.AuthenticationMode);
        }
    }
}
