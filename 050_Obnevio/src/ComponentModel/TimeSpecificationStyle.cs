namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Defines the style in which the time token is saved to or parsed from xml.
    /// </summary>
    public enum TimeSpecificationStyle
    {
        /// <summary>
        /// The time components are not specified.
        /// </summary>
        NotSpecified = 0,
        /// <summary>
        /// The time components are specified in the Token.
        /// </summary>
        Token = 1,
        /// <summary>
        /// The time components are specified as a time.
        /// </summary>
        Components = 2,
        /// <summary>
        /// The time span style does not allow time components.
        /// </summary>
        None = 3
    }
}
