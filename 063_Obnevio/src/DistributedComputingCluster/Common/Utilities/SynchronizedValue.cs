/*
 * Wraps a single value so that every read and write of Value happens under one private lock.
 */
using System;

namespace Obnevio.DistributedComputingCluster.Common.Utilities
{
    public class SynchronizedValue<T>
    {
        T value;
        Object valueLock = new Object();

        public SynchronizedValue( T value )
        {
            this.value = value;
        }

        public T Value
        {
            get
            {
                lock( valueLock )
                {
                    return value;
                }
            }
            set
            {
                lock( valueLock )
                {
                    this.value = value;
                }
            }
        }

        /// <summary>
        /// Converting a null wrapper to T throws NullReferenceException.
        /// </summary>
        public static implicit operator T( SynchronizedValue<T> syncronizedValue )
        {
            return syncronizedValue.Value;
        }

        /// <summary>
        /// Each conversion from T builds a new wrapper. Assigning a T to a wrapper variable
        /// therefore replaces the object rather than setting Value under the lock, and other
        /// holders of the old wrapper keep seeing the old value.
        /// </summary>
        public static implicit operator SynchronizedValue<T>( T value )
        {
            return new SynchronizedValue<T>( value );
        }
    }
}
