using System;
using System.Runtime.Serialization;

namespace Obnevio
{
    /// <summary>
    /// This exception is the standard exception returned by all Obnevio components.
    /// </summary>
    [Serializable]
    public class ObnevioException : InvalidOperationException
    {
        private int errorId;
        private string assemblyCode;

        /// <summary>
        /// Creates a new instance of this object.
        /// </summary>
        public ObnevioException()
            : base()
        {
        }

        /// <summary>
        /// Creates a new instance of this exception with the specified message.
        /// </summary>
        /// <param name="message"></param>
        public ObnevioException(String message)
            : base(message)
        {
            // Built from a message alone, the error id defaults to -1; the parameterless
            // constructor leaves it at 0 and AssemblyCode at null.
            errorId = -1;
            assemblyCode = string.Empty;
        }

        /// <summary>
        /// Creates a new instance of this exception with the specified message and another exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public ObnevioException(String message, Exception innerException)
            : base(message, innerException)
        {
            errorId = -1;
            assemblyCode = string.Empty;
        }

        /// <summary>
        /// Creates a new instance of this exception with the specified message and additional information.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="errorId"></param>
        /// <param name="assemblyCode"></param>
        public ObnevioException(String message, int errorId, string assemblyCode)
            : base(message)
        {
            this.errorId = errorId;
            this.assemblyCode = assemblyCode;
        }

        /// <summary>
        /// Creates a new instance of this exception with the specified message, additional information and another exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="errorId"></param>
        /// <param name="assemblyCode"></param>
        /// <param name="innerException"></param>
        public ObnevioException(String message, int errorId, string assemblyCode, Exception innerException)
            : base(message, innerException)
        {
            this.errorId = errorId;
            this.assemblyCode = assemblyCode;
        }

#pragma warning disable SYSLIB0051
        /// <summary>
        /// Création d’une nouvelle instance d’exception dont les valeurs sont issues de serialisation
        /// </summary>
        /// <param name="info">Infos de serialisation</param>
        /// <param name="context">Contexte de serialisation</param>
        protected ObnevioException(SerializationInfo info, StreamingContext context) : base(info, context)
#pragma warning restore SYSLIB0051
        {
            // The key names must match the ones written in GetObjectData, or deserialization
            // throws.
            assemblyCode = info.GetString("AssemblyCode");
            errorId = info.GetInt32("ErrorId");
        }

        /// <summary>
        /// Returns the token value of the error that triggered the exception.
        /// </summary>
        public int ErrorId
        {
            get { return errorId; }
        }

        /// <summary>
        /// Returns the assembly with the code formatted as class + '#' + method name.
        /// </summary>
        public string AssemblyCode
        {
            get { return assemblyCode; }
        }

        /// <summary>
        /// Enables serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data has to be written first so the base deserialization constructor finds
            // its own fields.
            base.GetObjectData(info, context);
            info.AddValue("ErrorId", errorId, typeof(int));
            info.AddValue("AssemblyCode", assemblyCode, typeof(string));
        }
    }
}
