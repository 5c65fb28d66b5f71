using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Xml;
using MileVia.Security.Principal;
using System.Linq;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Base class for Obnevio user and group accounts.
    /// </summary>
    [Serializable]
    public abstract class AccountInfo : ObnevioObject, IAccountInfo
    {
        #region Internal Variables
        /// <summary>
        /// XML namespace of the repository management elements.
        /// </summary>
        private const string RepMgmtNamespace = "http://repository.example/namespaces/cr/";

        /// <summary>
        /// Unique identifier for this account, or zero if this object is not yet committed to the server.
        /// </summary>
        internal int id;

        /// <summary>
        /// Security identifier for the account.
        /// </summary>
        [NonSerialized] internal LFSecurityIdentifier lfSid;

        /// <summary>
        /// Name for this account, or an empty string if this object is not yet committed to the server.
        /// </summary>
        internal string name;

        /// <summary>
        /// Description for this account.
        /// </summary>
        private string description = "";

        /// <summary>
        /// User's password, if it could be retrieved and if this object is a user account.
        /// </summary>
        internal string password_ = "";

        /// <summary>
        /// Audit mask for class of events that the account is monitoring or attempting to 
        /// access that can result in a successful event.
        /// </summary>
        private AuditClasses successAuditMask = AuditClasses.None;

        /// <summary>
        /// Audit mask for class of events that the account is monitoring or attempting to 
        /// access that can result in a unsuccessful event.
        /// </summary>
        private AuditClasses failureAuditMask = AuditClasses.None;

        /// <summary>
        /// Rights assigned to the account to access features on the Obnevio Client.
        /// </summary>
        private FeatureRights featureRights = 0;

        /// <summary>
        /// Administrative privileges of this account.
        /// </summary>
        private Privileges privileges = Privileges.None;

        /// <summary>
        /// Settings for this account.
        /// </summary>
        internal AccountFlags flags = 0;

        /// <summary>
        /// Time of last logon to the server.
        /// </summary>
        internal DateTime lastLogOn;

        /// <summary>
        /// Time of last logout from the server.
        /// </summary>
        internal DateTime lastLogOut;

        /// <summary>
        /// Date of last time the password was changed.
        /// </summary>
        internal DateTime lastPasswordChange;

        /// <summary>
        /// Status of user. e.g., pending, active, suspended, or deleted.
        /// </summary>
        internal NamedUserStatus status;

        /// <summary>
        /// Whether the user is allowed to log in to the server.
        /// </summary>
        internal bool disabled;

        /// <summary>
        /// Whether the user will be required to change the password when the user next logs in to the server.
        /// </summary>
        internal bool mustChangePassword;

        /// <summary>
        /// Whether the user's password will never expire.
        /// </summary>
        internal bool passwordNeverExpires;

        /// <summary>
        /// Whether the user is allowed to use the password they change to.
        /// </summary>
        internal bool canUsePassword = true;

        /// <summary>
        /// Whether the user is allowed to change the password.
        /// </summary>
        internal bool canChangePassword = true;

        /// <summary>
        /// Identities of Windows accounts which this LF group or user is linked to, excluding
        /// identities which would be linked to the account, but are about to be unlinked.
        /// </summary>
        [NonSerialized] private List<LFSecurityIdentifier> linkedAccounts;

        /// <summary>
        /// If non-null, gives identities of Windows accounts which should be linked to this LF group or user
        /// the next time this info is committed.  Non-nullness of this list implies non-nullness of linkedAccounts.
        /// </summary>
        [NonSerialized] private List<LFSecurityIdentifier> acctsToLink;

        /// <summary>
        /// If non-null, gives identities of Windows accounts which should be unlinked from this LF group or user
        /// the next time this info is committed.
        /// </summary>
        [NonSerialized] private List<LFSecurityIdentifier> acctsToUnlink;

        /// <summary>
        /// Names of user and/or group accounts which have joined this LF group, excluding
        /// names which should to be added, but are about to be removed.  Used only if this info object
        /// is for a group account.
        /// </summary>
        [NonSerialized] internal List<IAccountReference> members_;

        /// <summary>
        /// If non-null, gives names of user or group accounts which should be joined to this LF group the
        /// next time this info is committed.  Non-nullness of this list implies non-nullness of members_.
        /// </summary>
        [NonSerialized] internal List<IAccountReference> membersToAdd;

        /// <summary>
        /// If non-null, gives names of user or group accounts which should be removed from this LF group the 
        /// next time this info is committed.
        /// </summary>
        [NonSerialized] internal List<IAccountReference> membersToRemove;

        /// <summary>
        /// Names of LF groups which this LF group or user belongs to, excluding names which should be to joined,
        /// but are about to leave the group.
        /// </summary>
        internal List<string> groups;

        /// <summary>
        /// If non-null, gives names of LF groups which this LF user or group should be made join the
        /// next time this info is committed.  Non-nullness of this list implies non-nullness of groups.
        /// </summary>
        internal List<string> groupsToJoin;

        /// <summary>
        /// If non-null, gives names of LF groups which this LF user or group should be removed from the 
        /// next time this info is committed.
        /// </summary>
        internal List<string> groupsToLeave;

        /// <summary>
        /// Temporary password.
        /// </summary>
        internal int tempPassword = -1;

        private bool readonlyaccess = false;
        private bool auditmaskassigned = false;

        /// <summary>
        /// Properties which have been changed since the last commit or last retrieval from the server.
        /// </summary>
        [NonSerialized] internal AccountProperties setProps;
        #endregion

        #region Public Properties
        /// <summary>
        /// Trustee type serialized to an XML.
        /// </summary>
        public abstract TrusteeType TrusteeType { get; }

        #region OVERRIDE PROPERTY - ObnevioObject
        /// <summary>
        /// Returns whether any properties on this object have been changed since the last commit or last retrieval
        /// from the server.
        /// </summary>
        public override bool IsModified
        {
            get { return setProps != 0; }
        }

        /// <summary>
        /// Returns whether this object has yet to be committed to the server.
        /// </summary>
        public override bool IsNew
        {
            get
            {
                // An account counts as new only when it has neither an id nor a SID and its name
                // is either empty or locally changed. A name that came from the server and was not
                // edited therefore makes the object count as existing, even without an id.
                return id == 0 && lfSid == null
                    && (IsPropertyModified(AccountProperties.Name)
                        || string.IsNullOrEmpty(name));
            }
        }
        #endregion

        /// <summary>
        /// Whether this account has an audit mask assigned to it.
        /// </summary>
        public bool AuditMaskAssigned
        {
            get { return auditmaskassigned; }
            set
            {
                if (value != auditmaskassigned)
                {
                    // The masks are cleared through their setters, which also flags AuditMask, so
                    // the reset values are written on the next Save.
                    if (!value)
                    {
                        // Reset audit masks when the auditmaskassigned is set to false (unassigned)
                        SuccessAuditMask = AuditClasses.None;
                        FailureAuditMask = AuditClasses.None;
                    }
                    auditmaskassigned = value;
                    NoteModification(AccountProperties.AuditMaskAssigned);
                }
            }
        }

        /// <summary>
        /// Whether this account has read-only access to the repository.
        /// </summary>
        public bool ReadonlyAccess
        {
            get { return readonlyaccess; }
            set
            {
                if (value != readonlyaccess)
                {
                    readonlyaccess = value;
                    NoteModification(AccountProperties.ReadonlyAccess);
                }
            }
        }

        /// <summary>
        /// Unique identifier for this account.
        /// </summary>
        /// <remarks>
        /// If <see cref="IsNew"/> is <b>true</b>, then this value is zero.
        /// </remarks>
        public int Id
        {
            get { return id; }
            internal set { id = value; }
        }
        /// <summary>
        /// The LF Security ID (SID) for the account.
        /// This is an identifier that uniquely identifies this account to the Windows Security Accounts Manager. It is used in place of
        /// the account name. The difference is that the account name can change if the account is renamed, while the SID will never change.
        /// </summary>
        /// <remarks>
        /// If <see cref="IsNew"/> is <b>true</b>, then the SID is null.
        /// </remarks>
        public LFSecurityIdentifier LFSid
        {
            get { return lfSid; }
            internal set { lfSid = value; }
        }

        /// <summary>
        /// The .NET security identifier (SID) for the account.
        /// This is the .NET implementation of the LF Security ID (SID) for the account. It is an identifier that uniquely identifies this account to the Windows Security Accounts Manager. It is used in place of
        /// the account name. The difference is that the account name can change if the account is renamed, while the SID will never change.
        /// </summary>
        /// <remarks>
        /// If <see cref="IsNew"/> is <b>true</b>, then the SID is null.
        /// </remarks>
        public SecurityIdentifier Sid
        {
            // This returns null if lfSid is null, which is the case for a new account or one that has
            // just been deleted.
            get { return lfSid != null ? lfSid.ToSid() : null; }
        }

        /// <summary>
        /// Name for this account.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");
                if (value != name)
                {
                    name = value;
                    NoteModification(AccountProperties.Name);
                }
            }
        }

        /// <summary>
        /// Description for this account.
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                else if (value != description)
                {
                    description = value;
                    NoteModification(AccountProperties.Description);
                }
            }
        }

        /// <summary>
        /// Administrative privileges of this account.
        /// </summary>
        public Privileges Privileges
        {
            get { return privileges; }
            set
            {
                if (value != privileges)
                {
                    privileges = value;
                    NoteModification(AccountProperties.Privileges);
                }
            }
        }

        /// <summary>
        /// Rights assigned to the account to access features on the Obnevio Client.
        /// </summary>
        public FeatureRights FeatureRights
        {
            get { return featureRights; }
            set
            {
                if (value != featureRights)
                {
                    featureRights = value;
                    NoteModification(AccountProperties.FeatureRights);
                }
            }
        }

        /// <summary>
        /// Audit mask for class of events that the account is monitoring or attempting to access that can result in a successful event.
        /// </summary>
        public AuditClasses SuccessAuditMask
        {
            get { return successAuditMask; }
            set
            {
                if (value != successAuditMask)
                {
                    successAuditMask = value;
                    NoteModification(AccountProperties.AuditMask);
                }
            }
        }

        /// <summary>
        /// Audit mask for class of events that the account is monitoring or attempting to access that can result in a unsuccessful event.
        /// </summary>
        public AuditClasses FailureAuditMask
        {
            get { return failureAuditMask; }
            set
            {
                if (value != failureAuditMask)
                {
                    failureAuditMask = value;
                    NoteModification(AccountProperties.AuditMask);
                }
            }
        }

        /// <summary>
        /// A collection of identifiers of Windows accounts which this LF group or user is linked to.
        /// LF users and groups can be linked to Windows accounts, which associates the LF account with the given
        /// Windows account.
        /// </summary>
        public LFSecurityIdentifierCollection LinkedAccounts
        {
            get { return (LFSecurityIdentifierCollection)Interface.LinkedAccounts; }
        }

        /// <summary>
        /// A collection of names of LF groups which this LF group or user belongs to.
        /// An account can belong to multiple LF groups, which means the permissions associated with each
        /// group are granted to this account.
        /// </summary>
        public string[] Groups
        {
            // This returns a copy, so changing the array does not change membership; use JoinGroup
            // or LeaveGroup for that.
            get { return groups != null ? groups.ToArray() : new string[0]; }
        }

        /// <summary>
        /// Flags which control other aspects of this account.
        /// </summary>
        public int Flags
        {
            get { return (int)flags; }
            set
            {
                if (value != (int)flags)
                {
                    flags = (AccountFlags)value;
                    NoteModification(AccountProperties.Flags);
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new <see cref="UserInfo"/> or <see cref="GroupInfo"/>, which allows you to
        /// create or manage a user or group account.
        /// </summary>
        internal AccountInfo()
            : base()
        {
        }

        /// <summary>
        /// Constructs a new <see cref="UserInfo"/> or <see cref="GroupInfo"/>. This version is for internal use only.
        /// </summary>
        internal AccountInfo(ISession session)
            : base()
        {
            mySession = session;
        }

        /// <summary>
        /// Constructs a new <see cref="AccountInfo"/>, which is a deep copy of the given
        /// info object, except the new object has a null session.
        /// </summary>
        /// <param name="source">The <see cref="AccountInfo"/> to be copied.</param>
        protected internal AccountInfo(AccountInfo source)
            : base()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            // Copy source properties to new object
            if (!String.IsNullOrEmpty(source.name)) Name = source.name;
            if (!String.IsNullOrEmpty(source.description)) Description = source.description;
            Flags = source.Flags;
            ReadonlyAccess = source.readonlyaccess;
            FeatureRights = source.featureRights;
            SuccessAuditMask = source.successAuditMask;
            FailureAuditMask = source.failureAuditMask;
            Privileges = source.privileges;
            if (source.groups != null) foreach (string _group in source.groups) JoinGroup(_group);
            if (source.linkedAccounts != null) foreach (LFSecurityIdentifier _account in source.linkedAccounts) LinkWindowsAccount(_account);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Deletes the account. The deletion will occur during the next <see cref="AccountInfo.Save()"/>
        /// operation.  Throws an exception if the account has not been committed to the server yet.
        /// </summary>
        public void Delete()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            WillDelete = true;
        }

        /// <overrides><see cref="ObnevioObject.Refresh" /></overrides>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            Refresh(AccountFields.All, keepChanges);
        }

        /// <summary>
        /// Refreshes only the requested properties on the object from the server.
        /// </summary>
        public void Refresh(AccountFields fields, bool keepChanges)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!IsConnected)
                throw new NoConnectionException();

            // When changes are discarded, this happens before the fetch, so every property below
            // is taken from the server; when they are kept, the flags stay set so that local edits
            // survive the merge.
            setProps = keepChanges ? setProps : (AccountProperties)0x00;

            AccountInfo result = null;
            // Passing a null result makes GetFromServer build a fresh object, which is then used
            // only as a source of values to copy into this instance.
            Account.GetFromServer(ref result, GetUri(Account.GetFragmentFromFields(fields)), Session);

            // Clearing the pending delete and the flags again after the fetch means a Refresh
            // without keepChanges also cancels an earlier Delete.
            if (!keepChanges)
            {
                WillDelete = false;
                setProps = 0x00;
            }

            // Replace properties that were not modified
            if (!IsPropertyModified(AccountProperties.Name)) name = result.name;
            if (!IsPropertyModified(AccountProperties.Description)) description = result.description;

            if (!IsPropertyModified(AccountProperties.AuditMask))
            {
                successAuditMask = result.successAuditMask;
                failureAuditMask = result.failureAuditMask;
            }
            if (!IsPropertyModified(AccountProperties.FeatureRights)) featureRights = result.featureRights;
            if (!IsPropertyModified(AccountProperties.Privileges)) privileges = result.privileges;
            if (!IsPropertyModified(AccountProperties.Password)) password_ = result.password_;
            if (!IsPropertyModified(AccountProperties.Flags))
            {
                disabled = result.disabled;
                mustChangePassword = result.mustChangePassword;
                passwordNeverExpires = result.passwordNeverExpires;
                canUsePassword = result.canUsePassword;
                canChangePassword = result.canChangePassword;
                flags = result.flags;
            }

            if (!IsPropertyModified(AccountProperties.UserStatus)) status = result.status;
            if (!IsPropertyModified(AccountProperties.TempPassword)) tempPassword = result.tempPassword;
            // The pending link, unlink, member and group lists are dropped only together with
            // their current lists. If they were kept while the current list was replaced, they
            // could end up pointing at entries that no longer agree with it.
            if (!IsPropertyModified(AccountProperties.LinkedAccounts))
            {
                acctsToLink = acctsToUnlink = null;
                linkedAccounts = result.linkedAccounts;
            }
            if (!IsPropertyModified(AccountProperties.Members))
            {
                members_ = result.members_;
                membersToAdd = membersToRemove = null;
            }
            if (!IsPropertyModified(AccountProperties.Groups))
            {
                groups = result.groups;
                groupsToJoin = groupsToLeave = null;
            }
            if (!IsPropertyModified(AccountProperties.ReadonlyAccess)) readonlyaccess = result.readonlyaccess;
            if (!IsPropertyModified(AccountProperties.AuditMaskAssigned))
            {
                auditmaskassigned = result.auditmaskassigned;
            }

            // Replace properties which are read-only
            lastLogOn = result.lastLogOn;
            lastLogOut = result.lastLogOut;
            lastPasswordChange = result.lastPasswordChange;
            id = result.id;
            lfSid = result.lfSid;

            // The object is left pending if a delete or any local change survived the merge.
            if (!WillDelete && setProps == 0)
                ClearPending();

        }

        /// <summary>
        /// Saves changes to the object or deletes it if <see cref="AccountInfo.Delete()"/> was called.
        /// </summary>
        public override void Save()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (!IsConnected)
                throw new NoConnectionException();

            // A delete takes priority over any pending edits, which are not sent. Afterwards id
            // and SID are cleared and every flag is set, so the object counts as new, with the old
            // values kept, and a later Save would create it again.
            if (WillDelete)
            {
                Account.DeleteFromServer(GetUri(), Session);
                id = 0;
                lfSid = null;
                setProps = AccountProperties.All;
            }
            else if (IsNew || IsModified)
            {
                // Basic covers all the scalar properties, bits 0x0001 to 0x4000, and they go in
                // one request. Members, links and groups lie outside that range and use their own
                // calls below.
                if (IsPropertyModified(AccountProperties.Basic))
                {
                    Account.SaveToServer(this, GetUri(), IsNew, Session);
                    // The remaining props are handled by the link, member and group updates below
                    setProps &= ~AccountProperties.Basic;
                }

                if (IsPropertyModified(AccountProperties.LinkedAccounts))
                {
                    if (acctsToLink != null && acctsToLink.Count > 0)
                    {
                        // Links and unlinks are addressed by name, so a rename has already been
                        // sent in the Basic request above before these calls run.
                        Account.LinkWindowsAccounts(name, acctsToLink, Session);
                    }
                    if (acctsToUnlink != null && acctsToUnlink.Count > 0)
                    {
                        Account.UnlinkWindowsAccounts(name, acctsToUnlink, Session);
                    }
                    setProps &= ~AccountProperties.LinkedAccounts;
                }

                if (IsPropertyModified(AccountProperties.Members))
                {
                    if (membersToAdd != null && membersToAdd.Count > 0)
                        Account.AddMembersToGroup(Name, membersToAdd.ConvertAll(AccountReferenceToString), Session);
                    if (membersToRemove != null && membersToRemove.Count > 0)
                        Account.RemoveMembersFromGroup(Name, membersToRemove.ConvertAll(AccountReferenceToString), Session);

                    setProps &= ~AccountProperties.Members;
                }

                if (IsPropertyModified(AccountProperties.Groups))
                {
                    // To join or leave a group, this account is added to or removed from that
                    // group's member list, one call for each group. Leaves are sent before joins.
                    var ourGroups = new[] { Name };
                    if (groupsToLeave != null && groupsToLeave.Count > 0)
                    {
                        foreach (var group in groupsToLeave)
                        {
                            Account.RemoveMembersFromGroup(group, ourGroups, Session);
                        }
                    }
                    if (groupsToJoin != null && groupsToJoin.Count > 0)
                    {
                        foreach (var group in groupsToJoin)
                        {
                            Account.AddMembersToGroup(group, ourGroups, Session);
                        }
                    }
                    setProps &= ~AccountProperties.Groups;
                }

                // After a full pass every flag is cleared, including UserStatus, which none of the
                // steps above sends to the server.
                setProps = 0;
            }
            else
                return;

            // The pending lists are cleared only after the server calls succeed. If a call throws,
            // the lists and flags are kept so the changes can be sent again.
            acctsToLink = acctsToUnlink = null;
            groupsToJoin = groupsToLeave = null;
            membersToAdd = membersToRemove = null;

            ClearPending();
        }

        /// <summary>
        /// Whether this account is set to audit events that <i>fail</i> to satify a given condition.
        /// </summary>
        public bool HasFailureAuditMask(AuditClasses auditmask)
        {
            return ((FailureAuditMask & auditmask) == auditmask);
        }

        /// <summary>
        /// Whether this account is set to audit events that <i>satisfy</i> a given condition.
        /// </summary>
        public bool HasSuccessAuditMask(AuditClasses auditmask)
        {
            return ((SuccessAuditMask & auditmask) == auditmask);
        }

        /// <summary>
        /// Links a Windows account to this repository account.
        /// </summary>
        public void LinkWindowsAccount(LFIdentityReference windowsIdent)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (windowsIdent == null) throw new ArgumentNullException("windowsIdent");
            LFSecurityIdentifier lfSid = (LFSecurityIdentifier)windowsIdent.Translate(typeof(LFSecurityIdentifier));

            // Check if account has already been added
            if (linkedAccounts == null)
                linkedAccounts = new List<LFSecurityIdentifier>();
            else if (linkedAccounts.Contains(lfSid))
                return;

            // Check if we just wanted to unlink this account
            if (acctsToUnlink != null && acctsToUnlink.Remove(lfSid))
            {
                linkedAccounts.Add(lfSid);
                return;
            }

            linkedAccounts.Add(lfSid);
            if (acctsToLink == null) acctsToLink = new List<LFSecurityIdentifier>();
            acctsToLink.Add(lfSid);
            NoteModification(AccountProperties.LinkedAccounts);
        }

        /// <summary>
        /// Links a Windows account to this repository account.
        /// </summary>
        public void LinkWindowsAccount(IdentityReference windowsIdent)
        {
            LinkWindowsAccount(LFIdentityReference.ConvertToLFIdentityReference(windowsIdent));
        }

        /// <summary>
        /// Unlinks a Windows account from this repository account.
        /// </summary>
        public bool UnlinkWindowsAccount(LFIdentityReference windowsIdent)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (windowsIdent == null)
                throw new ArgumentNullException("windowsIdent");

            LFSecurityIdentifier lfSid = (LFSecurityIdentifier)windowsIdent.Translate(typeof(LFSecurityIdentifier));

            if (linkedAccounts == null)
                linkedAccounts = new List<LFSecurityIdentifier>();

            // If it wasn't there also, return false
            if (!linkedAccounts.Remove(lfSid))
                return false;

            // Check if we just wanted to link account
            if (acctsToLink != null && acctsToLink.Remove(lfSid))
                return true;

            if (acctsToUnlink == null) acctsToUnlink = new List<LFSecurityIdentifier>();
            acctsToUnlink.Add(lfSid);
            NoteModification(AccountProperties.LinkedAccounts);
            return true;
        }

        /// <summary>
        /// Unlinks a Windows account from this repository account.
        /// </summary>
        public bool UnlinkWindowsAccount(IdentityReference windowsIdent)
        {
            return UnlinkWindowsAccount(LFIdentityReference.ConvertToLFIdentityReference(windowsIdent));
        }

        /// <summary>
        /// Unlinks all Windows accounts from this repository account.
        /// </summary>
        public void UnlinkAllWindowsAccounts()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (linkedAccounts == null)
                linkedAccounts = new List<LFSecurityIdentifier>();
            // Each linked account either cancels its own pending link or becomes an unlink. The
            // flag is set only when at least one real unlink is queued.
            foreach (LFSecurityIdentifier _account in linkedAccounts)
            {
                if (acctsToLink == null || !acctsToLink.Remove(_account))
                {
                    if (acctsToUnlink == null) acctsToUnlink = new List<LFSecurityIdentifier>();
                    acctsToUnlink.Add(_account);
                    NoteModification(AccountProperties.LinkedAccounts);
                }
            }
            linkedAccounts.Clear();
        }

        /// <summary>
        /// Makes this account join the group with the given name.
        /// </summary>
        public void JoinGroup(string groupName)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (String.IsNullOrEmpty(groupName))
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "groupName");

            // Check if account has already been added
            if (groups == null)
                groups = new List<string>();
            else if (groups.Contains(groupName))
                return;

            // Check if we were to leave this group anyway
            if (groupsToLeave != null && groupsToLeave.Remove(groupName))
            {
                groups.Add(groupName);
                return;
            }

            groups.Add(groupName);
            if (groupsToJoin == null) groupsToJoin = new List<string>();
            groupsToJoin.Add(groupName);
            NoteModification(AccountProperties.Groups);
        }

        /// <summary>
        /// Makes this account leave the group with the given name.
        /// Returns <b>true</b> if the group was found and removed from the group list, otherwise returns <b>false</b>.
        /// </summary>
        public bool LeaveGroup(string groupName)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (String.IsNullOrEmpty(groupName))
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "groupName");
            if (groups != null && groups.Remove(groupName))
            {
                // Check if we were just going to join this group
                if (groupsToJoin != null && groupsToJoin.Remove(groupName))
                    return true;

                if (groupsToLeave == null) groupsToLeave = new List<string>();
                groupsToLeave.Add(groupName);
                NoteModification(AccountProperties.Groups);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes this account leave all groups.
        /// </summary>
        public void LeaveAllGroups()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            // With no groups this does nothing and leaves the flag unchanged. Otherwise the Groups
            // flag is set even if every group was only a pending join.
            if (groups != null && groups.Count > 0)
            {
                if (groupsToLeave == null) groupsToLeave = new List<string>();
                foreach (string _group in groups)
                {
                    // Check if we were just going to join this group
                    if (groupsToJoin == null || !groupsToJoin.Remove(_group))
                        groupsToLeave.Add(_group);

                    // Otherwise we never added it, and we don't need to add it to groupsToLeave at all
                }
                groups.Clear();
                if (groupsToJoin != null) groupsToJoin.Clear();
                NoteModification(AccountProperties.Groups);
            }
        }

        /// <summary>
        /// Returns the <see cref="TrusteeInfo"/> object corresponding to this account as it has already
        /// been committed to the database.  If this object represents a new account set for creation on the
        /// next <see cref="Save"/>, the method throws an exception.
        /// If this object is set for deletion using <see cref="Delete"/>, this command still retrieves the
        /// current information from the database and is not an error.
        /// </summary>
        public TrusteeInfo GetTrusteeInfo()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!IsConnected)
                throw new NoConnectionException();

            // The lookup key is the id, then the SID, then the name, the same order as GetUri.
            if (id > 0)
                return Trustee.GetInfo(id, Session);
            if (lfSid != null)
                return Trustee.GetInfo(lfSid, Session);

            return Trustee.GetInfo(name, Session);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Reads account information from the provided XML reader and either returns a
        /// new object reflecting the data, or returns to the caller a reconfigured object
        /// reflecting the data if sent an object to overwrite.
        /// </summary>
        /// <exception cref="MalformedDataException">
        /// The given reader has its cursor located on a node expecting XML <c>trustee</c>,
        /// but the node is invalid or does not have the necessary data.
        /// </exception>
        internal static void FromXml(System.Xml.XmlReader reader, ref AccountInfo output, ISession newSession)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            // Retrieve and assign all properties first
            int id = 0;
            bool readonlyaccess = false;
            bool auditmaskassigned = false;
            LFSecurityIdentifier lfSid = null;
            TrusteeType tt = 0; // must be user or group
            string name = null;
            string descrip = "";
            AccountFlags flags = 0;
            Privileges privs = Privileges.None;
            FeatureRights fRights = FeatureRights.None;
            uint auditmask = 0;
            DateTime lastLogIn = DateTime.MinValue;
            DateTime lastLogOut = DateTime.MinValue;
            DateTime lastPasswdChange = DateTime.MinValue;
            List<LFSecurityIdentifier> linkedAcctNames = null;
            List<string> groupNames = null;
            List<IAccountReference> memberNames = null;
            int tempPassword = 0;
            NamedUserStatus status = NamedUserStatus.None;

            // The reader may be on the trustee element already or before it. If it is neither, or
            // no trustee follows, the response counts as malformed.
            if (!((reader.NodeType == System.Xml.XmlNodeType.Element && reader.NamespaceURI == RepMgmtNamespace && reader.LocalName == "trustee")
                || reader.ReadToFollowing("trustee", RepMgmtNamespace)))
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

            // Read attributes of <trustee> tag
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "id") id = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "name") name = reader.Value;
            }
            // An empty trustee element has no child elements, so the method returns early without
            // checking the data and without setting output.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Get all tags inside <trustee>
            while (reader.Read())
            {
                // The loop stops at the closing trustee tag so the reader is left right after this
                // account's data. This matters when several trustees are read one after another
                // from the same stream.
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.NamespaceURI == RepMgmtNamespace && reader.LocalName == "trustee") break;
                if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.NamespaceURI != RepMgmtNamespace) continue;
                if (reader.LocalName == "id") id = XmlConvert.ToInt32(reader.ReadString());
                else if (reader.LocalName == "sid") lfSid = new LFSecurityIdentifier(reader.ReadString());
                else if (reader.LocalName == "tt") tt = reader.ReadString() == "user" ? TrusteeType.ObnevioUser : TrusteeType.ObnevioGroup;
                else if (reader.LocalName == "descrip") descrip = reader.ReadString();
                else if (reader.LocalName == "flags") flags = (AccountFlags)XmlConvert.ToInt32(reader.ReadString());
                else if (reader.LocalName == "lastlogon")
                    DateTime.TryParse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out lastLogIn);
                else if (reader.LocalName == "lastlogout")
                    DateTime.TryParse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out lastLogOut);
                else if (reader.LocalName == "passwdchanged")
                    DateTime.TryParse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out lastPasswdChange);
                else if (reader.LocalName == "priv")
                    privs = (Privileges)XmlUtil.ToUInt32(reader.ReadString());
                else if (reader.LocalName == "uif")
                    fRights = (FeatureRights)XmlUtil.ToUInt32(reader.ReadString());
                else if (reader.LocalName == "readonlyaccess")
                    readonlyaccess = "T" == reader.ReadString();
                else if (reader.LocalName == "auditmask")
                {
                    string str = reader.ReadString();
                    // An empty auditmask element is read as zero, meaning no auditing.
                    auditmask = String.IsNullOrEmpty(str) ? 0 : XmlUtil.ToUInt32(str);
                }
                else if (reader.LocalName == "auditmaskassigned") auditmaskassigned = reader.ReadString() == "T";
                else if (reader.LocalName == "linkedaccts")
                {
                    // A present but empty list element gives an empty list. If the element is
                    // missing, the list stays null, which Refresh copies over as well.
                    linkedAcctNames = new List<LFSecurityIdentifier>();
                    if (reader.IsEmptyElement) continue;
                    while (reader.Read())
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.NamespaceURI == RepMgmtNamespace)
                        {
                            if (reader.LocalName == "winacct")
                            {
                                string acctName = reader.GetAttribute("name");
                                // Windows accounts carry their SID in the name attribute, while
                                // the other two kinds use a sid attribute; entries with no such
                                // attribute are skipped.
                                if (acctName != null) linkedAcctNames.Add(new LFSecurityIdentifier(acctName));
                            }
                            else if (reader.LocalName == "ldapacct")
                            {
                                string acctSid = reader.GetAttribute("sid");
                                if (acctSid != null) linkedAcctNames.Add(new LFSecurityIdentifier(acctSid));
                            }
                            else if (reader.LocalName == "lfdsacct")
                            {
                                string acctSid = reader.GetAttribute("sid");
                                if (acctSid != null) linkedAcctNames.Add(new LFSecurityIdentifier(acctSid));
                            }
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == "linkedaccts") break;
                    }
                }
                else if (reader.LocalName == "groups")
                {
                    groupNames = new List<string>();
                    if (reader.IsEmptyElement) continue;
                    while (reader.Read())
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.NamespaceURI == RepMgmtNamespace && reader.LocalName == "trustee")
                        {
                            string groupName = reader.GetAttribute("name");
                            if (groupName != null) groupNames.Add(groupName);
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.NamespaceURI == RepMgmtNamespace && reader.LocalName == "groups") break;
                    }
                }
                else if (reader.LocalName == "members")
                {
                    memberNames = new List<IAccountReference>();
                    if (reader.IsEmptyElement) continue;
                    while (reader.Read())
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.NamespaceURI == RepMgmtNamespace && reader.LocalName == "trustee")
                        {
                            memberNames.Add(new AccountReference(reader));
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.NamespaceURI == RepMgmtNamespace && reader.LocalName == "members") break;
                    }
                }
                else if (reader.LocalName == "temppassword") tempPassword = XmlConvert.ToInt32(reader.ReadString());
                else if (reader.LocalName == "lfnameduserstatus") status = (NamedUserStatus)XmlConvert.ToInt32(reader.ReadString());
            }
            // An id, a SID and a name are all required; any one missing makes the whole response
            // count as malformed.
            if (id == 0 || lfSid == null || string.IsNullOrEmpty(name))
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);


            // Instantiate object of proper type AFTER reader has been processed
            // so that act on any exceptions without consideration for leaving the
            // session in a dirty state.
            if (output == null)
            {
                // A caller that passes an object keeps its own type, and the tt element is then
                // ignored.
                if (tt == TrusteeType.ObnevioUser) output = new UserInfo(newSession);
                else output = new GroupInfo(newSession);
            }

            // Assign processed properties
            output.disabled = (flags & AccountFlags.Disabled) != 0;
            output.mustChangePassword = (flags & AccountFlags.MustChangePassword) != 0;
            output.passwordNeverExpires = (flags & AccountFlags.PasswordNeverExpires) != 0;
            // These two are stored as negative flags, so the positive fields are true when the bit
            // is clear.
            output.canUsePassword = (flags & AccountFlags.CannotUsePassword) == 0;
            output.canChangePassword = (flags & AccountFlags.CannotChangePassword) == 0;
            output.status = status;
            output.lastLogOn = lastLogIn;
            output.lastLogOut = lastLogOut;
            output.lastPasswordChange = lastPasswdChange;
            output.auditmaskassigned = auditmaskassigned;
            output.readonlyaccess = readonlyaccess;
            output.id = id;
            output.lfSid = lfSid;
            output.name = name;
            output.description = descrip;
            output.flags = flags;
            output.linkedAccounts = linkedAcctNames;
            output.groups = groupNames;
            output.members_ = memberNames;
            output.tempPassword = tempPassword;
            output.privileges = privs;
            output.featureRights = fRights;
            // The server packs both audit masks into one word, success in the even bits and
            // failure in the odd bits; 0x55555555 keeps only the even bits. For example, a raw
            // value of 0b1011 gives success 0b0001 and failure 0b0101 after the shift, that is
            // bits 0 and 2.
            output.successAuditMask = (AuditClasses)(auditmask & 0x55555555u);
            output.failureAuditMask = (AuditClasses)((auditmask >> 1) & 0x55555555u);
        }

        /// <summary>
        /// Writes account information to the given writer in <c>trustee</c> element.
        /// </summary>
        internal void ToXml(System.Xml.XmlWriter writer, bool allProps)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            // The "LF" prefix is bound to the repository namespace here, so child elements written
            // with that namespace reuse it.
            writer.WriteStartElement("LF", "trustee", RepMgmtNamespace);

            if (allProps || IsPropertyModified(AccountProperties.Name))
                writer.WriteAttributeString("name", Name);

            // The id is written whenever it is known, even if allProps is false, because it
            // identifies the account.
            if (id != 0)
                writer.WriteElementString("id", RepMgmtNamespace, XmlConvert.ToString(Id));

            if (allProps && lfSid != null)
                writer.WriteElementString("sid", RepMgmtNamespace, LFSid.Value);

            if (allProps)
                writer.WriteElementString("tt", RepMgmtNamespace, TrusteeType == TrusteeType.ObnevioUser ? "user" : "group");

            if (allProps || IsPropertyModified(AccountProperties.Description))
                writer.WriteElementString("descrip", RepMgmtNamespace, Description);

            if (allProps || IsPropertyModified(AccountProperties.ReadonlyAccess))
                writer.WriteElementString("readonlyaccess", RepMgmtNamespace, readonlyaccess ? "T" : "F");

            // Privileges are sent only when changed, even with allProps set.
            if (IsPropertyModified(AccountProperties.Privileges))
                writer.WriteElementString("priv", RepMgmtNamespace, ((uint)privileges).ToString("d", CultureInfo.InvariantCulture));

            if (allProps || IsPropertyModified(AccountProperties.FeatureRights))
                writer.WriteElementString("uif", RepMgmtNamespace, ((uint)featureRights).ToString("d", CultureInfo.InvariantCulture));

            // The mask is written again whenever the assigned flag changes, because unassigning
            // resets both masks to None through their setters.
            if (IsPropertyModified(AccountProperties.AuditMask) || IsPropertyModified(AccountProperties.AuditMaskAssigned))
            {
                // This is the inverse of the split in FromXml: failure bits move up one place into
                // the odd positions and success stays in the even ones. With success 0b0001 and
                // failure 0b0101 this writes 0b1011, which is 11. It relies on each mask using
                // only even bit positions, otherwise the two masks would overlap.
                uint flags = (uint)((uint)FailureAuditMask << 1 | (uint)SuccessAuditMask);
                writer.WriteElementString("auditmask", RepMgmtNamespace, flags.ToString(CultureInfo.InvariantCulture));
            }

            if (IsPropertyModified(AccountProperties.AuditMaskAssigned))
                writer.WriteElementString("auditmaskassigned", RepMgmtNamespace, auditmaskassigned ? "T" : "F");

            if (IsPropertyModified(AccountProperties.Password))
            {
                // The old password is always sent empty; the new one is the Base64 of its UTF-16
                // bytes, and a null password counts as empty.
                writer.WriteElementString("oldpasswd", "");
                writer.WriteElementString("passwd", RepMgmtNamespace, Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(password_ ?? ""), Base64FormattingOptions.None));
            }

            if (IsPropertyModified(AccountProperties.Flags))
                writer.WriteElementString("LF", "flags", RepMgmtNamespace, ((int)flags).ToString(CultureInfo.InvariantCulture));

            if (IsPropertyModified(AccountProperties.TempPassword))
                writer.WriteElementString("temppassword", RepMgmtNamespace, tempPassword.ToString(CultureInfo.InvariantCulture));

            writer.WriteEndElement();
        }


        /// <summary>
        /// Returns the URI of this account for <c>GET</c>, <c>POST</c>, and <c>DELETE</c> requests to the
        /// repository manager resource.
        /// </summary>
        private HttpUrl GetUri()
        {
            // The lookup key is the id, then the SID, then the name.
            if (id != 0)
                return Account.GetUri(id);
            if (lfSid != null)
                return Account.GetUri(lfSid);
            if (name != null)
                return Account.GetUri(name);
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        /// <summary>
        /// Returns the URI of this account for <c>GET</c> for partially-configured accounts.
        /// </summary>
        private HttpUrl GetUri(string fields)
        {
            if (id != 0)
                return Account.GetUri(id, fields);
            if (lfSid != null)
                return Account.GetUri(lfSid, fields);
            if (name != null)
                return Account.GetUri(name, fields);
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        #region AccountReferenceToString

        /// <summary>
        /// Helper method that gets the name of a <see cref="IAccountReference"/>.
        /// </summary>
        private static string AccountReferenceToString(IAccountReference acctRef)
        {
            // A null reference turns into an empty name, so the list keeps its length.
            return acctRef != null ? acctRef.AccountName : "";
        }

        #endregion

        /// <summary>
        /// Records that the given property has changed and marks this object as pending.
        /// </summary>
        internal void NoteModification(AccountProperties property)
        {
            setProps |= property;
            SetPending();
        }

        /// <summary>
        /// Returns whether the given property has been changed since the last commit or last retrieval
        /// from the server. In other words returns this object's individual <see cref="AccountProperties"/>
        /// flag values.
        /// </summary>
        internal bool IsPropertyModified(AccountProperties property)
        {
            return (setProps & property) != 0;
        }

        #endregion
        #region IAccountInfo Members

        /// <internalonly/>
        IAccountInfo Interface
        {
            get { return this; }
        }

        /// <internalonly/>
        ILFSecurityIdentifierCollection IAccountInfo.LinkedAccounts
        {
            get { return new LFSecurityIdentifierCollection(linkedAccounts ?? new List<LFSecurityIdentifier>()); }
        }
        #endregion

        /// <summary>
        /// Identifies the properties of an account that should be retrieved from the database. 
        /// </summary>
        [Flags]
        public enum AccountFields
        {
            /// <summary>Indicates the <see cref="Id"/> property.</summary>
            Id = 0x0001,
            /// <summary>Indicates the <see cref="LFSid"/> property.</summary>
            Sid = 0x0002,
            /// <summary>Indicates the <see cref="Name"/> property.</summary>
            Name = 0x0004,
            /// <summary>Indicates the <see cref="TrusteeType"/> property.</summary>
            TrusteeType = 0x0008,
            /// <summary>Indicates the <see cref="Description"/> property.</summary>
            Description = 0x0010,
            /// <summary>Indicates the <see cref="ReadonlyAccess"/> property.</summary>
            ReadonlyAccess = 0x0020,
            /// <summary>Indicates the <see cref="Privileges"/> property.</summary>
            Privileges = 0x0040,
            /// <summary>Indicates the <see cref="Flags"/> property.</summary>
            Flags = 0x0080,
            /// <summary>Indicates the <see cref="FeatureRights"/> property.</summary>
            FeatureRights = 0x0100,
            /// <summary>Indicates the <see cref="AuditMaskAssigned"/> property.</summary>
            AuditMaskAssigned = 0x0200,
            /// <summary>Indicates the time of the last logon.</summary>
            LastLogOn = 0x0400,
            /// <summary>Indicates the time of the last logout.</summary>
            LastLogOut = 0x0800,
            /// <summary>Indicates the date the password was last changed.</summary>
            LastPasswordChange = 0x1000,
            /// <summary>Indicates the members of a group.</summary>
            Members = 0x2000,
            /// <summary>Indicates the <see cref="LinkedAccounts"/> property.</summary>
            LinkedAccounts = 0x4000,
            /// <summary>Indicates the <see cref="Groups"/> property.</summary>
            Groups = 0x8000,
            /// <summary>Indicates the temporary password.</summary>
            TemporaryPassword = 0x10000,
            /// <summary>Indicates the status of a named user.</summary>
            NamedUserStatus = 0x20000,
            /// <summary><see cref="SuccessAuditMask"/> and <see cref="FailureAuditMask"/></summary>
            AuditMasks = 0x40000,
            /// <summary>
            /// All of the above fields.
            /// </summary>
            All = Id | Sid | Name | TrusteeType | Description | ReadonlyAccess | Privileges | Flags |
                  FeatureRights | AuditMaskAssigned | LastLogOn | LastLogOut | LastPasswordChange | Members |
                  LinkedAccounts | Groups | TemporaryPassword | NamedUserStatus | AuditMasks,
        }

        /// <summary>
        /// Identifies the properties of an account that have been changed since the last commit 
        /// or last retrieval from the server.
        /// </summary>
        [Flags]
        internal enum AccountProperties
        {
            Id = 0x0001,
            Sid = 0x0002,
            Name = 0x0004,
            Description = 0x0008,
            ReadonlyAccess = 0x0010,
            Privileges = 0x0020,
            FeatureRights = 0x0040,
            AuditMask = 0x0080,
            AuditMaskAssigned = 0x0100,
            TempPassword = 0x0200,
            Password = 0x0400,
            Flags = 0x0800,
            LastLogOn = 0x1000,
            LastLogOut = 0x2000,
            LastPasswordChange = 0x4000,
            /// <summary>
            /// Basic sets every bit from Id to LastPasswordChange, which is the range SaveToServer
            /// writes in one request.
            /// </summary>
            Basic = 0x7FFF,
            UserStatus = 0x8000,
            Members = 0x10000,
            LinkedAccounts = 0x20000,
            Groups = 0x40000,
            AllWritable = 0x7FFFF,
            /// <summary>
            /// All leaves out Id, Sid and the log-on times; Save sets it after a delete so that a
            /// later save writes back every editable property.
            /// </summary>
            All = Name | Description | ReadonlyAccess | Privileges | FeatureRights | AuditMask | AuditMaskAssigned |
                  TempPassword | Password | Flags | UserStatus | Members | LinkedAccounts | Groups,
        }

        /// <summary>
        /// Flags governing an account's behavior.
        /// </summary>
        [Flags]
        internal enum AccountFlags
        {
            /// <summary>
            /// No flags set
            /// </summary>
            None = 0x0000,
            /// <summary>
            /// User cannot log in anymore
            /// </summary>
            Disabled = 0x0001,
            /// <summary>
            /// User must change password next time they log in    
            /// </summary>
            MustChangePassword = 0x0002,
            /// <summary>
            /// User's password will not expire
            /// </summary>
            PasswordNeverExpires = 0x0004,
            /// <summary>
            /// User is not allowed to use the password they are changing to on a password change, either temporary or permanent.
            /// </summary>
            CannotUsePassword = 0x0008,
            /// <summary>
            /// User is cannot change their password
            /// </summary>
            CannotChangePassword = 0x0010,
            // Other names of the same flags, and the flag of a user who may not use a password.
            ChangePass = MustChangePassword,
            NeverExpire = PasswordNeverExpires,
            UsePass = 0x0008,
        }
    }
}
