/*
 * Groups one lock's entry id, path, token, type and expiry time.
 */
using System;

namespace Obnevio.RepositoryAccess
{
	internal struct LFLock
	{
		public int EntryId;
		public string LockToken;
		public LFLockType LockType;
		public DateTime Expired;
		public string EntryPath;
	}
}
