/*
 * Internal lock kinds numbered 1 to 4; zero has no member.
 */
namespace Obnevio.RepositoryAccess
{
	internal enum LFLockType
	{
		LOCK_TYPE_WRITE = 1,
		LOCK_TYPE_CONSISTENT_READ = 2,
		LOCK_TYPE_WRITE_WITH_CHECK = 3,
		LOCK_TYPE_READ_WITH_CHECK = 4
	}
}
