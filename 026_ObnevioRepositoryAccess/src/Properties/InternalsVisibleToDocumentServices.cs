// Added for 003 (Obnevio.DocumentServices): its DSMethodTracer traces through 026's internal MethodTracerBase.
// New file; none of 026's own files are changed.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Obnevio.DocumentServices")]
