namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// When an attemp is made to create an object and the same object already exists, this exception is thrown.
  /// </summary>
  [Serializable]
  public class DuplicateObjectException : ObnevioRepositoryException
  {
    public DuplicateObjectException() { }

    /// <summary>
    /// Only the error code and message handling of the base class apply. This class adds no fields
    /// of its own.
    /// </summary>
    public DuplicateObjectException(int errorCode) : base(errorCode) { }

    public DuplicateObjectException(string message) : base(message) { }

    public DuplicateObjectException(int errorCode, string message)
      : base(errorCode, message)
    {
    }

    public DuplicateObjectException(string message, Exception inner) : base(message, inner) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DuplicateObjectException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
    protected DuplicateObjectException (SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // information deserialized in base class
      // nothing special in here
    }
  }
}
