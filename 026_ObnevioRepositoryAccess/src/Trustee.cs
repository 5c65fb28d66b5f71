using Obnevio.HttpClient;
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A class containing static methods for retrieving and setting user and group security
    /// information.
    /// </summary>
    public static class Trustee
    {
        /// <summary>
        /// The order of these names is part of the contract with GetFragmentFromFields. The name at
        /// position i is sent when bit (1 &lt;&lt; i) of TrusteeInfo.TrusteeFields is set. For
        /// example, bit 0 selects "sid", bit 3 selects "priv" and bit 17 selects "nameduserstatus".
        /// Inserting, removing or reordering a name shifts every later bit onto a different server
        /// field name.
        /// </summary>
        internal const string Fields = "sid|tt|uif|priv|auditmask|auditmaskassigned|readonlyaccess|tags|lastlogon|lastlogout|linkedaccts|effpriv|effuif|effauditmask|efftags|effreadonly|lfnameduserstatus|nameduserstatus";

        #region Public Methods

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group corresponding to the
        /// given Obnevio user or group ID. The user or group will be retrieved from the
        /// repository the given session is connected to.
        /// </summary>
        /// <param name="trusteeId">The Obnevio user or group ID.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object for the corresponding user or group
        /// or <c>null</c> if an error occurred.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="trusteeId"/> is not a positive number.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException">trusteeId is nonexistent.</exception>
        /// <exception cref="RepositoryException">A repository error occurred.</exception>
        /// <remarks>
        /// This method obtains every property of the user or group.  If you require only a subset
        /// of properties, use the <see cref="TrusteeInfo.TrusteeFields "/> enumeration and the
        /// <see cref="GetInfo(int, TrusteeInfo.TrusteeFields, ISession)"/> methods.
        /// </remarks>
        /// <exception cref="MalformedDataException"><paramref name="trusteeId"/> exists in repository, but repository response is missing tag 'accesstokeninfo'.</exception>
        public static TrusteeInfo GetInfo(int trusteeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // AllDirect is the default mask. It goes through the partial-fields path and so has to
            // include Sid and TrusteeType.
            return GetInfo(trusteeId, TrusteeInfo.TrusteeFields.AllDirect, session);
        }

        /// <summary>
        /// Gets a subset of the <see cref="TrusteeInfo"/> object for the user or group corresponding 
        /// to the given Obnevio user or group ID. The user or group will be retrieved from the
        /// repository the given session is connected to.
        /// </summary>
        /// <param name="trusteeId">The Obnevio user or group ID.</param>
        /// <param name="fields">
        /// The fields requesting from server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object for the corresponding user or group
        /// or <c>null</c> if an error occurred.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="trusteeId"/> is not a positive number,
        /// or <paramref name="fields"/> is 0.
        /// </exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException">trusteeId is nonexistent.</exception>
        /// <exception cref="RepositoryException">A repository error occurred.</exception>
        /// <exception cref="MalformedDataException"><paramref name="trusteeId"/> exists in repository, but repository response is missing tag 'accesstokeninfo'.</exception>
        /// <example>
        /// The following extracts the user or group trustee type from the repository server
        /// and prints to the console:
        /// <code lang="cs">
        /// TrusteeInfo trusteeInfo = Trustee.GetInfo(trusteeId, TrusteeInfo.TrusteeFields.Sid | TrusteeInfo.TrusteeFields.TrusteeType, session);
        /// Console.WriteLine("TrusteeType: " + trusteeInfo.TrusteeType);
        /// </code>
        /// <code lang="vb">
        /// Dim trusteeInfo as TrusteeInfo = Trustee.GetInfo(trusteeId, trusteeFields, session)
        /// Console.WriteLine("TrusteeType: " &amp; trusteeInfo.TrusteeType)
        /// </code>
        /// </example>
        public static TrusteeInfo GetInfo(int trusteeId, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (trusteeId < 1)
                throw new ArgumentOutOfRangeException("trusteeId");
            if (session == null)
                throw new ArgumentNullException("session");

            // Built with only the session. Every property is populated by GetFromServer from the
            // server reply.
            TrusteeInfo info = new TrusteeInfo(session);
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            // The fields value is computed before the request. An invalid mask throws
            // ArgumentOutOfRangeException or ArgumentException without contacting the server.
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            uri.InsertQuery("id", trusteeId);

            // If the reply has no trustee-like element, the returned object keeps its constructed
            // defaults rather than the method returning null.
            GetFromServer(info, uri, session);
            return info;
        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group 
        /// corresponding to the given user or group name in the repository
        /// the session is connected to. If Obnevio Directory Server is not 
        /// configured, the given name will be treated as Windows account.
        /// </summary>
        /// <param name="trusteeName">The Obnevio user or group name.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object for a user or group whose name matches 
        /// the given <paramref name="trusteeName"/> if such user or group exists; 
        /// otherwise, returns <c>null</c>. If the Obnevio Directory Server is 
        /// configured, the given name could be a Windows account, LDAP account, or 
        /// Obnevio Directory Server group name. Otherwise, only a Windows account 
        /// is allowed.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="trusteeName"/> is <c>null</c> or empty, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> no trustee found for given trusteeName. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred, or the given <paramref name="trusteeName"/> represents an LDAP or LFDS user which cannot be differentiated from a Windows user. </exception>
        /// <exception cref="MalformedDataException"><paramref name="trusteeName"/> resolves to a Windows account, but repository response is missing tag 'accesstokeninfo'.</exception>
        public static TrusteeInfo GetInfo(string trusteeName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(trusteeName))
                throw new System.ArgumentException("Trustee name cannot be null or empty.", "trusteeName");
            else if (session == null)
                throw new ArgumentNullException("session");

            // How the name is interpreted (Windows, LDAP or Obnevio Directory Server) is decided
            // by the AccountReference name constructor before the sid lookup.
            return GetInfo(new AccountReference(trusteeName, session), session);

        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group 
        /// corresponding to the given user or group name in the repository
        /// the session is connected to. If Obnevio Directory Server is not 
        /// configured, the given name will be treated as Windows account.
        /// </summary>
        /// <param name="trusteeName">The Obnevio user or group name.</param>
        /// <param name="fields">
        /// The fields requesting from server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>. 
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object for a user or group whose name matches 
        /// the given <paramref name="trusteeName"/> if such user or group exists; 
        /// otherwise, returns <c>null</c>. If the Obnevio Directory Server is 
        /// configured, the given name could be a Windows account, LDAP account, or 
        /// Obnevio Directory Server group name. Otherwise, only a Windows account 
        /// is allowed.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="trusteeName"/> is <c>null</c> or empty, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> no trustee found for given trusteeName. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred, or the given <paramref name="trusteeName"/> represents an LDAP or LFDS user which cannot be differentiated from a Windows user. </exception>
        /// <exception cref="MalformedDataException"><paramref name="trusteeName"/> resolves to a Windows account, but repository response is missing tag 'accesstokeninfo'.</exception>
        /// <example>
        /// The following extracts the user or group trustee type from the repository server
        /// and prints to the console:
        /// <code lang="cs">
        /// TrusteeInfo trusteeInfo = Trustee.GetInfo(trusteeName, TrusteeInfo.TrusteeFields.Sid | TrusteeInfo.TrusteeFields.TrusteeType, session);
        /// Console.WriteLine("TrusteeType: " + trusteeInfo.TrusteeType);
        /// </code>
        /// <code lang="vb">
        /// Dim trusteeInfo as TrusteeInfo = Trustee.GetInfo(trusteeName, trusteeFields, session)
        /// Console.WriteLine("TrusteeType: " &amp; trusteeInfo.TrusteeType)
        /// </code>
        /// </example>
        public static TrusteeInfo GetInfo(string trusteeName, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(trusteeName))
                throw new System.ArgumentException("Trustee name cannot be null or empty.", "trusteeName");
            else if (session == null)
                throw new ArgumentNullException("session");

            return GetInfo(new AccountReference(trusteeName, session), fields, session);

        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// corresponding to the specified user or group name and organization information
        /// in the repository the session is connected to. The organization information
        /// is only applicable to Obnevio Directory Server user account.
        /// </summary>
        /// <param name="lfdsTrusteeName">The Obnevio Directory Server user or group name.</param>
        /// <param name="organization">The fully distinguished name of the 
        /// Obnevio Directory Server user or group. This should be an empty
        /// string for Obnevio Directory Server group.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if the 
        /// combined name and name node is incorrect.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="lfdsTrusteeName"/> is <c>null</c> or empty, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> no trustee found for given lfdsTrusteeName. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeInfo GetInfo(string lfdsTrusteeName, string organization, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(lfdsTrusteeName))
                throw new System.ArgumentException("Trustee name cannot be null or empty.", "lfdsTrusteeName");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The name and organization pair is resolved to a sid by the AccountReference
            // constructor.
            return GetInfo(new AccountReference(lfdsTrusteeName, organization, session), session);
        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// corresponding to the specified user or group name and organization information
        /// in the repository the session is connected to. The organization information
        /// is only applicable to Obnevio Directory Server user account.
        /// </summary>
        /// <param name="lfdsTrusteeName">The Obnevio Directory Server user or group name.</param>
        /// <param name="organization">The fully distinguished name of the 
        /// Obnevio Directory Server user or group.  This should be an empty
        /// string  for Obnevio Directory Server group.
        /// </param>
        /// <param name="fields">
        /// The fields requesting from server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>. 
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if the 
        /// combined name and name node is incorrect.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="lfdsTrusteeName"/> is <c>null</c> or empty, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> no trustee found for given lfdsTrusteeName. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeInfo GetInfo(string lfdsTrusteeName, string organization, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(lfdsTrusteeName))
                throw new System.ArgumentException("Trustee name cannot be null or empty.", "lfdsTrusteeName");
            else if (session == null)
                throw new ArgumentNullException("session");

            return GetInfo(new AccountReference(lfdsTrusteeName, organization, session), fields, session);
        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="ident">
        /// The LFIdentityReference of a user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the LIdentityReference is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="ident"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeInfo GetInfo(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The identity is used directly when it is already an LFSecurityIdentifier. Other
            // identities are translated, and the direct cast throws if translation returns another
            // type.
            LFSecurityIdentifier sid = ident as LFSecurityIdentifier;
            if (sid == null)
                sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));

            return GetInfo(sid, session);
        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="ident">
        /// The SecurityIdentifier of the user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the SecurityIdentifier is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="ident"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static TrusteeInfo GetInfo(IdentityReference ident, ISession session)
        {
            // The framework identity is converted first. The null checks then happen in the
            // LFIdentityReference overload.
            return GetInfo(LFIdentityReference.ConvertToLFIdentityReference(ident), session);
        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="ident">
        /// The LFIdentityReference of the user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="fields">
        /// The fields requesting from server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>. 
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the LFIdentityReference is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="ident"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeInfo GetInfo(LFIdentityReference ident, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            LFSecurityIdentifier sid = ident as LFSecurityIdentifier;
            if (sid == null)
                sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));

            return GetInfo(sid, fields, session);
        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="sid">
        /// The Obnevio security identifier of a user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the LFSecurityIdentifier is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="sid"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static TrusteeInfo GetInfo(LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The sid-based overloads build the object around the sid and let Refresh do the
            // request. The id-based overload instead builds a URI and uses GetFromServer.
            TrusteeInfo trustee = new TrusteeInfo(sid, session);
            trustee.Refresh(false);
            return trustee;
        }

        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="sid">
        /// The SecurityIdentifier of the user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the SecurityIdentifier is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="sid"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static TrusteeInfo GetInfo(SecurityIdentifier sid, ISession session)
        {
            // Conversion comes before the null check in the LFSecurityIdentifier overload, so a
            // null sid reaches ToLFSid first.
            return GetInfo(LFSecurityIdentifier.ToLFSid(sid), session);
        }

        /// <summary>
        /// Gets a subset of the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="sid">
        /// The Obnevio security identifier of the user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="fields">
        /// The fields requesting from server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>. 
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the LFSecurityIdentifier object is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="sid"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static TrusteeInfo GetInfo(LFSecurityIdentifier sid, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");

            TrusteeInfo trustee = new TrusteeInfo(sid, session);
            // The caller's fields mask reaches Refresh as it is. A zero mask, or one missing Sid
            // or TrusteeType, fails there.
            trustee.Refresh(fields, false);
            return trustee;
        }


        /// <summary>
        /// Gets the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="lfIdent">
        /// The Account Reference of a user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the IAccountRef object is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="lfIdent"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static TrusteeInfo GetInfo(AccountReference lfIdent, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfIdent == null)
                throw new System.ArgumentNullException("lfIdent");
            else if (session == null)
                throw new ArgumentNullException("session");

            // Resolving the account to a sid can contact the server before the trustee itself is
            // fetched.
            return GetInfo(lfIdent.LFToSecurityIdentifier(), session);
        }

        /// <summary>
        /// Gets a subset of the <see cref="TrusteeInfo"/> object for the user or group
        /// with the given sid in the repository the session is connected to.
        /// </summary>
        /// <param name="lfIdent">
        /// The Account Reference of the user or group whose <see cref="TrusteeInfo"/> object is reqeusted.
        /// </param>
        /// <param name="fields">
        /// The fields requesting from server, LFencoded as <see cref="TrusteeInfo.TrusteeFields"/>. 
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object of a user or group or <c>null</c> if
        /// the IAccountRef object is <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="lfIdent"/> is <c>null</c>, or <paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static TrusteeInfo GetInfo(AccountReference lfIdent, TrusteeInfo.TrusteeFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfIdent == null)
                throw new System.ArgumentNullException("lfIdent");
            else if (session == null)
                throw new ArgumentNullException("session");

            return GetInfo(lfIdent.LFToSecurityIdentifier(), fields, session);
        }


        /// <summary>
        /// Gets the effective security of the user or group corresponding to the
        /// specified <see cref="AccountReference"/> object in the repository the session
        /// is connected to.
        /// </summary>
        /// <param name="lfIdent">The account reference for the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="TrusteeInfo"/> object containing the effective security
        /// information for the user or group.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="lfIdent"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given <paramref name="lfIdent"/>. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static TrusteeInfo GetEffectiveSecurity(AccountReference lfIdent, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfIdent == null)
                throw new System.ArgumentNullException("lfIdent");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The account is resolved to its sid, and the sid overload then requests only the
            // effective fields.
            return GetEffectiveSecurity(lfIdent.LFToSecurityIdentifier(), session);
        }

        /// <summary>
        /// Gets the effective security of the user or group correponding to the
        /// specified <see cref="LFSecurityIdentifier"/> object from the repository the session
        /// is connected to.
        /// </summary>
        /// <param name="sid">The <see cref="LFSecurityIdentifier"/> object for the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The TrusteeInfo object containing the effective security information for the user 
        /// or group.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static TrusteeInfo GetEffectiveSecurity(LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");

            // Refresh(..., false) fills the object from the server at once, so a missing trustee
            // surfaces as an exception here.
            TrusteeInfo trustee = new TrusteeInfo(sid, session);
            // Sid and TrusteeType are included because every partial field request must carry
            // both. The rest are the effective-value fields only.
            trustee.Refresh(TrusteeInfo.TrusteeFields.Sid | TrusteeInfo.TrusteeFields.TrusteeType | TrusteeInfo.TrusteeFields.EffectivePrivileges |
                            TrusteeInfo.TrusteeFields.EffectiveFeatureRights | TrusteeInfo.TrusteeFields.EffectiveAuditMasks |
                            TrusteeInfo.TrusteeFields.EffectiveTags | TrusteeInfo.TrusteeFields.EffectiveReadonly, false);
            return trustee;
        }

        /// <summary>
        /// Sets the <see cref="TrusteeInfo"/> properties of the user or group corresponding
        /// to the specified user or group ID.
        /// </summary>
        /// <param name="trusteeId">The Obnevio user or group ID.</param>
        /// <param name="info">The <see cref="TrusteeInfo"/> object containing the changes.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="trusteeId"/> is not a positive number.</exception>
        /// <exception cref="ArgumentNullException"><para><paramref name="info"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static void SetInfo(int trusteeId, TrusteeInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (trusteeId < 1)
                throw new ArgumentOutOfRangeException("trusteeId");
            if (info == null)
                throw new System.ArgumentNullException("info");
            else if (session == null)
                throw new ArgumentNullException("session");

            // Updates by id always go through SaveToServer with a null account reference, so the
            // request is always a PUT.
            HttpUrl uri = new HttpUrl("/+LF/trustee");
            uri.InsertQuery("id", trusteeId);

            SaveToServer(info, null, uri, session);
        }

        /// <summary>
        /// Sets the <see cref="TrusteeInfo"/> properties of the user or group
        /// corresponding to the given user or group name. If Obnevio Directory Server
        /// is not configured, the given name will be treated as Windows account.
        /// </summary>
        /// <param name="trusteeName">The Obnevio user or group name.</param>
        /// <param name="info">
        /// The <see cref="TrusteeInfo"/> object containing the changes.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="trusteeName"/> is <c>null</c> or empty,</para>
        /// <para>or<para><paramref name="info"/> is <c>null</c>,</para></para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred, or the given <paramref name="trusteeName"/> represents 
        /// an ambiguous name. Please use <see cref="SetInfo(AccountReference, TrusteeInfo, ISession)"/> instead and
        /// set <see cref="AccountReference"/> object with Windows or LDAP affinity. </exception>
        public static void SetInfo(string trusteeName, TrusteeInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(trusteeName))
                throw new System.ArgumentException("Trustee name cannot be null or empty.", "trusteeName");
            if (info == null)
                throw new System.ArgumentNullException("info");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The name is resolved by the AccountReference constructor. That choice of account
            // type then decides the endpoint and method in the overload below.
            SetInfo(new AccountReference(trusteeName, session), info, session);
        }

        /// <summary>
        /// Sets the <see cref="TrusteeInfo"/> properties of the user or group 
        /// corresponding to the specified LFIdentityReference object.
        /// </summary>
        /// <param name="acctRef">
        /// The account reference name of a user or group whose <see cref="TrusteeInfo"/> properties 
        /// is to be set.
        /// </param>
        /// <param name="info">The <see cref="TrusteeInfo"/> object containing the changes.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="acctRef"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="info"/> is <c>null</c>,</para></para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static void SetInfo(AccountReference acctRef, TrusteeInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acctRef == null)
                throw new System.ArgumentNullException("acctRef");
            else if (info == null)
                throw new System.ArgumentNullException("info");
            else if (session == null)
                throw new ArgumentNullException("session");

            // Accounts backed by an external directory (Windows, LDAP, Obnevio Directory Server)
            // are written through the setacctsec endpoint. SaveToServer then sends the account
            // reference in the body. All other trustees are addressed by putting their security
            // identifier value in the path.
            HttpUrl uri = new HttpUrl(acctRef.TrusteeType != TrusteeType.LdapAccount &&
                acctRef.TrusteeType != TrusteeType.WindowsAccount &&
                acctRef.TrusteeType != TrusteeType.LfdsAccount ?
                                        "/+LF/trustee/" + acctRef.LFToSecurityIdentifier().Value :
                    "/+LF/setacctsec");

            SaveToServer(info, acctRef, uri, session);
        }

        /// <summary>
        /// Deletes the specified user or group account security data. There should be no
        /// tags, watermarks, and audit reasons left associated with this user or group
        /// account. Deleting non-account user or group security is not supported.
        /// </summary>
        /// <param name="ident">
        /// The <see cref="LFIdentityReference"/> object of the user or group 
        /// whose security data is to be deleted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static void DeleteSecurity(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The identity is used directly when it is already an LFSecurityIdentifier, and
            // translated otherwise. The direct cast throws when the translation yields another
            // type.
            LFSecurityIdentifier sid = ident as LFSecurityIdentifier;
            if (sid == null)
                sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));

            DeleteSecurity(sid, session);
        }

        /// <summary>
        /// Deletes the specified user or group account security data. This method will delete 
        /// the user or group if the trustee type is Windows or LDAP account, and there are no 
        /// audit reasons, tags, or watermarks left that are associated with it. The method
        /// will fail if the specified user or group the non-account user or group security type.
        /// </summary>
        /// <param name="ident">
        /// The <see cref="IdentityReference"/> object of the user or group 
        /// whose security data is to be deleted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static void DeleteSecurity(IdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The framework identity is turned into a SecurityIdentifier. If it is already one it
            // is used directly, otherwise it is translated, and the cast throws when the
            // translation yields another type.
            SecurityIdentifier sid = ident as SecurityIdentifier;
            if (sid == null)
                sid = (SecurityIdentifier)ident.Translate(typeof(SecurityIdentifier));

            DeleteSecurity(sid, session);
        }

        /// <summary>
        /// Deletes the specified user or group account security data. This method will delete 
        /// the user or group if the trustee type is Windows or LDAP account, and there are no 
        /// audit reasons, tags, or watermarks left that are associated with it. The method
        /// will fail if the specified user or group the non-account user or group security type.
        /// </summary>
        /// <param name="sid">
        /// The <see cref="LFSecurityIdentifier"/> object of the user or group 
        /// whose security data is to be deleted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static void DeleteSecurity(LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");
            // Only account sids can be deleted. Repository-only trustees are refused with
            // InvalidOperationException before any request is built.
            if (!AccountReference.IsAccountSid(sid))
                throw new System.InvalidOperationException("Only Windows and Ldap accounts can have their Obnevio trustee information deleted.");

            HttpUrl uri = new HttpUrl("/+LF/delacctsec");
            // All four kinds of associated data (audit reasons, security, tags, watermarks) are
            // flagged for removal in the same request.
            uri.InsertQuery("auditreasons", 1);
            uri.InsertQuery("security", 1);
            uri.InsertQuery("tags", 1);
            uri.InsertQuery("watermarks", 1);

            // The LDAP flag only decides whether the body element is ldapacct or winacct.
            DeleteFromServer(uri, sid, AccountReference.IsLdapAccountSid(sid), session);
        }

        /// <summary>
        /// Deletes the specified user or group account security data. This method will delete 
        /// the user or group if the trustee type is Windows or LDAP account, and there are no 
        /// audit reasons, tags, or watermarks left that are associated with it. The method
        /// will fail if the specified user or group the non-account user or group security type.
        /// </summary>
        /// <param name="sid">
        /// The <see cref="SecurityIdentifier"/> object of the user or group 
        /// whose security data is to be deleted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static void DeleteSecurity(SecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");
            // Same account-only rule as the LFSecurityIdentifier overload, checked on the
            // framework sid.
            if (!AccountReference.IsAccountSid(sid))
                throw new System.InvalidOperationException("Only Windows and Ldap accounts can have their Obnevio trustee information deleted.");

            HttpUrl uri = new HttpUrl("/+LF/delacctsec");
            uri.InsertQuery("auditreasons", 1);
            uri.InsertQuery("security", 1);
            uri.InsertQuery("tags", 1);
            uri.InsertQuery("watermarks", 1);

            DeleteFromServer(uri, sid, AccountReference.IsLdapAccountSid(sid), session);
        }

        /// <summary>
        /// Deletes the specified user or group account security data. This method will delete 
        /// the user or group if the trustee type is Windows or LDAP account, and there are no 
        /// audit reasons, tags, or watermarks left that are associated with it. The method
        /// will fail if the specified user or group the non-account user or group security type.
        /// </summary>
        /// <param name="acctRef">
        /// The <see cref="AccountReference"/> object of the user or group whose security data is 
        /// to be deleted.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="acctRef"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static void DeleteSecurity(AccountReference acctRef, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acctRef == null)
                throw new System.ArgumentNullException("acctRef");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The account reference is converted to its sid, so the account-only check in the sid
            // overload applies.
            DeleteSecurity(acctRef.LFToSecurityIdentifier(), session);
        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="LFIdentityReference "/> object.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object referencing an account.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="TrusteeAttributeCollection"/> containing all of the Obnevio directory
        /// and application attributes and values for the account.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeAttributeCollection GetAttributes(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetAttributes(ident, null, session);
        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="IdentityReference"/> object.
        /// </summary>
        /// <param name="ident">An IdentityReference object referencing an account.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="TrusteeAttributeCollection"/> containing all of the Obnevio directory
        /// and application attributes and values for the account.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static TrusteeAttributeCollection GetAttributes(IdentityReference ident, ISession session)
        {
            return GetAttributes(LFIdentityReference.ConvertToLFIdentityReference(ident), session);

        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="AccountReference"/> object.
        /// </summary>
        /// <param name="lfAcct">An <see cref="AccountReference"/> referencing an account.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="TrusteeAttributeCollection"/> containing all of the Obnevio directory
        /// and application attributes and values for the account.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="lfAcct"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeAttributeCollection GetAttributes(AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetAttributes(lfAcct, null, session);

        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="LFIdentityReference"/> object that match the specified wildcard filter.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object referencing an account.</param>
        /// <param name="filter">A string containing a wildcard filter for matching attribute names.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="TrusteeAttributeCollection"/> containing all of the Obnevio directory
        /// and application attributes and values for the account that match the wildcard filter.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeAttributeCollection GetAttributes(LFIdentityReference ident, string filter, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            LFSecurityIdentifier sid = ident as LFSecurityIdentifier;
            if (sid == null)
                sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));

            // Filter is set before Refresh so the server reply is already limited to matching
            // attribute names. A null filter is passed on as it is.
            TrusteeAttributeCollection attributes = new TrusteeAttributeCollection(sid, session);
            attributes.Filter = filter;
            attributes.Refresh(false);
            return attributes;
        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="LFIdentityReference"/> object that match the specified wildcard filter.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object referencing an account.</param>
        /// <param name="filter">A string containing a wildcard filter for matching attribute names.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="TrusteeAttributeCollection"/> containing all of the Obnevio directory
        /// and application attributes and values for the account that match the wildcard filter.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static TrusteeAttributeCollection GetAttributes(IdentityReference ident, string filter, ISession session)
        {
            return GetAttributes(LFIdentityReference.ConvertToLFIdentityReference(ident), filter, session);
        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="LFIdentityReference"/> object.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object referencing an account.</param>
        /// <param name="filter">A string containing a wildcard filter for matching attribute names.</param>
        /// <param name="prefixes">List of lowercase namespaces to only retrieve attributes for.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="TrusteeAttributeCollection"/> containing all of the Obnevio directory
        /// and application attributes and values for the account that match the wildcard filter.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeAttributeCollection GetAttributes(LFIdentityReference ident, string filter,
            IEnumerable<string> prefixes, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            LFSecurityIdentifier sid = ident as LFSecurityIdentifier;
            if (sid == null)
                sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));

            TrusteeAttributeCollection attributes = new TrusteeAttributeCollection(sid, session);
            attributes.Filter = filter;
            // A null prefix list means no namespace restriction. Each prefix is added as given,
            // with no lowercasing here.
            if (prefixes != null)
            {
                foreach (string prefix in prefixes)
                    attributes.AddPrefix(prefix);
            }
            attributes.Refresh(false);
            return attributes;
        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="AccountReference"/> object that match the specified wildcard filter.
        /// </summary>
        /// <param name="lfAcct">An <see cref="AccountReference"/> object referencing an account.</param>
        /// <param name="filter">A string containing a wildcard filter for matching attribute names.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A TrusteeAttributeCollection containing all of the Obnevio directory
        /// and application attributes and values for the account that match the wildcard filter.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="lfAcct"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeAttributeCollection GetAttributes(AccountReference lfAcct, string filter, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcct == null)
                throw new System.ArgumentNullException("lfAcct");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The account is resolved to its sid before the collection is built.
            TrusteeAttributeCollection attributes = new TrusteeAttributeCollection(lfAcct.LFToSecurityIdentifier(), session);
            attributes.Filter = filter;
            attributes.Refresh(false);
            return attributes;
        }

        /// <summary>
        /// Gets all of the Obnevio directory and application attributes and values for the account
        /// referenced by the passed <see cref="AccountReference"/> object that match the specified wildcard filter.
        /// </summary>
        /// <param name="lfAcct">An <see cref="AccountReference"/> object referencing an account.</param>
        /// <param name="filter">A string containing a wildcard filter for matching attribute names.</param>
        /// <param name="prefixes">List of lowercase namespaces to only retrieve attributes for.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A TrusteeAttributeCollection containing all of the Obnevio directory
        /// and application attributes and values for the account that match the wildcard filter.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="lfAcct"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static TrusteeAttributeCollection GetAttributes(AccountReference lfAcct, string filter,
            IEnumerable<string> prefixes, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcct == null)
                throw new System.ArgumentNullException("lfAcct");
            else if (session == null)
                throw new ArgumentNullException("session");

            TrusteeAttributeCollection attributes = new TrusteeAttributeCollection(lfAcct.LFToSecurityIdentifier(), session);
            attributes.Filter = filter;
            if (prefixes != null)
            {
                foreach (string prefix in prefixes)
                    attributes.AddPrefix(prefix);
            }
            attributes.Refresh(false);
            return attributes;
        }

        /// <summary>
        /// Sets the specified attributes for an account's directory or application namespace referenced by the 
        /// passed <see cref="LFIdentityReference"/> object.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object referencing an account.</param>
        /// <param name="changes">A Dictionary of attributes and values to be set.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static void SetAttributes(LFIdentityReference ident, Dictionary<string, string> changes, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            LFSecurityIdentifier sid = ident as LFSecurityIdentifier;
            if (sid == null)
                sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));


            // The collection is only filled with the requested changes and is never refreshed
            // first. Only the keys in changes are sent.
            TrusteeAttributeCollection attributes = new TrusteeAttributeCollection(sid, session);
            // Perform the changes we need to here!
            if (changes != null)
            {
                // Changes are applied in dictionary order. Setting and removing the same key
                // cannot both occur, because dictionary keys are unique.
                foreach (KeyValuePair<string, string> pair in changes)
                {
                    // if the value is null then we want to delete this attribute, otherwise set it
                    if (pair.Value != null)
                        attributes[pair.Key] = pair.Value;
                    else
                        attributes.Remove(pair.Key);
                }
                // A null changes dictionary sends nothing at all. An empty one still calls Save.
                attributes.Save();
            }
        }


        /// <summary>
        /// Sets the specified attributes for an account's directory or application namespace referenced by the 
        /// passed <see cref="AccountReference"/> object.
        /// </summary>
        /// <param name="lfAcct">An AccountReference object referencing an account.</param>
        /// <param name="changes">A Dictionary of attributes and values to be set.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="lfAcct"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static void SetAttributes(AccountReference lfAcct, Dictionary<string, string> changes, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcct == null)
                throw new System.ArgumentNullException("lfAcct");
            else if (session == null)
                throw new ArgumentNullException("session");

            // As in the identity overload, the collection starts empty and only the listed changes
            // are applied.
            TrusteeAttributeCollection attributes = new TrusteeAttributeCollection(lfAcct.LFToSecurityIdentifier(), session);
            // Perform the changes we need to here!
            if (changes != null)
            {
                foreach (KeyValuePair<string, string> pair in changes)
                {
                    // if the value is null then we want to delete this attribute, otherwise set it
                    if (pair.Value != null)
                        attributes[pair.Key] = pair.Value;
                    else
                        attributes.Remove(pair.Key);
                }
                // Save runs only when a changes dictionary was supplied, even if it is empty.
                attributes.Save();
            }
        }

        /// <summary>
        /// Gets the linked accounts associated with the user or group referenced by the passed 
        /// <see cref="LFIdentityReference"/> object.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object referencing an account.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// An <see cref="AccountReferenceCollection"/> of accounts linked to the user or group.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static AccountReferenceCollection GetLinkedAccounts(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The identity is always translated here, with no check whether it is already an
            // LFSecurityIdentifier as in the other overloads. The result is cast directly, so a
            // translation returning another type throws InvalidCastException.
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));

            // Trustees that are not directory-backed accounts get an empty collection without
            // contacting the server.
            if (!AccountReference.IsLdapAccountSid(sid) && !AccountReference.IsWindowsAccountSid(sid) &&
                    !AccountReference.IsLFDSAccountSid(sid))
                return new AccountReferenceCollection(new List<IAccountReference>());

            HttpUrl uri = new HttpUrl("/+LF/winacct");
            // Granted and denied are requested along with linked accounts. Only the linked
            // accounts section is parsed below.
            uri.InsertQuery("fields", "granted|denied|linkedaccts");
            uri.InsertQuery("sid", sid.Value);

            // Despite its name, this list just gathers the linked account references returned to
            // the caller.
            List<IAccountReference> timeoutAccountRefs = new List<IAccountReference>();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        // If the response has no linkedaccts element, the method returns an empty
                        // collection rather than throwing.
                        if (reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.LinkedAccounts, Constants.LF_XML_NAMESPACE))
                        {
                            // ReadToFollowing searches to the end of the document, not only inside
                            // linkedaccts. Any trustee element that comes after the section is
                            // also collected.
                            while (reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.Trustee, Constants.LF_XML_NAMESPACE))
                                timeoutAccountRefs.Add(new AccountReference(reader.GetAttribute("name"), session));
                        }
                    }
                }
            }

            return new AccountReferenceCollection(timeoutAccountRefs);
        }

        /// <summary>
        /// Gets the linked accounts associated with the user or group referenced by the passed 
        /// <see cref="AccountReference"/> object.
        /// </summary>
        /// <param name="acct">An AccountReference object referencing an account.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// An <see cref="AccountReferenceCollection"/> of accounts linked to the user or group.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="acct"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static AccountReferenceCollection GetLinkedAccounts(AccountReference acct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acct == null)
                throw new System.ArgumentNullException("acct");
            else if (session == null)
                throw new ArgumentNullException("session");

            return (GetLinkedAccounts(acct.LFToSecurityIdentifier(), session));
        }

        /// <summary>
        /// Gets an AccountReferenceCollection listing all groups the user or group 
        /// referenced by the passed LFIdentityReference object is directly
        /// or indirectly assigned to.
        /// </summary>
        /// <param name="acct">
        /// The account reference for the user or group.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// An <see cref="AccountReferenceCollection"/> containing all of the groups the specified user or group is
        /// directly or indirectly assigned to.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="acct"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="InvalidCastException"> Returned sid from server isn't a valid trustee type. </exception>
        /// <example>
        /// <code lang="cs">
        /// RepositoryRegistry.SearchDomains(searchDomains);
        /// Session session = new Session();
        /// session.ConnectAnonymous(repositoryName);
        ///
        /// AccountReference acctRef = new AccountReference("MyUserName", session);
        /// AccountReferenceCollection refs = Trustee.EnumInheritedGroups(acctRef, session);
        /// foreach(AccountReference ref in refs)
        /// {
        ///     Console.WriteLine(ref.AccountName);
        /// }
        /// </code>
        /// </example>
        public static AccountReferenceCollection EnumInheritedGroups(AccountReference acct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acct == null)
                throw new System.ArgumentNullException("acct");
            else if (session == null)
                throw new ArgumentNullException("session");

            return (EnumInheritedGroups(acct.LFToSecurityIdentifier(), session));
        }

        /// <summary>
        /// Gets an AccountReferenceCollection listing all groups the user or group 
        /// referenced by the passed LFIdentityReference object is directly
        /// or indirectly assigned to.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object for the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// An <see cref="AccountReferenceCollection"/> containing all of the groups the specified user or group is
        /// directly or indirectly assigned to.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="InvalidCastException"> Returned sid from server isn't a valid trustee type. </exception>
        public static AccountReferenceCollection EnumInheritedGroups(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            // The translated identity decides both the endpoint and the expected tag names.
            // Exactly one of the three account flags, or none of them, selects the branch below.
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            bool isLdapUser = AccountReference.IsLdapAccountSid(sid);
            bool isWinUser = AccountReference.IsWindowsAccountSid(sid);
            bool isLfdsUser = AccountReference.IsLFDSAccountSid(sid);

            // responseTag is the element name expected around the account in the reply: ldapacct,
            // winacct, lfdsacct, or trustee for repository-only trustees.
            string responseTag;
            if (isLdapUser)
                responseTag = "ldapacct";
            else if (isWinUser)
                responseTag = "winacct";
            else if (isLfdsUser)
                responseTag = "lfdsacct";
            else
                responseTag = "trustee";

            HttpUrl uri;
            // Repository-only trustees are queried by sid in the path for "allgroups". Directory
            // accounts go through winacct with "groups". The LDAP and LFDS cases use the winacct
            // endpoint too, and only the expected reply tag differs.
            if (!isLdapUser && !isWinUser && !isLfdsUser)
            {
                uri = new HttpUrl("/+LF/trustee");
                uri.AddPathComponent(sid.Value);
                uri.InsertQuery("fields", "allgroups");
            }
            else
            {
                uri = new HttpUrl("/+LF/winacct");
                uri.InsertQuery("fields", "groups");
                // namesonly=0 asks for full entries, because the parser below needs the sid or id
                // attribute and not just the names.
                uri.InsertQuery("namesonly", "0");
                uri.InsertQuery("sid", sid.Value);
            }

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    List<IAccountReference> accountRefs = new List<IAccountReference>();
                    // A reply with zero content length yields an empty collection. An unknown
                    // length (-1) is still parsed.
                    if (response.ContentLength != 0)
                    {
                        // This reader is closed only on the paths where the expected outer tag is
                        // missing. On the other paths it is left for the response's using block to
                        // release.
                        XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                        // Set when the outer account or trustee element is absent. The groups
                        // section is then never searched and the result stays empty.
                        bool notLookForGroupTag = false;
                        // check to make sure that the response is not empty and is the right information
                        // if it's not, just return the empty collection that we have
                        if (!isLdapUser && !isWinUser && !isLfdsUser)
                        {
                            if (!reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.Trustee, Constants.LF_XML_NAMESPACE))
                            {
                                reader.Close();
                                notLookForGroupTag = true;
                            }
                        }
                        else
                        {
                            if (!reader.ReadToFollowing(responseTag, Constants.LF_XML_NAMESPACE))
                            {
                                reader.Close();
                                notLookForGroupTag = true;
                            }
                        }

                        IAccountReference groupLFTrustee = null;

                        // Only the first groups element after the outer tag is used.
                        if (!notLookForGroupTag && reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.Groups, Constants.LF_XML_NAMESPACE))
                        {
                            // Every following node up to the end of the document is examined, not
                            // only the children of groups. Matching elements anywhere after groups
                            // are counted as groups.
                            while (reader.Read())
                            {
                                // End tags are skipped so each group element is handled once, on
                                // its start tag.
                                if (reader.NodeType != XmlNodeType.EndElement && reader.NamespaceURI == Constants.LF_XML_NAMESPACE)
                                {
                                    // An element counts as a group if it is named like the reply's
                                    // own account tag, like trustee, or lfdsacct. This is how an
                                    // LDAP user can report both LDAP and LFDS groups in one list.
                                    if (reader.LocalName == responseTag || reader.LocalName == Obnevio.RepositoryAccess.Constants.Tags.Trustee
                                        || reader.LocalName == "lfdsacct")
                                    {
                                        if (isLdapUser)
                                        {
                                            // Ldap group sids
                                            LFSecurityIdentifier groupSid = new LFSecurityIdentifier(reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Sid));
                                            // For an LDAP user, an lfdsacct group is resolved
                                            // through the session from its sid. Other group
                                            // entries keep the LDAP name from the reply as both
                                            // the account and display name.
                                            if (reader.LocalName == "lfdsacct")
                                            {
                                                // Lfds group sids
                                                groupLFTrustee = new AccountReference(groupSid, session);
                                            }
                                            else
                                            {
                                                // If the name attribute is missing, null is passed
                                                // as both names.
                                                string ldapNane = reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Name);
                                                groupLFTrustee = new AccountReference(groupSid, ldapNane, ldapNane,
                                                    false, TrusteeType.LdapAccount);
                                            }
                                            accountRefs.Add(groupLFTrustee);
                                        }
                                        else if (isWinUser || isLfdsUser)
                                        {
                                            // Windows group sids
                                            LFSecurityIdentifier groupSid = new LFSecurityIdentifier(reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Sid));
                                            groupLFTrustee = new AccountReference(groupSid, session);
                                            accountRefs.Add(groupLFTrustee);
                                        }
                                        else
                                        {
                                            // Obnevio group ids
                                            int groupId = int.Parse(reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Id));
                                            groupLFTrustee = new AccountReference(groupId, session);
                                            accountRefs.Add(groupLFTrustee);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // return the AccountReferenceCollection
                    return new AccountReferenceCollection(accountRefs);
                }
            }

        }

        /// <summary>
        /// Gets an AccountReferenceCollection listing all of the groups the user or group 
        /// referenced by the passed LFIdentityReference object is directly or indirectly 
        /// assigned to.
        /// </summary>
        /// <param name="acct">An AccountReference object for the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// An <see cref="AccountReferenceCollection"/> containing all of the groups the specified user or group is 
        /// directly or indirectly assigned to.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="acct"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="InvalidCastException"> Returned sid from server isn't a valid trustee type. </exception>
        public static AccountReferenceCollection EnumGroups(AccountReference acct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acct == null)
                throw new System.ArgumentNullException("acct");
            else if (session == null)
                throw new ArgumentNullException("session");

            return (EnumGroups(acct.LFToSecurityIdentifier(), session));
        }
        /// <summary>
        /// Gets an AccountReferenceCollection listing all of the groups the user or group 
        /// referenced by the passed LFIdentityReference object is directly or indirectly 
        /// assigned to.
        /// </summary>
        /// <param name="ident">An LFIdentityReference object for the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// An <see cref="AccountReferenceCollection"/> containing all of the groups the specified user or group is 
        /// directly or indirectly assigned to.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="ident"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="InvalidCastException"> Returned sid from server isn't a valid trustee type. </exception>
        public static AccountReferenceCollection EnumGroups(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new System.ArgumentNullException("ident");
            else if (session == null)
                throw new ArgumentNullException("session");

            // Cast without an as-check, as in EnumInheritedGroups. A translation that does not
            // give an LFSecurityIdentifier throws InvalidCastException.
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            bool isLdapUser = AccountReference.IsLdapAccountSid(sid);
            bool isWinUser = AccountReference.IsWindowsAccountSid(sid);
            bool isLfdsUser = AccountReference.IsLFDSAccountSid(sid);

            string responseTag;
            if (isLdapUser)
                responseTag = "ldapacct";
            else if (isWinUser)
                responseTag = "winacct";
            else if (isLfdsUser)
                responseTag = "lfdsacct";
            else
                responseTag = "trustee";

            HttpUrl uri;
            // Direct memberships only: "groups" for repository trustees and "directgroups" for
            // directory accounts, against "allgroups"/"groups" in EnumInheritedGroups.
            if (!isLdapUser && !isWinUser && !isLfdsUser)
            {
                uri = new HttpUrl("/+LF/trustee");
                uri.AddPathComponent(sid.Value);
                uri.InsertQuery("fields", "groups");
            }
            else
            {
                uri = new HttpUrl("/+LF/winacct");
                uri.InsertQuery("fields", "directgroups");
                uri.InsertQuery("namesonly", "0");
                uri.InsertQuery("sid", sid.Value);
            }

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    List<IAccountReference> accountRefs = new List<IAccountReference>();
                    // A zero content length returns the empty list without parsing.
                    if (response.ContentLength != 0)
                    {
                        XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                        bool notLookForGroupTag = false;
                        // check to make sure that the response is not empty and is the right information
                        // if it's not, just return the empty collection that we have
                        if (!isLdapUser && !isWinUser && !isLfdsUser)
                        {
                            if (!reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.Trustee, Constants.LF_XML_NAMESPACE))
                            {
                                reader.Close();
                                notLookForGroupTag = true;
                            }
                        }
                        else
                        {
                            if (!reader.ReadToFollowing(responseTag, Constants.LF_XML_NAMESPACE))
                            {
                                reader.Close();
                                notLookForGroupTag = true;
                            }
                        }

                        IAccountReference groupLFTrustee = null;

                        // Unlike EnumInheritedGroups, only elements named trustee are collected
                        // here. LDAP and LFDS tagged group entries after groups are not picked up.
                        if (!notLookForGroupTag && reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.Groups, Constants.LF_XML_NAMESPACE))
                        {
                            // ReadToFollowing keeps searching to the end of the document, so
                            // trustee elements after the groups section are also included.
                            while (reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.Trustee, Constants.LF_XML_NAMESPACE))
                            {
                                if (isLdapUser)
                                {
                                    // Ldap group sids
                                    LFSecurityIdentifier groupSid = new LFSecurityIdentifier(reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Sid));
                                    // The LDAP name from the reply is used as both the account
                                    // name and the display name.
                                    String ldapName = reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Name);
                                    groupLFTrustee = new AccountReference(groupSid, ldapName, ldapName,
                                        false, TrusteeType.LdapAccount);
                                    accountRefs.Add(groupLFTrustee);
                                }
                                else if (isWinUser || isLfdsUser)
                                {
                                    // Windows group sids
                                    LFSecurityIdentifier groupSid = new LFSecurityIdentifier(reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Sid));
                                    groupLFTrustee = new AccountReference(groupSid, session);
                                    accountRefs.Add(groupLFTrustee);
                                }
                                else
                                {
                                    // Obnevio group ids
                                    int groupId = int.Parse(reader.GetAttribute(Obnevio.RepositoryAccess.Constants.Attributes.Id));
                                    groupLFTrustee = new AccountReference(groupId, session);
                                    accountRefs.Add(groupLFTrustee);
                                }
                            }
                        }
                    }
                    // return the AccountReferenceCollection
                    return new AccountReferenceCollection(accountRefs);
                }
            }
        }

        /// <summary>
        /// Creates a new <see cref="WindowsAccountReader"/> instance that will iterate all
        /// of the Windows account user and group user on the Obnevio Server.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="WindowsAccountReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        public static WindowsAccountReader EnumAllWindowsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumAllWindowsAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="WindowsAccountReader"/> instance that will iterate all
        /// of the Windows account user and group user on the Obnevio Server.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="WindowsAccountReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        public static WindowsAccountReader EnumAllWindowsAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            // type=secured lists every secured Windows account. The granted and denied variants
            // below differ only in this value and, for LDAP and LFDS, in the endpoint.
            HttpUrl uri = new HttpUrl("/+LF/winacct");
            uri.InsertQuery("type", "secured");
            // The fields mask goes through GetFragmentFromFields. A zero mask, or one missing Sid
            // or TrusteeType, throws here, before any reader is created.
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            // Non-positive offsets are left out of the query, so the default 0 and any negative
            // value mean "start at the beginning".
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            // The default limit of -1, and any other non-positive value, leave maxresults out so
            // the reader's own page size applies.
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            // No request is sent here. The reader issues its requests as it is iterated, so server
            // errors surface during enumeration.
            return new WindowsAccountReader(uri, session);
        }

        /// <summary>
        /// Creates a new <see cref="WindowsAccountReader"/> instance that will iterate all
        /// of the Windows account tsuch that they are explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="WindowsAccountReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static WindowsAccountReader EnumGrantedWindowsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumGrantedWindowsAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="WindowsAccountReader"/> instance that will iterate all
        /// of the Windows account tsuch that they are explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="WindowsAccountReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static WindowsAccountReader EnumGrantedWindowsAccounts(TrusteeInfo.TrusteeFields fields,
           int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/winacct");
            // Same query shape as EnumAllWindowsAccounts, restricted to accounts holding a
            // granting entry.
            uri.InsertQuery("type", "granted");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new WindowsAccountReader(uri, session);
        }

        /// <summary>
        /// Creates a new <see cref="WindowsAccountReader" /> instance that will iterate all of the
        /// Windows account that have been explicitly denied an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="WindowsAccountReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static WindowsAccountReader EnumDeniedWindowsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumDeniedWindowsAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="WindowsAccountReader" /> instance that will iterate all of the
        /// Windows account that have been explicitly denied an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="WindowsAccountReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="fields"/> is 0, or it does not include the required fields. </exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static WindowsAccountReader EnumDeniedWindowsAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/winacct");
            // Same query shape, restricted to accounts holding a denying entry.
            uri.InsertQuery("type", "denied");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new WindowsAccountReader(uri, session);
        }

        /// <summary>
        /// Creates a new <see cref="LdapAccountReferenceReader" /> instance that will iterate all of the
        /// LDAP user and group tsuch that they are explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="LdapAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LdapAccountReferenceReader EnumSecuredLdapAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumSecuredLdapAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="LdapAccountReferenceReader" /> instance that will iterate all of the
        /// LDAP user and group tsuch that they are explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="LdapAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LdapAccountReferenceReader EnumSecuredLdapAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            // LDAP accounts use their own endpoint. Offset and limit follow the same positive-only
            // rule as the Windows readers.
            HttpUrl uri = new HttpUrl("/+LF/ldapacct");
            uri.InsertQuery("type", "secured");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new LdapAccountReferenceReader(uri, session);
        }

        /// <summary>
        /// Creates a new <see cref="LdapAccountReferenceReader" /> instance that will iterate all of the
        /// LDAP account that have been explicitly denied an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="LdapAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LdapAccountReferenceReader EnumDeniedLdapAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumDeniedLdapAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="LdapAccountReferenceReader" /> instance that will iterate all of the
        /// LDAP account that have been explicitly denied an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="LdapAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="fields"/> is 0, or it does not include the required fields. </exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LdapAccountReferenceReader EnumDeniedLdapAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/ldapacct");
            uri.InsertQuery("type", "denied");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new LdapAccountReferenceReader(uri, session);
        }

        /// <summary>
        /// Creates a new <see cref="LdapAccountReferenceReader" /> instance that will iterate all of the
        /// LDAP account tsuch that they are explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="LdapAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LdapAccountReferenceReader EnumGrantedLdapAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumGrantedLdapAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="LdapAccountReferenceReader" /> instance that will iterate all of the
        /// LDAP user and group tsuch that they are explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="LdapAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LdapAccountReferenceReader EnumGrantedLdapAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/ldapacct");
            uri.InsertQuery("type", "granted");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new LdapAccountReferenceReader(uri, session);
        }


        /// <summary>
        /// Creates a new <see cref="LfdsAccountReferenceReader" /> instance that will iterate all of the
        /// Lfds account that have been explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="LfdsAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LfdsAccountReferenceReader EnumSecuredLfdsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumSecuredLfdsAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="LfdsAccountReferenceReader" /> instance that will iterate all of the
        /// Lfds user and group tsuch that they are explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="LfdsAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LfdsAccountReferenceReader EnumSecuredLfdsAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            // LFDS accounts use the lfdsacct endpoint with the same type, fields, offset and
            // maxresults rules.
            HttpUrl uri = new HttpUrl("/+LF/lfdsacct");
            uri.InsertQuery("type", "secured");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new LfdsAccountReferenceReader(uri, session);
        }

        /// <summary>
        /// Creates a new <see cref="LfdsAccountReferenceReader" /> instance that will iterate all of the
        /// Lfds account that have been explicitly denied an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="LfdsAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LfdsAccountReferenceReader EnumDeniedLfdsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumDeniedLfdsAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="LfdsAccountReferenceReader" /> instance that will iterate all of the
        /// Lfds account that have been explicitly denied an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="LfdsAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="fields"/> is 0, or it does not include the required fields. </exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LfdsAccountReferenceReader EnumDeniedLfdsAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/lfdsacct");
            uri.InsertQuery("type", "denied");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new LfdsAccountReferenceReader(uri, session);
        }

        /// <summary>
        /// Creates a new <see cref="LfdsAccountReferenceReader" /> instance that will iterate all of the
        /// Lfds account that have been explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="session">The session to use for the operation.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <returns>A new <see cref="LfdsAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LfdsAccountReferenceReader EnumGrantedLfdsAccounts(ISession session, int offset = 0, int limit = -1)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumGrantedLfdsAccounts(TrusteeInfo.TrusteeFields.AllDirect, offset, limit, session);
        }

        /// <summary>
        /// Creates a new <see cref="LfdsAccountReferenceReader" /> instance that will iterate all of the
        /// Lfds account that have been explicitly granted an access control entry
        /// in the repository the session is connected to.
        /// </summary>
        /// <param name="fields">The fields to request from the server, encoded as <see cref="TrusteeInfo.TrusteeFields"/>.</param>
        /// <param name="offset">
        /// Optional number of entries to skip (default 0). This offset will be added to
        /// any offset initially defined by the given URI.
        /// </param>
        /// <param name="limit">
        /// Optional maximum number of entries to return (default reader-defined value, currently 10).
        /// This value will supersede any pagination control in the given URI.
        /// </param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A new <see cref="LfdsAccountReferenceReader"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="fields"/> is 0, or it does not include the required fields. </exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static LfdsAccountReferenceReader EnumGrantedLfdsAccounts(TrusteeInfo.TrusteeFields fields,
            int offset, int limit, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/lfdsacct");
            uri.InsertQuery("type", "granted");
            uri.InsertQuery("fields", GetFragmentFromFields(fields));
            if (offset > 0)
                uri.InsertQuery("offset", offset);
            if (limit > 0)
                uri.InsertQuery("maxresults", limit);

            return new LfdsAccountReferenceReader(uri, session);
        }

        /// <summary>
        /// Gets the watermarks associated with the user or group referenced by the passed 
        /// <see cref="LFSecurityIdentifier"/> object.
        /// </summary>
        /// <param name="sid">The LFSecurityIdentifier object for the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>A <see cref="WatermarkCollection"/> of watermarks assigned to the user or group.</returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given sid. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static WatermarkCollection GetWatermarks(LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");

            TrusteeInfo info = new TrusteeInfo(sid, session);
            // The TrusteeInfo is built only to reach GetWatermarks. No Refresh is made before it.
            return info.GetWatermarks();
        }

        /// <summary>
        /// Adds a watermark to the user or group referenced by the passed 
        /// <see cref="LFSecurityIdentifier"/> object.
        /// </summary>
        /// <param name="sid">The <see cref="LFSecurityIdentifier"/> object for the user or group.</param>
        /// <param name="newWatermark">The name of the watermark to add.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="ArgumentException"> <paramref name="newWatermark"/> is empty string or null. </exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        public static void AddWatermark(LFSecurityIdentifier sid, string newWatermark, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (string.IsNullOrEmpty(newWatermark))
                throw new ArgumentException(Obnevio.RepositoryAccess.Properties.Resources.EIC_INVALID_NAME, "newWatermark");
            else if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/addwatermark");
            uri.InsertQuery("sid", sid.Value);
            uri.InsertQuery("watermark", newWatermark);
            // The add is a POST with only the query string, through the same helper used for
            // removal.
            AddDelWatermarkFromServer(uri, session);
        }

        /// <summary>
        /// Removes the specified watermark from the specified user or group.
        /// </summary>
        /// <param name="sid">The <see cref="LFSecurityIdentifier"/> object for the user or group.</param>
        /// <param name="oldWatermark">The name of the watermark to remove.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="ArgumentException"> <paramref name="oldWatermark"/> is empty string or null. </exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        public static void RemoveWatermark(LFSecurityIdentifier sid, string oldWatermark, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            if (string.IsNullOrEmpty(oldWatermark))
                throw new ArgumentException(Obnevio.RepositoryAccess.Properties.Resources.EIC_INVALID_NAME, "oldWatermark");
            else if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/delwatermark");
            uri.InsertQuery("sid", sid.Value);
            uri.InsertQuery("watermark", oldWatermark);
            // Removal goes through the same POST helper as adding. Only the endpoint differs.
            AddDelWatermarkFromServer(uri, session);
        }

        /// <summary>
        /// Gets the assigned tags associated with the user or group referenced by the passed 
        /// <see cref="LFSecurityIdentifier"/> object.
        /// </summary>
        /// <param name="sid">The account reference for the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// An <see cref="AssignedTagCollection"/> containing the tags associated with the user or group.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for given trustee. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        public static AssignedTagCollection GetAssignedTags(LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");

            TrusteeInfo info = new TrusteeInfo(sid, session);
            // Only Tags is requested, with the Sid and TrusteeType every partial request must
            // carry. The method returns info.Tags from that partial refresh.
            info.Refresh(TrusteeInfo.TrusteeFields.Sid | TrusteeInfo.TrusteeFields.TrusteeType | TrusteeInfo.TrusteeFields.Tags, false);
            return info.Tags;
        }

        /// <summary>
        /// Adds the specified tag to the account referenced by the passed
        /// <see cref="AccountReference"/> object.
        /// </summary>
        /// <param name="acctRef">An AccountReference object referencing the account to add the tag to.</param>
        /// <param name="tagId">The ID of the tag to add.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="acctRef"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="tagId"/> is not a positive number. </exception>
        public static void AssignTag(AccountReference acctRef, int tagId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acctRef == null)
                throw new System.ArgumentNullException("acctRef");
            else if (tagId < 1)
                throw new System.ArgumentOutOfRangeException("tagId");
            else if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/assigntag");
            uri.InsertQuery("tagid", tagId);
            uri.InsertQuery("sid", acctRef.LFToSecurityIdentifier().Value);
            // Only LDAP accounts send their account name as the distinguished name in the body.
            // Other types pass null, so SendTagAssignmentRequest sends no body.
            SendTagAssignmentRequest(uri, (acctRef.TrusteeType == TrusteeType.LdapAccount) ?
                acctRef.AccountName : null, session);
        }

        /// <summary>
        /// Removes the specified tag from the account referenced by the passed 
        /// <see cref="AccountReference"/> object.
        /// </summary>
        /// <param name="acctRef">An <see cref="AccountReference"/> object referencing the account to remove the tag from.</param>
        /// <param name="tagId">The ID of the tag to remove.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="acctRef"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="tagId"/> is not a positive number. </exception>
        public static void UnassignTag(AccountReference acctRef, int tagId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acctRef == null)
                throw new System.ArgumentNullException("acctRef");
            else if (tagId < 1)
                throw new System.ArgumentOutOfRangeException("tagId");
            else if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = new HttpUrl("/+LF/unassigntag");
            uri.InsertQuery("tagid", tagId);
            uri.InsertQuery("sid", acctRef.LFToSecurityIdentifier().Value);
            // Same LDAP-only body rule as AssignTag.
            SendTagAssignmentRequest(uri, (acctRef.TrusteeType == TrusteeType.LdapAccount) ?
                acctRef.AccountName : null, session);
        }

        /// <summary>
        /// Gets the effective access token info for a given SID.
        /// </summary>
        /// <param name="sid">The <see cref="LFSecurityIdentifier"/> object of the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The EffectiveAccessTokenInfo object containing the effective token information for the user 
        /// or group.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for info retrieval. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static EffectiveAccessTokenInfo GetEffectiveAccessTokenInfo(LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new System.ArgumentNullException("sid");
            else if (session == null)
                throw new ArgumentNullException("session");

            // Single-trustee form. The sid is passed in the query, and the reply is expected to
            // hold at most one accessTokenInfo element that is read.
            HttpUrl uri = new HttpUrl("/+LF/effectiveaccesstoken");
            uri.InsertQuery("sid", sid.Value);
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    EffectiveAccessTokenInfo info = null;
                    // A reply without an accessTokenInfo element returns null instead of throwing.
                    if (reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.AccessTokenInfo, Constants.LF_XML_NAMESPACE))
                    {
                        info = new EffectiveAccessTokenInfo();
                        info.FromXml(reader);
                    }
                    // The reader is closed only on the normal path. If FromXml throws, the
                    // response's using block releases the stream.
                    reader.Close();
                    return info;
                }
            }
        }

        /// <summary>
        /// Gets the effective access token info for a given SID.
        /// </summary>
        /// <param name="sid">The <see cref="SecurityIdentifier"/> object of the user or group.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// The <see cref="EffectiveAccessTokenInfo"/> object containing the effective token information for the user 
        /// or group.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="sid"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for info retrieval. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static EffectiveAccessTokenInfo GetEffectiveAccessTokenInfo(SecurityIdentifier sid, ISession session)
        {
            // The sid is converted and then goes through the same request as the
            // LFSecurityIdentifier overload, including its null check.
            return GetEffectiveAccessTokenInfo(LFSecurityIdentifier.ToLFSid(sid), session);
        }

        /// <summary>
        /// Gets a collection of effective access token info for multiple SIDs in a batch operation. 
        /// Please limit the  number of SIDs per request to less than or equal to 200 for a better user 
        /// experience.
        /// </summary>
        /// <param name="sids">The collection of SIDs to retrieve effective access token info for.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="List{EffectiveAccessTokenInfo}"/> containing the <see cref="EffectiveAccessTokenInfo"/> 
        /// for the specified SIDs.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="sids"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found for info retrieval. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        public static List<EffectiveAccessTokenInfo> BatchGetEffectiveAccessTokenInfo(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sids == null)
                throw new ArgumentNullException("sids");
            else if (session == null)
                throw new ArgumentNullException("session");

            List<EffectiveAccessTokenInfo> infos = new List<EffectiveAccessTokenInfo>();
            // Count() enumerates the sequence once here, and the foreach below enumerates it
            // again. A lazily computed sequence runs twice.
            if (sids.Count() == 0)
            {
                return infos;
            }

            HttpUrl uri = new HttpUrl("/+LF/effectiveaccesstoken");
            // multitrustee=1 asks for several token infos in one request. The sids travel in the
            // XML body instead of the query string.
            uri.InsertQuery("multitrustee", "1");
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // The body is XML in UTF-8. The content type is set before the stream is opened
                // for writing.
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // add content in
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

                // Root element LF:trusteelist holding one sid element per input, in input order.
                // Duplicate sids are sent as they are.
                writer.WriteStartElement("LF", "trusteelist", Constants.LF_XML_NAMESPACE);
                foreach (var sid in sids)
                    writer.WriteElementString("sid", Constants.LF_XML_NAMESPACE, sid.Value);

                writer.WriteEndElement();
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // Results are collected in the order the server returns accessTokenInfo
                    // elements. Nothing here matches them back to the input sids or checks that
                    // the counts agree.
                    while (reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.AccessTokenInfo, Constants.LF_XML_NAMESPACE))
                    {
                        EffectiveAccessTokenInfo info = new EffectiveAccessTokenInfo();
                        // FromXml reads from the current element. Each ReadToFollowing then
                        // continues after wherever FromXml left the reader.
                        info.FromXml(reader);
                        infos.Add(info);
                    }
                    reader.Close();
                    return infos;
                }
            }
        }

        /// <summary>
        /// Gets a collection of effective access token info for multiple SIDs in a batch operation. 
        /// Please limit the  number of SIDs per request to less than or equal to 200 for a better user 
        /// experience.
        /// </summary>
        /// <param name="sids">The collection of SIDs to retrieve effective access token info for.</param>
        /// <param name="session">The session to use for the operation.</param>
        /// <returns>
        /// A <see cref="List{EffectiveAccessTokenInfo}"/> containing the <see cref="EffectiveAccessTokenInfo"/> 
        /// for the specified SIDs.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="sids"/> is <c>null</c>,</para>
        /// <para>or<para><paramref name="session"/> is <c>null</c>.</para></para></exception>
        /// <exception cref="ItemNotFoundException"> No trustee found info retrieval. </exception>
        /// <exception cref="RepositoryException"> A repository error occurred. </exception>
        /// <exception cref="MalformedDataException"> Repository response is malformed. </exception>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust"),
        System.Security.SecuritySafeCritical]
        public static List<EffectiveAccessTokenInfo> BatchGetEffectiveAccessTokenInfo(IEnumerable<SecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sids == null)
                throw new ArgumentNullException("sids");
            else if (session == null)
                throw new ArgumentNullException("session");

            List<EffectiveAccessTokenInfo> infos = new List<EffectiveAccessTokenInfo>();
            if (sids.Count() == 0)
            {
                return infos;
            }

            HttpUrl uri = new HttpUrl("/+LF/effectiveaccesstoken");
            uri.InsertQuery("multitrustee", "1");
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // Same request body as the LFSecurityIdentifier overload, built from framework
                // SecurityIdentifier values.
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // add content in
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

                writer.WriteStartElement("LF", "trusteelist", Constants.LF_XML_NAMESPACE);
                foreach (var sid in sids)
                    writer.WriteElementString("sid", Constants.LF_XML_NAMESPACE, sid.Value);

                writer.WriteEndElement();
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    while (reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.AccessTokenInfo, Constants.LF_XML_NAMESPACE))
                    {
                        EffectiveAccessTokenInfo info = new EffectiveAccessTokenInfo();
                        info.FromXml(reader);
                        infos.Add(info);
                    }
                    reader.Close();
                    return infos;
                }
            }
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Fills info in place from the first trustee-like element of the response. If no such
        /// element is found, info is left exactly as it was constructed and no error is raised.
        /// </summary>
        internal static void GetFromServer(TrusteeInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // Scans forward node by node. It stops at the first element in the LF
                    // namespace named trustee or winacct. Because of how the condition is grouped,
                    // it also stops at any node, in any namespace and of any node type, whose
                    // local name equals the LDAP or LFDS account tag.
                    while (reader.Read())
                    {
                        if ((reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == Constants.LF_XML_NAMESPACE &&
                            (reader.LocalName == Constants.Tags.Trustee || reader.LocalName == Constants.Tags.WinAcct)) ||
                            reader.LocalName == Constants.Tags.LdapAcct || reader.LocalName == Constants.Tags.LFDSAcct)
                        {
                            break;
                        }
                    }

                    // if we don't have anything to read (legacy server), it's okay
                    if (!reader.EOF)
                        info.FromXml(reader);

                    // Closing the reader is not in a finally block. If FromXml throws, only the
                    // response's using block releases the stream.
                    reader.Close();
                }
            }
        }

        internal static void SaveToServer(TrusteeInfo info, AccountReference acctRef, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {

                //
                // Set the request method
                // In order for the server to associate LDAP account, we need to first POST to it.
                //
                if (acctRef != null && (acctRef.TrusteeType == TrusteeType.LdapAccount
                    || acctRef.TrusteeType == TrusteeType.WindowsAccount
                    || acctRef.TrusteeType == TrusteeType.LfdsAccount
                ))
                {
                    // POST is used for directory-backed accounts so the server can associate the
                    // account in the same request.
                    request.Method = "POST";
                    // The repository is named by its IDN name in a header only on the POST path.
                    request.Headers.Add(Constants.Headers.XLFRepository, session.Repository.GetIdnName());
                }
                else
                    request.Method = "PUT";

                request.ContentType = "application/xml; charset=\"utf-8\"";
                // The body must be fully written and the writer closed before SendRequest. Closing
                // the writer flushes the XML into the request stream, so sending first would post
                // an incomplete document.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                // acctRef is handed to ToXml so the body can identify the account on the POST
                // path. It is null on the PUT path.
                info.ToXml(writer, false, acctRef);
                writer.Close();
                // Only 200 counts as success. Any other status is turned into an exception by
                // ProtocolUtil.DecodeError, and nothing is returned to the caller.
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>
        /// Writes a single-account delete request: an LF "col" root holding one winacct or ldapacct
        /// element with the sid attribute. An LFDS sid is sent as winacct because only the isLdap
        /// flag is tested.
        /// </summary>
        internal static void DeleteFromServer(HttpUrl uri, LFSecurityIdentifier sid, bool isLdap, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", "col", Constants.LF_XML_NAMESPACE);
                // Declares the D prefix for the WebDAV namespace on the root element. The body
                // itself uses no D elements.
                writer.WriteAttributeString("xmlns", "D", null, Constants.WEBDAV_NAMESPACE);
                if (!isLdap)
                    writer.WriteStartElement("winacct", Constants.LF_XML_NAMESPACE);
                else
                    writer.WriteStartElement("ldapacct", Constants.LF_XML_NAMESPACE);
                writer.WriteAttributeString("sid", sid.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();

                // Closing the writer flushes the body into the request stream. This has to happen
                // before the request is sent.
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }


        /// <summary>
        /// Same body as the LFSecurityIdentifier overload, taking the sid value from a framework
        /// SecurityIdentifier instead.
        /// </summary>
        internal static void DeleteFromServer(HttpUrl uri, SecurityIdentifier sid, bool isLdap, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", "col", Constants.LF_XML_NAMESPACE);
                writer.WriteAttributeString("xmlns", "D", null, Constants.WEBDAV_NAMESPACE);
                if (!isLdap)
                    writer.WriteStartElement("winacct", Constants.LF_XML_NAMESPACE);
                else
                    writer.WriteStartElement("ldapacct", Constants.LF_XML_NAMESPACE);
                writer.WriteAttributeString("sid", sid.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }



        /// <summary>
        /// Posts a tag assign or unassign. A body is attached only for a non-empty distinguished
        /// name, which the callers supply only for LDAP accounts. Every other trustee type posts
        /// with an empty body and relies on the query string alone.
        /// </summary>
        internal static void SendTagAssignmentRequest(HttpUrl uri, string distinguishedName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                // Null and empty are both treated as "no LDAP name", so no body and no content
                // type are sent.
                if (!string.IsNullOrEmpty(distinguishedName))
                {
                    // The content type is declared only when an XML body is written. Posts without
                    // a body send no content type.
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement(Constants.LF_XML_NAMESPACE_PREFIX, Constants.Tags.LdapAcct, Constants.LF_XML_NAMESPACE);
                    writer.WriteAttributeString("xmlns", Constants.WEBDAV_NAMESPACE_PREFIX, null, Constants.WEBDAV_NAMESPACE);
                    writer.WriteAttributeString("distinguishedname", distinguishedName);
                    writer.WriteEndElement();
                    writer.Close();
                }
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }




        /// <summary>
        /// Returns the text attribute of every watermark element that follows the first LF "col"
        /// element. An empty body, or a body without "col", is treated as malformed rather than as
        /// an empty list.
        /// </summary>
        internal static IList<string> GetWatermarksFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    // Zero is checked because a body with no content cannot hold the "col" element
                    // that is required next.
                    if (response.ContentLength == 0)
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);

                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (!reader.ReadToFollowing("col", Constants.LF_XML_NAMESPACE))
                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);

                        var watermarks = new List<string>();
                        while (reader.ReadToFollowing(Obnevio.RepositoryAccess.Constants.Tags.Watermark, Constants.LF_XML_NAMESPACE))
                        {
                            // A watermark element without a text attribute adds a null entry to
                            // the list instead of being skipped.
                            watermarks.Add(reader.GetAttribute(Constants.Attributes.Text));
                        }
                        return watermarks;
                    }
                }
            }
        }

        /// <summary>
        /// Used for both adding and deleting watermarks. The endpoint in uri decides which, and the
        /// request carries only the query string and no body.
        /// </summary>
        internal static void AddDelWatermarkFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>
        /// Converts user or group's information used for ToUpdate method into fields format of trustee Service
        /// </summary>
        /// <param name="fields">The user or group's information.</param>
        /// <returns>trustee Service's fields properties format.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="fields"/> is 0.</exception>
        /// <exception cref="ArgumentException"><paramref name="fields"/> does not include the required fields.</exception>
        internal static string GetFragmentFromFields(TrusteeInfo.TrusteeFields fields)
        {
            // Builds the "fields" query value from a TrusteeFields bit mask. A zero mask is
            // rejected. Only an exact All value returns the full list unchecked. Any other mask
            // must include both Sid and TrusteeType.
            MethodTracer.GetMethodTracer().TraceMethod();
            // An empty mask would produce an empty "fields" value, so it is refused before any
            // request is built.
            if ((fields) == 0)
                throw new ArgumentOutOfRangeException("fields");

            // Only an exact match with All takes this shortcut. All skips the Sid/TrusteeType
            // check below and returns the whole list as written, without splitting or rebuilding
            // it.
            if (fields == TrusteeInfo.TrusteeFields.All)
                return Fields;

            // Every partial request must carry both Sid and TrusteeType. For example, a mask
            // holding only Tags throws here rather than asking the server for "tags" alone.
            TrusteeInfo.TrusteeFields requiredFields = TrusteeInfo.TrusteeFields.Sid | TrusteeInfo.TrusteeFields.TrusteeType;
            if ((fields & requiredFields) != requiredFields)
                throw new ArgumentException("Sid and TrusteeType are required fields.", "fields");

            // Splitting recovers the positional names that the bit index below relies on.
            // RemoveEmptyEntries keeps a stray or doubled separator from creating an empty name,
            // which would shift the positions.
            string[] allFields = Fields.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // 16 is only the starting capacity. The builder grows if the selected names are
            // longer.
            StringBuilder fragment = new StringBuilder(16);
            // The loop runs once per known name, so only bits 0 through 17 are looked at. Any
            // higher bits set in the mask are ignored and produce no name.
            for (int i = 0; i < allFields.Length; i++)
            {
                // The bit for position i. For example, i = 2 gives the value 4, which selects
                // "uif".
                TrusteeInfo.TrusteeFields field = (TrusteeInfo.TrusteeFields)(1 << i);
                // Each test checks a single bit, so setting several bits adds each matching name
                // once, in the order of the list rather than the order of the flags.
                if ((fields & field) == field)
                {
                    // A separator goes only between names, never before the first, so the Sid and
                    // TrusteeType bits give exactly "sid|tt".
                    if (fragment.Length != 0)
                        fragment.Append('|');
                    fragment.Append(allFields[i]);
                }
            }
            return fragment.ToString();
        }
        #endregion

    }
}
