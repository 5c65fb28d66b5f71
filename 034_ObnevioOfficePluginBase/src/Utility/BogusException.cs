using System;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Ends an operation that the user cancelled or that was already reported: the callers catch
    /// it and show no error.
    /// </summary>
    [Serializable]
    public class BogusException : Exception
    {
        public BogusException()
        {
        }

        public BogusException(string message)
            : base(message)
        {
        }
    }
}
