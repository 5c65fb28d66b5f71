namespace Obnevio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// Utility class that retrieves localized error messages
    /// </summary>
    internal sealed class ER
    {
        /// <summary>
        /// Enumeration for a default error.
        /// </summary>
        internal const int DefaultError = 0;

        /// <summary>
        /// Enumeration for performing an unsupported operation.
        /// </summary>
        internal const int NotSupported = 1;

        /// <summary>
        /// Enumeration for performing an unimplemented operation.
        /// </summary>
        internal const int NotImplemented = 2;

        /// <summary>
        /// For use with argument null exceptions.
        /// </summary>
        internal const int ArgumentNull = 3;

        /// <summary>
        /// Generic "argument out of range" exception.
        /// </summary>
        internal const int ArgumentOutOfRangeDefault = 4;

        /// <summary>
        /// Search could not find the specified key in the dictionary.
        /// </summary>
        internal const int KeyNotFound = 5;

        /// <summary>
        /// An index was out of range.
        /// </summary>
        internal const int IndexOutOfRange = 6;

        /// <summary>
        /// An operation was made on a disposed object.
        /// </summary>
        internal const int ObjectDisposed = 7;

        /// <summary>
        /// Enumeration for a generic invalid operation.
        /// </summary>
        internal const int GenericInvalidOperation = 8;

        /// <summary>
        /// Enumeration for a generic invalid operation with caller info included.
        /// </summary>
        internal const int GenericInvalidOperationWithInfo = 9;

        /// <summary>
        /// Enumeration for a generic invalid operation due to win32 exception.
        /// </summary>
        internal const int Windows32Exception = 10;
        
        /// <summary>
        /// Thrown when the ObjectPropertyComparer cannot find a property.
        /// </summary>
        internal const int ObjectPropertyComparer_PropertyNotExist = 100;

        /// <summary>
        /// Thrown when the ObjectPropertyComparer expects an object to implement IComparable but it doesn't.
        /// </summary>
        internal const int ObjectPropertyComparer_MissingInterface = 101;

        /// <summary>
        /// Thrown when the ObjectPropertyComparer cannot find a get method.
        /// </summary>
        internal const int ObjectPropertyComparer_MissingMethod = 102;

        /// <summary>
        /// Thrown when the DordaRio cannot find the LfHelpKey attribute.
        /// </summary>
        internal const int DordaRio_MissingAttribute = 105;

        /// <summary>
        /// Generic error for when ITypeVariableProvider not given to the codedomserializer.
        /// </summary>
        internal const int CodeDomSerializer_ITypeVariableProviderRequired = 110;

        /// <summary>
        /// Thrown when a securestring fails to match another one.
        /// </summary>
        internal const int SecureString_CompareToFailed = 115;

        /// <summary>
        /// Thrown when IP address and port combination is invalid.
        /// </summary>
        internal const int InvalidIpOrPort = 120;

        /// <summary>
        /// Thrown when a closing ')' token is missing.
        /// </summary>
        internal const int TokenNotCompleted = 975;

        /// <summary>
        /// Thrown when a predicate is not completed.
        /// </summary>
        internal const int TokenPredicateNotCompleted = 976;

        /// <summary>
        /// Thrown when a join function name is unknown.
        /// </summary>
        internal const int TokenUnknownFunction = 980;

        /// <summary>
        /// Thrown when a ')' token is missing after a format string.
        /// </summary>
        internal const int TokenNotCompletedFormat = 977;

        /// <summary>
        /// Thrown when a ')' token is missing after a target name.
        /// </summary>
        internal const int TokenNotCompletedFunction = 981;

        /// <summary>
        /// Thrown when a ']' token is missing after an index.
        /// </summary>
        internal const int TokenNotCompletedIndex = 978;

        /// <summary>
        /// Thrown when a '/' token is missing after a regex expression.
        /// </summary>
        internal const int TokenNotCompletedRegex = 979;

        // Codes of the UI framework and project classes. Their codes 100-102, 105 and 110
        // repeat codes above, so those five have no map entry and show the DefaultError text.
        internal const int ScrollbarManager_FailedToScroll = 0100;
        internal const int ButtonListBox_UniqueKeyRequired = 0101;
        internal const int LinkedControl_TextExtendsTooFar = 0102;
        internal const int LinkedControl_SubstringNotFound = 0103;
        internal const int LinkedControl_NewLine = 0104;
        internal const int LinkedControl_Contains = 0105;
        internal const int EditControl_TypeMustImplement = 0106;
        internal const int EditControl_TypeMustHavePublicDefaultConstructor = 0107;
        internal const int EditControl_MustDeriveFromControl = 0108;
        internal const int EditControl_NotInitialized = 0109;
        internal const int EditControl_HeaderFooterImpl = 0110;
        internal const int ResourceManager_ResolveString = 0111;
        internal const int OptionsDialog_ShowError = 0112;
        internal const int LfToolbar_ToolbarUpdateError = 0200;
        internal const int OptionsDialog_FailedtoLoad = 0201;
        internal const int OptionsDialog_Failed = 0202;
        internal const int Toolbox_RemoveFailed = 0203;
        internal const int Toolbox_LoadingDefault = 0204;
        internal const int Toolbox_LoadingItem = 0205;
        internal const int Toolbox_LoadFailed = 0206;
        internal const int Toolbox_LoadFailedMore = 0207;
        internal const int Toolbox_RefreshFailed = 0208;
        internal const int Toolbox_CleanupFailed = 0209;
        internal const int Toolbox_RemoveDefaultItem = 0210;
        internal const int Toolbox_PasteItem = 0211;
        internal const int Toolbox_ConstructingContextMenu = 0212;
        internal const int Toolbox_ConstructingHotKeys = 0213;
        internal const int Toolbox_AssemblyLoadFailed = 0214;
        internal const int Toolbox_TypesLoadFailed = 0215;
        internal const int Toolbox_TypeLoadFailed = 0216;
        internal const int Wizard_PageNotFound = 0220;
        internal const int Undo_Error = 0230;
        internal const int Command_AlreadyAssigned = 0240;
        internal const int PropertyAlreadyInitialized = 0250;
        internal const int InvalidDateType = 0251;
        internal const int DuplicateTaskWarning = 0260;
        internal const int UnsupportedPriorityLevel = 0261;
        internal const int TaskDataNotSerializable = 0262;
        internal const int NoPropertyPages = 0263;
        internal const int PropertySheetFailed = 0264;
        internal const int FailedToPrint = 0301;
        internal const int FailedToPrintPreview = 0302;
        internal const int FailedToGeneratePrintDocument = 0303;
        internal const int FailedToShowPageSetup = 0304;
        internal const int FailedToUsePageSettings = 0305;
        internal const int FailedToSetPrintMargins = 0306;
        internal const int PropertyEditPanelFactory_EditControlUnresolvedType = 0401;
        internal const int PropertyEditPanelFactory_EditControl = 0402;
        internal const int PropertyEditPanelFactory_TypeConverterUnresolvedType = 0403;
        internal const int PropertyEditPanelFactory_TypeConverter = 0404;
        internal const int PropertyEditPanelFactory_UITypeEditorUnresolvedType = 0405;
        internal const int PropertyEditPanelFactory_UITypeEditor = 0406;
        internal const int PropertyEditPanelFactory_TypeConverterException = 0407;

        // Names the print manager and property panel use for codes above.
        internal const int PrintManager_CannotPrintObject = FailedToPrint;
        internal const int PrinterNotFoundByDocument = FailedToUsePageSettings;
        internal const int PrinterIsNotValid = FailedToSetPrintMargins;
        internal const int PrintManager_CannotShowPageSetupDialog = FailedToShowPageSetup;
        internal const int PrintManager_InvalidPrintObject = FailedToGeneratePrintDocument;
        internal const int SetterOnlyWorksForConstructorCall = PropertyAlreadyInitialized;
        
        /// <summary>
        /// Type of error.
        /// </summary>
        internal enum ErrorType
        {
            /// <summary>
            /// Indicator for a generic error.
            /// </summary>
            Generic,

            /// <summary>
            /// Indicator for an invalid operation.
            /// </summary>
            InvalidOperation,

            /// <summary>
            /// Indicator for an windows error.
            /// </summary>
            Windows,

            /// <summary>
            /// Indicator for a target object that has already been disposed.
            /// </summary>
            ObjectDisposed,

            /// <summary>
            /// Indicator for an index that is out of range.
            /// </summary>
            IndexOutOfRange,

            /// <summary>
            /// Indicator for a missing key in a dictionary.
            /// </summary>
            KeyNotFound,

            /// <summary>
            /// Indicator for an argument error.
            /// </summary>
            Argument,

            /// <summary>
            /// Indicator for unimplemented code paths.
            /// </summary>
            NotImplemented,

            /// <summary>
            /// Indicator for unsupported operations.
            /// </summary>
            NotSupported,
        }

        /// <summary>
        /// Code identifying this assembly in the error messages.
        /// </summary>
        private const string AssemblyCode = "B";

        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static ER instance;

        /// <summary>
        /// Error mapping.
        /// </summary>
        private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

        /// <summary>
        /// Singleton constructor.
        /// </summary>
        private ER()
        {
            this.errorMapping = new Dictionary<int, string>();
            // The message texts are read from resources once, here, in the culture current on
            // first use. The format string and the null text are read again on every call, so a
            // later culture change alters only those parts of a message.
            this.ConstructErrorMapping();
        }

        /// <summary>
        /// Gets the instance of the error utility.
        /// </summary>
        /// <value>Error utility instance.</value>
        private static ER Instance
        {
            get
            {
                // Created on first use; every later call shares this one instance and its mapping.
                if (ER.instance == null)
                {
                    ER.instance = new ER();
                }

                return ER.instance;
            }
        }

        /// <summary>
        /// Gets direct access to the error mapping dictionary.
        /// </summary>
        /// <value>Error mapping.</value>
        private static IDictionary<int, string> ErrorMapping
        {
            get
            {
                return ER.Instance.errorMapping;
            }
        }

        /// <summary>
        /// Gets the error format string.
        /// </summary>
        /// <value>Error format string.</value>
        private static string ErrorFormatString
        {
            get
            {
                return Errors.ErrorFormatString;
            }
        }

        #region Accessors

        /// <summary>
        /// Gets string used to convert null to string for generic exception messages.
        /// </summary>
        /// <value>String used to display null values.</value>
        private static string NullToString
        {
            get
            {
                return Errors.Null;
            }
        }

        #endregion

        #region Utility function

        /// <summary>
        /// Gets a properly formatted error message  from the error
        /// number.
        /// </summary>
        /// <param name="type">Type of error message.</param>
        /// <param name="errorCode">Error message code.</param>
        /// <returns>Properly formatted error.</returns>
        private static string FormatErrorMessage(ErrorType type, int errorCode)
        {
            string message = string.Empty;

            // An unknown code falls back to the DefaultError text but keeps the requested code in
            // the suffix, so the number still points at the place that raised it.
            if (ER.ErrorMapping.ContainsKey(errorCode))
            {
                message = ER.ErrorMapping[errorCode];
            }
            else
            {
                // DefaultError must stay in the mapping, or this lookup throws
                // KeyNotFoundException for every unknown code.
                message = ER.ErrorMapping[DefaultError];
            }

            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Gets an properly formatted error message from the error
        /// number.
        /// </summary>
        /// <param name="type">Type of error message.</param>
        /// <param name="errorCode">Error message code.</param>
        /// <param name="args">Arguments to the error message.</param>
        /// <returns>Properly formatted error.</returns>
        private static string FormatErrorMessage(ErrorType type, int errorCode, params object[] args)
        {
            string message = string.Empty;

            if (ER.ErrorMapping.ContainsKey(errorCode))
            {
                // Args are formatted with the current culture. A template with a placeholder index
                // beyond the args given throws FormatException here.
                message = string.Format(CultureInfo.CurrentCulture, ER.ErrorMapping[errorCode], args);
            }
            else
            {
                // For an unknown code the args are dropped, because the default text is used
                // unformatted.
                message = ER.ErrorMapping[DefaultError];
            }

            return AppendErrorCode(message, type, errorCode);
        }

        /// <summary>
        /// Appends an error code to an exception message.
        /// </summary>
        /// <param name="message">Message to append.</param>
        /// <param name="type">Type of error to append.</param>
        /// <param name="errorCode">Error code to append.</param>
        /// <returns>The original message with the error code appended.</returns>
        private static string AppendErrorCode(string message, ErrorType type, int errorCode)
        {
            // With the resource format "{0} ({1}-{2}-{3})", a KeyNotFound message becomes "Key not
            // found. (5-B-0005)": 5 is the position of KeyNotFound in ErrorType, B the assembly
            // code, and D4 pads the code to four digits. Reordering ErrorType, or inserting
            // members anywhere but at the end, changes the numbers users see.
            return string.Format(CultureInfo.CurrentCulture, ErrorFormatString, message, (int)type, AssemblyCode, errorCode.ToString("D4"));
        }

        /// <summary>
        /// Invalid operation exception (quick version).  Use this when a stack trace is not completely required.
        /// </summary>
        /// <returns>An invalid operation exception.</returns>
        internal static Exception NewInvalidOperationException()
        {
            try
            {
                // Passing true asks for file and line data; without symbols the line number reads
                // as 0.
                StackTrace trace = new StackTrace(true);

                // Verify that the stack trace returns a valid number of frames
                if (trace.FrameCount > 1)
                {
                    // Frame 0 is this method, so frame 1 is the code that asked for the exception.
                    StackFrame caller = trace.GetFrame(1);
                    MethodBase callingMethod = caller.GetMethod();
                    int lineNumber = caller.GetFileLineNumber();
                    // Any exception while gathering or formatting the caller details is caught
                    // below and falls through to the generic message, so a failure in this step
                    // never escapes.
                    return new InvalidOperationException(FormatErrorMessage(ER.ErrorType.InvalidOperation, ER.GenericInvalidOperationWithInfo, callingMethod.ReflectedType.Name, callingMethod.Name, lineNumber));
                }
            }
            catch
            {
                // default fall through
            }

            return new InvalidOperationException(FormatErrorMessage(ER.ErrorType.InvalidOperation, ER.GenericInvalidOperation));
        }

        /// <summary>
        /// Invalid operation exception with default message.
        /// </summary>
        /// <param name="errorCode">Error Code to use.</param>
        /// <returns>An invalid operation exception with a default message.</returns>
        internal static Exception NewInvalidOperationException(int errorCode)
        {
            // A literal null binds as the params array itself rather than as one element, so this
            // takes the unformatted branch below.
            return ER.NewInvalidOperationException(errorCode, (object[])null);
        }

        /// <summary>
        /// Invalid operation exception.
        /// </summary>
        /// <param name="errorCode">Error Code to use.</param>
        /// <param name="args">Extra arguments to use as parameters to the format string.</param>
        /// <returns>An invalid operation exception with an extra argument.</returns>
        internal static Exception NewInvalidOperationException(int errorCode, params object[] args)
        {
            // With no args the template is used as it stands, placeholders included.
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage(ER.ErrorType.InvalidOperation, errorCode));
            }
            else
            {
                return new InvalidOperationException(FormatErrorMessage(ER.ErrorType.InvalidOperation, errorCode, args));
            }
        }

        /// <summary>
        /// Base exception.
        /// </summary>
        /// <param name="errorCode">Error code to use.</param>
        /// <returns>A base exception.</returns>
        internal static Exception NewException(int errorCode)
        {
            // All NewException overloads tag the message as ErrorType.Generic, so their suffix
            // always starts with 0.
            return new Exception(ER.FormatErrorMessage(ER.ErrorType.Generic, errorCode));
        }

        /// <summary>
        /// Base exception.
        /// </summary>
        /// <param name="errorCode">Error code to use.</param>
        /// <param name="innerException">The original exception that caused this one.</param>
        /// <returns>A base exception with an inner exception.</returns>
        internal static Exception NewException(int errorCode, Exception innerException)
        {
            return new Exception(ER.FormatErrorMessage(ER.ErrorType.Generic, errorCode), innerException);
        }

        /// <summary>
        /// Base exception.
        /// </summary>
        /// <param name="errorCode">Error code to use.</param>
        /// <param name="args">Extra arguments to use as parameters to the format string.</param>
        /// <returns>A base exception with an extra argument.</returns>
        internal static Exception NewException(int errorCode, params object[] args)
        {
            return new Exception(ER.FormatErrorMessage(ER.ErrorType.Generic, errorCode, args));
        }

        /// <summary>
        /// Base exception.
        /// </summary>
        /// <param name="errorCode">Error code to use.</param>
        /// <param name="innerException">Initial exception that caused this one.</param>
        /// <param name="args">Extra arguments to use as parameters to the format string.</param>
        /// <returns>A base exception with an extra argument.</returns>
        internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
        {
            return new Exception(ER.FormatErrorMessage(ER.ErrorType.Generic, errorCode, args), innerException);
        }

        /// <summary>
        /// Object disposed exception.
        /// </summary>
        /// <param name="objectName">Object that was disposed.</param>
        /// <returns>An object disposed exception.</returns>
        internal static Exception NewObjectDisposedException(string objectName)
        {
            return new ObjectDisposedException(objectName, ER.FormatErrorMessage(ER.ErrorType.ObjectDisposed, ER.ObjectDisposed, objectName));
        }

        /// <summary>
        /// Index is out of range.
        /// </summary>
        /// <param name="index">Index that is out of range.</param>
        /// <returns>An index out of range exception.</returns>
        internal static Exception NewIndexOutOfRangeException(object index)
        {
            if (index == null)
            {
                // A null index or key is shown with the localized Null text instead of leaving the
                // placeholder empty.
                index = ER.NullToString;
            }

            return new IndexOutOfRangeException(ER.FormatErrorMessage(ER.ErrorType.IndexOutOfRange, ER.IndexOutOfRange, index));
        }

        /// <summary>
        /// Key was not found in a dictionary.
        /// </summary>
        /// <param name="key">Key being searched for.</param>
        /// <returns>A key not found exception.</returns>
        internal static Exception NewKeyNotFoundException(object key)
        {
            if (key == null)
            {
                key = ER.NullToString;
            }

            return new KeyNotFoundException(ER.FormatErrorMessage(ER.ErrorType.KeyNotFound, ER.KeyNotFound, key));
        }

        /// <summary>
        /// Argument is out of range.
        /// </summary>
        /// <param name="arg">Name of the argument.</param>
        /// <returns>An argument out of range exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg)
        {
            // The null literal picks the (string, string) overload, because string is more
            // specific than object, so the coded default message is used.
            return ER.NewArgumentOutOfRangeException(arg, null);
        }

        /// <summary>
        /// Argument is out of range.
        /// </summary>
        /// <param name="arg">Name of the argument.</param>
        /// <param name="rangeMessage">String describing the valid range.</param>
        /// <returns>An argument out of range exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
        {
            // Only a null or empty range message gets the coded default; a supplied one is used
            // verbatim, with no code suffix.
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, ER.FormatErrorMessage(ER.ErrorType.Argument, ER.ArgumentOutOfRangeDefault, arg));
            }
            else
            {
                return new ArgumentOutOfRangeException(arg, rangeMessage);
            }
        }

        /// <summary>
        /// Argument is out of range.
        /// </summary>
        /// <param name="arg">Name of the argument.</param>
        /// <param name="value">Value of the argument.</param>
        /// <returns>An argument out of range exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, object value)
        {
            // Null here picks the three-argument overload with no range message, which again means
            // the coded default.
            return ER.NewArgumentOutOfRangeException(arg, value, null);
        }

        /// <summary>
        /// Argument is out of range.
        /// </summary>
        /// <param name="arg">Name of the argument.</param>
        /// <param name="value">Value of the argument.</param>
        /// <param name="rangeMessage">String describing the valid range.</param>
        /// <returns>An argument out of range exception.</returns>
        internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
        {
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, value, ER.FormatErrorMessage(ER.ErrorType.Argument, ER.ArgumentOutOfRangeDefault, arg));
            }
            else
            {
                return new ArgumentOutOfRangeException(arg, value, rangeMessage);
            }
        }

        /// <summary>
        /// Argument is null or empty.
        /// </summary>
        /// <param name="param">Name of the argument.</param>
        /// <returns>An argument null exception.</returns>
        internal static ArgumentNullException NewArgumentNullException(string param)
        {
            return new ArgumentNullException(ER.FormatErrorMessage(ER.ErrorType.Argument, ER.ArgumentNull, param));
        }

        /// <summary>
        /// Argument contained an invalid value.
        /// </summary>
        /// <param name="errorCode">Custom error concerning the argument.</param>
        /// <param name="param">Name of the argument.</param>
        /// <returns>An argument exception.</returns>
        internal static Exception NewArgumentException(int errorCode, string param)
        {
            // param becomes ParamName of the exception; the coded text becomes its Message.
            return new ArgumentException(ER.FormatErrorMessage(ER.ErrorType.Argument, errorCode), param);
        }

        /// <summary>
        /// Argument contained an invalid value.
        /// </summary>
        /// <param name="errorCode">Custom error concerning the argument.</param>
        /// <param name="param">Name of the argument.</param>
        /// <param name="args">Extra arguments that need to be used when formatting the error message.</param>
        /// <returns>An argument exception.</returns>
        internal static Exception NewArgumentException(int errorCode, string param, params object[] args)
        {
            return new ArgumentException(ER.FormatErrorMessage(ER.ErrorType.Argument, errorCode, args), param);
        }

        /// <summary>
        /// Operation is not supported.
        /// </summary>
        /// <returns>A not supported exception.</returns>
        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException(ER.FormatErrorMessage(ER.ErrorType.NotSupported, ER.NotSupported));
        }

        /// <summary>
        /// Operation is not implemented.
        /// </summary>
        /// <returns>A not implemented exception.</returns>
        internal static Exception NewNotImplementedException()
        {
            return new NotSupportedException(ER.FormatErrorMessage(ER.ErrorType.NotImplemented, ER.NotImplemented));
        }

        /// <summary>
        /// An unexpected win32 exception was thrown.
        /// </summary>
        /// <param name="error">Error to wrap.</param>
        /// <returns>A new valid Win32Excption containing the passed in error.</returns>
        internal static Exception NewWin32Exception(int error)
        {
            // Built only to obtain the system text for the native error; the returned exception
            // carries the same native code with the suffix added, for example "(2-B-0010)".
            Win32Exception messageOnly = new Win32Exception(error);
            // Code 10 is not in the mapping; AppendErrorCode is called directly, so no lookup
            // takes place.
            return new Win32Exception(error, AppendErrorCode(messageOnly.Message, ER.ErrorType.Windows, ER.Windows32Exception));
        }

        /// <summary>
        /// An invalid operation with a message already made (see ST).
        /// </summary>
        internal static Exception NewInvalidOperationException(string message)
        {
            return new InvalidOperationException(message);
        }

        /// <summary>
        /// The text of a string-table key: the Errors resource of that name, or else the key
        /// itself with its underscores as spaces; formatted with the arguments.
        /// </summary>
        internal static string ST(string key, params object[] args)
        {
            string text = Errors.ResourceManager.GetString(key, Errors.Culture);
            if (string.IsNullOrEmpty(text))
            {
                text = key.Replace('_', ' ');
            }
            return (args == null || args.Length == 0) ? text : string.Format(CultureInfo.CurrentCulture, text, args);
        }

        internal static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
        {
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage(ErrorType.InvalidOperation,
                    errorCode), inner);
            }
            else
            {
                return new InvalidOperationException(FormatErrorMessage(ErrorType.InvalidOperation,
                    errorCode, args), inner);
            }
        }

        internal static Exception NewArgumentException(string param, int error)
        {
            return new ArgumentException(FormatErrorMessage(ErrorType.Argument, error), param);
        }

        internal static Exception NewArgumentException(string param, int error, params object[] args)
        {
            return new ArgumentException(FormatErrorMessage(ErrorType.Argument, error, args), param);
        }

        #endregion

        /// <summary>
        /// Adds error codes to the error mapping.
        /// </summary>
        private void ConstructErrorMapping()
        {
            // Dictionary.Add throws on a duplicate key, so every code constant must be distinct.
            // DefaultError must be added here, because unknown codes fall back to it.
            this.errorMapping.Add(DefaultError, Errors.DefaultError);
            this.errorMapping.Add(NotSupported, Errors.NotSupported);
            this.errorMapping.Add(NotImplemented, Errors.NotImplemented);
            this.errorMapping.Add(ArgumentNull, Errors.ArgumentNull);
            this.errorMapping.Add(ArgumentOutOfRangeDefault, Errors.ArgumentOutOfRangeDefault);
            this.errorMapping.Add(KeyNotFound, Errors.KeyNotFound);
            this.errorMapping.Add(IndexOutOfRange, Errors.IndexOutOfRange);
            this.errorMapping.Add(ObjectDisposed, Errors.ObjectDisposed);
            this.errorMapping.Add(GenericInvalidOperation, Errors.GenericinvalidOperation);
            this.errorMapping.Add(GenericInvalidOperationWithInfo, Errors.GenericInvalidOperationWithInfo);

            this.errorMapping.Add(ObjectPropertyComparer_PropertyNotExist, Errors.ObjectPropertyComparer_PropertyNotExist);
            this.errorMapping.Add(ObjectPropertyComparer_MissingInterface, Errors.ObjectPropertyComparer_MissingInterface);
            this.errorMapping.Add(ObjectPropertyComparer_MissingMethod, Errors.ObjectPropertyComparer_MissingMethod);
            this.errorMapping.Add(DordaRio_MissingAttribute, Errors.DordaRio_MissingAttribute);
            this.errorMapping.Add(CodeDomSerializer_ITypeVariableProviderRequired, Errors.CodeDomSerializer_ITypeVariableProviderRequired);
            this.errorMapping.Add(SecureString_CompareToFailed, Errors.SecureString_CompareToFailed);
            this.errorMapping.Add(InvalidIpOrPort, Errors.InvalidIpOrPort);
            this.errorMapping.Add(TokenNotCompleted, Errors.TokenNotCompleted);
            this.errorMapping.Add(TokenNotCompletedFormat, Errors.TokenNotCompletedFormat);
            this.errorMapping.Add(TokenNotCompletedIndex, Errors.TokenNotCompletedIndex);
            this.errorMapping.Add(TokenNotCompletedRegex, Errors.TokenNotCompletedRegex);
            this.errorMapping.Add(TokenPredicateNotCompleted, Errors.TokenPredicateNotCompleted);
            this.errorMapping.Add(TokenUnknownFunction, Errors.TokenUnknownFunction);
            this.errorMapping.Add(TokenNotCompletedFunction, Errors.TokenNotCompletedFunction);

            this.errorMapping.Add(LfToolbar_ToolbarUpdateError, Errors.LfToolbar_ToolbarUpdateError);
            this.errorMapping.Add(LinkedControl_SubstringNotFound, Errors.LinkedRichTextBox_SubstringNotFound);
            this.errorMapping.Add(LinkedControl_NewLine, Errors.LinkedControl_NewLine);
            this.errorMapping.Add(EditControl_TypeMustImplement, Errors.EditControl_TypeMustImplement);
            this.errorMapping.Add(EditControl_TypeMustHavePublicDefaultConstructor, Errors.EditControl_TypeMustHavePublicDefaultConstructor);
            this.errorMapping.Add(EditControl_MustDeriveFromControl, Errors.EditControl_MustDeriveFromControl);
            this.errorMapping.Add(EditControl_NotInitialized, Errors.EditControl_NotInitialized);
            this.errorMapping.Add(ResourceManager_ResolveString, Errors.ResourceManager_ResolveString);
            this.errorMapping.Add(OptionsDialog_ShowError, Errors.OptionsDialog_ShowError);
            this.errorMapping.Add(OptionsDialog_FailedtoLoad, Errors.OptionsDialog_FailedtoLoad);
            this.errorMapping.Add(OptionsDialog_Failed, Errors.OptionsDialog_Failed);
            this.errorMapping.Add(Toolbox_RemoveFailed, Errors.Toolbox_RemoveFailed);
            this.errorMapping.Add(Toolbox_LoadingDefault, Errors.Toolbox_LoadingDefault);
            this.errorMapping.Add(Toolbox_LoadingItem, Errors.Toolbox_LoadingItem);
            this.errorMapping.Add(Toolbox_LoadFailed, Errors.Toolbox_LoadFailed);
            this.errorMapping.Add(Toolbox_LoadFailedMore, Errors.Toolbox_LoadFailedMore);
            this.errorMapping.Add(Toolbox_RefreshFailed, Errors.Toolbox_RefreshFailed);
            this.errorMapping.Add(Toolbox_CleanupFailed, Errors.Toolbox_CleanupFailed);
            this.errorMapping.Add(Toolbox_RemoveDefaultItem, Errors.Toolbox_RemoveDefaultItem);
            this.errorMapping.Add(Toolbox_PasteItem, Errors.Toolbox_PasteItem);
            this.errorMapping.Add(Toolbox_AssemblyLoadFailed, Errors.Toolbox_AssemblyLoadFailed);
            this.errorMapping.Add(Toolbox_TypesLoadFailed, Errors.Toolbox_TypesLoadFailed);
            this.errorMapping.Add(Toolbox_TypeLoadFailed, Errors.Toolbox_TypeLoadFailed);
            this.errorMapping.Add(Wizard_PageNotFound, Errors.Wizard_PageNotFound);
            this.errorMapping.Add(Toolbox_ConstructingContextMenu, Errors.Toolbox_ConstructingContextMenu);
            this.errorMapping.Add(Toolbox_ConstructingHotKeys, Errors.Toolbox_ConstructingHotKeys);
            this.errorMapping.Add(Undo_Error, Errors.Undo_Error);
            this.errorMapping.Add(Command_AlreadyAssigned, Errors.Commad_AlreadyAssigned);
            this.errorMapping.Add(DuplicateTaskWarning, Errors.DuplicateTaskWarning);
            this.errorMapping.Add(UnsupportedPriorityLevel, Errors.UnsupportedPriorityLevel);
            this.errorMapping.Add(TaskDataNotSerializable, Errors.TaskDataNotSerializable);
            this.errorMapping.Add(NoPropertyPages, Errors.NoPropertyPages);
            this.errorMapping.Add(PropertySheetFailed, Errors.PropertySheetFailed);
            this.errorMapping.Add(FailedToPrint, Errors.FailedToPrint);
            this.errorMapping.Add(FailedToPrintPreview, Errors.FailedToPrintPreview);
            this.errorMapping.Add(FailedToGeneratePrintDocument, Errors.FailedToGeneratePrintDocument);
            this.errorMapping.Add(FailedToShowPageSetup, Errors.FailedToShowPageSetup);
            this.errorMapping.Add(FailedToUsePageSettings, Errors.FailedToUsePageSettings);
            this.errorMapping.Add(FailedToSetPrintMargins, Errors.FailedToSetPrintMargins);
            this.errorMapping.Add(PropertyEditPanelFactory_EditControlUnresolvedType, Errors.PropertyEditPanelFactory_EditControlUnresolvedType);
            this.errorMapping.Add(PropertyEditPanelFactory_EditControl, Errors.PropertyEditPanelFactory_EditControl);
            this.errorMapping.Add(PropertyEditPanelFactory_TypeConverterUnresolvedType, Errors.PropertyEditPanelFactory_TypeConverterUnresolvedType);
            this.errorMapping.Add(PropertyEditPanelFactory_TypeConverter, Errors.PropertyEditPanelFactory_TypeConverter);
            this.errorMapping.Add(PropertyEditPanelFactory_UITypeEditorUnresolvedType, Errors.PropertyEditPanelFactory_UITypeEditorUnresolvedType);
            this.errorMapping.Add(PropertyEditPanelFactory_UITypeEditor, Errors.PropertyEditPanelFactory_UITypeEditor);
            this.errorMapping.Add(PropertyEditPanelFactory_TypeConverterException, Errors.PropertyEditPanelFactory_TypeConverterException);
        }
    }
}
