using System;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Attribute for specifying the process types
    /// </summary>
    public class ProcessTypeAttribute : Attribute
    {
        ProcessTypes processTypes;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessTypeAttribute()
        {
            // With no argument, the attribute marks a plain Process.
            this.processTypes = ProcessTypes.Process;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessTypeAttribute(ProcessTypes processTypes)
        {
            // ProcessTypes may hold combined values, and they are kept as given.
            this.processTypes = processTypes;
        }

        /// <summary>
        /// Gets the process types specified
        /// </summary>
        public ProcessTypes ProcessType
        {
            get { return this.processTypes; }
        }
    }
}
