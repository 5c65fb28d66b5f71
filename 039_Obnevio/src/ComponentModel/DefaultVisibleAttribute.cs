using System;
using System.Diagnostics;

namespace Obnevio.ComponentModel
{
	/// <summary> The DefaultVisible attribute.  An attribute that is used to
	/// indicate whether this property is visible by default. </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DefaultVisibleAttribute : System.Attribute
	{
		/// <summary>
		/// Initialize a new instance of a DefaultVisible attribute class.
		/// </summary>
		/// <param name="visible">whether visible by default.</param>
		public DefaultVisibleAttribute(bool visible)
		{
			// Only one per property, since AllowMultiple keeps its default of false; the argument
			// decides the initial state.
			this.visible = visible;
			return;
		}

		/// <summary>Whether the property is visible by default.</summary>
		public bool VisibleByDefault
		{
			// DebuggerStepThrough makes the debugger step over these accessors.
			[DebuggerStepThrough]
			get
			{
				return visible;
			}
			[DebuggerStepThrough]
			set
			{
				visible = value;
			}
		}

		#region private fields
		private bool visible = true;	// visible by default.
		#endregion
	}
}
