/*
 * Identifies one account (a Windows, LFDS or LDAP account, or an Obnevio user or group) by name,
 * numeric id or SID and fills in its other details. Several constructors classify their input,
 * then GetFromServer sends the URL that GetUri builds for that type, and ParseResponse copies the
 * returned trustee, lfdsacct or ldapacct element into the fields. Windows accounts skip the server
 * and are resolved lazily by CheckWindowsAccount the first time AccountName, IsUser, ToString or a
 * SID is needed. Equality, hashing and ordering all go through the SID, and the static Is*Sid
 * methods classify a SID by its binary layout.
 */
namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text;
    using System.Xml;
    using Obnevio.HttpClient;
    using Obnevio.RepositoryAccess.Properties;
    using MileVia.Security.Principal;

#pragma warning disable CA1710

    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class needs to be able to interface with all different types of accounts.")]
    public class AccountReference : IComparable<AccountReference>, IEquatable<AccountReference>, ISerializable, IAccountReference
    {
        /// <summary>
        /// Pipe-separated field lists sent as the fields query by GetUri: the first for trustee
        /// lookups, the second for LDAP and LFDS lookups.
        /// </summary>
        private const String LfFieldsString = "id|name|sid|tt";
        private const String LdapFieldsString = "name|distinguishedname|isuser|sid";

        // to avoid having to perform lookup on Windows accounts unless necessary, we don't always
        // save the account name for those accounts

        private LFSecurityIdentifier lfAccountSid;
        /// <summary>
        /// Server id of an Obnevio trustee; zero means unknown, and GetUri prefers it over SID and
        /// name when it is positive.
        /// </summary>
        private Int32 accountId;
        /// <summary>
        /// Display name for LDAP accounts; for every other type ParseResponse moves the name
        /// attribute into accountName instead.
        /// </summary>
        private String friendlyName;
        private String accountName;
        /// <summary>
        /// Organization of an LFDS account, sent as the organization query when the account is
        /// looked up by name.
        /// </summary>
        private String lfdsNamespace;
        /// <summary>
        /// Set once CheckWindowsAccount finishes, so a completed native lookup is not repeated; it
        /// is not serialized, so a deserialized copy looks up again.
        /// </summary>
        private Boolean isWinComplete;
        private Boolean isUser;

        public TrusteeType TrusteeType
        {
            get;
            private set;
        }

        public String AccountName
        {
            get
            {
                // An empty name on a Windows account means only the SID is known, so the lookup
                // fills it in; other types return an empty string rather than null.
                if (String.IsNullOrEmpty(this.accountName))
                {
                    if (this.TrusteeType == TrusteeType.WindowsAccount)
                        this.CheckWindowsAccount();
                }
                return this.accountName ?? "";
            }
        }

        public String LdapFriendlyName
        {
            get
            {
                return this.friendlyName ?? "";
            }
        }

        public Boolean IsUser
        {
            get
            {
                // For Windows accounts the flag is only meaningful after the lookup, which sets it
                // from the account type the system reports.
                if (this.TrusteeType == TrusteeType.WindowsAccount)
                    this.CheckWindowsAccount();
                return this.isUser;
            }
            private set
            {
                this.isUser = value;
            }
        }

        //
        // Constructors/destructors
        //

        public AccountReference(String accountName, ISession session)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (String.IsNullOrEmpty(accountName))
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "accountName");
            if (session == null)
                throw new ArgumentNullException("session");

            // The input decides the type: a backslash with at least one character after it means
            // Windows, a trailing @lfds means LFDS, any other @ or a leading cn= means LDAP. For
            // example CORP\bob is Windows and returns here without a server call, bob@LFDS becomes
            // LFDS account bob with an empty organization, and bob@corp keeps its full text as
            // both name and friendly name for an LDAP lookup.
            this.accountName = accountName;
            String accountLower = accountName.ToLowerInvariant();
            Int32 firstSlash = accountLower.IndexOf('\\');
            if (firstSlash != -1 && firstSlash < accountLower.Length - 1)
            {
                this.TrusteeType = TrusteeType.WindowsAccount;
                return;
            }
            else if (accountLower.EndsWith("@lfds"))
            {
                // The @lfds test has to come before the general @ test, or LFDS names would be
                // classified as LDAP.
                this.accountName = accountName.Substring(0, accountName.LastIndexOf('@'));
                this.TrusteeType = TrusteeType.LfdsAccount;
                this.lfdsNamespace = "";
            }
            else if (accountLower.Contains("@"))
            {
                this.friendlyName = accountName;
                this.TrusteeType = TrusteeType.LdapAccount;
            }
            else if (accountLower.StartsWith("cn=", StringComparison.OrdinalIgnoreCase))
            {
                this.TrusteeType = TrusteeType.LdapAccount;
            }
            // A name matching none of these patterns, such as bob or bob\ with nothing after the
            // backslash, leaves TrusteeType at its default, and GetUri picks the URL from that
            // value.
            this.GetFromServer(GetUri(), session);
        }

        public AccountReference(String lfdsAccountName, String organization, ISession session)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (String.IsNullOrEmpty(lfdsAccountName))
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "lfdsAccountName");
            if (session == null)
                throw new ArgumentNullException("session");

            this.accountName = lfdsAccountName;
            this.TrusteeType = TrusteeType.LfdsAccount;
            // An empty or null organization is allowed; GetUri then sends no organization query.
            this.lfdsNamespace = organization;
            this.GetFromServer(GetUri(), session);
        }

        public AccountReference(Int32 accountId, ISession session)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Ids start at 1; zero is the unset value that makes GetUri fall back to SID or name.
            if (accountId < 1)
                throw new ArgumentOutOfRangeException("accountId");
            if (session == null)
                throw new ArgumentNullException("session");

            this.accountId = accountId;
            this.GetFromServer(GetUri(), session);
        }

        public AccountReference(LFSecurityIdentifier accountSid, ISession session)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();
            if (accountSid == null)
                throw new ArgumentNullException("accountSid");
            this.lfAccountSid = accountSid;

            // Windows is tested first and returns before any session check, so a Windows SID is
            // accepted with a null session and resolved later by CheckWindowsAccount. The LFDS and
            // LDAP tests both need 6 in the second byte while the Windows test needs at most 5, so
            // no SID fits more than one of them.
            if (IsWindowsAccountSid(accountSid))
            {
                this.TrusteeType = TrusteeType.WindowsAccount;
                return;
            }
            else if (IsLFDSAccountSid(accountSid))
            {
                this.TrusteeType = TrusteeType.LfdsAccount;
                if (session == null)
                    throw new ArgumentNullException("session");
                this.GetFromServer(GetUri(), session);
                return;
            }
            else
            {
                if (session == null)
                    throw new ArgumentNullException("session");
                // A SID that is neither LFDS nor LDAP keeps the default TrusteeType, and
                // ParseResponse then sets the real type from whichever element the server returns.
                if (IsLdapAccountSid(accountSid))
                {
                    this.TrusteeType = TrusteeType.LdapAccount;
                }
                this.GetFromServer(GetUri(), session);
            }
        }

        /// <summary>
        /// Converts the framework SID and delegates, so classification and lookup follow the
        /// LFSecurityIdentifier constructor.
        /// </summary>
        public AccountReference(SecurityIdentifier accountSid, ISession session)
            : this(LFSecurityIdentifier.ToLFSid(accountSid), session)
        {
        }

        public AccountReference(LFIdentityReference ident, ISession session)
            : this((LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier)), session)
        {
        }

        /// <summary>
        /// Translating to SecurityIdentifier may resolve an account name through the system first,
        /// and throws when the name does not map to a SID.
        /// </summary>
        public AccountReference(IdentityReference ident, ISession session)
            : this((SecurityIdentifier)ident.Translate(typeof(SecurityIdentifier)), session)
        {
        }

        /// <summary>
        /// Builds the reference from an already fetched record without contacting the server; the
        /// name fills both name fields, and IsUser is set true only for ObnevioUser.
        /// </summary>
        public AccountReference(IAccountInfo account)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();
            this.friendlyName = this.accountName = account.Name;
            this.lfAccountSid = account.LFSid;
            this.TrusteeType = account.TrusteeType;
            this.IsUser = this.TrusteeType == TrusteeType.ObnevioUser;
        }

        // used for serialization and other methods
        internal AccountReference(LFSecurityIdentifier accountSid, String accountName, String friendlyName, Boolean isUser, TrusteeType type)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            this.IsUser = isUser;
            this.lfAccountSid = accountSid;
            this.accountName = accountName;
            this.friendlyName = friendlyName;
            this.TrusteeType = type;
        }

        internal AccountReference(XmlReader reader)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Reads from the element the reader is positioned on; only the trustee branch moves
            // the reader, and an unrecognised element leaves every field unset.
            if (reader.LocalName == "winacct")
            {
                // For winacct the SID is carried in the name attribute, and the account name stays
                // empty for the lazy lookup.
                var sid = reader.GetAttribute("name");
                if (sid != null)
                    this.lfAccountSid = new LFSecurityIdentifier(sid);
                this.TrusteeType = TrusteeType.WindowsAccount;
            }
            else if (reader.LocalName == "lfdsacct")
            {
                var sid = reader.GetAttribute("sid");
                if (sid != null)
                    this.lfAccountSid = new LFSecurityIdentifier(sid);
                this.accountName = reader.GetAttribute("name");
                this.lfdsNamespace = reader.GetAttribute("organization");
                this.TrusteeType = TrusteeType.LfdsAccount;
                // In both account elements, an isuser value of "1" is what sets IsUser true.
                this.IsUser = reader.GetAttribute("isuser") == "1";
            }
            else if (reader.LocalName == "ldapacct")
            {
                this.accountName = reader.GetAttribute("distinguishedname");
                this.friendlyName = reader.GetAttribute("name");
                var sid = reader.GetAttribute("sid");
                if (sid != null)
                    this.lfAccountSid = new LFSecurityIdentifier(sid);
                this.IsUser = reader.GetAttribute("isuser") == "1";
                this.TrusteeType = TrusteeType.LdapAccount;
            }
            else if (reader.LocalName == "trustee")
            {
                this.accountName = reader.GetAttribute("name");
                var sid = reader.GetAttribute("sid");
                if (!String.IsNullOrEmpty(sid))
                {
                    this.lfAccountSid = new LFSecurityIdentifier(sid);
                }
                // Reads child nodes up to the matching trustee end element; a tt child with any
                // text other than group marks a user, and with no tt child IsUser stays false, so
                // the type becomes ObnevioGroup.
                if (!reader.IsEmptyElement)
                {
                    while (reader.Read())
                    {
                        if (reader.LocalName == "trustee" && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == XmlUtil.NS_CR)
                            break;
                        else if (reader.LocalName == "tt" && reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == XmlUtil.NS_CR)
                            this.IsUser = reader.ReadString() != "group";
                    }
                }
                else
                    reader.Read();
                this.TrusteeType = this.IsUser ? TrusteeType.ObnevioUser : TrusteeType.ObnevioGroup;
            }
        }

        protected AccountReference(SerializationInfo info, StreamingContext context)
        {
            // Keys must match those written by GetObjectData; lfdsNamespace, accountId and
            // isWinComplete are not stored, so a restored Windows reference repeats its lookup on
            // first use.
            this.isUser = (Boolean)info.GetValue("IsUser", typeof(Boolean));
            this.lfAccountSid = SerializationUtil.LFDeserializeSecurityIdentifier((Byte[])info.GetValue("AccountSid", typeof(Byte[])));
            this.accountName = (String)info.GetValue("AccountName", typeof(String));
            this.friendlyName = (String)info.GetValue("FriendlyName", typeof(String));
            this.TrusteeType = (TrusteeType)info.GetValue("TrusteeType", typeof(TrusteeType));
        }

        //
        // Methods
        //

        [SecurityCritical]
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsUser", this.isUser);
            // The SID is stored as a byte array through SerializationUtil and read back the same
            // way by the protected constructor.
            info.AddValue("AccountSid", SerializationUtil.LFSerializeSecurityIdentifier(this.lfAccountSid));
            info.AddValue("AccountName", this.accountName);
            info.AddValue("FriendlyName", this.friendlyName);
            info.AddValue("TrusteeType", this.TrusteeType);
        }

        [SecurityCritical]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        [SecuritySafeCritical]
        public LFSecurityIdentifier LFToSecurityIdentifier()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Only a Windows account can gain a SID here, from its name; for any other type a null
            // SID stays null.
            if (this.lfAccountSid == null)
                this.CheckWindowsAccount();
            return this.lfAccountSid;
        }

        [SecuritySafeCritical]
        public SecurityIdentifier ToSecurityIdentifier()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.lfAccountSid == null)
                this.CheckWindowsAccount();
            return this.lfAccountSid.ToSid();
        }

        public override Boolean Equals(Object obj)
        {
            // A null object or one of another type becomes null through the as cast and compares
            // unequal.
            return this.Equals(obj as AccountReference);
        }

        public override Int32 GetHashCode()
        {
            // Hashing the SID keeps the hash consistent with Equals; for a Windows account named
            // without a SID it runs the lookup first.
            return this.LFToSecurityIdentifier().GetHashCode();
        }

        [SecuritySafeCritical]
        public override String ToString()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Unlike AccountName, this returns the field itself, so it can be null for a
            // non-Windows reference without a name.
            if (this.TrusteeType == TrusteeType.WindowsAccount)
                this.CheckWindowsAccount();
            return this.accountName;
        }

        public Int32 CompareTo(AccountReference other)
        {
            // Any instance sorts after null.
            if (other == null)
                return Int32.MaxValue;
            // Compares SIDs, running the lazy Windows lookup as Equals does.
            return this.LFToSecurityIdentifier().CompareTo(other.LFToSecurityIdentifier());
        }

        public Boolean Equals(AccountReference other)
        {
            if ((Object)other == null)
                return false;
            // Two references are equal exactly when their SIDs are equal, whatever their names or
            // types.
            return this.LFToSecurityIdentifier().Equals(other.LFToSecurityIdentifier());
        }

        public static Boolean operator ==(AccountReference lhs, AccountReference rhs)
        {
            // The casts to Object keep this from calling itself; a non-null lhs goes through
            // Equals(Object), which forwards to the typed Equals.
            return ((Object)lhs == null && (Object)rhs == null) || ((Object)lhs != null && ((Object)lhs).Equals((Object)rhs));
        }

        public static Boolean operator !=(AccountReference lhs, AccountReference rhs)
        {
            return !(lhs == rhs);
        }

        public static Boolean IsAccountSid(LFSecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
                throw new ArgumentNullException("sid");
            // Checks fixed bytes of a 32-byte SID, then compares the 16 bytes at offset 12 with
            // the fixed Guid in ToByteArray order. It returns true only when the header matches
            // and those bytes differ, the exact opposite of IsLFDSAccountSid for the same header.
            if (sid.BinaryLength == 32)
            {
                Byte[] sidBytes = new Byte[32];
                sid.GetBinaryForm(sidBytes, 0);
                if (sidBytes[0] == 1 && sidBytes[1] == 6 && sidBytes[7] == 9 && sidBytes[8] == 173 && sidBytes[9] == 220 && sidBytes[10] == 186)
                {
                    Byte[] forest = new Byte[16];
                    Array.Copy(sidBytes, 12, forest, 0, 16);
                    Guid forestGuid = Guid.Parse("9C3988D0-A509-48B2-800F-641B942ED62A");
                    Byte[] gbytes = forestGuid.ToByteArray();
                    if (gbytes.Length != 16)
                        return true;
                    for (Int32 i = 0; i < 16; i++)
                    {
                        if (gbytes[i] != forest[i])
                            return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as the LFSecurityIdentifier overload, applied to a framework
        /// SecurityIdentifier.
        /// </summary>
        public static Boolean IsAccountSid(SecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
                throw new ArgumentNullException("sid");
            if (sid.BinaryLength == 32)
            {
                var sidBytes = new Byte[32];
                sid.GetBinaryForm(sidBytes, 0);
                if (sidBytes[0] == 1 && sidBytes[1] == 6 && sidBytes[7] == 9 && sidBytes[8] == 173 && sidBytes[9] == 220 && sidBytes[10] == 186)
                {
                    var forest = new Byte[16];
                    Array.Copy(sidBytes, 12, forest, 0, 16);
                    Guid forestGuid = Guid.Parse("9C3988D0-A509-48B2-800F-641B942ED62A");
                    Byte[] gbytes = forestGuid.ToByteArray();
                    if (gbytes.Length != 16)
                        return true;
                    for (Int32 i = 0; i < 16; i++)
                    {
                        if (gbytes[i] != forest[i])
                            return true;
                    }
                    return false;
                }
            }
            return false;
        }

        public static Boolean IsLdapAccountSid(LFSecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
                throw new ArgumentNullException("sid");
            // Same header test as IsAccountSid except for index 8, so a SID passing this never
            // passes IsAccountSid or IsLFDSAccountSid; no Guid comparison follows.
            if (sid.BinaryLength == 32)
            {
                Byte[] sidBytes = new Byte[32];
                sid.GetBinaryForm(sidBytes, 0);
                if (sidBytes[0] == 1 && sidBytes[1] == 6 && sidBytes[7] == 9 && sidBytes[8] == 171 && sidBytes[9] == 220 && sidBytes[10] == 186)
                    return true;
            }
            return false;
        }

        public static Boolean IsLdapAccountSid(SecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
                throw new ArgumentNullException("sid");
            // Mirror of the overload above for SecurityIdentifier.
            if (sid.BinaryLength == 32)
            {
                var sidBytes = new Byte[32];
                sid.GetBinaryForm(sidBytes, 0);
                if (sidBytes[0] == 1 && sidBytes[1] == 6 && sidBytes[7] == 9 && sidBytes[8] == 171 && sidBytes[9] == 220 && sidBytes[10] == 186)
                    return true;
            }
            return false;
        }

        public static Boolean IsWindowsAccountSid(LFSecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
                throw new ArgumentNullException("sid");
            // Accepts any SID longer than 5 bytes whose first byte is 1 and second byte at most 5,
            // so the LFDS and LDAP layouts, with 6 in the second byte, always fail it.
            if (sid.BinaryLength > 5)
            {
                var sidBytes = new Byte[sid.BinaryLength];
                sid.GetBinaryForm(sidBytes, 0);
                if (sidBytes[0] == 1 && sidBytes[1] <= 5) // SID revision and Authority length
                    return true;
            }
            return false;
        }

        public static Boolean IsWindowsAccountSid(SecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
                throw new ArgumentNullException("sid");
            // Mirror of the overload above for SecurityIdentifier.
            if (sid.BinaryLength > 5)
            {
                var sidBytes = new Byte[sid.BinaryLength];
                sid.GetBinaryForm(sidBytes, 0);
                if (sidBytes[0] == 1 && sidBytes[1] <= 5) // SID revision and Authority length
                    return true;
            }
            return false;
        }

        public static Boolean IsLFDSAccountSid(LFSecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
                throw new ArgumentNullException("sid");
            // Same header as IsAccountSid; true only when the 16 bytes at offset 12 equal the
            // fixed Guid's bytes.
            if (sid.BinaryLength == 32)
            {
                Byte[] sidBytes = new Byte[32];
                sid.GetBinaryForm(sidBytes, 0);
                if (sidBytes[0] == 1 && sidBytes[1] == 6 && sidBytes[7] == 9 &&
                    sidBytes[8] == 173 && sidBytes[9] == 220 && sidBytes[10] == 186)
                {
                    Byte[] forest = new Byte[16];
                    Array.Copy(sidBytes, 12, forest, 0, 16);
                    Guid forestGuid = Guid.Parse("9C3988D0-A509-48B2-800F-641B942ED62A");
                    Byte[] gbytes = forestGuid.ToByteArray();
                    if (gbytes.Length != 16)
                        return false;
                    for (Int32 i = 0; i < 16; i++)
                    {
                        if (gbytes[i] != forest[i])
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        [SecuritySafeCritical]
        private void CheckWindowsAccount()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Runs only for Windows accounts and only until one pass completes; a failed name
            // lookup throws before isWinComplete is set, so the next access tries again.
            if (this.isWinComplete || this.TrusteeType != TrusteeType.WindowsAccount)
                return;

            // With a name, LookupAccountName resolves the SID with no system name given; IsUser
            // becomes true only for SID_NAME_USE.User.
            if (!String.IsNullOrEmpty(this.accountName))
            {
                // The SID buffer starts at SecurityIdentifier.MaxBinaryLength, enough for any SID,
                // and domainSize passes the StringBuilder capacity.
                UInt32 sidSize = (UInt32)SecurityIdentifier.MaxBinaryLength;
                Byte[] sidBytes = new Byte[(Int32)sidSize];
                var domainName = new StringBuilder(128);
                UInt32 domainSize = (UInt32)domainName.Capacity;
                NativeMethods.SID_NAME_USE unused;
                if (NativeMethods.LookupAccountName(null, this.accountName, sidBytes, ref sidSize, domainName, ref domainSize, out unused))
                {
                    this.lfAccountSid = new LFSecurityIdentifier(sidBytes, 0);
                    this.IsUser = (unused == NativeMethods.SID_NAME_USE.User);
                }
                else
                {
                    throw new ObnevioRepositoryException(Resources.EIC_TRUSTEE_INVALID_DOMAIN_ACCOUNT, null);
                }
            }
            else if (this.lfAccountSid != null)
            {
                // The World and Creator Owner SIDs get fixed names without a native call; the
                // Everyone name keeps a leading backslash.
                if (this.lfAccountSid.IsWellKnown(WellKnownSidType.WorldSid))
                {
                    this.accountName = "\\Everyone";
                    this.IsUser = false;
                }
                else if (this.lfAccountSid.IsWellKnown(WellKnownSidType.CreatorOwnerSid))
                {
                    this.accountName = "CREATOR OWNER";
                    this.IsUser = true;
                }
                else
                {
                    Byte[] sidBytes = new Byte[this.lfAccountSid.BinaryLength];
                    this.lfAccountSid.GetBinaryForm(sidBytes, 0);
                    var name = new StringBuilder(256);
                    var domainName = new StringBuilder(128);
                    UInt32 nameSize = (UInt32)name.Capacity;
                    UInt32 domainSize = (UInt32)domainName.Capacity;
                    NativeMethods.SID_NAME_USE type;
                    // On success a bare name is prefixed with its domain, so bob in domain CORP
                    // becomes CORP\bob; on failure the SID's string form is used as the name.
                    if (NativeMethods.LookupAccountSid(null, sidBytes, name, ref nameSize, domainName, ref domainSize, out type))
                    {
                        this.accountName = name.ToString();
                        if (!this.accountName.Contains("\\"))
                        {
                            if (domainName.Length > 0)
                                this.accountName = domainName.ToString() + "\\" + this.accountName;
                        }
                        this.IsUser = (type == NativeMethods.SID_NAME_USE.User);
                    }
                    else
                    {
                        this.accountName = this.lfAccountSid.ToString();
                    }
                }
            }
            // Also reached when neither name nor SID is set, which marks the lookup done with
            // nothing filled in.
            this.isWinComplete = true;
        }

        private void GetFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Both request and response are disposed when the block ends; any status other than
            // 200 becomes the exception decoded from the response.
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            using (HttpResponse response = SessionHelper.SendRequest(session, request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\AccountReference.cs", "GetFromServer"))
            {
                if (response.StatusCode != 200)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                this.ParseResponse(reader);
                reader.Close();
            }
        }

        private void ParseResponse(XmlReader reader)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // get the trustee element
            Boolean found = false;
            // First pass finds the first trustee, lfdsacct or ldapacct element in the NS_CR
            // namespace; its name sets the type, and an LFDS lookup answered with a trustee
            // element is rejected as malformed.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "trustee" && reader.NamespaceURI == XmlUtil.NS_CR)
                {
                    if (this.TrusteeType == TrusteeType.LfdsAccount)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    this.TrusteeType = TrusteeType.ObnevioUser; // just an initializer, in case we find we need more
                    found = true;
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "lfdsacct" && reader.NamespaceURI == XmlUtil.NS_CR)
                {
                    this.TrusteeType = TrusteeType.LfdsAccount;
                    found = true;
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ldapacct" && reader.NamespaceURI == XmlUtil.NS_CR)
                {
                    this.TrusteeType = TrusteeType.LdapAccount;
                    found = true;
                    break;
                }
            }
            // ensure that we found the main node
            if (!found)
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

            // read through the (optional) attributes of the trustee element
            while (reader.MoveToNextAttribute())
            {
                // Attributes come from the found element: for LDAP, name stays the friendly name
                // and distinguishedname fills accountName; for every other type, name becomes
                // accountName. For example an ldapacct with name Bob Smith and distinguishedname
                // CN=Bob gives friendly name Bob Smith and account name CN=Bob.
                if (reader.LocalName == "name")
                {
                    this.friendlyName = reader.Value;
                    // for users and groups, set the accountName instead
                    if (this.TrusteeType != TrusteeType.LdapAccount)
                    {
                        this.accountName = this.friendlyName;
                        this.friendlyName = null;
                    }
                }
                else if (reader.LocalName == "id")
                {
                    // ReadContentAsInt converts the attribute value, so a non-numeric id throws.
                    this.accountId = reader.ReadContentAsInt();
                }
                else if (reader.LocalName == "sid")
                {
                    this.lfAccountSid = new LFSecurityIdentifier(reader.Value);
                }
                else if (reader.LocalName == "distinguishedname")
                {
                    this.accountName = reader.Value;
                }
                else if (reader.LocalName == "isuser")
                {
                    this.IsUser = (reader.Value == "1");
                }
                else if (reader.LocalName == "organization") //LFDS account
                {
                    this.lfdsNamespace = reader.Value;
                }
            }

            // read through the elements to determine the rest of the information
            while (reader.Read())
            {
                // Second pass reads child elements after the attributes, so id and sid given as
                // elements replace attribute values; it stops after the end tag of any of the
                // three account elements.
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == XmlUtil.NS_CR)
                {
                    if (reader.LocalName == "id")
                    {
                        // The id element must hold text directly, otherwise the response is
                        // treated as malformed.
                        if (!reader.Read() || reader.NodeType != XmlNodeType.Text)
                            throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                        this.accountId = reader.ReadContentAsInt();
                    }
                    else if (reader.LocalName == "sid")
                    {
                        this.lfAccountSid = new LFSecurityIdentifier(reader.ReadString());
                    }
                    else if (reader.LocalName == "tt")
                    {
                        // Any tt text other than user makes the trustee a group.
                        this.TrusteeType = (reader.ReadString() == "user") ? TrusteeType.ObnevioUser : TrusteeType.ObnevioGroup;
                        this.IsUser = this.TrusteeType == TrusteeType.ObnevioUser;
                    }

                    //LDAP specific
                    else if (reader.LocalName == "isuser")
                    {
                        this.IsUser = reader.ReadString() == "isuser";
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == XmlUtil.NS_CR)
                {
                    if (reader.LocalName == "trustee" || reader.LocalName == "ldapacct" || reader.LocalName == "lfdsacct")
                    {
                        // Steps past the end tag before leaving, so the reader sits after the
                        // account element.
                        reader.Read();
                        break;
                    }
                }
            }
        }

        private HttpUrl GetUri()
        {
            HttpUrl uri = null;
            // In both the LDAP and LFDS branches a known SID is sent as the sid query and the name
            // is used only when there is no SID; with neither, InvalidOperationException is
            // thrown.
            if (this.TrusteeType == TrusteeType.LdapAccount)
            {
                uri = new HttpUrl("/+LF/ldapacct");
                if (this.lfAccountSid != null)
                    uri.InsertQuery("sid", this.lfAccountSid.Value);
                else if (!String.IsNullOrEmpty(this.accountName))
                    uri.AddPathComponent(this.accountName);
                else
                    throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
                uri.InsertQuery("fields", LdapFieldsString);
            }
            else if (this.TrusteeType == TrusteeType.LfdsAccount)
            {
                uri = new HttpUrl("/+LF/lfdsacct");
                if (this.lfAccountSid != null)
                    uri.InsertQuery("sid", this.lfAccountSid.Value);
                else if (!String.IsNullOrEmpty(this.accountName))
                {
                    uri.AddPathComponent(this.accountName);
                    if (!String.IsNullOrEmpty(this.lfdsNamespace))
                        uri.InsertQuery("organization", this.lfdsNamespace);
                }
                else
                    throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
                // LFDS lookups ask for the same LdapFieldsString list as LDAP ones.
                uri.InsertQuery("fields", LdapFieldsString);
            }
            else //we don't really know what type of account is being retrieved, so use GET trustee
            {
                // Any other type goes to the trustee endpoint, choosing id, then SID, then name,
                // and always adds searchlfds=1; for example accountId 42 sends id=42 with fields
                // id|name|sid|tt.
                uri = new HttpUrl("/+LF/trustee");
                if (this.accountId > 0)
                    uri.InsertQuery("id", this.accountId.ToString(CultureInfo.InvariantCulture));
                else if (this.lfAccountSid != null)
                    uri.AddPathComponent(this.lfAccountSid.Value);
                else if (!String.IsNullOrEmpty(this.accountName))
                    uri.AddPathComponent(this.accountName);
                else
                    throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
                uri.InsertQuery("searchlfds", "1");
                uri.InsertQuery("fields", LfFieldsString);
            }
            return uri;
        }
    }
}
