/*
 * Names months with values 1 to 12, as DateTime.Month returns them; zero, the default, names no
 * month.
 */
using System;

namespace Obnevio.RepositoryAccess.Common
{
	//
	// Used by the .NET/ActiveX API.
	//
	[Serializable]
	public enum MonthOfYear
	{
		January = 1,
		February = 2,
		March = 3,
		April = 4,
		May = 5,
		June = 6,
		July = 7,
		August = 8,
		September = 9,
		October = 10,
		November = 11,
		December = 12
	}
}
