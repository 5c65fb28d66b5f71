using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using Obnevio.Project;


namespace Obnevio.ComponentModel
{
	/// <summary>
	/// Indicates an object that can provide a toolbar.
	/// </summary>
	public interface IToolbarProvider
	{
		/// <summary>
		/// Returns the toolbars associated with an object.
		/// </summary>
		LfToolbar[] Toolbars { get; }
	}
}
