using System.Reflection;
using System.Resources;

#if SIGN
[assembly: AssemblyKeyFile("../LFKey.snk")]
#endif
[assembly: AssemblyVersion("11.0.0.0")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyTitle("Obnevio Repository Access")]
