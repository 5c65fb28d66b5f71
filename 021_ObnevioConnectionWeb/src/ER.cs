/*
 * Builds exceptions whose messages come from a lazily created singleton table that maps numeric
 * error codes to format strings from the Errors resources. Each factory chooses the exception type
 * and an ErrorType category. It looks up the code's text, falling back to DefaultError for unknown
 * codes, and applies any arguments. AppendErrorCode then wraps message, category and code into
 * Errors.ErrorFormatString. The table is filled once, when the first factory call creates the
 * instance.
 */
namespace Obnevio.Connection.Web
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;

    internal sealed class ER
    {
        /// <summary>
        /// Cast to int and passed as format argument {1}, so the order of members sets the numbers
        /// shown: Generic is 0, NotSupported is 8.
        /// </summary>
        internal enum ErrorType
        {
            Generic,
            InvalidOperation,
            Windows,
            ObjectDisposed,
            IndexOutOfRange,
            KeyNotFound,
            Argument,
            NotImplemented,
            NotSupported
        }

        private const string assemblyCode = "";
        private static ER instance;

        /// <summary>
        /// Keys into errorMapping; DefaultError also serves as the fallback text for any code not
        /// in the table.
        /// </summary>
        internal const int DefaultError = 0;
        internal const int NotSupported = 1;
        internal const int NotImplemented = 2;
        internal const int ArgumentNull = 3;
        internal const int ArgumentOutOfRangeDefault = 4;
        internal const int KeyNotFound = 5;
        internal const int IndexOutOfRange = 6;
        internal const int ObjectDisposed = 7;
        internal const int GenericInvalidOperation = 8;
        internal const int GenericInvalidOperationWithInfo = 9;
        internal const int UnexpectedError = 10;
        internal const int AccessDeniedUser = 100;
        internal const int ConnectionClosed = 101;

        private Dictionary<int, string> errorMapping = new ();

        private ER()
        {
            errorMapping = new Dictionary<int,string>();
            // Must fill the table before any lookup, since FormatErrorMessage indexes it directly
            // and would throw KeyNotFoundException for DefaultError on an empty table.
            ConstructErrorMapping();
        }

        private static ER Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ER();
                }
                return instance;
            }
        }

        private static IDictionary<int, string> ErrorMapping => Instance.errorMapping;

        private static string ErrorFormatString => Errors.ErrorFormatString;

        private static string NullToString => Errors.Null;

        /// <summary>
        /// An unknown code such as 42 still shows up in the result: the message is DefaultError's
        /// text, while 42 goes into the code field as "0042".
        /// </summary>
        private static string FormatErrorMessage(int type, int errorCode)
        {
            string? message = string.Empty;
            if (ErrorMapping.ContainsKey(errorCode))
            {
                message = ErrorMapping[errorCode];
            }
            else
            {
                message = ErrorMapping[DefaultError];
            }

            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Arguments are applied only to a known code's template; for an unknown code the fallback
        /// text is used unformatted and the arguments are dropped. string.Format throws
        /// FormatException if the template refers to more arguments than were passed.
        /// </summary>
        private static string FormatErrorMessage(int type, int errorCode, params object[] args)
        {
            string? message = string.Empty;

            if (ErrorMapping.ContainsKey(errorCode))
            {
                message = string.Format(ErrorMapping[errorCode], args); 
            }
            else
            {
                message = ErrorMapping[DefaultError];
            }

            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Arguments map as {0} message, {1} category, {2} assemblyCode, {3} code; "D4" pads to
        /// four digits, so 9 becomes "0009" and 101 becomes "0101".
        /// </summary>
        private static string AppendErrorCode(string message, int type, int errorCode)
        {
            return string.Format(ErrorFormatString, message, type, assemblyCode, errorCode.ToString("D4"));
        }

        /// <summary>
        /// Frame 0 is this method and frame 1 its caller, so the message names the caller's
        /// reflected type, method and source line (0 when no symbols are present). Any failure
        /// while reading the stack falls back to the generic message without this information.
        /// </summary>
        internal static Exception NewInvalidOperationException()
        {
            try
            {
                StackTrace stackTrace = new StackTrace(true);
                if (stackTrace.FrameCount > 1)
                {
                    StackFrame stackFrame = stackTrace.GetFrame(1);
                    MethodBase method = stackFrame.GetMethod();
                    int lineNumber = stackFrame.GetFileLineNumber();

                    Type? type = method.ReflectedType;
                    if (type != null)
                    {
                        return new InvalidOperationException(
                            FormatErrorMessage(
                            (int)ErrorType.InvalidOperation,
                            GenericInvalidOperationWithInfo,
                            type.Name,
                            method.Name,
                            lineNumber));
                    }
                }
            }
            catch
            {
                // Ignore the exceptions.
            }

            return new InvalidOperationException(FormatErrorMessage(
                (int)ErrorType.InvalidOperation,
                GenericInvalidOperation));
        }

        internal static Exception NewInvalidOperationException(int errorCode)
        {
            // Passing null for args takes the unformatted branch of the three-parameter overload.
            return NewInvalidOperationException(errorCode, null, null);
        }

        /// <summary>
        /// A null args array yields the bare template; a non-null one, even an empty array, goes
        /// through string.Format.
        /// </summary>
        internal static Exception NewInvalidOperationException(
            int errorCode,
            Exception? inner,
            params object[] args)
        {
            if (args == null)
            {
                return new InvalidOperationException(
                    FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
            }

            return new InvalidOperationException(
                FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
        }

        /// <summary>
        /// Called with no extra arguments, args is an empty array rather than null, so the template
        /// goes through string.Format; a template without placeholders comes back unchanged.
        /// </summary>
        internal static Exception NewInvalidOperationException(
            int errorCode,
            params object[] args)
        {
            if (args == null)
            {
                return new InvalidOperationException(
                    FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode));
            }

            return new InvalidOperationException(
                FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args));
        }

        internal static Exception NewException(int errorCode)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
        }

        internal static Exception NewException(int errorCode, Exception innerException)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
        }

        internal static Exception NewException(int errorCode, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
        }

        internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args), innerException);
        }

        internal static Exception NewObjectDisposedException(string objectName)
        {
            return new ObjectDisposedException(objectName, FormatErrorMessage(
                (int)ErrorType.ObjectDisposed,
                ObjectDisposed,
                objectName));
        }

        internal static Exception NewIndexOutOfRangeException(object? index)
        {
            // Errors.Null replaces a null index so the message has a readable value to show.
            if (index == null)
            {
                index = NullToString;
            }

            return new IndexOutOfRangeException(FormatErrorMessage(
                (int)ErrorType.IndexOutOfRange,
                IndexOutOfRange,
                index));
        }

        internal static Exception NewKeyNotFoundException(object? key)
        {
            if (key == null)
            {
                key = NullToString;
            }

            return new KeyNotFoundException(FormatErrorMessage(
                (int)ErrorType.KeyNotFound,
                KeyNotFound,
                key));
        }

        internal static Exception NewArgumentException(int errorCode, string param)
        {
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode), param);
        }

        internal static Exception NewArgumentException(int errorCode, string param, params object[] args)
        {
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode, args), param);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg)
        {
            return NewArgumentOutOfRangeException(arg, null);
        }

        /// <summary>
        /// A null or empty rangeMessage gives the formatted default text for code 4 with the
        /// argument name; otherwise the caller's text is used as is, without the code suffix.
        /// </summary>
        internal static Exception NewArgumentOutOfRangeException(string arg, string? rangeMessage)
        {
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg,
                    FormatErrorMessage(
                    (int)ErrorType.Argument,
                    ArgumentOutOfRangeDefault,
                    arg));
            }

            return new ArgumentOutOfRangeException(arg, rangeMessage);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg, object value)
        {
            return NewArgumentOutOfRangeException(arg, value, null);
        }

        /// <summary>
        /// Same choice as the two-argument overload, with the offending value also given to the
        /// exception.
        /// </summary>
        internal static Exception NewArgumentOutOfRangeException(
            string arg,
            object? value,
            string? rangeMessage)
        {
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, value,
                    FormatErrorMessage(
                    (int)ErrorType.Argument,
                    ArgumentOutOfRangeDefault,
                    arg));
            }

            return new ArgumentOutOfRangeException(arg, value, rangeMessage);
        }

        internal static Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(FormatErrorMessage((int)ErrorType.Argument,
                ArgumentNull,
                param));
        }

        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException(FormatErrorMessage(
                (int)ErrorType.NotSupported,
                NotSupported));
        }

        /// <summary>
        /// Category and code are NotImplemented, while the thrown type is NotSupportedException, so
        /// handlers for NotSupportedException also catch this.
        /// </summary>
        internal static Exception NewNotImplementedException()
        {
            return new NotSupportedException(FormatErrorMessage(
                (int)ErrorType.NotImplemented,
                NotImplemented));
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so each code constant must
        /// keep a distinct value or the first factory call fails.
        /// </summary>
        private void ConstructErrorMapping()
        {
            errorMapping.Add(DefaultError, Errors.DefaultError);
            errorMapping.Add(NotSupported, Errors.NotSupported);
            errorMapping.Add(NotImplemented, Errors.NotImplemented);
            errorMapping.Add(ArgumentNull, Errors.ArgumentNull);
            errorMapping.Add(ArgumentOutOfRangeDefault, Errors.ArgumentOutOfRangeDefault);
            errorMapping.Add(KeyNotFound, Errors.KeyNotFound);
            errorMapping.Add(IndexOutOfRange, Errors.IndexOutOfRange);
            errorMapping.Add(ObjectDisposed, Errors.ObjectDisposed);
            errorMapping.Add(GenericInvalidOperation, Errors.GenericinvalidOperation);
            errorMapping.Add(GenericInvalidOperationWithInfo, Errors.GenericInvalidOperationWithInfo);
            errorMapping.Add(UnexpectedError, Errors.UnexpectedError);
            errorMapping.Add(AccessDeniedUser, Errors.AccessDeniedUser);
            errorMapping.Add(ConnectionClosed, Errors.ConnectionClosed);
        }
    }
}
