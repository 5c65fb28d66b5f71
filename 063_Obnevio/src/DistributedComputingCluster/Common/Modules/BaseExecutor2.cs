/*
 * Abstract base for executor modules: a subclass implements Run and works on RunningTask, reaching
 * the module host through ModuleHostCallbackClient. Both properties are dereferenced by the
 * helpers, so they must be set before any helper is called. Hosting an output file registers it
 * with the host and then records its ID in the task's JobOutputFiles. GetHostedFile starts a fetch
 * and polls until the host reports completion. LogError files a TaskError into the task's
 * terminating or non-terminating list and writes a log entry, swallowing any failure.
 */
using System;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.ModuleHost;
using System.IO;
using Obnevio.DistributedProcessing.Common.Utilities;

namespace Obnevio.DistributedComputingCluster.Common.Modules
{
    public abstract class BaseExecutor2
    {
        /// <summary>
        /// Log entries are attributed to BaseExecutor2 itself, whatever subclass is running.
        /// </summary>
        ClassLogWriter2 logWriter = new ClassLogWriter2( typeof( BaseExecutor2 ) );

        public abstract void Run();

        public RunningTask RunningTask { get; set; }


        /// <summary>  
        /// TempDirectory object for accessing the temp directory and its functionality  
        /// </summary> 
        protected ITempDirectory TempDirectory { get; set; }

        protected ModuleHostCallbackClient ModuleHostCallbackClient { get; set; }

        public virtual Boolean IsCurrentlyMakingProgress
        {
            get { return true; }
        }

        #region protected methods
        /// <summary>
        /// Registers the file under a caller-supplied ID. The ID is added to JobOutputFiles only
        /// after the host call returns, so a throwing call records nothing.
        /// </summary>
        protected void HostOutputFile( string filePath, HostedFileId fileId )
        {
            ModuleHostCallbackClient.HostOutputFile_( filePath, RunningTask.Id.JobId, fileId );
            RunningTask.Config.JobOutputFiles.Add( fileId );
        }

        /// <summary>
        /// Same as the overload above, except the host assigns the ID and it is returned to the
        /// caller.
        /// </summary>
        protected HostedFileId HostOutputFile( string filePath )
        {
            HostedFileId fileId = ModuleHostCallbackClient.HostOutputFile( filePath, RunningTask.Id.JobId );
            RunningTask.Config.JobOutputFiles.Add( fileId );
            return fileId;
        }

        /// <summary>
        /// Returns a local path for a hosted file. It throws IOException when the host reports
        /// failure.
        /// </summary>
        protected string GetHostedFile( HostedFileId fileId )
        {
            ArgumentContract.AssertNotInvalid( fileId );
            // When SystemData has no entry for the file, NodeAddress.Empty is sent in place of the
            // node that should hold it.
            var getFileArgs = new GetFileArgs()
            {
                AddressOfNodeThatShouldHaveFile = RunningTask.SystemData.HostedFileIDToNodeAddress.ContainsKey( fileId ) ? RunningTask.SystemData.HostedFileIDToNodeAddress[fileId] : NodeAddress.Empty,
                FileId = fileId,
                JobId = RunningTask.Id.JobId,
                SchedulerNodeAddress = RunningTask.SystemData.SchedulerAddress,
            };
            GetFileResponse response = ModuleHostCallbackClient.StartGetFileOperation( getFileArgs );
            // Polling has no limit of its own and ends only when a response reports
            // OperationComplete. Each wait is keyed by the AsyncOperationId from the latest
            // response.
            while( !response.OperationComplete )
            {
                response = ModuleHostCallbackClient.WaitOnGetFileOperation( response.AsyncOperationId );
            }

            if( response.OperationFailed )
            {
                throw new IOException( String.Format( "Retrieving file with hosted file ID, {0}, failed.", fileId ) );
            }
            return response.FilePath;
        }

        /// <summary>
        /// The message falls back to the exception's message, then to an empty string. Everything
        /// runs inside the try, so even a null RunningTask cannot make this method throw.
        /// </summary>
        protected void LogError( string callingMethod, Exception ex = null, string contextMessage = null, Boolean isTerminatingError = false )
        {
            try
            {
                var taskError = new TaskError( contextMessage ?? ( ex != null ? ex.Message : String.Empty ), RunningTask.Id, RunningTask.TaskType, ex );
                if( isTerminatingError )
                {
                    RunningTask.Config.TerminatingTaskErrors.Add( taskError );
                }
                else
                {
                    RunningTask.Config.NonTerminatingTaskErrors.Add( taskError );
                }
                logWriter.WriteTaskException( callingMethod, ex, contextMessage, RunningTask.Id, RunningTask.TaskType, 0, null, EventLevel.Error );
            }
            catch( Exception )
            { }
        }
        #endregion
        public override string ToString()
        {
            return new DebugSerializer().Serialize( this );
        }
    }
}
