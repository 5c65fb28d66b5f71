namespace Obnevio.OfficePlugin.Connector.Token
{
    /// <summary>
    /// The system global properties.
    /// </summary>
    public enum OPGlobalProperty
    {
        /// <summary>
        /// Unknown type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Represents current user
        /// </summary>
        User = 1,
    }
}
