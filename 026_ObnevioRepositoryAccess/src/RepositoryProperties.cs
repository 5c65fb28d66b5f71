using System;
using System.Linq;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A plain holder for repository setup values. No property validates its value, and every
    /// reference or nullable property defaults to null.
    /// </summary>
    public class RepositoryProperties
    {
        /// <summary>Repository Name</summary>
        public String Name { get; set; }

        /// <summary>Repository Aliases</summary>
        public String[] Aliases { get; set; }

        /// <summary>DatabaseType</summary>
        public SqlDbmsType Dbms { get; set; }

        /// <summary>DatabaseServer</summary>
        public String DatabaseServer { get; set; }

        /// <summary>DatabaseName</summary>
        public String DatabaseName { get; set; }

        /// <summary>SqlUserID</summary>
        public String SqlUserId { get; set; }

        /// <summary>SqlPassword</summary>
        public String SqlPassword { get; set; }

        /// <summary>RepositoryDirectory</summary>
        public String RepositoryDirectory { get; set; }

        /// <summary>DatabaseDriverName</summary>
        public String DatabaseDriverName { get; set; }

        /// <summary>OracleDriver</summary>
        public String OracleDriver
        {
            // OracleDriver is another name for DatabaseDriverName. Setting either one changes the
            // value read from both.
            get { return this.DatabaseDriverName; }
            set { this.DatabaseDriverName = value; }
        }

        /// <summary>DatabaseDriverOptions</summary>
        public String DatabaseDriverOptions { get; set; }

        /// <summary>SearchUrl</summary>
        public String SearchUrl { get; set; }

        /// <summary>SearchPort</summary>
        public Int32 SearchPort { get; set; }

        /// <summary>SearchIndexerUrl</summary>
        public String SearchIndexerUrl { get; set; }

        /// <summary>SearchControllerUrl</summary>
        public String SearchControllerUrl { get; set; }

        /// <summary>SearchLanguage</summary>
        public String SearchLanguage { get; set; }

        /// <summary>SearchDirectory</summary>
        public String SearchDirectory { get; set; }

        /// <summary>VolumeName</summary>
        public String VolumeName { get; set; }

        /// <summary>VolumePath</summary>
        public String VolumePath { get; set; }

        /// <summary>AuditLogPath</summary>
        public String AuditLogPath { get; set; }

        /// <summary>AuditLogArchivalDirectory</summary>
        public String AuditLogArchiveDirectory { get; set; }

        /// <summary>Indicates whether or not to create the datasource</summary>
        public bool IsCreateDatabase { get; set; }

        /// <summary>UpgradeCatalog</summary>
        public Boolean? IsUpgradeCatalog { get; set; }

        /// <summary>UseSSL</summary>
        public Boolean? IsCatalogUseSSL { get; set; }

        /// <summary>Account Id</summary>
        public String AccountId { get; set; }

        /// <summary>ACS Authentication Data</summary>
        public String AcsAuthenticationData { get; set; }

        /// <summary>Catalog Data Node Number</summary>
        public int? CatalogDataNodeNumber { get; set; }

        /// <summary>Originating cluster node.</summary>
        public String ClusterNode { get; set; }

        /// <summary>
        /// The model UUID of this repository when this information was requested from a catalog server.
        /// </summary>
        public String ModelUuidOverride { get; set; }

        /// <summary>Notification Service queue URL</summary>
        public String ActivityNotificationQueueUrl { get; set; }

        /// <summary>Background notification queue URL</summary>
        public String BackgroundActivityNotificationQueueUrl { get; set; }
    }
}
