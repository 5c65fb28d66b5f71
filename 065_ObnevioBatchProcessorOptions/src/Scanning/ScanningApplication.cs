using System;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Scanning
{
    /// <summary>Which program of the suite is running on the Batch Processor runtime.</summary>
    public enum ApplicationType
    {
        BatchProcessor,
        Scanning
    }

    /// <summary>A Batch Processor program that knows which of the suite's programs it is.</summary>
    public abstract class ScanningApplication : BPApplication
    {
        public abstract ApplicationType ApplicationType { get; }
    }

    /// <summary>The scanning settings the options pages edit; one instance per program run.</summary>
    public class ScanSettings
    {
        static readonly ScanSettings current = new ScanSettings();

        public static ScanSettings Current
        {
            get { return current; }
        }

        /// <summary>Gets or sets where help is shown from: the help file (Chm), the web, or not yet decided (None).</summary>
        public HelpProviderMethod HelpMethod { get; set; }

        /// <summary>Gets or sets whether the program may check that online help can be reached.</summary>
        public bool CanCheckForInternetHelpPing { get; set; } = true;
    }
}
