namespace Obnevio.SecurityTokenService
{
    /// <summary>
    /// Represents a ticket kind.
    /// </summary>
    public enum TicketKind
    {
        /// <summary>
        /// Raw unclassified artifacts such as tokens.
        /// </summary>
        Raw = 0,

        /// <summary>
        /// SAML 2.0 tickets.
        /// </summary>
        Saml2_0 = 1,

        /// <summary>
        /// JSON Web Tokens.
        /// </summary>
        Jwt = 2
    }
}
