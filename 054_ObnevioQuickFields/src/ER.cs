/*
 * Builds formatted error messages and ready-to-throw exceptions from integer error codes. Each
 * code is looked up in a lazily built dictionary of resource texts, and codes without an entry
 * fall back to the DefaultError text. The chosen text is then wrapped in the resource format
 * string together with an ErrorType number, the fixed assembly code and the error code padded to
 * four digits. The New...Exception helpers only pick the exception class, the ErrorType and the
 * code, and return the exception for the caller to throw. The dictionary is filled on the first
 * lookup, so the error-code constants and ConstructErrorMapping have to stay in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Provides support for reporting internal errors
    /// </summary>
    internal sealed class ER
    {
        /// <summary>
        /// Looks up the text for errorCode without formatting, so any placeholders in the stored
        /// text stay unfilled. Example: code 3 yields the ArgumentNull text and code 42, which has
        /// no entry, yields the DefaultError text; both then pass through AppendErrorCode.
        /// </summary>
        public static string FormatErrorMessage(int type, int errorCode)
        {
            string message = String.Empty;

            if (ErrorMapping.ContainsKey(errorCode))
                message = ErrorMapping[errorCode];
            else
                message = ErrorMapping[DefaultError];

            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Same lookup, but a mapped text goes through String.Format with args, so its placeholders
        /// must not exceed the number of arguments or String.Format throws FormatException. An
        /// unmapped code falls back to DefaultError and args are dropped.
        /// </summary>
        public static string FormatErrorMessage(int type, int errorCode,
                                                params object[] args)
        {
            string message = String.Empty;

            if (ErrorMapping.ContainsKey(errorCode))
                message = String.Format(ErrorMapping[errorCode], args);
            else
                message = ErrorMapping[DefaultError];

            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Wraps the message in ErrorFormatString, whose placeholders receive, by position, the
        /// message, the ErrorType number, the assembly code and the error code as at least four
        /// digits. Example: type 1 with code 9 supplies 1, "LQF" and "0009"; code 900 supplies
        /// "0900".
        /// </summary>
        private static string AppendErrorCode(string message, int type,
                                              int errorCode)
        {
            return String.Format(
                ErrorFormatString,
                message,
                type,
                assemblyCode,
                errorCode.ToString("D4"));
        }

        /// <summary>
        /// Builds an InvalidOperationException that names the method which called this helper.
        /// StackTrace(true) asks for file and line information; frame 0 is this method, so frame 1
        /// is its caller. The caller's reflected type name, method name and line number fill the
        /// GenericInvalidOperationWithInfo text, and the line number is 0 when no symbol
        /// information is available.
        /// </summary>
        internal static Exception NewInvalidOperationException()
        {
            try
            {
                StackTrace trace = new StackTrace(true);

                if (trace.FrameCount > 1)
                {
                    StackFrame frame = trace.GetFrame(1);

                    MethodBase method = frame.GetMethod();
                    int lineNumber = frame.GetFileLineNumber();

                    return new InvalidOperationException(FormatErrorMessage(
                                                             (int)ErrorType.
                                                                 InvalidOperation,
                                                             GenericInvalidOperationWithInfo,
                                                             method.
                                                                 ReflectedType.
                                                                 Name,
                                                             method.Name,
                                                             lineNumber));
                }
            }
            catch
            {
            }

            // Reached when the trace has only one frame, or when reading it throws (for example
            // when the method has no ReflectedType); the plain GenericInvalidOperation text is
            // used instead.
            return new InvalidOperationException(FormatErrorMessage(
                                                     (int)ErrorType.
                                                         InvalidOperation,
                                                     GenericInvalidOperation));
        }

        /// <summary>
        /// Passes a null args array, so the overload below takes the unformatted lookup, and passes
        /// no inner exception.
        /// </summary>
        internal static Exception NewInvalidOperationException(int errorCode)
        {
            return NewInvalidOperationException(errorCode, null, null);
        }

        internal static Exception NewInvalidOperationException(int errorCode,
                                                               Exception inner,
                                                               params object[] args)
        {
            // A null args array means no formatting, so a mapped text with placeholders is used as
            // written. A non-null array, even an empty one, goes through String.Format.
            if (args == null)
                return new InvalidOperationException(FormatErrorMessage(
                                                         (int)ErrorType.
                                                             InvalidOperation,
                                                         errorCode), inner);
            else
                return new InvalidOperationException(FormatErrorMessage(
                                                         (int)ErrorType.
                                                             InvalidOperation,
                                                         errorCode, args),
                                                     inner);
        }

        /// <summary>
        /// Same choice as the overload above, without an inner exception.
        /// </summary>
        internal static Exception NewInvalidOperationException(int errorCode,
                                                               params object[] args)
        {
            if (args == null)
                return new InvalidOperationException(FormatErrorMessage(
                                                         (int)ErrorType.
                                                             InvalidOperation,
                                                         errorCode));
            else
                return new InvalidOperationException(FormatErrorMessage(
                                                         (int)ErrorType.
                                                             InvalidOperation,
                                                         errorCode, args));
        }

        /// <summary>
        /// The NewException overloads produce a plain Exception tagged with ErrorType.Generic. The
        /// overloads taking args hand them to the formatting lookup, so the mapped text's
        /// placeholders must have matching arguments.
        /// </summary>
        internal static Exception NewException(int errorCode)
        {
            return new Exception(FormatErrorMessage(
                                     (int)ErrorType.Generic, errorCode));
        }

        internal static Exception NewException(int errorCode,
                                               Exception innerException)
        {
            return new Exception(FormatErrorMessage(
                                     (int)ErrorType.Generic, errorCode),
                                 innerException);
        }

        internal static Exception NewException(int errorCode,
                                               params object[] args)
        {
            return new Exception(FormatErrorMessage(
                                     (int)ErrorType.Generic, errorCode,
                                     args));
        }

        internal static Exception NewException(int errorCode,
                                               Exception innerException,
                                               params object[] args)
        {
            return new Exception(FormatErrorMessage(
                                     (int)ErrorType.Generic, errorCode,
                                     args), innerException);
        }

        /// <summary>
        /// objectName serves both as the exception's object name and as the argument to the
        /// ObjectDisposed text.
        /// </summary>
        internal static Exception NewObjectDisposedException(string objectName)
        {
            return new ObjectDisposedException(objectName,
                FormatErrorMessage((int)ErrorType.ObjectDisposed,
                                   ObjectDisposed, objectName));
        }

        /// <summary>
        /// A null index is replaced by the localized Null text, so the message shows that word;
        /// String.Format would otherwise render a null argument as nothing.
        /// </summary>
        internal static Exception NewIndexOutOfRangeException(object index)
        {
            if (index == null) index = NullToString;

            return new IndexOutOfRangeException(FormatErrorMessage((int)ErrorType.IndexOutOfRange, IndexOutOfRange, index));
        }

        /// <summary>
        /// As with indexes, a null key is shown as the Null text.
        /// </summary>
        internal static Exception NewKeyNotFoundException(object key)
        {
            if (key == null) key = NullToString;

            return new KeyNotFoundException(FormatErrorMessage((int)ErrorType.KeyNotFound, KeyNotFound, key));
        }

        /// <summary>
        /// The formatted text becomes the exception message and param becomes its ParamName.
        /// </summary>
        internal static Exception NewArgumentException(int errorCode,
                                                       string param)
        {
            return new ArgumentException(FormatErrorMessage(
                                             (int)ErrorType.Argument,
                                             errorCode), param);
        }

        internal static Exception NewArgumentException(int errorCode,
                                                       string param,
                                                       params object[] args)
        {
            return new ArgumentException(FormatErrorMessage(
                                             (int)ErrorType.Argument, errorCode,
                                             args), param);
        }

        /// <summary>
        /// The cast to string selects the rangeMessage overload, whose empty check then falls
        /// through to the default text.
        /// </summary>
        internal static Exception NewArgumentOutOfRangeException(string arg)
        {
            return NewArgumentOutOfRangeException(arg, (string)null);
        }

        /// <summary>
        /// A null or empty rangeMessage is replaced by the ArgumentOutOfRangeDefault text formatted
        /// with the argument name. Any other rangeMessage is used as given, without the error-code
        /// wrapping.
        /// </summary>
        internal static Exception NewArgumentOutOfRangeException(string arg,
                                                                 string rangeMessage)
        {
            if (String.IsNullOrEmpty(rangeMessage))
                return new ArgumentOutOfRangeException(arg,
                                                       FormatErrorMessage(
                                                           (int)ErrorType.
                                                               Argument,
                                                           ArgumentOutOfRangeDefault,
                                                           arg));
            else
                return new ArgumentOutOfRangeException(arg, rangeMessage);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg,
                                                                 object value)
        {
            return NewArgumentOutOfRangeException(arg, value, null);
        }

        /// <summary>
        /// Same rule as the overload above; the offending value is also stored as the exception's
        /// ActualValue.
        /// </summary>
        internal static Exception NewArgumentOutOfRangeException(string arg,
                                                                 object value,
                                                                 string rangeMessage)
        {
            if (String.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, value,
                                                       FormatErrorMessage(
                                                           (int)ErrorType.
                                                               Argument,
                                                           ArgumentOutOfRangeDefault,
                                                           arg));
            }
            else
                return new ArgumentOutOfRangeException(arg, value, rangeMessage);
        }

        internal static Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(FormatErrorMessage(
                                                 (int)ErrorType.Argument,
                                                 ArgumentNull, param));
        }

        /// <summary>
        /// No arguments are supplied, so the NotSupported text is used as stored.
        /// </summary>
        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException(FormatErrorMessage(
                                                 (int)ErrorType.NotSupported,
                                                 NotSupported));
        }

        internal static Exception NewNotImplementedException()
        {
            return new NotSupportedException(FormatErrorMessage(
                                                 (int)ErrorType.NotImplemented,
                                                 NotImplemented));
        }

        /// <summary>
        /// Fixed tag that goes into every formatted message next to the error code.
        /// </summary>
        private const string assemblyCode = "LQF";

        /// <summary>
        /// Reading this property creates the singleton, and with it the filled dictionary, on first
        /// use.
        /// </summary>
        private static IDictionary<int, string> ErrorMapping
        {
            get
            {
                return Instance.errorMapping;
            }
        }
        /// <summary>
        /// Read from the resources on every call, so it follows Errors.Culture or the current UI
        /// culture at that moment.
        /// </summary>
        private static string ErrorFormatString
        {
            get
            {
                return Errors.ErrorFormatString;
            }
        }
        /// <summary>
        /// Substitute text for null indexes and keys.
        /// </summary>
        private static string NullToString
        {
            get
            {
                return Errors.Null;
            }
        }

        private ER()
        {
            errorMapping = new Dictionary<int,string>();
            ConstructErrorMapping();
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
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

        /// <summary>
        /// Registers one text per error-code constant. Dictionary.Add throws ArgumentException on a
        /// duplicate key, so two constants sharing a value would make the first lookup fail, and a
        /// constant left out here falls back to DefaultError. The texts are read once, in the
        /// culture current at that first lookup, and kept from then on.
        /// </summary>
        private void ConstructErrorMapping()
        {
            //Default Error Mapping
            errorMapping.Add(DefaultError, Errors.DefaultError);
            errorMapping.Add(NotSupported,
                             Errors.NotSupported);
            errorMapping.Add(NotImplemented,
                             Errors.NotImplemented);
            errorMapping.Add(ArgumentNull,
                             Errors.ArgumentNull);
            errorMapping.Add(ArgumentOutOfRangeDefault,
                             Errors.ArgumentOutOfRangeDefault);
            errorMapping.Add(KeyNotFound,
                             Errors.KeyNotFound);
            errorMapping.Add(IndexOutOfRange,
                             Errors.IndexOutOfRange);
            errorMapping.Add(ObjectDisposed,
                             Errors.ObjectDisposed);

            //GenericErrors
            errorMapping.Add(GenericInvalidOperation,
                             Errors.GenericinvalidOperation);
            errorMapping.Add(GenericInvalidOperationWithInfo,
                             Errors.GenericInvalidOperationWithInfo);

            errorMapping.Add(UnexpectedError,
                             Errors.UnexpectedError);
            errorMapping.Add(TooManyProcesses,
                             Errors.TooManyProcesses);
        }

        private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

        private static ER instance;

        /// <summary>
        /// The numeric value, not the name, appears in the message. Members count up from Generic =
        /// 0 to NotSupported = 8, and Security is fixed at 10.
        /// </summary>
        internal enum ErrorType
        {
            Generic, // For common exception we will not use generic.
            InvalidOperation,
            Windows,
            ObjectDisposed,
            IndexOutOfRange,
            KeyNotFound,
            Argument,
            NotImplemented, // For NotImplementedException
            NotSupported,
            Security = 10,
        }

        //Generic Errors
        internal const int DefaultError = 0;
        /// <summary>
        /// These codes are the dictionary keys and are printed with four digits. DefaultError (0)
        /// is also the entry every unknown code resolves to, so it must stay registered.
        /// </summary>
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
        /// <summary>
        /// Used by the process-count check together with ErrorType.Security, so its message carries
        /// 0900.
        /// </summary>
        internal const int TooManyProcesses = 900;
    }
}
