namespace Obnevio.WebAccess.ClientLib
{
    /// <summary>
    /// Represents the essential information of a <see cref="Tag"/> in WebAccess.
    /// </summary>
    public class CommonTag : CommonObnevioItem
    {
        /// <summary>
        /// Gets or sets the localized name of the tag.
        /// </summary>
        public string LocalizedName { get; set; }

        /// <summary>
        /// Gets or sets whether the tag is secure.
        /// </summary>
        public bool IsSecure { get; set; }

        /// <summary>
        /// Gets or sets the description of the tag.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the watermark text of the tag.
        /// </summary>
        public string WatermarkText { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonTag"/> class.
        /// </summary>
        /// <param name="id">Tag ID.</param>
        /// <param name="name">Tag name.</param>
        public CommonTag(int id, string name)
        {
            // Id and Name are the only values set here, so LocalizedName, Description and
            // WatermarkText stay null and IsSecure stays false until a caller assigns them.
            this.Id = id;
            // The name is stored as given; neither null nor an empty string is rejected.
            this.Name = name;
        }
    }
}
