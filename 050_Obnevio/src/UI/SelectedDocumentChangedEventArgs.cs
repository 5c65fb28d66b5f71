using System;

namespace Obnevio.UI
{
	/// <summary>
	/// Provides values for the SelectedDocumentChanged event.
	/// </summary>
	public class SelectedDocumentChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as given, which may be null when no document is selected.
		/// </summary>
		private IBackendItem selectedItem;

		/// <summary>
		/// Instantiates a new instance of a SelectedDocumentChangedEventArgs object.
		/// </summary>
		/// <param name="selectedItem">The item which is currently selected.</param>
		public SelectedDocumentChangedEventArgs(IBackendItem selectedItem)
		{
			// No null check is made, so handlers must allow for a null selection.
			this.selectedItem = selectedItem;
		}

		/// <summary>
		/// Gets the item which is currently selected.
		/// </summary>
		public IBackendItem SelectedItem
		{
			get
			{
				return this.selectedItem;
			}
		}
	}
}
