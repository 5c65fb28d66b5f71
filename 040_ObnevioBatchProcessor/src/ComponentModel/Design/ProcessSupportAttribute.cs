using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Describes which features a process can support
    /// </summary>
    public class ProcessSupportAttribute : Attribute
    {
        /// <summary>
        /// All features default to supported, so a bare attribute turns nothing off.
        /// </summary>
        bool runProcess = true;
        bool runProfile = true;
        bool supportLies = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessSupportAttribute(){}

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessSupportAttribute(bool runProcess, bool runProfile)
        {
            this.runProcess = runProcess;
            this.runProfile = runProfile;
        }

        /// <summary>
        /// Gets whether this process supports executing via running a process
        /// </summary>
        public bool RunProcess
        {
            get { return this.runProcess; }
            set { this.runProcess = value; }
        }

        /// <summary>
        /// Gets whether this process supports executing via running a full profile
        /// </summary>
        public bool RunProfile
        {
            get { return this.runProfile; }
            set { this.runProfile = value; }
        }

        /// <summary>
        /// Gets whether the process supports Lies
        /// </summary>
        public bool SupportLies
        {
            get { return this.supportLies; }
            set { this.supportLies = value; }
        }
    }
}
