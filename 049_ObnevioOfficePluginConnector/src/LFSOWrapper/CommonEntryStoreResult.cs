using System;
using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the toolkits model for the storing entry's result
    /// </summary>
    public sealed class CommonEntryStoreResult
    {
        #region field
        /// <summary>
        /// Starts unsuccessful; callers must set Success explicitly.
        /// </summary>
        private bool success = false;
        private List<Exception> errors = new List<Exception>();
        private Dictionary<string, string> invalidFields = new Dictionary<string, string>();
        #endregion

        #region property
        /// <summary>
        /// If storing the entry successfully
        /// </summary>
        public bool Success
        {
            get { return this.success; }
            set { this.success = value; }
        }

        /// <summary>
        /// Gets a collection of errors.
        /// </summary>
        /// <value>
        /// List of errors.
        /// </value>
        public IList<Exception> Errors
        { 
            // Read-only reference: callers add errors to this list rather than replacing it.
            get
            {
                return this.errors;
            }
        }

        /// <summary>
        /// Gets a collection of specific errors on field value
        /// </summary>
        /// <value>
        /// collection of invalid fields.
        /// </value>
        public IDictionary<string, string> InvalidFields
        {
            // Read-only reference; callers add field entries to this dictionary.
            get
            {
                return this.invalidFields;
            }
        }

        #endregion
    }
}
