namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Runtime.Serialization;
  using System.Security;
  using System.Security.Permissions;
  using System.ServiceModel;

  /// <summary>
  /// When the user does not have authorization to proceed with the requested action, this exception is thrown.
  /// </summary>
  [Serializable]
  public class AccessDeniedException : ObnevioRepositoryException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AccessDeniedException"/> class.
    /// </summary>
    public AccessDeniedException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessDeniedException"/> class.
    /// </summary>
    public AccessDeniedException(int errorCode)
      : base(errorCode) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessDeniedException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public AccessDeniedException(string message)
      : base(message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessDeniedException"/> class.
    /// </summary>
    public AccessDeniedException(int errorCode, string message)
      : base(errorCode, message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessDeniedException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public AccessDeniedException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessDeniedException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
    protected AccessDeniedException (SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // information deserialized in base class
      // nothing special in here
    }
  }
}
