namespace Obnevio
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// A PairEventArgs that implements EventArgs.
    /// When implemented, it combines a pair of generic types.
    /// This makes the event args type safe, and less confusing then a pair of doubles.
    /// In your code, you should implement a child class using two types.
    /// </summary>
    /// <typeparam name="T">
    /// The first type to be maintained.
    /// </typeparam>
    /// <typeparam name="Y">
    /// The second type to be maintained.
    /// </typeparam>
    public abstract class PairEventArgs<T, Y> : EventArgs
    {
        /// <summary>
        /// The first value to be maintained.
        /// </summary>
        private T first;

        /// <summary>
        /// The second value to be maintained.
        /// </summary>
        private Y second;

        /// <summary>
        /// Initializes a new instance of the
        /// <c>PairEventArgs</c> class.
        /// </summary>
        /// <param name="first">
        /// The first value to be maintained.
        /// </param>
        /// <param name="second">
        /// The second value to be maintained.
        /// </param>
        [DebuggerStepThrough]
        protected PairEventArgs(T first, Y second)
        {
            // The constructor is protected and the class is abstract, so a derived class must
            // supply the pair. Because First and Second are protected, the derived class also has
            // to expose them under names of its own.
            this.first = first;
            this.second = second;
        }

        /// <summary>
        /// Gets or sets value to be maintained.
        /// </summary>
        protected T First
        {
            [DebuggerStepThrough]
            get
            {
                return this.first;
            }

            set
            {
                // Only derived classes can write either value, and they may do so after
                // construction.
                this.first = value;
            }
        }

        /// <summary>
        /// Gets or sets value to be maintained.
        /// </summary>
        protected Y Second
        {
            [DebuggerStepThrough]
            get
            {
                return this.second;
            }

            set
            {
                this.second = value;
            }
        }
    }
}
