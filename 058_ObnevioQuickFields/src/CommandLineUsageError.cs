using System;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// The faults CommandLineParser finds in the command line (CommandLineArgs.UsageError), one bit each.
    /// </summary>
    [Flags]
    public enum CommandLineUsageError
    {
        None = 0,
        NoSessionSpecified = 0x1,
        SessionFileNotFound = 0x2,
        MissingCultureString = 0x4,
        InvalidCultureString = 0x8,
        MissingCustomHelpPath = 0x10
    }
}
