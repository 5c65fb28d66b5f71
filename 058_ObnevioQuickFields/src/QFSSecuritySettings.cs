namespace Obnevio.QuickFields
{
    /// <summary>How Quick Fields signs in to the session server: the authentication kind, the URI scheme and the credentials.</summary>
    public class QFSSecuritySettings
    {
        /// <summary>Windows authentication, or a user name and password.</summary>
        public QFSAuthenticationType Type { get; set; }

        /// <summary>The URI scheme of the server address ("http" or "https").</summary>
        public string Scheme { get; set; } = "http";

        public string UserName { get; set; }
        public SecureString Password { get; set; }
    }

    /// <summary>How Quick Fields signs in to the session server.</summary>
    public enum QFSAuthenticationType
    {
        Windows,
        UserNameAndPassword
    }

    /// <summary>Layout state of the Quick Fields window kept in the UI settings.</summary>
    public enum QFUISettings
    {
        Default
    }
}
