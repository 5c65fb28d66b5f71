namespace Obnevio.OfficePlugin.Connector.Token
{


    /// <summary>
    /// Represents a token substitution context referring information from <see cref="IOPConnector"/>.
    /// </summary>
    public interface IOPTokenSubstitutionContext
    {
        /// <summary>
        /// Represents a connector specific user global setting.
        /// </summary>
        object GetSystemProperty(OPSystemProperty systemProperty);
    }
}
