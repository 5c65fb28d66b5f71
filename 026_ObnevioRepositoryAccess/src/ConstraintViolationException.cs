namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// The exception that is thrown when a server-side constraint condition is triggered by the buisness logic.
  /// <para>This is typically thrown when a buisness rule is violated, such as:</para>
  /// <para>- Attempting to create a tag def that tracks more than one date</para>
  /// <para>- deleting a tag def that is mapped to a field</para>
  /// </summary>
  [Serializable]
  public class ConstraintViolationException : ObnevioRepositoryException
  {
    /// <summary>
    /// Each constructor passes through to the base. The integer overload looks up the localized
    /// message for that code.
    /// </summary>
    public ConstraintViolationException() { }

    public ConstraintViolationException(int code) : base(code) { }

    public ConstraintViolationException(string message) : base(message) { }

    public ConstraintViolationException(int errorCode, string message)
      : base(errorCode, message)
    {
    }

    public ConstraintViolationException(string message, Exception inner) : base(message, inner) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConstraintViolationException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
    protected ConstraintViolationException (SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // information deserialized in base class
      // nothing special in here
    }
  }
}
