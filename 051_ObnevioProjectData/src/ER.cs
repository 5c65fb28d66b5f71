using System;
using System.Globalization;
using System.Resources;
using System.Diagnostics;


namespace Obnevio.Project.Data
{
    /// <summary>
    /// Builds exception messages from numeric codes. Each message is the localized template for the
    /// code followed by a suffix laid out by the ErrorFormatString resource, so the same failure
    /// carries the same code in any UI language.
    /// </summary>
    internal sealed class ER
    {
        #region ErrorTypes
        /// <summary>
        /// The numeric value of each member becomes the first number of the message suffix.
        /// Renumbering a member changes the text that users and logs see.
        /// </summary>
        internal enum ErrorType
        {
            /// <summary>
            /// Default error type.
            /// </summary>
            Generic = 0,


            /// <summary>
            /// Error with of invalid operation.
            /// </summary>
            InvalidOperation = 1,


            /// <summary>
            /// Windows error.
            /// </summary>
            Windows = 2,


            /// <summary>
            /// Error with disposing.
            /// </summary>
            ObjectDisposed = 3,


            /// <summary>
            /// Error with argument indexing
            /// </summary>
            IndexOutOfRange = 4,


            /// <summary>
            /// Error finding key.
            /// </summary>
            KeyNotFound = 5,


            /// <summary>
            /// Error with an invalid argument.
            /// </summary>
            Argument = 6,


            /// <summary>
            /// Occurs when not implemented.
            /// </summary>
            NotImplemented = 7,


            /// <summary>
            /// Error indicating the operation is not supported.
            /// </summary>
            NotSupported = 8,

            /// <summary>
            /// Error with the driver not being installed when trying to perform an operation
            /// </summary>
            DriverNotInstalled = 15,

        }
        #endregion


        #region Static

        #region Variables
        /// <summary>
        /// Fills the {2} slot of ErrorFormatString, between the error type and the four-digit code.
        /// </summary>
        const string assemblyCode = "LPD";

        /// <summary>
        /// This instance of the ER class.
        /// </summary>
        private static ER instance;
        #endregion


        #region Singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static ER Instance
        {
            // Created on first use. The constructor reads every template from Errors at that
            // moment, so the templates stay in the culture that was in effect then, even if it
            // changes later.
            get
            {
                if (instance == null)
                {
                    instance = new ER();
                }
                return instance;
            }
        }
        #endregion


        /// <summary>
        /// The dictionary for error codes to text.
        /// </summary>
        private static System.Collections.Generic.IDictionary<int, string> ErrorMapping
        {
            get
            {
                return Instance.errorMapping;
            }
        }


        /// <summary>
        /// Format string used for creating the error message.
        /// </summary>
        private static string ErrorFormatString
        {
            get
            {
                // Read on every call, unlike the cached templates, so it follows the current
                // culture.
                return Errors.ErrorFormatString;
            }
        }



        /// <summary>
        /// Text for null parameters.
        /// </summary>
        private static string NullToString
        {
            get
            {
                // Localized text put into messages when an index or key argument is null.
                return Errors.Null;
            }
        }



        #region Public
        /// <summary>
        /// Constructs a formatted error message with the given error code.
        /// </summary>
        /// <param name="type">The type of the error.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="args">Parameters to form the error message.</param>
        /// <returns>The error message.</returns>
        internal static string FormatErrorMessage(ErrorType type, int errorCode, params object[] args)
        {
            // Casting the enum routes the call to the private overload that formats args. With no
            // args, the array is empty rather than null.
            return FormatErrorMessage((int)type, errorCode, args);
        }


        /// <summary>
        /// Constructs a formatted error message with the given error code.
        /// </summary>
        /// <param name="type">The type of the error.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns>The error message.</returns>
        internal static string FormatErrorMessage(int type, int errorCode)
        {
            string message = string.Empty;
            // Codes missing from the mapping fall back to the code 0 text, but the suffix still
            // shows the requested code. The template is returned unformatted here, so placeholders
            // such as {0} remain as written.
            if (ErrorMapping.ContainsKey(errorCode))
            {
                message = ErrorMapping[errorCode];
            }
            else
            {
                message = ErrorMapping[0];
            }
            return ER.AppendErrorCode(message, type, errorCode);
        }


        /// <summary>
        /// Constructs a formatted error message with the given error code.
        /// </summary>
        /// <param name="type">The type of the error.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="args">Parameters to form the error message.</param>
        /// <returns>The error message.</returns>
        private static string FormatErrorMessage(int type, int errorCode, params object[] args)
        {
            string message = string.Empty;
            if (ErrorMapping.ContainsKey(errorCode))
            {
                // Formats with the current culture. A template with more placeholders than args
                // throws FormatException.
                message = string.Format(ErrorMapping[errorCode], args);
            }
            else
            {
                // Unknown codes get the code 0 text, and the args are dropped.
                message = ErrorMapping[0];
            }
            return ER.AppendErrorCode(message, type, errorCode);
        }



        /// <summary>
        /// With the template "{0} ({1}.{2}.{3})", message "Index is invalid.", type 4 and code 6
        /// give "Index is invalid. (4.LPD.0006)". D4 pads to at least four digits, so 880 prints as
        /// 0880 and 12345 keeps all five.
        /// </summary>
        public static string AppendErrorCode(string message, int type, int errorCode)
        {
            return string.Format(
                System.Globalization.CultureInfo.CurrentCulture, ER.ErrorFormatString, message, type, assemblyCode, errorCode.ToString("D4"));
        }


        /// <summary>
        /// Creates a generic <b>InvalidOperationException</b> exception. It is mainly used to provide context
        /// information where the exception was thrown. Client code should avoid catching such exceptions.
        /// </summary>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewInvalidOperationException()
        {
            // Any failure while reading the stack or formatting falls through to the plain code 8
            // message, so creating the exception never throws.
            try
            {
                // Passing true captures file and line data. Without symbol files,
                // GetFileLineNumber returns 0.
                StackTrace stackTrace = new StackTrace(true);
                // Frame 0 is this method and frame 1 is its caller, so the count check keeps
                // GetFrame(1) from returning no frame.
                if (stackTrace.FrameCount > 1)
                {
                    StackFrame frame = stackTrace.GetFrame(1);
                    // If the JIT inlined the caller, frame 1 may be a method further up the stack.
                    System.Reflection.MethodBase method = frame.GetMethod();
                    int fileLine = frame.GetFileLineNumber();
                    return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperationWithInfo,
                        method.ReflectedType.Name, method.Name, fileLine));
                }
            }
            catch
            {
                // Ignore any exception.
            }
            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperation));
        }


        /// <summary>
        /// Creates an exception with the given error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewInvalidOperationException(int errorCode)
        {
            // The two nulls select the overload that takes an inner exception, and they reach its
            // null-args branch.
            return NewInvalidOperationException(errorCode, null, null);
        }


        /// <summary>
        /// Creates an exception with the given error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="inner">Inner exception.</param>
        /// <param name="args">Parameters to form the error message.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
        {
            // A caller who passes null explicitly gets a null array, and string.Format throws on
            // that. This branch returns the unformatted template instead.
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
            }
            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
        }


        /// <summary>
        /// Creates an exception with the given error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="args">Parameters to form the error message.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewInvalidOperationException(int errorCode, params object[] args)
        {
            // Same null-args guard as the overload above.
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode));
            }
            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args));
        }


        /// <summary>
        /// Constructs a generic exception
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewException(int errorCode)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
        }


        /// <summary>
        /// Constructs a generic exception
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="innerException">Inner exception.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewException(int errorCode, Exception innerException)
        {
            // A lone Exception argument binds to this overload rather than becoming a format
            // argument of the params overload.
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
        }


        /// <summary>
        /// Constructs a generic exception
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="args">Parameters to form the error message.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewException(int errorCode, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
        }


        /// <summary>
        /// Constructs a generic exception
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="innerException">Inner exception.</param>
        /// <param name="args">Parameters to form the error message.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args), innerException);
        }


        /// <summary>
        /// Constructs an <b>IndexOutOfRange</b> exception indicating access to a disposed Obnevio object.
        /// </summary>
        /// <param name="objectName">Type of disposed object attempt to access.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewObjectDisposedException(string objectName)
        {
            return new System.ObjectDisposedException(objectName, FormatErrorMessage(
                ER.ErrorType.ObjectDisposed, ObjectDisposed, objectName));
        }


        /// <summary>
        /// Constructs an <b>IndexOutOfRange</b> exception with the given error code.
        /// </summary>
        /// <param name="index">The invalid index</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewIndexOutOfRangeException(object index)
        {
            // string.Format renders null as an empty string. Substituting the localized null text
            // keeps the message readable.
            if (index == null)
            {
                index = ER.NullToString;
            }
            return new IndexOutOfRangeException(FormatErrorMessage(
               (int)ErrorType.IndexOutOfRange, IndexOutOfRange, index));
        }


        /// <summary>
        /// Constructs a KeyNotFoundException with the given error code.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewKeyNotFoundException(object key)
        {
            // Same null substitution as for indexes.
            if (key == null)
            {
                key = ER.NullToString;
            }
            return new System.Collections.Generic.KeyNotFoundException(FormatErrorMessage(
                (int)ErrorType.KeyNotFound, KeyNotFound, key));
        }


        /// <summary>
        /// Constructs an <b>ArgumentException</b> with the given error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="param">The parameter name.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewArgumentException(int errorCode, string param)
        {
            // param becomes ArgumentException's parameter name, not part of the message. The
            // template is used unformatted, so templates with placeholders need the args overload.
            return new ArgumentException(FormatErrorMessage(
               (int)ErrorType.Argument, errorCode), param);
        }


        /// <summary>
        /// Constructs an <b>ArgumentException</b> with the given error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="param">The parameter name.</param>
        /// <param name="args">Additional arguments to form the error message.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewArgumentException(int errorCode, string param, params object[] args)
        {
            return new ArgumentException(FormatErrorMessage(
               (int)ErrorType.Argument, errorCode, args), param);
        }


        /// <summary>
        /// Constructs an <b>ArgumentOutOfRangeException</b> with the given parameters.
        /// </summary>
        /// <param name="arg">The parameter name.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg)
        {
            // null binds to the string rangeMessage overload, which then builds the default code 4
            // message.
            return NewArgumentOutOfRangeException(arg, null);
        }


        /// <summary>
        /// Constructs an <b>ArgumentOutOfRangeException</b> with the given parameters.
        /// </summary>
        /// <param name="arg">The parameter name.</param>
        /// <param name="rangeMessage">The message indicating the valid range.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
        {
            // A null or empty range text falls back to code 4, formatted with the argument name.
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, FormatErrorMessage(
                   ER.ErrorType.Argument, ArgumentOutOfRangeDefault, arg));
            }
            return new ArgumentOutOfRangeException(arg, rangeMessage);
        }


        /// <summary>
        /// Constructs an <b>ArgumentOutOfRangeException</b> with the given parameters.
        /// </summary>
        /// <param name="arg">The argument name.</param>
        /// <param name="value">The value of the invalid argument.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, object value)
        {
            // A string value binds to the (arg, rangeMessage) overload instead and becomes the
            // message. Cast it to object to reach this overload.
            return NewArgumentOutOfRangeException(arg, value, null);
        }


        /// <summary>
        /// Constructs an <b>ArgumentOutOfRangeException</b> with the given parameters.
        /// </summary>
        /// <param name="arg">The argument name.</param>
        /// <param name="value">The value of the invalid argument.</param>
        /// <param name="rangeMessage">The message indicating the valid range.</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
        {
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, value, FormatErrorMessage(
                    ER.ErrorType.Argument, ArgumentOutOfRangeDefault, arg));
            }
            return new ArgumentOutOfRangeException(arg, value, rangeMessage);
        }


        /// <summary>
        /// Constructs an <b>ArgumentNullException</b> exception.
        /// </summary>
        /// <param name="param">The parameter name</param>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(FormatErrorMessage(
                ER.ErrorType.Argument, ArgumentNull, param));
        }


        /// <summary>
        /// Constructs an <b>NotSupportedException</b> exception.
        /// </summary>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewNotSupportedException()
        {
            return new System.NotSupportedException(FormatErrorMessage(ER.ErrorType.NotSupported, NotSupported));
        }


        /// <summary>
        /// Constructs a <b>NotSupportedException</b> exception for an operation that is not implemented.
        /// </summary>
        /// <returns>The constructed exception.</returns>
        internal static Exception NewNotImplementedException()
        {
            return new System.NotSupportedException(FormatErrorMessage(ER.ErrorType.NotImplemented, NotImplemented));
        }
        #endregion

        #endregion



        #region Instance

        #region Variables
        /// <summary>
        /// The mapping of error codes to their text.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, string> errorMapping = new System.Collections.Generic.Dictionary<int, string>();
        #endregion


        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        private ER()
        {
            // The dictionary must exist before ConstructErrorMapping adds to it.
            this.errorMapping = new System.Collections.Generic.Dictionary<int, string>();
            ConstructErrorMapping();
        }
        #endregion


        #region Private
        /// <summary>
        /// Construct a mapping of all possible error codes to their respective text.
        /// </summary>
        private void ConstructErrorMapping()
        {
            // Add throws ArgumentException on a repeated key, so every code here must be distinct.
            // Code 0 must stay, because unknown codes look it up. A code that is never added still
            // works but shows the code 0 text.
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
            errorMapping.Add(NoTableSet, Errors.NoTableSet);
            errorMapping.Add(UnknownODBCErrorFile, Errors.UnknownODBCErrorFile);
            errorMapping.Add(ExcelEmptyODBCError, Errors.ExcelODBCError);
            errorMapping.Add(SQLInvalid, Errors.SQLInvalid);
        }
        #endregion
        #endregion



        #region ErrorCodes

        /// <summary>
        /// Keys into the message mapping and the last part of the suffix. Values must stay unique
        /// and stable.
        /// </summary>
        internal const int DefaultError = 0;
        internal const int NotSupported = 1;

        internal const int NotImplemented = 2;

        /// <summary>
        /// The error code to use when an argument is unexpectedly null.
        /// </summary>
        internal const int ArgumentNull = 3;

        /// <summary>
        /// Default error code to use when an argument falls outside of valid ranges.
        /// </summary>
        internal const int ArgumentOutOfRangeDefault = 4;

        /// <summary>
        /// Use this error code when a desired key is not found in a dictionary.
        /// </summary>
        internal const int KeyNotFound = 5;

        /// <summary>
        /// The error code to use when an index was out of range.
        /// </summary>
        internal const int IndexOutOfRange = 6;
        internal const int ObjectDisposed = 7;
        internal const int GenericInvalidOperation = 8;
        internal const int GenericInvalidOperationWithInfo = 9;
        internal const int UnexpectedError = 10;
        internal const int NoTableSet = 850;
        internal const int UnknownODBCErrorFile = 860;
        internal const int ExcelEmptyODBCError = 870;
        internal const int SQLInvalid = 880;
        internal const int DriverNotInstalled = 12;

        #endregion


    }

}
