namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Globalization;
  using System.Runtime.Serialization;
  using System.Security;
  using System.Security.Permissions;
  using System.ServiceModel;
  using System.Collections.Generic;

  #region Obnevio specific exceptions
  /// <summary>
  /// The exception that is thrown when there was an error in a database operation.
  /// </summary>
  [Serializable]
  public class ObnevioRepositoryException : Exception
  {
    /// <summary>
    /// The message.
    /// </summary>
#pragma warning disable 1591
    protected string message_;
    protected string unlocalizedMessage_;
#pragma warning restore 1591
    private string errStrings;
    private int errorCode_;

    /// <summary>
    /// Gets the error code.
    /// </summary>
    public virtual int ErrorCode
    {
      get
      {
        return this.errorCode_;
      }
      set
      {
        this.errorCode_ = value;
      }
    }

    /// <summary>
    /// Gets the exception message.
    /// </summary>
    /// <returns>A message that corresponds to a localized string resource
    /// describing the exceptional condition.</returns>
    public override string Message
    {
      get
      {
        // When no message was stored, the base exception message is used. A nonzero error code is
        // appended as " [code]".
        string retval = (this.message_ != null) ? this.message_ : base.Message;
        if (this.errorCode_ != 0)
        {
          retval += string.Format(CultureInfo.InvariantCulture, " [{0}]",
            this.errorCode_);
        }

        return retval;
      }
    }

    /// <summary>
    /// Gets the system default English Language exception message.
    /// </summary>
    /// <returns>A message that corresponds to an English string resource
    /// describing the exceptional condition.</returns>
    public string UnlocalizedMessage
    {
      get
      {
        // This falls back first to the localized message and then to the base message, so it is
        // never null.
        string retval = (this.unlocalizedMessage_ != null) ? this.unlocalizedMessage_ : (this.message_ != null) ? this.message_ : base.Message;
        if (this.errorCode_ != 0)
        {
          retval += string.Format(CultureInfo.InvariantCulture, " [{0}]",
            this.errorCode_);
        }

        return retval;
      }
    }

    /// <summary>
    /// Translates numeric error codes into message strings.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    /// <returns>The message string corresponding to the error code.</returns>
    public static string LookupObnevioErrorMessage(int errorCode)
    {
      return ObnevioResource.LookupObnevioErrorMessage(errorCode);
    }

    /// <summary>
    /// Translates numeric error codes into message strings.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    /// <param name="cultureInfo">The System.Globalization.CultureInfo object that specifies the error message culture.</param>
    /// <returns>The message string corresponding to the error code.</returns>
    public static string LookupObnevioErrorMessage(int errorCode, CultureInfo cultureInfo)
    {
      return ObnevioResource.LookupObnevioErrorMessage(errorCode, cultureInfo);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObnevioRepositoryException"/> class.
    /// </summary>
    public ObnevioRepositoryException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObnevioRepositoryException"/> class.
    /// </summary>
    public ObnevioRepositoryException(int errorCode)
      : base()
    {
      this.ErrorCode = errorCode;

      this.message_ = LookupObnevioErrorMessage(errorCode);
      // The invariant-culture lookup gives the default-language text stored as UnlocalizedMessage.
      this.unlocalizedMessage_ = LookupObnevioErrorMessage(errorCode, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObnevioRepositoryException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public ObnevioRepositoryException(string message)
      : base(message)
    {
      this.message_ = message;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObnevioRepositoryException"/> class.
    /// </summary>
    public ObnevioRepositoryException(int errorCode, string message)
      : base(message)
    {
      this.message_ = message;
      this.ErrorCode = errorCode;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObnevioRepositoryException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public ObnevioRepositoryException(string message, Exception innerException)
      : base(message, innerException)
    {
      this.message_ = message;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObnevioRepositoryException"/> class.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    /// <param name="innerException">The inner exception.</param>
    public ObnevioRepositoryException(int errorCode, Exception innerException)
      : base("", innerException)
    {
      // The base message is "", so Message relies on this looked-up text.
      this.message_ = LookupObnevioErrorMessage(errorCode);
      this.unlocalizedMessage_ = LookupObnevioErrorMessage(errorCode, CultureInfo.InvariantCulture);
      this.ErrorCode = errorCode;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObnevioRepositoryException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
    protected ObnevioRepositoryException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }

      //Retrieve the values and store them
      this.errorCode_ = (int) info.GetValue("ErrorCode", typeof(int));
      this.message_ = (string) info.GetValue("ObnevioMessage", typeof(string));
      this.unlocalizedMessage_ = (string)info.GetValue("ObnevioUnlocalizedMessage", typeof(string));
    }

    /// <summary>
    /// When overridden in a derived class, sets the
    /// <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    [SecurityCritical]
    public override void GetObjectData(
      SerializationInfo info,
      StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }

      base.GetObjectData(info, context);

      info.AddValue("ErrorCode", this.ErrorCode);
      // Message already ends with " [code]". After deserialization message_ holds that suffix, and
      // Message appends the code again.
      info.AddValue("ObnevioMessage", this.Message);
      info.AddValue("ObnevioUnlocalizedMessage", this.unlocalizedMessage_);
    }

    /// <summary>
    /// Sets additional error strings, used in localization.
    /// </summary>
    internal string ErrorStrings
    {
      get
      {
        return this.errStrings;
      }
      set
      {
        // Without a message there is nothing to substitute, and ErrorStrings is not stored either.
        if (message_ == null)
        {
          return;
        }

        string[] strs = SplitErrorStrings(value);
        int i = 1;
        foreach (string s in strs)
        {
          // Placeholders are 1-based. The first string replaces "[1]", the second replaces "[2]",
          // and so on.
          string ss = string.Format(CultureInfo.InvariantCulture, "[{0}]", i);
          message_ = message_.Replace(ss, s);
          if (unlocalizedMessage_ != null)
          {
            unlocalizedMessage_ = unlocalizedMessage_.Replace(ss, s);
          }
          ++i;
        }
        errStrings = value;
      }
    }

    internal static string[] SplitErrorStrings(string errorString)
    {
      if (errorString == null)
      {
        return new string[0];
      }

      List<string> list = new List<string>(8);

      int beginIndex = 0;
      for (int i = 0; i <= errorString.Length; i++)
      {
        // A "|" preceded by a backslash is escaped and does not split. For example, "a\\|b|c"
        // gives "a|b" and "c". An empty input yields one empty string.
        if (i == errorString.Length
          || ((errorString[i] == '|') && ((i == 0) || (errorString[i - 1] != '\\'))))
        {
          string item = errorString.Substring(beginIndex, i - beginIndex);
          list.Add(item.Replace("\\|", "|"));

          beginIndex = i + 1; //move to the next string part, which starts at first non-delimiter char
        }
      }

      return list.ToArray();
    }
  }
  #endregion
}
