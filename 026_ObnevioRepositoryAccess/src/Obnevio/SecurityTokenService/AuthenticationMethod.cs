namespace Obnevio.SecurityTokenService
{
    /// <summary>
    /// The mechanism used by Obnevio Server to authenticate users.
    /// </summary>
    public enum AuthenticationMethod
    {
        /// <summary>
        /// Windows Authentication.
        /// </summary>
        Windows = 0,
        /// <summary>
        /// Obnevio Authentication.
        /// </summary>
        Obnevio = 1,
        /// <summary>
        /// GenericLdap Authentication.
        /// </summary>
        GenericLdap = 2,
        /// <summary>
        /// Saml Authentication.
        /// </summary>
        Saml = 3
    }
}
