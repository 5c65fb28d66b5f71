/*
 * Carries another exception's message, stack trace text and assembly-qualified type name without
 * holding the exception object itself. StackTrace returns the captured text instead of the
 * wrapper's own trace. The type name and trace are written and read under their own keys during
 * serialization.
 */
using System;
using System.Text;

namespace Obnevio
{
    [Serializable]
    public sealed class WrappedException : Exception
    {
        private String wrappedExceptionType;
        private String stackTrace;

        public WrappedException(Exception exceptionToWrap) :
            this(exceptionToWrap, null)
        {
        }

        public WrappedException(Exception exceptionToWrap, Exception innerException) : 
            base(exceptionToWrap.Message, innerException)
        {
            // The trace is copied as a string now; it stays null if the wrapped exception was
            // never thrown.
            stackTrace = exceptionToWrap.StackTrace;
            wrappedExceptionType = exceptionToWrap.GetType().AssemblyQualifiedName;
        }

        private WrappedException(
           System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context) : 
            base(info, context)
        {
            wrappedExceptionType = info.GetString("WrappedExceptionType");
            stackTrace = info.GetString("WrappedStackTrace");
        }

        public string WrappedExceptionType 
        {
            get { return wrappedExceptionType; }
        }

        public override string StackTrace
        {
            get { return stackTrace; }
        }

        /// <summary>
        /// These keys must match the ones the private serialization constructor reads back.
        /// </summary>
        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("WrappedExceptionType", wrappedExceptionType);
            info.AddValue("WrappedStackTrace", stackTrace);
            base.GetObjectData(info, context);
        }
    }
}
