/*
 * Reports an entry store outcome: a success flag, collected exceptions and a map from invalid
 * field names to strings.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.WebAccess.ClientLib
{
    public sealed class CommonEntryStoreResult
    {
        /// <summary>
        /// Both collections are created once and exposed only through getters, so callers add to
        /// them in place and never see null.
        /// </summary>
        private List<Exception> errors = new List<Exception>();

        private Dictionary<string, string> invalidFields = new Dictionary<string, string>();

        public bool Success { get; set; }

        public IList<Exception> Errors
        {
            get
            {
                return errors;
            }
        }

        public IDictionary<string, string> InvalidFields
        {
            get
            {
                return invalidFields;
            }
        }
    }
}
