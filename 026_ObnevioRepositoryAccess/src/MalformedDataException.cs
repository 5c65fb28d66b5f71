namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// When malformed data is returned in XML responses from the Repository web service, this exception is thrown.
  /// </summary>
  [Serializable]
  public class MalformedDataException : ObnevioRepositoryException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MalformedDataException"/> class.
    /// </summary>
    public MalformedDataException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="MalformedDataException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public MalformedDataException(string message)
      : base(message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MalformedDataException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public MalformedDataException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MalformedDataException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
    protected MalformedDataException (SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // information deserialized in base class
      // nothing special in here
    }
  }
}
