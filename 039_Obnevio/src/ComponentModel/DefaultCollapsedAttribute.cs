using System;
using System.Diagnostics;

namespace Obnevio.ComponentModel
{
	/// <summary> The DefaultCollapsed attribute.  An attribute that is used to
	/// indicate whether this property is collapsed by default when a
	/// <see cref="ICategoryList">list displays categories</see>. </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DefaultCollapsedAttribute : System.Attribute
	{
		/// <summary>
		/// Initialize a new instance of a DefaultCollapsed attribute class.
		/// </summary>
		/// <param name="collapsed">whether collapsed by default.</param>
		public DefaultCollapsedAttribute(bool collapsed)
		{
			// Only one per property, since AllowMultiple keeps its default of false; the argument
			// decides the initial state.
			this.collapsed = collapsed;
			return;
		}

		/// <summary>Whether the property is collapsed by default.</summary>
		public bool CollapsedByDefault
		{
			// DebuggerStepThrough makes the debugger step over these accessors.
			[DebuggerStepThrough]
			get
			{
				return collapsed;
			}
			[DebuggerStepThrough]
			set
			{
				collapsed = value;
			}
		}

		#region private fields
		private bool collapsed = true;	// collapse by default.
		#endregion
	}
}
