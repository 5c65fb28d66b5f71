/*
 * Declares the name-change delegate and a backend item interface that adds a read-only string Key.
 */
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.UI
{
    public delegate void NameChangedEventHandler(object sender, NameChangedEventArgs e);

	public interface IBackendItemWithKey : IBackendItem
	{
		string Key { get; }
	}
}
