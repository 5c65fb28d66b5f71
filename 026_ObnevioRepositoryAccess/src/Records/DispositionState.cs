/*
 * Seven disposition states numbered 0 to 6; Open, at zero, is the default.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{
	//
	//	Disposition State
	//
	[Serializable]
	public enum DispositionState
	{
		Open			= 0,
		Closed			= 1,
		InRetention		= 2,
		Transferred		= 3,
		Eligible		= 4,
		Partial			= 5,
		Final			= 6
	}
}
