using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Modules;
using Obnevio.DistributedProcessing.Common.Utilities;
using System;
using System.Collections.Concurrent;

namespace Obnevio.DistributedComputingCluster.Common.Modules
{
    /// <summary>
    /// Base for accumulator modules. Run does the work, and results are left in the properties
    /// below.
    /// </summary>
    public abstract class Accumulator2
    {
        public abstract void Run();

        /// <summary>
        /// A list of tasks that will be produced by this module
        /// instance.  If this is set, then the task manager will produce these tasks when Run()
        /// returns.  If this is not set, then this module is considered the final produce tasks
        /// acc.
        /// </summary>
        public ITaskGroup ProducedTaskGroup { get; set; }

        /// <summary>
        /// Accumulator2s ProcessTask can access this object.  It can set
        /// whatever it wants, and it will be returned to the Job Manager where
        /// other accumulators can access it.
        /// </summary>
        public RunningTask TaskFromExecutor { get; set; }

        /// <summary>
        /// Accumulator2s ProcessTask can access this object.  It can set
        /// whatever it wants, and it will be returned to the Job Manager where
        /// other accumulators can access it.
        /// </summary>
        public ModuleData JobOutput { get; set; }

        /// <summary>
        /// This is the config of the current state of the job
        /// </summary>
        public JobConfig JobConfig { get; set; }

        /// <summary>
        /// This is the Accumulator2's job intermediates.
        /// This object is shared between all Accumulator2s that are processing
        /// this job on the same Scheduler.
        /// </summary>
        public Object JobIntermediates { get; set; }

        /// <summary>
        /// This is a license associated with the ModuleId
        /// and ModuleVersion of the job.  It might be null
        /// if no license was found.
        /// </summary>
        public Obnevio.DistributedProcessing.Common.Modules.ModuleLicense ModuleLicense { get; set; }

        /// <summary>
        /// Defaults to true. Derived classes override it when they can tell that no progress is
        /// being made.
        /// </summary>
        public virtual Boolean IsCurrentlyMakingProgress
        {
            get { return true; }
        }

        #region protected methods
        ClassLogWriter2 logWriter = new ClassLogWriter2( typeof( BaseExecutor2 ) );

        /// <summary>
        /// Records the error on the task config, as terminating or not, and then writes it to the
        /// log. Every exception is swallowed, including one from a null TaskFromExecutor, so
        /// calling this never throws.
        /// </summary>
        protected void LogError( string callingMethod, Exception ex = null, string contextMessage = null, Boolean isTerminatingError = false )
        {
            try
            {
                // The message falls back from contextMessage to the exception's message, and then
                // to an empty string.
                var taskError = new TaskError( contextMessage ?? ( ex != null ? ex.Message : String.Empty ),
                    TaskFromExecutor.Id, TaskFromExecutor.TaskType, ex );
                if( isTerminatingError )
                {
                    TaskFromExecutor.Config.TerminatingTaskErrors.Add( taskError );
                }
                else
                {
                    TaskFromExecutor.Config.NonTerminatingTaskErrors.Add( taskError );
                }
                logWriter.WriteTaskException( callingMethod, ex, contextMessage, TaskFromExecutor.Id, TaskFromExecutor.TaskType, 0, null, EventLevel.Error );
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
