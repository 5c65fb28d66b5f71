using Obnevio.RepositoryAccess.Common;
using MileVia.Security.Principal;
using System;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// An interface for interacting with the <see cref="AccountInfo"/> class.
    /// </summary>
    public interface IAccountInfo : IObnevioObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether the audit mask has been assigned.
        /// </summary>
        bool AuditMaskAssigned { get; set; }

        /// <summary>
        /// Gets or sets the description of the account.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the failure audit mask for the account.
        /// </summary>
        AuditClasses FailureAuditMask { get; set; }

        /// <summary>
        /// Gets or sets a value defining the feature rights for this account.
        /// </summary>
        FeatureRights FeatureRights { get; set; }

        /// <summary>
        /// Gets or sets the flags for the account.
        /// </summary>
        int Flags { get; set; }

        /// <summary>
        /// Gets an array of the Groups this account belongs to.
        /// </summary>
        string[] Groups { get; }

        /// <summary>
        /// Gets the unique integer Id of this account.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the <see cref="LFSecurityIdentifier"/> of this account,
        /// Recommended over <see cref="Sid"/>.
        /// </summary>
        LFSecurityIdentifier LFSid { get; }

        /// <summary>
        /// Gets the list of accounts linked with this account.
        /// </summary>
        ILFSecurityIdentifierCollection LinkedAccounts { get; }

        /// <summary>
        /// Gets or sets the name of this account.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the privileges for this account, recommended instead of setting the <see cref="Flags"/>.
        /// </summary>
        Privileges Privileges { get; set; }

        /// <summary>
        /// Gets or sets whether the account access is read-only or read/write.
        /// </summary>
        bool ReadonlyAccess { get; set; }

        /// <summary>
        /// Gets the security ID (SID) of this account.
        /// </summary>
        SecurityIdentifier Sid { get; }

        /// <summary>
        /// Gets or sets the audit mask that defines successful operations to be logged.
        /// </summary>
        AuditClasses SuccessAuditMask { get; set; }

        /// <summary>
        /// Gets the type of this account node, which indicates whether
        /// this refers to an account that can log in, a group, or just
        /// a SID for successful linking.
        /// </summary>
        TrusteeType TrusteeType { get; }

        /// <summary>
        /// Deletes this account.
        /// </summary>
        void Delete();

        /// <summary>
        /// Gets the basic attributes of the Repository Access Account
        /// </summary>
        /// <returns></returns>
        TrusteeInfo GetTrusteeInfo();

        /// <summary>
        /// Determines whether the current account or group has a failure audit mask.
        /// </summary>
        /// <param name="auditmask">The audit mask.</param>
        /// <returns>
        /// True if the current account or group has a failure audit mask; otherwise false.
        /// </returns>
        bool HasFailureAuditMask(AuditClasses auditmask);

        /// <summary>
        /// Returns whether or not the given audit mask is set on the success audit mask
        /// </summary>
        /// <param name="auditmask"></param>
        /// <returns></returns>
        bool HasSuccessAuditMask(AuditClasses auditmask);

        /// <summary>
        /// Joins this account to the <c>groupName</c> group.
        /// </summary>
        /// <param name="groupName"></param>
        void JoinGroup(string groupName);

        /// <summary>
        /// Leaves all the groups to which this account belongs.
        /// </summary>
        void LeaveAllGroups();

        /// <summary>
        /// Leaves the <c>groupName</c> group.
        /// </summary>
        /// <param name="groupName">The group.</param>
        /// <returns>True if they are leaving one of its groups; otherwise false.</returns>
        bool LeaveGroup(string groupName);

        /// <summary>
        /// Links this account to the given <see cref="IdentityReference"/>.
        /// </summary>
        /// <param name="windowsIdent">The windows account's security identifier.</param>
        void LinkWindowsAccount(IdentityReference windowsIdent);

        /// <summary>
        /// Links the windows account with the specified Windows Identity Reference.
        /// </summary>
        /// <param name="windowsIdent">The windows Identity Reference.</param>
        void LinkWindowsAccount(LFIdentityReference windowsIdent);

        /// <summary>
        /// Reloads the account info.
        /// </summary>
        /// <param name="fields">The account fields to be refreshed.</param>
        /// <param name="keepChanges">If true, current changes to the account info object won't be lost.</param>
        void Refresh(AccountInfo.AccountFields fields, bool keepChanges);

        /// <summary>
        /// Unlinks all the windows accounts.
        /// </summary>
        void UnlinkAllWindowsAccounts();

        /// <summary>
        /// Unlinks the windows account.
        /// </summary>
        /// <param name="windowsIdent">The windows security ident.</param>
        /// <returns>True if it unlinks successfully.</returns>
        bool UnlinkWindowsAccount(IdentityReference windowsIdent);

        /// <summary>
        /// Unlinks the windows account.
        /// </summary>
        /// <param name="windowsIdent">The windows security ident.</param>
        /// <returns>True if it unlinks successfully.</returns>
        bool UnlinkWindowsAccount(LFIdentityReference windowsIdent);
    }
}
