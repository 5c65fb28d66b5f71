namespace Obnevio.OfficePlugin.Connector.Token
{
    /// <summary>
    /// THe system properties.
    /// </summary>
    public enum OPSystemProperty
    {
        /// <summary>
        /// Represents current Date
        /// </summary>
        Date,
        /// <summary>
        /// Represents current time
        /// </summary>
        Time,
        /// <summary>
        /// Represents current Date and Time
        /// </summary>
        DateTime,
    }
}
