namespace Obnevio.UI
{
	/// <summary>
	/// Represents a standard tool window.
	/// </summary>
	public class ToolWindow : BackendItemBase
	{
		/// <summary>
		/// Create a new instance of <see cref="ToolWindow"/>.
		/// </summary>
		/// <param name="control">The contents of the window.</param>
		public ToolWindow(System.Windows.Forms.Control control)
			: base(control)
		{
			// Only this constructor sets m_IsTabbed directly; the overload passes false to the
			// base constructor instead.
			m_IsTabbed = false;
		}

		/// <summary>
		/// Create a new instance of a <see cref="ToolWindow"/>.
		/// </summary>
		/// <param name="control">The contents of the window.</param>
		/// <param name="bVisible">Specifies whether the window should be initially visible.</param>
		public ToolWindow(System.Windows.Forms.Control control, bool bVisible)
			: base(control, false, bVisible)
		{
		}

		/// <summary>
		/// Indicates whether this object is tabbed or not.
		/// </summary>
		public override bool IsTabbedDocument {
			// Fixed to false regardless of m_IsTabbed, so a tool window never reports itself as a
			// tabbed document.
			get {
				return false;
			}
		}
	}
}
