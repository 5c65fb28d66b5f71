using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    /// <summary>
    /// Checks of arguments that throw the matching argument exception.
    /// </summary>
    public static class ArgumentContract
    {
        public static void AssertNotNull(object argument)
        {
            if (argument == null)
            {
                // The reported parameter name is always "argument", not the caller's.
                throw new ArgumentNullException("argument");
            }
        }

        public static void AssertNotNullOrWhitespace(string argument)
        {
            if (string.IsNullOrWhiteSpace(argument))
            {
                throw new ArgumentException("Argument was null, empty or whitespace.");
            }
        }

        public static void AssertNotInvalid<T>(T argument) where T : IInvalidState
        {
            // The null test only matters for a reference type T. For a struct it is always false,
            // and only IsInvalid decides.
            if (argument == null || argument.IsInvalid)
            {
                throw new ArgumentException(string.Format("Argument of type {0} was invalid: {1}", typeof(T).Name, argument));
            }
        }

        public static void AssertThatCollectionDoesNotContainAnInvalidItem<T>(IEnumerable<T> collection) where T : IInvalidState
        {
            // An empty collection passes. The first null or invalid item stops the scan.
            if (collection.Any(item => item == null || item.IsInvalid))
            {
                throw new ArgumentException(string.Format("Collection of {0} contained an invalid item.", typeof(T).Name));
            }
        }
    }
}
