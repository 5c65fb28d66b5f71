using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits model for document linkgroup
    /// </summary>
    public class CommonDocumentLinkGroup
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            // Auto-properties: strings null, ids 0 and CreationDate DateTime.MinValue until
            // assigned.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the entry id.
        /// </summary>
        /// <value>
        /// The entry id.
        /// </value>
        public int EntryId
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public int Version
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the creator.
        /// </summary>
        /// <value>
        /// The creator.
        /// </value>
        public string Creator
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        public DateTime CreationDate
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        public string Path
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Represents toolkitss's data model for adding version to current document's link group 
    /// </summary>
    public class CommonNewVersionGroupOptions
    {
        /// <summary>
        /// Gets the comment
        /// </summary>
        public string Comment
        {
            get;
            // Set only in the constructor, so the comment is fixed once the object exists.
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonNewVersionGroupOptions"/> class.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public CommonNewVersionGroupOptions(string comment)
        {
            Comment = comment;
        }
    }

}
