namespace Obnevio.RepositoryAccess
{
    using System;

    using Obnevio.RepositoryAccess.Properties;

    /// <summary>
    /// Represents an entry in an version group, referred to by unique integral identifier and its version string.
    /// </summary>
    [Serializable]
    public class VersionGroupEntry
    {
        private int docId;
        private string docNote;
        private int docVer;

        // pending changes
        private bool isModified;
        private bool willDelete;
        private bool isNew;

        /// <summary>
        /// Gets the unique integral identifier for the entry.
        /// </summary>
        public int EntryId
        {
            get { return this.docId; }
        }

        /// <summary>
        /// Gets the version note entered by the user when this version was created.
        /// </summary>
        public string Note
        {
            // A missing note is reported as an empty string rather than null.
            get { return this.docNote ?? ""; }
        }

        /// <summary>
        /// Gets the index of this document version.
        /// </summary>
        public int Version
        {
            get { return this.docVer; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionGroupEntry"/> class.
        /// </summary>
        /// <param name="version">The version index.</param>
        /// <param name="note">The version note.</param>
        /// <param name="entryId">The unique integral identifier for the entry.</param>
        public VersionGroupEntry(int version, string note, int entryId)
        {
            this.docId = entryId;
            this.docNote = note;
            this.docVer = version;
            // The entry is created with no pending state. SetNew or SetModified must be called to
            // mark changes.
            this.isNew = this.isModified = this.willDelete = false;
        }

        internal static int LastestVersionFirst(VersionGroupEntry x, VersionGroupEntry y)
        {
            // This comparison sorts by descending version. For example, versions 2 and 5 give 5 -
            // 2 = 3, so 5 comes first. Subtraction assumes versions small enough not to overflow.
            return y.Version - x.Version;
        }

        #region Pending

        /// <summary>
        /// Gets a value indicating whether this object has unsaved changes.
        /// </summary>
        /// <value>
        /// Will be <see langword="true"/> if unsaved changes exist, <see langword="false"/> otherwise.
        /// </value>
        /// <remarks>
        /// Any change to an object's state will cause this property to return <see langword="true"/>.
        /// </remarks>
        internal bool IsModified
        {
            get { return this.isModified; }
        }

        /// <summary>
        /// Gets a value indicating whether this object has been deleted from or will be deleted from the Repository.
        /// </summary>
        /// <value>
        /// Will be <see langword="true"/> if object has been deleted from the Repository or will be.
        /// </value>
        internal bool WillDelete
        {
            get { return this.willDelete; }
        }

        /// <summary>
        /// Gets a value indicating whether this object is new (and doesn't exist in the Repository yet).
        /// </summary>
        /// <value>
        /// Will be <see langword="true"/> if object doesn't exist in the Repository yet, <see langword="false"/> if
        /// it's already known to the Repository.
        /// </value>
        internal bool IsNew
        {
            get { return this.isNew; }
        }

        internal void SetNew()
        {
            this.isNew = true;
        }

        internal void SetModified()
        {
            this.isModified = true;
        }

        internal void Delete()
        {
            this.willDelete = true;
        }

        internal void ClearPending()
        {
            // This resets all three pending flags at once, typically after the change has been
            // applied.
            this.isNew = this.isModified = this.willDelete = false;
        }

        #endregion
    }
}
