using System;
using Obnevio.RepositoryAccess;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents toolkits model for an entryproperty
    /// </summary>
    public sealed class CommonEntryProperties
    {
        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public String Extension
        {
            // Both properties are null until assigned.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the MIME type.
        /// </summary>
        /// <value>The MIME type.</value>
        public String MimeType
        {
            get;
            set;
        }
    }
}
