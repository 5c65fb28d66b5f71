/*
 * Forwards IModuleHostCallback calls over pooled WCF channels from a shared
 * ModuleHostCallbackClientCache. Each operation checks a client out, calls the same method on it
 * and checks it back in inside finally, so the pool gets the client back even when the remote call
 * throws. Most operations go through GetClient, which passes over channels that can no longer be
 * used. HostOutputFile instead goes through RunWcfOperation, which checks out directly and retries
 * once on a communication failure.
 */
using Obnevio.DistributedProcessing.Common.Utilities;
using Obnevio.DistributedProcessing.Common.Node;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    public class ModuleHostCallbackClient: IModuleHostCallback
    {
        protected delegate void ModuleHostCallbackAction( IModuleHostCallback client );
        /// <summary>
        /// This is the shape RunWcfOperation accepts: one call against one checked-out client that
        /// yields the operation's result.
        /// </summary>
        protected delegate TOperationResponse ModuleHostCallbackFunc<TOperationResponse>( IModuleHostCallback client );

        /// <summary>
        /// Shared pool handed in by the caller; this class only checks clients out and in and never
        /// creates or disposes channels itself.
        /// </summary>
        ModuleHostCallbackClientCache clientCache;

        public ModuleHostCallbackClient(ModuleHostCallbackClientCache clientCache)
        {
            this.clientCache = clientCache;
        }

        /// <summary>
        /// Reports a finished task with no retry, so a communication failure reaches the caller
        /// after the client is checked back in.
        /// </summary>
        public void TaskComplete(SerializableTask task)
        {
            IModuleHostCallback client = this.GetClient();
            try
            {
                client.TaskComplete(task);
            }
            finally
            {
                this.clientCache.CheckInClient(client);
            }
        }

        /// <summary>
        /// The AsyncOperationId in the returned response is the value WaitOnGetFileOperation and
        /// EndGetFileOperation take afterwards.
        /// </summary>
        public GetFileResponse StartGetFileOperation(GetFileArgs getFileArgs)
        {
            IModuleHostCallback client = this.GetClient();
            try
            {
                return client.StartGetFileOperation(getFileArgs);
            }
            finally
            {
                this.clientCache.CheckInClient(client);
            }
        }

        /// <summary>
        /// Each of the three get-file steps checks out its own client, so the steps need not share
        /// a channel.
        /// </summary>
        public GetFileResponse WaitOnGetFileOperation(AsyncOperationId asyncOperationId)
        {
            IModuleHostCallback client = this.GetClient();
            try
            {
                return client.WaitOnGetFileOperation(asyncOperationId);
            }
            finally
            {
                this.clientCache.CheckInClient(client);
            }
        }

        public void EndGetFileOperation(AsyncOperationId asyncOperationId)
        {
            IModuleHostCallback client = this.GetClient();
            try
            {
                client.EndGetFileOperation(asyncOperationId);
            }
            finally
            {
                this.clientCache.CheckInClient(client);
            }
        }

        /// <summary>
        /// This is the only operation routed through RunWcfOperation, so a CommunicationException
        /// on the first try is retried once with a fresh checkout before reaching the caller.
        /// </summary>
        public HostedFileId HostOutputFile(string filePath, JobId jobId)
        {
            return this.RunWcfOperation((client) =>
            {
                return client.HostOutputFile(filePath, jobId);
            });
        }

        public void HostOutputFile_(string filePath, JobId jobId, HostedFileId fileId)
        {
            IModuleHostCallback client = this.GetClient();
            try
            {
                client.HostOutputFile_(filePath, jobId, fileId);
            }
            finally
            {
                this.clientCache.CheckInClient(client);
            }
        }

        /// <summary>
        /// Unlike HostOutputFile, this call is made once with no retry.
        /// </summary>
        public void DisassociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileId)
        {
            IModuleHostCallback client = this.GetClient();
            try
            {
                client.DisassociateJobWithFile(jobId, nodeRole, hostedFileId);
            }
            finally
            {
                this.clientCache.CheckInClient(client);
            }
        }

        private IModuleHostCallback GetClient()
        {
            IModuleHostCallback client = this.clientCache.CheckOutClient();

            // The cast requires the cached client to implement IChannel, which exposes the
            // channel's communication state.
            IChannel channel = (IChannel)client;

            // A channel that is faulted or closing is aborted and dropped from the cache, and
            // another client is checked out in its place.
            while ( channel.State == CommunicationState.Faulted
                || channel.State == CommunicationState.Closing
                || channel.State == CommunicationState.Closed)
            {
                // Abort tears the channel down at once without a graceful close; the aborted
                // client is not checked back in.
                channel.Abort();
                client = this.clientCache.CheckOutClient();
                channel = (IChannel)client;
            }

            return client;
        }

        protected TOperationResponse RunWcfOperation<TOperationResponse>(ModuleHostCallbackFunc<TOperationResponse> wcfOperation)
        {
            // Example: a CommunicationException on try 1 (numTriesSoFar 1 < 2) loops again, while
            // one on try 2 (2 < 2 is false) is rethrown. Any other exception type propagates on
            // the first try.
            bool success = false;
            int numTriesSoFar = 0;

            int maxAttempts = 2;
            TOperationResponse retVal = default(TOperationResponse);
            do
            {
                numTriesSoFar++;
                IModuleHostCallback client = this.clientCache.CheckOutClient();

                try
                {
                    retVal = wcfOperation(client);
                    success = true;
                }
                catch (CommunicationException)
                {
                    if (numTriesSoFar < maxAttempts)
                    {
                        // In a do-while, continue jumps to the while test; success is still false,
                        // so the loop runs again once the finally has checked the client in.
                        continue; // retry
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    // Runs on success, on retry and on rethrow alike, so each checkout is matched
                    // by exactly one check-in.
                    this.clientCache.CheckInClient(client);
                }

            } while (!success);

            return retVal;
        }
    }
}
