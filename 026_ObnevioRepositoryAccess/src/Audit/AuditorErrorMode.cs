using System;

namespace Obnevio.RepositoryAccess.Audit
{
	/// <summary>
	/// NoAction is 0, so an unset mode reads as NoAction; LockDown is the only other defined value.
	/// </summary>
	[Serializable]
	public enum AuditorErrorMode
	{
		/// <summary>
		/// No action. The operation will eventually succeed if the error was caused
		/// by a busy server. The operation will fail if the database timed out or 
		/// something else is wrong with the database.
		/// </summary>
		NoAction = 0,

		/// <summary>
		/// The operation will fail. The repository will begin rejecting requests to
		/// create, delete, or modify entries (but will allow read-only requests).
		/// </summary>
		LockDown = 1
	};
}
