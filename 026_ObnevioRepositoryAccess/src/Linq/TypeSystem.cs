using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// Provides a collection of type introspection methods.
    /// </summary>
    internal static class TypeSystem
    {
        /// <summary>
        /// Gets the element type of the specified .NET type.
        /// </summary>
        /// <param name="seqType">The .NET type to get the element type of.</param>
        /// <returns>The element type of the specified .NET type.</returns>
        /// <remarks>
        /// For example, the element type of a List&lt;T&gt; is T.
        /// </remarks>
        public static Type GetElementType(Type seqType)
        {
            // A type with no IEnumerable<T> is its own element type, so int gives int.
            Type ienum = FindIEnumerable(seqType);
            if (ienum == null) return seqType;
            return ienum.GetGenericArguments()[0];
        }

        /// <summary>
        /// Gets the type of a sequence where the specified .NET type is the element type.
        /// </summary>
        /// <param name="elementType">The .NET type that must be the element type.</param>
        /// <returns> The type of a sequence where the specified .NET type is the element type.</returns>
        /// <remarks>
        /// For example, the sequence type of an Int32 is IEnumerable&lt;Int32&gt;.
        /// </remarks>
        public static Type GetSequenceType(Type elementType)
        {
            return typeof(IEnumerable<>).MakeGenericType(elementType);
        }

        private static Type FindIEnumerable(Type seqType)
        {
            // String is left out so it is treated as a single value and not as IEnumerable<char>.
            if (seqType == null || seqType == typeof(string))
                return null;
            // For example, int[] gives IEnumerable<int>.
            if (seqType.IsArray)
                return typeof(IEnumerable<>).MakeGenericType(seqType.GetElementType());
            if (seqType.IsGenericType)
            {
                // Each generic argument is tried as the element type. For Dictionary<K,V>,
                // IEnumerable<K> and IEnumerable<V> do not match, so the interface search below
                // finds IEnumerable<KeyValuePair<K,V>>.
                foreach (Type arg in seqType.GetGenericArguments())
                {
                    Type ienum = typeof(IEnumerable<>).MakeGenericType(arg);
                    if (ienum.IsAssignableFrom(seqType))
                    {
                        return ienum;
                    }
                }
            }
            Type[] ifaces = seqType.GetInterfaces();
            if (ifaces != null && ifaces.Length > 0)
            {
                // The first interface in GetInterfaces order that yields a sequence type wins.
                foreach (Type iface in ifaces)
                {
                    Type ienum = FindIEnumerable(iface);
                    if (ienum != null) return ienum;
                }
            }
            // Walks up the base types and stops before object, which has no sequence interface.
            if (seqType.BaseType != null && seqType.BaseType != typeof(object))
            {
                return FindIEnumerable(seqType.BaseType);
            }
            return null;
        }

        /// <summary>
        /// Returns whether the given .NET type represents a <see cref="System.Nullable&lt;T&gt;">Nullable&lt;T&gt;</see> generic type.
        /// </summary>
        /// <param name="type">The .NET type to check.</param>
        /// <returns>Whether the given type is a nullable type</returns>
        public static bool IsNullableType(Type type)
        {
            // A null type gives false.
            return type != null
                && type.IsGenericType
                && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>
        /// Returns the .NET type that is represented by the generic argument of <see cref="System.Nullable&lt;T&gt;">Nullable&lt;T&gt;</see>.
        /// </summary>
        /// <param name="type">The .NET type, possibly a Nullable&lt;T&gt;.</param>
        /// <returns>The .NET type of the generic argument of Nullable&lt;T&gt;, or the given type if it is not nullable.</returns>
        public static Type GetNonNullableType(Type type)
        {
            if (IsNullableType(type))
            {
                return type.GetGenericArguments()[0];
            }
            return type;
        }
    }
}
