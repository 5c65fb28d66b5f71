using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// represents the toolkits data model for Link Type 
    /// </summary>
    public class CommonEntryLinkType
    {
        /// <summary>
        /// Gets the description of a link type
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the unlocalized name of source entry for a link type.
        /// </summary>
        public string SourceName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the localized name of source entry for a link type.
        /// </summary>
        public string LocalizedSourceName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the display name of source entry for a link type.
        /// </summary>
        public string DisplaySourceName
        {
            get
            {
                // An empty localized name counts as missing, so the unlocalized name is used; if
                // both are empty or null, SourceName is returned as it is.
                if (!String.IsNullOrEmpty(LocalizedSourceName))
                    return LocalizedSourceName;

                return SourceName;
            }
        }

        /// <summary>
        /// Gets the unlocalized name of target entry for a link type.
        /// </summary>
        public string TargetName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the localized name of target entry for a link type.
        /// </summary>
        public string LocalizedTargetName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the display name of target entry for a link type.
        /// </summary>
        public string DisplayTargetName
        {
            get
            {
                // Same fallback as DisplaySourceName: LocalizedTargetName wins only when it is
                // non-empty.
                if (!String.IsNullOrEmpty(LocalizedTargetName))
                    return LocalizedTargetName;

                return TargetName;
            }
        }
    }

    /// <summary>
    /// toolkits model for Link
    /// </summary>
    public class CommonEntryLink
    {
        /// <summary>
        ///Gets the link type of the link.
        /// </summary>
        public CommonEntryLinkType LinkType
        {
            // All link members are auto-properties, so they are null until assigned.
            get;
            set;
        }
        /// <summary>
        /// Gets the source of the link.
        /// </summary>
        public CommonEntry Source
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the target of the link.
        /// </summary>
        public CommonEntry Target
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the note attached to the link.
        /// </summary>
        public string Notes
        {
            get;
            set;
        }
    }
    
}
