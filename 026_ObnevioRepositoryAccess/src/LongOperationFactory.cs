using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///   Factory class for the Obnevio repository's static interface to long operation operations.
    /// </summary>
    public class LongOperationFactory : ILongOperationFactory
    {
        /// <summary>
        ///   Gets the long operation with the specified UUID.
        /// </summary>
        /// <param name="uuid">
        ///   The UUID of the long operation to get.
        /// </param>
        /// <returns>
        ///   A ILongOperation object representing the specified long operation.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///   Bad Operation ID (CR_BAD_OPERATION_ID)
        /// </exception>
        public ILongOperation Get(Guid uuid, ISession session)
        {
            // An unknown UUID throws ArgumentException.
            return LongOperation.Get(uuid, session);
        }
    }
}
