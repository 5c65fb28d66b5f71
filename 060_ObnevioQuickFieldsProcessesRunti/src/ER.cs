/*
 * Builds the runtime's exception objects with uniform, code-tagged messages. Every public factory
 * picks an ErrorType and a numeric error code and calls FormatErrorMessage. That method looks the
 * code up in a lazily built singleton dictionary of message templates, falling back to the
 * DefaultError text, and fills in any arguments. AppendErrorCode then wraps the result in the
 * shared error format string. The first access to ErrorMapping creates the singleton, which fills
 * the dictionary once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;

namespace Obnevio.QuickFields.Processes.Runtime
{
  internal sealed class ER
  {
    #region Private Fields (5) 

    private Dictionary<int, string> errorMapping = new Dictionary<int, string>();
    /// <summary>
    /// Created on first use by the Instance getter, so the dictionary is not built until a message
    /// is first formatted.
    /// </summary>
    private static ER instance;
    /// <summary>
    /// Passed as the third argument of ErrorFormatString, so it appears in every message this class
    /// produces.
    /// </summary>
    private const string assemblyCode = "QPR";

    #endregion Private Fields 

    #region Internal Constants (12) 

    /// <summary>
    /// Fallback entry for any code that has no mapping, so the constructor must always add it.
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
    /// <summary>
    /// Already four digits, so the D4 padding in AppendErrorCode leaves it as 4200, while smaller
    /// codes such as 5 become 0005.
    /// </summary>
    internal const int LookupNoResultsFound = 4200;

    #endregion Internal Constants 

    #region Constructors (1) 

    private ER()
    {
      errorMapping = new Dictionary<int, string>();

      // Create and populate the ErrorMapping dictionary if it has not been created yet.
      // Map all error codes to their formatted message strings.
      ConstructErrorMapping();
    }

    #endregion Constructors 

    #region Internal Enums (1) 

    /// <summary>
    /// The ordinal of each member, not its name, is passed as the type argument to the format
    /// string; for example, Argument is 6, so reordering the members changes the numbers shown to
    /// users.
    /// </summary>
    internal enum ErrorType
    {
      Generic,
      InvalidOperation,
      Windows,
      ObjectDisposed,
      IndexOutOfRange,
      KeyNotFound,
      Argument,
      NotImplemented,
      NotSupported
    }

    #endregion Internal Enums 

    #region Private Properties (3) 

    private static ER Instance
    {
      get
      {
        if (instance == null)
          instance = new ER();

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

    #endregion Private Properties 

    #region Internal Methods (19) 

    // Format the error message by its error code and type (Generic, Arguemnt, etc). Used to expose error typing to the programmer.
    internal static string FormatErrorMessage(int type, int errorCode)
    {
      // Without arguments the template is never passed to String.Format, so any braces in it stay
      // literal.
      string errorMessage = string.Empty;

      // If the Error code exists, use the message chosen.
      if (ErrorMapping.ContainsKey(errorCode))
        errorMessage = ErrorMapping[errorCode];
      else
        errorMessage = ErrorMapping[ER.DefaultError]; // default error.


      return AppendErrorCode(errorMessage, type, errorCode);
    }
    
    // Format the error message by its error code and type (Generic, Arguemnt, etc). Used to expose error typing to the programmer.
    private static string FormatErrorMessage(int type, int errorCode, params object[] args)
    {
      // When the code is unmapped, the DefaultError text is used and args are ignored.
      string errorMessage = string.Empty;

      // If the Error code exists, use the message chosen.
      if (ErrorMapping.ContainsKey(errorCode))
        errorMessage = String.Format(CultureInfo.CurrentCulture, ErrorMapping[errorCode], args);
      else
        errorMessage = ErrorMapping[ER.DefaultError]; // default error.     

      return AppendErrorCode(errorMessage, type, errorCode);
    }

    // Append the error code to the error message so its easier for the user to communicate.
    private static string AppendErrorCode(string message, int type, int errorCode)
    {
      // For ErrorType.KeyNotFound (5) and code 5, the four arguments are the message, 5, "QPR" and
      // "0005".
      return String.Format(CultureInfo.CurrentCulture, ErrorFormatString, new Object[]{message,type,assemblyCode, errorCode.ToString("D4")});
    }

    internal static Exception NewInvalidOperationException()
    {
      try
      {
        // Passing true asks for file and line information, which is available only when symbols
        // are present; otherwise GetFileLineNumber returns 0.
        StackTrace stack = new StackTrace(true);
        // Frame 0 is this method, so frame 1 is the caller whose name and line are reported.
        if ( stack.FrameCount > 1 )
        {
          StackFrame frame = stack.GetFrame(1);

          System.Reflection.MethodBase method = frame.GetMethod();
          int lineNumber = frame.GetFileLineNumber();

          // The class name, method name and line number fill the GenericInvalidOperationWithInfo
          // template.
          return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperationWithInfo, method.ReflectedType.Name, method.Name, lineNumber));
        }
      }
      catch {}
      // Reached when the stack is too shallow or when any step above throws, since the empty catch
      // swallows the failure and this plain generic message is used instead.
      return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, GenericInvalidOperation));
    }

    internal static Exception NewInvalidOperationException(int errorCode)
    {
      // Both nulls bind to the (int, Exception, params object[]) overload, with a null inner
      // exception and a null args array, so that overload takes its no-argument branch.
      return NewInvalidOperationException(errorCode, null, null);
    }

    internal static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
    {
      if (args == null)
        return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode), inner);
      else
        return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args), inner);
    }

    internal static Exception NewInvalidOperationException(int errorCode, params object[] args)
    {
      if (args == null)
        return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode));
      else
        return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation, errorCode, args));
    }

    internal static Exception NewException(int errorCode)
    {
      return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
    }

    internal static Exception NewException(int errorCode, Exception innerException)
    {
      return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
    }

    internal static Exception NewException(int errorCode, params object[] args)
    {
      return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
    }

    internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
    {
      return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args), innerException);
    }

    internal static Exception NewObjectDisposedException(string objectName)
    {
      // objectName is both the exception's ObjectName and the template's argument.
      return new ObjectDisposedException(objectName, FormatErrorMessage((int)ErrorType.ObjectDisposed, ER.ObjectDisposed, objectName));
    }
    
    internal static Exception NewIndexOutOfRangeException(object index)
    {
      // Substitutes the Errors.Null text so the message names the null explicitly instead of
      // showing an empty spot.
      if (index == null)
        index = NullToString;

      // There is an invalid index into the array.
      return new IndexOutOfRangeException(FormatErrorMessage((int)ErrorType.IndexOutOfRange, ER.IndexOutOfRange, index));
    }

    internal static Exception NewKeyNotFoundException(object key)
    {
      if (key == null)
        key = NullToString;

      return new KeyNotFoundException(FormatErrorMessage((int)ErrorType.KeyNotFound, ER.KeyNotFound, key));
    }

    internal static Exception NewArgumentException(int errorCode, string param)
    {
      // param becomes the exception's ParamName, separate from the formatted message.
      return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode), param);
    }
    
    internal static Exception NewArgumentException(int errorCode, string param, params object[] args)
    {
      return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, errorCode, args), param);
    }

    internal static Exception NewArgumentOutOfRangeException(string arg)
    {
      // The null literal binds to the (string, string) overload because string is more specific
      // than object, so the default-message branch runs.
      return NewArgumentOutOfRangeException(arg, null);
    }

    internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
    {
      // A null or empty rangeMessage produces the coded ArgumentOutOfRangeDefault text naming the
      // argument; a caller-supplied message is used verbatim, without the code suffix.
      if (string.IsNullOrEmpty(rangeMessage))
        return new ArgumentOutOfRangeException(arg, FormatErrorMessage((int)ErrorType.Argument, ER.ArgumentOutOfRangeDefault, arg));
      
      return new ArgumentOutOfRangeException(arg, rangeMessage);
    }

    internal static Exception NewArgumentOutOfRangeException(string arg, object value)
    {
      return NewArgumentOutOfRangeException(arg, value, null);
    }

    internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
    {
      if (string.IsNullOrEmpty(rangeMessage))
        return new ArgumentOutOfRangeException(arg, value, FormatErrorMessage((int)ErrorType.Argument, ER.ArgumentOutOfRangeDefault, arg));

      return new ArgumentOutOfRangeException(arg, value, rangeMessage);
    }

    internal static Exception NewArgumentNullException(string param)
    {
      return new ArgumentNullException(FormatErrorMessage((int)ErrorType.Argument, ER.ArgumentNull, param));
    }

    internal static Exception NewNotSupportedException()
    {
      return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotSupported, ER.NotSupported));
    }

    internal static Exception NewNotImplementedException()
    {
      return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotImplemented, ER.NotImplemented));
    }

    #endregion Internal Methods

    #region Private Methods (1) 

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so every constant added here must be distinct;
    /// this runs once, from the private constructor.
    /// </summary>
    private void ConstructErrorMapping()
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
      errorMapping.Add(LookupNoResultsFound, Errors.LookupNoResults);
    }

    #endregion Private Methods 
  }
}
