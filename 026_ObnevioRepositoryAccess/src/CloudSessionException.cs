namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Runtime.Serialization;
  using System.Security;
  using System.Security.Permissions;
  using System.ServiceModel;

  /// <summary>
  /// The exception that is thrown for a cloud session error.
  /// </summary>
  [Serializable]
  public class CloudSessionException : ObnevioRepositoryException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSessionException"/> class.
    /// </summary>
    public CloudSessionException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSessionException"/> class.
    /// </summary>
    public CloudSessionException(int errorCode)
      : base(errorCode) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSessionException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public CloudSessionException(string message)
      : base(message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSessionException"/> class.
    /// </summary>
    public CloudSessionException(int errorCode, string message)
      : base(errorCode, message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSessionException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public CloudSessionException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSessionException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
    protected CloudSessionException (SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // information deserialized in base class
      // nothing special in here
    }
  }
}
