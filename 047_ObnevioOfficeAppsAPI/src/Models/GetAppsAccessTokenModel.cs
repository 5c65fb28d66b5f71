using System.Xml.Serialization;

namespace Obnevio.OfficeAppsAPI.Models
{
    /// <summary>
    /// Model for WOPI parameters tobe renderd in GetAppAccessToken page
    /// </summary>
    public class OfficeActionModel
    {
        /// <summary>
        /// file extension
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// target application name
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// list of available actions , for example WopiAction.view / WopiAction.edit
        /// </summary>
        public string[] Actions { get; set; }
    }

    /// <summary>
    /// Model for WOPI parameters tobe renderd in GetAppAccessToken page
    /// </summary>
    public class OfficeActionListModel
    {
        /// <summary>
        /// lf access token url encoded
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// wopi client host url (e.g. http://localhost:8080)
        /// </summary>
        public string ActionUrl { get; set; }

        /// <summary>
        /// token expire time
        /// </summary>
        public long AccessTokenTTL { get; set; }
    }

    /// <summary>
    /// Plain settable properties with no validation; unset ports default to 0 and strings to null.
    /// </summary>
    public class RepositoryConfigModel
    {
        public string ServerName { get; set; }

        public int Port { get; set; }

        public int SecurePort { get; set; }

        /// <summary>
        /// Stored separately from both ports; nothing in this type links UseSSL to SecurePort.
        /// </summary>
        public bool UseSSL { get; set; }

        public string RepositoryName { get; set; }
    }
}
