/*
 * Defines the event data for changes to process lists. ProcessPropertyChangedEventArgs, derived
 * from EventArgs, reports one property change on a process named by key, with old and new values.
 * The other classes form a chain: ProcessEventArgs holds the parent list, and the added args add
 * the process. The removed args add an index, and the moved args add a new parent. A type test for
 * an earlier class in the chain therefore also matches the later ones.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class ProcessPropertyChangedEventArgs : EventArgs
    {
        private ProcessList processParent;
        /// <summary>
        /// Names the process by key, not by proxy reference.
        /// </summary>
        private string processKey;
        private string propertyName;
        private object oldValue;
        private object newValue;

        public ProcessPropertyChangedEventArgs(ProcessList processParent, string processKey, string propertyName, object oldValue, object newValue)
        {
            this.processParent = processParent;
            this.processKey = processKey;
            this.propertyName = propertyName;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public ProcessList ProcessParent
        {
            get { return processParent; }
        }

        public string ProcessKey
        {
            get { return processKey; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public object OldValue
        {
            get { return oldValue; }
        }

        public object NewValue
        {
            get { return newValue; }
        }
    }

    /// <summary>
    /// Does not derive from EventArgs, unlike the property-change args above.
    /// </summary>
    public class ProcessEventArgs
    {
        private ProcessList processParent;

        public ProcessEventArgs(ProcessList processParent)
        {
            this.processParent = processParent;
        }

        public virtual ProcessList ProcessParent
        {
            get { return processParent; }
        }
    }

    public class ProcessAddedEventArgs : ProcessEventArgs
    {
        private ProcessProxy process;

        public ProcessAddedEventArgs(ProcessList processParent, ProcessProxy process)
            : base(processParent)
        {
            this.process = process;
        }

        public ProcessProxy Process
        {
            get { return process; }
        }
    }

    /// <summary>
    /// Derives from the added args, so a handler testing for ProcessAddedEventArgs also accepts
    /// removed and moved args.
    /// </summary>
    public class ProcessRemovedEventArgs : ProcessAddedEventArgs
    {
        private int index;

        public ProcessRemovedEventArgs(ProcessList processParent, ProcessProxy process, int index)
            : base(processParent, process)
        {
            this.index = index;
        }

        public int Index
        {
            get { return index; }
        }
    }

    public class ProcessMovedEventArgs : ProcessRemovedEventArgs
    {
        private ProcessList newParent;

        /// <summary>
        /// The old parent becomes ProcessParent through the base chain, and NewParent holds the
        /// destination list.
        /// </summary>
        public ProcessMovedEventArgs(ProcessList oldParent, ProcessList newParent, ProcessProxy process, int index)
            : base(oldParent, process, index)
        {
            this.newParent = newParent;
        }

        public ProcessList NewParent
        {
            get { return newParent; }
        }
    }

    public class ProcessesClearedEventArgs : ProcessEventArgs
    {
        /// <summary>
        /// Holds the array of proxies exactly as passed to the constructor.
        /// </summary>
        private ProcessProxy[] processes;

        public ProcessesClearedEventArgs(ProcessList processParent, ProcessProxy[] processes)
            : base(processParent)
        {
            this.processes = processes;
        }

        public override ProcessList ProcessParent
        {
            get { return base.ProcessParent; }
        }

        public ProcessProxy[] Processes
        {
            get { return processes; }
        }
    }
}
