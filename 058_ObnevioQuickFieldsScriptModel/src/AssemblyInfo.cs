using System.Reflection;

// Scripts and Quick Fields name this assembly with its version (SR.ScriptModelAssembly).
[assembly: AssemblyTitle("Obnevio.QuickFields.ScriptModel")]
[assembly: AssemblyVersion("8.1.0.0")]
