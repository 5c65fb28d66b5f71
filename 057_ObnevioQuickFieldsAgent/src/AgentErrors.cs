using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Threading;
using System.Reflection;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// All errors for the application is stored here.
    /// </summary>
    public sealed class AgentErrors
    {
        /// <summary>
        /// Exception classification.
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// Generic exception type.
            /// </summary>
            Generic,
            /// <summary>
            /// InvalidOperationException.
            /// </summary>
            InvalidOperation,
            /// <summary>
            /// Windows exception.
            /// </summary>
            Windows,
            /// <summary>
            /// ObjectDisposedException.
            /// </summary>
            ObjectDisposed,
            /// <summary>
            /// IndexOutOfRangeException.
            /// </summary>
            IndexOutOfRange,
            /// <summary>
            /// KeyNotFoudnException.
            /// </summary>
            KeyNotFound,
            /// <summary>
            /// ArgumentException.
            /// </summary>
            Argument,
            /// <summary>
            /// NotImplementedException.
            /// </summary>
            NotImplemented,
            /// <summary>
            /// NotSupportedException.
            /// </summary>
            NotSupported
        }

        /// <summary>
        /// Third part of every message suffix, between the type number and the error code.
        /// </summary>
        private const string assemblyCode = "QFA";

        private static AgentErrors instance;

        #region Error code constants

        // Default Error
        public const int DefaultError = 0;

        // Framework error groups
        public const int NotSupported = 1;
        public const int NotImplemented = 2;
        public const int ArgumentNull = 3;
        public const int ArgumentOutOfRangeDefault = 4;
        public const int KeyNotFound = 5;
        public const int IndexOutOfRange = 6;
        public const int ObjectDisposed = 7;
        public const int GenericInvalidOperation = 8;
        public const int GenericInvalidOperationWithInfo = 9;
        public const int UnexpectedError = 10;

        // Service Layer error groups
        public const int DemoStop = 100;
        public const int NotResponding = 101;

        // Session error groups
        public const int NoScheduledSessions = 200;

        // Monitor error groups
        public const int MonitorUsageError = 300;
        public const int ScheduleNotFound = 301;
        public const int SessionNotFound = 302;

        // Licensing error groups
        public const int NotLicensed = 810;
        public const int LicenseExpired = 811;
        public const int LicenseNotFound = 812;
        public const int LicenseInvalid = 813;
        public const int LicenseUnknown = 814;
        public const int LicenseGracePeriod = 815;
        public const int LicenseNotInitialized = 816;
        public const int LicenseUnknownCode = 817;

        // QuickFields error groups
        public const int QuickFieldsNotFound = 820;
        public const int QuickFieldsMonitorNotFound = 821;

        // Web interface error groups
        internal const int ScheduleNameInvalid = 910;

        #endregion

        private Dictionary<int, string> errorMapping = new Dictionary<int, string>();
        private AgentErrors()
        {
            errorMapping = new Dictionary<int, string>();
            // Dictionary.Add throws on a repeated key, so two constants sharing a value make
            // construction fail. The instance then stays null, and every later lookup retries and
            // throws again.
            ConstructErrorMapping();
        }

        private static AgentErrors Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AgentErrors();
                }
                return instance;
            }
        }

        private static IDictionary<int, string> ErrorMapping
        {
            get
            {
                return Instance.errorMapping;
            }
        }
        /// <summary>
        /// Template with four slots: message, type number, assembly code and the four-digit error
        /// code.
        /// </summary>
        private static string ErrorFormatString
        {
            get
            {
                return Errors.ErrorFormatString;
            }
        }
        private static string NullToString
        {
            get
            {
                return Errors.Null;
            }
        }

        /// <summary>
        /// Returns the specified error message for the <see paramref="errorCode"/>.
        /// </summary>
        /// <param name="errorCode">The <see paramref="errorCode"/> for an error.</param>
        /// <returns>String that containing an error message.</returns>
        public static string Format(int errorCode)
        {
            // Always tags the message with type Generic (0), whatever group the code belongs to.
            return FormatErrorMessage((int)AgentErrors.ErrorType.Generic, errorCode);
        }
        /// <summary>
        /// Returns the specified error message for the <see paramref="errorCode"/>.
        /// </summary>
        /// <param name="errorCode">The <see paramref="errorCode"/> for an error.</param>
        /// <param name="args">Contains zeros or more format items.</param>
        /// <returns>String that containing an error message.</returns>
        public static string Format(int errorCode, params object[] args)
        {
            return FormatErrorMessage((int)AgentErrors.ErrorType.Generic, errorCode, args);
        }
        private static string FormatErrorMessage(int type, int errorCode)
        {
            string message = string.Empty;
            // Without args the stored text is used as is, so placeholders like {0} stay literal in
            // the message.
            if (ErrorMapping.ContainsKey(errorCode))
            {
                message = ErrorMapping[errorCode];
            }
            else
            {
                // Unknown codes take the text stored under key 0, since Generic and DefaultError
                // are both 0, but the suffix still shows the code asked for. Example: Format(999)
                // gives "Default error. [0.QFA.0999]". Without the DefaultError entry this indexer
                // throws KeyNotFoundException.
                message = ErrorMapping[(int)AgentErrors.ErrorType.Generic];
            }
            return AppendErrorCode(message, type, errorCode);
        }
        private static string FormatErrorMessage(int type, int errorCode, params object[] args)
        {
            string message = string.Empty;
            if (ErrorMapping.ContainsKey(errorCode))
            {
                // Throws FormatException when the text names more slots than args holds, and
                // ArgumentNullException when args is null. Extra args are ignored.
                message = string.Format(CultureInfo.CurrentCulture, ErrorMapping[errorCode], args);
            }
            else
            {
                // The fallback text is not formatted, so args are dropped for unknown codes.
                message = ErrorMapping[(int)AgentErrors.ErrorType.Generic];
            }
            return AppendErrorCode(message, type, errorCode);
        }
        private static string AppendErrorCode(string message, int type, int errorCode)
        {
            // D4 pads to at least four digits and never cuts: 7 becomes 0007, 810 becomes 0810.
            // Braces inside message are not parsed here because it is passed as an argument.
            // Example: Format(ScheduleNotFound, "Nightly") gives "Schedule 'Nightly' not found.
            // [0.QFA.0301]".
            return string.Format(CultureInfo.CurrentCulture, ErrorFormatString, message, type, assemblyCode, errorCode.ToString("D4", CultureInfo.CurrentCulture));
        }
        /// <summary>
        /// Creates the new exception for the specified errorCode.
        /// </summary>
        /// <returns>Creates the new InvalidOperationException.</returns>
        public static Exception NewInvalidOperationException()
        {
            try
            {
                // Passing true reads file and line data; without a symbol file the line number
                // comes back as 0.
                StackTrace callStack = new StackTrace(true);
                if (callStack.FrameCount > 1)
                {
                    // Frame 0 is this method, so frame 1 is the caller whose class, method and
                    // line go into the message. The count check keeps GetFrame in range.
                    StackFrame frame = callStack.GetFrame(1);
                    MethodBase method = frame.GetMethod();
                    int lineNumber = frame.GetFileLineNumber();
                    return new InvalidOperationException(FormatErrorMessage((int)AgentErrors.ErrorType.InvalidOperation, GenericInvalidOperationWithInfo,
                        method.ReflectedType.Name,
                        method.Name,
                        lineNumber));
                }
            }
            catch
            { }
            // Reached when there is no caller frame or reading it threw. The message then carries
            // code 8 with no caller details.
            return new InvalidOperationException(FormatErrorMessage((int)AgentErrors.ErrorType.InvalidOperation, GenericInvalidOperation));
        }
        /// <summary>
        /// Creates the new exception for the specified errorCode.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <returns>Creates the new InvalidOperationException.</returns>
        public static Exception NewInvalidOperationException(int errorCode)
        {
            // Null args takes the unformatted path, so a text with placeholders keeps them
            // literal.
            return NewInvalidOperationException(errorCode, null, null);
        }
        /// <summary>
        /// Creates the new exception for the specified errorCode.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="inner">Inner exception.</param>
        /// <param name="args">format arguments.</param>
        /// <returns>
        /// Creates the new InvalidOperationException.
        /// </returns>
        public static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
        {
            // Guards the null case, since string.Format throws on a null args array.
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)AgentErrors.ErrorType.InvalidOperation, errorCode), inner);
            }
            return new InvalidOperationException(FormatErrorMessage((int)AgentErrors.ErrorType.InvalidOperation, errorCode, args), inner);
        }
        /// <summary>
        /// Creates the new exception for the specified errorCode.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="args">format arguments.</param>
        /// <returns>
        /// Creates the new InvalidOperationException.
        /// </returns>
        public static Exception NewInvalidOperationException(int errorCode, params object[] args)
        {
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)AgentErrors.ErrorType.InvalidOperation, errorCode));
            }
            return new InvalidOperationException(FormatErrorMessage((int)AgentErrors.ErrorType.InvalidOperation, errorCode, args));
        }
        /// <summary>
        /// Creates a new Exception.
        /// </summary>
        /// <returns>
        /// Creates the new Exception.
        /// </returns>
        internal static Exception NewException(int errorCode)
        {
            return new Exception(FormatErrorMessage((int)AgentErrors.ErrorType.Generic, errorCode));
        }
        /// <summary>
        /// Creates a new Exception.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="innerException">Inner exception.</param>
        /// <returns>
        /// Creates the new Exception.
        /// </returns>
        internal static Exception NewException(int errorCode, Exception innerException)
        {
            return new Exception(FormatErrorMessage((int)AgentErrors.ErrorType.Generic, errorCode), innerException);
        }
        /// <summary>
        /// Creates a new Exception.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="args">format arguments.</param>
        /// <returns>
        /// Creates the new Exception.
        /// </returns>
        internal static Exception NewException(int errorCode, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)AgentErrors.ErrorType.Generic, errorCode, args));
        }
        /// <summary>
        /// Creates a new Exception.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="innerException">Inner exception.</param>
        /// <param name="args">format arguments.</param>
        /// <returns>
        /// Creates the new Exception.
        /// </returns>
        internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)AgentErrors.ErrorType.Generic, errorCode, args), innerException);
        }
        /// <summary>
        /// Creates a new NewObjectDisposedException.
        /// </summary>
        /// <param name="objectName">Object name that was disposed.</param>
        /// <returns>Creates the new NewObjectDisposedException.</returns>
        internal static Exception NewObjectDisposedException(string objectName)
        {
            // The name goes into the text and into ObjectName, and the exception's Message adds
            // the object name again on its own line.
            return new ObjectDisposedException(objectName, FormatErrorMessage((int)AgentErrors.ErrorType.ObjectDisposed, AgentErrors.ObjectDisposed, objectName));
        }
        /// <summary>
        /// Creates a new NewIndexOutOfRangeException.
        /// </summary>
        /// <param name="index">Invalid index.</param>
        /// <returns>
        /// Creates the new NewIndexOutOfRangeException.
        /// </returns>
        internal static Exception NewIndexOutOfRangeException(object index)
        {
            // Replaced with the Null text because string.Format prints a null argument as nothing.
            if (index == null)
            {
                index = NullToString;
            }
            return new IndexOutOfRangeException(FormatErrorMessage((int)AgentErrors.ErrorType.IndexOutOfRange, AgentErrors.IndexOutOfRange, index));
        }
        /// <summary>
        /// Returns the KeyNotFoundException for the specified key.
        /// </summary>
        /// <param name="key">Invalid key.</param>
        /// <returns>
        /// Creates the new KeyNotFoundException.
        /// </returns>
        internal static Exception NewKeyNotFoundException(object key)
        {
            if (key == null)
            {
                key = NullToString;
            }
            return new KeyNotFoundException(FormatErrorMessage((int)AgentErrors.ErrorType.KeyNotFound, AgentErrors.KeyNotFound, key));
        }
        /// <summary>
        /// Return the ArgumentException.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="param">Parameter name.</param>
        /// <returns>
        /// Creates the new ArgumentException.
        /// </returns>
        internal static Exception NewArgumentException(int errorCode, string param)
        {
            // ArgumentException takes the message first and the parameter name second;
            // ArgumentNullException below takes them the other way round.
            return new ArgumentException(FormatErrorMessage((int)AgentErrors.ErrorType.Argument, errorCode), param);
        }
        /// <summary>
        /// Return the ArgumentException.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="param">Parameter name.</param>
        /// <param name="args">Format arguments.</param>
        /// <returns>
        /// Creates the new ArgumentException.
        /// </returns>
        internal static Exception NewArgumentException(int errorCode, string param, params object[] args)
        {
            return new ArgumentException(FormatErrorMessage((int)AgentErrors.ErrorType.Argument, errorCode, args), param);
        }
        /// <summary>
        /// Return the ArgumentOutOfRangeException.
        /// </summary>
        /// <param name="arg">Argument name.</param>
        /// <returns>Creates the new ArgumentOutOfRangeException.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg)
        {
            // A null literal binds to the (string, string) overload, because string is more
            // specific than object, so no value is attached.
            return NewArgumentOutOfRangeException(arg, null);
        }
        /// <summary>
        /// Return the ArgumentOutOfRangeException.
        /// </summary>
        /// <param name="arg">Argument name.</param>
        /// <param name="rangeMessage">Range_messae.</param>
        /// <returns>Creates the new ArgumentOutOfRangeException.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
        {
            // A null or empty rangeMessage gets the default text naming arg.
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, FormatErrorMessage((int)AgentErrors.ErrorType.Argument, AgentErrors.ArgumentOutOfRangeDefault, arg));
            }
            return new ArgumentOutOfRangeException(arg, rangeMessage);
        }
        /// <summary>
        /// Return the ArgumentOutOfRangeException.
        /// </summary>
        /// <param name="arg">Argument name.</param>
        /// <param name="value">Argument value.</param>
        /// <returns>Creates the new ArgumentOutOfRangeException.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, object value)
        {
            // Reached only when value is not statically typed as string; a string argument binds
            // to the rangeMessage overload instead.
            return NewArgumentOutOfRangeException(arg, value, null);
        }
        /// <summary>
        /// Return the ArgumentOutOfRangeException.
        /// </summary>
        /// <param name="arg">Argument name.</param>
        /// <param name="value">Argument value.</param>
        /// <param name="rangeMessage">Range_messae.</param>
        /// <returns>Creates the new ArgumentOutOfRangeException.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
        {
            if (string.IsNullOrEmpty(rangeMessage))
            {
                // The exception keeps value as ActualValue and adds it to its own Message.
                return new ArgumentOutOfRangeException(arg, value, FormatErrorMessage((int)AgentErrors.ErrorType.Argument, AgentErrors.ArgumentOutOfRangeDefault, arg));
            }
            return new ArgumentOutOfRangeException(arg, value, rangeMessage);
        }
        /// <summary>
        /// Return the ArgumentNullException.
        /// </summary>
        /// <param name="param">Paramter name.</param>
        /// <returns>
        /// Creates the new ArgumentNullException.
        /// </returns>
        internal static Exception NewArgumentNullException(string param)
        {
            // Parameter name first, message second for this exception type.
            return new ArgumentNullException(param, FormatErrorMessage((int)AgentErrors.ErrorType.Argument, AgentErrors.ArgumentNull, param));
        }
        /// <summary>
        /// Returns a new NotSupportedException.
        /// </summary>
        /// <returns>
        /// Creates the new NotSupportedException.
        /// </returns>
        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException(FormatErrorMessage((int)AgentErrors.ErrorType.NotSupported, AgentErrors.NotSupported));
        }
        /// <summary>
        /// Returns a new NotSupportedException for a method that is not implemented.
        /// </summary>
        /// <returns>Creates the new NotSupportedException.</returns>
        internal static Exception NewNotImplementedException()
        {
            // Builds a NotSupportedException, so a catch for NotImplementedException does not see
            // it. Only the suffix tells the cases apart: [7.QFA.0002] here, [8.QFA.0001] for
            // NotSupported.
            return new NotSupportedException(FormatErrorMessage((int)AgentErrors.ErrorType.NotImplemented, AgentErrors.NotImplemented));
        }
        private void ConstructErrorMapping()
        {
            // Every code constant needs one entry here; order does not matter. A code left out
            // still formats but shows the default text.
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
            errorMapping.Add(NoScheduledSessions, Errors.NoScheduledSessions);
            errorMapping.Add(DemoStop, Errors.DemoStop);
            errorMapping.Add(NotResponding, Errors.NotResponding);
            errorMapping.Add(MonitorUsageError, Errors.MonitorUsageError);
            errorMapping.Add(ScheduleNotFound, Errors.ScheduleNotFound);
            errorMapping.Add(SessionNotFound, Errors.SessionNotFound);
            errorMapping.Add(NotLicensed, Errors.NotLicensed);
            errorMapping.Add(LicenseExpired, Errors.LicenseExpired);
            errorMapping.Add(LicenseNotFound, Errors.LicenseNotFound);
            errorMapping.Add(LicenseInvalid, Errors.LicenseInvalid);
            errorMapping.Add(LicenseUnknown, Errors.LicenseUnknown);
            errorMapping.Add(LicenseGracePeriod, Errors.LicenseGracePeriod);
            errorMapping.Add(LicenseNotInitialized, Errors.LicenseNotInitialized);
            errorMapping.Add(LicenseUnknownCode, Errors.LicenseUnknownCode);
            errorMapping.Add(QuickFieldsNotFound, Errors.QuickFieldsNotFound);
            errorMapping.Add(QuickFieldsMonitorNotFound, Errors.QuickFieldsMonitorNotFound);
            errorMapping.Add(ScheduleNameInvalid, Errors.ScheduleNameInvalid);
        }
    }
}
