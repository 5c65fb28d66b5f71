using System;
using System.Collections.Generic;
using System.Linq;

using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides functionality for managing Trustees in the repository.
    /// </summary>
    public class TrusteeFactory : ITrusteeFactory
    {
        /// <summary>
        /// Get trustee information.
        /// </summary>
        /// <param name="trusteeId">Trustee Id of the trust to retrieve information for.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(int trusteeId, ISession session)
        {
            // The Id overload without fields leaves the choice of fields to Trustee.GetInfo.
            return Trustee.GetInfo(trusteeId, session);
        }

        /// <summary>
        /// Get trustee information.
        /// </summary>
        /// <param name="trusteeId">Trustee Id of the trust to retrieve information for.</param>
        /// <param name="fields">The fields to retrieve.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(int trusteeId, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            // The fields value is forwarded as given, to limit which trustee data is retrieved.
            return Trustee.GetInfo(trusteeId, fields, session);
        }

        /// <summary>
        /// Get trustee properties based on the trustee name. Accepted name formats are 'domain\account', 'account', 'group@domain', and 'group'.
        /// </summary>
        /// <param name="trusteeName">Trustee name of the trustee to retrieve information for.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(string trusteeName, ISession session)
        {
            // Per the summary, accepted name forms are domain\account, account, group@domain and
            // group. No parsing happens here.
            return Trustee.GetInfo(trusteeName, session);
        }

        /// <summary>
        /// Get trustee properties based on the trustee name. Accepted name formats are 'domain\account', 'account', 'group@domain', and 'group'.
        /// </summary>
        /// <param name="trusteeName">Trustee name of the trust to retrieve information for.</param>
        /// <param name="fields">The fields to retrieve.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(string trusteeName, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            // Name lookup with an explicit fields selection.
            return Trustee.GetInfo(trusteeName, fields, session);
        }

        /// <summary>
        /// Get trustee properties based on the trustee name for an account in an organization.
        /// </summary>
        /// <param name="lfdsTrusteeName">Trustee name of the trustee to retrieve information for.</param>
        /// <param name="organization">Organization to which the trustee name belongs.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(string lfdsTrusteeName, string organization, ISession session)
        {
            // Name and organization go as two separate strings. The overload is chosen by
            // parameter count, so the argument order matters.
            return Trustee.GetInfo(lfdsTrusteeName, organization, session);
        }

        /// <summary>
        /// Get trustee properties based on the trustee name of an organization account.
        /// </summary>
        /// <param name="lfdsTrusteeName">Trustee name of the trustee to retrieve information for.</param>
        /// <param name="organization">Organization to which the trustee name belongs.</param>
        /// <param name="fields">The fields to retrieve.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(string lfdsTrusteeName, string organization, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            // Same as above, with a fields selection added.
            return Trustee.GetInfo(lfdsTrusteeName, organization, fields, session);
        }

        /// <summary>
        /// Get trustee properties based on the identity reference.
        /// </summary>
        /// <param name="ident">Identity reference of the trustee to retrieve information for.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(LFIdentityReference ident, ISession session)
        {
            // LFIdentityReference overload. It differs from the next one only by the type from
            // MileVia.Security.Principal.
            return Trustee.GetInfo(ident, session);
        }


        /// <summary>
        /// Get trustee properties based on the identity reference.
        /// </summary>
        /// <param name="ident">Identity reference of the trustee to retrieve information for.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(System.Security.Principal.IdentityReference ident, ISession session)
        {
            // Takes the framework IdentityReference. The fully qualified type keeps it apart from
            // LFIdentityReference.
            return Trustee.GetInfo(ident, session);
        }

        /// <summary>
        /// Get trustee properties based on the identity reference.
        /// </summary>
        /// <param name="ident">Identity reference of the trustee to retrieve information for.</param>
        /// <param name="fields">The fields to retrieve.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(LFIdentityReference ident, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            // Identity lookup with a fields selection.
            return Trustee.GetInfo(ident, fields, session);
        }

        /// <summary>
        /// Get trustee properties based on the security identifier.
        /// </summary>
        /// <param name="sid">Security identifier of the trustee to retrieve information for.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(LFSecurityIdentifier sid, ISession session)
        {
            // LF SID lookup.
            return Trustee.GetInfo(sid, session);
        }

        /// <summary>
        /// Get trustee properties based on the security identifier.
        /// </summary>
        /// <param name="sid">Security identifier of the trustee to retrieve information for.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(System.Security.Principal.SecurityIdentifier sid, ISession session)
        {
            // Lookup with the framework SecurityIdentifier.
            return Trustee.GetInfo(sid, session);
        }


        /// <summary>
        /// Get trustee properties based on the security identifier.
        /// </summary>
        /// <param name="sid">Security identifier of the trustee to retrieve information for.</param>
        /// <param name="fields">The fields to retrieve.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(LFSecurityIdentifier sid, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            // LF SID lookup with a fields selection. There is no framework-SID overload that takes
            // fields.
            return Trustee.GetInfo(sid, fields, session);
        }

        /// <summary>
        /// Get trustee properties based on the Obnevio Account.
        /// </summary>
        /// <param name="lfIdent">Obnevio Account of the trustee to retrieve information for.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(AccountReference lfIdent, ISession session)
        {
            // AccountReference lookup.
            return Trustee.GetInfo(lfIdent, session);
        }

        /// <summary>
        /// Get trustee properties based on the Obnevio Account.
        /// </summary>
        /// <param name="lfIdent">Obnevio Account of the trustee to retrieve information for.</param>
        /// <param name="fields">The fields to retrieve.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetInfo(AccountReference lfIdent, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            // AccountReference lookup with a fields selection.
            return Trustee.GetInfo(lfIdent, fields, session);
        }

        /// <summary>
        /// Gets a trustee's effective security, including effective groups.
        /// </summary>
        /// <param name="lfIdent">The trustee for which to retrieve the effective security.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetEffectiveSecurity(AccountReference lfIdent, ISession session)
        {
            // Per the summary, the result includes effective groups, unlike GetInfo.
            return Trustee.GetEffectiveSecurity(lfIdent, session);
        }

        /// <summary>
        /// Gets a trustee's effective security, including effective groups.
        /// </summary>
        /// <param name="sid">The trustee for which to retrieve the effective security.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITrusteeInfo GetEffectiveSecurity(LFSecurityIdentifier sid, ISession session)
        {
            // LF SID form of GetEffectiveSecurity. There is no framework-SID form.
            return Trustee.GetEffectiveSecurity(sid, session);
        }


        /// <summary>
        /// Updates an existing trustee in the repository.
        /// </summary>
        /// <param name="trusteeId">The Id of the trustee to update information for.</param>
        /// <param name="info">The ITrusteeInfo containing the new trustee properties.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void SetInfo(int trusteeId, ITrusteeInfo info, ISession session)
        {
            // The cast requires the concrete TrusteeInfo type. Other ITrusteeInfo implementations
            // throw InvalidCastException before anything is sent.
            Trustee.SetInfo(trusteeId, (TrusteeInfo) info, session);
        }

        /// <summary>
        /// Updates an existing trustee in the repository.
        /// </summary>
        /// <param name="trusteeName">The full name (domain\account, account, group@domain, group) of the trustee  to update.</param>
        /// <param name="info">The ITrusteeInfo containing the new trustee properties.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void SetInfo(string trusteeName, ITrusteeInfo info, ISession session)
        {
            // Same cast rule. Per the parameter docs the name accepts domain\account, account,
            // group@domain or group.
            Trustee.SetInfo(trusteeName, (TrusteeInfo) info, session);
        }

        /// <summary>
        /// Updates an existing trustee in the repository.
        /// </summary>
        /// <param name="acctRef">The Account to update.</param>
        /// <param name="info">The ITrusteeInfo containing the new trustee properties.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void SetInfo(AccountReference acctRef, ITrusteeInfo info, ISession session)
        {
            // Same cast rule as the other SetInfo overloads.
            Trustee.SetInfo(acctRef, (TrusteeInfo) info, session);
        }


        /// <summary>
        /// Deletes the security identifier from trustee run-time cache.
        /// </summary>
        /// <param name="ident">LFIdentityReference to delete from trustee run-time cache.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void DeleteSecurity(LFIdentityReference ident, ISession session)
        {
            // Per the summary, this removes the entry from the run-time cache, not the trustee
            // from the repository.
            Trustee.DeleteSecurity(ident, session);
        }

        /// <summary>
        /// Deletes the security identifier from trustee run-time cache.
        /// </summary>
        /// <param name="ident">IdentityReference to delete from trustee run-time cache.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void DeleteSecurity(System.Security.Principal.IdentityReference ident, ISession session)
        {
            // Framework IdentityReference form of the cache removal.
            Trustee.DeleteSecurity(ident, session);
        }

        /// <summary>
        /// Deletes the security identifier from trustee run-time cache.
        /// </summary>
        /// <param name="sid">Security identifier to delete from trustee run-time cache.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void DeleteSecurity(LFSecurityIdentifier sid, ISession session)
        {
            // LF SID form of the cache removal.
            Trustee.DeleteSecurity(sid, session);
        }

        /// <summary>
        /// Deletes the security identifier from trustee run-time cache.
        /// </summary>
        /// <param name="sid">Security identifier to delete from trustee run-time cache.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void DeleteSecurity(System.Security.Principal.SecurityIdentifier sid, ISession session)
        {
            // Framework SID form of the cache removal.
            Trustee.DeleteSecurity(sid, session);
        }

        /// <summary>
        /// Deletes the account from trustee run-time cache.
        /// </summary>
        /// <param name="acctRef">The Account to delete from the cache.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void DeleteSecurity(AccountReference acctRef, ISession session)
        {
            // AccountReference form of the cache removal.
            Trustee.DeleteSecurity(acctRef, session);
        }

        /// <summary>
        /// Gets trustee attributes.
        /// </summary>
        ///<param name="ident">The ident which is either a group or a user for which you wish to retrieve its attributes.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(LFIdentityReference ident, ISession session)
        {
            // Unfiltered attributes for a user or group.
            return Trustee.GetAttributes(ident, session);
        }

        /// <summary>
        /// Gets trustee attributes.
        /// </summary>
        ///<param name="ident">The ident which is either a group or a user for which you wish to retrieve its attributes.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(System.Security.Principal.IdentityReference ident, ISession session)
        {
            // Framework IdentityReference form of the unfiltered attribute read.
            return Trustee.GetAttributes(ident, session);
        }

        /// <summary>
        /// Gets all trustee attributes for a Obnevio account.
        /// </summary>
        ///<param name="lfAcct">The Obnevio account for which to retrieve attributes.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(AccountReference lfAcct, ISession session)
        {
            // AccountReference form of the unfiltered attribute read.
            return Trustee.GetAttributes(lfAcct, session);
        }

        /// <summary>
        /// Gets trustee attributes filtered by attribute name comparison.  The value must match exactly (case-sensitive).
        /// Attribute names are stored as written,
        /// but some integrations updating attributes may lowercase the attribute name.
        /// </summary>  
        ///<param name="ident">The ident which is either a group or a user for which you wish to retrieve its attributes.</param>
        ///<param name="filter">Filter attribute names to only those matching this filter.  Filter is exact match and not case sensitive.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(LFIdentityReference ident, string filter, ISession session)
        {
            // The summary calls the filter case-sensitive, but the parameter docs say it is not.
            // The comparison is made in Trustee.GetAttributes. Because some integrations may
            // lowercase names, test both casings before relying on either.
            return Trustee.GetAttributes(ident, filter, session);
        }

        /// <summary>
        /// Gets trustee attributes filtered by attribute name comparison.  The value must match exactly (case-sensitive).
        /// Attribute names are stored as written,
        /// but some integrations updating attributes may lowercase the attribute name.
        /// </summary>  
        ///<param name="ident">The ident which is either a group or a user for which you wish to retrieve its attributes.</param>
        ///<param name="filter">Filter attribute names to only those matching this filter.  Filter is exact match and not case sensitive.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(System.Security.Principal.IdentityReference ident, string filter, ISession session)
        {
            // Framework IdentityReference form of the filtered read. The same case note applies.
            return Trustee.GetAttributes(ident, filter, session);
        }

        /// <summary>
        /// Gets trustee attributes filtered by attribute name comparison, and filtering for attributes with given prefixes.
        /// The value must match exactly (case-sensitive).
        /// Attribute names are stored as written,
        /// but some integrations updating attributes may lowercase the attribute name.
        /// </summary>  
        ///<param name="ident">The ident which is either a group or a user for which you wish to retrieve its attributes.</param>
        ///<param name="filter">Filter attribute names to only those matching this filter.  Filter is exact match and not case sensitive.</param>
        ///<param name="prefixes">Collection of prefixes to filter the attributes on.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(LFIdentityReference ident, string filter, IEnumerable<string> prefixes, ISession session)
        {
            // The filter and the prefixes are both forwarded. How they combine is decided by
            // Trustee.GetAttributes.
            return Trustee.GetAttributes(ident, filter, prefixes, session);
        }

        /// <summary>
        /// Gets trustee attributes filtered by attribute name comparison.  The value must match exactly (case-sensitive).
        /// Attribute names are stored as written,
        /// but some integrations updating attributes may lowercase the attribute name.
        /// </summary>
        ///<param name="lfAcct">The Obnevio account for which to retrieve attributes.</param>
        ///<param name="filter">Filter attribute names to only those matching this filter.  Filter is exact match and not case sensitive.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(AccountReference lfAcct, string filter, ISession session)
        {
            // AccountReference form of the filtered read.
            return Trustee.GetAttributes(lfAcct, filter, session);
        }

        /// <summary>
        /// Gets trustee attributes filtered by attribute name comparison, and filtering for attributes with given prefixes.
        /// The value must match exactly (case-sensitive).
        /// Attribute names are stored as written,
        /// but some integrations updating attributes may lowercase the attribute name.
        /// </summary>
        ///<param name="lfAcct">The Obnevio account for which to retrieve attributes.</param>
        ///<param name="filter">Filter attribute names to only those matching this filter.  Filter is exact match and not case sensitive.</param>
        ///<param name="prefixes">Collection of prefixes to filter the attributes on.</param>
        ///<param name="session">The session in use.</param>
        public ITrusteeAttributeCollection GetAttributes(AccountReference lfAcct, string filter, IEnumerable<string> prefixes, ISession session)
        {
            // AccountReference form with prefixes.
            return Trustee.GetAttributes(lfAcct, filter, prefixes, session);
        }

        /// <summary>
        /// Enumerates the linked accounts for an identity.
        /// </summary>
        ///<param name="ident">The user or group for which you wish to retrieve its linked accounts.</param>
        ///<param name="session">The session in use.</param>
        public IAccountReferenceCollection GetLinkedAccounts(LFIdentityReference ident, ISession session)
        {
            // Linked accounts for an identity reference.
            return Trustee.GetLinkedAccounts(ident, session);
        }


        /// <summary>
        /// Sets the attributes of an account in the repository. Attributes are key value pairs.
        /// </summary>
        ///<param name="ident">An LFIdentity address for which you wish to modify attributes.</param>
        ///<param name="changes">The attribute changes to make. Key(s) with a null value are deleted. If an existing key already exists it is overwritten.</param>
        ///<param name="session">The session in use.</param>
        public void SetAttributes(LFIdentityReference ident, Dictionary<string, string> changes, ISession session)
        {
            // Per the parameter docs, a null value deletes its key and an existing key is
            // overwritten. One dictionary can therefore add, change and remove in a single call.
            Trustee.SetAttributes(ident, changes, session);
        }

        /// <summary>
        /// Sets the attributes of an account in the repository. Attributes are key value pairs.
        /// </summary>
        ///<param name="lfAcct">An Account for which to modify attributes.</param>
        ///<param name="changes">The attribute changes to make. Key(s) with a null value are deleted. If an existing key already exists it is overwritten.</param>
        ///<param name="session">The session in use.</param>
        public void SetAttributes(AccountReference lfAcct, Dictionary<string, string> changes, ISession session)
        {
            // AccountReference form. The same null-means-delete rule applies.
            Trustee.SetAttributes(lfAcct, changes, session);
        }

        /// <summary>
        /// Enumerates the linked accounts for an account.
        /// </summary>
        ///<param name="acct">The user or group for which you wish to retrieve its linked accounts.</param>
        ///<param name="session">The session in use.</param>
        public IAccountReferenceCollection GetLinkedAccounts(AccountReference acct, ISession session)
        {
            // AccountReference form of the linked-account lookup.
            return Trustee.GetLinkedAccounts(acct, session);
        }


        /// <summary>
        /// Enumerates the inherited (nested) groups for an account.
        /// </summary>
        ///<param name="acct">The user or group for which you wish to retrieve its inherited (nested) groups.</param>
        ///<param name="session">The session in use.</param>
        public IAccountReferenceCollection EnumInheritedGroups(AccountReference acct, ISession session)
        {
            // Per the summary, this returns nested groups, as opposed to EnumGroups, which returns
            // immediate membership only.
            return Trustee.EnumInheritedGroups(acct, session);
        }

        /// <summary>
        /// Enumerates the inherited (nested) groups for an account.
        /// </summary>
        ///<param name="ident">The user or group for which you wish to retrieve its inherited (nested) groups.</param>
        ///<param name="session">The session in use.</param>
        public IAccountReferenceCollection EnumInheritedGroups(LFIdentityReference ident, ISession session)
        {
            // Identity-reference form of the nested group lookup.
            return Trustee.EnumInheritedGroups(ident, session);
        }

        /// <summary>
        /// Enumerates the immediate groups that an account is a member of.
        /// </summary>
        ///<param name="acct">The user or group for which you wish to retrieve its member groups.</param>
        ///<param name="session">The session in use.</param>
        public IAccountReferenceCollection EnumGroups(AccountReference acct, ISession session)
        {
            // Immediate groups only. Use EnumInheritedGroups for nesting.
            return Trustee.EnumGroups(acct, session);
        }

        /// <summary>
        /// Enumerates the immediate groups that an account is a member of.
        /// </summary>
        ///<param name="ident">The user or group for which you wish to retrieve its member groups.</param>
        ///<param name="session">The session in use.</param>
        public IAccountReferenceCollection EnumGroups(LFIdentityReference ident, ISession session)
        {
            // Identity-reference form of the immediate group lookup.
            return Trustee.EnumGroups(ident, session);
        }


        /// <summary>
        /// Enumerates the Windows-type accounts in the repository's cache.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public WindowsAccountReader EnumAllWindowsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // The defaults offset 0 and limit -1 are forwarded unchanged. The meaning of -1 is
            // decided by Trustee.
            return Trustee.EnumAllWindowsAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Windows-type accounts in the repository's cache.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public WindowsAccountReader EnumAllWindowsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // There are no defaults here because fields comes first. Callers must pass offset and
            // limit explicitly.
            return Trustee.EnumAllWindowsAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the repository's cached Windows-type accounts that the session user has explicit ACL granted.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public WindowsAccountReader EnumGrantedWindowsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded as in EnumAllWindowsAccounts.
            return Trustee.EnumGrantedWindowsAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the repository's cached Windows-type accounts that the session user has explicit ACL granted.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public WindowsAccountReader EnumGrantedWindowsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumGrantedWindowsAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the Windows-type accounts in the repository's cache that the session user has explicit ACL denied.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public WindowsAccountReader EnumDeniedWindowsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded unchanged.
            return Trustee.EnumDeniedWindowsAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Windows-type accounts in the repository's cache that the session user has explicit ACL denied.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public WindowsAccountReader EnumDeniedWindowsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumDeniedWindowsAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the Ldap-type accounts in the repository's cache that the session user has ACL secured.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public LdapAccountReferenceReader EnumSecuredLdapAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded unchanged.
            return Trustee.EnumSecuredLdapAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Ldap-type accounts in the repository's cache that the session user has ACL secured.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public LdapAccountReferenceReader EnumSecuredLdapAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumSecuredLdapAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the Ldap-type accounts in the repository's cache that the session user has ACL denied.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public LdapAccountReferenceReader EnumDeniedLdapAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded unchanged.
            return Trustee.EnumDeniedLdapAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Ldap-type accounts in the repository's cache that the session user has ACL denied.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public LdapAccountReferenceReader EnumDeniedLdapAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumDeniedLdapAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the Ldap-type accounts in the repository's cache that the session user has explicit ACL granted.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public LdapAccountReferenceReader EnumGrantedLdapAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded unchanged.
            return Trustee.EnumGrantedLdapAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Ldap-type accounts in the repository's cache that the session user has explicit ACL granted.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public LdapAccountReferenceReader EnumGrantedLdapAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumGrantedLdapAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the Lfds-type accounts in the repository's cache that the session user has ACL secured.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public LfdsAccountReferenceReader EnumSecuredLfdsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded unchanged.
            return Trustee.EnumSecuredLfdsAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Lfds-type accounts in the repository's cache that the session user has ACL secured.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public LfdsAccountReferenceReader EnumSecuredLfdsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumSecuredLfdsAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the Lfds-type accounts in the repository's cache that the session user has ACL denied.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public LfdsAccountReferenceReader EnumDeniedLfdsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded unchanged.
            return Trustee.EnumDeniedLfdsAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Lfds-type accounts in the repository's cache that the session user has ACL denied.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public LfdsAccountReferenceReader EnumDeniedLfdsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumDeniedLfdsAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Enumerates the Lfds-type accounts in the repository's cache that the session user has explicit ACL granted.
        /// </summary>
        /// <param name="session">The session in use.</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        public LfdsAccountReferenceReader EnumGrantedLfdsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            // Defaults forwarded unchanged.
            return Trustee.EnumGrantedLfdsAccounts(session, offset, limit);
        }

        /// <summary>
        /// Enumerates the Lfds-type accounts in the repository's cache that the session user has explicit ACL granted.
        /// </summary>
        /// <param name="fields">The fields to return</param>
        /// <param name="offset">The offset from which to start enumeration.</param>
        /// <param name="limit">The maximum number of accounts to return.</param>
        /// <param name="session">The session in use.</param>
        public LfdsAccountReferenceReader EnumGrantedLfdsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session)
        {
            // Explicit paging with a fields selection.
            return Trustee.EnumGrantedLfdsAccounts(fields, offset, limit, session);
        }

        /// <summary>
        /// Get the watermarks of a trustee.
        /// </summary>
        /// <param name="sid">Obnevio sid to retrieve watermarks for.</param>
        /// <param name="session">The session in use.</param>
        public WatermarkCollection GetWatermarks(LFSecurityIdentifier sid, ISession session)
        {
            // Watermarks are only addressed by LF SID in this factory.
            return Trustee.GetWatermarks(sid, session);
        }

        /// <summary>
        /// Add a watermark to a trustee. No-op if trustee already has the watermark.
        /// </summary>
        /// <param name="sid">Obnevio sid to add watermarks to.</param>
        /// <param name="newWatermark">Name of watermark to add.</param>
        /// <param name="session">The session in use.</param>
        public void AddWatermark(LFSecurityIdentifier sid, string newWatermark, ISession session)
        {
            // Per the summary, adding a watermark the trustee already has does nothing, so
            // repeated calls are harmless.
            Trustee.AddWatermark(sid, newWatermark, session);
        }

        /// <summary>
        /// Remove a watermark from a trustee. No-op if trustee does not have a watermark with the given name.
        /// </summary>
        /// <param name="sid">Obnevio sid to remove watermarks from.</param>
        /// <param name="oldWatermark">Name of watermark to remove.</param>
        /// <param name="session">The session in use.</param>
        public void RemoveWatermark(LFSecurityIdentifier sid, string oldWatermark, ISession session)
        {
            // Per the summary, removing a watermark that is absent does nothing.
            Trustee.RemoveWatermark(sid, oldWatermark, session);
        }

        /// <summary>
        /// Gets a collection of tags and their values assigned to a trustee
        /// </summary>
        /// <param name="sid">The Obnevio security identifier that represents the user or group.</param>
        /// <param name="session">The session in use.</param>
        public AssignedTagCollection GetAssignedTags(LFSecurityIdentifier sid, ISession session)
        {
            // Tags are read by SID but assigned by AccountReference. Callers need both forms.
            return Trustee.GetAssignedTags(sid, session);
        }

        /// <summary>
        /// Assigns a given tag to a trustee.
        /// </summary>
        /// <param name="acctRef">The Obnevio account for the user or group to assign the tag value to.</param>
        /// <param name="tagId">The Id of the tag to assign.</param>
        /// <param name="session">The session in use.</param>
        public void AssignTag(AccountReference acctRef, int tagId, ISession session)
        {
            // The tag Id is forwarded unchanged. It is not validated here.
            Trustee.AssignTag(acctRef, tagId, session);
        }

        /// <summary>
        /// Unassigns a given tag from a trustee.
        /// </summary>
        /// <param name="acctRef">The Obnevio account for the user or group unassign the tag value from.</param>
        /// <param name="tagId">The Id of the tag to unassign.</param>
        /// <param name="session">The session in use.</param>
        public void UnassignTag(AccountReference acctRef, int tagId, ISession session)
        {
            // Counterpart of AssignTag, taking the same argument types.
            Trustee.UnassignTag(acctRef, tagId, session);
        }

        /// <summary>
        /// Get effective access token info, including effective security identifiers.
        /// </summary>
        /// <param name="sid">The Obnevio security identifier that represents the user or group.</param>
        /// <param name="session">The session in use.</param>
        public EffectiveAccessTokenInfo GetEffectiveAccessTokenInfo(LFSecurityIdentifier sid, ISession session)
        {
            // LF SID form of the access-token lookup.
            return Trustee.GetEffectiveAccessTokenInfo(sid, session);
        }

        /// <summary>
        /// Get effective access token info, including effective security identifiers.
        /// </summary>
        /// <param name="sid">The Windows-type security identifier that represents the user or group.</param>
        /// <param name="session">The session in use.</param>
        public EffectiveAccessTokenInfo GetEffectiveAccessTokenInfo(System.Security.Principal.SecurityIdentifier sid, ISession session)
        {
            // Framework SID form of the access-token lookup.
            return Trustee.GetEffectiveAccessTokenInfo(sid, session);
        }

        /// <summary>
        /// Get information about the Obnevio "logged-in"/"effective" set and/or SIDs of a collection of Obnevio security identifiers.
        /// </summary>
        /// <param name="sids">The collection of Obnevio security identifiers to retrieve effective security identifiers for.</param>
        /// <param name="session">The session in use.</param>
        public List<EffectiveAccessTokenInfo> BatchGetEffectiveAccessTokenInfo(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            // Returns a List, not a keyed map. Matching results back to the input SIDs depends on
            // what each EffectiveAccessTokenInfo contains.
            return Trustee.BatchGetEffectiveAccessTokenInfo(sids, session);
        }

        /// <summary>
        /// Get information about the Obnevio "logged-in"/"effective" set and/or SIDs of a collection of Windows-type security identifiers.
        /// </summary>
        /// <param name="sids">The collection of Windows-type security identifiers to retrieve effective security identifiers for.</param>
        /// <param name="session">The session in use.</param>
        public List<EffectiveAccessTokenInfo> BatchGetEffectiveAccessTokenInfo(IEnumerable<System.Security.Principal.SecurityIdentifier> sids, ISession session)
        {
            // Framework SID batch form, with the same list shape.
            return Trustee.BatchGetEffectiveAccessTokenInfo(sids, session);
        }
    }
}
