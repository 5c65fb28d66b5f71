using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits common model for repository tag information
    /// </summary>
    public class CommonTag : CommonObnevioItem
    {
        /// <summary>
        /// Gets or sets the localized name.
        /// </summary>
        /// <value>The localized name.</value>
        public String LocalizedName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is secure.
        /// </summary>
        /// <value><c>true</c> if this instance is secure; otherwise, <c>false</c>.</value>
        public bool IsSecure
        {
            get;
            set;
        }

        /// <summary>
        ///  Gets or sets the description.
        /// </summary>
        /// <value></value>
        public String Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text of watermark for a tag.
        /// </summary>
        /// <value>The watermark text.</value>
        public String WatermarkText
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonTag"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        public CommonTag(int id, String name)
        {
            // Name and Id only; Repository and User stay null because the base default constructor
            // runs first.
            Id = id;
            Name = name;
        }
    }
}
