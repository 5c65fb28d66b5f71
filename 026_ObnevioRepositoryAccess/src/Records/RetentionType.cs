/*
 * Eight retention kinds numbered 0 to 7; Unknown, at zero, is the default.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{
	//
	//	Retention Type
	//
	[Serializable]
	public enum RetentionType
	{
		Unknown = 0,
		Event = 1,
		Time = 2,
		TimeAndEvent = 3,
		Superseded = 4,
		LinkedDisposition = 5,
		Interval = 6,
		IntervalAndEvent = 7
	}
}
