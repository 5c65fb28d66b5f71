using System;
using Obnevio.OfficePlugin.Base;
using System.IO;
using Obnevio.RepositoryAccess;
namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents a toolkits model for entry
    /// </summary>
    public class CommonEntry
    {
        #region field
        private CommonVolume volume;
        private CommonEntry parent;
        private string name = string.Empty;
        private int id = -1;
        private string path = string.Empty;
        private CommonEntryType type = CommonEntryType.Folder;
        private string comment = string.Empty;
        private int classificationLevel;
        private bool isVersioned = false;
        private int linkGroupId = -1;
        private CommonEntryRights right;
        /// <summary>
        /// This field is never read; EffectiveRight and HasRight use right, which starts with no
        /// bits set.
        /// </summary>
        private CommonEntryRights effectiveRight = CommonEntryRights.FullControl;
        /// <summary>
        /// Every instance shares the same static empty array as its default.
        /// </summary>
        private CommonEntry[] linkGroups = NoLinkGroups;
        /// <summary>
        /// The static field's initializer runs before instances are built, so the earlier instance
        /// initializer sees a non-null empty array.
        /// </summary>
        private static CommonEntry[] NoLinkGroups = new CommonEntry[] { };
        private static CommonEntryProperties DefaultProperites = new CommonEntryProperties();
        private string extension = string.Empty;
        private string mimeType = string.Empty;
        private string newlinkComment = String.Empty;
        private string owner = String.Empty;
        #endregion

        #region property

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// Gets or sets the classification level.
        /// </summary>
        /// <value>The classification level.</value>
        public int ClassificationLevel
        {
            get { return classificationLevel; }
            set { classificationLevel = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is versioned.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is versioned; otherwise, <c>false</c>.
        /// </value>
        public bool IsVersioned
        {
            get { return isVersioned; }
            set { isVersioned = value; }
        }

        /// <summary>
        /// Gets or sets the link group id.
        /// </summary>
        /// <value>The link group id.</value>
        public int LinkGroupId
        {
            get { return linkGroupId; }
            set { linkGroupId = value; }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Gets the extension for electDoc entry.
        /// </summary>
        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// Gets the MIME type for electDoc entry.
        /// </summary>
        public string MimeType
        {
            get { return mimeType; }
            set { mimeType = value; }
        }

        /// <summary>
        /// Gets or sets the comment of a new link group created with this entry.
        /// </summary>
        public string LinkGroupComment
        {
            get { return newlinkComment; }
            set { newlinkComment = value; }
        }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>The volume.</value>
        public CommonVolume Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        /// <summary>
        /// Gets or sets the parent entry id.
        /// </summary>
        /// <value>The parent.</value>
        public CommonEntry Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public CommonEntryType EntryType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        ///Gets the owner of the entry.
        /// </summary>
        /// <value>The owner</value>
        public string Owner
        {
            get { return this.owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Gets or sets the effective right.
        /// </summary>
        /// <value>The effective right.</value>
        public CommonEntryRights EffectiveRight
        {
            // Backed by right, not effectiveRight.
            get { return right; }
            set { right = value; }
        }

        #endregion

        #region method
        /// <summary>
        /// Determines whether the specified r has right.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <returns>
        ///   <c>true</c> if the specified r has right; otherwise, <c>false</c>.
        /// </returns>
        public bool HasRight(CommonEntryRights r)
        {
            // All-bits test: true only when every requested right is held. This differs from the
            // any-bit test in CommonEntrySecurity.
            return (right & r) == r;
        }

        #endregion
    }
}
