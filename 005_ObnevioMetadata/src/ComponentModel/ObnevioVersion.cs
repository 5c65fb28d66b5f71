namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents a Obnevio version.
    /// </summary>
    public sealed class ObnevioVersion : ObnevioItem
    {
        /// <summary>
        /// Gets or sets a value indicating whether the version history has been loaded for this version.
        /// </summary>
        public bool VersionHistoryLoaded { get; set; }

        /// <summary>
        /// Gets a value indicating whether this version has been version controlled.
        /// VersionControlled true means the version has been took into version control by entry. Otherwise not.
        /// </summary>
        public bool VersionControlled { get; private set; }

        /// <summary>
        /// Initializes a new instance of the ObnevioVersion class.
        /// </summary>
        /// <param name="versionControlled">VersionControlled.</param>
        public ObnevioVersion(bool versionControlled)
        {
            // VersionControlled is fixed at construction because it takes part in Equals.
            this.VersionControlled = versionControlled;
        }

        /// <summary>
        /// Implement equality.
        /// </summary>
        /// <param name="obj">The Item object to check.</param>
        /// <returns>Return true if equal. Otherwise return false.</returns>
        public override bool Equals(object obj)
        {
            ObnevioVersion item = obj as ObnevioVersion;
            // Equal when Name, Id and VersionControlled all match; VersionHistoryLoaded is
            // ignored.
            if (item != null && this.Name == item.Name && this.Id == item.Id && this.VersionControlled == item.VersionControlled)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Call the overridden Object.GetHashCode method.
        /// </summary>
        /// <returns>An integer value.</returns>
        public override int GetHashCode()
        {
            // The hash is by reference while Equals is by value, so equal versions can hash
            // differently.
            return base.GetHashCode();
        }
    } //ObnevioVersion
} //Obnevio.Metadata.Component.Model
