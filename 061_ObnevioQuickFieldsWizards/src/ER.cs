/*
 * Builds exceptions whose messages come from a table mapping integer error codes to text in
 * Errors, decorated with a category number, a fixed assembly tag and a four-digit code. Each
 * factory method picks an ErrorType category and a code, and calls FormatErrorMessage to look up
 * the text and, when arguments are given, fill it with String.Format. AppendErrorCode then wraps
 * the result through Errors.ErrorFormatString. The single ER instance is created on first access
 * to ErrorMapping and holds the only dictionary, which all the static factories share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace Obnevio.QuickFields.Wizards
{
  internal sealed class ER
  {
    /// <summary>
    /// Category passed as the type argument to AppendErrorCode. Its numbers are a separate scheme
    /// from the error-code constants below, so ErrorType.IndexOutOfRange is 4 while the
    /// IndexOutOfRange code is 6.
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
    /// Fixed tag passed as the third argument of every formatted message.
    /// </summary>
    private const string assemblyCode = "QFW";

    private static ER instance = null;
    private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

    /// <summary>
    /// Error codes are keys into errorMapping, and any code without an entry falls back to the
    /// DefaultError text.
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
    internal const int InvalidSessionWizard = 100;
    internal const int NoSessionFound = 101;

    private ER()
    {
      this.errorMapping = new Dictionary<int, string>();
      ConstructErrorMapping();
    }

    /// <summary>
    /// Created on the first use of ErrorMapping, and creating it also runs ConstructErrorMapping,
    /// so the table is filled before any lookup.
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

    private static string ErrorFormatString
    {
      get { return Errors.ErrorFormatString; }
    }

    private static string NullToString
    {
      get { return Errors.Null; }
    }

    /// <summary>
    /// Example: code 42 is not mapped, so the DefaultError text is used, yet AppendErrorCode still
    /// receives 42 and renders it as 0042.
    /// </summary>
    private static string FormatErrorMessage( int type, int errorCode )
    {
      string msg = string.Empty;
      if ( ErrorMapping.ContainsKey( errorCode ) )
      {
        msg = ErrorMapping[errorCode];
      }
      else
      {
        msg = ErrorMapping[DefaultError];
      }
      return AppendErrorCode( msg, type, errorCode );
    }

    private static string FormatErrorMessage( int type, int errorCode, params object[] args )
    {
      string msg = String.Empty;
      if ( ErrorMapping.ContainsKey( errorCode ) )
      {
        // The mapped text is used as a composite format with args, so a placeholder index beyond
        // args.Length makes String.Format throw.
        msg = String.Format( ErrorMapping[errorCode], args );
      }
      else
      {
        // An unmapped code falls back to the DefaultError text without applying args.
        msg = ErrorMapping[DefaultError];
      }
      return AppendErrorCode( msg, type, errorCode );
    }

    private static string AppendErrorCode( string message, int type, int errorCode )
    {
      // The arguments are the message, the category, the assembly tag and the code padded to four
      // digits with D4: for example, 101 becomes 0101 and 5 becomes 0005. Their layout is decided
      // by Errors.ErrorFormatString.
      return String.Format( CultureInfo.CurrentCulture, ErrorFormatString, message, type, assemblyCode, errorCode.ToString( "D4", CultureInfo.CurrentCulture ) );
    }

    internal static Exception NewInvalidOperationException()
    {
      try
      {
        // Frame 0 is this method, so frame 1 is its caller, whose type, method name and line
        // number go into the message. Passing true requests file info, and the line number is 0
        // when none is available.
        StackTrace trace = new StackTrace( true );
        if ( trace.FrameCount > 1 )
        {
          StackFrame frame = trace.GetFrame( 1 );
          MethodBase callingMethod = frame.GetMethod();
          int lineNumber = frame.GetFileLineNumber();
          return new InvalidOperationException(
              FormatErrorMessage( (int)ErrorType.InvalidOperation, GenericInvalidOperationWithInfo, new object[] { callingMethod.ReflectedType.Name, callingMethod.Name, lineNumber } ) );
        }
      }
      catch
      {
        // If we failed to get stack trace information, the generic InvalidOperationException will be thrown below
      }
      // Reached when there is no caller frame or reading the frame threw, giving the message
      // without location details.
      return new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, GenericInvalidOperation ) );
    }

    internal static Exception NewInvalidOperationException(int errorCode)
    {
      // The null inner exception and null args route to the unformatted branch of the
      // three-argument overload.
      return NewInvalidOperationException(errorCode, null, null);
    }

    internal static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
    {
      // A null args array skips String.Format, so callers passing no arguments get the mapped text
      // as it stands.
      if (args == null)
      {
        return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
      }
      else
      {
        return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
      }
    }

    internal static Exception NewInvalidOperationException( int errorCode, params object[] args )
    {
      if ( args == null )
      {
        return new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, errorCode ) );
      }
      else
      {
        return new InvalidOperationException( FormatErrorMessage( (int)ErrorType.InvalidOperation, errorCode, args ) );
      }
    }

    internal static Exception NewException( int errorCode )
    {
      return new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode ) );
    }

    internal static Exception NewException( int errorCode, Exception innerException )
    {
      return new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode ), innerException );
    }

    internal static Exception NewException( int errorCode, params object[] args )
    {
      return new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode, args ) );
    }

    internal static Exception NewException( int errorCode, Exception innerException, params object[] args )
    {
      return new Exception( FormatErrorMessage( (int)ErrorType.Generic, errorCode, args ), innerException );
    }

    internal static Exception NewObjectDisposedException( string objectName )
    {
      return new ObjectDisposedException( objectName, FormatErrorMessage( (int)ErrorType.ObjectDisposed, ObjectDisposed, new object[] { objectName } ) );
    }

    internal static Exception NewIndexOutOfRangeException( object index )
    {
      // A null index is replaced by the Errors.Null text, so the message shows a readable value in
      // place of null.
      if ( index == null )
        index = NullToString;
      return new IndexOutOfRangeException( FormatErrorMessage( (int)ErrorType.IndexOutOfRange, IndexOutOfRange, new object[] { index } ) );
    }

    internal static Exception NewKeyNotFoundException( object key )
    {
      if ( key == null )
        key = NullToString;
      return new KeyNotFoundException( FormatErrorMessage( (int)ErrorType.KeyNotFound, KeyNotFound, new object[] { key } ) );
    }

    internal static Exception NewArgumentException( int errorCode, string param )
    {
      return new ArgumentException( FormatErrorMessage( (int)ErrorType.Argument, errorCode ), param );
    }

    internal static Exception NewArgumentException( int errorCode, string param, params object[] args )
    {
      return new ArgumentException( FormatErrorMessage( (int)ErrorType.Argument, errorCode, args ), param );
    }

    internal static Exception NewArgumentOutOfRangeException( string arg )
    {
      // The null literal binds to the string overload, so the default range message naming arg is
      // used.
      return NewArgumentOutOfRangeException( arg, null );
    }

    internal static Exception NewArgumentOutOfRangeException( string arg, string rangeMessage )
    {
      // A caller-supplied message is used as given, without the category and code decoration.
      if ( string.IsNullOrEmpty(rangeMessage) )
      {
        return new ArgumentOutOfRangeException( arg, FormatErrorMessage( (int)ErrorType.Argument, ArgumentOutOfRangeDefault, new object[] { arg } ) );
      }
      else
      {
        return new ArgumentOutOfRangeException( arg, rangeMessage );
      }
    }

    internal static Exception NewArgumentOutOfRangeException( string arg, object value )
    {
      return NewArgumentOutOfRangeException( arg, value, null );
    }

    internal static Exception NewArgumentOutOfRangeException( string arg, object value, string rangeMessage )
    {
      if ( string.IsNullOrEmpty(rangeMessage) )
      {
        // Same rule as the overload without value, with the offending value also passed to the
        // exception.
        return new ArgumentOutOfRangeException( arg, value, FormatErrorMessage( (int)ErrorType.Argument, ArgumentOutOfRangeDefault, new object[] { arg } ) );
      }
      else
      {
        return new ArgumentOutOfRangeException( arg, value, rangeMessage );
      }
    }

    internal static Exception NewArgumentNullException( string param )
    {
      // The message is built from the ArgumentNull text filled with the parameter name.
      return new ArgumentNullException( FormatErrorMessage( (int)ErrorType.Argument, ArgumentNull, new object[] { param } ) );
    }

    internal static Exception NewNotSupportedException()
    {
      return new NotSupportedException( FormatErrorMessage( (int)ErrorType.NotSupported, NotSupported ) );
    }

    internal static Exception NewNotImplementedException()
    {
      return new NotSupportedException( FormatErrorMessage( (int)ErrorType.NotImplemented, NotImplemented ) );
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so every code constant must be added exactly once.
    /// Codes 10, 100 and 101 follow the generic group 0 to 9, and a new code needs both a constant
    /// and an entry here.
    /// </summary>
    private void ConstructErrorMapping()
    {
      this.errorMapping.Add( DefaultError, Errors.DefaultError );
      this.errorMapping.Add( NotSupported, Errors.NotSupported );
      this.errorMapping.Add( NotImplemented, Errors.NotImplemented );
      this.errorMapping.Add( ArgumentNull, Errors.ArgumentNull );
      this.errorMapping.Add( ArgumentOutOfRangeDefault, Errors.ArgumentOutOfRangeDefault );
      this.errorMapping.Add( KeyNotFound, Errors.KeyNotFound );
      this.errorMapping.Add( IndexOutOfRange, Errors.IndexOutOfRange );
      this.errorMapping.Add( ObjectDisposed, Errors.ObjectDisposed );
      this.errorMapping.Add( GenericInvalidOperation, Errors.GenericinvalidOperation );
      this.errorMapping.Add( GenericInvalidOperationWithInfo, Errors.GenericInvalidOperationWithInfo );

      this.errorMapping.Add( UnexpectedError, Errors.UnexpectedError );
      this.errorMapping.Add( InvalidSessionWizard, Errors.InvalidSessionWizard );
      this.errorMapping.Add( NoSessionFound, Errors.NoSessionFound );
    }
  }
}
