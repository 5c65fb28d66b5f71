using System;

namespace Obnevio.DocumentServices
{
    /// <summary>An error met while the import engine validates or imports a package.</summary>
    [Serializable]
    public class ImportEngineException : Exception
    {
        public ImportEngineException(string message) : base(message) { }
        public ImportEngineException(string message, Exception innerException) : base(message, innerException) { }
    }
}
