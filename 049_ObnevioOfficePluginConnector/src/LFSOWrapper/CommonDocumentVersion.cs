using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    ///  Represents toolkits model for version
    /// </summary>
    public class CommonDocumentVersion
    {
        /// <summary>
        /// Gets or sets the differences between version and its previous version.
        /// </summary>
        /// <value>
        /// A IDocumentVersionDifferences object
        /// </value>
        public CommonDocumentVersionDifferences ChangeStat { get; set; }

        /// <summary>
        /// Gets or sets the number of a version.
        /// </summary>
        /// <value>
        /// An integer.
        /// </value>
        public int VersionNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the person who generated a version.
        /// </summary>
        /// <value>
        /// A non-null string.
        /// </value>
        public string Creator { get; set; }
        /// <summary>
        /// Gets or sets the creation date and time of a version.
        /// </summary>
        /// <value>
        /// A DateTime value. DateTime.MinValue is the earliest date and time that can be specified.
        /// </value>
        public DateTime CreationDateTime { get; set; }

        /// <summary>
        /// Gets or sets the comment associated with a version.
        /// </summary>
        /// <value>
        /// A non-null string.
        /// </value>
        public string Comment { get; set; }
        /// <summary>
        /// Gets or sets the index labels associated with the document version.
        /// </summary>
        /// <value>
        /// A non-null array of strings.
        /// </value>
        public string[] Label { get; set; }
        /// <summary>
        /// Gets the document version digital signature list this version has.
        /// </summary>
        public string[] Signatures { get; set; }

        /// <summary>
        /// Gets or sets the version's electronic document extension.
        /// </summary>
        /// <value>
        /// A non-null string.
        /// </value>
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets the SID of the person who generated a version.
        /// </summary>
        public string CreatorSID { get; set; }
    }
}
