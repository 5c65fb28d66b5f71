using System;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing an alternate retention trigger event.
	public interface IAltRetentionEvent
	{
		/// <summary>
		/// All three values are read-only; this interface offers no way to set them.
		/// </summary>
		int EntryId { get; }
		int EventId { get; }
		DateTime TriggerDate { get; }
	}
}
