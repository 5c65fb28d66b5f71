/*
 * Declares the connection client: the service contract plus its owning snap-in, whether the
 * connection is local, the channel state, disconnecting, starting an item transfer, and disposal.
 */
using System;
using System.ServiceModel;
using Obnevio.QuickFields.Agent.Server;
using Microsoft.ManagementConsole;

namespace Obnevio.QuickFields.Agent
{
    interface IAgentClient : IAgentService, IDisposable
    {
        /// <summary>
        /// AgentSnapIn checks State to decide whether a cached client can be reused.
        /// </summary>
        SnapIn SnapIn { get; }

        bool IsLocalConnection { get; }

        CommunicationState State { get; }

        void Disconnect();

        GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory);
    }
}
