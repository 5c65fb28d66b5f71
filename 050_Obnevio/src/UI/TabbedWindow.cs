namespace Obnevio.UI
{
	/// <summary>
	/// Represents a tabbed window.
	/// </summary>
	public class TabbedWindow : BackendItemBase
	{
		/// <summary>
		/// Create a new instance of <see cref="TabbedWindow"/>.
		/// </summary>
		/// <param name="control">The contents of the window.</param>
		public TabbedWindow(System.Windows.Forms.Control control)
			: base(control)
		{
			// Only the single-argument constructor sets m_IsTabbed here; the two-argument overload
			// passes true to the base constructor instead.
			m_IsTabbed = true;
		}

		/// <summary>
		/// Create a new instance of <see cref="TabbedWindow"/>.
		/// </summary>
		/// <param name="ctl">The contents of the window.</param>
		/// <param name="bVisible">Specifies whether the window should be initially visible.</param>
		public TabbedWindow(System.Windows.Forms.Control ctl, bool bVisible) : base(ctl, true, bVisible)
		{
		}

		/// <summary>
		/// Indicates whether this object is tabbed or not.
		/// </summary>
		public override bool IsTabbedDocument {
			// Fixed to true regardless of m_IsTabbed, so a tabbed window always reports itself as
			// a tabbed document.
			get {
				return true;
			}
		}
	}
}
