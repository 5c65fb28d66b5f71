/*
 * Turns numeric error codes into localized messages stamped with a code, and wraps them in
 * framework exception types. Codes are constants on ER. On first use, a private singleton fills a
 * dictionary from each code to its text, read through the Errors resource accessor. Each factory
 * method picks an ErrorType and looks the code up, falling back to the code-0 text when the code
 * is absent. It then fills any placeholders from its arguments and passes the text, the type
 * number, the QF prefix and the four-digit code through the ErrorFormatString resource. Errors
 * reads every string by name from the Obnevio.QuickFields.Errors resources in this assembly, in
 * its Culture.
 */
namespace Obnevio.QuickFields
{
	using System;
	using System.Collections.Generic;


	/// <summary>
	/// Used only through static members; the single instance exists to hold the code-to-message
	/// dictionary, which is filled once and afterwards only read.
	/// </summary>
	internal sealed class ER
	{
		/// <summary>
		/// Passed as the third format argument with every message, so all codes raised here carry
		/// the same prefix next to the type number.
		/// </summary>
		private const string assemblyCode = "QF";

		/// <summary>
		/// Created on the first read of Instance and kept afterwards, so the messages fetched while
		/// building it stay in the culture that was active at that moment.
		/// </summary>
		private static ER instance = null;

		/// <summary>
		/// Maps each code constant to its resource text; key 0 must stay present because every
		/// lookup miss reads it.
		/// </summary>
		private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

		/// <summary>
		/// The numeric value, not the name, is written into each message as the type number, so
		/// renumbering a member changes the text shown for every code raised with it.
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

		// Error codes are separated into ranges per property type.
		internal const int DefaultError = 0;
		internal const int NotSupported = 1;
		/// <summary>
		/// Alias of NotSupported, so both names give code 1 and the same message; it must not get
		/// its own Add in ConstructErrorMapping, because a second key 1 would throw.
		/// </summary>
		internal const int TypeNotSupported = NotSupported;
		internal const int NotImplemented = 2;
		internal const int ArgumentNull = 3;
		internal const int ArgumentOutOfRangeDefault = 4;
		internal const int KeyNotFound = 5;
		internal const int IndexOutOfRange = 6;
		internal const int ObjectDisposed = 7;
		internal const int GenericInvalidOperation = 8;
		internal const int GenericInvalidOperationWithInfo = 9;
		internal const int UnexpectedError = 10;

		// 100-199 are licensing related
		internal const int LicenseExpiredMessage = 100;
		internal const int LicenseMissingMessage = 101;
		internal const int LicenseGraceMessage = 102;
		internal const int LicenseNeededMessage = 103;
		internal const int LicenseInvalidMessage = 104;
		internal const int LicenseProductNotFound = 105;
		internal const int LicenseAgentProductNotFound = 106;
		internal const int LicenseInvalidVersion = 107;
		internal const int LicenseActivationToolInvalidArguments = 108;
		internal const int LicenseActivationFailed = 109;
		internal const int LicenseDeactivationAborted = 110;
		internal const int LicenseDeactivationSkipped = 111;
		internal const int LicenseErrorUnknown = 112;
		internal const int LicenseLoggingFailure = 113;

		// 200s are random errrors
		internal const int PasswordDoesNotMatch = 200;
		internal const int PasswordMustBeVerifiedBeforeUse = 201;
		internal const int NoDefaultEngineAvailable = 202;
		internal const int NoWizardAvailable = 203;
		internal const int CouldNotOpenEdoc = 204;
		internal const int NoEdocViewerForExtension = 205;
		internal const int CouldNotOpenSession = 206;
		internal const int InvalidDocClassConnection = 207;
		internal const int SlideShowError = 210;
		internal const int WindowLayoutFailedToLoad = 221;
		internal const int MigrationFailed = 222;
		internal const int CouldNotCreateLicense = 223;
		internal const int CouldNotDeleteDocumentClass = 224;
		internal const int VideoNotAvailable = 225;
		internal const int DocumentClassificationMissing = 226;

		/// <summary>The codes of Quick Fields' own errors, as the class manager names them.</summary>
		internal static class QFError
		{
			/// <summary>
			/// Alias with value 226, so raising it yields the DocumentClassificationMissing text
			/// and must not be registered separately.
			/// </summary>
			internal const int UnregisteredDocumentClassification = DocumentClassificationMissing;
		}

		// 8xx errors related to testing
		internal const int TestNoImage = 800;
		internal const int TestImageEmpty = 801;
		internal const int TestImageNone = 802;
		internal const int TestImageProcessError = 803;
		internal const int TestImageUnknown = 804;
		internal const int TestImageReallyUnknown = 805;

		// 8xx Serialization
		internal const int EventArgumentTypeNotFound = 825;

		// 8xx Activation
		internal const int ActivationServerInvalidResponse = 826;

		/// <summary>
		/// Like every code, this needs a matching Add in ConstructErrorMapping; a code without one
		/// still formats, but with the default text.
		/// </summary>
		internal const int SettingsDirectoryMustBeCreated = 827;

		internal const int ErrorReadingDocumentXml = 828;
		internal const int UnspecifiedDocumentName = 829;

		/// <summary>
		/// Private so that Instance is the only way to build it; every resource message is read
		/// here exactly once.
		/// </summary>
		private ER()
		{
			errorMapping = new Dictionary<int, string>();
			ConstructErrorMapping();
		}

		/// <summary>
		/// Builds the singleton on first access, which is the moment the whole mapping is loaded
		/// from resources.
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
		/// Every lookup goes through here, so the first formatted message of the process triggers
		/// construction.
		/// </summary>
		private static IDictionary<int, string> ErrorMapping
		{
			get
			{
				return Instance.errorMapping;
			}
		}

		/// <summary>
		/// Read from resources on each call rather than cached, so it follows the current
		/// Errors.Culture while the mapped messages keep the culture from construction.
		/// </summary>
		private static string ErrorFormatString
		{
			get
			{
				return Errors.ErrorFormatString;
			}
		}

		/// <summary>
		/// The public overloads cast the enum to its number so the private int overloads do the
		/// work; the result is exactly the text the exception factories use.
		/// </summary>
		public static string FormatErrorMessage(ErrorType type, int errorCode)
		{
			return FormatErrorMessage((int)type, errorCode);
		}

		/// <summary>
		/// Fills the mapped text's placeholders from args; an unknown code ignores them, as in the
		/// private overload.
		/// </summary>
		public static string FormatErrorMessage(ErrorType type, int errorCode, params object[] args)
		{
			return FormatErrorMessage((int)type, errorCode, args);
		}

		/// <summary>
		/// The mapped text is used as is, even if it holds placeholders such as {0}: it reaches
		/// AppendErrorCode as a format argument, not as the format, so its braces appear literally.
		/// </summary>
		private static string FormatErrorMessage(int type, int errorCode)
		{

			string message = String.Empty;

			// Unknown codes fall back to the DefaultError text but keep the requested code in the
			// stamp, e.g. code 999 gives the default message stamped with 0999.
			if (ErrorMapping.ContainsKey(errorCode))
			{
				message = ErrorMapping[errorCode];
			}
			else
			{
				message = ErrorMapping[0];
			}

			return AppendErrorCode(message, type, errorCode);
		}

		/// <summary>
		/// For a known code, the mapped text is the format string; if it names more placeholders
		/// than args supplies, String.Format throws FormatException, and a null element prints as
		/// empty.
		/// </summary>
		private static string FormatErrorMessage(int type, int errorCode, params object[] args)
		{
			string message = String.Empty;

			if (ErrorMapping.ContainsKey(errorCode))
			{
				message = String.Format(ErrorMapping[errorCode], args);
			}
			else
			{
				// On a miss the args are dropped, because the default text is used without
				// formatting.
				message = ErrorMapping[0];
			}

			return AppendErrorCode(message, type, errorCode);
		}

		/// <summary>
		/// Passes message, type number, prefix and code as arguments 0 to 3 of ErrorFormatString;
		/// that resource decides which appear and where. For InvalidOperation and code 9 the
		/// arguments are (message, 1, "QF", "0009"). D4 pads to at least four digits but never
		/// truncates: 12345 stays "12345".
		/// </summary>
		private static string AppendErrorCode(string message, int type, int errorCode)
		{
			// return appended message with 0 padding;
			return String.Format(ErrorFormatString, message, (int)type, assemblyCode, errorCode.ToString("D4"));
		}


		/// <summary>
		/// Names the caller in the message. Frame 0 is this method and frame 1 is whoever asked for
		/// the exception; that frame's type name, method name and source line fill the three
		/// placeholders of the code-9 text. The line is 0 when no symbol file is available.
		/// </summary>
		internal static Exception NewInvalidOperationException()
		{
			// Any failure while inspecting the stack is swallowed, so that the exception can still
			// be built; the code then falls through to the generic code-8 message without caller
			// details.
			try
			{
				// Passing true requests file and line data, which only symbol files can provide.
				System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(true);
				// With a single frame there is no caller to name, so control falls through to the
				// plain code-8 message.
				if (trace.FrameCount > 1)
				{
					System.Diagnostics.StackFrame prevFrame = trace.GetFrame(1);

					System.Reflection.MethodBase method = prevFrame.GetMethod();
					int line = prevFrame.GetFileLineNumber();

					return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperationWithInfo, method.ReflectedType.Name, method.Name, line));
				}
			}
			catch
			{
			}

			// Reached when there is no caller frame or the inspection threw.
			return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperation));
		}

		/// <summary>
		/// The two nulls bind to the (int, Exception, params object[]) overload in its normal form,
		/// because Exception and object[] are more specific than object. args is then null, so the
		/// result is the unformatted mapped text with no inner exception.
		/// </summary>
		internal static Exception NewInvalidOperationException(int errorCode)
		{
			return NewInvalidOperationException(errorCode, null, null);
		}

		/// <summary>
		/// A null args selects the unformatted path; a non-null but empty array still goes through
		/// String.Format, which only fails if the mapped text has placeholders.
		/// </summary>
		internal static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
		{
			if (args == null)
			{
				return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
			}
			else
			{
				return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
			}
		}

		/// <summary>
		/// Same null test as the overload above, without an inner exception.
		/// </summary>
		internal static Exception NewInvalidOperationException(int errorCode, params object[] args)
		{

			if (args == null)
			{
				return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode));
			}
			else
			{
				return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args));
			}
		}

		/// <summary>
		/// Plain Exception instances use the Generic type, 0, in their stamp; these overloads
		/// differ only in whether an inner exception and format arguments are supplied.
		/// </summary>
		internal static Exception NewException(int errorCode)
		{
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
		}

		/// <summary>
		/// innerException is kept as InnerException so the original failure and its stack stay
		/// reachable; the message is not formatted.
		/// </summary>
		internal static Exception NewException(int errorCode, Exception innerException)
		{
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
		}

		internal static Exception NewException(int errorCode, params object[] args)
		{
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
		}

		/// <summary>
		/// Formats the message from args and keeps the inner exception.
		/// </summary>
		internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
		{
			return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args), innerException);
		}

		/// <summary>
		/// objectName is used twice: as the exception's ObjectName and as the single argument of
		/// the code-7 text.
		/// </summary>
		internal static Exception NewObjectDisposedException(string objectName)
		{
			return new ObjectDisposedException(objectName, FormatErrorMessage((int)ErrorType.ObjectDisposed, ObjectDisposed, objectName));
		}

		/// <summary>
		/// A null index is replaced by the Null resource text, so the message shows a readable word
		/// instead of the empty string String.Format would print for null.
		/// </summary>
		internal static Exception NewIndexOutOfRangeException(object index)
		{
			if (index == null)
			{
				index = NullToString;
			}
			return new IndexOutOfRangeException(FormatErrorMessage((int)ErrorType.IndexOutOfRange, IndexOutOfRange, index));
		}

		/// <summary>
		/// Same null substitution as for indexes; the key is inserted into the code-5 text through
		/// its ToString.
		/// </summary>
		internal static Exception NewKeyNotFoundException(object key)
		{
			if (key == null)
			{
				key = NullToString;
			}

			return new KeyNotFoundException(FormatErrorMessage((int)ErrorType.KeyNotFound, KeyNotFound, key));
		}

		/// <summary>
		/// param becomes ParamName, not a message argument, so the text for errorCode is used
		/// unformatted.
		/// </summary>
		internal static Exception NewArgumentException(int errorCode, string param)
		{
			return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode), param);
		}

		internal static Exception NewArgumentException(int errorCode, string param, params object[] args)
		{
			return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode, args), param);
		}

		/// <summary>
		/// With a null or empty rangeMessage, the overloads use code 4 with the argument name as
		/// placeholder; any other rangeMessage is used verbatim, without the code stamp.
		/// </summary>
		internal static Exception NewArgumentOutOfRangeException(string arg)
		{
			// The null literal binds to the string overload rather than the object one, because
			// string is the more specific type.
			return NewArgumentOutOfRangeException(arg, null);
		}

		internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
		{
			if (String.IsNullOrEmpty(rangeMessage))
			{
				return new ArgumentOutOfRangeException(arg, FormatErrorMessage((int)ErrorType.Argument, ArgumentOutOfRangeDefault, arg));
			}
			else
			{
				return new ArgumentOutOfRangeException(arg, rangeMessage);
			}
		}

		/// <summary>
		/// value is stored as the exception's ActualValue and is not inserted into the message.
		/// </summary>
		internal static Exception NewArgumentOutOfRangeException(string arg, object value)
		{
			return NewArgumentOutOfRangeException(arg, value, null);
		}

		internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
		{
			if (String.IsNullOrEmpty(rangeMessage))
			{
				return new ArgumentOutOfRangeException(arg, value, FormatErrorMessage((int)ErrorType.Argument, ArgumentOutOfRangeDefault, arg));
			}
			else
			{
				return new ArgumentOutOfRangeException(arg, value, rangeMessage);
			}
		}

		/// <summary>
		/// param is both the ParamName and the placeholder of the code-3 text.
		/// </summary>
		internal static Exception NewArgumentNullException(string param)
		{
			return new ArgumentNullException(param, FormatErrorMessage((int)ErrorType.Argument, ArgumentNull, param));
		}

		/// <summary>
		/// Stamped with type 8 and code 1.
		/// </summary>
		internal static Exception NewNotSupportedException()
		{
			return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotSupported, NotSupported));
		}

		/// <summary>
		/// Stamped with type 7 and code 2.
		/// </summary>
		internal static Exception NewNotImplementedException()
		{
			return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotImplemented, NotImplemented));
		}

		/// <summary>
		/// Read fresh on each use, so it follows the current Errors.Culture.
		/// </summary>
		private static string NullToString
		{
			get
			{
				return Errors.Null;
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so each code may be registered once; alias
		/// constants such as TypeNotSupported or QFError.UnregisteredDocumentClassification must
		/// never be added beside their original. Each resource is read with whatever Errors.Culture
		/// holds at this moment.
		/// </summary>
		private void ConstructErrorMapping()
		{
			// Key 0 is the fallback read on every miss; without it, any unknown code would throw
			// KeyNotFoundException instead of producing a message.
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

			//General Errors
			errorMapping.Add(SlideShowError, Errors.SlideShowError);

			//Licensing related errors
			errorMapping.Add(LicenseExpiredMessage, Errors.LicenseExpiredMessage);
			errorMapping.Add(LicenseMissingMessage, Errors.LicenseMissingMessage);
			errorMapping.Add(LicenseGraceMessage, Errors.LicenseGraceMessage);
			errorMapping.Add(LicenseNeededMessage, Errors.LicenseNeededMessage);
			errorMapping.Add(LicenseInvalidMessage, Errors.LicenseInvalidMessage);
			errorMapping.Add(LicenseProductNotFound, Errors.LicenseProductNotFound);
			errorMapping.Add(LicenseAgentProductNotFound, Errors.LicenseAgentProductNotFound);
			errorMapping.Add(LicenseInvalidVersion, Errors.LicenseInvalidVersion);
			errorMapping.Add(LicenseActivationToolInvalidArguments, Errors.LicenseActivationToolInvalidArguments);
			errorMapping.Add(LicenseActivationFailed, Errors.LicenseActivationFailed);
			errorMapping.Add(LicenseDeactivationAborted, Errors.LicenseDeactivationAborted);
			errorMapping.Add(LicenseDeactivationSkipped, Errors.LicenseDeactivationSkipped);
			errorMapping.Add(LicenseErrorUnknown, Errors.LicenseErrorUnknown);
			errorMapping.Add(LicenseLoggingFailure, Errors.LicenseLoggingFailure);

			// Order of registration does not matter; only the pairing of each code with its
			// resource does.
			errorMapping.Add(PasswordDoesNotMatch, Errors.PasswordDoesNotMatch);
			errorMapping.Add(PasswordMustBeVerifiedBeforeUse, Errors.PasswordMustBeVerifiedBeforeUse);
			errorMapping.Add(NoDefaultEngineAvailable, Errors.NoDefaultEngineAvailable);
			errorMapping.Add(NoWizardAvailable, Errors.NoWizardAvailable);
			errorMapping.Add(CouldNotOpenEdoc, Errors.CouldNotOpenEdoc);
			errorMapping.Add(NoEdocViewerForExtension, Errors.NoEdocViewerForExtension);
			errorMapping.Add(WindowLayoutFailedToLoad, Errors.WindowLayoutFailedToLoad);
			errorMapping.Add(CouldNotOpenSession, Errors.CouldNotOpenSession);
			errorMapping.Add(InvalidDocClassConnection, Errors.InvalidDocClassConnection);
			errorMapping.Add(MigrationFailed, Errors.MigrationFailed);
			errorMapping.Add(CouldNotCreateLicense, Errors.CouldNotCreateLicense);
			errorMapping.Add(CouldNotDeleteDocumentClass, Errors.CouldNotDeleteDocumentClass);

			//testing errors
			errorMapping.Add(TestNoImage, Errors.TestNoImage);
			errorMapping.Add(TestImageEmpty, Errors.TestImageEmpty);
			errorMapping.Add(TestImageNone, Errors.TestImageNone);
			errorMapping.Add(TestImageProcessError, Errors.TestImageProcessError);
			errorMapping.Add(TestImageUnknown, Errors.TestImageUnknown);
			errorMapping.Add(TestImageReallyUnknown, Errors.TestImageReallyUnknown);
			// video
			errorMapping.Add(VideoNotAvailable, Errors.VideoNotAvailable);

			// Activation
			errorMapping.Add(ActivationServerInvalidResponse, Errors.ActivationServerInvalidResponse);

			errorMapping.Add(SettingsDirectoryMustBeCreated, Errors.SettingsDirectoryMustBeCreated);
			errorMapping.Add(DocumentClassificationMissing, Errors.DocumentClassificationMissing);
			errorMapping.Add(ErrorReadingDocumentXml, Errors.ErrorReadingDocumentXml);
			errorMapping.Add(UnspecifiedDocumentName, Errors.UnspecifiedDocumentName);
		}
	}

	/// <summary>
	/// Typed access to the Obnevio.QuickFields.Errors resource set: each string property returns
	/// the resource whose name equals its own, looked up in Culture.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Errors
	{

		/// <summary>
		/// Created on first use and then shared by every getter.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Null by default, in which case ResourceManager looks strings up in the current UI
		/// culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Errors()
		{
		}

		/// <summary>
		/// The base name and assembly must match the embedded resources; otherwise every getter
		/// throws MissingManifestResourceException.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obnevio.QuickFields.Errors", typeof(Errors).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Setting this affects later reads by the getters and by ER's format string and Null text,
		/// but not the messages ER already cached.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		/// Like every getter here, this returns null when the resource set has no entry with this
		/// name.
		/// </summary>
		internal static string ActivationServerInvalidResponse
		{
			get
			{
				return ResourceManager.GetString("ActivationServerInvalidResponse", resourceCulture);
			}
		}

		/// <summary>
		/// ER fills this with the parameter name for code 3.
		/// </summary>
		internal static string ArgumentNull
		{
			get
			{
				return ResourceManager.GetString("ArgumentNull", resourceCulture);
			}
		}

		/// <summary>
		/// ER fills this with the argument name for code 4.
		/// </summary>
		internal static string ArgumentOutOfRangeDefault
		{
			get
			{
				return ResourceManager.GetString("ArgumentOutOfRangeDefault", resourceCulture);
			}
		}

		internal static string AutonameSessionFailed
		{
			get
			{
				return ResourceManager.GetString("AutonameSessionFailed", resourceCulture);
			}
		}

		internal static string CouldNotCreateLicense
		{
			get
			{
				return ResourceManager.GetString("CouldNotCreateLicense", resourceCulture);
			}
		}

		internal static string CouldNotDeleteDocumentClass
		{
			get
			{
				return ResourceManager.GetString("CouldNotDeleteDocumentClass", resourceCulture);
			}
		}

		internal static string CouldNotOpenEdoc
		{
			get
			{
				return ResourceManager.GetString("CouldNotOpenEdoc", resourceCulture);
			}
		}

		internal static string CouldNotOpenSession
		{
			get
			{
				return ResourceManager.GetString("CouldNotOpenSession", resourceCulture);
			}
		}

		/// <summary>
		/// Backs map key 0, the text used for every code absent from ER's dictionary.
		/// </summary>
		internal static string DefaultError
		{
			get
			{
				return ResourceManager.GetString("DefaultError", resourceCulture);
			}
		}

		internal static string DocumentClassificationMissing
		{
			get
			{
				return ResourceManager.GetString("DocumentClassificationMissing", resourceCulture);
			}
		}

		/// <summary>
		/// ER passes exactly four arguments, so this string may reference indices 0 to 3 only; a
		/// higher index makes String.Format throw FormatException.
		/// </summary>
		internal static string ErrorFormatString
		{
			get
			{
				return ResourceManager.GetString("ErrorFormatString", resourceCulture);
			}
		}

		internal static string ErrorReadingDocumentXml
		{
			get
			{
				return ResourceManager.GetString("ErrorReadingDocumentXml", resourceCulture);
			}
		}

		internal static string EventArgumentTypeNotFound
		{
			get
			{
				return ResourceManager.GetString("EventArgumentTypeNotFound", resourceCulture);
			}
		}

		/// <summary>
		/// The key string, including its lowercase i, must match the resource name exactly, because
		/// GetString compares names case-sensitively unless IgnoreCase is set.
		/// </summary>
		internal static string GenericinvalidOperation
		{
			get
			{
				return ResourceManager.GetString("GenericinvalidOperation", resourceCulture);
			}
		}

		/// <summary>
		/// ER fills this with three values from the caller's stack frame: type name, method name
		/// and line number.
		/// </summary>
		internal static string GenericInvalidOperationWithInfo
		{
			get
			{
				return ResourceManager.GetString("GenericInvalidOperationWithInfo", resourceCulture);
			}
		}

		/// <summary>
		/// Formatted with one argument, the index or the Null text.
		/// </summary>
		internal static string IndexOutOfRange
		{
			get
			{
				return ResourceManager.GetString("IndexOutOfRange", resourceCulture);
			}
		}

		internal static string InvalidDocClassConnection
		{
			get
			{
				return ResourceManager.GetString("InvalidDocClassConnection", resourceCulture);
			}
		}

		/// <summary>
		/// Formatted with one argument, the key or the Null text.
		/// </summary>
		internal static string KeyNotFound
		{
			get
			{
				return ResourceManager.GetString("KeyNotFound", resourceCulture);
			}
		}

		internal static string LicenseActivationFailed
		{
			get
			{
				return ResourceManager.GetString("LicenseActivationFailed", resourceCulture);
			}
		}

		internal static string LicenseActivationToolInvalidArguments
		{
			get
			{
				return ResourceManager.GetString("LicenseActivationToolInvalidArguments", resourceCulture);
			}
		}

		internal static string LicenseAgentProductNotFound
		{
			get
			{
				return ResourceManager.GetString("LicenseAgentProductNotFound", resourceCulture);
			}
		}

		internal static string LicenseDeactivationAborted
		{
			get
			{
				return ResourceManager.GetString("LicenseDeactivationAborted", resourceCulture);
			}
		}

		internal static string LicenseDeactivationSkipped
		{
			get
			{
				return ResourceManager.GetString("LicenseDeactivationSkipped", resourceCulture);
			}
		}

		internal static string LicenseErrorUnknown
		{
			get
			{
				return ResourceManager.GetString("LicenseErrorUnknown", resourceCulture);
			}
		}

		/// <summary>
		/// Registered under code 100, the start of the licensing range.
		/// </summary>
		internal static string LicenseExpiredMessage
		{
			get
			{
				return ResourceManager.GetString("LicenseExpiredMessage", resourceCulture);
			}
		}

		internal static string LicenseGraceMessage
		{
			get
			{
				return ResourceManager.GetString("LicenseGraceMessage", resourceCulture);
			}
		}

		internal static string LicenseGraceMessageShort
		{
			get
			{
				return ResourceManager.GetString("LicenseGraceMessageShort", resourceCulture);
			}
		}

		internal static string LicenseInvalidMessage
		{
			get
			{
				return ResourceManager.GetString("LicenseInvalidMessage", resourceCulture);
			}
		}

		internal static string LicenseInvalidMessageShort
		{
			get
			{
				return ResourceManager.GetString("LicenseInvalidMessageShort", resourceCulture);
			}
		}

		internal static string LicenseInvalidVersion
		{
			get
			{
				return ResourceManager.GetString("LicenseInvalidVersion", resourceCulture);
			}
		}

		internal static string LicenseLoggingFailure
		{
			get
			{
				return ResourceManager.GetString("LicenseLoggingFailure", resourceCulture);
			}
		}

		internal static string LicenseMissingMessage
		{
			get
			{
				return ResourceManager.GetString("LicenseMissingMessage", resourceCulture);
			}
		}

		internal static string LicenseNeededMessage
		{
			get
			{
				return ResourceManager.GetString("LicenseNeededMessage", resourceCulture);
			}
		}

		internal static string LicenseNeededMessageShort
		{
			get
			{
				return ResourceManager.GetString("LicenseNeededMessageShort", resourceCulture);
			}
		}

		internal static string LicenseProductNotFound
		{
			get
			{
				return ResourceManager.GetString("LicenseProductNotFound", resourceCulture);
			}
		}

		internal static string MigrationFailed
		{
			get
			{
				return ResourceManager.GetString("MigrationFailed", resourceCulture);
			}
		}

		internal static string NoDefaultEngineAvailable
		{
			get
			{
				return ResourceManager.GetString("NoDefaultEngineAvailable", resourceCulture);
			}
		}

		internal static string NoEdocViewerForExtension
		{
			get
			{
				return ResourceManager.GetString("NoEdocViewerForExtension", resourceCulture);
			}
		}

		internal static string NoProcessingError
		{
			get
			{
				return ResourceManager.GetString("NoProcessingError", resourceCulture);
			}
		}

		internal static string NoResumingError
		{
			get
			{
				return ResourceManager.GetString("NoResumingError", resourceCulture);
			}
		}

		internal static string NotImplemented
		{
			get
			{
				return ResourceManager.GetString("NotImplemented", resourceCulture);
			}
		}

		internal static string NotSupported
		{
			get
			{
				return ResourceManager.GetString("NotSupported", resourceCulture);
			}
		}

		internal static string NoWizardAvailable
		{
			get
			{
				return ResourceManager.GetString("NoWizardAvailable", resourceCulture);
			}
		}

		/// <summary>
		/// Substituted by ER for null indexes and keys.
		/// </summary>
		internal static string Null
		{
			get
			{
				return ResourceManager.GetString("Null", resourceCulture);
			}
		}

		/// <summary>
		/// Formatted with the object name.
		/// </summary>
		internal static string ObjectDisposed
		{
			get
			{
				return ResourceManager.GetString("ObjectDisposed", resourceCulture);
			}
		}

		/// <summary>
		/// Registered under code 200.
		/// </summary>
		internal static string PasswordDoesNotMatch
		{
			get
			{
				return ResourceManager.GetString("PasswordDoesNotMatch", resourceCulture);
			}
		}

		internal static string PasswordMustBeVerifiedBeforeUse
		{
			get
			{
				return ResourceManager.GetString("PasswordMustBeVerifiedBeforeUse", resourceCulture);
			}
		}

		internal static string SettingsDirectoryMustBeCreated
		{
			get
			{
				return ResourceManager.GetString("SettingsDirectoryMustBeCreated", resourceCulture);
			}
		}

		internal static string SlideShowError
		{
			get
			{
				return ResourceManager.GetString("SlideShowError", resourceCulture);
			}
		}

		internal static string TestImageEmpty
		{
			get
			{
				return ResourceManager.GetString("TestImageEmpty", resourceCulture);
			}
		}

		internal static string TestImageNone
		{
			get
			{
				return ResourceManager.GetString("TestImageNone", resourceCulture);
			}
		}

		internal static string TestImageProcessError
		{
			get
			{
				return ResourceManager.GetString("TestImageProcessError", resourceCulture);
			}
		}

		internal static string TestImageReallyUnknown
		{
			get
			{
				return ResourceManager.GetString("TestImageReallyUnknown", resourceCulture);
			}
		}

		internal static string TestImageUnknown
		{
			get
			{
				return ResourceManager.GetString("TestImageUnknown", resourceCulture);
			}
		}

		/// <summary>
		/// Registered under code 800, the start of the testing range.
		/// </summary>
		internal static string TestNoImage
		{
			get
			{
				return ResourceManager.GetString("TestNoImage", resourceCulture);
			}
		}

		internal static string UnexpectedError
		{
			get
			{
				return ResourceManager.GetString("UnexpectedError", resourceCulture);
			}
		}

		/// <summary>
		/// Registered under code 829.
		/// </summary>
		internal static string UnspecifiedDocumentName
		{
			get
			{
				return ResourceManager.GetString("UnspecifiedDocumentName", resourceCulture);
			}
		}

		/// <summary>
		/// Registered under code 225.
		/// </summary>
		internal static string VideoNotAvailable
		{
			get
			{
				return ResourceManager.GetString("VideoNotAvailable", resourceCulture);
			}
		}

		/// <summary>
		/// Registered under code 221.
		/// </summary>
		internal static string WindowLayoutFailedToLoad
		{
			get
			{
				return ResourceManager.GetString("WindowLayoutFailedToLoad", resourceCulture);
			}
		}
	}
}
