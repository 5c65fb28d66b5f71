using System;

namespace Obnevio.OfficePlugin.Resource.Error
{
    /// <summary>Builds the exceptions the document model and its services throw for bad calls.</summary>
    internal static class ER
    {
        internal static Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(param);
        }

        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException();
        }
    }
}
