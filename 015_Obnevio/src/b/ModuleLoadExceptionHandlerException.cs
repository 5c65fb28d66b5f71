using System;
using System.Runtime.Serialization;
using System;
using System.Configuration.Assemblies;
using System.Runtime.Remoting;
using System.Runtime.CompilerServices;

namespace b
{
    /// <summary>
    /// This exception object is thrown from the ModuleLoadExceptionHandler if the 
    /// user code throws an exception during its handling. This object has two fields,
    /// one for the hander's exception, which is expected to be the inner exception of
    /// this one, and one for the error that was being handled.
    /// </summary>
    [Serializable()]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            // The nested exception is the failure the handler was processing; the inner exception
            // is the handler's own failure.
            NestedException = nestedException;
        }

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restores the value stored under the same key by GetObjectData, so both places must
            // use matching names.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        private Exception _nestedException;

        public Exception NestedException
        {
            get { return _nestedException; }
            set { _nestedException = value; }
        }

        /// <summary>
        /// Produces a representation of the exception as a String. The inner exception
        /// contains the user's failure; the outer exception is the handler's and the cause
        /// of it being thrown. The nested exception is the original problem that the handler
        /// is working on and has caused the outer exception to be thrown, and therefore it is
        /// the cause of the problem.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            #region Obtain details of the nested exceptions
            String inner;
            if (this.InnerException != null)
            {
                inner = this.InnerException.ToString();
            }
            else
            {
                // Missing exceptions print as empty sections rather than failing the format.
                inner = String.Empty;
            }
            String nested;
            if (this.NestedException != null)
            {
                nested = this.NestedException.ToString();
            }
            else
            {
                nested = String.Empty;
            }
            #endregion
            // Argument order must match formatString: type, message, inner (primary) text, nested
            // text.
            return String.Format(ModuleLoadExceptionHandlerException.formatString, GetType(),
                (Message != null ? Message : String.Empty), (inner != null ? inner : String.Empty),
                (nested != null ? nested : String.Empty));
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Without this entry the nested exception would be lost when the exception crosses an
            // AppDomain boundary or is serialized.
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
        /// <summary>
        /// {2} holds the inner exception, labelled primary; {3} holds the nested one.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n" +
            "--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n" +
            "--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
    }
}
