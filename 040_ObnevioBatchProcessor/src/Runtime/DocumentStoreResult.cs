using System;
using System.Collections.Generic;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>Kind of repository entry a document is stored as or into.</summary>
    public enum EntryType
    {
        Folder,
        File,
        Shortcut
    }

    /// <summary>The repository entry a document was stored as.</summary>
    [Serializable]
    public class DocumentProperties
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Repository { get; set; }
        public Guid EntryGuid { get; set; }
    }

    /// <summary>
    /// Outcome of storing one document: success, the errors and invalid fields found, and the
    /// entry that was created or updated.
    /// </summary>
    [Serializable]
    public class DocumentStoreResult<T>
    {
        readonly List<string> errors = new List<string>();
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

        public IList<string> Errors
        {
            get { return errors.AsReadOnly(); }
        }

        public IList<string> InvalidFields
        {
            get { return invalidFields.AsReadOnly(); }
        }

        public void AddErrors(IEnumerable<string> newErrors)
        {
            if (newErrors != null) errors.AddRange(newErrors);
        }

        public void AddFields(IEnumerable<string> fields)
        {
            if (fields != null) invalidFields.AddRange(fields);
        }
    }
}
