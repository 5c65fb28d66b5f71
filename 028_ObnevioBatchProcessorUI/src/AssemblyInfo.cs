using System.Reflection;
using System.Runtime.InteropServices;
using Obnevio.BatchProcessor;

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("bca9b6e1-80f8-4425-b281-e88fa044a962")]

[assembly: BatchProcessorPluginInfoBuilder(
    "Obnevio Batch Processor UI",
    "Ui for Obnevio Batch Processor",
    Version = "8.0.0",
    IncludesLtfsTokens = true,
    IncludesNameTokens = true,
    IncludesSourceDirectoryTokens = true)]

[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("Obnevio Team")]
[assembly: AssemblyProduct("Obnevio Batch Processor UI")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("8.1.0.0")]
[assembly: AssemblyFileVersion("8.1.0.0")]
