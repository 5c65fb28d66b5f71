using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// This interface provides access to CompositeProcess object model and
    /// events.
    /// </summary>
    public interface ICompositeProcessProxy
    {
        /// <summary>
        /// A list of process proxies representing all processes available to the design.
        /// </summary>
        ProcessList AvailableProcesses { get;}

        /// <summary>
        /// Returns a list of process proxies representing all of the processes 
        /// that participate in this context.
        /// </summary>
        IEnumerable<ProcessProxy> ChildProcesses{ get;}
    }
	
}
