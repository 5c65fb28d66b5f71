using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Runtime;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// The agent's settings, kept as Settings.xml under AppInfo.BaseDirectory and edited from the console.
    /// </summary>
    [DataContract]
    public class Settings : IExtensibleDataObject
    {
        /// <summary>
        /// As a data member it is saved with the settings, and MaxNumberOfAgents returns the saved
        /// value rather than the current processor count.
        /// </summary>
        [DataMember] int maxNumberOfAgents = Environment.ProcessorCount;
        [DataMember] int numberOfAgents = 1;
        [DataMember] int inactivity = 60;
        [DataMember] LoggingLevel logging = LoggingLevel.Medium;
        [DataMember] int retention = 30;
        [DataMember] string cultureSetting;
        [DataMember] bool remoteConnectionsAllowed;
        [DataMember] bool disableRemoteConnections;
        [DataMember] bool remoteConfiguration;
        [DataMember] int remoteServicePort = 8092;
        [DataMember] bool windowsAuthentication;
        [DataMember] bool hideTasks = true;
        [DataMember] EmailProperties emailProperties;
        [NonSerialized] ExtensionDataObject theData;

        /// <summary>
        /// How many schedules may run at once (one processor each).
        /// </summary>
        public int NumberOfAgents { get { return this.numberOfAgents; } set { this.numberOfAgents = value; } }

        public int MaxNumberOfAgents { get { return this.maxNumberOfAgents; } }

        /// <summary>
        /// Minutes without output after which a running session counts as inactive.
        /// </summary>
        public int Inactivity { get { return this.inactivity; } set { this.inactivity = value; } }

        public LoggingLevel Logging { get { return this.logging; } set { this.logging = value; } }

        /// <summary>
        /// Days that results and logs are kept.
        /// </summary>
        public int Retention { get { return this.retention; } set { this.retention = value; } }

        public string CultureSetting { get { return this.cultureSetting; } set { this.cultureSetting = value; } }
        public bool RemoteConnectionsAllowed { get { return this.remoteConnectionsAllowed; } set { this.remoteConnectionsAllowed = value; } }
        public bool DisableRemoteConnections { get { return this.disableRemoteConnections; } set { this.disableRemoteConnections = value; } }
        public bool RemoteConfigurationAllowed { get { return this.remoteConfiguration; } set { this.remoteConfiguration = value; } }
        public int RemoteServicePort { get { return this.remoteServicePort; } set { this.remoteServicePort = value; } }
        public bool WindowsAuthentication { get { return this.windowsAuthentication; } set { this.windowsAuthentication = value; } }
        public bool HideTasks { get { return this.hideTasks; } set { this.hideTasks = value; } }
        public EmailProperties EmailProperties { get { return this.emailProperties; } set { this.emailProperties = value; } }
        /// <summary>
        /// Holds elements read from the file that have no member here, so saving again writes them
        /// back.
        /// </summary>
        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }

        public void WriteXml(XmlWriter writer, string elementName)
        {
            ItemXml.Write(writer, this, elementName);
        }
    }

    /// <summary>
    /// Which runs send an e-mail report.
    /// </summary>
    [Flags]
    [DataContract]
    public enum EmailReportType
    {
        /// <summary>
        /// A flags enum: SendOnError | SendOnWarning (3) sends on either, and DoNotSend is the
        /// absence of both.
        /// </summary>
        [EnumMember] DoNotSend = 0,
        [EnumMember] SendOnError = 1,
        [EnumMember] SendOnWarning = 2,
    }

    /// <summary>
    /// When e-mail reports go out.
    /// </summary>
    [DataContract]
    public class SchedulingOption
    {
        [DataMember] bool enabled;
        [DataMember] bool runOnSessionEnd = true;
        [DataMember] TimeSpan startTime;
        [DataMember] short daysOfWeek;
        [DataMember] EmailReportType emailReport = EmailReportType.SendOnError;

        public bool Enabled { get { return this.enabled; } set { this.enabled = value; } }
        public bool RunOnSessionEnd { get { return this.runOnSessionEnd; } set { this.runOnSessionEnd = value; } }
        public EmailReportType EmailReport { get { return this.emailReport; } set { this.emailReport = value; } }
    }

    /// <summary>
    /// The SMTP server and addresses of the e-mail reports. The password is kept as a SecureString cipher.
    /// </summary>
    [DataContract]
    public class EmailProperties : IExtensibleDataObject
    {
        [DataMember] string serverName;
        [DataMember] int port = 25;
        [DataMember] bool useSSL;
        [DataMember] bool useDefaultAuthentication;
        [DataMember] string userName;
        [DataMember] string password;
        [DataMember] string from;
        [DataMember] string to;
        [DataMember] string subject;
        [DataMember] SchedulingOption schedule;
        [NonSerialized] ExtensionDataObject theData;

        public string Server { get { return this.serverName; } set { this.serverName = value; } }
        public int Port { get { return this.port; } set { this.port = value; } }
        public bool UseSSL { get { return this.useSSL; } set { this.useSSL = value; } }
        public bool UseDefaultAuthentication { get { return this.useDefaultAuthentication; } set { this.useDefaultAuthentication = value; } }
        public string User { get { return this.userName; } set { this.userName = value; } }
        public string Password { get { return this.password; } set { this.password = value; } }
        public string FromAddress { get { return this.from; } set { this.from = value; } }
        public string Recipients { get { return this.to; } set { this.to = value; } }
        public string Subject { get { return this.subject; } set { this.subject = value; } }
        /// <summary>
        /// Created on first read, so callers never get null. A new one is disabled, runs on session
        /// end and sends on error.
        /// </summary>
        public SchedulingOption Schedule { get { return this.schedule ?? (this.schedule = new SchedulingOption()); } set { this.schedule = value; } }
        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }
    }

    /// <summary>
    /// Where the agent keeps its files: appSetting "BaseDirectory" of the program's .config (relative to the
    /// program's folder), else CommonApplicationData\Obnevio\Quick Fields Agent.
    /// </summary>
    public static class AppInfo
    {
        static string baseDirectory;

        public static string ProgramDirectory
        {
            // The folder of the assembly holding AppInfo. The Quick Fields process is started with
            // this folder as its working directory.
            get { return Path.GetDirectoryName(typeof(AppInfo).Assembly.Location); }
        }

        public static string BaseDirectory
        {
            get
            {
                // Worked out once and cached. The setter overrides the value, and setting null
                // makes the next read work it out again.
                if (baseDirectory == null)
                {
                    string configured = ConfigurationManager.AppSettings["BaseDirectory"];
                    baseDirectory = string.IsNullOrEmpty(configured)
                        ? Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio"), "Quick Fields Agent")
                        : Path.Combine(ProgramDirectory, configured);
                }
                return baseDirectory;
            }
            set { baseDirectory = value; }
        }
    }
}
