using System;
using System.Diagnostics;

namespace Obnevio
{
    /// <summary>
    /// A specialized version of the <code>EventArgs</code> object that
    /// makes it easier to pass along the information of when a value is changed
    /// from its old state to a new one.
    /// </summary>
    /// <typeparam name="T">The type of the event's values.</typeparam>
    public class ChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction. The constructor takes the old value before the
        /// new one.
        /// </summary>
        private T newValue;
        private T oldValue;

        [DebuggerStepThrough]
        public ChangedEventArgs(T oldValue, T newValue)
        {
            this.newValue = newValue;
            this.oldValue = oldValue;
        }

        /// <summary>
        /// The new value of the event.
        /// </summary>
        public T NewValue
        {
            [DebuggerStepThrough]
            get { return newValue; }
        }

        /// <summary>
        /// The old value of the event, before it was changed.
        /// </summary>
        public T OldValue
        {
            [DebuggerStepThrough]
            get { return oldValue; }
        }
    }
}
