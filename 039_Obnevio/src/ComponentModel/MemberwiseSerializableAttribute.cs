using System;

namespace Obnevio.ComponentModel {
	/// <summary>
	/// This attribute tells the server explorer that this class and its subclasses are
	/// serializable through memberwise serialization.  This should be used to cause 
	/// classes (and all their subclases), to be serialized by the most generic
	/// serialization scheme.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class MemberwiseSerializableAttribute : Attribute
	{
	}
}
