using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Exception that carries the name and namespace of the property that caused the error.
  /// </summary>
  [Serializable]
  public class InnerExtraException : ObnevioRepositoryException
  {
    /// <summary>
    /// The code's message is looked up by the base, and the property name and namespace are kept
    /// alongside it.
    /// </summary>
    internal InnerExtraException(int code, string propName, string ns) : base(code)
    {
      this.PropName = propName;
      this.Namespace = ns;
    }

    /// <summary>
    /// Default serialization constructor.
    /// </summary>
    protected InnerExtraException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      
      //Retrieve the values and store them
      this.PropName = (string) info.GetValue("PropName", typeof(string));
      // These keys must match the names written in GetObjectData, or deserialization throws.
      this.Namespace = (string) info.GetValue("NS", typeof(string));
    }

    /// <summary>
    /// Gets the property name that is the source of the exception.
    /// </summary>
    public string PropName { get; private set; }

    internal string Namespace { get; set; }

    /// <summary>
    /// Gets the object data for serialization.
    /// </summary>
    [SecurityCritical]
    public override void GetObjectData (SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }

      base.GetObjectData(info, context);
      info.AddValue("PropName", this.PropName);
      info.AddValue("NS", this.Namespace);
    }
  }
}
