/*
 * Turns numeric error codes into formatted messages and wraps them in matching .NET exception
 * types, or returns them as plain validation strings. A single lazily created instance holds a
 * dictionary from each code to a resource string from the Errors class, and the constructor fills
 * it once. Each factory method picks an ErrorType and passes the code to FormatErrorMessage, which
 * looks up the text and optionally fills its placeholders from caller arguments. AppendErrorCode
 * then wraps that text in one of two format strings, with the code padded to four digits. A code
 * with no entry falls back to the DefaultError text but keeps its own number.
 */
namespace Obnevio.Metadata.UI.Error
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// Callers use only the static members; the private constructor means the one instance is the
    /// one the Instance property creates.
    /// </summary>
    internal sealed class ER
    {
        #region Assembly Code

        /// <summary>
        /// Goes into the third placeholder of ErrorFormatString for non-validation errors;
        /// validation messages do not include it.
        /// </summary>
        private const string assemblyCode = "";
        #endregion

        #region static instance
        /// <summary>
        /// Set on the first read of Instance and never reset, so the mapping is built once and
        /// reused for every later message.
        /// </summary>
        private static ER instance;

        #endregion

        #region constructors and fields

        /// <summary>
        /// Also the fallback text: FormatErrorMessage uses this entry for any code missing from the
        /// mapping, so it must stay mapped or unknown codes throw KeyNotFoundException.
        /// </summary>
        internal const int DefaultError = 0000;

        internal const int NotSupported = 0001;

        internal const int NotImplemented = 0002;

        internal const int ArgumentNull = 0003;

        internal const int ArgumentOutOfRangeDefault = 0004;

        internal const int KeyNotFound = 0005;

        internal const int IndexOutOfRange = 0006;

        internal const int ObjectDisposed = 0007;

        internal const int GenericInvalidOperation = 0008;

        /// <summary>
        /// Formatted by the parameterless NewInvalidOperationException with three arguments: the
        /// caller's type name, its method name and its source line number.
        /// </summary>
        internal const int GenericInvalidOperationWithInfo = 0009;

        internal const int UnexpectedError = 0010;
        internal const int FileExistsError = 0011;
        internal const int StringArgumentNull = 0012;
        internal const int FilePathInvalid = 0013;

        internal const int InvalidImageFile = 101;
        internal const int LoadFileFailed = 102;
        internal const int PropertyNoService = 103;

        internal const int PropertyNoPage = 104;
        internal const int SelectedPageNotExist = 105;

        // Certificate
        internal const int CertificateNoPrivateKey = 106;
        internal const int CertificateExpired = 107;
        internal const int CertificateNotValid = 108;
        internal const int CertificateNotTrust = 109;

        internal const int TokenNotExistException = 212;

        // ValidationErrors
        internal const int BlankNameValidationError = 900;
        internal const int DuplicateNameValidationError = 901;
        internal const int DocumentNameContainsBackSlash = 903;
        internal const int DocumentNameIsDot = 904;
        internal const int DocumentNameIsDoubleDots = 905;
        internal const int DocumentNameTooLong = 906;

        internal const int ParentVolumeNotAssigned = 907;
        internal const int ParentNoCreationPermission = 908;
        internal const int ParentNoFolderCreationPermission = 909;

        internal const int VersionLabelsIsTooLong = 910;
        internal const int NotChooseSignature = 911;

        /// <summary>
        /// The field must have a value
        /// </summary>
        internal const int EmptyRequiredField = 0950;

        /// <summary>
        /// The value must be in list.
        /// </summary>
        internal const int NotInList = 0951;

        /// <summary>
        /// There was an error validating the mask.
        /// </summary>
        internal const int ErrorValidatingMask = 0952;

        /// <summary>
        /// Extension for errorValidatingMask
        /// </summary>
        internal const int ErrorValidatingMaskCustom = 0953;

        /// <summary>
        /// The value is too big for the field to contain.
        /// </summary>
        internal const int FieldTooLong = 0954;

        /// <summary>
        /// The date is invalid
        /// </summary>
        internal const int InvalidDate = 0955;

        /// <summary>
        /// The date is not in the valid range
        /// </summary>
        internal const int DateOutOfRange = 956;

        /// <summary>
        /// The date is not in the valid Hjiri range
        /// </summary>
        internal const int DateOutOfRangeHijri = 957;

        /// <summary>
        /// The date is not in the valid Um Al-Qura range
        /// </summary>
        internal const int DateOutOfRangeUmAlQura = 958;

        /// <summary>
        /// The number if not a number
        /// </summary>
        internal const int FieldNotANumber = 0961;

        /// <summary>
        /// Short number is out of range
        /// </summary>
        internal const int ShortOutOfRange = 0962;

        /// <summary>
        /// Long number is out of range
        /// </summary>
        internal const int LongOutOfRange = 0963;

        /// <summary>
        /// The scale of the decimal is too large for this field
        /// </summary>
        internal const int FieldScaleTooLarge = 0964;

        /// <summary>
        /// The scale of the decimal is too percision for this field
        /// </summary>
        internal const int FieldPercisionTooLarge = 0965;

        /// <summary>
        /// The number is out of range
        /// </summary>
        internal const int NumberOutOfRange = 0966;

        /// <summary>
        /// C# has no octal literals, so a leading zero is ignored and this is decimal 967; the D4
        /// format in AppendErrorCode prints it as 0967 again.
        /// </summary>
        internal const int DataFieldTooLong = 0967;

        /// <summary>
        /// Already four digits, so D4 prints it unchanged; D4 sets a minimum width, so a code above
        /// 9999 would print all its digits.
        /// </summary>
        internal const int PermissionDeny = 6317;

        /// <summary>
        /// Keyed by the code constants above and filled by ConstructErrorMapping; after
        /// construction it is only read.
        /// </summary>
        private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

        /// <summary>
        /// Cast to int and passed as the type argument of ErrorFormatString, so messages show its
        /// number: Generic is 0, Argument is 6 and Validation is 9. Reordering or inserting members
        /// changes those numbers.
        /// </summary>
        internal enum ErrorType
        {
            Generic = 0,
            InvalidOperation,
            Windows,
            ObjectDisposed,
            IndexOutOfRange,
            KeyNotFound,
            Argument,
            NotImplemented,
            NotSupported,
            Validation
        }

        #endregion

        #region private methods

        /// <summary>
        /// Initializes a new instance of the ER class
        /// </summary>
        private ER()
        {
            this.errorMapping = new Dictionary<int, string>();
            // Dictionary.Add throws ArgumentException on a repeated key, so mapping one code twice
            // would make this constructor fail, and with it every factory method that reaches
            // Instance.
            this.ConstructErrorMapping();
        }

        #endregion

        #region internal static instance

        /// <summary>
        /// Gets the static instance.
        /// </summary>
        private static ER Instance
        {
            get
            {
                // Only the first access builds the instance and its mapping; later accesses return
                // the same object.
                if (instance == null)
                {
                    instance = new ER();
                }

                return instance;
            }
        }

        #endregion

        #region formatting

        /// <summary>
        /// Gets the Error Mapping
        /// </summary>
        private static IDictionary<int, string> ErrorMapping
        {
            get
            {
                return Instance.errorMapping;
            }
        }

        /// <summary>
        /// Gets the error format string
        /// </summary>
        private static string ErrorFormatString
        {
            get
            {
                // AppendErrorCode fills this format with four values in order: message, numeric
                // ErrorType, assembly code and four-digit code.
                return Errors.ErrorFormatString;
            }
        }

        private static string NullToString
        {
            get
            {
                // Text substituted for a null index or key, so the message shows a word where
                // string.Format would otherwise insert nothing.
                return Errors.Null;
            }
        }

        /// <summary>
        /// Gets a formatted error message.
        /// </summary>
        /// <param name="type">ErrorType of the error</param>
        /// <param name="errorCode">The error code for the error</param>
        /// <returns>formatted error message.</returns>
        private static string FormatErrorMessage(int type, int errorCode)
        {
            string messageStub = string.Empty;
            // An unknown code keeps its own number in the result: code 42 gives the DefaultError
            // text followed by 0042.
            if (ErrorMapping.ContainsKey(errorCode))
            {
                messageStub = ErrorMapping[errorCode];
            }
            else
            {
                messageStub = ErrorMapping[DefaultError];
            }

            return AppendErrorCode(messageStub, type, errorCode);
        }

        /// <summary>
        /// Gets a formatted error message.
        /// </summary>
        /// <param name="type">ErrorType of the error</param>
        /// <param name="errorCode">The error code for the error</param>
        /// <param name="args">error arguments.</param>
        /// <returns>formatted error message.</returns>
        private static string FormatErrorMessage(int type, int errorCode, params object[] args)
        {
            string messageStub = string.Empty;
            if (ErrorMapping.ContainsKey(errorCode))
            {
                // Placeholders in the stored text are filled from args; if the text refers to more
                // arguments than args holds, string.Format throws FormatException.
                messageStub = string.Format(ErrorMapping[errorCode], args);
            }
            else
            {
                // The fallback text is used as is, and args are not applied to it.
                messageStub = ErrorMapping[DefaultError];
            }
            return AppendErrorCode(messageStub, type, errorCode);
        }

        private static string AppendErrorCode(string message, int type, int errorCode)
        {
            //If this is validation type format the message with the validation format string.
            if (type == (int)ErrorType.Validation)
            {
                // Validation messages use their own format with only the message and the code,
                // leaving out type and assembly code; code 950 is shown as 0950.
                return string.Format(Errors.ValidationFormatString, message, errorCode.ToString("D4"));
            }

            // Other errors show message, type number, assembly code and padded code; for example,
            // NewKeyNotFoundException yields type 5 and code 0005.
            return string.Format(ErrorFormatString, message, type, assemblyCode, errorCode.ToString("D4"));
        }

        #endregion

        #region Exception Creation

        internal static Exception NewInvalidOperationException()
        {
            // Any failure while reading the stack is swallowed and control falls through to the
            // plain message below, so stack inspection cannot stop an exception from being
            // created.
            try
            {
                // Passing true asks for file and line information; without debug symbols
                // GetFileLineNumber returns 0, which then appears in the message.
                StackTrace stackTrace = new StackTrace(true);
                if (stackTrace.FrameCount > 1)
                {
                    // Frame 0 is this method itself, so frame 1 is the code that asked for the
                    // exception.
                    StackFrame callFrame = stackTrace.GetFrame(1);
                    MethodBase method = callFrame.GetMethod();
                    int lineNumber = callFrame.GetFileLineNumber();

                    return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation,
                        GenericInvalidOperationWithInfo,
                        method.ReflectedType.Name,
                        method.Name,
                        lineNumber));
                }
            }
            catch { }

            // Reached when the stack has only one frame or reading it failed; this generic text
            // takes no arguments.
            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperation));
        }

        internal static Exception NewInvalidOperationException(int errorCode)
        {
            // Both nulls bind to the inner-exception overload in its normal form, so args arrives
            // as null and the text is looked up without formatting.
            return NewInvalidOperationException(errorCode, null, null);
        }

        internal static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
        {
            // Only a null args array skips string.Format; then text with placeholders is returned
            // with them still in it.
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
            }

            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
        }

        internal static Exception NewInvalidOperationException(int errorCode, params object[] args)
        {
            // Here args is null only when a caller passes null explicitly; calling with no extra
            // arguments yields an empty array and takes the formatting path.
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode));
            }

            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args));
        }

        /// <summary>
        /// Returns text instead of an exception, for callers that display validation messages
        /// themselves; the result carries the Validation layout, not the exception one.
        /// </summary>
        internal static string GetValidationError(int errorCode)
        {
            return FormatErrorMessage((int)ErrorType.Validation, errorCode);
        }
        internal static string GetValidationError(int errorCode, params object[] args)
        {
            return FormatErrorMessage((int)ErrorType.Validation, errorCode, args);
        }

        internal static Exception NewException(int errorCode)
        {
            // Generic errors use type 0 and a plain Exception, so catch blocks can only tell them
            // apart by the code in the message.
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
        }

        internal static Exception NewException(int errorCode, Exception innerException)
        {
            // The inner exception is attached unchanged; its message is not merged into the
            // formatted text.
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
        }

        internal static Exception NewException(int errorCode, params object[] args)
        {
            // With no extra arguments, args is an empty array, which still formats correctly if
            // the stored text has no placeholders.
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
        }

        internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
        {
            // Combines both: args fill the text's placeholders and innerException becomes
            // InnerException.
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args), innerException);
        }

        internal static Exception NewObjectDisposedException(string objectName)
        {
            // The object name serves twice: as the exception's ObjectName and as the only argument
            // formatted into the ObjectDisposed text.
            return new ObjectDisposedException(objectName, FormatErrorMessage((int)ErrorType.ObjectDisposed, ObjectDisposed, objectName));
        }

        internal static Exception NewIndexOutOfRangeException(object index)
        {
            // A null index is replaced by the Errors.Null text before formatting, so the message
            // names the missing value.
            if (index == null)
            {
                index = NullToString;
            }

            return new IndexOutOfRangeException(FormatErrorMessage((int)ErrorType.IndexOutOfRange, IndexOutOfRange, index));
        }

        internal static Exception NewKeyNotFoundException(object key)
        {
            // Same null substitution as for the index, so a null key still appears as text in the
            // message.
            if (key == null)
            {
                key = NullToString;
            }

            return new KeyNotFoundException(FormatErrorMessage((int)ErrorType.KeyNotFound, KeyNotFound, key));
        }

        internal static Exception NewArgumentException(int errorCode, string param)
        {
            // param becomes the exception's ParamName and is not formatted into the message text.
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode), param);
        }

        internal static Exception NewArgumentException(int errorCode, string param, params object[] args)
        {
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode, args), param);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg)
        {
            // The null binds to the string rangeMessage overload, which is more specific than
            // object, so the default message is used.
            return NewArgumentOutOfRangeException(arg, null);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
        {
            // A null or empty rangeMessage selects the ArgumentOutOfRangeDefault text formatted
            // with the argument name; any other text is used verbatim, with no code or type added.
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg,
                    FormatErrorMessage((int)ErrorType.Argument, ArgumentOutOfRangeDefault, arg));
            }

            return new ArgumentOutOfRangeException(arg, rangeMessage);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg, object value)
        {
            // Passes a null rangeMessage, so the default message is built while value is kept as
            // the exception's ActualValue.
            return NewArgumentOutOfRangeException(arg, value, null);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
        {
            // Same rule as the two-argument overload: only a null or empty rangeMessage gets the
            // coded default text.
            if (string.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, value,
                    FormatErrorMessage((int)ErrorType.Argument, ArgumentOutOfRangeDefault, arg));
            }

            return new ArgumentOutOfRangeException(arg, value, rangeMessage);
        }
        internal static Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(FormatErrorMessage((int)ErrorType.Argument, ArgumentNull, param));
        }

        internal static Exception NewStringArgumentNullException(string param)
        {
            // Builds its text from StringArgumentNull rather than ArgumentNull, with param as the
            // formatting argument.
            return new ArgumentNullException(FormatErrorMessage((int)ErrorType.Argument, StringArgumentNull, param));
        }

        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotSupported, NotSupported));
        }

        internal static Exception NewNotImplementedException()
        {
            return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotImplemented, NotImplemented));
        }
        #endregion Static Exception Creations

        //Build the error mapping dictionary based on Errors.resx.
        private void ConstructErrorMapping()
        {
            // The order of Add calls does not affect lookups; each constant may appear only once,
            // since Add rejects duplicates.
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
            errorMapping.Add(FileExistsError, Errors.FileExistsError);
            errorMapping.Add(StringArgumentNull, Errors.StringArgumentNull);
            errorMapping.Add(FilePathInvalid, Errors.FilePathInvalid);

            errorMapping.Add(InvalidImageFile, Errors.InvalidImageFile);
            errorMapping.Add(LoadFileFailed, Errors.LoadFileFailed);
            errorMapping.Add(PropertyNoService, Errors.PropertyNoService);
            errorMapping.Add(PropertyNoPage, Errors.PropertyNoPage);
            errorMapping.Add(SelectedPageNotExist, Errors.SelectedPageNotExist);

            // Certificate
            errorMapping.Add(CertificateExpired, Errors.CertificateExpired);
            errorMapping.Add(CertificateNoPrivateKey, Errors.CertificateNoPrivateKey);
            errorMapping.Add(CertificateNotTrust, Errors.CertificateNotTrust);
            errorMapping.Add(CertificateNotValid, Errors.CertificateNotValid);

            errorMapping.Add(TokenNotExistException, Errors.TokenNotExistException);

            // Document ValidationErrors
            errorMapping.Add(BlankNameValidationError, Errors.BlankNameValidationError);
            errorMapping.Add(DuplicateNameValidationError, Errors.DuplicateNameValidationError);

            // Folder ValidationErrors
            errorMapping.Add(ParentVolumeNotAssigned, Errors.ParentVolumeNotAssigned);
            errorMapping.Add(ParentNoCreationPermission, Errors.ParentNoCreationPermission);
            errorMapping.Add(ParentNoFolderCreationPermission, Errors.ParentNoFolderCreationPermission);

            errorMapping.Add(VersionLabelsIsTooLong, Errors.VersionLabelsIsTooLong);
            errorMapping.Add(NotChooseSignature, Errors.NotChooseSignature);

            errorMapping.Add(EmptyRequiredField, Errors.EmptyRequiredField);
            errorMapping.Add(NotInList, Errors.NotInList);
            errorMapping.Add(ErrorValidatingMask, Errors.ErrorValidatingMask);
            errorMapping.Add(ErrorValidatingMaskCustom, Errors.ErrorValidatingMaskCustom);
            errorMapping.Add(FieldTooLong, Errors.FieldTooLong);
            errorMapping.Add(DateOutOfRange, Errors.DateOutOfRange);
            errorMapping.Add(DateOutOfRangeHijri, Errors.DateOutOfRangeHijri);
            errorMapping.Add(DateOutOfRangeUmAlQura, Errors.DateOutOfRangeUmAlQura);
            errorMapping.Add(InvalidDate, Errors.InvalidDate);
            errorMapping.Add(FieldNotANumber, Errors.FieldNotANumber);
            errorMapping.Add(ShortOutOfRange, Errors.ShortOutOfRange);
            errorMapping.Add(LongOutOfRange, Errors.LongOutOfRange);
            errorMapping.Add(FieldScaleTooLarge, Errors.FieldScaleTooLarge);
            errorMapping.Add(FieldPercisionTooLarge, Errors.FieldPercisionTooLarge);
            errorMapping.Add(NumberOutOfRange, Errors.NumberOutOfRange);
            errorMapping.Add(DataFieldTooLong, Errors.DataFieldTooLong);
            errorMapping.Add(DocumentNameContainsBackSlash, Errors.DocumentNameContainsBackSlash);
            errorMapping.Add(DocumentNameIsDot, Errors.DocumentNameIsDot);
            errorMapping.Add(DocumentNameIsDoubleDots, Errors.DocumentNameIsDoubleDots);
            errorMapping.Add(DocumentNameTooLong, Errors.DocumentNameTooLong);
            // A new code needs both a constant and an Add here; without the Add its messages fall
            // back to the DefaultError text and ignore any arguments.
            errorMapping.Add(PermissionDeny, Errors.PermissionDeny);
        }
    }
}
