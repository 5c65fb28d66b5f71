using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the toolkits model for the version history
    /// </summary>
    public sealed class CommonVersionHistory
    {
        #region field
        /// <summary>
        /// No initializer: Versions is null until assigned.
        /// </summary>
        private ICollection<CommonDocumentVersion> versions;
        /// <summary>
        /// 0 until assigned.
        /// </summary>
        private int latestVersion;

        #endregion

        #region property
        /// <summary>
        ///Gets or sets the collection of the document version.
        /// </summary>
        /// <value>
        /// The collection of document version.
        /// </value>
        public ICollection<CommonDocumentVersion> Versions
        {
            get
            {
                return versions;
            }
            set
            {
                versions = value;
            }
        }

        /// <summary>
        /// Gets or sets the latest version number of the version history.
        /// </summary>
        /// <value>
        /// The latest version number.
        /// </value>
        public int LatestVersionNumber
        {
            get
            {
                return latestVersion;
            }
            set
            {
                latestVersion = value;
            }
        }
        #endregion
    }
}
