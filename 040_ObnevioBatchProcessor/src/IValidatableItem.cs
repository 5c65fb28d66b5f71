using System.Collections.Generic;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides a valid/invalid signature for an item.
    /// </summary>
    public interface IValidatableItem
    {
        /// <summary>
        /// Validates the item.
        /// </summary>
        /// <returns>TRUE if the item passes, false if not.</returns>
        bool Validate();

        /// <summary>
        /// Validates the item.
        /// </summary>
        /// <param name="errors">The list receiving the validation errors.</param>
        /// <returns>TRUE if the item passes, false if not.</returns>
        bool Validate(List<string> errors);
    }
}
