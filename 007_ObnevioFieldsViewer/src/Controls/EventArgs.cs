using System;
using System.Diagnostics;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Carries one value fixed at construction; Value has no setter. DebuggerStepThrough stops the
    /// debugger from stepping into these small members.
    /// </summary>
    [Serializable]
    internal class EventArgs<T> : EventArgs
    {
        private T value;

        [DebuggerStepThrough]
        public EventArgs(T value)
        {
            this.value = value;
        }

        public T Value
        {
            [DebuggerStepThrough]
            get { return value; }
        }
    }

    /// <summary>
    /// A specialized version of the <code>EventArgs</code> object that
    /// makes it easier to indicate to a client that the event has already
    /// been handled and the event should no longer propegate.
    /// </summary>
    /// <typeparam name="T">The type of the event's value.</typeparam>
    [Serializable]
    internal class HandledEventArgs<T> : EventArgs<T>
    {
        /// <summary>
        /// False unless passed to the constructor. A handler sets it to signal that the event needs
        /// no further handling.
        /// </summary>
        private bool handled;

        public HandledEventArgs(T value) : base(value) { }

        public HandledEventArgs(T value, bool handled) : base(value)
        {
            this.handled = handled;
        }

        /// <summary>
        /// The state of whether the event has been handled or not.
        /// </summary>
        public virtual bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }
    }


    /// <summary>
    /// A specialized version of the <code>EventArgs</code> object that
    /// makes it easier to pass along the information of when a value is changed
    /// from its old state to a new one.
    /// </summary>
    /// <typeparam name="T">The type of the event's values.</typeparam>
    internal class ChangedEventArgs<T> : EventArgs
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

    /// <summary>
    /// Unlike the other argument types here, StringData can be changed after construction.
    /// </summary>
    internal class StringArgs : EventArgs
    {
        private string m_Data;

        public string StringData
        {
            [DebuggerStepThrough]
            get { return m_Data; }
            [DebuggerStepThrough]
            set { m_Data = value; }
        }

        [DebuggerStepThrough]
        public StringArgs(string data)
        {
            StringData = data;
        }
    }
}
