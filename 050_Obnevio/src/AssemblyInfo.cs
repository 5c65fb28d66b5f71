using System.Reflection;
using System.Runtime.CompilerServices;
//
// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly: System.Reflection.AssemblyTitleAttribute("Obnevio.Project")]
[assembly: System.Reflection.AssemblyDescriptionAttribute("")]
[assembly: System.Reflection.AssemblyConfigurationAttribute("Debug")]
[assembly: System.Reflection.AssemblyCompanyAttribute("Obnevio")]
[assembly: System.Reflection.AssemblyProductAttribute("Obnevio.Project")]
[assembly: System.Reflection.AssemblyCopyrightAttribute("Copyright © Obnevio 2019")]
[assembly: System.Reflection.AssemblyTrademarkAttribute("")]
[assembly: System.Reflection.AssemblyCultureAttribute("")]

//
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: System.Reflection.AssemblyVersionAttribute("10.1.0.0")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("10.1.0.0")]
