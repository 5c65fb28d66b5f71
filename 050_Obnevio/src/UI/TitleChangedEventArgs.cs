using System;

namespace Obnevio.UI
{
	/// <summary>
	/// Provides values for the TitleChanged event.
	/// </summary>
	public class TitleChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Both titles are captured once at construction and exposed read-only, so handlers see a
		/// fixed before/after pair.
		/// </summary>
		private string oldTitle;
		private string newTitle;

		/// <summary>
		/// Instantiates a new instance of a TitleChangedEventArgs object.
		/// </summary>
		/// <param name="oldTitle">The old title of the item.</param>
		/// <param name="newTitle">The new title of the item.</param>
		public TitleChangedEventArgs(string oldTitle, string newTitle)
		{
			// Either title may be null; no check is made here.
			this.oldTitle = oldTitle;
			this.newTitle = newTitle;
		}

		/// <summary>
		/// Gets the old title of the item.
		/// </summary>
		public string OldTitle
		{
			get { return oldTitle; }
		}

		/// <summary>
		/// Gets the new title of the item.
		/// </summary>
		public string NewTitle
		{
			get { return newTitle; }
		}
	}
}
