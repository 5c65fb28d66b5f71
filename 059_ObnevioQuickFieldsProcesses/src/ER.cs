/*
 * Builds exceptions whose messages come from a code-to-text table, filled from the Errors
 * resources when the single instance is first used. Each factory picks an exception class and an
 * ErrorType and looks up the text for its code. It formats that text with any arguments, then
 * passes it through ErrorFormatString with the type, the assembly code "QFP" and a four-digit
 * code. Codes missing from the table use the DefaultError text but still report their own number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Obnevio.QuickFields.Processes
{
    sealed internal class ER
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        static private ER instance;
        private const string assemblyCode = "QFP";
        private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

        /// <summary>
        /// Passed as the type argument of ErrorFormatString, separate from the numeric error code.
        /// </summary>
        internal enum ErrorType
        {
            Generic = 0,
            InvalidOperation = 1,
            Windows = 2,
            ObjectDisposed = 3,
            IndexOutOfRange = 4,
            KeyNotFound = 5,
            Argument = 6,
            NotImplemented = 7,
            NotSupported = 8
        }

        /// <summary>
        /// Each code is written with four digits, so ObjectDisposed 7 appears as "0007".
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
        internal const int UnknownConditionOperator = 11;

        internal const int PublicStampsAreNotSupported = 200;
        internal const int PublicStampsAreNotSupportedForThisCollection = 201;

        internal const int LookupNoResultsFound = 4200;
        internal const int WrongDataType = 4201;
        internal const int FieldVerification_NoSource = 4202;
        internal const int FieldVerification_NoTable = 4203;
        internal const int FieldVerification_NoColumn = 4204;

        internal const int OMRNoRegionsFoundError = 4300;

        private ER()
        {
            errorMapping = new Dictionary<int, string>();
            ConstructErrorMapping();
        }

        static ER Instance
        {
            get
            {
                if (instance == null)
                    instance = new ER();

                return instance;
            }
        }

        IDictionary<int, string> ErrorMapping { get { return Instance.errorMapping; } }

        static string ErrorFormatString { get { return Errors.ErrorFormatString; } }

        static string NullToString { get { return Errors.Null; } }

        /// <summary>
        /// Casts the enum and takes the formatting overload, so even with no args the mapped text
        /// goes through string.Format.
        /// </summary>
        static public string FormatErrorMessage(ErrorType errorType, int errorCode, params object[] args)
        {
            return FormatErrorMessage((int)errorType, errorCode, args);
        }

        /// <summary>
        /// The mapped text is used as it is. An unknown code gets the DefaultError text but keeps
        /// its own number in the appended code.
        /// </summary>
        static string FormatErrorMessage(int type, int errorCode)
        {
            string message = string.Empty;
            if (Instance.ErrorMapping.ContainsKey(errorCode))
            {
                message = Instance.ErrorMapping[errorCode];
            }
            else
            {
                message = Instance.ErrorMapping[DefaultError];
            }
            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Fills placeholders in the mapped text from args; the DefaultError fallback is not
        /// formatted.
        /// </summary>
        static string FormatErrorMessage(int type, int errorCode, params object[] args)
        {
            string message = string.Empty;
            if (Instance.ErrorMapping.ContainsKey(errorCode))
            {
                message = string.Format(Instance.ErrorMapping[errorCode], args);
            }
            else
            {
                message = Instance.ErrorMapping[DefaultError];
            }
            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Example: code 5 becomes "0005". The message, type, "QFP" and that code are the four
        /// format arguments.
        /// </summary>
        static string AppendErrorCode(string message, int type, int errorCode)
        {
            string code = errorCode.ToString("D4");
            return string.Format(ErrorFormatString, message, type, assemblyCode, code);
        }

        /// <summary>
        /// Frame 1 is the method that called this factory. Its reflected type name, method name and
        /// line number fill the GenericInvalidOperationWithInfo message; the line number is 0 when
        /// no symbol file is available. The literal 1 equals ErrorType.InvalidOperation. Any
        /// failure while reading the stack falls through to the plain GenericInvalidOperation
        /// message.
        /// </summary>
        static internal Exception NewInvalidOperationException()
        {
            try
            {
                StackTrace stackTrace = new StackTrace(true);
                if (stackTrace.FrameCount > 1)
                {
                    StackFrame frame = stackTrace.GetFrame(1);
                    var callingMethod = frame.GetMethod();
                    int lineNumber = frame.GetFileLineNumber();
                    return new InvalidOperationException(FormatErrorMessage(1, GenericInvalidOperationWithInfo,
                        callingMethod.ReflectedType.Name, callingMethod.Name, lineNumber));
                }
            }
            catch { }

            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperation));
        }

        /// <summary>
        /// A null inner exception and null args select the unformatted message.
        /// </summary>
        static internal Exception NewInvalidOperationException(int errorCode)
        {
            return NewInvalidOperationException(errorCode, null, null);
        }

        static internal Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
        {
            if (args == null)
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
            else
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
        }

        /// <summary>
        /// Only an explicit null array takes the unformatted path. A call with no extra arguments
        /// passes an empty array, which goes through string.Format.
        /// </summary>
        static internal Exception NewInvalidOperationException(int errorCode, params object[] args)
        {
            if (args == null)
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode));
            else
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args));
        }

        /// <summary>
        /// Generic exceptions all use ErrorType.Generic; the overloads differ only in the inner
        /// exception and whether args are formatted.
        /// </summary>
        static internal Exception NewException(int errorCode)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
        }

        static internal Exception NewException(int errorCode, Exception innerException)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
        }

        static internal Exception NewException(int errorCode, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
        }

        static internal Exception NewException(int errorCode, Exception innerException, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args), innerException);
        }

        /// <summary>
        /// objectName is both the exception's object name and the single format argument.
        /// </summary>
        static internal Exception NewObjectDisposedException(string objectName)
        {
            return new ObjectDisposedException(objectName, FormatErrorMessage((int)ErrorType.ObjectDisposed, ObjectDisposed, objectName));
        }

        /// <summary>
        /// A null index is replaced with the Errors.Null text so the message shows it.
        /// </summary>
        static internal Exception NewIndexOutOfRangeException(object index)
        {
            if (index == null)
                index = NullToString;

            return new IndexOutOfRangeException(FormatErrorMessage((int)ErrorType.IndexOutOfRange, IndexOutOfRange, index));
        }

        static internal Exception NewKeyNotFoundException(object key)
        {
            // A null key gets the same Errors.Null substitution.
            if (key == null)
                key = NullToString;

            return new KeyNotFoundException(FormatErrorMessage((int)ErrorType.KeyNotFound, KeyNotFound, key));
        }

        /// <summary>
        /// Both overloads attach param as the parameter name; the message is formatted only when
        /// args are given.
        /// </summary>
        static internal Exception NewArgumentException(int errorCode, string param)
        {
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode), param);
        }

        static internal Exception NewArgumentException(int errorCode, string param, params object[] args)
        {
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode, args), param);
        }

        static internal Exception NewArgumentOutOfRangeException(string arg)
        {
            return NewArgumentOutOfRangeException(arg, null);
        }

        /// <summary>
        /// A null or empty rangeMessage selects the default out-of-range text, formatted with the
        /// argument name. Any other rangeMessage is used as it is.
        /// </summary>
        static internal Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
        {
            if (string.IsNullOrEmpty(rangeMessage))
                return new ArgumentOutOfRangeException(arg, FormatErrorMessage((int)ErrorType.Argument,
                    ArgumentOutOfRangeDefault, arg));
            else
                return new ArgumentOutOfRangeException(arg, rangeMessage);
        }

        /// <summary>
        /// value becomes the exception's ActualValue; the message rule is the same as in the
        /// overload without a value.
        /// </summary>
        static internal Exception NewArgumentOutOfRangeException(string arg, object value)
        {
            return NewArgumentOutOfRangeException(arg, value, null);
        }

        static internal Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
        {
            if (string.IsNullOrEmpty(rangeMessage))
                return new ArgumentOutOfRangeException(arg, value, FormatErrorMessage((int)ErrorType.Argument,
                    ArgumentOutOfRangeDefault, arg));
            else
                return new ArgumentOutOfRangeException(arg, value, rangeMessage);
        }

        static internal Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(FormatErrorMessage((int)ErrorType.Argument, ArgumentNull, param));
        }

        static internal Exception NewNotSupportedException()
        {
            return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotSupported, NotSupported));
        }

        static internal Exception NewNotImplementedException()
        {
            return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotImplemented, NotImplemented));
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each code may be registered only once.
        /// UnknownConditionOperator reuses the UnexpectedError text.
        /// </summary>
        void ConstructErrorMapping()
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
            errorMapping.Add(UnknownConditionOperator, Errors.UnexpectedError);
            errorMapping.Add(WrongDataType, Errors.WrongDataType);
            errorMapping.Add(FieldVerification_NoSource, Errors.FieldVerification_NoSource);
            errorMapping.Add(FieldVerification_NoTable, Errors.FieldVerification_NoTable);
            errorMapping.Add(FieldVerification_NoColumn, Errors.FieldVerification_NoColumn);
            errorMapping.Add(OMRNoRegionsFoundError, Errors.OMRNoRegionsFoundError);

            errorMapping.Add(PublicStampsAreNotSupported, Errors.PublicStampsAreNotSupported);
            errorMapping.Add(PublicStampsAreNotSupportedForThisCollection, Errors.PublicStampsAreNotSupportedForThisCollection);
        }
    }
}
