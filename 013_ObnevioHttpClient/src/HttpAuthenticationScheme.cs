namespace Obnevio.HttpClient
{
    /// <summary>
    /// The HTTP authentication scheme used with a credential (values as WinHTTP's WINHTTP_AUTH_SCHEME_*).
    /// </summary>
    public enum HttpAuthenticationScheme
    {
        None = 0,
        Basic = 1,
        Ntlm = 2,
        Passport = 4,
        Digest = 8,
        Negotiate = 16,
    }
}
