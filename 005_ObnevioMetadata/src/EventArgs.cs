using System;
using System.Diagnostics;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Carries one value fixed at construction.
    /// </summary>
    [Serializable]
    public class EventArgs<T> : EventArgs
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
    /// Tells a client that a value changed from its old state to a new one.
    /// </summary>
    /// <typeparam name="T">The type of the event's values.</typeparam>
    public class ChangedEventArgs<T> : EventArgs
    {
        private T newValue;
        private T oldValue;

        [DebuggerStepThrough]
        public ChangedEventArgs(T oldValue, T newValue)
        {
            this.newValue = newValue;
            this.oldValue = oldValue;
        }

        public T NewValue
        {
            [DebuggerStepThrough]
            get { return newValue; }
        }

        public T OldValue
        {
            [DebuggerStepThrough]
            get { return oldValue; }
        }
    }

    /// <summary>
    /// Tells that the value of a metadata edit control changed.
    /// </summary>
    public class MetadataValueChangedEventArgs : ChangedEventArgs<object>
    {
        public MetadataValueChangedEventArgs(object oldValue, object newValue)
            : base(oldValue, newValue)
        {
        }
    }

    /// <summary>
    /// Tells that the valid state of a metadata edit control changed.
    /// </summary>
    public class MetadataValidChangedEventArgs : ChangedEventArgs<bool>
    {
        public MetadataValidChangedEventArgs(bool oldValue, bool newValue)
            : base(oldValue, newValue)
        {
        }
    }

    /// <summary>
    /// Carries a string that a handler may change.
    /// </summary>
    public class StringArgs : EventArgs
    {
        public string StringData { get; set; }

        [DebuggerStepThrough]
        public StringArgs(string data)
        {
            StringData = data;
        }
    }
}
