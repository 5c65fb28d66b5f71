namespace Obnevio.HttpClient
{
    using System;

    /// <summary>
    /// Credential information required for Http Authentication.
    /// </summary>
    [Serializable]
    public class HttpCredential
    {
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or Sets Token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or Sets Scheme
        /// </summary>
        public HttpAuthenticationScheme Scheme { get; set; }
    }
}
