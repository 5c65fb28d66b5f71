using System;

namespace Obnevio.ComponentModel
{
	/// <summary> The DefaultType attribute.  An attribute to indicate a type in a library
	/// that is the default type.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DefaultTypeAttribute : System.Attribute
	{
		/// <summary>
		/// Initialize a new instance of a default type attribute.
		/// </summary>
		public DefaultTypeAttribute()
		{
		}
	}
}
