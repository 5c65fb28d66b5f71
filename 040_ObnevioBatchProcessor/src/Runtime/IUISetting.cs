namespace Obnevio.BatchProcessor.Runtime
{
	using System.Windows.Forms;

	/// <summary>
	/// The IUISetting interface is the basic interface for UI setting objects
	/// </summary>
	/// <remarks>
	/// <para>
	/// Generally adapter designers should derive their UI setting from one of the existing UI setting 
	/// classes such as <see cref="T:Obnevio.BatchProcessor.Runtime.BinaryUISetting"/>.
	/// </para>
	/// </remarks>
	/// <seealso cref="Obnevio.BatchProcessor"/>
	public interface IUISetting
	{
		/// <summary>
		/// Returns a unique key that identifies the UI setting.
		/// </summary>
		string Key {get;}
		
		/// <summary>
		/// Gets or sets the UI setting's value as an object.
		/// </summary>
		object Value {get; set;}
	}
}
