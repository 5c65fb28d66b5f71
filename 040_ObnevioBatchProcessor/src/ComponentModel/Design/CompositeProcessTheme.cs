using Obnevio.BatchProcessor.Runtime;
using System.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Theme for <see cref="CompositeProcess"/>.
	/// </summary>
	/// <remarks>
	/// <para>Only one instance of this <see cref="Theme"/> exists within the designer for each
	/// <see cref="ChildProcessDisplayMode"/> type specified in <see cref="ThemeId"/>.</para>
	/// <para>To re-use this theme in another class, inherit from this theme and change the ThemeId attribute.</para>
	/// </remarks>
	[ThemeId(typeof(ProcessListDesigner), ChildProcessDisplayMode.Tabbed)]
	public class CompositeProcessTheme : BPTheme
	{
		/// <summary>
		/// Constructs a new <see cref="CompositeProcessTheme"/>.
		/// </summary>
		public CompositeProcessTheme()
		{
		}
	}
}
