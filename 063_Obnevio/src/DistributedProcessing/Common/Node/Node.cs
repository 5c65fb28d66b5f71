/*
 * Implements a node's INode service locally. It reads and saves the node's own address and its
 * scheduler's address through SystemConfig, and delegates role changes to AuthorizationPolicy;
 * both properties must be assigned before any member that uses them is called.
 * SetNodeServiceSettings validates a partial settings change as a whole, applies it, saves the new
 * local address and then signals a restart through RestartNeeded. RegisterScheduler refuses a
 * different scheduler when this node already acts as one with a valid scheduler id. DumpDebugState
 * raises StateDumpNeeded on the caller's thread.
 */
using Obnevio.DistributedComputingCluster.Common;
using Obnevio.DistributedComputingCluster.Common.Communication;
using Obnevio.DistributedComputingCluster.Common.Node;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.Scheduler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Obnevio.DistributedProcessing.Common.Node
{
    public class Node : INode
    {
        public AuthorizationPolicy AuthorizationPolicy
        {
            get;
            set;
        }

        public SystemConfig SystemConfig
        {
            get;
            set;
        }

        public NodeAddress GetNodeAddress()
        {
            return this.SystemConfig.ServiceConfig.NodeAddressOfLocalNode;
        }

        public void AddRoleToPrincipals(AuthorizationRole role, List<string> sids)
        {
            this.AuthorizationPolicy.AddRoleToPrincipals(role, sids);
        }

        public void RemoveRoleFromPrincipals(AuthorizationRole role, List<string> sids)
        {
            this.AuthorizationPolicy.RemoveRoleFromPrincipals(role, sids);
        }

        public NodeAddress GetRegisteredSchedulerAddress()
        {
            return this.SchedulerNodeAddress;
        }

        /// <summary>
        /// In this class, RestartNeeded is raised only after SetNodeServiceSettings saves a change,
        /// and StateDumpNeeded only by DumpDebugState.
        /// </summary>
        public event EventHandler<EventArgs> RestartNeeded;
        public event EventHandler<EventArgs> StateDumpNeeded;

        /// <summary>
        /// Keeps no field of its own; reads come from NodeConfig and writes are saved through
        /// UpdateSchedulerAddress.
        /// </summary>
        private NodeAddress SchedulerNodeAddress
        {
            get
            {
                return this.SystemConfig.NodeConfig.SchedulerAddress;
            }
            set
            {
                this.SystemConfig.NodeConfig.UpdateSchedulerAddress(value);
            }
        }

        private bool IsScheduler
        {
            get
            {
                return this.SystemConfig.IsScheduler;
            }
        }

        public void SetNodeServiceSettings(NodeComminicationSettingsChanges serviceSettings)
        {
            // A null change set does nothing: nothing is validated, saved or restarted.
            if (serviceSettings == null)
            {
                return;
            }

            NodeAddress nodeAddressOfLocalNode = this.SystemConfig.ServiceConfig.NodeAddressOfLocalNode;

            bool settingsChanged = false;

            // The authentication mode and the privacy\security mode are sync'ed when one of them is changed.
            if (serviceSettings.AuthenticationMode != null || serviceSettings.PrivacySecurityMode != null)
            {
                // Each mode is the requested value if given, else the current one, so changing
                // only one mode is still checked against the other. Example: requesting
                // RequireSidAuthentication alone while the local address has NoPrivacyOrSecurity
                // fails the first check below.
                AuthenticationMode connectingAuthenticationMode = serviceSettings.AuthenticationMode != null ? serviceSettings.AuthenticationMode.Value : this.AuthorizationPolicy.AuthenticationMode;
                PrivacySecurityMode connectingPrivacySecurityMode = serviceSettings.PrivacySecurityMode != null ? serviceSettings.PrivacySecurityMode.Value : nodeAddressOfLocalNode.PrivacySecurityMode;

                // Only two pairings pass: authentication with some privacy mode, or no
                // authentication with NoPrivacyOrSecurity.
                if (connectingAuthenticationMode == AuthenticationMode.RequireSidAuthentication && connectingPrivacySecurityMode == PrivacySecurityMode.NoPrivacyOrSecurity)
                {
                    throw DpsFaultExceptionFactory.Create(DpsErrorCode.SettingCommunicationSettingsWithAuthButNoEncryptionNotSupportedError, DpsStrings.SettingCommunicationSettingsWithAuthButNoEncryptionNotSupportedErrorMessage);
                }
                else if (connectingAuthenticationMode == AuthenticationMode.NoAuthentication && connectingPrivacySecurityMode != PrivacySecurityMode.NoPrivacyOrSecurity)
                {
                    throw DpsFaultExceptionFactory.Create(DpsErrorCode.SettingCommunicationSettingsWithEncryptionButNoAuthNotSupportedError, DpsStrings.SettingCommunicationSettingsWithEncryptionButNoAuthNotSupportedErrorMessage);
                }

                // A valid SslConfig is demanded only when Ssl is requested in this same change.
                // These checks all throw before anything is modified, so a rejected change leaves
                // the settings as they were.
                if (serviceSettings.PrivacySecurityMode != null && serviceSettings.PrivacySecurityMode == PrivacySecurityMode.Ssl)
                {
                    if (serviceSettings.SslConfig.IsInvalid)
                    {
                        throw DpsFaultExceptionFactory.Create(DpsErrorCode.SslConfigurationIncorrect, DpsStrings.SslConfigurationIncorrectErrorMessage);
                    }
                }
            }

            if (serviceSettings.AuthenticationMode != null)
            {
                this.AuthorizationPolicy.AuthenticationMode = serviceSettings.AuthenticationMode.Value;
                settingsChanged = true;
            }

            if (serviceSettings.PrivacySecurityMode != null)
            {
                nodeAddressOfLocalNode.PrivacySecurityMode = serviceSettings.PrivacySecurityMode.Value;
                settingsChanged = true;
            }

            // Unlike the other fields, SslConfig is applied whenever it is valid, whatever privacy
            // mode is requested or current.
            if (!serviceSettings.SslConfig.IsInvalid)
            {
                nodeAddressOfLocalNode.SslConfig = serviceSettings.SslConfig;
                settingsChanged = true;
            }

            // Port numbers are copied as given, with no range check here.
            if (serviceSettings.BufferedCommunicationPortNumber != null)
            {
                nodeAddressOfLocalNode.BufferedPortNum = serviceSettings.BufferedCommunicationPortNumber.Value;
                settingsChanged = true;
            }

            if (serviceSettings.NodeMetaDataPortNumber != null)
            {
                nodeAddressOfLocalNode.MetaDataPortNum = serviceSettings.NodeMetaDataPortNumber.Value;
                settingsChanged = true;
            }

            // If nothing was supplied, there is no save and no restart.
            if (settingsChanged == false)
            {
                return;
            }

            // The edited address is written back to ServiceConfig in one call, after all fields
            // have been set.
            this.SystemConfig.ServiceConfig.UpdateAddressOfLocalNode(nodeAddressOfLocalNode);

            // A scheduler also stores its own address as the scheduler address, so that copy picks
            // up the new ports and security settings too.
            if ( this.SystemConfig.IsScheduler)
            {
                this.SystemConfig.NodeConfig.UpdateSchedulerAddress(nodeAddressOfLocalNode);
            }

            // Restart when there is a change in the settings.
            Task.Factory.StartNew(() =>
            {
                // Handlers run on a thread-pool task, so this method returns without waiting for
                // them, and a handler's exception stays in the task instead of reaching this
                // caller.
                this.OnRestartNeeded(new EventArgs());
            });
        }

        public RegisterSchedulerResponse RegisterScheduler(RegisterSchedulerArgs registerSchedulerArgs)
        {
            bool overridePreviouslyRegisteredScheduler = registerSchedulerArgs.OverridePreviouslyRegisteredScheduler;

            NodeAddress schedulerNodeAddress = registerSchedulerArgs.SchedulerNodeAddress;

            // Handle the race condition of multiple schedulers registering concurrently when the node doesn't currently have a scheduler.
            // Prevent a second scheduler from registering by returning the address of the existing scheduler:
            if (this.IsScheduler)
            {
                if (!this.SchedulerNodeAddress.NodeId.IsInvalid) // Its possible that this.IsScheduler can be true but this.SchedulerNodeAddress.NodeId.IsInvalid is also true:
                {                                                //      When scheduler calls TryUpdateSchedulerAddressAndWorkerLicense, it's possible to be IsScheduler = true but NodeId is Invalid
                    // Refusal is decided before overridePreviouslyRegisteredScheduler is
                    // consulted. Example: IsScheduler is true and the stored id is A; a request
                    // from B gets schedulerLocationSetToGivenAddress false and A's address, even
                    // with override set.
                    if (registerSchedulerArgs.SchedulerNodeAddress.NodeId != this.SchedulerNodeAddress.NodeId)
                    {
                        return new RegisterSchedulerResponse(
                                    schedulerLocationSetToGivenAddress: false,
                                    currentNodeSchedulerAddress: this.SchedulerNodeAddress,
                                    nodeIsAScheduler: true);
                    }
                }
            }

            NodeAddress nodeAddress;

            // Reached when the node is not a scheduler, has no valid scheduler id, or the request
            // carries the stored scheduler's own NodeId. The config decides using the override
            // flag and reports the resulting scheduler address through nodeAddress.
            bool schedulerRegistered = this.SystemConfig.NodeConfig.TryUpdateSchedulerAddressAndWorkerLicense(schedulerNodeAddress, overridePreviouslyRegisteredScheduler, out nodeAddress);

            // IsScheduler is read again here, so the response reflects the state after the update.
            return new RegisterSchedulerResponse(schedulerLocationSetToGivenAddress: schedulerRegistered, 
                                                    currentNodeSchedulerAddress: nodeAddress, 
                                                    nodeIsAScheduler: this.IsScheduler);
        }

        public void DumpDebugState()
        {
            // Raised synchronously, unlike RestartNeeded, so handlers finish before this returns.
            this.OnStateDumpNeeded(EventArgs.Empty);
        }

        protected void OnRestartNeeded(EventArgs e)
        {
            // Copying the delegate first means the null check and the call see the same subscriber
            // list, even if a handler unsubscribes in between.
            EventHandler<EventArgs> handler = RestartNeeded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void OnStateDumpNeeded(EventArgs e)
        {
            EventHandler<EventArgs> handler = StateDumpNeeded;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
