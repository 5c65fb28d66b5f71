using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Abstract class that encapsulates common functionality among all of the
    /// <c>ObnevioObject</c> reader classes.
    /// </summary>
    /// <typeparam name="T">An object that derives from a <code>ObnevioObject</code>.</typeparam>
    public abstract class ObnevioObjectReader<T> : MarshalByRefObject, IObnevioObjectReader<T>, IEnumerable<T>, IEnumerable, IDisposable
    {
        /// <summary>
        /// The current <c>ObnevioObject</c>.
        /// </summary>
        protected T current;

        /// <summary>
        /// Gets a value indicating if the reader is closed.
        /// </summary>
        /// <remarks>
        /// When used with an object from the <c>ItemReader</c> family, the reader
        /// will also be considered closed if an unexpected error condition occurs
        /// while reading the items.  For example, a connection reset or timeout error
        /// will put the reader in a closed state.
        /// </remarks>
        public abstract bool IsClosed
        {
            get;
        }

        /// <summary>
        /// Closes the reader.
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Reads the next item from the reader.
        /// </summary>
        /// <returns>True if another item was available from the reader; false if no more items.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown when the reader is closed.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when an unexpected client or server is
        /// is encountered while attempting to obtain the items.</exception>
        public abstract bool Read();

        /// <summary>
        /// Resets the reader to its initial position.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown when the reader is closed.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when an unexpected client or server is
        /// is encountered while attempting to obtain the items.</exception>
        public abstract void Reset();

        /// <summary>
        /// Gets the current item.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown when the enumerator is positioned before the first item
        /// or after the last item of the collection.</exception>
        public virtual T Item
        {
            get
            {
                // Reference types only: a default value of null means no item is loaded, either
                // before the first Read or after Reset or Close.
                if (current == null)
                    throw new InvalidOperationException("Reader is not positioned on a valid object.");
                return current;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Each enumerator shares this reader's state, so two enumerators of the same reader
            // advance the same stream.
            return new Enumerator(this);
        }
        public virtual IEnumerator<T> GetEnumerator()
        {
            return new Enumerator(this);
        }

        //We can implement this because Read() returns a boolean, just like MoveNext(),
        //and Item returns the item, which is Current.
        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Disposing closes the reader, which releases its response and request.
            this.Close();
        }

        /// <summary>
        /// Contains methods used by implementations of enumerators for ObnevioObjectReader.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix",
            MessageId = "T", Justification = "Generics style prefix for type parameters.")]
        protected sealed class Enumerator : IEnumerator, IEnumerator<T>, IDisposable
        {
            ObnevioObjectReader<T> reader;

            public Enumerator(ObnevioObjectReader<T> reader)
            {
                this.reader = reader;
            }

            /// <summary>
            /// Disposing the enumerator closes the whole reader, so a foreach loop ends the
            /// reader's use.
            /// </summary>
            public void Dispose()
            {
                ((IDisposable)reader).Dispose();
            }

            object IEnumerator.Current
            {
                get { return reader.Item; }
            }

            public bool MoveNext()
            {
                return reader.Read();
            }

            public void Reset()
            {
                reader.Reset();
            }

            public T Current
            {
                get { return reader.Item; }
            }
        }
    }
}
