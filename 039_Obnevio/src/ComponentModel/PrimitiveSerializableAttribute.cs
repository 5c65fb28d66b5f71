using System;
using System.ComponentModel.Design.Serialization;

namespace Obnevio.ComponentModel {
	/// <summary>
	/// This attribute tells the server explorer that this class is serializable
	/// into Xml as a primitive type.  This should be used when a class is small
	/// enough to warrant being serialized that way.  Classes that are considered 
	/// primitive serializable must define a ToSaveString() method and a 
	/// static FromSaveString() method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PrimitiveSerializableAttribute : Attribute
	{
	}
}
