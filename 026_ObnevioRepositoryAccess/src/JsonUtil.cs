using Obnevio.RepositoryAccess;
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Utility methods for <c>Obnevio JSON API</c> related classes.
    /// </summary>
    public class JsonUtil
    {
        /// <summary>
        /// Returns an object that is a sub object of the provided instance <paramref name="obj"/> with only the specified properties.
        /// </summary>
        /// <typeparam name="T">The type of the object to return the sub object of.</typeparam>
        /// <param name="obj">The object to retrieve the sub object of.</param>
        /// <param name="propertyNamePairs">Name of the property to use in the output sub object.</param>
        /// <returns>An object of the provided instance <paramref name="obj"/> with only the specified properties.</returns>
        public static object GetDynamicSubObjectWithRequiredFields<T>(T obj, Dictionary<string, string> propertyNamePairs)
        {
            // Always throws on this platform; callers must not rely on it.
            throw new NotSupportedException("This method is only supported in NET Standard");
        }
    }
}
