/*
 * Builds the message text and metadata for exceptions raised in this agent. A lazily created
 * instance holds two tables keyed by integer error code: one of message texts from Errors, and one
 * of longer descriptions for some of those codes. The NewXxx factories look up the message,
 * falling back to the DefaultError text for codes with no entry, and substitute any arguments.
 * AppendErrorCode then adds the ErrorType value and the zero-padded code, and SetExceptionData
 * stamps Data entries and a HelpLink on the exception. Callers read those entries back through the
 * TryGet methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using Obnevio.QuickFields.Agent.Server;

namespace Obnevio.QuickFields.Agent
{
  /// <summary>
  /// This class provides error message formatting.
  /// </summary>
  internal sealed class ER
  {
    /// <summary>
    /// Numeric kind of exception. Each factory casts one of these to int and passes it as the type
    /// argument, so it shows up both in the code appended to the message and as the suffix of the
    /// FormttedCode data entry.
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
    }

    /// <summary>
    /// Prefix placed before the code in messages, in the FormttedCode data entry and in the help
    /// page name.
    /// </summary>
    private const string assemblyCode = "AC";

    /// <summary>
    /// Help address pattern. Its single {0} placeholder receives the prefix plus the error code,
    /// for example "AC809" for code 809.
    /// </summary>
    private const string helpUrl = "https://help.example/webhelp/10/en-us/administration/#../Subsystems/QuickFieldsAdmin/Content/Error/{0}.htm";

    /// <summary>
    /// Backing field for Instance; it stays null until the first lookup builds the tables.
    /// </summary>
    private static ER instance;

    #region Constructors

    /// <summary>
    /// Private, so the tables are only built through the Instance property.
    /// </summary>
    private ER()
    {
      errorMapping = new Dictionary<int, string>();
      ConstructErrorMapping();
    }

    #endregion Constructors

    #region Instance Properties

    /// <summary>
    /// Code-to-message table. Entries may be plain text or String.Format patterns that take the
    /// arguments passed to the factory overloads with args.
    /// </summary>
    private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

    /// <summary>
    /// Code-to-description table, read only by SetExceptionDescription(Exception, int). Codes
    /// absent here get no Description entry.
    /// </summary>
    private Dictionary<int, string> descriptionMapping = new Dictionary<int, string>();
    #endregion Instance Properties

    #region Public Constants
    /// <summary>
    /// Also the fallback key. Every FormatErrorMessage overload that finds no entry for a code uses
    /// this entry's text, so this entry must always be in the table.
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
    // 200's to 300's for Manage side
    internal const int DuplicateName = 200;
    internal const int SessionFileNotFound = 202;
    internal const int ReferenceNameInuse = 203;
    internal const int ServerNotFound = 204;
    internal const int ServerError = 205;
    internal const int SessionReferenceNameInvalid = 206;
    internal const int ServerErrorWithRefresh = 207;

    // Monitor
    internal const int ServiceConnectionFailed = 300;
    internal const int FailedToConnect = 301;
    internal const int RefreshError = 302;

    // 800's to 900's for Service side
    internal const int FailedToCreateCriticalDirectory = 800;
    internal const int FailedToSerializeItem = 801;
    internal const int FailedToDeleteItem = 802;
    internal const int FailedToOpenItem = 803;
    internal const int ActionNotSupported = 804;
    internal const int ActionNotImplemented = 805;
    internal const int TransferError = 806;
    internal const int TransferIncomplete = 807;
    internal const int GenericServiceError = 808;
    internal const int PortInUse = 809;

    internal const int SessionDeleteSchedulesExist = 900;
    internal const int SessionDeleteUnknown = 901;
    internal const int FailedToSyncSchedule = 902;
    internal const int SessionAlreadyExists = 903;
    internal const int StartupError = 907;
    internal const int ScheduleNameInUse = 908;
    internal const int RemoteConfigurationDisabled = 909;
    internal const int ScheduleNameInvalid = 910;
    #endregion Public Constants

    #region Public Static Properties

    /// <summary>
    /// The first access creates the object, which builds both tables in its constructor. Later
    /// calls return that same object.
    /// </summary>
    private static ER Instance
    {
      get
      {
        if ( instance == null )
        {
          instance = new ER();
        }
        return instance;
      }
    }

    private static IDictionary<int, string> ErrorMapping
    {
      get { return Instance.errorMapping; }
    }

    /// <summary>
    /// Pattern with four slots filled by AppendErrorCode: the message, the type, the prefix and the
    /// four-digit code.
    /// </summary>
    private static string ErrorFormatString
    {
      get { return Errors.ErrorFormatString; }
    }

    private static string NullToString
    {
      get { return Errors.Null; }
    }

    #endregion Public Static Properties

    #region Public Static Methods

    /// <summary>
    /// Looks up the numeric value of the fault code and formats it with type 0 (DefaultError).
    /// Unlike the other overloads, it returns an empty string instead of the default text when the
    /// code has no entry.
    /// </summary>
    internal static string FormatErrorMessage( ServiceFaultCode faultCode )
    {
      string mappedValue = ErrorMapping[ DefaultError ];
      if( ErrorMapping.TryGetValue( (int)faultCode, out mappedValue ) )
      {
        return AppendErrorCode( mappedValue, DefaultError, (int)faultCode );
      }
      return String.Empty;
    }

    /// <summary>
    /// Takes the table text for the code, or the DefaultError text when the code is absent. The
    /// text goes to AppendErrorCode unformatted, so any placeholders in it stay as written.
    /// </summary>
    private static string FormatErrorMessage( int type, int errorCode )
    {
      string message = String.Empty;
      if ( ErrorMapping.ContainsKey( errorCode ) )
      {
        message = ErrorMapping[ errorCode ];
      }
      else
      {
        message = ErrorMapping[ DefaultError ];
      }
      return AppendErrorCode( message, type, errorCode );
    }

    /// <summary>
    /// Same lookup, but the table text is used as a String.Format pattern for args. A placeholder
    /// index past the end of args throws FormatException. For an unknown code the default text is
    /// used and args are dropped.
    /// </summary>
    private static string FormatErrorMessage( int type, int errorCode, params object[] args )
    {
      string message = String.Empty;
      if ( ErrorMapping.ContainsKey( errorCode ) )
      {
        message = String.Format( ErrorMapping[ errorCode ], args );
      }
      else
      {
        message = ErrorMapping[ DefaultError ];
      }
      return AppendErrorCode( message, type, errorCode );
    }

    /// <summary>
    /// Example: message "X", type 1 and code 9 pass "X", 1, "AC" and "0009" to the format string.
    /// Codes with more than four digits print in full.
    /// </summary>
    private static string AppendErrorCode( string message, int type, int errorCode )
    {
      return String.Format( ErrorFormatString, message, type, assemblyCode, errorCode.ToString( "D4" ) );
    }

    /// <summary>
    /// Convenience overload that casts the enum to its int value.
    /// </summary>
    public static void SetExceptionData( Exception error, ErrorType type, int errorCode )
    {
      SetExceptionData( error, (int)type, errorCode );
    }

    /// <summary>
    /// Stores the type, code and prefix under fixed Data keys and builds two strings. For code 809
    /// and type 0, the formatted code is "AC809-0" (no zero padding, unlike messages) and the help
    /// code "AC809" fills the help address. TryGetErrorCode and TryGetExceptionDescription look
    /// keys up by these exact names.
    /// </summary>
    public static void SetExceptionData( Exception error, int type, int errorCode )
    {
      string formattedCode = string.Format( "{0}{1}-{2}", assemblyCode, errorCode, type );
      string helpcode = string.Format( "{0}{1}", assemblyCode, errorCode );
      error.Data[ "Type" ] = type;
      error.Data[ "ErrorCode" ] = errorCode;
      error.Data[ "AssemblyCode" ] = assemblyCode;
      error.Data[ "FormttedCode" ] = formattedCode;
      error.HelpLink = string.Format( helpUrl, helpcode );

    }

    /// <summary>
    /// Overwrites any earlier Description entry.
    /// </summary>
    public static void SetExceptionDescription( Exception error, string description )
    {
      error.Data[ "Description" ] = description;
    }

    /// <summary>
    /// Only codes in the description table add an entry; for any other code the exception is left
    /// unchanged.
    /// </summary>
    public static void SetExceptionDescription( Exception error, int errorCode )
    {
      string description;
      if ( Instance.descriptionMapping.TryGetValue( errorCode, out description ) )
      {
        SetExceptionDescription( error, description );
      }
    }

    /// <summary>
    /// Returns false when the exception is null, has no Description entry, holds a non-string value
    /// there, or holds an empty string. In the first three cases description is null.
    /// </summary>
    public static bool TryGetExceptionDescription( Exception error, out string description )
    {
      description = null;
      if ( error != null && error.Data.Contains( "Description" ) )
      {
        description = error.Data[ "Description" ] as string;
      }

      return !string.IsNullOrEmpty( description );
    }

    /// <summary>
    /// Same pattern for the lowercase "trace" key; no method in this class writes that key.
    /// </summary>
    internal static bool TryGetExceptionTrace( Exception error, out string trace )
    {
      trace = null;
      if ( error != null && error.Data.Contains( "trace" ) )
      {
        trace = error.Data[ "trace" ] as string;
      }

      return !string.IsNullOrEmpty( trace );
    }

    /// <summary>
    /// The cast expects the ErrorCode value to be a boxed int, as SetExceptionData stores it. When
    /// the method returns false, the out value is -1.
    /// </summary>
    internal static bool TryGetErrorCode( Exception error, out int errorCode )
    {
      errorCode = -1;
      if ( error.Data.Contains( "ErrorCode" ) )
      {
        errorCode = (int)error.Data[ "ErrorCode" ];
        return true;
      }
      return false;
    }


    /// <summary>
    /// Builds an InvalidOperationException that names its caller. Frame 0 of the stack trace is
    /// this method, so frame 1 is the caller; its reflected type name, method name and source line
    /// fill the GenericInvalidOperationWithInfo pattern. The line is 0 when no symbol file is
    /// available. Any failure while inspecting the stack is swallowed, and the plain
    /// GenericInvalidOperation message is used instead.
    /// </summary>
    internal static Exception NewInvalidOperationException()
    {
      Exception exception = null;
      // Tracks which code was actually used, so the Data entries match the message.
      int errorCode = GenericInvalidOperationWithInfo;
      try
      {
        StackTrace st = new StackTrace( true );
        if ( st.FrameCount > 1 )
        {
          StackFrame frame = st.GetFrame( 1 );
          MethodBase method = frame.GetMethod();
          int line = frame.GetFileLineNumber();

          exception = new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, GenericInvalidOperationWithInfo,
            method.ReflectedType.Name, method.Name, line ) );
        }
      }
      catch { }

      // The exception is still null here when the stack had only one frame or the inspection
      // threw.
      if ( exception == null )
      {
        errorCode = GenericInvalidOperation;
        exception = new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, GenericInvalidOperation ) );
      }
      SetExceptionData( exception, ErrorType.InvalidOperation, errorCode );
      return exception;
    }

    /// <summary>
    /// Passes null args, so the message is taken from the table without String.Format.
    /// </summary>
    internal static Exception NewInvalidOperationException( int errorCode )
    {
      return NewInvalidOperationException( errorCode, null, null );
    }

    /// <summary>
    /// Null args selects the unformatted lookup, so braces in a pattern survive as written. Unlike
    /// the overload without an inner exception, this one also attaches the code's description when
    /// the table has one.
    /// </summary>
    internal static Exception NewInvalidOperationException( int errorCode, Exception inner, params object[] args )
    {
      Exception exception = null;
      if ( args == null )
      {
        exception = new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, errorCode ), inner );
      }
      else
      {
        exception = new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, errorCode, args ), inner );
      }
      SetExceptionData( exception, ErrorType.InvalidOperation, errorCode );
      SetExceptionDescription( exception, errorCode );
      return exception;
    }

    /// <summary>
    /// Works like the overload above, but with no inner exception and no Description entry.
    /// </summary>
    internal static Exception NewInvalidOperationException( int errorCode, params object[] args )
    {
      Exception exception = null;
      if ( args == null )
      {
        exception = new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, errorCode ) );
      }
      else
      {
        exception = new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, errorCode, args ) );
      }
      SetExceptionData( exception, ErrorType.InvalidOperation, errorCode );
      return exception;
    }



    /// <summary>
    /// Generic exception with type 0, an unformatted message and no description.
    /// </summary>
    internal static Exception NewException( int errorCode )
    {
      Exception exception = new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode ) );
      SetExceptionData( exception, ErrorType.Generic, errorCode );
      return exception;
    }

    internal static Exception NewException( int errorCode, Exception innerException )
    {
      Exception exception = new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode ), innerException );
      SetExceptionData( exception, ErrorType.Generic, errorCode );
      return exception;
    }

    /// <summary>
    /// The args overloads of NewException also add a Description entry when the code has one; the
    /// two overloads without args do not.
    /// </summary>
    internal static Exception NewException( int errorCode, params object[] args )
    {
      Exception exception = new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode, args ) );
      SetExceptionData( exception, ErrorType.Generic, errorCode );
      SetExceptionDescription( exception, errorCode );
      return exception;
    }

    internal static Exception NewException( int errorCode, Exception innerException, params object[] args )
    {
      Exception exception = new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode, args ), innerException );
      SetExceptionData( exception, ErrorType.Generic, errorCode );
      SetExceptionDescription( exception, errorCode );
      return exception;
    }

    /// <summary>
    /// The param name goes to ArgumentException, which adds it to its Message. No description is
    /// attached.
    /// </summary>
    internal static Exception NewArgumentException( int errorCode, string param )
    {
      ArgumentException exception = new ArgumentException( FormatErrorMessage( (int)ErrorType.Argument, errorCode ), param );
      SetExceptionData( exception, ErrorType.Argument, errorCode );
      return exception;
    }

    internal static Exception NewArgumentException( int errorCode, string param, params object[] args )
    {
      ArgumentException exception = new ArgumentException( FormatErrorMessage( (int)ErrorType.Argument, errorCode, args ), param );
      SetExceptionData( exception, ErrorType.Argument, errorCode );
      return exception;
    }
    #endregion Public Static Methods

    /// <summary>
    /// Fills both tables. Dictionary.Add throws on a repeated key, so each code may appear only
    /// once in each table. A code constant with no entry here, such as ServerErrorWithRefresh,
    /// formats with the DefaultError text.
    /// </summary>
    private void ConstructErrorMapping()
    {
      errorMapping.Add( DefaultError, Errors.DefaultError );
      errorMapping.Add( NotSupported, Errors.NotSupported );
      errorMapping.Add( NotImplemented, Errors.NotImplemented );
      errorMapping.Add( ArgumentNull, Errors.ArgumentNull );
      errorMapping.Add( ArgumentOutOfRangeDefault, Errors.ArgumentOutOfRangeDefault );
      errorMapping.Add( KeyNotFound, Errors.KeyNotFound );
      errorMapping.Add( IndexOutOfRange, Errors.IndexOutOfRange );
      errorMapping.Add( ObjectDisposed, Errors.ObjectDisposed );
      errorMapping.Add( GenericInvalidOperation, Errors.GenericinvalidOperation );
      errorMapping.Add(GenericInvalidOperationWithInfo, Errors.GenericInvalidOperationWithInfo);
      errorMapping.Add( UnexpectedError, Errors.UnexpectedError );
      errorMapping.Add( DuplicateName, Errors.DuplicateName );
      errorMapping.Add( FailedToConnect, Errors.FailedToConnect );
      errorMapping.Add( SessionFileNotFound, Errors.SessionFileNotFound );
      errorMapping.Add( ReferenceNameInuse, Errors.ReferenceNameInuse );
      errorMapping.Add( SessionReferenceNameInvalid, Errors.SessionReferenceNameInvalid );
      errorMapping.Add( ServerNotFound, Errors.ServerNotFound );
      errorMapping.Add( ServerError, Errors.ServerError );
      errorMapping.Add( ServiceConnectionFailed, Errors.ServiceConnectionFailed );
      errorMapping.Add( FailedToCreateCriticalDirectory, Errors.FailedToCreateCriticalDirectory );
      errorMapping.Add( FailedToSerializeItem, Errors.FailedToSerializeItem );
      errorMapping.Add( FailedToDeleteItem, Errors.FailedToDeleteItem );
      errorMapping.Add( FailedToOpenItem, Errors.FailedToOpenItem );
      errorMapping.Add( ActionNotSupported, Errors.ActionNotSupported );
      errorMapping.Add( ActionNotImplemented, Errors.ActionNotImplemented );
      errorMapping.Add( TransferError, Errors.TransferError );
      errorMapping.Add( TransferIncomplete, Errors.TransferIncomplete );
      errorMapping.Add( GenericServiceError, Errors.GenericServiceError );
      errorMapping.Add( PortInUse, Errors.PortInUse );
      errorMapping.Add( SessionDeleteSchedulesExist, Errors.SessionDeleteSchedulesExist );
      errorMapping.Add( SessionDeleteUnknown, Errors.SessionDeleteUnknown );
      errorMapping.Add( FailedToSyncSchedule, Errors.FailedToSyncSchedule );
      errorMapping.Add( SessionAlreadyExists, Errors.SessionAlreadyExists );
      errorMapping.Add( StartupError, Errors.StartupError );
      errorMapping.Add( ScheduleNameInUse, Errors.ScheduleNameInUse );
      errorMapping.Add( RemoteConfigurationDisabled, Errors.RemoteConfigurationDisabled );
      errorMapping.Add( RefreshError, Errors.RefreshException );

      // SetExceptionDescription(Exception, int) attaches text only for the codes listed from here
      // on.
      descriptionMapping.Add( SessionDeleteSchedulesExist, Errors.SessionDeleteFailSchedulesExistDescription );
      descriptionMapping.Add( PortInUse, Errors.PortInUseDescription );
      descriptionMapping.Add( ReferenceNameInuse, Errors.ReferenceInUseDescription );
      descriptionMapping.Add( SessionFileNotFound, Errors.SessionNotFoundDescription );
      descriptionMapping.Add( SessionReferenceNameInvalid, Errors.InvalidCharsInName );
      descriptionMapping.Add( ScheduleNameInUse, Errors.ScheduleNameInUseDescription );
      descriptionMapping.Add( ServerNotFound, Errors.EndpointNotFoundDescription );
      descriptionMapping.Add( RemoteConfigurationDisabled, Errors.RemoteConfigurationDescription );
      descriptionMapping.Add( RefreshError, Errors.RefreshDescription );
      descriptionMapping.Add( ScheduleNameInvalid, Errors.ScheduleNameInvalidDescription );
    }
  }
}
