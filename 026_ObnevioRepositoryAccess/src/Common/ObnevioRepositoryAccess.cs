using System;

namespace Obnevio.RepositoryAccess.Common
{
	[Serializable]
	[Flags]
	//ADO.NET Repository API.
	public enum ObnevioRepositoryAccess
	{
		/// <summary>
		/// None is 0, so HasFlag(None) is always true; test for it with == instead.
		/// </summary>
		None			= 0,
		/// <summary>
		/// Explicit login is allowed from this station.
		/// </summary>
		PasswordAuth	= 1,
		/// <summary>
		/// Windows Authentication login is allowed from this station.
		/// </summary>
		WindowsAuth		= 2,
		/// <summary>
		/// Retrieval access is allowed to anybody from this station.
		/// </summary>
		Retrieval		= 4,
		/// <summary>
		/// Full access is allowed to members of the sysadmin group (and retrieval rights 
		/// are allowed to anyone) from this station.
		/// </summary>
		Full			= 8,
		/// <summary>
		/// All is 1|2|4|8. A new flag must be added here too, or All will not include it.
		/// </summary>
		All				= 15
	}
}
