using System;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents the type of indexing performed on a <see cref="Volume"/> or by the <see cref="Volume.Index"/> function.
	/// </summary>
	[Serializable]
	public enum IndexOption
	{
		/// <summary>
		/// Stop indexing on the <see cref="Volume"/>.
		/// </summary>
		None,
		/// <summary>
		/// Rebuild the existing full-text index on the <see cref="Volume"/>.
		/// </summary>
		Reindex,
		/// <summary>
		/// Index all un-indexed entries on the <see cref="Volume"/>.
		/// </summary>
		IndexAll
	}
}
