using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Outcome of storing one document: success, the errors and invalid fields found, and the
    /// entry that was created or updated.
    /// </summary>
    [Serializable]
    public class DocumentStoreResult<T>
    {
        readonly List<Exception> errors = new List<Exception>();
        readonly List<string> invalidFields = new List<string>();

        public bool Success { get; set; }
        public T Item { get; set; }
        public PropertyBag Data { get; set; } = new PropertyBag();
        public string Server { get; set; }
        public string UserName { get; set; }
        public string UserSID { get; set; }
        public bool CreatedNew { get; set; }
        public string ParentFolder { get; set; }
        public EntryType AdditionalItemType { get; set; }
        public T AdditionalItem { get; set; }

        /// <summary>The errors met while storing; a store adds each one here.</summary>
        public IList<Exception> Errors
        {
            get { return errors; }
        }

        public IList<string> InvalidFields
        {
            get { return invalidFields.AsReadOnly(); }
        }

        public void AddErrors(IEnumerable<Exception> newErrors)
        {
            if (newErrors != null) errors.AddRange(newErrors);
        }

        public void AddFields(IEnumerable<string> fields)
        {
            if (fields != null) invalidFields.AddRange(fields);
        }
    }
}
