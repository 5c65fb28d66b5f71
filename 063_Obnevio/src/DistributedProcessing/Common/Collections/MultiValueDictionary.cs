/*
 * Dictionary that maps each key to a list of values, adding overloads for adding, removing and
 * testing single key/value pairs.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.Collections
{
    /// <summary>
    /// A dictionary where for each key there can be multiple values
    /// </summary>
    public class MultiValueDictionary<TKey, TValue>
        : Dictionary<TKey, List<TValue>>
    {
        /// <summary>
        /// The first value for a key creates its list, so a list exists only for keys that received
        /// at least one value. Duplicate values are all kept.
        /// </summary>
        public void Add( TKey key, TValue value )
        {
            if( base.ContainsKey( key ) )
            {
                base[key].Add( value );
            }
            else
            {
                base.Add( key, new List<TValue>() );
                base[key].Add( value );
            }
        }

        /// <summary>
        /// Removes specific key/value pair from dictionary.
        /// </summary>
        public void Remove( TKey key, TValue value )
        {
            // Throws KeyNotFoundException for an absent key. Only the first equal value is
            // removed, and an emptied list stays under its key.
            base[key].Remove( value );
        }

        /// <summary>
        /// Compares with each stored value's Equals and returns false for an absent key.
        /// </summary>
        public Boolean Contains( TKey key, TValue value )
        {
            if( base.ContainsKey( key ) )
            {
                foreach( TValue containedValue in base[key] )
                {
                    if( containedValue.Equals( value ) )
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
