namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// The class that defines which distribution type the user selected for this distribution.
    /// It is used to pass distribution info between the Metadata component and
    /// other components, such as Email Import, Scan Tool, etc.
    /// </summary>
    public sealed class ObnevioDistribution
    {
        /// <summary>
        /// Carries the user's distribution choices from the Metadata component to the import tools.
        /// </summary>
        public bool FileDistribution { get; set; }

        public bool LinkToMessage { get; set; }

        public ObnevioLinkType LinkType { get; set; }

        /// <summary>
        /// The link types offered to choose from, with LinkType holding the chosen one.
        /// </summary>
        public System.Collections.Generic.ICollection<ObnevioLinkType> LinkTypes { get; set; }
    }
}
