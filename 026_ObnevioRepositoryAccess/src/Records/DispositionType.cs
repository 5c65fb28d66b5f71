/*
 * Values start at 1, so a default-initialised DispositionType matches no member.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{
	[Serializable]
	public enum DispositionType
	{
		Accession	= 1,
		Destroy		= 2,
		None		= 3
	}
}
