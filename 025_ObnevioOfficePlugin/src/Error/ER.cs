// The add-in assembly's own error helper (each add-in carries one, as Obnevio.OfficePlugin.Common does its own): builds the exceptions
// its ribbon operations throw for calls they do not serve.
using System;

namespace Obnevio.OfficePlugin.Resource.Error
{
    internal static class ER
    {
        internal static Exception NewNotImplementedException()
        {
            return new NotImplementedException();
        }
    }
}
