/*
 * Runs operations of a service contract against one node, either by calling an in-process service
 * object directly or by borrowing a communication client from a shared per-node cache. Subclasses
 * call RunWcfOperation with a lambda. A client taken from the cache is always handed back in a
 * finally block. Any exception from either path is logged under the calling member's name and
 * rethrown unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Utilities;

namespace Obnevio.DistributedComputingCluster.Common.Communication
{
    public abstract class CachedClientWrapper<TServiceContract>
    {
        protected delegate void WcfAction<TServiceContract_>(TServiceContract_ client);
        
        protected delegate TOperationResponse WcfFunc<TServiceContract_, TOperationResponse>(TServiceContract_ client);
        
        private readonly NodeAddress nodeAddress;
        private readonly IDpsCommunicationMultiNodeClientCache multiNodeClientCache;
        private readonly ClassLogWriter2 logWriter;
        private readonly TServiceContract inProcessServiceObject;
        private readonly NodeId inProcessNodeId;
        
        /// <summary>
        /// With this constructor inProcessNodeId is empty, so UseLocalMethodCall is false and every
        /// call goes through the cache.
        /// </summary>
        public CachedClientWrapper(NodeAddress nodeAddress, IDpsCommunicationMultiNodeClientCache multiNodeClientCache)
        {
            ArgumentContract.AssertNotInvalid(nodeAddress);
            this.nodeAddress = nodeAddress;
            this.multiNodeClientCache = multiNodeClientCache;
            this.inProcessNodeId = NodeId.Empty;
            logWriter = new ClassLogWriter2(GetType());
        }

        public CachedClientWrapper(NodeAddress nodeAddress, IDpsCommunicationMultiNodeClientCache multiNodeClientCache, TServiceContract inProcessServiceObject, NodeId inProcessNodeId)
        {
            ArgumentContract.AssertNotInvalid(nodeAddress);
            this.nodeAddress = nodeAddress;
            this.multiNodeClientCache = multiNodeClientCache;
            this.inProcessNodeId = inProcessNodeId;
            this.inProcessServiceObject = inProcessServiceObject;
            logWriter = new ClassLogWriter2(GetType());
        }

        private bool UseLocalMethodCall
        {
            get
            {
                // True only when an in-process node id was supplied and it equals the target
                // address's node id.
                return !this.inProcessNodeId.IsEmpty() && this.nodeAddress.NodeId.Equals(this.inProcessNodeId);
            }
        }

        protected void RunWcfOperation(WcfAction<TServiceContract> wcfOperation, [CallerMemberName] string callingMethod = "")
        {
            // Wraps the void action as a function returning null, so both overloads share one
            // path. callingMethod is passed on explicitly, so the log names the subclass member
            // rather than this method.
            WcfFunc<TServiceContract, object> f = client =>
            {
                wcfOperation(client);
                return null;
            };

            RunWcfOperation<object>(f, callingMethod);
        }

        protected TOperationResponse RunWcfOperation<TOperationResponse>(WcfFunc<TServiceContract, TOperationResponse> wcfOperation, [CallerMemberName] string callingMethod = "")
        {
            try
            {
                if (UseLocalMethodCall)
                {
                    return wcfOperation(this.inProcessServiceObject);
                }

                var client = multiNodeClientCache.Take(nodeAddress);
                try
                {
                    // The cached client is typed IDpsCommunication; if it does not implement
                    // TServiceContract this cast throws, and the finally still returns the client
                    // to the cache.
                    var castClient = (TServiceContract)client;
                    return wcfOperation(castClient);
                }
                finally
                {
                    multiNodeClientCache.Add(nodeAddress, client);
                }
            }
            catch (Exception ex)
            {
                logWriter.WriteGeneralException(callingMethod, ex);
                throw;
            }
        }
    }
}
