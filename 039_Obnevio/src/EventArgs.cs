namespace Obnevio
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;

    /// <summary>
    /// Provides an extensible base class that contains a generic type value.
    /// Derive from this base class to create event arguments with data members of the constructor’s generic type.
    /// </summary>
    /// <typeparam name="T">data type that the argument will contain</typeparam>
    [Serializable()]
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// Value to contain and return within event extensions.
        /// </summary>
        private T value;

        /// <summary>
        /// Constructor to recore value to maintain.
        /// </summary>
        /// <param name="value">specified generic type</param>
        [DebuggerStepThrough]
        public EventArgs(T value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the <typeparamref name="T"/> value.
        /// </summary>
        public T Value
        {
            [DebuggerStepThrough]
            get
            {
                return this.value;
            }

            // Only derived types can replace the value; handlers see it read-only.
            protected set
            {
                this.value = value;
            }
        }
    }

    /// <summary>
    /// Provides data for cancelable events, using the specified EventArgs generic type.
    /// Setting the Cancel property indicates whether or not to cancel the event.
    /// Setting the value property allows the value to be changed, if the constructor has passed the canChangeValue parameter with a value of true.
    /// </summary>
    /// <typeparam name="T">data type that the argument will contain</typeparam>
    [Serializable()]
    public class CancelEventArgs<T> : CancelEventArgs
    {
        /// <summary>
        /// Value to contain and return within event extensions.
        /// </summary>
        private T value;

        /// <summary>
        /// Value that indicates whether the contained value may be changed.
        /// </summary>
        private bool canChangeValue;

        /// <summary>
        /// Constructor to set the value parameter and canChangeValue to false.
        /// </summary>
        /// <param name="value">value to contain within the event</param>
        [DebuggerStepThrough]
        public CancelEventArgs(T value)
        {
            // canChangeValue keeps its default of false, so Value cannot be changed through args
            // built this way.
            this.value = value;
        }

        /// <summary>
        /// Constructor to set the value and canChangeValue parameters.
        /// </summary>
        /// <param name="value">value to contain within the event</param>
        /// <param name="canChangeValue">indicate whether or not value can be changed</param>
        [DebuggerStepThrough]
        public CancelEventArgs(T value, bool canChangeValue)
        {
            this.value = value;
            this.canChangeValue = canChangeValue;
        }

        /// <summary>
        /// Gets a value indicating whether the contained value can be changed.  This is set via the constructor.
        /// </summary>
        public bool CanChangeValue
        {
            [DebuggerStepThrough]
            get
            {
                return this.canChangeValue;
            }
        }

        /// <summary>
        /// Gets or sets the <typeparamref name="T"/> value.
        /// <para>
        /// Setting the value is only permitted if the event args have been constructed with
        /// canChangeValue parameter set to true.
        /// </para> 
        /// </summary>
        public T Value
        {
            [DebuggerStepThrough]
            get
            {
                return this.value;
            }

            [DebuggerStepThrough]
            set
            {
                // When changes are not allowed the assignment is ignored without any exception.
                // Callers must check CanChangeValue to know whether a set took effect.
                if (this.canChangeValue == true)
                {
                    this.value = value;
                }
            }
        }
    }

    /// <summary>
    /// Provides a Boolean value that indicates whether the handling of an attempted
    /// action caused by an event has been completed.
    /// </summary>
    /// <typeparam name="T">data type that the argument will contain</typeparam>
    [Serializable()]
    public class HandledEventArgs<T> : EventArgs<T>
    {
        /// <summary>
        /// Value indicating whether or not the event has been handled.
        /// </summary>
        private bool handled;

        /// <summary>
        /// Initializes a new instance of the HandledEventArgs class using the
        /// specified T value; the Handled property is set to the default value
        /// of the type.
        /// </summary>
        /// <param name="value">value to store within the event.</param>
        public HandledEventArgs(T value) : base(value)
        { 
        }

        /// <summary>
        /// Initializes a new instance of the HandledEventArgs class using the
        /// specified Boolean value that indicates the handling for the attempted
        /// action of an event.
        /// </summary>
        /// <param name="value">value to store within the event.</param>
        /// <param name="handled">true if the action caused by an event has been completed or is complaste; otherwise, false.</param>
        public HandledEventArgs(T value, bool handled) : base(value)
        {
            // The one-argument constructor leaves Handled at false.
            this.handled = handled;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the handling of the attempted
        /// action caused by an event has been completed.
        /// </summary>
        /// <value>
        /// It is true if the action caused by an event has been completed or is complete; otherwise, it is false.
        /// </value>
        public virtual bool Handled
        {
            get
            {
                return this.handled;
            }

            // Virtual, so derived types may override it; RequestEventArgs sets it through this
            // property whenever a value is assigned.
            set
            {
                this.handled = value;
            }
        }
    }
}
