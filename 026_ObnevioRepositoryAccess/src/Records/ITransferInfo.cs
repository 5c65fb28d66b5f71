/*
 * Describes one transfer within a disposition schedule, with its location, retention months and
 * instructions; Id, Index and Schedule are read-only.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing a transfer.
	public interface ITransferInfo
	{
		string Description { get; set; }
		int Id { get; }
		int Index { get; }
		RetentionInstructions Instructions { get; set; }
		int LocationId { get; set; }
		int RetentionMonths { get; set; }
		IDispositionScheduleInfo Schedule { get; }
	}
}
