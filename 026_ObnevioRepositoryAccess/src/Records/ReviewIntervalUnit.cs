/*
 * Units for review intervals; NotApplicable, at zero, is the default value.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{

	//
	//	ReviewIntervalUnit
	//
	[Serializable]
	public enum ReviewIntervalUnit
	{
		NotApplicable = 0,
		Day = 1,
		Month = 2
	}
}
