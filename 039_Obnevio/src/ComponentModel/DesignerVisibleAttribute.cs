using System;

namespace Obnevio.ComponentModel
{
	/// <summary>
	/// Attribute indicating whether or not a given property can be removed from a property list.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DesignerVisibleAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new default instance of <c>DesignerVisibleAttribute</c>.
		/// </summary>
		public DesignerVisibleAttribute() : this (false)
		{
		}

		/// <summary>
		/// Initializes a new instance of <c>DesignerVisibleAttribute</c>.
		/// </summary>
		/// <param name="visible">Whether or not this property should be selectable.</param>
		public DesignerVisibleAttribute(bool visible)
		{
			// The parameterless constructor passes false, so a bare [DesignerVisible] marks the
			// target as not visible.
			this.visible = visible;
		}

		/// <summary>
		/// Whether or not visible.
		/// </summary>
		public virtual bool Visible
		{
			// Virtual so subclasses can compute visibility; SetVisibleInternal lets them change
			// the stored value after construction.
			get { return visible; }
		}

		#region protected members
		/// <summary>Sets whether or not this property is visible.</summary>
		/// <param name="visible">boolean indicating whether or not this property is
		/// visible.</param>
		protected void SetVisibleInternal(bool visible)
		{
			this.visible = visible;
			return;
		}
		#endregion

		#region private fields
		private bool visible = false;
		#endregion
	}
}
