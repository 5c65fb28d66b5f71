using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Provides architecture-independent arguments that are used by the PropertyValueChanged event.
    /// </summary>
    /// <seealso cref="System.EventArgs"/>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// All three values are fixed at construction and exposed read-only.
        /// </summary>
        private ITypeDescriptorContext context;
        private object oldValue;
        private object newValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public PropertyValueChangedEventArgs(
            ITypeDescriptorContext context,
            object oldValue,
            object newValue)
        {
            this.context = context;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        /// <summary>
        /// Gets the context information of a component.
        /// </summary>
        public ITypeDescriptorContext Context
        {
            // DebuggerStepThrough makes the debugger step over these trivial getters.
            [DebuggerStepThrough]
            get { return this.context; }
        }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        public object OldValue
        {
            [DebuggerStepThrough]
            get { return this.oldValue; }
        }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        public object NewValue
        {
            [DebuggerStepThrough]
            get { return this.newValue; }
        }
    }
}
