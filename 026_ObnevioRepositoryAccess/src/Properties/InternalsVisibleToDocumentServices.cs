// The DSMethodTracer of Obnevio.DocumentServices traces through the internal MethodTracerBase.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Obnevio.DocumentServices")]
