/*
 * Holds an error text and a flag that marks it as a warning. Two instances are equal under
 * IEquatable when both the text and the flag match.
 */
using System;
using System.Linq;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Contains info about a validation error thrown from an ILFValidatable instance
    /// </summary>
    public class LFValidationError : IEquatable<LFValidationError>
    {
        public LFValidationError(string error, bool isWarning)
        {
            this.ErrorText = error;
            this.IsWarning = isWarning;
        }

        public string ErrorText { get; set; }
        public bool IsWarning { get; set; }

        /// <summary>
        /// Text is compared with ordinal string equality, so two null texts with the same flag
        /// count as equal.
        /// </summary>
        public bool Equals(LFValidationError compare)
        {
            if (compare == null)
                return false;
            return compare.ErrorText == this.ErrorText && compare.IsWarning == this.IsWarning;
        }
    }
}
