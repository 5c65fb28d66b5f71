/*
 * Exposes the account operations of the static Account class through the IAccountFactory instance
 * interface. Every method forwards its arguments and the caller's ISession unchanged to the
 * Account overload of the same name, and returns what Account returns. The class has no fields, so
 * any state lives behind Account and the session, and one instance can be shared. Where the
 * interface takes IAccountInfo or IAccountReference, the method first casts to the concrete
 * AccountInfo or AccountReference. An argument of any other implementation therefore fails with
 * InvalidCastException before Account runs, while null passes the cast and reaches Account as
 * null.
 */
namespace Obnevio.RepositoryAccess
{
    using System.Collections;
    using System.Collections.Generic;
    using System.DirectoryServices.AccountManagement;
    using System.Runtime.CompilerServices;
    using System.Security.Principal;
    using System.ServiceModel;
    using Obnevio.RepositoryAccess.Service;
    using MileVia.Security.Principal;

    public class AccountFactory : IAccountFactory
    {
        /// <inheritdoc/>
        public IAccountInfo Create(IAccountInfo info, bool autoRename, ISession session)
        {
            // Only a concrete AccountInfo survives the cast. The IAccountInfo returned is whatever
            // Account.Create returns, and autoRename is not looked at here.
            return Account.Create((AccountInfo)info, autoRename, session);
        }

        /// <inheritdoc/>
        public void Update(int accountId, IAccountInfo info, ISession session)
        {
            // The same cast rule applies as in Create. Nothing is returned, so a failed update can
            // only show up as an exception from Account.Update.
            Account.Update(accountId, (AccountInfo)info, session);
        }

        /// <inheritdoc/>
        public void Update(LFSecurityIdentifier accountSid, IAccountInfo info, ISession session)
        {
            // Targets the account by its LFSecurityIdentifier instead of its numeric id, and goes
            // through the same AccountInfo cast.
            Account.Update(accountSid, (AccountInfo)info, session);
        }

        /// <inheritdoc/>
        public void Delete(int accountId, ISession session)
        {
            // The three Delete overloads differ only in the key they pass (numeric id, SID or
            // name). The compiler picks the matching Account.Delete from the argument's static
            // type.
            Account.Delete(accountId, session);
        }

        /// <inheritdoc/>
        public void Delete(LFSecurityIdentifier accountSid, ISession session)
        {
            Account.Delete(accountSid, session);
        }

        /// <inheritdoc/>
        public void Delete(string accountName, ISession session)
        {
            Account.Delete(accountName, session);
        }

        /// <inheritdoc/>
        public IAccountInfo GetInfo(int accountId, ISession session)
        {
            // Passes no AccountFields, so which fields come back is left to Account.GetInfo.
            return Account.GetInfo(accountId, session);
        }

        /// <inheritdoc/>
        public IAccountInfo GetInfo(int accountId, AccountInfo.AccountFields fields, ISession session)
        {
            // The fields value goes through unchanged, so the caller picks which AccountFields
            // Account is asked for.
            return Account.GetInfo(accountId, fields, session);
        }

        /// <inheritdoc/>
        public IAccountInfo GetInfo(LFSecurityIdentifier accountSid, ISession session)
        {
            return Account.GetInfo(accountSid, session);
        }

        /// <inheritdoc/>
        public IAccountInfo GetInfo(SecurityIdentifier accountSid, ISession session)
        {
            // Takes the framework's SecurityIdentifier rather than LFSecurityIdentifier. No
            // conversion happens here, because Account has a matching overload.
            return Account.GetInfo(accountSid, session);
        }

        /// <inheritdoc/>
        public IAccountInfo GetInfo(LFSecurityIdentifier accountSid, AccountInfo.AccountFields fields, ISession session)
        {
            return Account.GetInfo(accountSid, fields, session);
        }

        /// <inheritdoc/>
        public IAccountInfo GetInfo(string accountName, ISession session)
        {
            return Account.GetInfo(accountName, session);
        }

        /// <inheritdoc/>
        public IAccountInfo GetInfo(string accountName, AccountInfo.AccountFields fields, ISession session)
        {
            return Account.GetInfo(accountName, fields, session);
        }

        /// <inheritdoc/>
        public void AddMembersToGroup(IAccountReference groupAcct, IEnumerable<string> newMembers, ISession session)
        {
            // newMembers is not enumerated here, so a deferred query is evaluated only when
            // Account reads it. groupAcct must be a concrete AccountReference or the cast throws.
            Account.AddMembersToGroup((AccountReference)groupAcct, newMembers, session);
        }

        /// <inheritdoc/>
        public void AddMembersToGroup(string groupName, IEnumerable<string> newMembers, ISession session)
        {
            Account.AddMembersToGroup(groupName, newMembers, session);
        }

        /// <inheritdoc/>
        public void RemoveMembersFromGroup(IAccountReference groupAcct, IEnumerable<string> oldMembers, ISession session)
        {
            // Mirrors AddMembersToGroup: the same cast on groupAcct, and oldMembers goes through
            // without being enumerated.
            Account.RemoveMembersFromGroup((AccountReference)groupAcct, oldMembers, session);
        }

        /// <inheritdoc/>
        public void RemoveMembersFromGroup(string groupName, IEnumerable<string> oldMembers, ISession session)
        {
            Account.RemoveMembersFromGroup(groupName, oldMembers, session);
        }

        /// <inheritdoc/>
        public IAccountReferenceReader EnumGroupMembers(int groupId, ISession session)
        {
            // The reader comes straight from Account. The factory neither reads it nor disposes
            // it, so any cleanup rests with the caller.
            return Account.EnumGroupMembers(groupId, session);
        }

        /// <inheritdoc/>
        public IAccountReferenceReader EnumGroupMembers(string groupName, ISession session)
        {
            return Account.EnumGroupMembers(groupName, session);
        }

        /// <inheritdoc/>
        public IAccountReferenceReader EnumGroupMembers(IAccountReference groupAcct, ISession session)
        {
            // Casts groupAcct to AccountReference before asking Account for the members.
            return Account.EnumGroupMembers((AccountReference)groupAcct, session);
        }

        /// <inheritdoc/>
        public IAccountInfoReader EnumAll(ISession session, string name = null, int offset = 0, int limit = -1, SortDirection order = SortDirection.Ascending)
        {
            // C# takes default argument values from the compile-time type at the call site.
            // Callers holding an IAccountFactory get the interface's defaults, and only callers
            // typed as AccountFactory get name null, offset 0, limit -1 and Ascending.
            return Account.EnumAll(session, name, offset, limit, order);
        }

        /// <inheritdoc/>
        public IAccountInfoReader EnumAll(AccountInfo.AccountFields fields, string name, int offset, int limit, SortDirection order, ISession session)
        {
            // In this overload every argument is required and session comes last, whereas in the
            // defaulted overload session comes first.
            return Account.EnumAll(fields, name, offset, limit, order, session);
        }

        /// <inheritdoc/>
        public IAccountInfoReader EnumUsers(ISession session, string name = null, int offset = 0, int limit = -1, SortDirection order = SortDirection.Ascending)
        {
            // Works like EnumAll but calls Account.EnumUsers; the same default-value rule applies.
            return Account.EnumUsers(session, name, offset, limit, order);
        }

        /// <inheritdoc/>
        public IAccountInfoReader EnumUsers(AccountInfo.AccountFields fields, string name, int offset, int limit, SortDirection order, ISession session)
        {
            return Account.EnumUsers(fields, name, offset, limit, order, session);
        }

        /// <inheritdoc/>
        public IAccountInfoReader EnumGroups(ISession session, string name = null, int offset = 0, int limit = -1, SortDirection order = SortDirection.Ascending)
        {
            // Works like EnumAll but calls Account.EnumGroups; offset and limit go through
            // unchecked.
            return Account.EnumGroups(session, name, offset, limit, order);
        }

        /// <inheritdoc/>
        public IAccountInfoReader EnumGroups(AccountInfo.AccountFields fields, string name, int offset, int limit, SortDirection order, ISession session)
        {
            return Account.EnumGroups(fields, name, offset, limit, order, session);
        }
    }
}
