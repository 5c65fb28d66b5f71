using System;
using System.Collections.Generic;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Defines an interface that represents a Repository Access Manager user account.
    /// </summary>
    public interface IUser
    {
        /// <summary>
        /// Gets or sets the provider of the user account.
        /// </summary>
        IUserProvider Provider { get; set; }

        /// <summary>
        /// The Id of the user account.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets or sets the name of the user account as it will be displayed.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the logon id of the user account.
        /// </summary>
        string LogOnName { get; }

        /// <summary>
        /// Gets or sets the first name of the user account.
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name of the user account.
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// Gets or sets the email address of the user account.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Gets whether the user account is a group account.
        /// </summary>
        bool IsGroup { get; }

        /// <summary>
        /// Gets the user's group memberships (not including the Id of the EveryOne group).
        /// </summary>
        ICollection<Guid> Groups { get; }

        /// <summary>
        /// Gets the user's group memberships (does not include the user's membership in the Everyone-Id group).
        /// </summary>
        ICollection<Guid> GroupMembers { get; }

        /// <summary>
        /// Gets or sets the name of the user, including the provider prefix.
        /// </summary>
        string QualifiedName { get; set; }

        /// <summary>
        /// Gets or sets the custom user folder for this user.
        /// </summary>
        string UserFolder { get; set; }
    }

    /// <summary>
    /// Allows for the enumeration of the different mechanisms by which updated values for user properties can be resolved.
    /// </summary>
    /// <remarks>A user account can only be resolved if all defining properties are identical.</remarks>
    [Flags]
    public enum UserPropertyChanges
    {
        /// <summary>
        /// Specifies no properties are to be changed.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Specifies that the logon name has been changed.
        /// </summary>
        LogonName = 0x1,
        /// <summary>
        /// Specifies the display name has been changed.
        /// </summary>
        DisplayName = 0x2,
        /// <summary>
        /// Specifies that the Id has been changed.
        /// </summary>
        Id = 0x4,
        /// <summary>
        /// Specifies that the first name has been changed.
        /// </summary>
        FirstName = 0x8,
        /// <summary>
        /// Specifies that the last name has been changed.
        /// </summary>
        LastName = 0x10,
        /// <summary>
        /// Specifies that the email address has been changed.
        /// </summary>
        Email = 0x20,
        /// <summary>
        /// Indicates that the user folder has been changed.
        /// </summary>
        UserFolder = 0x40
    }

    /// <summary>
    /// Defines an interface that allows mirroring the Repository Access Manager user account data structure for client-side manipulation.
    /// </summary>
    public interface IUserProvider
    {
        /// <summary>
        /// Gets a collection of user accounts from the <see cref="IUserProvider"/>.
        /// </summary>
        [Obsolete]
        ICollection<IUser> Users { get; }

        /// <summary>
        /// Gets the name of the <see cref="IUserProvider"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the prefix of the <see cref="IUserProvider"/>.
        /// </summary>
        string Prefix { get; }

        /// <summary>
        /// Gets the computer-prefixed name of the <see cref="IUserProvider"/> object.
        /// </summary>
        string QualifiedName { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IUserProvider"/> implementation accepts and records user updates.
        /// </summary>
        [Obsolete]
        UserPropertyChanges SupportsPropertyUpdate { get; }

        /// <summary>
        /// Attempts to lookup a user account by Id.
        /// </summary>
        /// <param name="userId">The desired user Id.</param>
        /// <param name="user">The user account.</param>
        /// <returns></returns>
        bool TryGetUserById(Guid userId, out IUser user);

        /// <summary>
        /// Attempts to lookup a user account by logon id.
        /// </summary>
        /// <param name="logOnName">The desired user account's logon id.</param>
        /// <param name="user">The user account.</param>
        /// <returns></returns>
        bool TryGetUserByLogOnName(string logOnName, out IUser user);

        /// <summary>
        /// Attempts to return a user account by display name.
        /// </summary>
        /// <param name="displayName">The desired user account's display name.</param>
        /// <param name="user">The user account.</param>
        /// <returns></returns>
        bool TryGetUserByDisplayName(string displayName, out IUser user);

        /// <summary>
        /// Attempts to look up a user by qualified name, Gen4 group, or encoded XML.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        bool TryGetUserFromString(string data, out IUser user);

        /// <summary>
        /// Clears any cached users.
        /// </summary>
        void Clear();

        /// <summary>
        /// Updates the user account associated with the <paramref name="userId"/> guid as specified in the provided 
        /// collection of the specified values. 
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="changes"></param>
        [Obsolete]
        void ApplyChanges(Guid userId, Dictionary<UserPropertyChanges, string> changes);
    }

    /// <summary>
    /// Defines an interface that allows for the creation of <see cref="IUserProvider"/> objects.
    /// </summary>
    public interface IUserProviderFactory
    {
        /// <summary>
        /// Gets a collection of <see cref="IUserProvider"/> objects.
        /// </summary>
	    IEnumerable<IUserProvider> Providers { get; }
    }
}
