using System;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// List the possible statuses of a <see cref="Volume"/>'s indexing.
	/// </summary>
	[Serializable]
	public enum IndexingStatus
	{
		/// <summary>
		/// Indexing on the <see cref="Volume"/> is stopped.
		/// </summary>
		Stopped,

		/// <summary>
		/// No indexing is occurring on the <see cref="Volume"/>.
		/// </summary>
		Idle,

		/// <summary>
		/// Indexing on the <see cref="Volume"/> is actively occurring.
		/// </summary>
		Indexing,

		/// <summary>
		/// Indexing on the <see cref="Volume"/> has been paused.
		/// </summary>
		Paused
	}
}
