using Obnevio.RepositoryAccess;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides functionality for managing a UserAreaInfo object for a user area.
    /// </summary>
    public class UserAreaFactory : IUserAreaFactory
    {
        /// <summary>
        /// Invokes RPC methods to create a new user area in the repository using the user area information specified.
        /// </summary>
        /// <param name="info">The 'IUserAreaInfo' that contains information about the new user area.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns the information about the newly created user area.</returns>
        public IUserAreaInfo Create(IUserAreaInfo info, ISession session)
        {
            // The as cast yields null, not an exception, for an IUserAreaInfo that is not a
            // UserAreaInfo. UserArea.Create then receives null.
            return UserArea.Create(info as UserAreaInfo, session);
        }

        /// <summary>
        /// Invokes RPC methods to create a new user area entry in the repository using the user area information specified.
        /// </summary>
        /// <param name="info">The 'IUserAreaInfo' that contains information about the user area.</param>
        /// <param name="EntryID">The ID of the entry to create.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns the information about the newly created user area entry.</returns>
        public IUserAreaEntryInfo CreateUserAreaEntryInfo(IUserAreaInfo info, int EntryID, ISession session)
        {
            // Same as-cast rule. A foreign IUserAreaInfo implementation reaches UserArea as null.
            return UserArea.CreateUserAreaEntryInfo(info as UserAreaInfo, EntryID, session);
        }

        /// <summary>
        /// Deletes a user area from the repository.
        /// </summary>
        /// <param name="userAreaId">UserArea Id to delete.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void Delete(int userAreaId, ISession session)
        {
            // Delete by Id. The Id is forwarded unchanged.
            UserArea.Delete(userAreaId, session);
        }

        /// <summary>
        /// Deletes a user area from the repository.
        /// </summary>
        /// <param name="userAreaName">The name of the user area to delete.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void Delete(string userAreaName, ISession session)
        {
            // Delete by name. Per the GetInfo docs, names may carry an organization prefix.
            UserArea.Delete(userAreaName, session);
        }

        /// <summary>
        /// Enumerates user areas.
        /// </summary>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns an enumeration of IUserAreaInfoReader</returns>
        public IUserAreaInfoReader EnumAll(ISession session)
        {
            // Enumerates with no SID or option filter.
            return UserArea.EnumAll(session);
        }

        /// <summary>
        /// Enumerates user areas that the session user has sufficient permission to enumerate.
        /// </summary>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <param name="sid">The sid of the user.</param>
        /// <returns>Returns an enumeration of IUserAreaInfoReader</returns>
        public IUserAreaInfoReader EnumAll(LFSecurityIdentifier sid, ISession session)
        {
            // LF SID form of the filtered enumeration.
            return UserArea.EnumAll(sid, session);
        }

        /// <summary>
        /// Enumerates user areas that the session user has sufficient permission to enumerate.
        /// </summary>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <param name="sid">The sid of the user.</param>
        /// <returns>Returns an enumeration of IUserAreaInfoReader</returns>
        public IUserAreaInfoReader EnumAll(System.Security.Principal.SecurityIdentifier sid, ISession session)
        {
            // Framework SID form of the filtered enumeration.
            return UserArea.EnumAll(sid, session);
        }

        /// <summary>
        /// Enumerates user areas.
        /// </summary>
        /// <param name="options">The type of enumeration to perform.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns an enumeration of IUserAreaInfoReader</returns>
        public IUserAreaInfoReader EnumAll(UserArea.EnumAreaOption options, ISession session)
        {
            // The option value is forwarded to UserArea.EnumAll, which decides the kind of
            // enumeration.
            return UserArea.EnumAll(options, session);
        }

        /// <summary>
        /// Gets an UserAreaInfo object for a user area.
        /// </summary>
        /// <param name="userAreaId">The user area Id.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns an IUserAreaInfo object with the user area information.</returns>
        public IUserAreaInfo GetInfo(int userAreaId, ISession session)
        {
            // Lookup by Id.
            return UserArea.GetInfo(userAreaId, session);
        }

        /// <summary>
        /// Gets an UserAreaInfo object for a user area.
        /// </summary>
        /// <param name="userAreaName">The full name of the user area(domain organization\user area, or user area).</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns an IUserAreaInfo object with the user area information.</returns>
        public IUserAreaInfo GetInfo(string userAreaName, ISession session)
        {
            return UserArea.GetInfo(userAreaName, session);
        }

        /// <summary>
        /// Gets an UserAreaInfo object for a user area.
        /// </summary>
        /// <param name="userAreaName">The full name of the user area(domain organization\user area, or user area).</param>
        /// <param name="sid">The sid of the user.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns an IUserAreaInfo object with the user area information.</returns>
        public IUserAreaInfo GetInfo(string userAreaName, LFSecurityIdentifier sid, ISession session)
        {
            // The name lookup is scoped to the given LF SID.
            return UserArea.GetInfo(userAreaName, sid, session);
        }

        /// <summary>
        /// Gets user area entry information.
        /// </summary>
        /// <param name="info">Information about the user area.</param>
        /// <param name="EntryID">The ID of the entry to retrieve.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>Returns user area entry information.</returns>
        public IUserAreaEntryInfo GetUserAreaEntryInfo(IUserAreaInfo info, int EntryID, ISession session)
        {
            // Same as-cast rule as Create. A non-UserAreaInfo argument arrives as null.
            return UserArea.GetUserAreaEntryInfo(info as UserAreaInfo, EntryID, session);
        }

        /// <summary>
        /// Invokes RPC methods to update an existing user area in the repository using the 'UserAreaInfo' specified.
        /// </summary>
        /// <param name="userAreaId">The Id of the user area to update.</param>
        /// <param name="info">The 'IUserAreaInfo' that contains the new information about the the user area.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void Update(int userAreaId, IUserAreaInfo info, ISession session)
        {
            // Same as-cast rule. A non-UserAreaInfo info is forwarded as null together with the
            // Id.
            UserArea.Update(userAreaId, info as UserAreaInfo, session);
        }
    }
}
