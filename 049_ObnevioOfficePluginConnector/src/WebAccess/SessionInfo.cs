/*
 * Holds the session details the web access server returns, such as user, server, port, locale and
 * feature data, as settable properties with no logic beyond one default.
 */
using System;

namespace Obnevio.OfficePlugin.Connector.WebAccess
{
    /// <summary>
    /// REST session infomation returned from GetSessionInfo
    /// </summary>
    internal class SessionInfo
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a new instance can be enumerated without a
        /// null check.
        /// </summary>
        public string[] ServerFeatures { get; set; } = Array.Empty<string>();

        public int Privileges { get; set; }

        public int FeatureRights { get; set; }

        public bool ReadOnly { get; set; }

        public bool Shared { get; set; }

        public int AuditClasses { get; set; }

        public string UserName { get; set; }

        public string UserSid { get; set; }

        public string ServerName { get; set; }

        public int Port { get; set; }

        public string WAVersion { get; set; }

        public bool CreateNewSession { get; set; }

        public string LocaleName { get; set; }

        public string TimeZoneId { get; set; }

        public string CalendarType { get; set; }

        public bool CloudMode { get; set; }

        public string HiddenFeatures { get; set; }

        public string RepositoryDisplayName { get; set; }

        public string AccountId { get; set; }
    }
}
