using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.HttpClient;
using System.Xml;

using System.Security.Principal;
using TrusteeType = Obnevio.RepositoryAccess.TrusteeType;
using LFSecurityIdentifier = MileVia.Security.Principal.LFSecurityIdentifier;
using IdentityReference = System.Security.Principal.IdentityReference;
using IdentityReferenceCollection = MileVia.Security.Principal.IdentityReferenceCollection;
using LFIdentityReference = MileVia.Security.Principal.LFIdentityReference;
using System.Globalization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides a wrapper around the Account/User Esic class
    /// and various static methods that help manipulate trustee
    /// accounts in a repository.
    /// </summary>
    public static class Account
    {
        /// <summary>
        /// The order of the names matters: GetFragmentFromFields maps the name at index x to
        /// AccountFields bit 1 &lt;&lt; x. Inserting, removing or reordering a name shifts every
        /// later field onto a different bit.
        /// </summary>
        internal const string FIELDS_URI_FRAGMENT = "id|sid|name|tt|descrip|readonlyaccess|priv|uif|flags|auditmaskassigned|"
                                       + "lastlogon|lastlogout|passwdchanged|members|linkedaccts|groups|temppassword|lfnameduserstatus|auditmask";

        /// <summary>
        /// Creates a new trustee account and returns a local object
        /// representation of the trustee account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Administer Rights.</para>
        /// <para>Note: for Obnevio Usernames, the name must be no longer
        /// than 254 characters and may not contain the characters &lt;
        /// &gt; \ / ; &amp; = + * | ?
        /// (after the name has been UTF-8 encoded). For Obnevio Groups, it must be
        /// no longer than 15 characters and may not contain the characters @ &amp;.</para>
        /// </remarks>
        /// <param name="info">
        /// An Account object containing the properties to be negotiated
        /// with the server. Name and Type properties are required.
        /// </param>
        /// <param name="autoRename">
        /// If true, and there's a naming conflict, Obnevio will
        /// automatically generate a new name for this account.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>A new Account object containing the values that were committed to the server.</returns>
        public static AccountInfo Create(AccountInfo info, bool autoRename, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (info == null)
                throw new ArgumentNullException("info");
            if (session == null)
                throw new ArgumentNullException("session");

            // The save runs on a copy, so the caller's info object is not renamed or changed by
            // the auto-rename loop.
            AccountInfo tmp;
            // The exact runtime type is compared, so a subclass of GroupInfo or UserInfo is
            // rejected and not treated as its base.
            Type t = info.GetType();
            if (t == typeof(GroupInfo))
                tmp = new GroupInfo((GroupInfo)info);
            else if (t == typeof(UserInfo))
                tmp = new UserInfo((UserInfo)info);
            else
                throw new ArgumentException("Unrecognized account type", "info");

            // Inject the session so that the new account can save itself.
            tmp.mySession = session;

            // Save, renaming if necessary/desired
            if (autoRename)
            {
                bool tryAgain = true;
                int nameCounter = 0;
                while (tryAgain)
                {
                    try
                    {
                        tmp.Save();
                        tryAgain = false;
                    }
                    catch (DuplicateObjectException)
                    {
                        // The candidate is always derived from the caller's original name, not
                        // from the last rejected one, so names do not pile up suffixes. The
                        // counter starts at 1 on the first conflict. The loop ends only on a
                        // successful save; any exception other than DuplicateObjectException
                        // escapes at once, and an endless run of duplicates never stops it.
                        tmp.Name = LFUtil.GetCandidateName(info.Name, ++nameCounter, 47);
                    }
                }
            }
            else // Do not auto-rename
            {
                tmp.Save();
            }

            // The returned copy carries the final name and, after a create, any Id and SID the
            // server sent back.
            return tmp;
        }

        /// <summary>
        /// Updates an existing trustee account's metadata on the server.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>
        /// Notes: for Obnevio Usernames, the name must be no longer
        /// than 254 characters and may not contain the characters &lt;
        /// &gt; \ / ; &amp; = + * | ?
        /// (after the name has been UTF-8 encoded). For Obnevio Groups, it must be
        /// no longer than 15 characters and may not contain the characters @ &amp;.
        /// TrusteeType values are disregarded; the server will use the
        /// original TrusteeType value from the creation of the trustee account.
        /// </para>
        /// </remarks>
        /// <param name="accountId">The Id of the trustee account to change.</param>
        /// <param name="info">
        /// A AccountInfo object containing the properties to be negotiated
        /// with the server. Name property is required.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void Update(int accountId, AccountInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (info == null)
                throw new ArgumentNullException("info");
            if (session == null)
                throw new ArgumentNullException("session");

            SaveToServer(info, GetUri(accountId), false, session);
        }

        /// <summary>
        /// Updates an existing trustee account's metadata on the server.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>
        /// Notes: for Obnevio Usernames, the name must be no longer
        /// than 254 characters and may not contain the characters &lt;
        /// &gt; \ / ; &amp; = + * | ?
        /// (after the name has been UTF-8 encoded). For Obnevio Groups, it must be
        /// no longer than 15 characters and may not contain the characters @ &amp;.
        /// TrusteeType values are disregarded; the server will use the
        /// original TrusteeType value from the creation of the trustee account.
        /// </para>
        /// </remarks>
        /// <param name="accountSid">The Lf SID of the trustee account to change.</param>
        /// <param name="info">
        /// A AccountInfo object containing the properties to be negotiated
        /// with the server. Name property is required.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void Update(LFSecurityIdentifier accountSid, AccountInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (info == null)
                throw new ArgumentNullException("info");
            if (session == null)
                throw new ArgumentNullException("session");

            SaveToServer(info, GetUri(accountSid), false, session);
        }

        /// <summary>
        /// Deletes a trustee account from the server.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>
        /// Note: deleting a user logs out the user if she currently
        /// has an active session.
        /// </para>
        /// </remarks>
        /// <param name="accountId">Id of the Account to be deleted.</param>
        /// <param name="session">HTTP connectivity session</param>
        public static void Delete(int accountId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (session == null)
                throw new ArgumentNullException("session");

            DeleteFromServer(GetUri(accountId), session);
        }

        /// <summary>
        /// Deletes a trustee account from the server.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>
        /// Note: deleting a user logs out the user if she currently
        /// has an active session.
        /// </para>
        /// </remarks>
        /// <param name="accountSid">Security Id of the Account to be deleted.</param>
        /// <param name="session">HTTP connectivity session</param>
        public static void Delete(LFSecurityIdentifier accountSid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (session == null)
                throw new ArgumentNullException("session");

            DeleteFromServer(GetUri(accountSid), session);
        }

        /// <summary>
        /// Deletes a trustee account from the server.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>
        /// Note: deleting a user logs out the user if she currently
        /// has an active session.
        /// </para>
        /// </remarks>
        /// <param name="accountName">Name of the Account to be deleted.</param>
        /// <param name="session">HTTP connectivity session</param>
        public static void Delete(string accountName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (session == null)
                throw new ArgumentNullException("session");

            DeleteFromServer(GetUri(accountName), session);
        }

        /// <summary>
        /// Gets an account object from the given Id.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>Type analysis: Use the execute method against the type returned.</para>
        /// </remarks>
        /// <param name="accountId">The Id of the account to get.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>The Account object requested or null.</returns>
        public static AccountInfo GetInfo(int accountId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetInfo(accountId, AccountInfo.AccountFields.All, session);
        }

        /// <summary>
        /// Gets an account object from the given Id.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>Type analysis: Use the execute method against the type returned.</para>
        /// </remarks>
        /// <param name="accountId">The Id of the account to get.</param>
        /// <param name="fields">An AccountFields struct describing which fields to populate in the AccountInfo object.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>The Account object requested or null.</returns>
        public static AccountInfo GetInfo(int accountId, AccountInfo.AccountFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (session == null)
                throw new ArgumentNullException("session");

            AccountInfo info = null;
            GetFromServer(ref info, GetUri(accountId, GetFragmentFromFields(fields)), session);
            return info;
        }

        /// <summary>
        /// Gets an account object from the given SID.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>Type analysis: Use the execute method against the type returned.</para>
        /// </remarks>
        /// <param name="accountSid">The SID of the account to get.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>The Account object requested or null.</returns>
        public static AccountInfo GetInfo(LFSecurityIdentifier accountSid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetInfo(accountSid, AccountInfo.AccountFields.All, session);
        }

        /// <summary>
        /// Gets an account object from the given SID.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>Type analysis: Use the execute method against the type returned.</para>
        /// </remarks>
        /// <param name="accountSid">The SID of the account to get.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>The Account object requested or null.</returns>
        public static AccountInfo GetInfo(SecurityIdentifier accountSid, ISession session)
        {
            // The Windows SID is converted to the LF form first, so it shares the same lookup and
            // checks.
            return GetInfo(LFSecurityIdentifier.ToLFSid(accountSid), session);
        }

        /// <summary>
        /// Gets an account object from the given SID.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>Type analysis: Use the execute method against the type returned.</para>
        /// </remarks>
        /// <param name="accountSid">The SID of the account to get.</param>
        /// <param name="fields">An AccountFields struct describing which fields to populate in the AccountInfo object.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>The Account object requested or null.</returns>
        public static AccountInfo GetInfo(LFSecurityIdentifier accountSid, AccountInfo.AccountFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (session == null)
                throw new ArgumentNullException("session");

            AccountInfo info = null;
            GetFromServer(ref info, GetUri(accountSid, GetFragmentFromFields(fields)), session);
            return info;
        }

        /// <summary>
        /// Gets an account object from the given name.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>Type analysis: Use the execute method against the type returned.</para>
        /// </remarks>
        /// <param name="accountName">The name of the account to get.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>The Account object requested or null.</returns>
        public static AccountInfo GetInfo(string accountName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetInfo(accountName, AccountInfo.AccountFields.All, session);
        }

        /// <summary>
        /// Gets an account object from the given name.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// <para>Type analysis: Use the execute method against the type returned.</para>
        /// </remarks>
        /// <param name="accountName">The name of the account to get.</param>
        /// <param name="fields">An AccountFields struct describing which fields to populate in the AccountInfo object.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>The Account object requested or null.</returns>
        public static AccountInfo GetInfo(string accountName, AccountInfo.AccountFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "accountName");
            if (session == null)
                throw new ArgumentNullException("session");

            AccountInfo info = null;
            GetFromServer(ref info, GetUri(accountName, GetFragmentFromFields(fields)), session);
            return info;
        }     
        
        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.  
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountId">The Id of the Obnevio Username account.</param>
        /// <param name="idrefs">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts. Members in the collection can have 
        /// a non-null account name in the form of "domainName/accountName" or "domainName/groupName" 
        /// to differentiate differentiate accounts in windows domain.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(int accountId, IdentityReferenceCollection idrefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountId, session), idrefs, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountId">The Id of the Obnevio Username account.</param>
        /// <param name="winIdents">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(int accountId, IEnumerable<LFIdentityReference> winIdents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountId, session), winIdents, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountId">The Id of the Obnevio Username account.</param>
        /// <param name="winSids">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(int accountId, IEnumerable<LFSecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountId, session), winSids, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountSid">The Id of the Obnevio Username account.</param>
        /// <param name="idrefs">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts. Members in the collection can have 
        /// a non-null account name in the form of "domainName/accountName" or "domainName/groupName" 
        /// to differentiate differentiate accounts in windows domain.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(LFSecurityIdentifier accountSid, IdentityReferenceCollection idrefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountSid, session), idrefs, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountSid">The Id of the Obnevio Username account.</param>
        /// <param name="winIdents">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(LFSecurityIdentifier accountSid, IEnumerable<LFIdentityReference> winIdents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountSid, session), winIdents, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountSid">The Id of the Obnevio Username account.</param>
        /// <param name="winSids">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(LFSecurityIdentifier accountSid, IEnumerable<LFSecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountSid, session), winSids, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">The name of the Obnevio Username account.</param>
        /// <param name="idrefs">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts. Members in the collection can have 
        /// a non-null account name in the form of "domainName/accountName" or "domainName/groupName" 
        /// to differentiate differentiate accounts in windows domain.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(string accountName, IdentityReferenceCollection idrefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountName, session), idrefs, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">The name of the Obnevio Username account.</param>
        /// <param name="winIdents">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(string accountName, IEnumerable<LFIdentityReference> winIdents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountName, session), winIdents, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">The name of the Obnevio Username account.</param>
        /// <param name="winSids">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts. 
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(string accountName, IEnumerable<LFSecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountName, session), winSids, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">The name of the Obnevio Username account.</param>
        /// <param name="winSids">
        /// Must be an IEnumerable containing objects of type 
        /// SecurityIdentifier. A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts. 
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(string accountName, IEnumerable<SecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            LinkWindowsAccounts(new AccountReference(accountName, session), winSids, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">The account to be linked (TrusteeType must be ObnevioUsername</param>
        /// <param name="idrefs">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts. Members in the collection can have 
        /// a non-null account name in the form of "domainName/accountName" or "domainName/groupName" 
        /// to differentiate differentiate accounts in windows domain.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(AccountReference lfAcctRef, IdentityReferenceCollection idrefs,
                                               ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            // The bool argument is passed to the collection's Translate; what it does is defined
            // by IdentityReferenceCollection.
            IdentityReferenceCollection translated = idrefs.Translate(typeof(LFSecurityIdentifier), true);
            // The cast selects the IEnumerable<LFIdentityReference> overload, which translates
            // each item again and then posts.
            LinkWindowsAccounts(lfAcctRef, (IEnumerable<LFIdentityReference>)translated, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">The account to be linked (TrusteeType must be ObnevioUsername</param>
        /// <param name="winIdents">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(AccountReference lfAcctRef, IEnumerable<LFIdentityReference> winIdents,
                                               ISession session)
        {

            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");

            List<LFSecurityIdentifier> lfSids = new List<LFSecurityIdentifier>();
            // All identities are translated before any request is sent, so a failed translation
            // leaves the server unchanged.
            foreach (LFIdentityReference ident in winIdents)
                lfSids.Add((LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier)));

            // The explicit cast is needed to choose the LFSecurityIdentifier overload among the
            // IEnumerable overloads.
            LinkWindowsAccounts(lfAcctRef, (IEnumerable<LFSecurityIdentifier>)lfSids, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">The account to be linked (TrusteeType must be ObnevioUsername</param>
        /// <param name="winSids">
        /// A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(AccountReference lfAcctRef, IEnumerable<LFSecurityIdentifier> winSids,
                                               ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/linkacct");
            // Any trustee type other than ObnevioUser is sent as "group".
            uri.InsertQuery(lfAcctRef.TrusteeType == TrusteeType.ObnevioUser ? "user" : "group",
                lfAcctRef.AccountName);
            SendLinkRequest(winSids, uri, session);
        }

        /// <summary>
        /// Sets or clears the linked account list of a Obnevio Username account.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">The account to be linked (TrusteeType must be ObnevioUsername</param>
        /// <param name="winSids">
        /// Must be an IEnumerable containing objects of type 
        /// SecurityIdentifier. A collection of account identities to be linked. Pass an empty
        /// collection to clear the current linked accounts.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void LinkWindowsAccounts(AccountReference lfAcctRef, IEnumerable<SecurityIdentifier> winSids,
                                               ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/linkacct");
            uri.InsertQuery(lfAcctRef.TrusteeType == TrusteeType.ObnevioUser ? "user" : "group",
                lfAcctRef.AccountName);
            SendLinkRequest(winSids, uri, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountId">
        /// The Id of the Obnevio Username account. 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="idrefs">
        /// A collection of Windows account identities to be unlinked. 
        /// Members in the collection can have a non-null account name in the form of 
        /// "domainName/accountName" or "domainName/groupName" to differentiate 
        /// differentiate accounts in windows domain.
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are not
        /// linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(int accountId, IdentityReferenceCollection idrefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountId, session), idrefs, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountId">
        /// The Id of the Obnevio Username account. 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winIdents">
        /// A collection of Windows account identities to be unlinked. 
        /// Members in the collection can have a non-null account name in the form of
        /// "domainName/accountName" or "domainName/groupName" to
        /// differentiate accounts in windows domain.
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(int accountId, IEnumerable<LFIdentityReference> winIdents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountId, session), winIdents, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountId">
        /// The Id of the Obnevio Username account. 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winSids">
        /// A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(int accountId, IEnumerable<LFSecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountId, session), winSids, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountSid">
        /// The Security Id of the Obnevio Username account. Must not be null.  
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="idrefs">
        /// A collection of Windows account identities to be unlinked. 
        /// Members in the collection can have a non-null account name in the form of 
        /// "domainName/accountName" or "domainName/groupName" to differentiate 
        /// differentiate accounts in windows domain.
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(LFSecurityIdentifier accountSid, IdentityReferenceCollection idrefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountSid, session), idrefs, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountSid">
        /// The Security Id of the Obnevio Username account. Must not be null.  
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winIdents">
        /// A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(LFSecurityIdentifier accountSid, IEnumerable<LFIdentityReference> winIdents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountSid, session), winIdents, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountSid">
        /// The Security Id of the Obnevio Username account. Must not be null.  
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winSids">
        /// A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(LFSecurityIdentifier accountSid, IEnumerable<LFSecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountSid, session), winSids, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">
        /// The name of the Obnevio Username account.  Must not be null.
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="idrefs">
        /// A collection of Windows account identities to be unlinked. 
        /// Members in the collection can have a non-null account name in the form of 
        /// "domainName/accountName" or "domainName/groupName" to differentiate 
        /// differentiate accounts in windows domain.
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(string accountName, IdentityReferenceCollection idrefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountName, session), idrefs, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">
        /// The name of the Obnevio Username account. 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winIdents">
        /// A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(string accountName, IEnumerable<LFIdentityReference> winIdents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountName, session), winIdents, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">
        /// The name of the Obnevio Username account. 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winSids">
        /// A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(string accountName, IEnumerable<LFSecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountName, session), winSids, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="accountName">
        /// The name of the Obnevio Username account. 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winSids">
        /// Must be an IEnumerable containing objects of type 
        /// SecurityIdentifier. A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(string accountName, IEnumerable<SecurityIdentifier> winSids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");
            UnlinkWindowsAccounts(new AccountReference(accountName, session), winSids, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">
        /// The account from which to unlink (TrusteeType must be ObnevioUsername). 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="idrefs">
        /// A collection of Windows account identities to be unlinked. 
        /// Members in the collection can have a non-null account name in the form of 
        /// "domainName/accountName" or "domainName/groupName" to differentiate 
        /// differentiate accounts in windows domain.
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(AccountReference lfAcctRef, IdentityReferenceCollection idrefs,
                                                 ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (idrefs == null)
                throw new ArgumentNullException("idrefs");
            if (session == null)
                throw new ArgumentNullException("session");
            IdentityReferenceCollection translated = idrefs.Translate(typeof(LFSecurityIdentifier), true);
            UnlinkWindowsAccounts(lfAcctRef, (IEnumerable<LFIdentityReference>)translated, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">
        /// The account from which to unlink (TrusteeType must be ObnevioUsername). 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winIdents">
        /// A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(AccountReference lfAcctRef, IEnumerable<LFIdentityReference> winIdents,
                                                 ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (winIdents == null)
                throw new ArgumentNullException("winIdents");
            if (session == null)
                throw new ArgumentNullException("session");

            List<LFSecurityIdentifier> lfSids = new List<LFSecurityIdentifier>();
            foreach (LFIdentityReference ident in winIdents)
                lfSids.Add((LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier)));

            UnlinkWindowsAccounts(lfAcctRef, (IEnumerable<LFSecurityIdentifier>)lfSids, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">
        /// The account from which to unlink (TrusteeType must be ObnevioUsername). 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winSids">
        /// A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(AccountReference lfAcctRef, IEnumerable<LFSecurityIdentifier> winSids,
                                                 ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/unlinkacct");
            uri.InsertQuery(lfAcctRef.TrusteeType == TrusteeType.ObnevioUser ? "user" : "group",
                lfAcctRef.AccountName);
            SendLinkRequest(winSids, uri, session);
        }

        /// <summary>
        /// Removes Windows accounts from the linked accounts of a Obnevio Username account.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="lfAcctRef">
        /// The account from which to unlink (TrusteeType must be ObnevioUsername). 
        /// Note: The Username account type cannot have more than 250 linked accounts.
        /// </param>
        /// <param name="winSids">
        /// Must be an IEnumerable containing objects of type 
        /// SecurityIdentifier. A collection of Windows account identities to be unlinked. 
        /// <para>Any and all accounts in this collection that are linked will become unlinked from the 
        /// repository user upon completion of this call.  Any accounts in this collection that are
        /// not linked will be ignored.</para>
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void UnlinkWindowsAccounts(AccountReference lfAcctRef, IEnumerable<SecurityIdentifier> winSids,
                                                 ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcctRef == null)
                throw new ArgumentNullException("lfAcctRef");
            if (winSids == null)
                throw new ArgumentNullException("winSids");
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/unlinkacct");
            uri.InsertQuery(lfAcctRef.TrusteeType == TrusteeType.ObnevioUser ? "user" : "group",
                lfAcctRef.AccountName);
            SendLinkRequest(winSids, uri, session);
        }

        /// <summary>
        /// Adds Obnevio trustee accounts to a Obnevio group.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="groupAcct">The Obnevio Group account to which to add new members (TrusteeType must be ObnevioGroup).</param>
        /// <param name="newMembers">
        /// A collection of trustee names. Unlike in the LFRoot API, the names cannot
        /// have the "LF:" prefix; they must be an exact match of a trustee name. They cannot be
        /// windows names asuch as "domainName/accountName." Any and all trustees in this collection 
        /// that exist will become new members of the group upon completion of this call.  Any accounts 
        /// that do not exist will be ignored.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void AddMembersToGroup(AccountReference groupAcct, IEnumerable<string> newMembers,
                                             ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (groupAcct == null)
                throw new ArgumentNullException("groupAcct");
            if (newMembers == null)
                throw new ArgumentNullException("newMembers");
            if (session == null)
                throw new ArgumentNullException("session");

            // The group is named through groupAcct.ToString(), not AccountName as in
            // EnumGroupMembers.
            SendMembershipRequest(newMembers, GetAddMemberUri(groupAcct.ToString()), session);
        }

        /// <summary>
        /// Adds Obnevio trustee accounts to a Obnevio group.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="groupName">The name of the Obnevio Group account to which to add new members (TrusteeType must be ObnevioGroup).</param>
        /// <param name="newMembers">
        /// A collection of trustee names. Unlike in the LFRoot API, the names cannot
        /// have the "LF:" prefix; they must be an exact match of a trustee name. They cannot be
        /// windows names asuch as "domainName/accountName." Any and all trustees in this collection 
        /// that exist will become new members of the group upon completion of this call.  Any accounts 
        /// that do not exist will be ignored.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void AddMembersToGroup(string groupName, IEnumerable<string> newMembers,
                                             ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only null is rejected; an empty group name still goes to the server.
            if (groupName == null)
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "groupName");
            if (newMembers == null)
                throw new ArgumentNullException("newMembers");
            if (session == null)
                throw new ArgumentNullException("session");

            SendMembershipRequest(newMembers, GetAddMemberUri(groupName), session);
        }

        /// <summary>
        /// Removes Obnevio trustee accounts from a Obnevio group.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="groupAcct">The Obnevio Group from which to remove members (TrusteeType must be ObnevioGroup).</param>
        /// <param name="oldMembers">
        /// A collection of trustee names. Unlike in the LFRoot API, the names cannot
        /// have the "LF:" prefix; they must be an exact match of a trustee name.  They cannot be
        /// windows names asuch as "domainName/accountName." Any and all trustees in this collection 
        /// that are currently members of the group will be removed from the group upon completion 
        /// of this call.  Any accounts that are not part of the group will be ignored.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void RemoveMembersFromGroup(AccountReference groupAcct, IEnumerable<string> oldMembers,
                                                  ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (groupAcct == null)
                throw new ArgumentNullException("groupAcct");
            if (oldMembers == null)
                throw new ArgumentNullException("oldMembers");
            if (session == null)
                throw new ArgumentNullException("session");

            SendMembershipRequest(oldMembers, GetDelMemberUri(groupAcct.ToString()), session);
        }

        /// <summary>
        /// Removes Obnevio trustee accounts from a Obnevio group.
        /// </summary>
        /// <remarks>
        /// <para>Requires Server Admin Rights.</para>
        /// </remarks>
        /// <param name="groupName">The name of the Obnevio Group from which to remove members (TrusteeType must be ObnevioGroup).</param>
        /// <param name="oldMembers">
        /// A collection of trustee names. Unlike in the LFRoot API, the names cannot
        /// have the "LF:" prefix; they must be an exact match of a trustee name.  They cannot be
        /// windows names asuch as "domainName/accountName." Any and all trustees in this collection 
        /// that are currently members of the group will be removed from the group upon completion 
        /// of this call.  Any accounts that are not part of the group will be ignored.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        public static void RemoveMembersFromGroup(string groupName, IEnumerable<string> oldMembers,
                                                  ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (groupName == null)
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "groupName");
            if (oldMembers == null)
                throw new ArgumentNullException("oldMembers");
            if (session == null)
                throw new ArgumentNullException("session");

            SendMembershipRequest(oldMembers, GetDelMemberUri(groupName), session);
        }

        /// <summary>
        /// Gets an enumerable collection of AccountReference objects 
        /// that are the members of a given group.  The members can be of the type ObnevioUser
        /// or ObnevioGroup.
        /// </summary>
        /// <param name="groupId">
        /// The Id of the group for which to enumerate the members.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountReferenceReader</returns>
        public static AccountReferenceReader EnumGroupMembers(int groupId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A groupId of 0 passes here, unlike the other Id checks, which require at least 1.
            if (groupId < 0)
                throw new ArgumentOutOfRangeException("groupId");
            if (session == null)
                throw new ArgumentNullException("session");
            return new AccountReferenceReader("members", GetUri(groupId, "members"), session);
        }

        /// <summary>
        /// Gets an enumerable collection of AccountReference objects 
        /// that are the members of a given group.  The members can be of the type ObnevioUser
        /// or ObnevioGroup.
        /// </summary>
        /// <param name="groupName">
        /// The name of the group for which to enumerate the members.
        /// </param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountReferenceReader</returns>
        public static AccountReferenceReader EnumGroupMembers(string groupName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(groupName))
                throw new ArgumentException("Group name cannot be null or empty.", "groupName");
            if (session == null)
                throw new ArgumentNullException("session");
            return new AccountReferenceReader("members", GetUri(groupName, "members"), session);
        }

        /// <summary>
        /// Gets an enumerable collection of AccountReference objects 
        /// that are the members of a given group.  The members can be of the type ObnevioUser
        /// or ObnevioGroup.
        /// </summary>
        /// <param name="groupAcct">The group for which to enumerate the members.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountReferenceReader</returns>
        public static AccountReferenceReader EnumGroupMembers(AccountReference groupAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (groupAcct == null)
                throw new ArgumentNullException("groupAcct");
            if (session == null)
                throw new ArgumentNullException("session");

            // An AccountName that is null or empty makes the name overload throw
            // ArgumentException.
            return EnumGroupMembers(groupAcct.AccountName, session);
        }

        /// <summary>
        /// Returns a reader containing all AccountInfo objects in the repository.
        /// </summary>
        /// <remarks>
        /// <para><b>Note on Paging:</b> You can do your own paging in two ways: 
        /// (1) Do all of your paging on the client side.  After you've read all of
        ///     the results in memory either with AccountInfoReader.ReadResults()
        ///     or by using AccountInfoReader in an enumeration statement, simply divide 
        ///     up your page size and move forward the index on the current page.  
        ///     This approach has the only continuity guarantee in that you can 
        ///     guarantee consistency with the results you were given as well as 
        ///     with the order.  Note, however, it is not the most efficient approach.
        /// (2) Use the TotalResults value from the AccountInfoReader count the results,
        ///     and then incrementally call this method with offset set to 
        ///     your own index, then read one page and close the reader.  Keep extrapolating your index
        ///     move call count, and move your index forward until you get an empty
        ///     reader or exceed your TotalResults value. Be careful about re-accessing
        ///     the same results you've accessed because the server contents may have
        ///     changed (consider probabilistic operations like FTS).
        ///     Note: The maximum value for the 'limit' parameter is 500.  You can only
        ///     retrieve 500 items at a time while paging.
        ///     </para><para> In general,
        ///     paging from Obnevio is not as strongly guaranteed as enumerating all
        ///     results within one connection and as a result, may not necessarily 
        ///     reflect a guaranteed chronological (or any particular) ordering of results.
        ///     If you require this kind of ordering consistency, it is recommended that you
        ///     impose it yourself as described above in (1), which is the more efficient
        ///     way to impose consistent ordering.
        ///     Make sure to close the reader and free up its resources at the end.
        ///     There is no fixed ordering between the different types of trustee accounts.
        /// </para>
        /// </remarks>
        /// <param name="name">
        /// If specified, will return only accounts whose name contains
        /// the given string (case-insensitive.) Use a double colon
        /// '::' to indicate 'starts with' semantics;
        /// [JOEY::] matches JOEY and JOEYC but not 'DJOEY'
        /// </param>
        /// <param name="offset">
        /// Account number to start at, 0 being the first.
        /// </param>
        /// <param name="limit">
        /// Maximum number of results to return.
        /// The maximum value for the 'limit' parameter is 500.
        /// </param>
        /// <param name="order">The sorting direction.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountInfoReader</returns>
        public static AccountInfoReader EnumAll(ISession session, string name = null, int offset = 0, int limit = -1,
                                                SortDirection order = SortDirection.Ascending)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            return Enum(TrusteeType.Any, AccountInfo.AccountFields.All, name, offset, limit, order, session);
        }

        /// <summary>
        /// Returns a reader containing all AccountInfo objects in the repository.
        /// </summary>
        /// <remarks>
        /// <para><b>Note on Paging:</b> You can do your own paging in two ways:
        /// (1) Do all of your paging on the client side.  After you've read all of
        ///     the results in memory either with AccountInfoReader.ReadResults()
        ///     or by using AccountInfoReader in an enumeration statement, simply divide
        ///     up your page size and move forward the index on the current page.
        ///     This approach has the only continuity guarantee in that you can
        ///     guarantee consistency with the results you were given as well as
        ///     with the order.  Note, however, it is not the most efficient approach.
        /// (2) Use the TotalResults value from the AccountInfoReader count the results,
        ///     and then incrementally call this method with offset set to
        ///     your own index, then read one page and close the reader.  Keep extrapolating your index
        ///     move call count, and move your index forward until you get an empty
        ///     reader or exceed your TotalResults value. Be careful about re-accessing
        ///     the same results you've accessed because the server contents may have
        ///     changed (consider probabilistic operations like FTS).
        ///     Note: The maximum value for the 'limit' parameter is 500.  You can only
        ///     retrieve 500 items at a time while paging.
        ///     </para><para> In general,
        ///     paging from Obnevio is not as strongly guaranteed as enumerating all
        ///     results within one connection and as a result, may not necessarily
        ///     reflect a guaranteed chronological (or any particular) ordering of results.
        ///     If you require this kind of ordering consistency, it is recommended that you
        ///     impose it yourself as described above in (1), which is the more efficient
        ///     way to impose consistent ordering.
        ///     Make sure to close the reader and free up its resources at the end.
        ///     There is no fixed ordering between the different types of trustee accounts.
        /// </para>
        /// </remarks>
        /// <param name="fields">An AccountFields struct describing which fields to populate in the AccountInfo objects within the results.</param>
        /// <param name="name">
        /// If specified, will return only accounts whose name contains
        /// the given string (case-insensitive.) Use a double colon
        /// '::' to indicate 'starts with' semantics;
        /// [JOEY::] matches JOEY and JOEYC but not 'DJOEY'
        /// </param>
        /// <param name="offset">
        /// Account number to start at, 0 being the first.
        /// </param>
        /// <param name="limit">
        /// Maximum number of results to return.
        /// The maximum value for the 'limit' parameter is 500.
        /// </param>
        /// <param name="order">The sorting direction.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountInfoReader</returns>
        public static AccountInfoReader EnumAll(AccountInfo.AccountFields fields, string name, int offset, int limit, SortDirection order, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            return Enum(TrusteeType.Any, fields, name, offset, limit, order, session);
        }

        /// <summary>
        /// Returns a reader containing all AccountInfo objects of type TrusteeType.ObnevioUser
        /// in the repository.
        /// </summary>
        /// <remarks>
        /// <para><b>Note on Paging:</b> You can do your own paging in two ways: 
        /// (1) Do all of your paging on the client side.  After you've read all of
        ///     the results in memory either with AccountInfoReader.ReadResults()
        ///     or by using AccountInfoReader in an enumeration statement, simply divide 
        ///     up your page size and move forward the index on the current page.  
        ///     This approach has the only continuity guarantee in that you can 
        ///     guarantee consistency with the results you were given as well as 
        ///     with the order.  Note, however, it is not the most efficient approach.
        /// (2) Use the TotalResults value from the AccountInfoReader count the results,
        ///     and then incrementally call this method with offset set to 
        ///     your own index, then read one page and close the reader.  Keep extrapolating your index
        ///     move call count, and move your index forward until you get an empty
        ///     reader or exceed your TotalResults value. Be careful about re-accessing
        ///     the same results you've accessed because the server contents may have
        ///     changed (consider probabilistic operations like FTS).
        ///     Note: The maximum value for the 'limit' parameter is 500.  You can only
        ///     retrieve 500 items at a time while paging.
        ///     </para><para> In general,
        ///     paging from Obnevio is not as strongly guaranteed as enumerating all
        ///     results within one connection and as a result, may not necessarily 
        ///     reflect a guaranteed chronological (or any particular) ordering of results.
        ///     If you require this kind of ordering consistency, it is recommended that you
        ///     impose it yourself as described above in (1), which is the more efficient
        ///     way to impose consistent ordering.
        ///     Make sure to close the reader and free up its resources at the end.
        /// </para>
        /// </remarks>
        /// <param name="name">
        /// If specified, will return only accounts whose name contains
        /// the given string (case-insensitive.) Use a double colon
        /// '::' to indicate 'starts with' semantics;
        /// [JOEY::] matches JOEY and JOEYC but not 'DJOEY'
        /// </param>
        /// <param name="offset">
        /// Account number to start at, 0 being the first.
        /// </param>
        /// <param name="limit">
        /// Maximum number of results to return.
        /// The maximum value for the 'limit' parameter is 500.
        /// </param>
        /// <param name="order">The sorting direction.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountInfoReader</returns>
        public static AccountInfoReader EnumUsers(ISession session, string name = null, int offset = 0, int limit = -1,
                                                  SortDirection order = SortDirection.Ascending)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            return Enum(TrusteeType.ObnevioUser, AccountInfo.AccountFields.All, name, offset, limit, order, session);
        }

        /// <summary>
        /// Returns a reader containing all AccountInfo objects of type TrusteeType.ObnevioUser
        /// in the repository.
        /// </summary>
        /// <remarks>
        /// <para><b>Note on Paging:</b> You can do your own paging in two ways: 
        /// (1) Do all of your paging on the client side.  After you've read all of
        ///     the results in memory either with AccountInfoReader.ReadResults()
        ///     or by using AccountInfoReader in an enumeration statement, simply divide 
        ///     up your page size and move forward the index on the current page.  
        ///     This approach has the only continuity guarantee in that you can 
        ///     guarantee consistency with the results you were given as well as 
        ///     with the order.  Note, however, it is not the most efficient approach.
        /// (2) Use the TotalResults value from the AccountInfoReader count the results,
        ///     and then incrementally call this method with offset set to 
        ///     your own index, then read one page and close the reader.  Keep extrapolating your index
        ///     move call count, and move your index forward until you get an empty
        ///     reader or exceed your TotalResults value. Be careful about re-accessing
        ///     the same results you've accessed because the server contents may have
        ///     changed (consider probabilistic operations like FTS).
        ///     Note: The maximum value for the 'limit' parameter is 500.  You can only
        ///     retrieve 500 items at a time while paging.
        ///     </para><para> In general,
        ///     paging from Obnevio is not as strongly guaranteed as enumerating all
        ///     results within one connection and as a result, may not necessarily 
        ///     reflect a guaranteed chronological (or any particular) ordering of results.
        ///     If you require this kind of ordering consistency, it is recommended that you
        ///     impose it yourself as described above in (1), which is the more efficient
        ///     way to impose consistent ordering.
        ///     Make sure to close the reader and free up its resources at the end.
        /// </para>
        /// </remarks>
        /// <param name="fields">An AccountFields struct describing which fields to populate in the AccountInfo objects within the results.</param>
        /// <param name="name">
        /// If specified, will return only accounts whose name contains
        /// the given string (case-insensitive.) Use a double colon
        /// '::' to indicate 'starts with' semantics;
        /// [JOEY::] matches JOEY and JOEYC but not 'DJOEY'
        /// </param>
        /// <param name="offset">
        /// Account number to start at, 0 being the first.
        /// </param>
        /// <param name="limit">
        /// Maximum number of results to return.
        /// The maximum value for the 'limit' parameter is 500.
        /// </param>
        /// <param name="order">The sorting direction.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountInfoReader</returns>
        public static AccountInfoReader EnumUsers(AccountInfo.AccountFields fields, string name, int offset, int limit, SortDirection order, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            return Enum(TrusteeType.ObnevioUser, fields, name, offset, limit, order, session);
        }

        /// <summary>
        /// Returns a reader containing all GroupInfo objects in the repository.
        /// </summary>
        /// <remarks>
        /// <para><b>Note on Paging:</b> You can do your own paging in two ways: 
        /// (1) Do all of your paging on the client side.  After you've read all of
        ///     the results in memory either with GroupInfoReader.ReadResults()
        ///     or by using GroupInfoReader in an enumeration statement, simply divide 
        ///     up your page size and move forward the index on the current page.  
        ///     This approach has the only continuity guarantee in that you can 
        ///     guarantee consistency with the results you were given as well as 
        ///     with the order.  Note, however, it is not the most efficient approach.
        /// (2) Use the TotalResults value from the GroupInfoReader count the results,
        ///     and then incrementally call this method with offset set to 
        ///     your own index, then read one page and close the reader.  Keep extrapolating your index
        ///     move call count, and move your index forward until you get an empty
        ///     reader or exceed your TotalResults value. Be careful about re-accessing
        ///     the same results you've accessed because the server contents may have
        ///     changed (consider probabilistic operations like FTS).
        ///     Note: The maximum value for the 'limit' parameter is 500.  You can only
        ///     retrieve 500 items at a time while paging.
        ///     </para><para> In general,
        ///     paging from Obnevio is not as strongly guaranteed as enumerating all
        ///     results within one connection and as a result, may not necessarily 
        ///     reflect a guaranteed chronological (or any particular) ordering of results.
        ///     If you require this kind of ordering consistency, it is recommended that you
        ///     impose it yourself as described above in (1), which is the more efficient
        ///     way to impose consistent ordering.
        ///     Make sure to close the reader and free up its resources at the end.
        /// </para>
        /// </remarks>
        /// <param name="name">
        /// If specified, will return only accounts whose name contains
        /// the given string (case-insensitive.) Use a double colon
        /// '::' to indicate 'starts with' semantics;
        /// [JOEY::] matches JOEY and JOEYC but not 'DJOEY'
        /// </param>
        /// <param name="offset">
        /// Account number to start at, 0 being the first.
        /// </param>
        /// <param name="limit">
        /// Maximum number of results to return.
        /// The maximum value for the 'limit' parameter is 500.
        /// </param>
        /// <param name="order">The sorting direction.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountInfoReader</returns>
        public static AccountInfoReader EnumGroups(ISession session, string name = null, int offset = 0, int limit = -1,
                                                   SortDirection order = SortDirection.Ascending)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            return Enum(TrusteeType.ObnevioGroup, AccountInfo.AccountFields.All, name, offset, limit, order, session);
        }

        /// <summary>
        /// Returns a reader containing all GroupInfo objects in the repository.
        /// </summary>
        /// <remarks>
        /// <para><b>Note on Paging:</b> You can do your own paging in two ways:
        /// (1) Do all of your paging on the client side.  After you've read all of
        ///     the results in memory either with GroupInfoReader.ReadResults()
        ///     or by using GroupInfoReader in an enumeration statement, simply divide 
        ///     up your page size and move forward the index on the current page.  
        ///     This approach has the only continuity guarantee in that you can 
        ///     guarantee consistency with the results you were given as well as 
        ///     with the order.  Note, however, it is not the most efficient approach.
        /// (2) Use the TotalResults value from the GroupInfoReader count the results,
        ///     and then incrementally call this method with offset set to 
        ///     your own index, then read one page and close the reader.  Keep extrapolating your index
        ///     move call count, and move your index forward until you get an empty
        ///     reader or exceed your TotalResults value. Be careful about re-accessing
        ///     the same results you've accessed because the server contents may have
        ///     changed (consider probabilistic operations like FTS).
        ///     Note: The maximum value for the 'limit' parameter is 500.  You can only
        ///     retrieve 500 items at a time while paging.
        ///     </para><para> In general,
        ///     paging from Obnevio is not as strongly guaranteed as enumerating all
        ///     results within one connection and as a result, may not necessarily 
        ///     reflect a guaranteed chronological (or any particular) ordering of results.
        ///     If you require this kind of ordering consistency, it is recommended that you
        ///     impose it yourself as described above in (1), which is the more efficient
        ///     way to impose consistent ordering.
        ///     Make sure to close the reader and free up its resources at the end.
        /// </para>
        /// </remarks>
        /// <param name="fields">An AccountFields struct describing which fields to populate in the AccountInfo objects within the results.</param>
        /// <param name="name">
        /// If specified, will return only accounts whose name contains
        /// the given string (case-insensitive.) Use a double colon
        /// '::' to indicate 'starts with' semantics;
        /// [JOEY::] matches JOEY and JOEYC but not 'DJOEY'
        /// </param>
        /// <param name="offset">
        /// Account number to start at, 0 being the first.
        /// </param>
        /// <param name="limit">
        /// Maximum number of results to return.
        /// The maximum value for the 'limit' parameter is 500.
        /// </param>
        /// <param name="order">The sorting direction.</param>
        /// <param name="session">HTTP connectivity session</param>
        /// <returns>An instance of AccountInfoReader</returns>
        public static AccountInfoReader EnumGroups(AccountInfo.AccountFields fields, string name, int offset, int limit, SortDirection order, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            return Enum(TrusteeType.ObnevioGroup, fields, name, offset, limit, order, session);
        }

        private static AccountInfoReader Enum(TrusteeType type, AccountInfo.AccountFields fields, string name, int offset, int limit, SortDirection order, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            // For TrusteeType.Any no tt filter is added, so both users and groups come back.
            if (type == TrusteeType.ObnevioUser)
                uri.InsertQuery("tt", "user");
            else if (type == TrusteeType.ObnevioGroup)
                uri.InsertQuery("tt", "group");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            // A null or empty name means no name filter.
            if (!string.IsNullOrEmpty(name))
                uri.InsertQuery("name", name);
            // Zero and negative values are left out of the query, so the server default applies;
            // limit's default of -1 means no maxresults is sent.
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);
            if (order == SortDirection.Descending)
                uri.InsertQuery("order", "desc");

            return new AccountInfoReader(uri, session);
        }

        /*
         * Internal methods for getting and saving info 
         */
        internal static void GetFromServer(ref AccountInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 OK is accepted; every other status is decoded into an exception, so
                    // GetInfo reports failure by throwing.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // The result is filled through the ref parameter; callers start with null and
                    // return whatever FromXml leaves there.
                    AccountInfo.FromXml(reader, ref info, session);
                    reader.Close();
                }
            }
        }

        internal static void SaveToServer(AccountInfo info, HttpUrl uri, bool create, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PUT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // The Overwrite header is "F" on create and "T" on update, so the server can tell
                // the two apart for the same PUT.
                request.Headers.Add("Overwrite", create ? "F" : "T");
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                // The request body must be fully written and the writer closed before the request
                // is sent.
                info.ToXml(writer, create);
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A create succeeds only on 201 Created and an update only on 200 OK; any
                    // other status, even another 2xx, is turned into an exception.
                    if (response.StatusCode != (create ? System.Net.HttpStatusCode.Created : System.Net.HttpStatusCode.OK))
                        throw ProtocolUtil.DecodeError(response);

                    if (create)
                    {
                        // Update info with the new values
                        string idstr = response.GetResponseHeader("X-LF-ID");
                        // The Id and SID headers are optional. When one is absent, the matching
                        // property keeps its old value.
                        if (idstr != null)
                            info.Id = int.Parse(idstr, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        string sid = response.GetResponseHeader("X-LF-SID");
                        if (sid != null)
                            info.LFSid = new LFSecurityIdentifier(sid);
                    }
                }
            }
        }

        internal static void SaveNamedUserStatus(AccountInfo info, ServerSession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This call goes through ServerSession directly rather than SessionHelper.
            using (HttpRequest request = session.CreateRequest(new HttpUrl("/+LF/lfnameduser")))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement(XmlUtil.DEFAULT_NSPREFIX, "nameduser", XmlUtil.ELEMENTS_NS);
                writer.WriteElementString("name", XmlUtil.ELEMENTS_NS, info.name);
                // This writes info.lfSid.Value, so lfSid must be set; a null there throws before
                // anything is sent.
                writer.WriteElementString("sid", XmlUtil.ELEMENTS_NS, info.lfSid.Value);
                writer.WriteElementString("lfnameduserstatus", XmlUtil.ELEMENTS_NS, ((int)info.status).ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.Close();

                using (HttpResponse response = request.SendRequest())
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Both 200 and 204 count as a successful delete.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK
                        && response.StatusCode != System.Net.HttpStatusCode.NoContent)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        internal static void SendLinkRequest(IEnumerable<LFSecurityIdentifier> winSids, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement(XmlUtil.DEFAULT_NSPREFIX, "col", XmlUtil.ELEMENTS_NS);
                foreach (LFSecurityIdentifier sid in winSids)
                {
                    writer.WriteStartElement("winacct", XmlUtil.ELEMENTS_NS);
                    // Each SID goes out as its string Value in the name attribute. An empty
                    // sequence writes an empty col element, which the docs describe as clearing
                    // the links.
                    writer.WriteAttributeString("name", sid.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        internal static void SendLinkRequest(IEnumerable<SecurityIdentifier> winSids, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement(XmlUtil.DEFAULT_NSPREFIX, "col", XmlUtil.ELEMENTS_NS);
                foreach (SecurityIdentifier sid in winSids)
                {
                    writer.WriteStartElement("winacct", XmlUtil.ELEMENTS_NS);
                    writer.WriteAttributeString("name", sid.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        internal static void SendMembershipRequest(IEnumerable<string> members, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement(XmlUtil.DEFAULT_NSPREFIX, "members", XmlUtil.ELEMENTS_NS);
                foreach (string memberName in members)
                {
                    writer.WriteStartElement("trustee", XmlUtil.ELEMENTS_NS);
                    // Member names are written as given; no prefix is stripped and nothing is
                    // removed as a duplicate.
                    writer.WriteAttributeString("name", memberName);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }


        /* 
         * Private helper methods
         */
        private static LFSecurityIdentifier TranslateSecurityIdentifier(LFIdentityReference ident)
        {
            // A null reference gives null instead of throwing.
            if (ident == null)
                return null;
            return (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
        }

        /*
         * Internal methods for generating URIs
         */ 
        internal static HttpUrl GetUri(int trusteeId)
        {
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            uri.InsertQuery("id", trusteeId);
            return uri;
        }
        internal static HttpUrl GetUri(int trusteeId, string fields)
        {
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            uri.InsertQuery("id", trusteeId);
            uri.InsertQuery("fields", fields);
            return uri;
        }
        internal static HttpUrl GetUri(LFSecurityIdentifier trusteeSid)
        {
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            // SID lookups put the SID in the path, while Id lookups pass the Id as a query value.
            uri.AddPathComponent(trusteeSid.Value);
            return uri;
        }
        internal static HttpUrl GetUri(LFSecurityIdentifier trusteeSid, string fields)
        {
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            uri.AddPathComponent(trusteeSid.Value);
            uri.InsertQuery("fields", fields);
            return uri;
        }
        internal static HttpUrl GetUri(string trusteeName)
        {
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            // Names also go in the path, so a name is one path component of the trustee URL.
            uri.AddPathComponent(trusteeName);
            return uri;
        }
        internal static HttpUrl GetUri(string trusteeName, string fields)
        {
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            uri.AddPathComponent(trusteeName);
            uri.InsertQuery("fields", fields);
            return uri;
        }
        internal static HttpUrl GetAddMemberUri(string groupName)
        {
            HttpUrl url = new HttpUrl("/+LF/addmembers");
            url.InsertQuery("name", groupName);
            return url;
        }
        internal static HttpUrl GetDelMemberUri(string groupName)
        {
            HttpUrl url = new HttpUrl("/+LF/delmembers");
            url.InsertQuery("name", groupName);
            return url;
        }

        // Helper function for generating fields fragments for URIs based on a AccountFields struct.
        internal static string GetFragmentFromFields(AccountInfo.AccountFields fields)
        {
            // A value with no bits set would produce an empty fragment, so it is rejected
            // outright.
            if (fields == 0)
                throw new ArgumentOutOfRangeException("fields");
            // All is returned as the whole constant string rather than built bit by bit.
            if (fields == AccountInfo.AccountFields.All)
                return FIELDS_URI_FRAGMENT;

            // Must request the four default fields first.
            AccountInfo.AccountFields requiredFlags = AccountInfo.AccountFields.Id
                                                      | AccountInfo.AccountFields.Sid | AccountInfo.AccountFields.Name
                                                      | AccountInfo.AccountFields.TrusteeType;
            // Every specific field set must include these four bits, otherwise the call throws
            // before any request is built.
            if ((fields & requiredFlags) != requiredFlags)
                throw new ArgumentException("Id, Name, Sid and TrusteeType are required fields.", "fields");
            // Only the first 19 bits can ever map to a field name; any higher bit set in fields is
            // silently ignored.
            string[] fieldsFragmentFields = FIELDS_URI_FRAGMENT.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            var fieldStr = new StringBuilder(16);
            for (int x = 0; x < fieldsFragmentFields.Length; x++)
            {
                // The bit for each field is its position in FIELDS_URI_FRAGMENT, so the fragment
                // order must match the AccountFields bit order. For example, with fields =
                // Id|Sid|Name|TrusteeType (bits 0 to 3), the loop yields "id|sid|name|tt".
                var accountField = (AccountInfo.AccountFields)(1 << x);
                if ((fields & accountField) == accountField)
                {
                    if (fieldStr.Length != 0)
                        fieldStr.Append('|');
                    fieldStr.Append(fieldsFragmentFields[x]);
                }
            }
            return fieldStr.ToString();
        }
    }
}
