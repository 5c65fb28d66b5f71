using System;
using Obnevio.OfficePlugin.Base;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the common model for Obnevio repository volume information
    /// </summary>
    public class CommonVolume
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the localized name.
        /// </summary>
        /// <value></value>
        public string LocalizedName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // An empty localized name falls back to Name, which may itself be null.
                if (!String.IsNullOrEmpty(LocalizedName))
                    return LocalizedName;

                return Name;
            }
        }

        /// <summary>
        /// Gets the source logic id.
        /// </summary>
        /// <value>The source logic id.</value>
        public int SourceLogicId
        {
            // -1 until set, from the field initializer below.
            get { return this.sourceLogicalId; }
            set { this.sourceLogicalId = value; }
        }

        /// <summary>
        /// Returns a System.String that represents this instance.
        /// </summary>
        /// <returns>
        /// A DisplayName.
        /// </returns>
        public override string ToString()
        {
            // Can be null when both names are unset.
            return DisplayName;
        }

       
       
       private int sourceLogicalId = -1;
    }

}
