using System;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Builds the exceptions this assembly throws.
    /// </summary>
    internal static class ER
    {
        internal static ArgumentNullException NewArgumentNullException(string param)
        {
            return new ArgumentNullException(param);
        }

        /// <summary>
        /// Returned rather than thrown, so callers write "throw ER.NewNotSupportedException()".
        /// </summary>
        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException();
        }
    }
}
