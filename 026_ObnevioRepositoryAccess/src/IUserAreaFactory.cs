using System.Security.Principal;
using MileVia.Data.Serialization;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Every member takes the ISession to run on. Lookup and delete come in id and name forms, and
	/// only GetInfo and EnumAll also take a user's security identifier.
	/// </summary>
	public interface IUserAreaFactory
	{
		/// <summary>
		/// Used to create a new user area or change the metadata of a user area entry.
		/// </summary>
		/// <param name="info">	A UserAreaInfo object containing information about the new user area.
		/// 					One should either call the EntryPropertyInfo.Create()/UserAreaInfo.Create functions
		/// 					or use EntryPropertyFactory.GetInfo/UserAreaFactory.GetInfo to create the UserAreaInfo object and pass it in. 
		///						</param>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A UserAreaInfo object.</returns>
		/// <seealso cref="IUserAreaInfo"/>
		IUserAreaInfo Create(IUserAreaInfo info, ISession session);


		/// <summary>
		/// Used to modify an existing user area.
		/// </summary>
		/// <param name="userAreaId">The unique identifier of the user area to be modified.</param>
		/// <param name="info">	A UserAreaInfo object containing the new user area settings.
		/// 					One should either call the EntryPropertyInfo.Create()/UserAreaInfo.Create functions
		/// 					or use EntryPropertyFactory.GetInfo/UserAreaFactory.GetInfo to create the UserAreaInfo object and pass it in. 
		///						</param>
		/// <param name="session">A connection to the repository.</param>
		/// <seealso cref="IUserAreaInfo"/>
		void Update(int userAreaId, IUserAreaInfo info, ISession session);

		/// <summary>
		/// Deletes the specified user area.
		/// </summary>
		/// <param name="userAreaId">The unique identifier of user area to delete.</param>
		/// <param name="session">A connection to the repository.</param>
		void Delete(int userAreaId, ISession session);
		
		/// <summary>
		/// Deletes the specified user area.
		/// </summary>
		/// <param name="userAreaName">The name of user area to delete.</param>
		/// <param name="session">A connection to the repository.</param>
		void Delete(string userAreaName, ISession session);
		
		/// <summary>
		/// Gets metadata about the specified user area.
		/// </summary>
		/// <param name="userAreaId">The unique identifier of the user area.</param>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A UserAreaInfo object.</returns>
		IUserAreaInfo GetInfo(int userAreaId, ISession session);
		
		/// <summary>
		/// Gets metadata about the specified user area.
		/// </summary>
		/// <param name="userAreaName">The name of the user area.</param>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A UserAreaInfo object.</returns>
		IUserAreaInfo GetInfo(string userAreaName, ISession session);
		
		/// <summary>
		/// Gets metadata about the specified user area.
		/// </summary>
		/// <param name="userAreaName">The name of the user area.</param>
		/// <param name="sid">The security identifier of the user.</param>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A UserAreaInfo object.</returns>
		IUserAreaInfo GetInfo(string userAreaName, LFSecurityIdentifier sid, ISession session);


		/// <summary>
		/// Gets metadata about a range of user areas.
		/// </summary>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A reader for obtaining the specified user areas</returns>
		IUserAreaInfoReader EnumAll(ISession session);
		
		/// <summary>
		/// Gets metadata about the specified user areas accessible by the 
		/// specified user.
		/// </summary>
		/// <param name="sid">The security identifier of the user.</param>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A reader for obtaining the specified user area.</returns>
		IUserAreaInfoReader EnumAll(LFSecurityIdentifier sid, ISession session);
		
		/// <summary>
		/// Gets metadata about the specified user areas accessible by the 
		/// specified user.
		/// </summary>
		/// <param name="sid">The security identifier of the user.</param>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A reader for obtaining the specified user area.</returns>
		IUserAreaInfoReader EnumAll(SecurityIdentifier sid, ISession session);
		
		/// <summary>
		/// Gets metadata about the specified user areas.
		/// </summary>
		/// <param name="session">A connection to the repository.</param>
		/// <returns>A reader for obtaining the specified user area.</returns>
		IUserAreaInfoReader EnumAll(UserArea.EnumAreaOption options, ISession session);

		/// <summary>
		/// Takes the area's IUserAreaInfo rather than its id, so get the area first with GetInfo,
		/// then build entry info for EntryID inside it.
		/// </summary>
		IUserAreaEntryInfo CreateUserAreaEntryInfo(IUserAreaInfo info, int EntryID, ISession session);

		/// <summary>
		/// Same arguments as CreateUserAreaEntryInfo, used to read the info of an entry in the
		/// given area.
		/// </summary>
		IUserAreaEntryInfo GetUserAreaEntryInfo(IUserAreaInfo info, int EntryID, ISession session);

	}
}
