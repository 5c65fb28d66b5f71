/*
 * Bit flags; Common is 1|2|4|8 = 15, excluding CurrentUserRights (16).
 */
using System;

namespace Obnevio.RepositoryAccess
{
	[Flags]
	internal enum LFRightsSections
	{
		None = 0,
		Audit = 1,
		Access = 1 << 1,
		Owner = 1 << 2,
		Group = 1 << 3,
		Common = Audit | Access | Owner | Group,
		CurrentUserRights = 1 << 4
	}
}
