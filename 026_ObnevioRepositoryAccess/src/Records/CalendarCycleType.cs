using System;

namespace Obnevio.RepositoryAccess.Records
{
	/// <summary>
	/// Annual is 0, so a default-constructed value is Annual.
	/// </summary>
	[Serializable]
	public enum CalendarCycleType
	{
		Annual	= 0,
		Weekly	= 1,
		// Other name of Annual, as older code names it.
		Yearly	= Annual
	}
}
