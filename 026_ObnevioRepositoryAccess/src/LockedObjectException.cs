namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// When an attempt is made to modify an entity that is locked, this exception is thrown.
  /// </summary>
  [Serializable]
  public class LockedObjectException : ObnevioRepositoryException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LockedObjectException"/> class.
    /// </summary>
    public LockedObjectException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="LockedObjectException"/> class.
    /// </summary>
    public LockedObjectException(int errorCode)
      : base(errorCode) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LockedObjectException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public LockedObjectException(string message)
      : base(message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LockedObjectException"/> class.
    /// </summary>
    public LockedObjectException(int errorCode, string message)
      : base(errorCode, message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LockedObjectException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public LockedObjectException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LockedObjectException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
    protected LockedObjectException (SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // information deserialized in base class
      // nothing special in here
    }
  }
}
