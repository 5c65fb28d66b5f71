using System;

namespace Obnevio.UI
{
	/// <summary>
	/// Provides values for the DescriptionChanged event.
	/// </summary>
	public class DescriptionChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Both descriptions are stored once and exposed read-only, so the old and new values
		/// cannot change after the event is raised.
		/// </summary>
		private string oldDescription;
		private string newDescription;

		/// <summary>
		/// Instantiates a new instance of a DescriptionChangedEventArgs object.
		/// </summary>
		/// <param name="oldDescription">The old description of the item.</param>
		/// <param name="newDescription">The new description of the item.</param>
		public DescriptionChangedEventArgs(string oldDescription, string newDescription)
		{
			// Either description may be null; no check is made here.
			this.oldDescription = oldDescription;
			this.newDescription = newDescription;
		}

		/// <summary>
		/// Gets the old description of the item.
		/// </summary>
		public string OldDescription
		{
			get { return oldDescription; }
		}

		/// <summary>
		/// Gets the new description of the item.
		/// </summary>
		public string NewDescription
		{
			get { return newDescription; }
		}
	}
}
