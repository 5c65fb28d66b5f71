namespace Obnevio.QuickFields
{
    /// <summary>
    /// contains all the command line args passed to the agent
    /// </summary>
    public struct CommandLineArgs
    {
        /// <summary>
        /// null = not specified on command line
        /// true = specified with no value or with first letter who's value is one of yYtT1
        /// false = also if the flag was specified but the value started with a letter that wasn't one of yYtT1
        /// </summary>
        public bool? RightToLeft { get; set; }

        /// <summary>
        /// Kept as given even when invalid; validity is recorded in UsageError.
        /// </summary>
        public string CultureInfo { get; set; }

        public string CustomHelpUrl { get; set; }

        public bool ScheduledStoring { get; set; }

        public bool UnattendedProcessing { get; set; }

        public string SessionToOpen { get; set; }

        public string OutputFile { get; set; }

        public string ResultFile { get; set; }

        /// <summary>
        /// Null when not given, in which case AgentErrorLogger writes nothing.
        /// </summary>
        public string ErrorFile { get; set; }

        public string SummaryFile { get; set; }

        public string DataDirectory { get; set; }

        /// <summary>
        /// Taken from the token after -s or -u; PasswordIsEncrypted tells how to read it.
        /// </summary>
        public SecureString SessionPassword { get; set; }

        public bool PasswordIsEncrypted { get; set; }

        public bool DeactivateLicense { get; set; }

        public bool AgentActivate { get; set; }

        public bool ShowDebugTools { get; set; }

        public bool AgentSessionValidate { get; set; }

        public string AgentSessionValidateLog { get; set; }

        /// <summary>
        /// Problems are combined with |; None means parsing found none.
        /// </summary>
        public CommandLineUsageError UsageError { get; set; }
    }
}
