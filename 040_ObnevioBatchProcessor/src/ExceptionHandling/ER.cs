/*
 * Turns integer error codes into formatted messages and exceptions for the batch processor. A
 * lazily created single instance holds a dictionary from code to a template string taken from the
 * Errors resources. Each factory method picks an ErrorType and looks the code up through
 * FormatErrorMessage, which can also fill the template with arguments. AppendErrorCode then adds a
 * suffix built from the type, the assembly code and a four-digit code. Codes without an entry fall
 * back to the DefaultError template but keep their own number in the suffix.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor
{
	/// <summary>
	/// Sealed with a private constructor, so the only instance is the one that Instance creates.
	/// </summary>
	internal sealed class ER
	{
		#region Private Data Members

		/// <summary>
		/// Inserted as the third format argument of non-validation messages, between the type
		/// number and the padded code.
		/// </summary>
		const string assemblyCode = "BP";
		/// <summary>
		/// Created on first access to Instance, not when the type loads.
		/// </summary>
		static ER instance;
		private Dictionary<int, String> errorMapping = new Dictionary<int, string>();

		#endregion Private Data Members

		#region Error Codes

		/// <summary>
		/// The chosen member's numeric value becomes the second argument to ErrorFormatString.
		/// Validation alone switches AppendErrorCode to the shorter validation format.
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
			NotSupported = 8,
			Validation = 9
		};  

		/// <summary>
		/// All codes share one number space: 0 to 12 are general, the 200s are runtime, the 900s
		/// are name checks, and the 950s and 960s are field validation. A code gets its own message
		/// text only if ConstructErrorMapping adds it.
		/// </summary>
		internal const int // Error code Ranges
			DefaultError = 0,

			NotSupported = 1,
			NotImplemented = 2,
			ArgumentNull = 3,
			ArgumentOutOfRangeDefault = 4,
			KeyNotFound = 5,
			IndexOutOfRange = 6,
			ObjectDisposed = 7,
			GenericInvalidOperation = 8,
			GenericInvalidOperationWithInfo = 9,
			UnexpectedError = 10,
			FileExistsError = 11, 
			UnknownConditionOperator = 12,

			ConnectionProfileCancelledByUser = 200,
			InvalidEngineFile = 201,
			CantCreateBPSession = 202,
			NeedSampleImagePath = 203,
			InvalidEngineProgID = 204,
			EngineNotSet = 205,
			UnknownField = 206,
			NoProcessesXmlFile = 208,
			UpdatePageException = 209,
			CantFindStoredDocument = 210,
			TokenNameDupeException = 211,
			TokenNotExistException = 212,
			FailedToDeleteDocument = 213,
			FailedToInstallDirectory = 214,
			NoOutputProcess = 215,
			WindowLayoutFailedToLoad = 221,
			TokenCondition_TokenNotFound = 222,
			ProcessNotInstalled = 223,
			ProcessNotLicensed = 224,
			BitmapTooBig = 225,

			BlankNameValidationError = 900,
			DuplicateNameValidationError = 901,
			CantFindElement = 902,
			DocumentNameContainsBackSlash = 903,
			NameConflictsWithKeyword = 904,
			SessionNameContainsInvalidChars = 905,
			NameContainsInvalidChars = 906,

			InvalidPropertyBagType = 207,

			EmptyRequiredField = 950,
			NotInList = 951,
			ErrorValidatingMask = 952,
			ErrorValidatingMaskCustom = 953,
			FieldTooLong = 954,
			InvalidDate = 955,
			DateOutOfRange = 956,
			DateOutOfRangeHijri = 957,
			DateOutOfRangeUmAlQura = 958,

			FieldNotANumber = 961,
			ShortOutOfRange = 962,
			LongOutOfRange = 963,
			FieldTooLarge = 964,
			FieldFractionalPartTooLarge = 965,
			DataFieldTooLong = 966,
			EngineTimeOut = 967,
			FieldIntegralPartTooLarge = 968,
			FieldHasMultipleDecimalPoints = 969,
			FieldHasMultipleNegations = 970,
			FieldHasNonNumericCharacter = 971;

		#endregion Error Codes

		#region Private Methods

		/// <summary>
		/// Builds the whole code-to-template dictionary once, while the single instance is being
		/// created.
		/// </summary>
		private ER()
		{
			this.errorMapping = new Dictionary<int, string>();
			ConstructErrorMapping();
		}

		private static ER Instance
		{
			get
			{
				// Lazy creation means the dictionary is built the first time any message is
				// formatted.
				if ( instance == null )
				{
					instance = new ER();
				}
				return instance;
			}
		}

		private static IDictionary<int, string> ErrorMapping
		{
			get
			{
				// Every lookup goes through Instance, so the dictionary is always filled before it
				// is read.
				return Instance.errorMapping;
			}
		}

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
		/// Looks the code up without filling placeholders, so any brace markers in the template
		/// stay as literal text in the final message.
		/// </summary>
		private static string FormatErrorMessage(int type, int errorCode)
		{
			string message = String.Empty;

			// find the message
			if (ErrorMapping.ContainsKey(errorCode))
			{
				message = ErrorMapping[errorCode];
			}
			else
			{
				// Example: FailedToInstallDirectory (214) has no entry, so the message is the
				// DefaultError text while the suffix still carries 0214.
				message = ErrorMapping[DefaultError];
			}
			// append the error code
			return AppendErrorCode(message, type, errorCode);
		}

		private static string FormatErrorMessage(int type,
			int errorCode, params object[] args)
		{
			// Format the string, if we get an exception the error code will be missing
			string message = String.Empty;

			// find the message
			if (ErrorMapping.ContainsKey(errorCode))
			{
				// The arguments fill the template's placeholders in order, and the suffix is added
				// only after this succeeds.
				message = String.Format(ErrorMapping[errorCode], args);
			}
			else
			{
				// The fallback ignores args, because the default template is not formatted with
				// them.
				message = ErrorMapping[DefaultError];
			}

			// append the error code
			return AppendErrorCode(message, type, errorCode);
		}

		/// <summary>
		/// Codes are zero-padded to four digits, so 9 becomes 0009 and 215 becomes 0215.
		/// </summary>
		private static string AppendErrorCode(string message, int type, int errorCode)
		{
			if (type == (int)ErrorType.Validation)
			{
				// Validation messages get only the message and the padded code; the type number
				// and the assembly code are left out.
				return String.Format(Errors.ValidationFormatString, message, errorCode.ToString("D4"));
			}

			// ErrorFormatString receives four arguments in this order: the message, the type
			// number, the assembly code and the padded code.
			return String.Format(ErrorFormatString, message, type,
				assemblyCode, errorCode.ToString("D4"));
		}

		/// <summary>
		/// Builds a message that names the class, method and source line of whoever called this
		/// method. If that information cannot be read, it falls back to the plain generic text.
		/// </summary>
		internal static Exception NewInvalidOperationException()
		{
 			try
			{
				System.Diagnostics.StackTrace trace = 
					new System.Diagnostics.StackTrace(true);

				// We don't want the exceptin stack to recurse forever if the developer function
				// wasn't implemented correctly if we fail during this function
				if (trace.FrameCount > 1)
				{
					// Frame 0 is this method itself, so frame 1 is its caller.
					System.Diagnostics.StackFrame frame = trace.GetFrame(1);
					System.Reflection.MethodBase calling = frame.GetMethod();
					// The line number is 0 when the frame has no source information, and the
					// message is still built with that value.
					int line = frame.GetFileLineNumber();

					// 9 is GenericInvalidOperationWithInfo. Its template is given the type name,
					// the method name and the line number, in that order.
					return new InvalidOperationException(
						FormatErrorMessage((int)ErrorType.InvalidOperation,
						9, calling.ReflectedType.Name, calling.Name, line));
				}
			}
			catch (Exception)
			{
				// Do nothing
			}

			// Reached when the stack holds only this frame or when reading the caller threw, for
			// example if the method has no reflected type.
			return new InvalidOperationException(
				FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperation));
		}

		internal static Exception NewInvalidOperationException(int errorCode)
		{
			// Passing null for args selects the unformatted branch of the next overload, so the
			// template is used as it is.
			return NewInvalidOperationException(errorCode, null, null);
		}

		internal static Exception NewInvalidOperationException(int errorCode,
			Exception inner, params object[] args)
		{
			// A null args array skips formatting. An empty array still formats, and String.Format
			// throws if the template contains placeholders.
			if (args == null)
			{
				return new InvalidOperationException(
					FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
			}
			else
			{
				// Format the string, if we get an exception the error code will be missing
				return new InvalidOperationException(
					FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
			}
		}

		/// <summary>
		/// Same choice as the previous overload, but without an inner exception.
		/// </summary>
		internal static Exception NewInvalidOperationException(int errorCode, params object[] args)
		{
			if (args == null)
			{
				return new InvalidOperationException(
					FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode));
			}
			else
			{
				// Format the string, if we get an exception the error code will be missing
				return new InvalidOperationException(
					FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args));
			}
		}

		internal static string GetValidationError(int errorCode)
		{
			// Returns the formatted text instead of an exception, using the validation format
			// without the type number or the assembly code.
			return FormatErrorMessage((int)ErrorType.Validation, errorCode);
		}

		internal static string GetValidationError(int errorCode, params object[] args)
		{
			return FormatErrorMessage((int)ErrorType.Validation, errorCode, args);
		}

		internal static Exception NewException(int errorCode)
		{
			// Generic exceptions use type 0 in the suffix.
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
		}

		internal static Exception NewException(int errorCode, Exception innerException)
		{
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
		}

		internal static Exception NewException(int errorCode, params object[] args)
		{
			// Format the string, if we get an exception the error code will be missing
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
		}

		internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
		{
			// Format the string, if we get an exception the error code will be missing
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args), innerException);
		}

		internal static Exception NewObjectDisposedException(string objectName)
		{
			// The object name serves both as the exception's own name and as the single argument
			// filled into the ObjectDisposed template.
			return new ObjectDisposedException(objectName, FormatErrorMessage((int)ErrorType.ObjectDisposed,
				ER.ObjectDisposed, objectName));
		}

		internal static Exception NewIndexOutOfRangeException(object index)
		{
			// A null index is replaced by the Errors.Null text, so the template still has an
			// argument to show.
			if (index == null)
			{
				index = NullToString;
			}
			return new IndexOutOfRangeException(FormatErrorMessage((int)ErrorType.IndexOutOfRange,
				ER.IndexOutOfRange, index));
		}

		internal static Exception NewKeyNotFoundException(object key)
		{
			// Same null substitution as for indexes, so a missing key still prints readable text.
			if (key == null)
			{
				key = NullToString;
			}
			return new System.Collections.Generic.KeyNotFoundException(FormatErrorMessage(
				(int)ErrorType.KeyNotFound, ER.KeyNotFound, key));
		}

		internal static Exception NewArgumentException(int errorCode, string param)
		{
			// param becomes the exception's ParamName and is not inserted into the message.
			return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode), param);
		}

		internal static Exception NewArgumentException(int errorCode, string param,
			params object[] args)
		{
			return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, 
				errorCode, args), param);
		}

		internal static Exception NewArgumentOutOfRangeException(string arg)
		{
			return NewArgumentOutOfRangeException(arg, (string)null);
		}

		internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
		{
			// A null or empty rangeMessage selects the default template filled with the argument
			// name. Any other text is used verbatim, with no code suffix.
			if (String.IsNullOrEmpty(rangeMessage))
			{
				return new ArgumentOutOfRangeException(arg,
					FormatErrorMessage((int)ErrorType.Argument, ArgumentOutOfRangeDefault, arg));
			}

			return new ArgumentOutOfRangeException(arg, rangeMessage);
		}

		internal static Exception NewArgumentOutOfRangeException(string arg, object value)
		{
			return NewArgumentOutOfRangeException(arg, value, null);
		}

		internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
		{
			// Makes the same template choice as the overload above, and also records the offending
			// value on the exception.
			if (String.IsNullOrEmpty(rangeMessage))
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

		internal static Exception NewNotSupportedException()
		{
			return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotSupported, NotSupported));
		}

		internal static Exception NewNotImplementedException()
		{
			return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotImplemented, NotImplemented));
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so each code may be added only once. A constant
		/// with no line here falls back to the DefaultError text.
		/// </summary>
		private void ConstructErrorMapping()
		{
			// DefaultError must be present, because FormatErrorMessage indexes it directly for
			// every unknown code.
			errorMapping.Add(DefaultError, Errors.DefaultError);
			errorMapping.Add(NotSupported, Errors.NotSupported);
			errorMapping.Add(NotImplemented, Errors.NotImplemented);
			errorMapping.Add(ArgumentNull, Errors.ArgumentNull);
			errorMapping.Add(ArgumentOutOfRangeDefault, Errors.ArgumentOutOfRangeDefault);
			errorMapping.Add(KeyNotFound, Errors.KeyNotFound);
			errorMapping.Add(IndexOutOfRange, Errors.IndexOutOfRange);
			errorMapping.Add(ObjectDisposed, Errors.ObjectDisposed);
			errorMapping.Add(GenericInvalidOperation, Errors.GenericinvalidOperation);
			errorMapping.Add(GenericInvalidOperationWithInfo,Errors.GenericInvalidOperationWithInfo);
			errorMapping.Add(UnexpectedError, Errors.UnexpectedError);
			errorMapping.Add(FileExistsError, Errors.FileExistsError);
			errorMapping.Add(UnknownConditionOperator, Errors.UnknownConditionOperator);

			errorMapping.Add(ConnectionProfileCancelledByUser, Errors.ConnectionProfileCancelledByUser);
			errorMapping.Add(InvalidEngineFile, Errors.InvalidEngineFile);
			errorMapping.Add(CantCreateBPSession, Errors.CantCreateBPSession);
			errorMapping.Add(NeedSampleImagePath, Errors.NeedSampleImagePath);
			errorMapping.Add(InvalidEngineProgID, Errors.InvalidEngineProgID);
			errorMapping.Add(EngineNotSet, Errors.EngineNotSet);
			errorMapping.Add(UnknownField, Errors.UnknownField);
			errorMapping.Add(NoProcessesXmlFile, Errors.NoProcessesXmlFile);
			errorMapping.Add(UpdatePageException, Errors.UpdatePageException);
			errorMapping.Add(CantFindStoredDocument, Errors.CantFindStoredDocument);
			errorMapping.Add(TokenNameDupeException, Errors.TokenNameDupeException);
			errorMapping.Add(TokenNotExistException, Errors.TokenNotExistException);
			errorMapping.Add(NoOutputProcess, Errors.NoOutputProcess);
			errorMapping.Add(WindowLayoutFailedToLoad, Errors.WindowLayoutFailedToLoad);
			errorMapping.Add(CantFindElement, Errors.CantFindElement);
			errorMapping.Add(BlankNameValidationError, Errors.BlankNameValidationError);
			errorMapping.Add(DuplicateNameValidationError, Errors.DuplicateNameValidationError);
			errorMapping.Add(InvalidPropertyBagType, Errors.InvalidPropertyBagType);
			errorMapping.Add(FailedToDeleteDocument, Errors.FailedToDeleteDocument);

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
			errorMapping.Add(FieldTooLarge, Errors.FieldTooLarge);
			errorMapping.Add(FieldFractionalPartTooLarge, Errors.FieldFractionalPartTooLarge);
			errorMapping.Add(DataFieldTooLong, Errors.DataFieldTooLong);
			errorMapping.Add(DocumentNameContainsBackSlash, Errors.DocumentNameContainsBackSlash);
			errorMapping.Add(NameConflictsWithKeyword, Errors.NameConflictsWithKeyword);
			errorMapping.Add(SessionNameContainsInvalidChars, Errors.SessionNameContainsInvalidChars);
			errorMapping.Add(NameContainsInvalidChars, Errors.NameContainsInvalidChars);
			errorMapping.Add(EngineTimeOut, Errors.EngineTimeOut);
			errorMapping.Add(TokenCondition_TokenNotFound, Errors.TokenCondition_TokenNotFound);
			errorMapping.Add(ProcessNotInstalled, Errors.ProcessNotInstalled);
			errorMapping.Add(ProcessNotLicensed, Errors.ProcessNotLicensed);
			errorMapping.Add(BitmapTooBig, Errors.BitmapTooBig);
			errorMapping.Add(FieldIntegralPartTooLarge, Errors.FieldIntegralPartTooLarge);
			errorMapping.Add(FieldHasMultipleDecimalPoints, Errors.FieldHasMultipleDecimalPoints);
			errorMapping.Add(FieldHasMultipleNegations, Errors.FieldHasMultipleNegations);
			errorMapping.Add(FieldHasNonNumericCharacter, Errors.FieldHasNonNumericCharacter);
		}

		#endregion Private Methods
	}
}
